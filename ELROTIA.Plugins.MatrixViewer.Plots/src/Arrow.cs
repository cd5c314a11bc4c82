/*
 * Draws a line with a filled triangular head at its end point, converting the stored data
 * coordinates to pixels through the helper when one is given and otherwise truncating them to
 * pixels. Each Draw also rebuilds the hit-test path that Contains checks, so Contains returns
 * false until the arrow has been drawn once and otherwise tests against the last drawn position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class Arrow : ShapeBase
    {
        /// <summary>
        /// Rebuilt on every Draw; null before the first Draw.
        /// </summary>
        private GraphicsPath path = null;
        private IShapeHelper shapeHelper = null;

        public Arrow(float x, float y, float x1, float y1, Pen pen, IShapeHelper helper) 
        {
            _X = x;
            _Y = y;
            _X1 = x1;
            _Y1 = y1;

            this.pen = pen;
            shapeHelper = helper;

            Selected = true;
        }

        public override bool Contains(int dx, int dy)
        {
            if (path != null)
                if (path.IsVisible(new Point(dx, dy)))
                    return true;

            return false;
        }

        public override void Draw(Graphics g)
        {
            try
            {
                path = new GraphicsPath();

                Point pt, pt1;

                if (shapeHelper != null)
                {
                    pt = shapeHelper.DataCoordToCoord(new PointF(_X, _Y));
                    pt1 = shapeHelper.DataCoordToCoord(new PointF(_X1, _Y1));

                    //Convert data co-ordinates to pixel co-ordinates
                    X = pt.X;
                    Y = pt.Y;
                    X1 = pt1.X;
                    Y1 = pt1.Y;
                }
                else
                {
                    X = (int)_X;
                    Y = (int)_Y;

                    X1 = (int)_X1;
                    Y1 = (int)_Y1;
                }

                //Hit-test region: a dot at the start or a band around the line

                if (X == X1 && Y == Y1)
                {
                    // Zero-length arrow: a 3×3 ellipse stands in for the band.
                    path.AddEllipse(X, Y, 3, 3);
                }
                else if (X == X1)
                {
                    // Vertical line: the band is widened ±10 px in X, since offsetting in Y would
                    // give a polygon of zero width.
                    path.AddPolygon(new Point[] {new Point(X-10, Y),
                    new Point(X1-10, Y1), new Point(X1+10, Y1), new Point(X+10, Y), new Point(X-10, Y)});
                }
                else
                {
                    // Any other line: a ±10 px band offset in Y.
                    path.AddPolygon(new Point[] {new Point(X, Y-10),
                    new Point(X1, Y1-10), new Point(X1, Y1+10), new Point(X, Y+10), new Point(X, Y-10)});
                }

                g.DrawLine(pen, X, Y, X1, Y1);

                double dy = Y1 - Y;
                double dx = X1 - X;
                // Line angle in degrees; from (0,0) to (10,10) it is 45.
                float theta = (float)Math.Atan2(dy, dx) * 180 / (float)Math.PI;
                // Saved so the translation and rotation can be undone once the head is filled.
                Matrix mat = g.Transform;
                g.TranslateTransform(X1, Y1);

                g.RotateTransform(theta);

                int arrowSize = 5 + (int)pen.Width;

                // Triangle tip at the origin (the end point), opening back along −X; after
                // rotation it points along the line. With pen width 2, arrowSize is 7, so the head
                // is 7 px long and 14 px wide.
                Point[] ptPath = new Point[] { new Point(0, 0), 
                new Point(-arrowSize, -arrowSize), new Point(-arrowSize, arrowSize) };
                SolidBrush pth = new SolidBrush(pen.Color);

                g.FillPolygon(pth, ptPath);

                g.Transform = mat;

            }
            catch (OverflowException) { }
        }
    }
}
