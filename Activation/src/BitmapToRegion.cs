/*
 * Builds a GDI+ Region covering the pixels of a bitmap whose colour is not within a tolerance of a
 * key colour, so pixels near the key are left out of the shape. getRegion reads pixels one at a
 * time through GetPixel and adds a 1x1 rectangle for each kept pixel. getRegionFast locks the
 * bitmap as 32-bit ARGB, walks each row through raw memory and adds one rectangle per horizontal
 * run of kept pixels. Both collect rectangles in a GraphicsPath and turn it into a Region once at
 * the end.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ELROTIA.Components.Authenticate
{	
	internal class BitmapToRegion
	{
		public static Region getRegion(Bitmap inputBmp, Color transperancyKey, int tolerance)
		{
			//here i use a graphics path because it is faster than
			//ie myRegion.Union(New Region(new Rectangle(x,y,1,1)));
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

			for (int y=0; y < inputBmp.Height; y++)
			{
				for (int x=0; x < inputBmp.Width; x++)
				{
					// Only R, G and B are compared here. Example: key (255,0,255) with tolerance
					// 10 matches pixel (250,5,250), so that pixel is left out.
					if (!colorsMatch(inputBmp.GetPixel(x, y), transperancyKey, tolerance))
						gp.AddRectangle(new Rectangle(x,y,1,1));
				}
			}

			Region region = new Region(gp);
			gp.Dispose();
			return region;
		} 


		/// <summary>
		/// A negative tolerance becomes 0, which requires an exact RGB match; alpha is not
		/// compared.
		/// </summary>
		private static bool colorsMatch(Color color1, Color color2, int tolerance)
		{
			if (tolerance < 0) tolerance = 0;
			return (Math.Abs(color1.R - color2.R) <= tolerance &&
				Math.Abs(color1.G - color2.G) <= tolerance &&
				Math.Abs(color1.B - color2.B) <= tolerance);
		}

		/// <summary>
		/// The four bytes are read in memory order B, G, R, A, which is how Format32bppArgb lays
		/// out a pixel. Unlike the Color overload, alpha must also be within tolerance.
		/// </summary>
		private static bool colorsMatch(byte [] bt, Color color1, int tolerance)
		{
			if (tolerance < 0) tolerance = 0;
			byte alpha = bt[3];
			byte red = bt[2];
			byte green = bt[1];
			byte blue = bt[0];
			Color color2 = Color.FromArgb(alpha,red,green, blue);
			return (Math.Abs(color1.A - color2.A) <= tolerance &&
				Math.Abs(color1.R - color2.R) <= tolerance &&
				Math.Abs(color1.G - color2.G) <= tolerance &&
				Math.Abs(color1.B - color2.B) <= tolerance);
		}


		public static Region getRegionFast(Bitmap bitmap, Color transparencyKey, int tolerance)
		{
			GraphicsUnit gu = GraphicsUnit.Pixel;
			RectangleF rectF = bitmap.GetBounds(ref gu);
			Rectangle rect = new Rectangle((int) rectF.Left,(int) rectF.Top,(int) rectF.Width,(int) rectF.Height);
			// Holds the row count (the bitmap height); the inner loop uses scanline for the width.
			int	bpp =(int) rectF.Height; // number of scanlines
			int scanline = (int) rectF.Width;// scanline

			// A tolerance of 0 or less becomes 1, so this path always accepts a difference of one
			// per channel, where getRegion with 0 needs an exact match.
			if(tolerance <=0) tolerance =1;

			//BitmapData lock bitmap data 
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb); 
			//we'll need the pointer later; see the explanation below 
			IntPtr pointer = bitmapData.Scan0; 

			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

			byte [] fourBytes = new byte[4];
			for (int y=0; y < bpp; y++)
			{
				// The row start is kept so the next row begins at start plus Stride, which may
				// include padding beyond Width*4 bytes.
				IntPtr tempPointer = pointer;
				for (int x=0; x < scanline ; x++)
				{
					System.Runtime.InteropServices.Marshal.Copy(pointer, fourBytes, 0, 4); 
					pointer  = (IntPtr) (pointer.ToInt64() + 4 );

					if (colorsMatch(fourBytes, transparencyKey, tolerance)) continue;

					// Extends a run while pixels do not match, reading the next pixel only while x
					// is still inside the row. Example: kept pixels at 2, 3 and 4 and a key pixel
					// at 5 give start=2, the loop stops at x=5, and the rectangle is (2,y,3,1).
					int start = x;
					while (x < scanline && !colorsMatch(fourBytes, transparencyKey, tolerance)) 
					{	
						x++;
						if (x < scanline)
						{
							System.Runtime.InteropServices.Marshal.Copy(pointer, fourBytes, 0, 4); 
							pointer  = (IntPtr) (pointer.ToInt64() + 4 );
						}
					}
					gp.AddRectangle(new Rectangle(start,y,x - start,1));
				}
				pointer = (IntPtr) (tempPointer.ToInt64() + bitmapData.Stride);
			}
			Region region = new Region(gp);
			gp.Dispose();
			// The bits are unlocked only after the Region is built, once raw pointer reads have
			// finished.
			bitmap.UnlockBits(bitmapData);
			return region;
		} 

	}//END BitmapToRegion

}//END namespace
