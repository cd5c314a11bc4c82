using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
	public abstract class ShapeBase
	{
		/// <summary>
		/// Preserve the state of shape
		/// </summary>
		public ShapeBase undoEle;
		public float _X, _Y, _X1, _Y1;
		public int X, Y, X1, Y1, StartX, StartY, StartX1, StartY1;
		public Pen pen;
		public Brush brush;
		public bool Filled;
		public int Alpha;
		public bool ShowBoarder;

		public bool Selected;
		protected Color SelectionColor;
		protected Color SelectionFill;
		protected bool moving;
		public bool readOnly;
		
		public string toolTipText = string.Empty;

		public ShapeBase()
		{
			ShowBoarder = false;
			SelectionColor = Color.DarkRed;
			SelectionFill = Color.FromArgb(150, Color.LightGray);
			moving = false;
		}
		public virtual void Draw(Graphics g)
		{
		}
		public virtual void Select()
		{
			Selected = true;
		}
		public virtual void DeSelect()
		{
			Selected = false;
		}
		public virtual ShapeBase Copy()
		{
			return null;
		}
		public virtual void CopyFrom(ShapeBase ele)
		{
			CopyStdProperties(ele, this);
		}
		protected void CopyStdProperties(ShapeBase from, ShapeBase to)
		{
			to.X = from.X;
			to.X1 = from.X1;
			to.Y = from.Y;
			to.Y1 = from.Y1;
			to._X = from._X;
			to._X1 = from._X1;
			to._Y = from._Y;
			to._Y1 = from._Y1;
		}
		public virtual bool Contains(int dx, int dy)
		{
			return false;
		}
		public virtual void StartMove()
		{
			// StartX and StartY hold the move offset, so a move ended without Move leaves the
			// shape in place.
			StartX = 0;
			StartY = 0;
			moving = true;
		}
		public virtual void Move(int dx, int dy)
		{
		}
		public virtual void EndMove()
		{
			X += StartX;
			Y += StartY;
			X1 += StartX;
			Y1 += StartY;
			moving = false;
		}
		public virtual void Resize(int x, int y, string side)
		{

		}
	}

	/// <summary>
	/// Rect class
	/// </summary>
	public class Rect : ShapeBase
	{
		private GraphicsPath path;
		private IShapeHelper shapeHelper;
		/// <summary>
		/// Creates a rectangle object
		/// </summary>
		/// <param name="x">The x coordinate of rectangle</param>
		/// <param name="y">The y coordinate of rectangle</param>
		/// <param name="x1">The x1 coordinate of rectangle</param>
		/// <param name="y1">The y1 coordinate of rectangle</param>
		/// <param name="pen">The pen to draw the boarder</param>
		public Rect(float x, float y, float x1, float y1, Pen pen, IShapeHelper helper)
		{
			_X = x;
			_Y = y;
			_X1 = x1;
			_Y1 = y1;
			this.pen = pen;
			shapeHelper = helper;
			Selected = false;
		}

		public override ShapeBase Copy()
		{
			// The copy shares the same pen, brush and helper instances as this shape.
			Rect rectToReturn = new Rect(_X, _Y, _X1, _Y1, this.pen, this.shapeHelper);
			rectToReturn.Filled = Filled;
			rectToReturn.brush = brush;
			rectToReturn.Alpha = Alpha;
			rectToReturn.ShowBoarder = ShowBoarder;
			return rectToReturn;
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
			return false;
		}
		public override void Move(int dx, int dy)
		{
			// During a move StartX and StartY hold the offset passed in, not the start position;
			// EndMove adds them to X and Y.
			StartX = dx;
			StartY = dy;
		}
		public override void EndMove()
		{
			base.EndMove();
			// Draw recomputes the corners from the stored floats, so the moved corners are stored
			// back: in data coordinates through the helper, else as pixels.
			PointF p1 = shapeHelper != null ? shapeHelper.CoordToDataCoord(new Point(X, Y)) : new PointF(_X + StartX, _Y + StartY);
			PointF p2 = shapeHelper != null ? shapeHelper.CoordToDataCoord(new Point(X1, Y1)) : new PointF(_X1 + StartX, _Y1 + StartY);
			_X = p1.X;
			_Y = p1.Y;
			_X1 = p2.X;
			_Y1 = p2.Y;
		}
		public override void Draw(Graphics g)
		{
			try
			{
				// The path is rebuilt on each draw, and Contains tests against it, so Contains
				// returns false until the shape has been drawn once and reflects the last drawn
				// position.
				path = new GraphicsPath();
				if (shapeHelper != null)
				{
					// With a helper, the stored floats are data coordinates mapped to screen
					// pixels; without one, they are taken as pixels and truncated toward zero.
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

				// Width and height are X1 - X and Y1 - Y, so the rectangle spans from the first
				// corner to the second; for (10,20)-(50,80) that is 40 wide and 60 high. A second
				// corner left of or above the first gives a negative size.
				path.AddRectangle(new RectangleF(X, Y, X1 - X, Y1 - Y));

				if (Filled)
				{
					// The outline is drawn after the fill so the fill does not cover the border.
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
