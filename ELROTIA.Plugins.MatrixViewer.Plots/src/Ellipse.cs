/*
 * Keeps an ellipse in data coordinates and redraws it in screen pixels on each paint, rebuilding
 * the graphics path that hit testing then uses. Draw maps the two corner points through the shape
 * helper when one is set, otherwise truncates them to integers. Contains only answers true once
 * Draw has built a path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class Ellipse : ShapeBase
    {
        /// <summary>
        /// Rebuilt on every Draw and null until the first Draw, so Contains returns false before
        /// then.
        /// </summary>
        GraphicsPath path;
        IShapeHelper shapeHelper;

        public Ellipse(float x, float y, float x1, float y1, Pen pen, IShapeHelper helper)
        {
            _X = x;
            _Y = y;
            _X1 = x1;
            _Y1 = y1;

            this.pen = pen;
            this.shapeHelper = helper;
            this.Selected = true;
        }

        public override bool Contains(int dx, int dy)
        {
            if (path != null)
            {
                if (path.IsVisible(new Point(dx, dy)))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public override ShapeBase Copy()
        {
            // The copy shares the same pen, helper and brush objects, and starts selected because
            // the constructor sets Selected.
            Ellipse o = new Ellipse(_X, _Y, _X1, _Y1, this.pen, this.shapeHelper);
            o.brush = this.brush;
            o.Filled = this.Filled;
            o.Alpha = this.Alpha;
            o.ShowBoarder = this.ShowBoarder;
            return o;
        }

        public override void Select()
        {
            this.Selected = true;
        }

        public override void Draw(Graphics g)
        {
            // An OverflowException anywhere in the mapping or drawing is swallowed, so that paint
            // leaves the ellipse undrawn.
            try
            {
                path = new GraphicsPath();
                if (shapeHelper != null)
                {
                    Point p1 = shapeHelper.DataCoordToCoord(new PointF(_X, _Y));
                    Point p2 = shapeHelper.DataCoordToCoord(new PointF(_X1, _Y1));
                    X = p1.X;
                    Y = p1.Y;
                    X1 = p2.X;
                    Y1 = p2.Y;
                }
                else
                {
                    X = (int)_X;
                    Y = (int)_Y;
                    X1 = (int)_X1;
                    Y1 = (int)_Y1;
                }

                // Width and height come from the corner difference. For example, corners (10,20)
                // and (50,40) give a 40 by 20 bounding box at (10,20).
                path.AddEllipse(X, Y, (X1 - X), (Y1 - Y));
                if (Filled)
                {
                    g.FillPath(brush, path);
                    g.DrawPath(pen, path);
                }
                else
                {
                    g.DrawPath(pen, path);
                }
            }
            catch (OverflowException)
            {
            }
        }
    }
}
