/*
 * Renders a design code as an image: a base string in a large font, with a fraction string above a
 * resolution string in a smaller font to its right. setFont and setCode must run before
 * getDesignSymbol, because drawSymbol measures and draws with the fields they set. When a frame is
 * requested, drawSymbol also draws a square around the text and drawFrame puts filled circles at
 * its corners. The two header methods, by contrast, render a plain integer into a bitmap sized
 * from a target area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace XPeriment {
    public class DesignSymbol {
        public Font largeFont;
        public Font smallFont;
        public string baseStr;
        public string resolutionStr;
        public string fractionStr;
        /// <summary>
        /// Pen width of the frame in pixels; drawSymbol also adds it to the frame margin.
        /// </summary>
        private int frameThickness = 3;
        /// <summary>
        /// height and width are written by drawSymbol as the text size plus the frame margins on
        /// both sides.
        /// </summary>
        private int height;
        private int width;

        public DesignSymbol() {
            height = 0;
            width = 0;
            largeFont = null;
            smallFont = null;
        }

        public DesignSymbol(Font font) {
            height = 0;
            width = 0;
            this.setFont(font);
        }

        public void setFont(Font font) {
            this.setFont(font,0.6f);
        }

        public void setFont(Font font, float smallFactor) {
            largeFont = font;
            // The small size is truncated to an int, so a 12 pt font with factor 0.6 gives 7.2 and
            // then 7 pt. A result of 0 is rejected by the Font constructor, which needs a positive
            // size.
            smallFont = new Font(largeFont.FontFamily, (int)(largeFont.Size * smallFactor), largeFont.Style);
        }

        public void setCode(string baseCode, string fraction, string resolution) {
            baseStr = baseCode;
            resolutionStr = resolution;
            fractionStr = fraction;
        }

        public void drawDesignSymbol(Graphics g) {
        }

        public Image getHorizontalHeader(Font font, int i, int targetWidth, int targetHeight) {
            Panel p = new Panel();
            // A throwaway panel supplies a Graphics object just for measuring, since the bitmap
            // can only be sized after the text is measured.
            Graphics gp = p.CreateGraphics();
            StringFormat sformat = new StringFormat(StringFormat.GenericTypographic);
            Pen pen = Pens.Black;
            Brush brush = Brushes.Black;

            string iString = "" + i;

            gp.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            SizeF iSize = gp.MeasureString(iString, font, new Point(0, 0), sformat);
            gp.Dispose();
            p.Dispose();

            // Half of the spare room becomes the left and top padding. For a 40x20 target and 10x8
            // text, the padding is 15 and 6, the bitmap is 25x14, and the text is drawn at (15,6).
            int iWidth = (int)((targetWidth - iSize.Width) / 2.0f);
            int iHeight = (int)((targetHeight - iSize.Height) / 2.0f);

            // The bitmap covers only the padding plus the text, not the whole target, so it
            // carries no right or bottom margin.
            Bitmap bm = new Bitmap(iWidth + (int)iSize.Width, iHeight + (int)iSize.Height);
            Graphics g = Graphics.FromImage(bm);
            g.DrawString(iString, font, brush, new Point(iWidth, iHeight), sformat);
            return bm;
        }

        /// <summary>
        /// Produces the same image as getHorizontalHeader for the same arguments.
        /// </summary>
        public Image getVerticalHeader(Font font,  int i, int targetWidth, int targetHeight) {
            Panel p = new Panel();
            Graphics gp = p.CreateGraphics();
            StringFormat sformat = new StringFormat(StringFormat.GenericTypographic);
            Pen pen = Pens.Black;
            Brush brush = Brushes.Black;

            string iString = "" + i;

            gp.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            SizeF iSize = gp.MeasureString(iString, font, new Point(0, 0), sformat);
            gp.Dispose();
            p.Dispose();

            int iWidth = (int)((targetWidth - iSize.Width) / 2.0f);
            int iHeight = (int)((targetHeight - iSize.Height) / 2.0f);

            Bitmap bm = new Bitmap(iWidth + (int)iSize.Width, iHeight + (int)iSize.Height);
            Graphics g = Graphics.FromImage(bm);
            g.DrawString(iString, font, brush, new Point(iWidth, iHeight), sformat);
            return bm;
        }

        public Image getDesignSymbol(int targetWidth, int targetHeight) {
            return this.getDesignSymbol(targetWidth, targetHeight, DesignSymbolFrame.none);
        }

        public Image getDesignSymbol(	    int targetWidth, int targetHeight, DesignSymbolFrame frame) {
            // The bitmap always has the full target size, and the symbol is centred inside it by
            // drawSymbol.
            Bitmap image = new Bitmap(targetWidth, targetHeight);
	        Graphics g = Graphics.FromImage(image);

	        drawSymbol(g, targetWidth, targetHeight, frame);

	        return image;
        }

        private void drawSymbol(Graphics g, int targetWidth, int targetHeight, DesignSymbolFrame frame) {
            int offset = 0;
	        // With a frame, offset is 3 + 6 = 9 pixels of margin on each side of the text.
	        if (frame != DesignSymbolFrame.none) { offset = this.frameThickness + 6; }

            StringFormat sformat = new StringFormat(StringFormat.GenericTypographic);
        	
	        Pen pen = Pens.Black;
	        Brush brush = Brushes.Black;
        	
	        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
	        SizeF baseSize = g.MeasureString(baseStr, largeFont, new Point(0,0), sformat);
	        SizeF fracSize = g.MeasureString(fractionStr, smallFont, new Point(0,0), sformat);
	        SizeF resoSize = g.MeasureString(resolutionStr, smallFont, new Point(0,18), sformat);

	        // The text block is as wide as the base string, a 2 pixel gap and the wider of the two
	        // small strings, and as tall as the base string plus 5.
	        int totalWidth = (int) (baseSize.Width + 2 + Math.Max(fracSize.Width, resoSize.Width));
	        int totalHeight = (int) (baseSize.Height + 5);
        	
	        int xPosition = 0;
	        // The block is centred only when it fits the target; otherwise it starts at 0 and is
	        // clipped on the right or bottom.
	        if (targetWidth > totalWidth) xPosition = (targetWidth - totalWidth)/2;

	        int yPosition = 0;
	        if (targetHeight > totalHeight) yPosition = (targetHeight - totalHeight)/2;      
        	
	        g.DrawString(this.baseStr, this.largeFont, brush, new Point(xPosition ,yPosition), sformat);
	        xPosition += (int)baseSize.Width +2;

	        // The small strings use a fixed y of 5 rather than the centred yPosition, and the
	        // resolution string starts 1 pixel below the fraction string.
	        yPosition = 5;
	        g.DrawString(this.fractionStr, this.smallFont, brush, new Point(xPosition+0, yPosition), sformat);
	        yPosition += ((int)fracSize.Height)+1;
	        g.DrawString(this.resolutionStr, this.smallFont, brush, new Point(xPosition+0, yPosition), sformat);

	        this.width = totalWidth + offset*2;
	        this.height = totalHeight + offset*2;

	        // The frame is a square whose side is the larger framed dimension. For 30x20 text,
	        // width is 30+18=48, height is 20+18=38, and size is 48.
	        int size = Math.Max(this.width, this.height);
        	
	        if (frame != DesignSymbolFrame.none) {
		        // The frame square is centred on the text: on the target's centre when the text is
		        // centred, otherwise on the text that starts at 0.
		        g.TranslateTransform((Math.Max(targetWidth, totalWidth) - size)/2, (Math.Max(targetHeight, totalHeight) - size)/2);
		        // The translation is applied after all text is drawn, so it moves only the frame.
		        drawFrame(g, frame, offset, size);
	        }
        }

        private void drawFrame(Graphics g, DesignSymbolFrame frame, int offset, int size) {
            Pen framepen = new Pen(Color.Black, this.frameThickness);
	        int fheight = size;
	        int fwidth = size;

	        // Inset of the frame line: (9+3)/2 = 6. With size 48 the rectangle runs from (6,6)
	        // with sides of 36, and the 3 pixel pen straddles that line.
	        int x = (offset + this.frameThickness)/2;
	        int y = (offset + this.frameThickness)/2;
	        g.DrawRectangle(framepen, x, y, fwidth-2*x, fheight-2*y);

	        int totalOffset = 2*offset;
	        Brush brush = Brushes.Black;
	        // Circles of diameter 2*offset (18 pixels) are drawn at the top-left and bottom-right
	        // corners; a full frame adds the other two corners.
	        g.FillEllipse(brush, 0, 0, totalOffset, totalOffset);
	        g.FillEllipse(brush, fwidth-totalOffset, fheight-totalOffset, totalOffset, totalOffset);
	        if (frame == DesignSymbolFrame.full) {
		        g.FillEllipse(brush, 0, fheight-totalOffset, totalOffset, totalOffset);
		        g.FillEllipse(brush, fwidth-totalOffset, 0, totalOffset, totalOffset);
	        }
        }
    }
}
