/*
 * Divides its area into four panels around a movable cross-shaped splitter and serves them as a
 * multi-pane container, with panel indices 0 to 3 meaning north-west, north-east, south-west and
 * south-east. The split point lives in iXPos and iYPos. The container's mouse handlers choose a
 * drag mode, draw an inverted preview while dragging, and on release store the new point and call
 * LayoutPanels to size the four panels around it. AddControl puts one view at Controls[0] of a
 * panel, and the lookup methods read that first child. Enter and MouseDown handlers set
 * activePanel and activeControl, and panel painting outlines activePanel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Components
{
	/// <summary>
	/// Summary description for FourSplitter.
	/// </summary>
	public class Splitter4 : ContainerControl, IMultiPaneContainer
	{
		// Property variables for the X and Y position of 
		// the splitter is defined here.
		private int iXPos;
		private int iYPos;
		/// <summary>
		/// Negative values store SplitterWidth (5), and values past Height store Height minus
		/// SplitterWidth: with Height 193, setting 250 stores 188. Values from 0 to Height, both
		/// ends included, are stored unchanged.
		/// </summary>
		public int YPos { get { return iYPos;} set { 
			if (value<0) iYPos = SplitterWidth; 
			else if (value > Height) iYPos = Height-SplitterWidth;
			else iYPos=value;
			} }
		/// <summary>
		/// Same clamping against Width: with Width 260, setting -3 stores 5 and setting 300 stores
		/// 255.
		/// </summary>
		public int XPos { get { return iXPos; } set { 
			if (value<0) iXPos = SplitterWidth;
			else if (value>Width) iXPos = Width-SplitterWidth;
			else iXPos=value;
			} }
		// The width of the splitter.
		private int SplitterWidth=5;
		// The distance from the center of the splitter within which
		// you can drag and split.
		public int Sensitivity=20;
		// The enum value for the drag operation 
		private enum DragMode { LeftRight, UpDown, AllDir, None };
		// This keeps track of the drag mode.
		private DragMode dragMode = DragMode.None;
		// These are the previous X and Y positions of the splitter
		// that redraw during mouse move
		private int prevXPos;
		private int prevYPos;

		// declare panels to hold child views
		public System.Windows.Forms.Panel panNW;
		/// <summary>
		/// Together with panNW above, these map to panel indices 0 (panNW), 1 (panNE), 2 (panSW)
		/// and 3 (panSE) in AddControl, GetControlAt and GetPanelIndexOf.
		/// </summary>
		public System.Windows.Forms.Panel panNE;
		public System.Windows.Forms.Panel panSW;
		public System.Windows.Forms.Panel panSE;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The view last selected or added. GetActiveControl returns it, and the container
		/// reselects it when it gains focus. It stays null until a view is added or a panel holding
		/// a view is entered.
		/// </summary>
		private Control activeControl;
		/// <summary>
		/// The panel that gets the border. It changes on a panel's Enter or MouseDown even when
		/// that panel is empty.
		/// </summary>
		private Panel activePanel;

		public Splitter4()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Gives the north-west panel the border before any focus event has happened.
			activePanel = this.panNW;
			/// Set the control to fill the screen
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			// SizeChanged lays the panels out again at the current split. The Resize handler
			// attached below recenters both splits, so a dragged position does not survive a
			// resize.
			this.SizeChanged += new System.EventHandler(this.FourSplitter_SizeChanged);
			//Attach the Panel Paint event handler to redraw the screen
			//properly
			this.panNE.Paint += new System.Windows.Forms.PaintEventHandler(panel_Paint);
			this.panNW.Paint += new System.Windows.Forms.PaintEventHandler(panel_Paint);
			this.panSE.Paint += new System.Windows.Forms.PaintEventHandler(panel_Paint);
			this.panSW.Paint += new System.Windows.Forms.PaintEventHandler(panel_Paint);
			//Attach the mouse downs on the panels
			this.panNE.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panNE_MouseDown);
			this.panNW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panNW_MouseDown);
			this.panSE.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panSE_MouseDown);
			this.panSW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panSW_MouseDown);
			this.panNE.Enter += new EventHandler(panNE_Enter);
			this.panNW.Enter += new EventHandler(panNW_Enter);
			this.panSE.Enter += new EventHandler(panSE_Enter);
			this.panSW.Enter += new EventHandler(panSW_Enter);
			//Center the splitter at the start
			XPos = Width/2;
			YPos = Height/2;
			prevXPos = XPos;
			prevYPos = YPos;
			//recompute the panel layout
			LayoutPanels();
			//Reset the splitter so that it is in the middle
			CenterSplits();
			this.Resize += new System.EventHandler(this.Splitter4_Resize);
			this.Enter += new System.EventHandler(Splitter4_Enter);
		}

		

		/// <summary>
		/// When focus enters the container, it passes focus to the last active view, then repaints
		/// every panel so the active border shows.
		/// </summary>
		void Splitter4_Enter(object sender, System.EventArgs e)
		{
			// Before any view is added there is nothing to select, and only the repaint happens.
			if(this.activeControl!=null)
			{
				SelectView(this.activeControl);
			}
			RefreshPanels();
		}

		/// <summary>
		/// Under Mono, selecting a view raises Enter on this container and its panel again before
		/// the focus has moved, which would recurse without end; the nested calls have nothing left to do.
		/// </summary>
		private void SelectView(Control view)
		{
			if(selectingView)
				return;
			// The finally block clears the flag even if Select throws, so later selections are not
			// locked out.
			selectingView = true;
			try
			{
				view.Select();
			}
			finally
			{
				selectingView = false;
			}
		}

		/// <summary>
		/// True only while SelectView is inside view.Select.
		/// </summary>
		private bool selectingView;

		/// <summary>
		/// A resize drops any dragged position and centers both splits again. The panels are then
		/// invalidated so the active border is redrawn at the new size.
		/// </summary>
		private void Splitter4_Resize(object sender, System.EventArgs e)
		{
			CenterSplits();
			panNE.Invalidate();
			panNW.Invalidate();
			panSE.Invalidate();
			panSW.Invalidate();
		}

		/// <summary>
		/// Only the active panel gets a border. It is drawn around the panel's client area.
		/// </summary>
		void panel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (sender == this.activePanel)
			{
				// The 4-pixel pen is centered on the client edge, so about 2 pixels fall inside
				// the panel. That matches the 2-pixel Padding set in InitializeComponent, which
				// keeps a view docked with Fill from covering the border. The black pass strokes
				// the same rectangle after the Control-colored one.
				e.Graphics.DrawRectangle(new Pen(SystemColors.Control, 4.0f),
					this.activePanel.ClientRectangle);
				e.Graphics.DrawRectangle(new Pen(Color.Black, 4.0f),
					this.activePanel.ClientRectangle);
			}
		}

		//Split the panels when they are re-sized
		void FourSplitter_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the current iXPos and iYPos and only recomputes panel bounds.
			LayoutPanels();
		}

		// Handle the mouse down event on the container.
		// If the click is close to the position of the splitter
		// then allow dragging.
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The panels cover everything except the splitter gap, so this handler mostly sees
			// presses on the bars. With the split at (130,96) and Sensitivity 20: a press at
			// (135,100) gives AllDir, (135,40) gives LeftRight, (60,100) gives UpDown, and (60,40)
			// gives None.
			prevXPos = e.X;
			prevYPos = e.Y;
			if(Math.Abs(e.X - iXPos) < Sensitivity) 
			{
				if(Math.Abs(e.Y - iYPos) < Sensitivity)
				{
					dragMode = DragMode.AllDir;
					this.Cursor = System.Windows.Forms.Cursors.SizeAll;
				}
				else
				{
					dragMode = DragMode.LeftRight;
					this.Cursor = System.Windows.Forms.Cursors.SizeWE;
				}
			}
			else if(Math.Abs(e.Y - iYPos) < Sensitivity)
			{
				dragMode = DragMode.UpDown;
				this.Cursor = System.Windows.Forms.Cursors.SizeNS;
			}
			else 
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
				dragMode = DragMode.None;
			}
			// Once a drag starts, the previous position is reset from the pointer to the splitter
			// itself, so the first OnMouseMove inverts at the splitter's current place and later
			// moves invert at the last preview.
			if(dragMode != DragMode.None)
			{
				prevXPos = iXPos;
				prevYPos = iYPos;
			}
		}

		// Draw a reversible rectangle at the specified location, of the
		// specified height and width
		private void DrawReversibleRectangle(int x1, int y1, int width, int height)
		{
			// ControlPaint.FillReversibleRectangle works in screen coordinates, so both corners
			// are converted first. Inverting the same rectangle a second time restores the screen,
			// which is how OnMouseMove and OnMouseUp erase the previous preview.
			Point pt1 = new Point(x1,y1);
			Point pt2 = new Point(x1 + width,y1 + height);
			Rectangle rectangle1 = new Rectangle();

			pt1 = (Point) (this.PointToScreen(pt1));
			pt2 = (Point) (this.PointToScreen(pt2));

			// Orders the corners so the rectangle gets a non-negative width and height whichever
			// converted corner is larger.
			if(pt1.X < pt2.X) 
			{
				rectangle1.X = pt1.X;
				rectangle1.Width = pt2.X - pt1.X;
			}
			else 
			{
				rectangle1.X = pt2.X;
				rectangle1.Width = pt1.X - pt2.X;
			}

			if(pt1.Y < pt2.Y) 
			{
				rectangle1.Y = pt1.Y;
				rectangle1.Height = pt2.Y - pt1.Y;
			}
			else 
			{
				rectangle1.Y = pt2.Y;
				rectangle1.Height = pt1.Y - pt2.Y;
			}
	
			ControlPaint.FillReversibleRectangle(rectangle1,SystemColors.ControlDarkDark);
		}

		// Handle the mouse movement on the splitter
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// While dragging, the pointer is clamped to at least 15 pixels from the left and top,
			// and to 15 pixels short of the grandparent's width and height rather than this
			// control's. With a grandparent 800 wide, e.X 790 becomes 785.
			if(dragMode != DragMode.None) 
			{
				int newX = e.X;
				int newY = e.Y;

				if(newX < 15) newX = 15;
				if(newY < 15) newY = 15;
				if(newX >= (Parent.Parent.Width - 15)) newX = Parent.Parent.Width-15;
				if(newY >= (Parent.Parent.Height - 15)) newY = Parent.Parent.Height-15;

				// With SplitterWidth 5, integer division gives 2, so each preview bar spans from 2
				// pixels before the split line to 3 after it.
				int SplitterCenter = SplitterWidth/2;
				// The preview at the previous position is inverted again to erase it before the
				// split moves.
				DrawReversibleRectangle(prevXPos-SplitterCenter, 0, SplitterWidth, Height);
				DrawReversibleRectangle(0, prevYPos-SplitterCenter, Width, SplitterWidth);

				// Only the axis of the current drag mode changes, and AllDir moves both. Assigning
				// through the setters applies their own clamping on top of the 15-pixel bounds.
				if(dragMode == DragMode.UpDown) {
					YPos = newY;
				}

				if(dragMode == DragMode.LeftRight) {
					XPos = newX;
				}

				if(dragMode == DragMode.AllDir) {
					XPos = newX;
					YPos = newY;
				}

				// The new preview is drawn from iXPos and iYPos after the setters ran, so it shows
				// the clamped point. That point is stored so the next move can erase it.
				DrawReversibleRectangle(iXPos-SplitterCenter, 0, SplitterWidth, Height);
				DrawReversibleRectangle(0, iYPos-SplitterCenter, Width, SplitterWidth);
				prevXPos = iXPos;
				prevYPos = iYPos;
			}
			else
			{
				// When no drag is active, the cursor only signals what a press here would do:
				// SizeAll near the intersection, VSplit near the vertical bar, HSplit near the
				// horizontal one, otherwise Arrow.
				if(Math.Abs(e.X - iXPos) < Sensitivity)
				{
					if(Math.Abs(e.Y - iYPos) < Sensitivity)
					{
						Cursor = System.Windows.Forms.Cursors.SizeAll;
					}
					else
					{
						Cursor = System.Windows.Forms.Cursors.VSplit;
					}
				}
				else if(Math.Abs(e.Y - iYPos) < Sensitivity)
				{
					Cursor = System.Windows.Forms.Cursors.HSplit;
				}
				else
				{
					Cursor = System.Windows.Forms.Cursors.Arrow;
				}
			}			
		}

		// Recompute all the panels display rectangles based on the
		// position of the splitter.
		private void LayoutPanels()
		{
			// Each panel edge stops SplitterWidth/2 (2) short of the split line, leaving a 4-pixel
			// gap. For a 260 by 193 control split at (130,96): panNW is 128x94 at (0,0), panNE
			// 128x94 at (132,0), panSW 128x95 at (0,98), and panSE 128x95 at (132,98).
			panNW.Left = 0;
			panNW.Top = 0;
			panNW.Width = iXPos-SplitterWidth/2;
			panNW.Height = iYPos-SplitterWidth/2;

			panSW.Left = 0;
			panSW.Top = iYPos+SplitterWidth/2;
			panSW.Width = iXPos-SplitterWidth/2;
			panSW.Height = Height-iYPos-SplitterWidth/2;

			panNE.Left = iXPos+SplitterWidth/2;
			panNE.Top = 0;
			panNE.Width = Width - iXPos-SplitterWidth/2;
			panNE.Height = iYPos-SplitterWidth/2;

			panSE.Left = iXPos+SplitterWidth/2;
			panSE.Top = iYPos+SplitterWidth/2;
			panSE.Width = Width - iXPos-SplitterWidth/2;
			panSE.Height = Height - iYPos-SplitterWidth/2;

			// The invalidation lets panel_Paint redraw the active border at the panel's new size.
			panNE.Invalidate();
			panNW.Invalidate();
			panSE.Invalidate();
			panSW.Invalidate();
		}
		
		// Handle the mouse up event.
		// Stop the dragging operation and redraw the screen.
		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Remove the effect of drawing the rectangles with the 
			//mouse move
			int SplitterCenter = SplitterWidth/2;
			// Inverts the last preview drawn by OnMouseMove to remove it before the split is
			// committed.
			DrawReversibleRectangle(prevXPos-SplitterCenter, 0, SplitterWidth, Height);
			DrawReversibleRectangle(0, prevYPos-SplitterCenter, Width, SplitterWidth);

			// Applies the same clamp as OnMouseMove, 15 pixels from each edge of the grandparent,
			// so the release point matches the last preview.
			int newX = e.X;
			int newY = e.Y;

			if(newX < 15)
				newX = 15;
			if(newY < 15)
				newY = 15;
			if(newX >= (this.Parent.Parent.Width - 15)) newX = this.Parent.Parent.Width-15;
			if(newY >= (this.Parent.Parent.Height - 15)) newY = this.Parent.Parent.Height-15;

			// With no drag in progress, the split is left unchanged.
			if(dragMode == DragMode.None) 
				return;

			if(dragMode == DragMode.UpDown) {
				YPos = newY;
			}

			if(dragMode == DragMode.LeftRight) {
				XPos = newX;
			}

			if(dragMode == DragMode.AllDir) {
				XPos = newX;
				YPos = newY;
			}
			// Panels are laid out before Refresh so the bars are painted in the gap at the new
			// place. dragMode is cleared only after Refresh, so the paint that Refresh raises
			// still takes the drag branch of OnPaint.
			LayoutPanels();
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Refresh();
			dragMode = DragMode.None;
		}

		// This is called when the control is refreshed.
		// This will draw the splitter and panel borders.
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Fills both bars across the full width and height in GradientInactiveCaption, then
			// draws a black cross reaching 10 pixels each way from the intersection. During a drag
			// it also inverts the bars at the current split.
			int SplitterCenter = SplitterWidth/2;
			if(dragMode != DragMode.None) 
			{
				DrawReversibleRectangle(iXPos-SplitterCenter, 0, SplitterWidth, Height);
				DrawReversibleRectangle(0, iYPos-SplitterCenter, Width, SplitterWidth);
			}
			e.Graphics.FillRectangle(new SolidBrush(SystemColors.GradientInactiveCaption), 
				(iXPos-SplitterCenter), 0, SplitterWidth, Height);
			e.Graphics.FillRectangle(new SolidBrush(SystemColors.GradientInactiveCaption),
				0, (iYPos-SplitterCenter), Width, SplitterWidth);
			Pen pen1 = new Pen(Color.Black, 2);
			e.Graphics.DrawLine(pen1, iXPos-10, iYPos, iXPos+10, iYPos);
			e.Graphics.DrawLine(pen1, iXPos, iYPos-10, iXPos, iYPos+10);

		}

		/// <summary>
		/// Writes the fields directly, bypassing the setters' clamping, and resets the previous
		/// position so the next preview starts at the center. A 260 by 193 control gets (130,96).
		/// </summary>
		public void CenterSplits()
		{
			iXPos = Width/2;
			iYPos = Height/2;
			prevXPos = iXPos; prevYPos = iYPos;
			LayoutPanels();
			this.Invalidate();
		}

		/// <summary>
		/// A double-click near the intersection centers both splits. Otherwise it acts on the
		/// dragMode left by the preceding OnMouseDown: LeftRight centers only the vertical split
		/// and UpDown only the horizontal one. Each branch sets dragMode to None, so at most one
		/// branch runs.
		/// </summary>
		private void OnDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(Math.Abs(e.X - iXPos) < Sensitivity && Math.Abs(e.Y - iYPos) < Sensitivity)
			{
				dragMode = DragMode.None;
				CenterSplits();
			}
			if(dragMode == DragMode.LeftRight)
			{
				dragMode = DragMode.None;
				iXPos = Width/2;
				prevXPos = iXPos;
				LayoutPanels();
				this.Invalidate();
			}
			if(dragMode == DragMode.UpDown)
			{
				dragMode = DragMode.None;
				iYPos = Height/2;
				prevYPos = iYPos;
				LayoutPanels();
				this.Invalidate();
			}
		}


		/// <summary>
		/// Invalidate(false) repaints only the panels and not their child views, which is enough to
		/// move the active border.
		/// </summary>
		void RefreshPanels()
		{
			this.panNE.Invalidate(false);
			this.panNW.Invalidate(false);
			this.panSE.Invalidate(false);
			this.panSW.Invalidate(false);
		}

		/// <summary>
		/// Focus entering a panel makes its first child the active view and selects it through the
		/// recursion guard. An empty panel still becomes activePanel, while activeControl keeps
		/// pointing at the previous view.
		/// </summary>
		void panNE_Enter(object sender, EventArgs e)
		{
			if(this.panNE.Controls.Count>0)
			{
						
				this.activeControl = this.panNE.Controls[0];
				SelectView(this.activeControl);
			}
			this.activePanel = this.panNE;
			RefreshPanels();
		}

		void panNW_Enter(object sender, EventArgs e)
		{
			if(this.panNW.Controls.Count>0)
			{
						
				this.activeControl = this.panNW.Controls[0];
				SelectView(this.activeControl);
			}
			this.activePanel = this.panNW;
			RefreshPanels();
		}

		private void panSE_Enter(object sender, EventArgs e)
		{
			if(this.panSE.Controls.Count>0)
			{
						
				this.activeControl = this.panSE.Controls[0];
				SelectView(this.activeControl);
			}
			this.activePanel = this.panSE;
			RefreshPanels();
		}

		private void panSW_Enter(object sender, EventArgs e)
		{
			if(this.panSW.Controls.Count>0)
			{
						
				this.activeControl = this.panSW.Controls[0];
				SelectView(this.activeControl);
			}
			this.activePanel = this.panSW;
			RefreshPanels();
		}

		
		/// <summary>
		/// Calls Select directly instead of SelectView, so the recursion guard does not apply to
		/// clicks. The panel is chosen by the handler itself, not by sender, so a click on the
		/// hosted view behaves like a click on its panel.
		/// </summary>
		private void panNW_MouseDown(object sender, MouseEventArgs e)
		{
			if(this.panNW.Controls.Count>0)
			{
						
				this.activeControl = this.panNW.Controls[0];
				this.activeControl.Select();
			}
			this.activePanel = this.panNW;
			RefreshPanels();
		}

		private void panNE_MouseDown(object sender, MouseEventArgs e)
		{
			if(this.panNE.Controls.Count>0)
			{
						
				this.activeControl = this.panNE.Controls[0];
				this.activeControl.Select();
			}
			this.activePanel = this.panNE;
			RefreshPanels();
		}

		private void panSW_MouseDown(object sender, MouseEventArgs e)
		{
			if(this.panSW.Controls.Count>0)
			{
						
				this.activeControl = this.panSW.Controls[0];
				this.activeControl.Select();
			}
			this.activePanel = this.panSW;
			RefreshPanels();
		}

		private void panSE_MouseDown(object sender, MouseEventArgs e)
		{
			if(this.panSE.Controls.Count>0)
			{
						
				this.activeControl = this.panSE.Controls[0];
				this.activeControl.Select();
			}
			this.activePanel = this.panSE;
			RefreshPanels();
		}

		



		/// IMultiPaneContainer Members

		public void AddControl(int panelIndex, Control control)
		{
			// A null control is ignored. Dock Fill makes the view fill the panel inside its
			// 2-pixel Padding. An index outside 0 to 3 matches no case, so the view is docked but
			// not added to any panel.
			if(control!=null)
			{
				control.Dock = DockStyle.Fill;

				switch(panelIndex)
				{
					case 0:
						

						// Adding the view that is already at Controls[0] does nothing, so its
						// MouseDown handler is not attached twice. A different view clears the
						// panel first, keeping one view per panel.
						if(this.panNW.Controls.Count>0)
						{
							if(this.panNW.Controls[0]!=control)
							{
								this.panNW.Controls.Clear();
								this.panNW.Controls.Add(control);
								control.MouseDown += new MouseEventHandler(panNW_MouseDown);
								this.activeControl = control;
							}
						}
						else
						{
							this.panNW.Controls.Add(control);
							control.MouseDown += new MouseEventHandler(panNW_MouseDown);
							this.activeControl = control;
						}


						// Only index 0 updates and selects activeControl. The other indices leave
						// the active view unchanged unless they replace it.
						this.activeControl.Select();
						break;
					case 1:

                        if (this.panNE.Controls.Count > 0)
                        {
                            if (this.panNE.Controls[0] != control)
                            {
                                this.panNE.Controls.Clear();
                                this.panNE.Controls.Add(control);
                                control.MouseDown += new MouseEventHandler(panNE_MouseDown);
                            }
                        }
                        else
                        {
                            this.panNE.Controls.Add(control);
                            control.MouseDown += new MouseEventHandler(panNE_MouseDown);
                        }
												
						break;
					case 2:
                        if (this.panSW.Controls.Count > 0)
                        {
                            if (this.panSW.Controls[0] != control)
                            {
                                this.panSW.Controls.Clear();
                                this.panSW.Controls.Add(control);
                                control.MouseDown += new MouseEventHandler(panSW_MouseDown);
                            }
                        }
                        else
                        {
                            this.panSW.Controls.Add(control);
                            control.MouseDown += new MouseEventHandler(panSW_MouseDown);
                        }

						break;
					case 3:
						if(this.panSE.Controls.Count>0)
						{
							if(this.panSE.Controls[0]!=control)
							{
								
								this.panSE.Controls.Clear();
								this.panSE.Controls.Add(control);
								control.MouseDown += new MouseEventHandler(panSE_MouseDown);
							}
						}
						else
						{
							this.panSE.Controls.Add(control);
							control.MouseDown += new MouseEventHandler(panSE_MouseDown);
						}

						break;
				}

				// A view put in place of the active one, cleared above or removed just before,
				// becomes the active one.
				if(this.activeControl!=null && GetPanelIndexOf(this.activeControl)==-1 && GetPanelIndexOf(control)!=-1)
				{
					// For example, if the active view sat in panNE and AddControl(1, other)
					// cleared that panel, activeControl no longer has a panel index, so other
					// becomes the active view.
					this.activeControl = control;
				}
			}
		}

		/// <summary>
		/// Collects the first child of each non-empty panel in the order NE, NW, SE, SW. That order
		/// differs from the 0 to 3 panel indices, so callers needing an index should use
		/// GetPanelIndexOf.
		/// </summary>
		public Control[] GetAllControls()
		{
			List<Control> allControls = new List<Control>();
			if(this.panNE.Controls.Count>0 && this.panNE.Controls[0]!=null)
			{
				allControls.Add(this.panNE.Controls[0]);
			}
			if(this.panNW.Controls.Count>0 && this.panNW.Controls[0]!=null)
			{
				allControls.Add(this.panNW.Controls[0]);
			}
			if(this.panSE.Controls.Count>0 && this.panSE.Controls[0]!=null)
			{
				allControls.Add(this.panSE.Controls[0]);
			}
			if(this.panSW.Controls.Count>0 && this.panSW.Controls[0]!=null)
			{
				allControls.Add(this.panSW.Controls[0]);
			}

			return allControls.ToArray();
		}

		/// <summary>
		/// Can be null before any view is added. RemoveControl does not change this field, so it
		/// can also return a view that has been removed.
		/// </summary>
		public Control GetActiveControl()
		{
			return this.activeControl;
		}

        /// <summary>
        /// Refresh repaints each hosted view immediately, in the order SE, SW, NE, NW. Empty panels
        /// are skipped.
        /// </summary>
        public void RefreshControls()
        {
            if (this.panSE.Controls.Count > 0 && this.panSE.Controls[0] != null)
            {
                this.panSE.Controls[0].Refresh();
            }
            if (this.panSW.Controls.Count > 0 && this.panSW.Controls[0] != null)
            {
                this.panSW.Controls[0].Refresh();
            }
            if (this.panNE.Controls.Count > 0 && this.panNE.Controls[0] != null)
            {
                this.panNE.Controls[0].Refresh();
            }
            if (this.panNW.Controls.Count > 0 && this.panNW.Controls[0] != null)
            {
                this.panNW.Controls[0].Refresh();
            }
        }

		/// <summary>
		/// Checks the panels in the order SE, SW, NE, NW and removes the control from the first
		/// whose collection contains it, anywhere in the collection. It also detaches that panel's
		/// MouseDown handler, which works because a new delegate over the same method and target
		/// compares equal to the attached one. A control in no panel is ignored, and the control is
		/// not disposed.
		/// </summary>
		public void RemoveControl(Control control)
		{
			if(this.panSE.Controls!=null && panSE.Controls.Count>0 && panSE.Controls.Contains(control))
			{
				
					control.MouseDown -= new MouseEventHandler(this.panSE_MouseDown);
					panSE.Controls.Remove(control);
					
			}
			else if(this.panSW.Controls!=null && panSW.Controls.Count>0 && panSW.Controls.Contains(control))
			{
				
					control.MouseDown -= new MouseEventHandler(this.panSW_MouseDown);
					panSW.Controls.Remove(control);
				
			
			}
			else if(this.panNE.Controls!=null && panNE.Controls.Count>0 && panNE.Controls.Contains(control))
			{
				
					control.MouseDown -= new MouseEventHandler(this.panNE_MouseDown);
					panNE.Controls.Remove(control);
				
			
			}
			else if(this.panNW.Controls!=null && panNW.Controls.Count>0 && panNW.Controls.Contains(control))
			{
				
					control.MouseDown -= new MouseEventHandler(this.panNW_MouseDown);
					panNW.Controls.Remove(control);
				
			
			}
	
		}

		/// <summary>
		/// For each panel with children, each enumerated child is removed through RemoveControl.
		/// Children implementing IPlugin also get Terminate and then Dispose, while other children
		/// are only removed.
		/// </summary>
		public void RemoveAllControls()
		{
		
		if(this.panSE.Controls!=null && panSE.Controls.Count>0)
			{
			foreach (Control control in this.panSE.Controls)
            {
                this.RemoveControl(control);
                if (control is IPlugin)
                {
                    IPlugin plugin = (IPlugin)control;
                    plugin.Terminate();
                    control.Dispose();
                }
			}
		

			}
			if(this.panSW.Controls!=null && panSW.Controls.Count>0)
			{
				
				foreach( Control control in this.panSW.Controls)
                {
                    this.RemoveControl(control);
                    if (control is IPlugin)
                    {
                        IPlugin plugin = (IPlugin)control;
                        plugin.Terminate();
                        control.Dispose();
                    }
                }
			}
			if(this.panNE.Controls!=null && panNE.Controls.Count>0)
			{
				
				foreach( Control control in this.panNE.Controls)
                {
                    this.RemoveControl(control);
                    if (control is IPlugin)
                    {
                        IPlugin plugin = (IPlugin)control;
                        plugin.Terminate();
                        control.Dispose();
                    }
                }
			}
			if(this.panNW.Controls!=null && panNW.Controls.Count>0)
			{
				
				foreach( Control control in this.panNW.Controls)
                {
                    this.RemoveControl(control);
                    if (control is IPlugin)
                    {
                        IPlugin plugin = (IPlugin)control;
                        plugin.Terminate();
                        control.Dispose();
                    }
                }
			}
		}

		/// <summary>
		/// Returns the view in the panel at index 0 (NW), 1 (NE), 2 (SW) or 3 (SE). Returns null
		/// when that panel is empty or the index is outside 0 to 3.
		/// </summary>
		public Control GetControlAt(int panelIndex)
		{
				switch(panelIndex)
				{
					case 0:
						if(this.panNW.Controls.Count>0)
						{
							return this.panNW.Controls[0];
						}
						break;
					case 1:
						if(this.panNE.Controls.Count>0)
						{
							return this.panNE.Controls[0];
						}
						break;
					case 2:
						if(this.panSW.Controls.Count>0)
						{
							return this.panSW.Controls[0];
						}
						break;
					case 3:
						if(this.panSE.Controls.Count>0)
						{
							return this.panSE.Controls[0];
						}
						break;
					default:
						return null;
				}
			

            return null;
		}

		/// <summary>
		/// Works from activeControl rather than activePanel, so entering an empty panel does not
		/// change the result. Returns -1 when activeControl is null or is not the first child of
		/// any panel.
		/// </summary>
		public int GetActivePanelIndex()
		{
			if(this.panSE.Controls.Count>0 && this.panSE.Controls[0]==this.activeControl)
			{
				return 3;
			}
			else if(this.panSW.Controls.Count>0 && this.panSW.Controls[0]==this.activeControl)
			{
				return 2;
			}
			else if(this.panNE.Controls.Count>0 && this.panNE.Controls[0]==this.activeControl)
			{
				return 1;
			}
			else if(this.panNW.Controls.Count>0 && this.panNW.Controls[0]==this.activeControl)
			{
				return 0;
			}

			return -1;
		}

		/// <summary>
		/// Only Controls[0] is compared, so a control held deeper in a panel's collection gives -1.
		/// AddControl uses this to tell whether the active view is still placed.
		/// </summary>
		public int GetPanelIndexOf(Control control)
		{
			if(this.panSE.Controls.Count>0 && this.panSE.Controls[0]==control)
			{
				return 3;
			}
			else if(this.panSW.Controls.Count>0 && this.panSW.Controls[0]==control)
			{
				return 2;
			}
			else if(this.panNE.Controls.Count>0 && this.panNE.Controls[0]==control)
			{
				return 1;
			}
			else if(this.panNW.Controls.Count>0 && this.panNW.Controls[0]==control)
			{
				return 0;
			}

			return -1;
		}

		public int GetView()
		{
			return 4;

		}

		public int GetOrientation()
		{
			return 0;

		}

        public void SetOrientation(int orient)
        {

        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panNW = new System.Windows.Forms.Panel();
            this.panNE = new System.Windows.Forms.Panel();
            this.panSW = new System.Windows.Forms.Panel();
            this.panSE = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panNW
            // 
            this.panNW.BackColor = System.Drawing.SystemColors.Control;
            this.panNW.Location = new System.Drawing.Point(24, 22);
            this.panNW.Name = "panNW";
            this.panNW.Size = new System.Drawing.Size(57, 56);
            this.panNW.TabIndex = 1;
            this.panNW.Padding = new System.Windows.Forms.Padding(2);
            // 
            // panNE
            // 
            this.panNE.BackColor = System.Drawing.SystemColors.Control;
            this.panNE.Location = new System.Drawing.Point(176, 22);
            this.panNE.Name = "panNE";
            this.panNE.Size = new System.Drawing.Size(57, 56);
            this.panNE.TabIndex = 2;
            this.panNE.Padding = new System.Windows.Forms.Padding(2);
            // 
            // panSW
            // 
            this.panSW.BackColor = System.Drawing.SystemColors.Control;
            this.panSW.Location = new System.Drawing.Point(24, 115);
            this.panSW.Name = "panSW";
            this.panSW.Size = new System.Drawing.Size(57, 56);
            this.panSW.TabIndex = 3;
            this.panSW.Padding = new System.Windows.Forms.Padding(2);
            // 
            // panSE
            // 
            this.panSE.BackColor = System.Drawing.SystemColors.Control;
            this.panSE.Location = new System.Drawing.Point(175, 115);
            this.panSE.Name = "panSE";
            this.panSE.Size = new System.Drawing.Size(57, 56);
            this.panSE.TabIndex = 4;
            this.panSE.Padding = new System.Windows.Forms.Padding(2);
            // 
            // FourSplitter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panSW);
            this.Controls.Add(this.panSE);
            this.Controls.Add(this.panNE);
            this.Controls.Add(this.panNW);
            this.Name = "FourSplitter";
            this.Size = new System.Drawing.Size(260, 193);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.ResumeLayout(false);

		}
		#endregion
		#region Overrides
		/// <summary>
		/// Child controls, including the four panels and their views, are disposed by base.Dispose.
		/// components is disposed only when it is non-null.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{ 
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// OnMouseMove updates the cursor only while the pointer is over the control, so leaving it
		/// resets the cursor to Arrow.
		/// </summary>
		private void OnMouseLeave(object sender, System.EventArgs e)
		{
			Cursor = Cursors.Arrow;
		}
		#endregion
	}
}
