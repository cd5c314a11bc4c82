/*
 * Builds a GDI+ Region that covers the pixels of a bitmap whose colour is not within a tolerance
 * of a key colour. getRegion tests each pixel through GetPixel and adds a 1x1 rectangle for each
 * kept pixel. getRegionFast reads locked 32-bit pixel memory and adds one rectangle per horizontal
 * run of kept pixels. Both turn the collected GraphicsPath into a Region, dispose the path and
 * give the Region to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Oblevex
{
    class BitmapToRegion
    {
        /// <summary>
        /// A pixel is kept when its R, G or B differs from the key by more than tolerance. Alpha is
        /// ignored on this route.
        /// </summary>
        public static Region getRegion(Bitmap inputBmp, Color transperancyKey, int tolerance)
        {
            GraphicsPath graphicsPath = new GraphicsPath();

            for (int i = 0; i < inputBmp.Width; ++i)
            {
                for (int j = 0; j < inputBmp.Height; ++j)
                {
                    Color pixelValue = inputBmp.GetPixel(i, j);
                    if (!colorsMatch(pixelValue, transperancyKey, tolerance))
                        graphicsPath.AddRectangle(new Rectangle(i, j, 1, 1));
                }
            }

            Region region = new Region(graphicsPath);
            graphicsPath.Dispose();
            return region;
        }
        /// <summary>
        /// A negative tolerance becomes 0, which means an exact match. Example: with key
        /// (255,0,255), pixel (250,5,250) and tolerance 10, the differences are 5, 5 and 5, all
        /// within 10, so the pixel counts as key colour and is left out.
        /// </summary>
        private static bool colorsMatch(Color color1, Color color2, int tolerance)
        {
            if (tolerance < 0)
                tolerance = 0;
            return Math.Abs(color1.R - color2.R) <= tolerance && Math.Abs(color1.G - color2.G) <= tolerance && Math.Abs(color1.B - color2.B) <= tolerance;
        }
        private static bool colorsMatch(byte[] bt, Color color1, int tolerance)
        {
            if (tolerance < 0)
                tolerance = 0;
            // Format32bppArgb memory order is B, G, R, A on little-endian Windows, which is why
            // the indices are reversed. Unlike the Color overload, alpha must also be within
            // tolerance.
            byte alpha = bt[3];
            byte red = bt[2];
            byte green = bt[1];
            byte blue = bt[0];
            Color color2 = Color.FromArgb(alpha,red,green,blue);
            return Math.Abs(color1.A - color2.A) <= tolerance && Math.Abs(color1.R - color2.R) <= tolerance && Math.Abs(color1.G - color2.G) <= tolerance && Math.Abs(color1.B - color2.B) <= tolerance;
        }
        public static Region getRegionFast(Bitmap bitmap, Color transparencyKey, int tolerance)
        {
            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF rg = bitmap.GetBounds(ref unit);
            Rectangle bounds = new Rectangle((int)rg.Left,(int)rg.Top,(int)rg.Width,(int)rg.Height);
            int bitmapHeight = (int)rg.Height;
            int bitmapWidth = (int)rg.Width;
            if (tolerance <= 0)
                tolerance = 1;
            
            // Locking as Format32bppArgb gives four bytes per pixel whatever the bitmap's own
            // format is.
            BitmapData d = bitmap.LockBits(bounds, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            IntPtr ptr = d.Scan0;
            GraphicsPath graphicsPath = new GraphicsPath();
            byte[] pixel = new byte[4];
            for (int row = 0; row < bitmapHeight; row++)
            {
                IntPtr ps = ptr;
                for (int col = 0; col < bitmapWidth; col++)
                {
                    Marshal.Copy(ptr, pixel, 0, 4);
                    ptr = (IntPtr)(ptr.ToInt64() + 4);
                    if (!colorsMatch(pixel, transparencyKey, tolerance))
                    {
                        // Scans forward while pixels stay non-key. A run on row 3 that starts at
                        // column 2 and meets a key pixel at column 6 yields the rectangle
                        // (2,3,4,1).
                        int col2 = col;
                        while (col < bitmapWidth && !colorsMatch(pixel, transparencyKey, tolerance))
                        {
                            col++;
                            Marshal.Copy(ptr, pixel, 0, 4);
                            ptr = (IntPtr)(ptr.ToInt64() + 4);
                        }
                        graphicsPath.AddRectangle(new Rectangle(col2, row, (col - col2), 1));
                    }
                }
                // Rows may be padded, so the next row starts Stride bytes after this row's start,
                // not where ptr stopped.
                ptr = (IntPtr)(ps.ToInt64() + d.Stride);
            }
            Region region = new Region(graphicsPath);
            graphicsPath.Dispose();
            bitmap.UnlockBits(d);
            return region;
        }
    }
}
