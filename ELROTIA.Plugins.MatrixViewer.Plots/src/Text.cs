using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Text annotation shape: the text is written in the box from the first to the second corner,
    /// left aligned or right aligned.
    /// </summary>
    public class Text : ShapeBase
    {
        public string text;
        public Font font;
        public bool rightAligned;
        private GraphicsPath path;
        private IShapeHelper shapeHelper;

        public Text(string text, Font fnt, float x, float y, float x1, float y1, Brush brush, bool rightAligned, IShapeHelper helper)
        {
            this.text = text;
            font = fnt;
            _X = x;
            _Y = y;
            _X1 = x1;
            _Y1 = y1;
            this.brush = brush == null ? Brushes.Black : brush;
            this.rightAligned = rightAligned;
            shapeHelper = helper;
        }

        public override ShapeBase Copy()
        {
            Text copy = new Text(text, font, _X, _Y, _X1, _Y1, brush, rightAligned, shapeHelper);
            copy.readOnly = readOnly;
            return copy;
        }

        public override void CopyFrom(ShapeBase ele)
        {
            base.CopyFrom(ele);
            Text t = ele as Text;
            if (t != null)
            {
                _X = t._X; _Y = t._Y; _X1 = t._X1; _Y1 = t._Y1;
                text = t.text;
                font = t.font;
            }
        }

        public override bool Contains(int dx, int dy)
        {
            return path != null && path.IsVisible(new Point(dx, dy));
        }

        public override void Draw(Graphics g)
        {
            try
            {
                if (shapeHelper != null)
                {
                    Point p1 = shapeHelper.DataCoordToCoord(new PointF(_X, _Y));
                    X = p1.X;
                    Y = p1.Y;
                }
                else
                {
                    X = (int)_X;
                    Y = (int)_Y;
                }
                SizeF size = g.MeasureString(text, font);
                // A right-aligned text ends at the anchor; otherwise it starts there.
                float left = rightAligned ? X - size.Width : X;
                path = new GraphicsPath();
                path.AddRectangle(new RectangleF(left, Y, size.Width, size.Height));
                g.DrawString(text, font, brush, left, Y);
                if (Selected)
                    g.DrawPath(new Pen(SelectionColor), path);
            }
            catch (OverflowException)
            {
            }
        }
    }
}
