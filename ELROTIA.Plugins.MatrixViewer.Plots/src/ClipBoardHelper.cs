/*
 * Places graphics on the Windows clipboard through direct user32, gdi32 and kernel32 calls.
 * ClipboardMetafileHelper takes the enhanced-metafile handle out of a GDI+ Metafile, copies it,
 * and hands the copy to the clipboard in the enhanced-metafile format, opening and closing the
 * clipboard around a single SetClipboardData call. ClipboardBitmapHelper declares the same
 * clipboard imports plus global-memory functions. It builds a packed DIB with a version-5 header
 * from a Bitmap in one moveable global block and returns that block's handle. No class here keeps
 * state between calls; every working method is static.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Only a container for the two nested helper classes; an instance carries no data.
    /// </summary>
    public class ClipboardHelper
    {
        public ClipboardHelper()
        {

        }

        // Win32 clipboard helper with enhanced metafile support, enhanced metafile constructor requires a reference from the unmanaged dll
        /* Open and Empty the clipboard for exclusive access.
         * Pack the enhanced metafile into a memory block in the CF_ENHMETAFILE format.
         * Set the handle to the memory block to be the data format for the clipboard.
         * Close the clipboard.*/
        public class ClipboardMetafileHelper
        {
            [DllImport("user32.dll")]
            static extern bool OpenClipboard(IntPtr hWndNewOwner);

            [DllImport("user32.dll")]
            static extern bool EmptyClipboard();

            [DllImport("user32.dll")]
            static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

            [DllImport("user32.dll")]
            static extern bool CloseClipboard();

            [DllImport("gdi32.dll")]
            static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

            [DllImport("gdi32.dll")]
            static extern bool DeleteEnhMetaFile(IntPtr hemf);

            /// <summary>
            /// Returns true only when SetClipboardData hands back the same handle it was given,
            /// meaning the clipboard accepted the copy. A zero handle from the metafile or from the
            /// copy, or a failed OpenClipboard, leaves the result false. Unlike
            /// PutEnhMetafileOnClipboard1, the clipboard is not emptied before the data is set.
            /// hWnd is passed to OpenClipboard as the window that opens the clipboard.
            /// </summary>
            public static bool PutEnhMetafileOnClipboard(IntPtr hWnd, Metafile mf)
            {
                bool bResult = false;
                IntPtr hEMF = mf.GetHenhmetafile();   // invalidates mf
                if (!hEMF.Equals(new IntPtr(0)))
                {
                    // A zero second argument makes CopyEnhMetaFile produce an in-memory copy. The
                    // copy, not hEMF, goes to the clipboard, so the original can be deleted at the
                    // end however the later calls turn out.
                    IntPtr hEMF2 = CopyEnhMetaFile(hEMF, new IntPtr(0));
                    if (!hEMF2.Equals(new IntPtr(0)))
                    {
                        if (OpenClipboard(hWnd))
                        {
                            bResult = SetClipboardData(14 /*CF_ENHMETAFILE*/, hEMF2).Equals(hEMF2);
                            CloseClipboard();
                        }
                    }
                    // Runs whenever hEMF was obtained, so the handle taken from mf is released
                    // even if the copy or the clipboard step failed.
                    DeleteEnhMetaFile(hEMF);
                }
                return bResult;
            }
            /// <summary>
            /// Follows the same sequence as PutEnhMetafileOnClipboard, except the clipboard must
            /// also be emptied successfully before the copy is placed on it. Because of the
            /// short-circuit &amp;&amp;, EmptyClipboard runs only after OpenClipboard has
            /// succeeded.
            /// </summary>
            public static bool PutEnhMetafileOnClipboard1(IntPtr hWnd, Metafile mf)
            {
                bool bResult = false;
                IntPtr hEMF = mf.GetHenhmetafile();   // invalidates mf
                if (!hEMF.Equals(new IntPtr(0)))
                {
                    IntPtr hEMF2 = CopyEnhMetaFile(hEMF, new IntPtr(0));
                    if (!hEMF2.Equals(new IntPtr(0)))
                    {
                        if (OpenClipboard(hWnd) && EmptyClipboard())
                        {
                            bResult = SetClipboardData(14 /*CF_ENHMETAFILE*/, hEMF2).Equals(hEMF2);
                            CloseClipboard();
                        }
                    }
                    DeleteEnhMetaFile(hEMF);
                }
                return bResult;
            }
        }


        /*
         --------------------------------------------------------
        Bitmap (V5) Clipboard Object
         --------------------------------------------------------
         */
        public class ClipboardBitmapHelper
        {
            /* Imported functions */
            [DllImport("user32.dll")]
            public static extern bool OpenClipboard(IntPtr hWndNewOwner);

            [DllImport("user32.dll")]
            public static extern bool EmptyClipboard();

            [DllImport("user32.dll")]
            public static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

            [DllImport("user32.dll")]
            public static extern bool CloseClipboard();

            [DllImport("gdi32.dll")]
            public static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteEnhMetaFile(IntPtr hemf);

            [DllImport("kernel32.dll")]
            public static extern IntPtr GlobalAlloc(uint uFlags, uint dwBytes);

            [DllImport("kernel32.dll")]
            public static extern IntPtr GlobalLock(IntPtr hMem);

            [DllImport("kernel32.dll")]
            public static extern bool GlobalUnlock(IntPtr hMem);

            /// <summary>
            /// Clipboard format identifier for the version-5 DIB layout that CreatePackedDIBV5
            /// builds.
            /// </summary>
            public static uint CF_DIBV5 = 17;
            private const int SRCCOPY = 0x00CC0020;
            public struct BITFIELDS
            {
                public uint BlueMask;
                public uint GreenMask;
                public uint RedMask;
            };

            /// <summary>
            /// The explicit offsets reproduce the native 124-byte header byte for byte.
            /// bV5Endpoints is a CIEXYZTRIPLE of nine 4-byte values, 36 bytes in all, so it fills
            /// offsets 60 to 95 and bV5GammaRed starts at 96. CreatePackedDIBV5 uses Marshal.SizeOf
            /// of this struct as both the header size and the offset to the masks.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct BITMAPV5HEADER
            {
                [FieldOffset(0)] public uint bV5Size;
                [FieldOffset(4)] public int bV5Width;
                [FieldOffset(8)] public int bV5Height;
                [FieldOffset(12)] public ushort bV5Planes;
                [FieldOffset(14)] public ushort bV5BitCount;
                [FieldOffset(16)] public uint bV5Compression;
                [FieldOffset(20)] public uint bV5SizeImage;
                [FieldOffset(24)] public int bV5XPelsPerMeter;
                [FieldOffset(28)] public int bV5YPelsPerMeter;
                [FieldOffset(32)] public uint bV5ClrUsed;
                [FieldOffset(36)] public uint bV5ClrImportant;
                [FieldOffset(40)] public uint bV5RedMask;
                [FieldOffset(44)] public uint bV5GreenMask;
                [FieldOffset(48)] public uint bV5BlueMask;
                [FieldOffset(52)] public uint bV5AlphaMask;
                [FieldOffset(56)] public uint bV5CSType;
                [FieldOffset(60)] public CIEXYZTRIPLE bV5Endpoints;
                [FieldOffset(96)] public uint bV5GammaRed;
                [FieldOffset(100)] public uint bV5GammaGreen;
                [FieldOffset(104)] public uint bV5GammaBlue;
                [FieldOffset(108)] public uint bV5Intent;
                [FieldOffset(112)] public uint bV5ProfileData;
                [FieldOffset(116)] public uint bV5ProfileSize;
                [FieldOffset(120)] public uint bV5Reserved;
            } // size = 124    

            public struct CIEXYZ
            {
                public uint ciexyzX;
                public uint ciexyzY;
                public uint ciexyzZ;
            }

            public struct CIEXYZTRIPLE
            {
                public CIEXYZ ciexyzRed;
                public CIEXYZ ciexyzGreen;
                public CIEXYZ ciexyzBlue;
            }

            public const uint BI_BITFIELDS = 0x3;
            public const uint LCS_WINDOWS_COLOR_SPACE = 0x2;
            public const uint LCS_GM_IMAGES = 4;
            public const uint GMEM_MOVEABLE = 0x0002;
            public const uint GMEM_ZEROINIT = 0x0040;
            public const uint GMEM_DDESHARE = 0x2000;
            /// <summary>
            /// Moveable and zero-initialized memory; CreatePackedDIBV5 allocates with this set plus
            /// GMEM_DDESHARE.
            /// </summary>
            public const uint GHND = GMEM_MOVEABLE | GMEM_ZEROINIT;

            /// <summary>
            /// Builds a packed DIB in one global block: the 124-byte header, then three 4-byte
            /// color masks, then the pixel rows. The bitmap's bits stay locked only while they are
            /// copied. For a 10 x 4 bitmap whose locked stride is 40 bytes, the block is 124 + 12 +
            /// 4 * 40 = 296 bytes. The handle is returned after GlobalUnlock, so the caller
            /// receives it unlocked.
            /// </summary>
            public static IntPtr CreatePackedDIBV5(Bitmap bm)
            {
                /* Lock the data */
                Rectangle area = new Rectangle(0, 0, bm.Width, bm.Height);
                BitmapData bitmapData;
                bitmapData = bm.LockBits(area, ImageLockMode.ReadOnly, bm.PixelFormat);

                /* Allocate some global memory, make a DIBV5 and put all the data in it */
                uint dataSize = (uint)(Marshal.SizeOf(typeof(BITMAPV5HEADER))
                    + Marshal.SizeOf(typeof(uint)) * 3
                    + bitmapData.Height * bitmapData.Stride);

                // Because of GMEM_ZEROINIT, every header field not set below, such as
                // bV5Endpoints, reads as zero.
                IntPtr handle = GlobalAlloc(GHND | GMEM_DDESHARE, dataSize);
                IntPtr ptr = GlobalLock(handle);

                // Reads the zeroed block into a managed copy. Its fields are edited on this copy
                // and then written back with StructureToPtr.
                BITMAPV5HEADER header = (BITMAPV5HEADER)
                Marshal.PtrToStructure(ptr, typeof(BITMAPV5HEADER));

                // Fill in the header info.
                header.bV5Size = (uint)Marshal.SizeOf(typeof(BITMAPV5HEADER));
                header.bV5Width = bitmapData.Width;
                // A positive height declares a bottom-up DIB, which is why the row loop below
                // writes the source rows in reverse order.
                header.bV5Height = bitmapData.Height;
                header.bV5BitCount = 32;
                header.bV5Planes = 1;
                header.bV5Compression = BI_BITFIELDS;
                header.bV5XPelsPerMeter = 0;
                header.bV5YPelsPerMeter = 0;
                header.bV5ClrUsed = 0;
                header.bV5ClrImportant = 0;

                // These masks put blue in the lowest byte, then green, red and alpha. BI_BITFIELDS
                // makes the masks decide how each 32-bit pixel is read.
                header.bV5BlueMask = 0x000000ff;
                header.bV5GreenMask = 0x0000ff00;
                header.bV5RedMask = 0x00ff0000;
                header.bV5AlphaMask = 0xff000000;
                header.bV5CSType = LCS_WINDOWS_COLOR_SPACE;

                header.bV5GammaBlue = 0;
                header.bV5GammaGreen = 0;
                header.bV5GammaRed = 0;

                header.bV5ProfileData = 0;
                header.bV5ProfileSize = 0;
                header.bV5Reserved = 0;
                header.bV5Intent = (uint)LCS_GM_IMAGES;
                // Height times the locked stride, the same pixel byte count that dataSize
                // reserved.
                header.bV5SizeImage = (uint)(bitmapData.Height * bitmapData.Stride);

                // Update memory buffer with fileheader information
                Marshal.StructureToPtr(header, ptr, false);

                // The three-mask block sits directly after the header, at ptr + bV5Size.
                BITFIELDS bitfields = (BITFIELDS)
                Marshal.PtrToStructure((System.IntPtr)((long)ptr + (int)header.bV5Size), typeof(BITFIELDS));

                bitfields.BlueMask = 0x000000ff;
                bitfields.GreenMask = 0x0000ff00;
                bitfields.RedMask = 0x00ff0000;

                // Update memory buffer with BITFIELD information
                Marshal.StructureToPtr(bitfields, (System.IntPtr)((long)ptr + (int)header.bV5Size), false);

                // Pixels start after the header and the 12 bytes of masks, 124 + 12 = 136 bytes
                // into the block.
                long offset = header.bV5Size + Marshal.SizeOf(typeof(uint)) * 3;
                IntPtr pRow = (IntPtr)((long)ptr + offset);
                for (int height = 0; height < bitmapData.Height; height++)
                {
                    // Destination row height takes source row Height - 1 - height. With 4 rows,
                    // destination rows 0 to 3 come from source rows 3, 2, 1 and 0, matching the
                    // bottom-up order the positive height declares. Both sides advance by Stride
                    // per row.
                    IntPtr pPixel = (IntPtr)((long)pRow + (long)height * bitmapData.Stride);
                    IntPtr pThisSrc = (IntPtr)((long)bitmapData.Scan0 + ((long)(bitmapData.Height - 1 - height) * bitmapData.Stride));
                    for (int width = 0; width < bitmapData.Width; width++)
                    {
                        // Each pixel moves as one 4-byte value, matching the 32 bits per pixel set
                        // in the header. Only Width * 4 bytes per row are written, so any stride
                        // padding keeps its zeroed content.
                        Marshal.WriteInt32(pPixel, Marshal.ReadInt32(pThisSrc));

                        pPixel = (IntPtr)((long)pPixel + 4);
                        pThisSrc = (IntPtr)((long)pThisSrc + 4);
                    }
                }

                /* Unlock the image data and unlock the memory */
                bm.UnlockBits(bitmapData);
                GlobalUnlock(handle);
                /* Return the handle to the object */
                return handle;
            }
        }
    }
}
