/*
 * Keeps the annotation shapes drawn over a chart control, with hit testing, selection, moving and
 * undo/redo. Each Add method builds a Pen or Brush from the shared FlexShapeProperties, appends
 * the shape to the list and, for editable shapes, records an "I" entry through storeDo. Undo and
 * Redo take entries back from the buffer and reverse or reapply them, either by removing or adding
 * the shape or by copying a saved state into it. A Line turns its data coordinates into pixels
 * through IShapeHelper on each draw and builds its hit area there, so Contains only answers after
 * a Draw.
 */
using System;
using System.Data;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ELROTIA.Plugins.MatrixViewer 
{
	public class Shapes
	{
		// drawType codes of the 2-D plots
		public enum Shapes2D { None, Line, Arrow, Rectangle, Ellipse, Text }
		Control chartControl;
		IShapeHelper shapeHelper;
		FlexShapeProperties properties;
		/// <summary>
		/// List order is drawing order: later shapes are painted over earlier ones.
		/// </summary>
		public ArrayList shapes = new ArrayList();
		/// <summary>
		/// Set by Select; StartMove, EndMove and DrawSelected call through it, so it must be
		/// non-null when they run.
		/// </summary>
		public ShapeBase SelectedShape;
		public bool moving = false;

		[NonSerialized]
		UndoBuffer undoB;

		/// <summary>
		/// Passes straight through to the undo buffer created in the constructor.
		/// </summary>
		public int BuffSize
		{
			get { return undoB.BuffSize; }
			set { undoB.BuffSize = value; }
		}

		public Shapes(Control chart, IShapeHelper helper, FlexShapeProperties prop)
		{
			chartControl = chart;
			shapeHelper = helper;
			properties = prop;
			undoB = new UndoBuffer(10);
		}

		/// <summary>
		/// The undo buffer and SelectedShape are left as they are.
		/// </summary>
		public void ClearShapes()
		{
			shapes.Clear();
		}

		public void StartMove()
		{
			moving = true;
			SelectedShape.StartMove();
		}

		public void EndMove()
		{
			SelectedShape.EndMove();
			moving = false;
		}

		public void Draw() 
		{
			// A Graphics of the control for this draw only: one kept for the life of the shapes is
			// freed by the finalizer thread, where (under Mono) it deadlocks with the UI thread.
			using (Graphics g = chartControl.CreateGraphics())
				Draw(g);
		}

		public void Draw(Graphics g) 
		{
			Draw(g, false);
		}

		/// <summary>
		/// Draws every shape in list order on the given Graphics.
		/// </summary>
		public void Draw(Graphics g, bool selected) 
		{
            foreach (ShapeBase line in shapes)
            {
                line.Draw(g);
            }
		}
		
		/// <summary>
		/// Draws only s, whether or not it is in the list.
		/// </summary>
		public void Draw(Graphics g, ShapeBase s) 
		{
			s.Draw(g);
		}

		public void UnSelectAll() 
		{
            foreach (ShapeBase line in shapes)
            {
				line.Selected = false;
            }
		}

		/// <summary>
		/// True when any editable shape contains the point; read-only shapes never count, and the
		/// loop checks every shape.
		/// </summary>
		public bool OnOver(int dx, int dy)
		{
			bool b = false;
            foreach (ShapeBase line in shapes)
            {
				if (line.Contains(dx, dy) && !line.readOnly)
					b = true;
            }
			if (b) return true;
			return false;
		}

		/// <summary>
		/// Returns the first shape in list order that contains the point, read-only ones included,
		/// or null when none does.
		/// </summary>
		public ShapeBase GetObjectFromPoint(int dx, int dy)
		{
			ShapeBase s = null;
            foreach (ShapeBase line in shapes)
            {
				if (line.Contains(dx, dy))
				{
					s = line;
					break;
				}
            }
			return s;
		}

		/// <summary>
		/// Every shape is unselected first, then Select() is called on each editable shape under
		/// the point. With shapes A and B both under it, both get Select() and SelectedShape ends
		/// as B, the last match. When nothing matches, SelectedShape is cleared.
		/// </summary>
		public bool Select(int dx, int dy)
		{
			bool b = false;
            foreach (ShapeBase line in shapes)
            {
				line.Selected = false;
				if (line.Contains(dx, dy)&& !line.readOnly)
				{
					line.Select();
					b = true;
					SelectedShape = line;
				}
            }
			if (b) return true;
			else 
			{
				SelectedShape = null;
				return false;
			}
		}

		public void DrawSelected(Graphics g)
		{
			SelectedShape.Draw(g);
		}

		/// <summary>
		/// Absent shapes are ignored, and no undo entry is recorded for the removal.
		/// </summary>
		public void RemoveShape(ShapeBase shape)
		{
			if (shapes.Contains(shape)) shapes.Remove(shape);
		}

		/// <summary>
		/// Each call builds a new Pen from the current colour and width, so later changes to
		/// properties leave shapes already added unchanged.
		/// </summary>
		public ShapeBase AddLine(float x, float y, float x1, float y1)
		{
			return AddLine(x, y, x1, y1, new Pen(properties.lineColor, (float)properties.lineWidth), false);
		}

		public ShapeBase AddLine(float x, float y, float x1, float y1, bool readOnly)
		{
			return AddLine(x, y, x1, y1, new Pen(properties.lineColor, (float)properties.lineWidth), readOnly);
		}

		public ShapeBase AddLine(float x, float y, float x1, float y1, Pen pen, bool readOnly)
		{
			Line line = new Line(x, y, x1, y1, pen, shapeHelper);
			line.readOnly = readOnly;
			shapes.Add(line);
			// Only editable shapes get an "I" entry, so Undo never removes a read-only shape.
			if (!readOnly) storeDo("I", line);
			return line;
		}
 
		public ShapeBase AddArrow(float x, float y, float x1, float y1)
		{
			return AddArrow(x, y, x1, y1, new Pen(properties.arrowColor, (float)properties.arrowWidth), false);
		}

		public ShapeBase AddArrow(float x, float y, float x1, float y1, bool readOnly)
		{
			return AddArrow(x, y, x1, y1, new Pen(properties.arrowColor, (float)properties.arrowWidth), readOnly);
		}

		public ShapeBase AddArrow(float x, float y, float x1, float y1, Pen pen, bool readOnly)
		{
			Arrow a = new Arrow(x, y, x1, y1, pen, shapeHelper);
			a.readOnly = readOnly;
			shapes.Add(a);
			if (!readOnly) storeDo("I", a);
			return a;
		}

		public ShapeBase AddRectange(float x, float y, float x1, float y1)
		{
			return AddRectange(x, y, x1, y1, new Pen(properties.rectColor, (float)properties.rectWidth), false);
		}

		public ShapeBase AddRectange(float x, float y, float x1, float y1, bool readOnly)
		{
			return AddRectange(x, y, x1, y1, new Pen(properties.rectColor, (float)properties.rectWidth), readOnly);
		}

		public ShapeBase AddRectange(float x, float y, float x1, float y1, Pen pen, bool readOnly)
		{
			// With rectFilled set, even this outline overload yields a filled rectangle with
			// rectFillColor at alpha 255. That path records its own undo entry, so the early
			// return avoids a second one.
			if (properties.rectFilled) 
			{
				return AddFilledRectange(x, y, x1, y1, pen, new SolidBrush(properties.rectFillColor), 255, readOnly);
			}

			Rect rect = new Rect(x, y, x1, y1, pen, shapeHelper);

			rect.readOnly = readOnly;
			rect.Filled = false;
			shapes.Add(rect);

			if (!readOnly) storeDo("I", rect);
			return rect;
		}

		public ShapeBase AddFilledRectange(float x, float y, float x1, float y1)
		{
			return AddFilledRectange(x, y, x1, y1, new Pen(properties.rectColor, (float)properties.rectWidth), new SolidBrush(properties.rectFillColor), 255, false);
		}

		public ShapeBase AddFilledRectange(float x, float y, float x1, float y1, bool readOnly)
		{
			return AddFilledRectange(x, y, x1, y1, new Pen(properties.rectColor, (float)properties.rectWidth), new SolidBrush(properties.rectFillColor), 255, readOnly);
		}

		public ShapeBase AddFilledRectange(float x, float y, float x1, float y1, Pen pen, Brush brush, int alpha, bool readOnly)
		{
			Rect rect = new Rect(x, y, x1, y1, pen, shapeHelper);
			rect.readOnly = readOnly;
			rect.Filled = true;
			rect.brush = brush;
			rect.Alpha = alpha;
			shapes.Add(rect);

			if (!readOnly) storeDo("I", rect);
			return rect;
		}

		public ShapeBase AddEllipse(float x, float y, float x1, float y1)
		{
			return AddEllipse(x, y, x1, y1, new Pen(properties.ellipseColor, (float)properties.ellipseWidth), false);
		}

		public ShapeBase AddEllipse(float x, float y, float x1, float y1, bool readOnly)
		{
			return AddEllipse(x, y, x1, y1, new Pen(properties.ellipseColor, (float)properties.ellipseWidth), readOnly);
		}

		public ShapeBase AddEllipse(float x, float y, float x1, float y1, Pen pen, bool readOnly)
		{
			// Same redirection as rectangles: ellipseFilled turns every ellipse added here into a
			// filled one.
			if (properties.ellipseFilled) 
			{
				return AddFilledEllipse(x, y, x1, y1, pen, new SolidBrush(properties.ellipseFillColor), 255, readOnly);
			}
				
			Ellipse el = new Ellipse(x, y, x1, y1, pen, shapeHelper);
			el.readOnly = readOnly;
			shapes.Add(el);
			if (!readOnly) storeDo("I", el);
			return el;
		}

		public ShapeBase AddFilledEllipse(float x, float y, float x1, float y1)
		{
			return AddFilledEllipse(x, y, x1, y1, new Pen(properties.ellipseColor, (float)properties.ellipseWidth), new SolidBrush(properties.ellipseFillColor), 255, false);
		}

		public ShapeBase AddFilledEllipse(float x, float y, float x1, float y1, bool readOnly)
		{
			return AddFilledEllipse(x, y, x1, y1, new Pen(properties.ellipseColor, (float)properties.ellipseWidth), new SolidBrush(properties.ellipseFillColor), 255, readOnly);
		}

		public ShapeBase AddFilledEllipse(float x, float y, float x1, float y1, Pen pen, Brush brush, int alpha, bool readOnly)
		{
			Ellipse el = new Ellipse(x, y, x1, y1, pen, shapeHelper);
			el.readOnly = readOnly;
			el.Filled = true;
			el.brush = brush;
			el.Alpha = alpha;
			shapes.Add(el);
			if (!readOnly) storeDo("I", el);
			return el;
		}

		public ShapeBase AddText(string text, float x, float y, float x1, float y1)
		{
			// Uses the shared text font, no brush and left alignment; the fill flags in properties
			// play no part for text.
			return AddText(text, properties.textFont, x, y, x1, y1, null, false);
		}

		public ShapeBase AddText(string text, Font fnt, float x, float y, float x1, float y1)
		{
			return AddText(text, fnt, x, y, x1, y1, null, false);
		}

		public ShapeBase AddText(string text, Font fnt, float x, float y, float x1, float y1, bool readOnly)
		{
			return AddText(text, fnt, x, y, x1, y1, null, readOnly);
		}

		public ShapeBase AddText(string text, Font fnt, float x, float y, float x1, float y1, Brush brush, bool readOnly)
		{
			return AddText(text, fnt, x, y, x1, y1, brush, readOnly, false);
		}

		public ShapeBase AddText(string text, Font fnt, float x, float y, float x1, float y1, Brush brush, bool readOnly, bool righAligned)
		{
			Text txt = new Text(text, fnt, x, y, x1, y1, brush, righAligned, shapeHelper);
			txt.readOnly = readOnly;
			shapes.Add(txt);
			if (!readOnly) storeDo("I", txt);
			return txt;
		}

		#region undo, redo functionalities

		public bool Undoable() 
		{
			return undoB.unDoable();
		}

		public bool Redoable()
		{
			return undoB.unRedoable();
		}

		/// <summary>
		/// Records the live shape, a Copy() of its current state and a Copy() of the state saved at
		/// its previous storeDo (null the first time), then refreshes undoEle. For example, an
		/// insert stores old = null. A later storeDo("U", s) after a move stores old = the state at
		/// insert and new = the moved state, so Undo can copy the insert state back.
		/// </summary>
		public void storeDo(string option, ShapeBase e) 
		{
			ShapeBase oldEle = null;
			if (e.undoEle != null) 
			{
				oldEle = e.undoEle.Copy();
			}
			ShapeBase newEle = e.Copy();
			buffEle buffE = new buffEle(e, newEle, oldEle, option);
			undoB.add2Buff(buffE);
			e.undoEle = e.Copy();
		}

		/// <summary>
		/// A null entry means there is nothing to undo; any op other than "U", "I" or "D" is taken
		/// from the buffer but has no effect.
		/// </summary>
		public void Undo() 
		{
			buffEle buffE = (buffEle)undoB.Undo();
			if (buffE != null) 
			{
				string op = buffE.op;
				switch (op) 
				{
						//UnUpdate
					case "U":
						{
							// CopyFrom restores the old state into the same object, so references
							// such as SelectedShape still point at the live shape.
							buffE.objRef.CopyFrom(buffE.oldE);
						}
						break;
						//UnInsert
					case "I":
						{
							shapes.Remove(buffE.objRef);
						}
						break;
						//UnDelete
					case "D":
						{
							// Re-adding appends to the end, so a shape restored this way is drawn
							// over those that were in front of it before.
							shapes.Add(buffE.objRef);
						}
						break;
					default:
						{
						}
						break;
				}
			}
		}

		/// <summary>
		/// Mirrors Undo: "U" applies the new state, "I" adds the shape back at the end of the list,
		/// and "D" removes it again.
		/// </summary>
		public void Redo() 
		{
			buffEle buffE = (buffEle)undoB.Redo();

			if (buffE != null) 
			{
				string op = buffE.op;

				switch (op) 
				{
					//ReUpdate
					case "U":
					{
						buffE.objRef.CopyFrom(buffE.newE);
					}
						break;
						//ReInsert
					case "I":
					{
						shapes.Add(buffE.objRef);
					}
						break;
						//ReDelete
					case "D":
					{
						shapes.Remove(buffE.objRef);
					}
						break;
					default:
					{
					}
						break;
				}
			}
		}

		#endregion undo, redo functionalities
	}


	#region SHAPES

	/// <summary>
	/// Keeps its end points in data coordinates (_X, _Y, _X1, _Y1) and recomputes the pixel ones
	/// (X, Y, X1, Y1) on every Draw.
	/// </summary>
	public class Line : ShapeBase
	{
		GraphicsPath path;
		IShapeHelper helper;

		public Line(float x, float y, float x1, float y1, Pen pen, IShapeHelper shapeHelper)
		{
			_X = x;
			_Y = y;
			_X1 = x1;
			_Y1 = y1;
			this.pen = pen;
			helper = shapeHelper;
			// A new line starts out selected.
			this.Selected = true;
		}

		/// <summary>
		/// Tests against the hit area built by the last Draw; before the first Draw there is none
		/// and the answer is false.
		/// </summary>
		public override bool Contains(int dx, int dy)
		{
			if (path != null)
			{
				if (path.IsVisible(new Point(dx,dy))) 
				{
					return true;
				}
				else return false;
			} 
			else return false;
		}

		public override void Draw(Graphics g)
		{
            // An OverflowException anywhere below skips drawing this line for this pass, and the
            // hit area keeps only what was added before the throw.
            try
            {
                // Rebuilt on every draw so the hit area follows the current mapping from data to
                // pixels.
                path = new GraphicsPath();

                if (helper != null)
                {
                    PointF pt = helper.DataCoordToCoord(_X, _Y);
                    PointF pt1 = helper.DataCoordToCoord(_X1, _Y1);

                    X = (int)pt.X;
                    Y = (int)pt.Y;
                    X1 = (int)pt1.X;
                    Y1 = (int)pt1.Y;
                }
                else
                {
                    // Without a helper the stored values are taken as pixels, truncated toward
                    // zero.
                    X = (int)_X;
                    Y = (int)_Y;
                    X1 = (int)_X1;
                    Y1 = (int)_Y1;
                }

                // A zero-length line would give an empty band, so a 3×3 ellipse at the point keeps
                // it clickable.
                if (X == X1 && Y == Y1)
                {
                    path.AddEllipse(X, Y, 3, 3);
                }
                else if (X == X1)
                {
                    // A vertical line gets a band 10 pixels left and right of it instead.
                    path.AddPolygon(new Point[] { new Point(X - 10, Y), new Point(X + 10, Y), new Point(X1 + 10, Y1), new Point(X1 - 10, Y1), new Point(X - 10, Y) });
                }
                else
                {
                    // Any other line gets a band 10 pixels above and below it. From (0,0) to
                    // (100,0) that is the polygon (0,-10), (100,-10), (100,10), (0,10), a band 20
                    // pixels tall. Steep lines get a band that is narrow across them.
                    path.AddPolygon(new Point[] 
				{	new Point(X, Y - 10),
				new Point(X1, Y1 - 10),
				new Point(X1, Y1 + 10),
				new Point(X, Y + 10),
				new Point(X, Y - 10)
				});
                }

                // The line is drawn only after the hit area has been built, so Contains and the
                // picture come from the same pixel coordinates.
                g.DrawLine(pen, X, Y, X1, Y1);
            }
            catch (OverflowException) { }
		}
	}


	#endregion SHAPE

}
