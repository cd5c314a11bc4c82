/*
 * Displays a two- or three-dimensional numeric matrix as a 3-D surface, contour, map or bar plot
 * in a C1Chart3D control, and adds a layer of user-drawn shapes and text on top. SetMatrix
 * validates the matrix and GetDataGrid turns it into a Chart3DDataSetGrid. For a 2-D matrix the
 * grid is built at once; for a 3-D matrix it is built in cmbNavigate_SelectedIndexChanged from the
 * layer picked in the navigation combo. SetValueLabels creates the axis value labels, and the
 * Paint handler rewrites their text from the headers while isDrawLabel is set. MouseDown,
 * MouseMove and MouseUp share the drag fields ptOriginal, ptLast, pntOrig, pntLst and
 * mouseDownX/Y, in that order, to draw rubber bands, create shapes, move a selected shape or zoom
 * to a dragged frame. Key handlers map keys to pan, zoom, undo/redo, copy, help and full screen,
 * and most chart-level work is handed to FlexChartHelper3D.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;

using C1.Win.C1Chart3D;

using ELROTIA.Interfaces;
using ColorMap = ELROTIA.Interfaces.ColorMap;

namespace ELROTIA.Plugins.MatrixViewer
{
	/// <summary>
	/// Chart plug-in whose drawing surface is the flexChart child control; event handlers on
	/// flexChart, not on this control, drive all mouse, key and paint work.
	/// </summary>
	public class FlexSurfacePlot : ChartBase
	{
		/// <summary>
		/// Component container released by Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// The 3-D chart created in InitializeComponent and docked to fill this control; the
        /// constructor's configuration and all handlers dereference it, so it must exist before
        /// anything else runs.
        /// </summary>
        public C1.Win.C1Chart3D.C1Chart3D flexChart;
		/// <summary>
		/// Grid last produced by GetDataGrid and handed to the chart as its data set.
		/// </summary>
		private Chart3DDataSetGrid grdSet;

        /// <summary>
        /// Holds the Plot Type submenu when it is created; ShowContextMenu later places the same
        /// plotTypeView item in contextMenu.
        /// </summary>
        private ContextMenuStrip menuStrip = new ContextMenuStrip();

        /// <summary>
        /// Pixel point where the current left or middle drag began, set by MouseDown and read by
        /// DrawShape, MouseMove, MouseUp and PanByMouse.
        /// </summary>
        private Point ptOriginal = new Point(0, 0);
        /// <summary>
        /// Latest drag point; X equal to -1 means no rubber band has been drawn since the press, so
        /// MouseMove must not draw an old outline again and DrawShape and MouseUp skip their work.
        /// </summary>
        private Point ptLast = new Point(0, 0);
        /// <summary>
        /// Corners of the outline last drawn while moving a shape; MouseMove draws this outline
        /// again before drawing the new one, and MouseUp resets them to the origin.
        /// </summary>
        private Point startPointOld = new Point(0, 0);
        private Point endPointOld = new Point(0, 0);

        /// <summary>
        /// Row count of the grid, padded to 2 for a single row and reduced by one in
        /// regression-coefficient mode by GetDataGrid; SetValueLabels overwrites it with the raw
        /// row count.
        /// </summary>
        private long rowCount;
        /// <summary>
        /// Column count of the grid, padded to 2 for a single column; SetValueLabels and
        /// SetYAxisLabel need it to map a label position back to a source column, because 2-D grids
        /// store columns reversed.
        /// </summary>
        private long colCount;
        /// <summary>
        /// Set by SetMatrixRegCoeff; it makes 3-D grids skip the first matrix row, shifts the row
        /// header lookup in ShowLabels by one and restricts the numerical view to rows from 2.
        /// </summary>
        private bool plotTypeRegCoeff;
        /// <summary>
        /// Layer selector for 3-D matrices, created by CreateNavigationToolbar; its SelectedIndex
        /// is the third index passed to GetElement in GetDataGrid and the layer given to the
        /// numerical grid.
        /// </summary>
        protected ToolStripComboBox cmbNavigate;

        /// <summary>
        /// Corners of the last rubber band inside the chart area, ordered so that pntOrig has the
        /// smaller X; frame-scale zoom in MouseUp reads them.
        /// </summary>
        private Point pntOrig = new Point(0, 0);
        private Point pntLst = new Point(0, 0);

        List<int>[] SelectedPoints;
        /// <summary>
        /// Chart-level helper for zoom, pan, reversible drawing, clipboard, saving and full screen,
        /// built on flexChart in the constructor.
        /// </summary>
        FlexChartHelper3D flexChartHelper;
        /// <summary>
        /// Converts between pixel and data coordinates and creates shapes in the shp collection.
        /// </summary>
        FlexShapeHelper3D flexShapeHelper;
        FlexShapeProperties flexShapeProperties;
        /// <summary>
        /// When true, the next paint rewrites the axis value labels; zooming, loading a matrix,
        /// changing layers and resetting the scale set it, and SetXAxisLabel and SetYAxisLabel
        /// clear it once they have run with a matrix present.
        /// </summary>
        public bool isDrawLabel = true;
        /// <summary>
        /// Interaction setting chosen by SetInteractionEnabled; SetLandscape, SetBar,
        /// SetMatrixPlotType and Mode_Normal apply it whenever they re-enable the chart's
        /// interaction.
        /// </summary>
        private bool isInteraction = true;
        /// <summary>
        /// Pixel position of the left press in normal mode; a shape being moved is offset by the
        /// cursor's distance from this point.
        /// </summary>
        int mouseDownX = 0;
        int mouseDownY = 0;
        Point startPointNew = new Point(0, 0);
        Point endPointNew = new Point(0, 0);

        bool bShift = false;
        bool bCtrl = false;

        /// <summary>
        /// Plot Type submenu offering Surface, Contour and Map; SetResponseType and
        /// SetMatrixPlotType disable it so those fixed layouts cannot be switched.
        /// </summary>
        private ToolStripMenuItem plotTypeView;

        /// <summary>
        /// Data coordinate last shown in the hover label; ShowLabels rebuilds the label text only
        /// when the coordinate under the cursor differs from these values.
        /// </summary>
        public float x, y, z;
        /// <summary>
        /// True when the 2-D grid has more than 5000 cells; SetLandscape and SetBar then use the
        /// chart's fast preview and lighter meshing. Only the 2-D path of SetMatrix updates it.
        /// </summary>
        private bool isLargedata;
        /// <summary>
        /// Orientation chosen in the viewer dialog; SetMatrix uses it to decide which axis is
        /// titled Samples and which Variables.
        /// </summary>
        private bool isVariableType;
        /// <summary>
        /// True from a left press in normal mode until the button is released; it gates shape
        /// moving in MouseMove and hides the hover label while dragging.
        /// </summary>
        public bool mouseDown;

        /// <summary>
        /// Modifier flags recorded by flexChart_PreviewKeyDown; at most one is true at a time, with
        /// Shift taking precedence over Control and Control over Alt, and they stay as set until
        /// the next key preview.
        /// </summary>
        private bool shiftPressed;
	    private bool ctrlPressed;
	    private bool altPressed;
	    private Image backImage;
        /// <summary>
        /// Set by SetContour and SetMatrixPlotType; while true, ResetAutoScale keeps the planar
        /// view and Mode_Normal leaves the chart's interaction settings alone.
        /// </summary>
        private bool matrixPlotType = false;

		#region Constructor, destructor  
		/// <summary>
		/// Creates the chart through InitializeComponent before any other step, because every
		/// following line dereferences flexChart. It then builds the Plot Type menu, the helpers
		/// and the shape collection, styles borders and the hover label, subscribes the chart
		/// events and sets fonts and axis titles.
		/// </summary>
		public FlexSurfacePlot()
		{
            InitializeComponent();

            // The submenu has three entries: Surface calls SetLandscape, Contour calls SetContour
            // and Map calls SetMapPlot, each through a click handler that also sets the rotate
            // action.
            plotTypeView = new ToolStripMenuItem("Plot Type");
            menuStrip.Items.Add(plotTypeView);
            plotTypeView.DropDownItems.Add("Surface", null, new EventHandler(Landscape_Onclick));
            plotTypeView.DropDownItems.Add("Contour", null, new EventHandler(Contour_Onclick));
            ToolStripMenuItem mapPlot = new ToolStripMenuItem("Map", null, new EventHandler(Map_OnClick));
            plotTypeView.DropDownItems.Add(mapPlot);

            flexChart.ChartArea.View.PreviewMethod = PreviewMethodEnum.NoPreview;
            flexChart.BackColor = SystemColors.Window;
            flexChart.UseDoubleBuffer = true;
            this.DoubleBuffered = true;

            flexChartHelper = new FlexChartHelper3D(flexChart);
            flexShapeHelper = new FlexShapeHelper3D(flexChart);
            flexShapeProperties = new FlexShapeProperties();
            // The shape collection is shared by drawing, hit testing, moving and undo, and its
            // helpers work on the same chart.
            shp = new Shapes(flexChart, flexShapeHelper, flexShapeProperties);

            flexChart.BorderStyle = BorderStyle.None;
		    flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Solid;
		    flexChart.Style.Border.BorderStyle = BorderStyleEnum.Solid;
		    flexChart.Style.Border.Rounding.All = 0;

            flexChart.BackColor = SystemColors.Window;
            // Label 0 is the single hover label updated by ShowLabels; attaching it by data index
            // makes it point at the grid cell under the cursor rather than at a pixel position.
            flexChart.ChartLabels.AddNewLabel();
		    flexChart.ChartLabels[0].Text = "Selected" + "\n" + "Data Point";
            flexChart.ChartLabels[0].AttachMethod = AttachMethodEnum.DataIndex;
		    flexChart.ChartLabels[0].Connected = true;
		    flexChart.ChartLabels[0].Offset = 25;
		    flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.East;
		    flexChart.ChartGroups[0].Bar.SetBarColor(-1, -1, Color.White);  //=> Single bar color !!!
		    flexChart.ChartLabels[0].Visible = true;
		    flexChart.ChartLabels[0].Connected = true;
		    flexChart.ChartLabels[0].Style.HorizontalAlignment = AlignHorzEnum.Center;
            flexChart.ChartLabels[0].Style.Border.BorderStyle = BorderStyleEnum.Dotted;
		    flexChart.ChartLabels[0].Style.BackColor = SystemColors.Info;
            
            // Handlers are attached to the child chart because it fills this control and receives
            // all input.
            flexChart.Enter += flexChart_Enter;
		    flexChart.Leave += flexChart_Leave;
		    flexChart.MouseDown += flexChart_MouseDown;
		    flexChart.MouseMove += flexChart_MouseMove;
		    flexChart.MouseUp += flexChart_MouseUp;
		    flexChart.MouseClick += flexChart_MouseClick;
		    flexChart.MouseWheel += flexChart_MouseWheel;
		    flexChart.KeyDown += flexChart_KeyDown;
		    flexChart.KeyUp += flexChart_KeyUp;
		    flexChart.Paint += flexChart_Paint;
		    flexChart.PreviewKeyDown += flexChart_PreviewKeyDown;
		    flexChart.Load += flexChart_Load;
		    flexChart.Resize += flexChart_Resize;
		    // Three selection lists; index 0 holds the marked point indices read by ToggleMarking,
		    // ReverseMark and the create-range menu state, and UnMarkAll empties all three.
		    selectedPoints[0] = new List<int>();
		    selectedPoints[1] = new List<int>();
		    selectedPoints[2] = new List<int>();

		    // The annotation font is used by AddTextShape to measure and create text shapes.
		    plotProperties.fntAnnotation = new Font(new FontFamily("Arial"), 10, FontStyle.Regular);
		    plotProperties.fntHeader = new Font(flexChart.Header.Style.Font, FontStyle.Bold);

            flexChart.ChartArea.View.Boxed = false;
		    flexChart.ChartArea.AxisX.Title = "Samples";
		    flexChart.ChartArea.AxisY.Title = "Variables";
		    // The header text defaults to the plug-in's hint text but stays hidden until
		    // headerVisible is set.
		    plotProperties.header = GetHintText();
		    plotProperties.headerVisible = false;
		    flexChart.ChartArea.Axes.AxisFont = new Font("Arial", 8);

            SetHelpLocation("Plots", "4-matrix.htm");
		}

        /// <summary>
        /// Releases the designer container when disposing, then lets the base class release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

		
		#region flexChart_KeyDown
        /// <summary>
        /// Opens a borderless, fully transparent, multi-line text box at the click so the user can
        /// type a text shape in place. Any box that is still open is committed first through
        /// AddTextShape, so at most one box exists. Return commits the new box, Escape discards it,
        /// and it is added as a child of the chart so it scrolls and clips with it.
        /// </summary>
        private void AddTransTextBox(int x, int y)
        {
            if (txtTransBox != null)
            {
                AddTextShape();
            }
            txtTransBox = new TransparentTextBox();
            txtTransBox.Enabled = true;
            txtTransBox.Visible = true;
            txtTransBox.Text = string.Empty;

            txtTransBox.BorderStyle = BorderStyle.None;
            txtTransBox.Font = flexChart.ChartArea.Style.Font;
            txtTransBox.KeyDown += new System.Windows.Forms.KeyEventHandler(txtToolBar_KeyDown);
            txtTransBox.Leave += new EventHandler(txtToolBar_Leave);
            txtTransBox.Text = string.Empty;
            // The box sits 5 pixels above the click point so the typed text lines up with where
            // the user clicked.
            txtTransBox.Location = new Point(x, y - 5);
            // The box spans from the click to the chart's right edge and is three lines tall; for
            // example, a font height of 13.6 is cast to 13, giving 39 pixels, and a click at x =
            // 100 on a 409-pixel-wide chart gives a width of 309.
            txtTransBox.Size = new Size(flexChart.Width - x, 3 * (int)txtTransBox.Font.GetHeight());
            txtTransBox.BackAlpha = 0;
            txtTransBox.Multiline = true;
            txtTransBox.WordWrap = true;
            flexChart.Controls.Add(txtTransBox);
            txtTransBox.Focus();
        }

        /// <summary>
        /// Return turns the typed text into a shape and gives focus back to the chart so its
        /// shortcuts work again. Escape throws the box away without creating a shape and drops back
        /// to the normal tool.
        /// </summary>
        void txtToolBar_KeyDown(object sender, KeyEventArgs e)
        {
                if (e.KeyCode == Keys.Return)
                {
                    AddTextShape();
                    flexChart.Focus();
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    if (txtTransBox != null)
                    {
                        flexChart.Controls.Remove(txtTransBox);
                        txtTransBox = null;
                        flexChart.Focus();
                    }
                    ResetToolbox();
                    strpNormal.Checked = true;
                    Mode_Normal();
                    // Draw type 0 means no shape tool; MouseUp creates shapes only for types other
                    // than 0 and 5.
                    drawType = 0;
                }
        }
        private void txtToolBar_Leave(object sender, EventArgs e)
        {
        }
        #endregion

        #region DrawShape
        /// <summary>
        /// Turns a finished left drag into a shape. It needs both ptOriginal from MouseDown and a
        /// ptLast that MouseMove has set inside the chart area; otherwise it only resets ptLast.
        /// After adding the shape it draws it clipped to the plot area and updates the undo and
        /// redo buttons.
        /// </summary>
        private void DrawShape(int x, int y)
        {
            if (ptLast.X != -1 && ptOriginal.X != -1)
            {
                Point newpt = new Point(x, y);
                ptLast = newpt;
                // Types 1 and 2 are drawn as lines and keep their direction, so only the other
                // types have their corners sorted into top-left and bottom-right. For example, a
                // press at (200,150) and a release at (50,80) become (50,80) and (200,150).
                if (this.drawType != 1 && this.drawType != 2)
                {
                    if (ptOriginal.X > ptLast.X)
                    {
                        int swapx = ptOriginal.X;
                        ptOriginal.X = ptLast.X;
                        ptLast.X = swapx;
                    }
                    if (ptOriginal.Y > ptLast.Y)
                    {
                        int swapy = ptOriginal.Y;
                        ptOriginal.Y = ptLast.Y;
                        ptLast.Y = swapy;
                    }
                }
                // The outline is drawn once more over the last rubber band, as MouseMove does
                // before each new one, so that it does not stay on screen under the finished
                // shape.
                if (drawType == 1 || drawType == 2)
                {
                    DrawReversibleLine(ptOriginal, ptLast);
                }
                else
                {
                    DrawReversibleRectangle(ptOriginal, ptLast);
                }
                // The helper may return null, in which case nothing is drawn here but the undo
                // state is still refreshed.
                ShapeBase tempShape = flexShapeHelper.AddShape(shp, drawType, ptOriginal, ptLast);
                Graphics g = flexChart.CreateGraphics();
                g.ResetClip();
                // Clipping to the chart area keeps the new shape from painting over axis margins
                // and the header.
                Rectangle plotArea = new Rectangle(flexChart.ChartArea.Location, flexChart.ChartArea.Size);
                g.SetClip(plotArea);
                if (tempShape != null)
                    tempShape.Draw(g);
                SetUndoRedoStatus();
            }

            // Resetting ptLast to -1 stops the next MouseMove from drawing the outline of a drag
            // that is already finished.
            ptLast.X = -1;
            ptLast.Y = -1;
        }
        #endregion

        #region SetXAxisLabel
        /// <summary>
        /// Replaces the text of the X value labels created by SetValueLabels with row headers.
        /// Label i stands for row val = i × incr, where incr is the absolute major unit rounded to
        /// an integer and at least 1, and it sits at axis value val + 1. It changes nothing unless
        /// row headers exist, and it clears isDrawLabel so Paint does not repeat the work.
        /// </summary>
        protected virtual void SetXAxisLabel(Graphics g)
        {
            if (matrixData != null)
            {
                Chart3DAxis axis = flexChart.ChartArea.AxisX;
                Chart3DGroup grp = flexChart.ChartGroups[0];
                long itemCount = matrixData.GetSize(0);
                long varCount = matrixData.GetSize(1);

                int nItems = 0;
                // Convert.ToInt32 rounds to the nearest integer, ties to even; a major unit of 0.4
                // becomes 0 and is then raised to 1, and 2.5 becomes 2.
                int incr = System.Convert.ToInt32(Math.Abs(flexChart.ChartArea.AxisX.UnitMajor));
                if (incr < 1)
                    incr = 1;
                double max = flexChart.ChartArea.AxisX.Max;

                nItems = flexChart.ChartArea.AxisX.ValueLabels.Count;
                object headerName = null;
                for (int i = 0; i < nItems; i++)
                {
                    double val = i * incr;
                    string txt = xAxisPrefix + (val + 1).ToString();
                    // Labels start as the prefix plus the 1-based position; a header that is not
                    // null and not blank after trimming replaces that text.
                    if (matrixData.GetHeaderCount(0) > 0)
                    {
                        // Past the last row, the last header is read instead, so the lookup
                        // stays inside the headers.
                        if (itemCount > (int)val)
                            headerName = matrixData.GetHeader(0, 0, (int)val);
                        else
                            headerName = matrixData.GetHeader(0, 0, (int)itemCount - 1);

                        if (headerName != null)
                        {
                            txt = headerName.ToString();
                            txt = txt.Trim();
                            if (txt.Length == 0)
                                txt = xAxisPrefix + (val + 1).ToString();
                        }
                        // Labels beyond the data keep their axis position but show no text. For
                        // example, with 5 rows, a major unit of 2 and 4 labels, vals 0, 2 and 4
                        // show headers 0, 2 and 4 at 1, 3 and 5, and val 6 is left empty at 7.
                        if (val <= itemCount)
                        {
                            axis.ValueLabels[i].Text = txt;
                            axis.ValueLabels[i].Value = val + 1;
                        }
                        else
                        {
                            axis.ValueLabels[i].Text = string.Empty;
                            axis.ValueLabels[i].Value = val + 1;
                        }
                    }
                }
                isDrawLabel = false;
            }

        }
        #endregion

        #region SetYAxisLabel
        /// <summary>
        /// Replaces the text of the Y value labels with column headers in the same way
        /// SetXAxisLabel does for rows, stepping by the rounded Y major unit. It acts only when
        /// column headers exist, and it clears isDrawLabel afterwards.
        /// </summary>
        public virtual void SetYAxisLabel(Graphics g)
        {
            if (matrixData != null)
            {
                Chart3DAxis axis = flexChart.ChartArea.AxisY;
                Chart3DGroup grp = flexChart.ChartGroups[0];
                long varCount = matrixData.GetSize(1);

                int nItems = 0;
                int incr = System.Convert.ToInt32(Math.Abs(flexChart.ChartArea.AxisY.UnitMajor));
                if (incr < 1)
                    incr = 1;
                double max = flexChart.ChartArea.AxisY.Max;

                nItems = flexChart.ChartArea.AxisY.ValueLabels.Count;
                object headerName = null;
                for (int i = 0; i < nItems; i++)
                {
                    double val = i * incr;
                    string txt = yAxisPrefix + (val + 1).ToString();
                    if (matrixData.GetHeaderCount(1) > 0)
                    {
                        // A 2-D grid holds the columns in reverse order (GetDataGrid), so label
                        // val names source column colCount - 1 - val.
                        int col = matrixData.GetDimensionCount() == 2 ? (int)(colCount - 1 - val) : (int)val;
                        // For a 2-D matrix the reversed column goes negative once val reaches
                        // colCount, and the last header is used instead; with colCount 4 and val
                        // 5, col is -2. A single-column matrix padded to colCount 2 gives col 1
                        // for val 0, which is also out of range.
                        if (col >= 0 && col < varCount)
                            headerName = matrixData.GetHeader(1, 0, col);
                        else
                            headerName = matrixData.GetHeader(1, 0, (int)varCount - 1);

                        if (headerName != null)
                        {
                            txt = headerName.ToString();
                            txt = txt.Trim();
                            if (txt.Length == 0)
                                txt = yAxisPrefix + (val + 1).ToString();
                        }
                        // Positions beyond the variable count keep their value but get empty text.
                        if (val <= varCount)
                        {
                            axis.ValueLabels[i].Text = txt;
                            axis.ValueLabels[i].Value = val + 1;
                        }
                        else
                        {
                            axis.ValueLabels[i].Text = string.Empty;
                            axis.ValueLabels[i].Value = val + 1;
                        }
                    }
                }
                isDrawLabel = false;
            }

        }
        #endregion

        #region AddTextShape
        /// <summary>
        /// Commits the open text box, if any. Non-empty text becomes a text shape at the box's
        /// location, using the annotation font and text fill color; ptLast, the last drag point or
        /// -1,-1, is passed as the second corner. Empty text simply removes the box. Leave, Resize,
        /// mode changes and layer changes all call it, so an open box is not left behind by any of
        /// them.
        /// </summary>
        private void AddTextShape()
        {
            if (txtTransBox != null)
            {
                if (txtTransBox.Text.Length > 0)
                {
                    Graphics g = flexChart.CreateGraphics();
                    SizeF sf = g.MeasureString(txtTransBox.Text, plotProperties.fntAnnotation);
                    flexShapeHelper.AddTextShape(shp, txtTransBox.Text, plotProperties.fntAnnotation, flexShapeProperties.textFillColor, txtTransBox.Location, ptLast);
                    flexChart.Controls.Remove(txtTransBox);
                    txtTransBox = null;
                    // The repaint draws the new shape through Draw, and the undo state is
                    // refreshed so the shape can be undone.
                    InvalidateChart();
                    SetUndoRedoStatus();
                }
                else
                {
                    flexChart.Controls.Remove(txtTransBox);
                    txtTransBox = null;
                }
            }
        }
        #endregion

        #region DrawHeaderObject
        /// <summary>
        /// Draws the header over the whole chart control rather than the plot area clip that Paint
        /// set, by clipping to the chart's own bounds and giving the header the chart's size. It
        /// resets the clip afterwards so later drawing in the same paint is not limited by it.
        /// </summary>
        private void DrawHeaderObject(Graphics g)
        {
            Rectangle plotArea = new Rectangle(flexChart.Location, flexChart.Size);
            g.SetClip(plotArea);
            chartHeader.sz = flexChart.Size;
            chartHeader.DrawHeader(g, plotProperties);
            g.ResetClip();
        }
        #endregion

        #region Marking
        private void MarkPoint(int pnt)
        {
        }
        /// <summary>
        /// Flips one point: an index already in selectedPoints[0] is unmarked, any other index is
        /// marked. Ctrl+click in one-by-one selection uses it.
        /// </summary>
        private void ToggleMarking(int point)
        {
            if (selectedPoints[0].Contains(point))
                UnMarkPoint(point);
            else
                MarkPoint(point);
        }
        private void UnMarkPoint(int point)
        {
        }
        private void CheckPointsinRectangle(Point pntFrom, Point pntTo)
        {
        }
        #endregion

        #region AddMatrixPlotSpecifics
        private void AddMatrixPlotSpecifics()
        {
            SetSelectionModes(true, false, false);
        }
        #endregion

        #region SetNumericalGridData
        /// <summary>
        /// Fills the numerical table view with the data the plot shows, creating the grid the first
        /// time it is needed. A 3-D matrix is wrapped to the layer selected in cmbNavigate, so
        /// cmbNavigate must already exist, and a 2-D matrix is passed unchanged.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (grid == null)
                CreateNumericalGrid();
            IMatrixViewer iGrid = grid as IMatrixViewer;


            if (matrixData != null && matrixData.GetDimensionCount() == 3)
            {
                if (plotTypeRegCoeff)
                {
                    // In regression-coefficient mode the row range starts at 2, matching
                    // GetDataGrid's skipped first row; a matrix with 10 rows gives the range
                    // "2-10".
                    iGrid.SetMatrix(new MatrixTransWrapper(matrixData, "2-" + matrixData.GetSize(0), null, cmbNavigate.SelectedIndex));
                    
                }
                else
                {
                    iGrid.SetMatrix(new MatrixTransWrapper(matrixData, null, null, cmbNavigate.SelectedIndex));
                }

            }
            else
                iGrid.SetMatrix(matrixData);
        }
        #endregion
        
        #region flexChart_Load
        private void flexChart_Load(object sender, EventArgs e)
        {
        }
        #endregion

        #region flexChart_Leave
        /// <summary>
        /// Leaving the chart commits any open text box. The menu and toolbar are removed unless
        /// focus went to the navigation combo, so the layer selector stays usable while the user
        /// picks from it.
        /// </summary>
        void flexChart_Leave(object sender, EventArgs e)
        {
            AddTextShape();
            if (!cmbFocused)
            {
                RemoveMenu();
                RemoveToolbar();
            }
        }
        #endregion

        #region flexChart_Enter
        /// <summary>
        /// Entering the chart clears the combo-focus flag and puts the plot's menu and toolbar
        /// back.
        /// </summary>
        void flexChart_Enter(object sender, EventArgs e)
        {
            cmbFocused = false;
            AddMenu();
            AddToolBar();
        }
        #endregion
        
        #region flexChart_Paint
        /// <summary>
        /// Paints the overlay in a fixed order: clip to the chart area, draw the base overlay and
        /// the shapes, draw the header over the whole control if it is visible, then rewrite the
        /// axis labels if isDrawLabel asks for it.
        /// </summary>
        void  flexChart_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.ResetClip();
            Rectangle plotArea = new Rectangle(flexChart.ChartArea.Location, flexChart.ChartArea.Size);
            e.Graphics.SetClip(plotArea);
            Graphics g = e.Graphics;
            Draw(g);
            if (plotProperties.headerVisible)
                DrawHeaderObject(g);
            if (isDrawLabel)
            {
                SetXAxisLabel(g);
                SetYAxisLabel(g);
            }
            // The control's own OnPaint is not called from here: it invalidates the chart, which
            // would ask for another chart paint after every one.
        }
        #endregion

        #region flexChart_Resize
        /// <summary>
        /// A resize commits the open text box, whose width was computed from the chart width when
        /// it opened, and repaints the overlay.
        /// </summary>
        void flexChart_Resize(object sender, EventArgs e)
        {
            AddTextShape();
            InvalidateChart();
        }
        #endregion

        #region flexChart_MouseUp
        /// <summary>
        /// Finishes left-button gestures: it creates the drawn shape, ends a rectangle selection,
        /// stores a moved shape's new position, or applies a frame zoom. Afterwards it raises the
        /// point-selected event and refreshes undo state. It clears mouseDown for every button so
        /// hover labels resume.
        /// </summary>
        private void flexChart_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
            if (e.Button == MouseButtons.Left)
            {
                //draw shape begin
                if (drawMode)
                {
                    // Type 5 text shapes are created through the text box opened in MouseDown, and
                    // type 0 means no tool, so neither needs a drag.
                    if (drawType != 0 && drawType != 5)
                        DrawShape(e.X, e.Y);
                }
                else if (rectangleSelection && !drawMode && !frameScaleSelection && !modifierKeysPressed)
                {
                    // Without a recorded drag there is no rectangle to check, and returning here
                    // also skips the selection event and undo refresh.
                    if (ptOriginal.X == -1 || ptOriginal.Y == -1 || ptLast.X == -1 || ptLast.Y == -1)
                        return;
                    DrawReversibleRectangle(ptOriginal, ptLast);
                    CheckPointsinRectangle(ptOriginal, ptLast);
                }
                //draw shape end
                if (!modifierKeysPressed)
                {
                    //Shape moving begin
                    if (shp.SelectedShape != null && shp.moving)
                    {
                        // The moved corners are converted to data coordinates so the shape stays
                        // anchored to the data when the chart is zoomed or panned. For example, a
                        // shape whose left edge is 100, pressed at x = 120 and released at x =
                        // 150, gets a new left edge of 130.
                        shp.moving = false;
                        PointF leftTop = flexShapeHelper.CoordToDataCoord(new Point(shp.SelectedShape.X - (mouseDownX - e.X), shp.SelectedShape.Y - (mouseDownY - e.Y)));
                        PointF rightBottom = flexShapeHelper.CoordToDataCoord(new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 -(mouseDownY - e.Y)));
                        shp.SelectedShape._X = leftTop.X;
                        shp.SelectedShape._Y = leftTop.Y;
                        shp.SelectedShape._X1 = rightBottom.X;
                        shp.SelectedShape._Y1 = rightBottom.Y;
                        // Clearing the old outline corners makes the next move start without an
                        // outline from this drag.
                        startPointOld.X = 0;
                        startPointOld.Y = 0;
                        endPointOld.X = 0;
                        endPointOld.Y = 0;
                        InvalidateChart();
                        // Rotation was switched off in MouseDown while the shape was dragged, and
                        // it is switched back on here.
                        flexChart.Interaction.Enabled = true;
                        flexChart.Interaction.Actions["Rotate"].Enabled = true;
                    }
                    //Shape moving end
                }

                //frame scale selection begin
                if (!modifierKeysPressed && frameScaleSelection)
                {
                    // The frame corners come from pntOrig and pntLst, which MouseMove records, and
                    // are converted from pixels to data values.
                    PointF pfrom = CoordToDataCoord(new Point(pntOrig.X, pntOrig.Y));
                    PointF pto = CoordToDataCoord(new Point(pntLst.X, pntLst.Y));
                    // The new axis range is taken from the dragged frame. Each axis runs from the
                    // smaller corner value to the larger one.
                    flexChart.ChartArea.AxisX.Min = Math.Min(pfrom.X, pto.X);
                    // A frame dragged from (80,40) to (20,90) in data units sets X to 20 through
                    // 80 and Y to 40 through 90, whatever the drag direction.
                    flexChart.ChartArea.AxisY.Min = Math.Min(pfrom.Y, pto.Y);
                    flexChart.ChartArea.AxisX.Max = Math.Max(pfrom.X, pto.X);
                    flexChart.ChartArea.AxisY.Max = Math.Max(pfrom.Y, pto.Y);
                    // The frame zoom is a one-time tool: after applying it, the toolbox returns to
                    // the normal pointer.
                    ResetToolbox();
                    strpNormal.Checked = true;
                    Mode_Normal();
                }
                else if (lassoSelection)
                {
                    // A repaint removes the lasso trace once the lasso selection ends.
                    InvalidateChart();
                }
                //frame scale selection end
                InvokePointSelectedEvent();
                // Runs after every left release that reaches this point, even when nothing
                // changed.
                SetUndoRedoStatus();
            }
        }
        #endregion

        #region flexChart_MouseMove
        /// <summary>
        /// Handles moving the outline of a dragged shape, the rubber band for the draw, frame-scale
        /// and rectangle tools, middle-button panning and the hover cursor. It then hides the hover
        /// label and lets ShowLabels decide whether to show it again. Drag updates happen only
        /// while the cursor is inside the chart area.
        /// </summary>
        void flexChart_MouseMove(object sender, MouseEventArgs e)
        {
            int height = this.flexChart.ChartArea.Size.Height; ;
            int width = this.flexChart.ChartArea.Size.Width; ;
            Point curPoint = new Point(e.X, e.Y);
            Rectangle areaRect = new Rectangle(this.flexChart.ChartArea.Location.X,
                this.flexChart.ChartArea.Location.Y, width, height);
            // Shape moving needs normal mode with no selection or draw tool active, no modifier
            // held at the press, and the button still down since MouseDown.
            if (!modifierKeysPressed && normalMode && !lassoSelection && !rectangleSelection && !frameScaleSelection && !oneByOneSelection && !drawMode && mouseDown)
            {
                if (shp.SelectedShape != null && shp.moving == true)
                {
                    // The outline follows the cursor's offset from the press point; with a shape
                    // at (100,60) pressed at (120,70), a cursor at (130,90) puts the outline at
                    // (110,80).
                    int left = shp.SelectedShape.X - (mouseDownX - e.X);
                    int top = shp.SelectedShape.Y - (mouseDownY - e.Y);
                    startPointNew = new Point(left, top);
                    endPointNew = new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 - (mouseDownY - e.Y));
                    // Lines and arrows are previewed as a line between their end points, all other
                    // shapes as a rectangle.
                    if (shp.SelectedShape is Line || shp.SelectedShape is Arrow)
                    {
                        DrawReversibleLine(startPointOld, endPointOld);
                        DrawReversibleLine(startPointNew, endPointNew);
                    }
                    else
                    {
                        DrawReversibleRectangle(startPointOld, endPointOld);
                        DrawReversibleRectangle(startPointNew, endPointNew);
                    }
                    // The new outline is kept so that the next move can draw over it before
                    // drawing the one after it.
                    startPointOld = startPointNew;
                    endPointOld = endPointNew;
                }
            }

            Point locationPoint = new Point(e.X, e.Y);
            // Outside the chart area the rubber band stays at the last point recorded inside it.
            if (areaRect.Contains(curPoint))
            {
                if (!modifierKeysPressed &&e.Button == MouseButtons.Left)
                {
                    if (drawMode || frameScaleSelection || rectangleSelection)
                    {
                        // Example: after a press at (10,10), the first move to (20,20) only draws
                        // (10,10)-(20,20); a move to (30,25) then draws (10,10)-(20,20) again
                        // before drawing (10,10)-(30,25).
                        if (ptLast.X != -1)
                        {
                            if (drawMode)
                            {
                                if (drawType == 1 || drawType == 2)
                                {
                                    DrawReversibleLine(ptOriginal, ptLast);
                                }
                                else if (drawType == 3 || drawType == 4)
                                {
                                    DrawReversibleRectangle(ptOriginal, ptLast);
                                }
                            }
                            else if (frameScaleSelection || rectangleSelection)
                            {
                                DrawReversibleRectangle(ptOriginal, ptLast);
                            }
                        }
                        // ptLast becomes the current point even for the text tool, which draws no
                        // rubber band.
                        ptLast = locationPoint;

                        if (drawMode)
                        {
                            if (drawType == 1 || drawType == 2)
                            {
                                DrawReversibleLine(ptOriginal, locationPoint);
                            }
                            else if (drawType == 3 || drawType == 4)
                            {
                                DrawReversibleRectangle(ptOriginal, locationPoint);
                            }
                        }
                        else if (frameScaleSelection || rectangleSelection)
                        {
                            DrawReversibleRectangle(ptOriginal, locationPoint);
                        }
                        // pntOrig and pntLst are ordered by X only. Frame-scale zoom on MouseUp
                        // orders the corner values itself.
                        if (ptOriginal.X < ptLast.X)
                        {
                            // A drag from (90,20) to (30,70) stores pntOrig (30,70) and pntLst
                            // (90,20), so only X is in order.
                            pntOrig = ptOriginal;
                            pntLst = ptLast;
                        }
                        else
                        {
                            pntOrig = ptLast;
                            pntLst = ptOriginal;
                        }
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    // A Shift drag only changes the cursor here; no rubber band is drawn.
                    if (shiftPressed)
                    {
                        flexChart.Cursor = curDrag;
                    }
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    // Middle drag pans from the press point to the previous move point; the first
                    // move after the press only records its position, because ptLast is still -1.
                    flexChart.Cursor = curDrag;
                    if (ptLast.X != -1)
                        PanByMouse(ptOriginal, ptLast);
                    ptLast = locationPoint;
                }
                else if (!modifierKeysPressed &&normalMode)
                {
                    // In normal mode the cursor changes to the over-shape cursor while hovering a
                    // shape, so the user can see what a press would pick up.
                    if (shp.OnOver(e.X, e.Y))
                    {
                        flexChart.Cursor = curOver;
                    }
                    else
                    {
                        if (flexChart.Cursor != System.Windows.Forms.Cursors.Default)
                            flexChart.Cursor = System.Windows.Forms.Cursors.Default;
                    }
                }
            }
            // The label is hidden on every move; ShowLabels shows it again only when the cursor
            // maps to a data coordinate.
            flexChart.ChartLabels[0].Visible = false;

            ShowLabels(e);
        }
        #endregion

        #region ShowLabels
        /// <summary>
        /// Shows the hover label for the data point under the cursor, in normal mode and only while
        /// no button is held. A cursor off the surface hides the label. The text is rebuilt only
        /// when the data coordinate changes, so small moves over the same point cost nothing.
        /// </summary>
        public virtual void ShowLabels(MouseEventArgs e)
        {
            if (normalMode && !mouseDown)
            {
                float rx = 0, ry = 0, rz = 0;
                int j = 0, i = 0;
                // The chart converts the pixel to a data coordinate and returns false when the
                // cursor is not over the data.
                if (flexChart.ChartGroups[0].ChartData.CoordToDataCoord(e.X, e.Y, ref rx, ref ry, ref rz))
                {
                    flexChart.ChartLabels[0].Visible = true;
                    if (rx != this.x || ry != this.y || rz != this.z)
                    {
                        // The label is attached to the grid cell at the indices the chart returns,
                        // so it points at that cell.
                        if (flexChart.ChartGroups[0].ChartData.CoordToDataIndex(e.X, e.Y, ref j, ref i))
                        {
                            flexChart.ChartLabels[0].AttachMethodData.Column = j;
                            flexChart.ChartLabels[0].AttachMethodData.Row = i;
                        }
                        this.x = rx;
                        this.y = ry;
                        this.z = rz;
                        // In regression-coefficient mode grid row 0 holds matrix row 1, so j, used
                        // here as the matrix row index, is shifted by one before the header
                        // lookup.
                        if (plotTypeRegCoeff)
                            j++;
                        object header;
                        try
                        {
                            // A header lookup that throws, for example beyond the last row, falls
                            // back to "R" followed by j.
                            header = matrixData.GetHeader(0, 0, j);
                            
                        }
                        catch
                        {
                            header = "R" + j;
                        }
                        string header1 = string.Empty;
                        // A null or empty header falls back to the other index plus one, which is
                        // also shown as Number.
                        if (header != null)
                        {
                            if (!header.Equals(""))
                            {
                                header1 = header.ToString();
                            }
                            else
                                header1 = System.Convert.ToString(i + 1);
                        }
                        else
                            header1 = System.Convert.ToString(i + 1);

                        flexChart.ChartLabels[0].Text = "Number: " + (i + 1) + "\nName   : " + header1 +
                            "\nX value: " + x + "\nY value: " + y + "\nZ value: " + z;
                        // The label starts below-left of the point; if its location goes off the
                        // left edge it moves to the east, and if it also goes off the top, to the
                        // north-east. Off the top alone moves it to the south-east.
                        flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.SouthWest;
                        if (flexChart.ChartLabels[0].Location.X < 0)
                        {
                            flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.East;
                            if (flexChart.ChartLabels[0].Location.Y < 0)
                            {
                                flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.NorthEast;
                            }
                        }
                        else if (flexChart.ChartLabels[0].Location.Y < 0)
                        {
                            flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.SouthEast;
                            if (flexChart.ChartLabels[0].Location.X < 0)
                            {
                                flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.NorthEast;
                            }
                        }
                    }
                }
                else
                {
                    flexChart.ChartLabels[0].Visible = false;
                }
            }
        }
        #endregion

        #region flexChart_PreviewKeyDown
        /// <summary>
        /// Handles plot shortcuts before normal key processing. Shift with an arrow pans; Ctrl or
        /// Alt with Up or Down zooms; minus and numpad minus zoom out; Shift with the plus key and
        /// numpad plus zoom in. Z undoes and Y redoes whatever modifiers are held. Ctrl+C copies.
        /// </summary>
        private void flexChart_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Flags are cleared first so a modifier released since the last key does not linger.
            shiftPressed = false;
            ctrlPressed = false;
            altPressed = false;
            // While a shape is being moved, the flags stay false, so arrows and plus keys do not
            // pan or zoom in the middle of a move.
            if (!shp.moving)
            {
                if (e.Shift)
                    shiftPressed = true;
                else if (e.Control)
                    ctrlPressed = true;
                else if (e.Alt)
                    altPressed = true;
            }

            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (shiftPressed)
                    {
                        Pan(e.KeyCode);
                    }
                    break;
                case Keys.Up:
                    if (shiftPressed)
                    {
                        Pan(e.KeyCode);
                    }
                    else if (ctrlPressed || altPressed)
                    {
                        flexChart.Cursor = curZoomIn;
                        ZoomIn();
                    }
                    break;
                case Keys.Right:
                    if (shiftPressed)
                    {
                        Pan(e.KeyCode);
                    }
                    break;
                case Keys.Down:
                    if (shiftPressed)
                    {
                        Pan(e.KeyCode);
                    }
                    else if (ctrlPressed || altPressed)
                    {
                        flexChart.Cursor = curZoomOut;
                        ZoomOut();
                    }
                    break;
                case Keys.OemMinus:
                    flexChart.Cursor = curZoomOut;
                    ZoomOut();
                    break;
                // The main-keyboard plus shares its key with '=', so it zooms in only with Shift.
                case Keys.Oemplus:
                    if (shiftPressed)
                    {
                        flexChart.Cursor = curZoomIn;
                        ZoomIn();
                    }
                    break;
                case Keys.Add:
                    flexChart.Cursor = curZoomIn;
                    ZoomIn();
                    break;
                case Keys.Subtract:
                    flexChart.Cursor = curZoomOut;
                    ZoomOut();
                    break;
                case Keys.Z:
                    Undo();
                    break;
                case Keys.Y:
                    Redo();
                    break;
            }
            // Ctrl+C reads the event's own Control state, so copying works even while a shape is
            // moving and the flags were not set.
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopyToClipBoard();
            }

        }
        #endregion

        #region flexChart_MouseEnter
        /// <summary>
        /// Picks the cursor from the first mode that matches, checking one-by-one selection first,
        /// then a shape being moved, then frame scale, then draw mode.
        /// </summary>
        private void flexChart_MouseEnter(object sender, System.EventArgs e)
        {
            if (oneByOneSelection)
            {
                flexChart.Cursor = System.Windows.Forms.Cursors.Hand;
            }
            else if (shp.SelectedShape != null && shp.moving)
            {
                flexChart.Cursor = curDrag;
            }
            else if (frameScaleSelection)
            {
                flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
            }
            else if (drawMode)
            {
                flexChart.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion

        #region flexChart_MouseWheel
        /// <summary>
        /// A positive wheel delta zooms in; any other delta, including zero, zooms out.
        /// </summary>
        void flexChart_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                ZoomIn();
            }
            else
            {
                ZoomOut();
            }
        }
        #endregion

        #region flexChart_MouseDown
        /// <summary>
        /// Starts a gesture. A left press records whether a modifier was held, which MouseMove,
        /// MouseUp and MouseClick read for the rest of the gesture. In normal mode it remembers the
        /// press point and picks up a shape under the cursor. It resets the drag fields and, for
        /// the text tool, opens the text box. A middle press starts a pan.
        /// </summary>
        private void flexChart_MouseDown(object sender, MouseEventArgs e)
        {
            // Any press first cancels a pending move, so a shape moves only when this press hits
            // it.
            shp.moving = false;
            if (e.Button == MouseButtons.Left)
            {
                if ((Control.ModifierKeys & Keys.Control) != 0 || (Control.ModifierKeys & Keys.Shift) != 0 || (Control.ModifierKeys & Keys.Alt) != 0)
                {
                    modifierKeysPressed = true;
                }
                else
                {
                    modifierKeysPressed = false;
                }
                if (normalMode && !drawMode)
                {
                    mouseDown = true;
                    mouseDownX = e.X;
                    mouseDownY = e.Y;
                    // Picking up a shape turns off the chart's interaction and rotation, so the
                    // drag moves the shape instead of rotating the plot; MouseUp turns them back
                    // on.
                    if (shp.Select(mouseDownX, mouseDownY))
                    {
                        shp.moving = true;
                        flexChart.Cursor = curDrag;
                        flexChart.Interaction.Enabled = false;
                        flexChart.Interaction.Actions["Rotate"].Enabled = false;
                        }
                    }
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                // ptLast -1 tells MouseMove and DrawShape that no rubber band has been drawn yet
                // for this press.
                ptLast.X = -1;
                ptLast.Y = -1;
                if (drawMode && (drawType == 5))
                {
                    // The text tool ignores held modifiers, so a modifier held when placing text
                    // does not block the shape steps in MouseUp.
                    modifierKeysPressed = false;
                    AddTransTextBox(e.X, e.Y);
                }

            }
            else if (e.Button == MouseButtons.Middle)
            {
                flexChart.Cursor = curDrag;
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                ptLast.X = -1;
                ptLast.Y = -1;
            }
            // The press is also passed to this control's own mouse-down processing.
            base.OnMouseDown(e);
        }
        #endregion

        #region flexChart_MouseClick
        /// <summary>
        /// Converts the click to a data index and, in one-by-one selection, marks the second index
        /// y. Ctrl toggles the point, while other modifiers and plain clicks mark it. The
        /// point-selected event is raised after each such click. A right click opens the context
        /// menu at the click position.
        /// </summary>
        private void flexChart_MouseClick(object sender, MouseEventArgs e)
        {
            int y = 0;
            int x = 0;
            flexChart.ChartGroups.Group0.ChartData.CoordToDataIndex(e.X, e.Y, ref x, ref y);
            if (oneByOneSelection)
            {
                if (modifierKeysPressed)
                {
                    if (ctrlPressed)
                    {
                        ToggleMarking(y);
                    }
                    else
                    {
                        MarkPoint(y);
                    }
                }
                else
                {
                    MarkPoint(y);
                }
                InvokePointSelectedEvent();
            }
            if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu(e.Location);
            }
        }
        #endregion

        #region flexChart_KeyDown
        /// <summary>
        /// Esc returns to automatic scaling. The Apps key, or Shift+F10, opens the context menu at
        /// the chart's centre. F1 opens help and F11 toggles full screen through the helper.
        /// </summary>
        private void flexChart_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    ResetToAutoScale();
                    break;
                case Keys.Apps:
                    ShowContextMenu(new Point(flexChart.Width / 2, flexChart.Height / 2));
                    break;
                case Keys.F1:
                    ShowHelp();
                    break;
                case Keys.F10:
                    if (shiftPressed)
                        ShowContextMenu(new Point(flexChart.Width / 2, flexChart.Height / 2));
                    break;
                case Keys.F11:
                    flexChartHelper.FullScreenMode();
                    break;
            }
        }
        #endregion

        #region flexChart_ChartChanged
        private void flexChart_ChartChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region flexChart_KeyUp
        /// <summary>
        /// F7 and F8 are compared with KeyData, so they switch to the numerical or graphical view
        /// only when pressed without modifiers. Esc also resets the scale on release.
        /// </summary>
        private void flexChart_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F7)
            {
                SwitchToNumericalMode();
            }
            else if (e.KeyData == Keys.F8)
            {
                SwitchToGraphicalMode();
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey || e.KeyCode == System.Windows.Forms.Keys.ControlKey)
            {
                bCtrl = false;
                bShift = false;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                ResetToAutoScale();
            }
        }
        #endregion

        #region InvalidateFlexChart
        /// <summary>
        /// Only reapplies solid borders with no rounding to the chart and its plot area;
        /// InvalidateChart calls it after the base class's InvalidateChart.
        /// </summary>
        public void InvalidateFlexChart()
        {
            flexChart.Style.Border.BorderStyle = BorderStyleEnum.Solid;
            flexChart.Style.Border.Rounding.All = 0;
            flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Solid;
            flexChart.ChartArea.Style.Border.Rounding.All = 0;
            
        }
        #endregion

        #region SetValueLabels
        /// <summary>
        /// Rebuilds the X and Y value labels from the row and column headers, one label per index
        /// starting at 0. Each list stops after maxItems + 1 entries, where maxItems is the count
        /// divided by the rounded major unit. Example: 10 rows and a major unit of 3 give maxItems
        /// 3 and labels for rows 0 to 3; on the next paint SetXAxisLabel renames them to rows 0, 3,
        /// 6 and 9 at values 1, 4, 7 and 10. colCount must already be set by GetDataGrid.
        /// </summary>
        public virtual void SetValueLabels()
        {
            rowCount = matrixData.GetSize(0);
            flexChart.ChartArea.AxisX.ValueLabels.Clear();
            flexChart.ChartArea.AxisY.ValueLabels.Clear();

            flexChart.ChartArea.AxisX.AnnoRotated = true;
            flexChart.ChartArea.AxisY.AnnoRotated = true;
            
            int incr = System.Convert.ToInt32(Math.Abs(flexChart.ChartArea.AxisX.UnitMajor));
            if (incr < 1)
                incr = 1;
            // Integer division: 10 rows with a step of 3 gives 3.
            int maxItems = (int)rowCount / incr;

            if (matrixData.GetHeaderCount(0) > 0)
            {
                if (rowCount > 0)
                {
                    for (int i = 0; i < rowCount; i++)
                    {
                        if (i > maxItems)
                            break;

                        object headerName = matrixData.GetHeader(0, 0, i);
                        // A missing header is shown as its 1-based index.
                        if (headerName == null)
                            headerName = i + 1;
                        flexChart.ChartArea.AxisX.ValueLabels.Add(i, headerName.ToString());
                    }
                }
            }
            else
            {
                // Without row headers the X axis shows plain numbers instead of value labels.
                flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Values;
            }

            if (matrixData.GetHeaderCount(1) > 0)
            {
                incr = System.Convert.ToInt32(Math.Abs(flexChart.ChartArea.AxisY.UnitMajor));
                if (incr < 1)
                    incr = 1;
                maxItems = (int) colCount / incr;
                for (int i = 0; i < colCount; i++)
                {
                    if (i > maxItems)
                        break;
 
                    // For a 2-D matrix the header is read in reverse to match the reversed grid
                    // columns; with colCount 3, label 0 names source column 2.
                    object headerName = matrixData.GetHeader(1, 0, matrixData.GetDimensionCount() == 2 ? (int)colCount - 1 - i : i);
                    if (headerName == null)
                        headerName = i + 1;
                    flexChart.ChartArea.AxisY.ValueLabels.Add(i, headerName.ToString());
                }
            }
            else
            {
                flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;
            }
        }
        #endregion

        #region CopyImageToClipBoard
        /// <summary>
        /// Puts the chart on the clipboard in two formats, an enhanced metafile made from the
        /// chart's WMF image and a DIBV5 bitmap, so that a pasting application can choose vector or
        /// raster.
        /// </summary>
        private void CopyImageToClipBoard()
        {
            // The clipboard is cleared first so formats from an earlier copy are not offered
            // alongside the new image.
            Clipboard.Clear();

            Metafile metafile = (Metafile)this.flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Wmf);
            ClipboardHelper.ClipboardMetafileHelper.PutEnhMetafileOnClipboard(this.Handle, metafile);

            Bitmap image = (Bitmap)this.flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Bmp);
            IntPtr ptr = ClipboardHelper.ClipboardBitmapHelper.CreatePackedDIBV5(image);
            ClipboardHelper.ClipboardBitmapHelper.SetClipboardData(ClipboardHelper.ClipboardBitmapHelper.CF_DIBV5, ptr);
            ClipboardHelper.ClipboardBitmapHelper.CloseClipboard();
        }
        #endregion

        #region ResetAutoScale
        /// <summary>
        /// Restores automatic range and tick spacing on all three axes. The 3-D box view comes back
        /// only for surface-type plots, because contour and matrix plot types keep their planar
        /// view.
        /// </summary>
        public virtual void ResetAutoScale()
        {
            flexChart.ChartArea.AxisX.AutoMajor = true;
            flexChart.ChartArea.AxisX.AutoMax = true;
            flexChart.ChartArea.AxisX.AutoMin = true;
            flexChart.ChartArea.AxisX.AutoMinor = true;
            flexChart.ChartArea.AxisY.AutoMajor = true;
            flexChart.ChartArea.AxisY.AutoMax = true;
            flexChart.ChartArea.AxisY.AutoMin = true;
            flexChart.ChartArea.AxisY.AutoMinor = true;
            flexChart.ChartArea.AxisZ.AutoMajor = true;
            flexChart.ChartArea.AxisZ.AutoMax = true;
            flexChart.ChartArea.AxisZ.AutoMin = true;
            flexChart.ChartArea.AxisZ.AutoMinor = true;

            if (matrixPlotType == false)
            {
                flexChart.ChartArea.View.View3D = View3DEnum.Box;
            }
        }
        #endregion

        #region SetXAxisText
        /// <summary>
        /// The base class records the axis text before it is copied to the chart's axis.
        /// </summary>
        public override void SetXAxisText(string text)
        {
            base.SetXAxisText(text);
            flexChart.ChartArea.AxisX.Text = text;
        }
        #endregion

        #region ShowLegend
        /// <summary>
        /// Only toggles the chart's legend; the base class is not involved.
        /// </summary>
        public override void ShowLegend(bool show)
        {
            flexChart.Legend.Visible = show;
        }
        #endregion

        #region SetYAxisText
        public override void SetYAxisText(string text)
        {
            base.SetYAxisText(text);
            flexChart.ChartArea.AxisY.Text = text;
        }
        #endregion

        #region SetZAxisText
        public override void SetZAxisText(string text)
        {
            base.SetZAxisText(text);
            flexChart.ChartArea.AxisZ.Text = text;
        }
        #endregion

        #region GetImage
        public override System.Drawing.Image GetImage(ImageFormat format)
        {
            return flexChart.GetImage(format);
        }
        #endregion

        #region OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            // call base class event
            base.OnPaint(e);

            // invalidate the chart to repaint the overlay
            flexChart.Invalidate();
        }
        #endregion

        #region GotFocus
        /// <summary>
        /// After the base processing, focus goes to the chart, and then to the table instead when
        /// the numerical view was focused, so keyboard input reaches the view the user last used.
        /// </summary>
        public override void GotFocus()
        {
            base.GotFocus();
            flexChart.Focus();
            if (numericalViewFocused && grid != null)
            {
                grid.Select();
            }
        }
        #endregion

        #region LostFocus
        public override void LostFocus()
        {
            base.LostFocus();
        }
        #endregion

        #region CreateRange
        public override MatrixRangeAbstract CreateRange()
        {
            return null;
        }
        #endregion

        #region DataCoordToCoord
        /// <summary>
        /// Converts a data point to pixels with the shape helper, the same mapping the shapes use.
        /// </summary>
        public override System.Drawing.Point DataCoordToCoord(System.Drawing.PointF dPoint)
        {
            return flexShapeHelper.DataCoordToCoord(dPoint);
        }

        #endregion

        #region DataCoordToCoord
        public override System.Drawing.Rectangle DataCoordToCoord(System.Drawing.RectangleF dRect)
        {
            return flexShapeHelper.DataCoordToCoord(dRect);
        }
        #endregion

        #region CoordToDataCoord
        /// <summary>
        /// Converts a pixel to data coordinates; frame-scale zoom in MouseUp depends on this
        /// mapping.
        /// </summary>
        public override System.Drawing.PointF CoordToDataCoord(System.Drawing.Point cPoint)
        {
            return flexShapeHelper.CoordToDataCoord(cPoint);
        }

        #endregion

        #region CoordToDataCoord
        public override System.Drawing.RectangleF CoordToDataCoord(System.Drawing.Rectangle cRect)
        {
            return flexShapeHelper.CoordToDataCoord(cRect);
        }
        #endregion

        #region InvalidateChart
        /// <summary>
        /// Lets the base class repaint, then reapplies the chart's border style.
        /// </summary>
        public override void InvalidateChart()
        {
            base.InvalidateChart();
            InvalidateFlexChart();
        }
        #endregion

        #region ShowProperties
        public override void ShowProperties()
        {
            flexChart.ShowProperties();
        }
        #endregion

        #region CopyToClipBoard
        /// <summary>
        /// In the numerical view, the table's public "Copy" method is found by reflection and
        /// invoked, and nothing is copied if the table type has none. In the graphical view the
        /// base class copies first, then the helper puts the chart image on the clipboard.
        /// </summary>
        public override void CopyToClipBoard()
        {
            if (strpNumerical.Checked)
            {
                MethodInfo mi = grid.GetType().GetMethod("Copy");
                if (mi != null)
                {
                    //copy selected cells to the clipboard as CSV
                    mi.Invoke(grid, null);
                }
            }
            else
            {
                base.CopyToClipBoard();
                flexChartHelper.CopyImageToClipBoard();

            }
        }

        /// <summary>
        /// Draws the chart's EMF image into g at the chart's position relative to the workspace
        /// control four levels up. For example, a chart at screen (300,200) inside a workspace at
        /// (100,50) is drawn at (200,150). It needs at least four parent controls.
        /// </summary>
        public override void Copy(Graphics g)
        {
            base.Copy(g);
            Rectangle r = flexChart.RectangleToScreen(flexChart.ClientRectangle);
            Rectangle workSpaceRect = this.Parent.Parent.Parent.Parent.RectangleToScreen(this.Parent.Parent.Parent.Parent.ClientRectangle);
            r.X = r.X - workSpaceRect.X;
            r.Y = r.Y - workSpaceRect.Y;
            g.DrawImage(flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Emf), r);
        }
        #endregion

        #region CopyAllToClipBoard
        /// <summary>
        /// In the graphical view all controls of the active workspace tab are copied together; the
        /// numerical view copies the table as CopyToClipBoard does.
        /// </summary>
        public override void CopyAllToClipBoard()
        {
            if (strpNumerical.Checked)
            {
                MethodInfo mi = grid.GetType().GetMethod("Copy");
                if (mi != null)
                {
                    //copy selected cells to the clipboard as CSV
                    mi.Invoke(grid, null);
                }
            }
            else
            {
                base.CopyAllToClipBoard();
                Control[] controls = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
                flexChartHelper.CopyAll(controls);
            }
        }
        #endregion

        #region Pan
        public override void Pan(Keys key)
        {
            base.Pan(key);
            flexChartHelper.Pan(key);
        }
        #endregion

        #region ZoomIn
        /// <summary>
        /// Zooming changes the visible range, so isDrawLabel is set for the next paint to rename
        /// the value labels.
        /// </summary>
        public override void ZoomIn()
        {
            isDrawLabel = true;
            base.ZoomIn();
            flexChartHelper.ZoomIn();
        }
        #endregion

        #region ZoomOut
        public override void ZoomOut()
        {
            isDrawLabel = true;
            base.ZoomOut();
            flexChartHelper.ZoomOut();
        }
        #endregion

        #region GetToolBars
        /// <summary>
        /// Inserts the navigation toolbar as the second toolbar when at least two exist, or appends
        /// it; [A, B, C] becomes [A, Nav, B, C] and [A] becomes [A, Nav]. The navigation toolbar
        /// exists only after a 3-D matrix has been loaded.
        /// </summary>
        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> toolbars = base.GetToolBars();
            if (strpNavigate != null)
            {
                strpNavigate.Text = "Navigation";
                if (toolbars.Count >= 2)
                {
                    toolbars.Insert(1, strpNavigate);
                }
                else
                {
                    toolbars.Add(strpNavigate);
                }
            }
            return toolbars;
        }
        #endregion

        #region Save
        public override void Save(string filename, System.Drawing.Imaging.ImageFormat format)
        {
            base.Save(filename, format);
            flexChartHelper.Save(filename, format);
        }
        #endregion

        #region SaveAs
        public override void SaveAs()
        {
	        base.SaveAs(); 
            flexChartHelper.SaveAs();
        }
        #endregion

        #region Draw
        /// <summary>
        /// The base overlay is drawn first and the shapes after it, so shapes appear on top.
        /// </summary>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            shp.Draw(g);
        }
        #endregion

        #region ResetToAutoScale
        /// <summary>
        /// Does nothing while automatic scaling is disabled; otherwise it resets the axes and flags
        /// the labels for renaming.
        /// </summary>
        public override void ResetToAutoScale()
        {
            if (autoScaleDisabled)
                return;
            ResetAutoScale();
            isDrawLabel = true;
        }
        #endregion

        #region DrawReversibleLine
        public override void DrawReversibleLine(Point ptFrom, Point ptTo)
        {
            flexChartHelper.DrawReversibleLine(ptFrom, ptTo);
        }
        #endregion

        #region DrawReversibleRectangle
        public override void DrawReversibleRectangle(Point ptTopLeft, Point ptBottomRight)
        {
            flexChartHelper.DrawReversibleRectangle(ptTopLeft, ptBottomRight);
        }
        #endregion

        #region PanByMouse
        public override void PanByMouse(Point ptOrigin, Point ptLast)
        {
            flexChartHelper.PanByMouse(ptOrigin, ptLast);
        }
        #endregion

        #region UnMarkAll
        /// <summary>
        /// Empties all three selection lists, then raises the point-selected event so listeners see
        /// the cleared selection.
        /// </summary>
        public override void UnMarkAll()
        {
            base.UnMarkAll();
            selectedPoints[0].Clear();
            selectedPoints[1].Clear();
            selectedPoints[2].Clear();
            InvokePointSelectedEvent();
        }
        #endregion

        #region ReverseMark
        /// <summary>
        /// Inverts the marking over all rows. The current marks are copied first because UnMarkAll
        /// empties selectedPoints[0]. Every row index from 0 to the row count minus one that was
        /// not marked is then marked; with 5 rows and {1, 3} marked, rows 0, 2 and 4 are marked.
        /// The event is raised by UnMarkAll and again at the end.
        /// </summary>
        public override void ReverseMark()
        {
            List<int> tmp = new List<int>();
            foreach (int p in selectedPoints[0])
            {
                tmp.Add(p);
            }
            UnMarkAll();
            {
                if (matrixData != null)
                {
                    long count = matrixData.GetSize(0);
                    long varCount = matrixData.GetSize(1);
                    for (int i = 0; i < count; i++)
                    {
                        if (!tmp.Contains(i))
                            MarkPoint(i);
                    }
                }
            }
            InvokePointSelectedEvent();
        }
        #endregion

        #region FullScreenMode
        /// <summary>
        /// Lets the base class switch mode, then toggles the chart's full-screen display through
        /// the helper.
        /// </summary>
        public override void FullScreeenMode()
        {
            base.FullScreeenMode();
            flexChartHelper.FullScreenMode();
        }
        #endregion

        #region Selection_OneByOne
        /// <summary>
        /// One-by-one selection uses the hand cursor, and the rectangle and lasso tools below use
        /// the crosshair.
        /// </summary>
        protected override void Selection_OneByOne()
        {
            base.Selection_OneByOne();
            flexChart.Cursor = System.Windows.Forms.Cursors.Hand;
        }
        #endregion

        #region Selection_Rectangle
        protected override void Selection_Rectangle()
        {
            base.Selection_Rectangle();
            flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
        }
        #endregion

        #region Selection_Lasso
        protected override void Selection_Lasso()
        {
            base.Selection_Lasso();
            flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
        }
        #endregion

        #region Mode_Normal
        /// <summary>
        /// Returns to the pointer tool. Unless a planar plot type is set, the chart's interaction
        /// follows isInteraction and rotation is turned back on. Any open text box is committed.
        /// </summary>
        protected override void Mode_Normal()
        {
            base.Mode_Normal();
            if (!matrixPlotType)
            {
                if (isInteraction)
                {
                    flexChart.Interaction.Enabled = true;
                }
                else
                    flexChart.Interaction.Enabled = false;
                flexChart.Interaction.Actions["Rotate"].Enabled = true;
            }
            flexChart.Cursor = System.Windows.Forms.Cursors.Default;
            AddTextShape();
        }
        #endregion

        #region Mode_Draw
        /// <summary>
        /// Switches to a draw tool. The chart's interaction and rotation are always turned off so
        /// drags draw instead of rotating. Line and rectangle types 1 to 4 get a crosshair and text
        /// type 5 an I-beam. Any open text box is committed.
        /// </summary>
        protected override void Mode_Draw()
        {
            base.Mode_Draw();
            flexChart.Interaction.Enabled = false;
            flexChart.Interaction.Actions["Rotate"].Enabled = false;
            switch (drawType)
            {
                case 1:
                case 2:
                    flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    break;
                case 3:
                case 4:
                    flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    break;
                case 5:
                    flexChart.Cursor = System.Windows.Forms.Cursors.IBeam;
                    break;
            }
            AddTextShape();
        }
        #endregion

        #region ShowContextMenu

        /// <summary>
        /// In full screen, the request leaves full-screen mode instead of showing a menu. Otherwise
        /// the base builds the menu, and Copy All is enabled only when the active tab holds more
        /// than one control. Create Range needs marked points and no range already plotted. The
        /// Plot Type submenu is inserted at position 3 of a menu with at least four items, or
        /// placed in a new menu. A read-only plot shows no menu.
        /// </summary>
        public override void ShowContextMenu(Point location)
        {
            if (flexChartHelper.FullScreen)
            {
                flexChartHelper.FullScreenMode();
            }
            else
            {
                base.ShowContextMenu(location);
                Control[] controls = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
                if (controls != null && controls.Length > 1)
                {
                    mnuCopyAll.Enabled = true;
                    mnuContCopyAll.Enabled = true;
                }
                else
                {
                    mnuCopyAll.Enabled = false;
                    mnuContCopyAll.Enabled = false;
                }
                if (!readOnlyPlot)
                {
                    if (!createRangeDisabled && mnuContCreateRange != null)
                    {
                        if (selectedPoints[0].Count == 0 || this.matrixRange != null)
                        {
                            mnuContCreateRange.Enabled = false;
                            mnuCreateRange.Enabled = false;
                        }
                        else
                        {
                            mnuContCreateRange.Enabled = true;
                            mnuCreateRange.Enabled = true;
                        }
                    }
                    if (contextMenu != null)
                    {
                        if (contextMenu.Items.Count >= 4)
                        {
                            contextMenu.Items.Insert(3, plotTypeView);
                        }
                    }
                    else
                    {
                        contextMenu = new ContextMenuStrip();
                        contextMenu.Items.Add(plotTypeView);
                    }
                    contextMenu.Show(this, location);

                }
            }
        }
        #endregion

        #region SetScale
        /// <summary>
        /// Sets the chart view's X and Y scale factors.
        /// </summary>
        public void SetScale(float x, float y)
        {
            flexChart.ChartArea.View.XScale = x;
            flexChart.ChartArea.View.YScale = y;
        }
        #endregion

        #region Plot Type support
        /// <summary>
        /// Surface needs rotation, which Contour and Map switch off, so it is turned back on before
        /// the surface style is applied.
        /// </summary>
        private void Landscape_Onclick(object sender, EventArgs e)
        {
            C1.Win.C1Chart3D.Action action = flexChart.Interaction.Actions["Rotate"];
            if (action != null)
            {
                action.Enabled = true;
            }
            SetLandscape();
        }

        private void Contour_Onclick(object sender, EventArgs e)
        {
            SetContour();
        }

        private void Bar_Onclick(object sender, EventArgs e)
        {
            C1.Win.C1Chart3D.Action action = flexChart.Interaction.Actions["Rotate"];
            if (action != null)
            {
                action.Enabled = true;
            }
            SetBar();
        }

        /// <summary>
        /// The map is a fixed top view, so rotation is switched off before it is applied.
        /// </summary>
        private void Map_OnClick(object sender, EventArgs e)
        {
            C1.Win.C1Chart3D.Action action = flexChart.Interaction.Actions["Rotate"];
            if (action != null)
            {
                action.Enabled = false;
            }
            SetMapPlot();
        }

        /// <summary>
        /// Applies the surface style: contour lines with zones, a box view, pink-to-blue shading
        /// and row and column meshes. With large data it uses fast preview and mesh filters of 10.
        /// Each contour level gets its line color from the application's color map. It does not
        /// reset the rotation angles or matrixPlotType.
        /// </summary>
        public void SetLandscape()
        {
            flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Surface;
            flexChart.ChartGroups[0].Contour.IsContoured = true;
            flexChart.ChartGroups[0].Contour.IsZoned = true;
            flexChart.ChartArea.View.View3D = View3DEnum.Box;
            flexChart.ChartGroups[0].Elevation.ShadedTopColor = Color.LightPink;
            flexChart.ChartGroups[0].Elevation.ShadedBottomColor = Color.LightSkyBlue;
            if (isInteraction)
            {
                flexChart.Interaction.Enabled = true;
            }
            else
                flexChart.Interaction.Enabled = false;
            flexChart.ChartGroups[0].Surface.IsColumnMeshShowing = true;
            flexChart.ChartGroups[0].Surface.IsRowMeshShowing = true;

            if (!isLargedata)
                flexChart.ChartArea.View.PreviewMethod = PreviewMethodEnum.NoPreview;
            else
            {
                flexChart.ChartArea.View.PreviewMethod = PreviewMethodEnum.FastPreview;
                flexChart.ChartGroups[0].Surface.RowMeshFilter = 10;
                flexChart.ChartGroups[0].Surface.ColumnMeshFilter = 10;
            }

            flexChart.ChartGroups[0].Elevation.IsMeshed = true;
            flexChart.ChartGroups[0].Elevation.IsShaded = true;

            flexChart.ChartGroups.ContourStyles.ColorSet = ColorSetEnum.Rainbow;
            ColorMap cm = new ColorMap();
            // The loop asks for one color per contour level and indexes the array up to NumLevels
            // - 1.
            Color[] colors = cm.GetColorMatrix(flexChart.ChartGroups[0].Contour.NumLevels);
            for (int i = 0; i < flexChart.ChartGroups[0].Contour.NumLevels; i++)
            {
                flexChart.ChartGroups[0].Contour.Levels[i].Style.LineStyle.Color = colors[i];
            }
        }
        /// <summary>
        /// Applies a flat contour view seen from above: contour lines without zones, white shading,
        /// no mesh, zero X and Y rotation with -90 on Z, and a planar view. Rotation and
        /// interaction are turned off and matrixPlotType is set, so ResetAutoScale and Mode_Normal
        /// keep this view.
        /// </summary>
        public void SetContour()
        {
            C1.Win.C1Chart3D.Action action = flexChart.Interaction.Actions["Rotate"];
            if (action != null)
            {
                action.Enabled = false;
            }
            flexChart.ChartGroups[0].Contour.IsContoured = true;
            flexChart.ChartGroups[0].Contour.IsZoned = false;

            flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Surface;
            ColorMap cm = new ColorMap();
            Color[] colors = cm.GetColorMatrix(flexChart.ChartGroups[0].Contour.NumLevels);
            for (int i = 0; i < flexChart.ChartGroups[0].Contour.NumLevels; i++)
            {
                flexChart.ChartGroups[0].Contour.Levels[i].Style.LineStyle.Color = colors[i];
            }
            flexChart.ChartArea.View.AutoFit=true;
            flexChart.ChartGroups[0].Elevation.ShadedTopColor = Color.White;
            flexChart.ChartGroups[0].Elevation.ShadedBottomColor = Color.White;
            flexChart.ChartGroups[0].Surface.IsColumnMeshShowing = false;
            flexChart.ChartGroups[0].Surface.IsRowMeshShowing = false;
            flexChart.ChartArea.View.RotationX = 0;
            flexChart.ChartArea.View.RotationY = 0;
            flexChart.ChartArea.View.RotationZ = -90;
            flexChart.ChartArea.View.View3D = View3DEnum.Planar;
            flexChart.Interaction.Enabled = false;
            matrixPlotType = true;
        }
        /// <summary>
        /// Switches to bars only when the chart is not already a bar chart, so repeated calls leave
        /// the current settings alone. Large data also hides the meshes and uses fast preview.
        /// </summary>
        public void SetBar()
        {
            if (flexChart.ChartGroups[0].ChartType != Chart3DTypeEnum.Bar)
            {
                flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Bar;
                flexChart.ChartArea.View.View3D = View3DEnum.Box;
                flexChart.ChartGroups.ContourStyles.ColorSet = ColorSetEnum.Rainbow;
                flexChart.ChartGroups[0].Contour.IsZoned = true;
                flexChart.ChartGroups[0].Contour.IsContoured = true;
                flexChart.ChartGroups[0].Elevation.IsMeshed = false;
                flexChart.ChartGroups[0].Elevation.IsShaded = true;
                if (isInteraction)
                {
                    flexChart.Interaction.Enabled = true;
                }
                else
                    flexChart.Interaction.Enabled = false;
                if (!isLargedata)
                {
                    flexChart.ChartArea.View.PreviewMethod = PreviewMethodEnum.NoPreview;
                    flexChart.ChartGroups[0].Surface.IsColumnMeshShowing = true;
                    flexChart.ChartGroups[0].Surface.IsRowMeshShowing = true;
                }
                else
                {
                    flexChart.ChartArea.View.PreviewMethod = PreviewMethodEnum.FastPreview;
                    flexChart.ChartGroups[0].Surface.IsColumnMeshShowing = false;
                    flexChart.ChartGroups[0].Surface.IsRowMeshShowing = false;
                }
            }
        }

        /// <summary>
        /// Applies a filled map: eight zone levels filled with color-map colors, no contour lines,
        /// a visible legend, a perspective view from above with -90 on Z, and interaction turned
        /// off.
        /// </summary>
        public void SetMapPlot()
        {
            flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Surface;
            flexChart.ChartGroups[0].Contour.IsContoured = false;
            flexChart.ChartGroups.ContourStyles.ColorSet = ColorSetEnum.Rainbow;
            flexChart.ChartGroups[0].Contour.IsZoned = true;
            flexChart.ChartGroups[0].Contour.ZoneMethod = ZoneMethodEnum.InnerZones;
            flexChart.ChartGroups[0].Elevation.IsMeshed = false;
            flexChart.ChartGroups[0].Contour.NumLevels = 8;
            ColorMap cm = new ColorMap();
            Color[] colors = cm.GetColorMatrix(flexChart.ChartGroups[0].Contour.NumLevels);
            for (int i = 0; i < flexChart.ChartGroups[0].Contour.NumLevels; i++)
            {
                flexChart.ChartGroups[0].Contour.Levels[i].Style.FillColor = colors[i];
            }
            flexChart.Legend.Visible = true;
            flexChart.Interaction.Enabled = false;
            flexChart.ChartArea.View.View3D = View3DEnum.PoorPerspective;
            flexChart.ChartArea.View.RotationX = 0;
            flexChart.ChartArea.View.RotationY = 0;
            flexChart.ChartArea.View.RotationZ = -90;
        }

        /// <summary>
        /// Applies a response-surface layout with ten levels in the EightClasses color set, a
        /// visible legend and a 180-degree Z rotation. Interaction and the Plot Type menu are
        /// turned off so the user cannot switch away from it.
        /// </summary>
        public void SetResponseType()
        {
            flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Surface;
            flexChart.ChartGroups[0].Contour.IsZoned = true;
            flexChart.ChartGroups[0].Contour.IsContoured = true;
            flexChart.ChartGroups.ContourStyles.ColorSet = ColorSetEnum.EightClasses;
            flexChart.ChartArea.Style.VerticalAlignment = AlignVertEnum.LabelCenter;
            flexChart.ChartGroups[0].Elevation.IsMeshed = false;
            flexChart.ChartGroups[0].Contour.NumLevels = 10;
            ColorMap cm = new ColorMap();
            flexChart.Legend.Visible = true;
            flexChart.ChartArea.View.View3D = View3DEnum.PoorPerspective;
            flexChart.ChartArea.View.RotationX = 0;
            flexChart.ChartArea.View.RotationY = 0;
            flexChart.ChartArea.View.RotationZ = 180;
            flexChart.Interaction.Enabled = false;
            plotTypeView.Enabled = false;
            flexChart.ChartArea.View.PreviewMethod = PreviewMethodEnum.NoPreview;
            flexChart.ChartGroups[0].Surface.RowMeshFilter = 0;
            flexChart.ChartGroups[0].Surface.ColumnMeshFilter = 0;
        }
        /// <summary>
        /// Shows or hides all three axes together.
        /// </summary>
        public void SetBoxed(bool boxed)
        {
            flexChart.ChartArea.AxisX.Visible = boxed;
            flexChart.ChartArea.AxisY.Visible = boxed;
            flexChart.ChartArea.AxisZ.Visible = boxed;
        }
        /// <summary>
        /// Stores the setting so that later plot-type and mode changes apply it, then applies it
        /// now.
        /// </summary>
        public void SetInteractionEnabled(bool enabled)
        {
            isInteraction = enabled;
            flexChart.Interaction.Enabled = enabled;

        }

        #endregion

        #region SetMatrixPlotType
        /// <summary>
        /// Applies a flat planar bar layout with unshaded zones and wide bars, and disables the
        /// Plot Type menu. The interaction string lists Rotate and Translate, each followed by
        /// False, and matrixPlotType keeps ResetAutoScale and Mode_Normal from changing the view.
        /// </summary>
        public void SetMatrixPlotType()
        {
            matrixPlotType = true;
            flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Bar;
            flexChart.ChartArea.View.View3D = View3DEnum.Planar;
            flexChart.ChartGroups[0].Contour.IsContoured = false;
            flexChart.ChartGroups[0].Contour.IsZoned = true;
            flexChart.ChartGroups[0].Elevation.DepthCue = false;
            flexChart.ChartGroups[0].Elevation.DropLines = false;
            flexChart.ChartGroups[0].Elevation.IsMeshed = false;
            flexChart.ChartGroups[0].Elevation.IsShaded = false;
            if (isInteraction)
            {
                flexChart.Interaction.Enabled = true;
            }
            else
                flexChart.Interaction.Enabled = false;
            flexChart.InteractionData = "Rotate,False,Left,None;Translate,False,Left,None";
            flexChart.ChartGroups[0].Bar.ColumnWidth = 150;
            flexChart.ChartGroups[0].Bar.RowWidth = 150;
            plotTypeView.Enabled = false;
        }
        #endregion
        #region FillCombo
        /// <summary>
        /// Fills the layer combo with one item per entry along the third dimension. Without headers
        /// it adds "PC-" plus the 1-based index for each layer; with headers it uses each header,
        /// and a null or empty one becomes "PC-n". For example, headers {"A", "", null} give "A",
        /// "PC-2" and "PC-3". Items are added only for numeric data types. Item order matches the
        /// layer index read by GetDataGrid.
        /// </summary>
        private void FillCombo(IMatrix mat, ToolStripComboBox cmb)
        {
            cmb.Items.Clear();
            object[] strHeaders = mat.GetHeaders(2, 0);
            long nPCs = mat.GetSize(2);
            if (strHeaders == null || strHeaders.GetLength(0) == 0)
            {
                for (int i = 0; i < nPCs; i++)
                {
                    if (mat.GetDataType() == DataType.DOUBLE || matrixData.GetDataType() == DataType.INTEGER ||
                        mat.GetDataType() == DataType.SINGLE)
                        cmb.Items.Add("PC-" + (i + 1).ToString());
                }
            }
            else
            {
                int nLength = strHeaders.GetLength(0);
                for (int i = 0; i < strHeaders.GetLength(0); i++)
                {
                    if (mat.GetDataType() == DataType.DOUBLE || matrixData.GetDataType() == DataType.INTEGER
                        || mat.GetDataType() == DataType.SINGLE)
                    {
                        if (strHeaders[i] != null)
                        {
                            if (strHeaders[i].ToString() != string.Empty)
                            {
                                cmb.Items.Add(strHeaders[i].ToString());
                            }
                            else
                                cmb.Items.Add("PC-" + (i + 1).ToString());
                        }
                        else
                            cmb.Items.Add("PC-" + (i + 1).ToString());
                    }
                }
            }
        }
        #endregion

        #region GetDataGrid
        /// <summary>
        /// Builds the chart grid from the matrix and sets rowCount and colCount as a side effect,
        /// padding a single row or column to 2. A 2-D matrix is copied with its columns reversed,
        /// and any cell whose read or conversion throws becomes NaN. A 3-D matrix is read from the
        /// layer selected in cmbNavigate, and failed cells become 0. Any other dimension count
        /// returns null.
        /// </summary>
        public Chart3DDataSetGrid GetDataGrid()
        {
            if (matrixData.GetDimensionCount() == 2)
            {
                rowCount = matrixData.GetSize(0);
                colCount = matrixData.GetSize(1);
                if (rowCount == 1)
                    rowCount = 2;
                if (colCount ==1)
                    colCount = 2;
                int index = 0;
                double[,] xData = (double[,])System.Array.CreateInstance(typeof(double), new long[2] { rowCount, colCount });
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        // create data, row & col labels to use in the grid
                        try
                        {
                            // Columns are read in reverse order. For example, with colCount = 4,
                            // grid column j = 0 takes source column 3 and j = 3 takes column 0.
                            // The Y labels follow this order (SetValueLabels, SetYAxisLabel).
                            index = (int)colCount - 1 - j;
                            // GetElement takes the row and the reversed column as a two-element
                            // index.
                            xData[i, j] = System.Convert.ToDouble(matrixData.GetElement(new long[2] { i, index }));
                        }
                        catch
                        {
                            xData[i, j] = double.NaN;
                        }
                    }
                }
                return new Chart3DDataSetGrid(1.0, 1.0, 1.0, 1.0, xData);
            }
            else if (matrixData.GetDimensionCount() == 3)
            {
                rowCount = matrixData.GetSize(0);
                colCount = matrixData.GetSize(1);
                if (rowCount == 1)
                    rowCount = 2;
                if (colCount == 1)
                    colCount = 2;
                // In regression-coefficient mode the grid has one row fewer and grid row i reads
                // matrix row i + 1; 6 rows give 5 grid rows from matrix rows 1 to 5.
                if (plotTypeRegCoeff)
                    rowCount -= 1;
                double[,] xData = (double[,])System.Array.CreateInstance(typeof(double), new long[2] { rowCount, colCount });
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        // create data, row & col labels to use in the grid
                        try
                        {
                            if (plotTypeRegCoeff)
                                xData[i, j] = System.Convert.ToDouble(matrixData.GetElement(new long[3] { i + 1, j, (long)cmbNavigate.SelectedIndex }));
                            else
                                xData[i, j] = System.Convert.ToDouble(matrixData.GetElement(new long[3] { i, j, (long)cmbNavigate.SelectedIndex }));
                        }
                        catch
                        {
                            xData[i, j] = 0;
                        }
                    }
                }
                return new Chart3DDataSetGrid(1.0, 1.0, 1.0, 1.0, xData);
            }
            return null;
        }
        #endregion

        #region GetXML
        /// <summary>
        /// The saved form records only the plot type's full name inside a plot element.
        /// </summary>
        public override string GetXML()
        {
            return "<plot>" + this.GetType().FullName + "</plot>";
        }
        #endregion

        #region ShowViewerDialog
        /// <summary>
        /// Opens the plot scope dialog and loads the chosen matrix. On OK it records the row and
        /// column ranges and the layer in metadata, and wraps the matrix in MatrixTransWrapper.
        /// Three or more dimensions are wrapped with a layer; fewer are wrapped with the
        /// variable-orientation flag. Cancelling returns true without changing the plot; a failed
        /// load returns false.
        /// </summary>
        public override bool ShowViewerDialog(ELROTIA.Interfaces.SelectionType viewerSelType)
        {
            SetOverLay(true);
            frmPlotScope view = new frmPlotScope(app,this);
            if (viewerSelType == ELROTIA.Interfaces.SelectionType.VARIABLE)
            {
                view.VariableType = true;
            }
            else
            {
                view.VariableType = false;
            }
            view.HideAdvancedSettings();
            if (view.ShowDialog() == DialogResult.OK)
            {
                if (view.SelectedMatrix == null)
                    return false;

                string rowRange = null;
                string colRange = null;

                if (view.SelectedRowRange != null)
                    rowRange = view.SelectedRowRange.Range;
                if (view.SelectedColRange != null)
                    colRange = view.SelectedColRange.Range;
                if (rowRange != null)
                {
                    metadata.Add("selrow", rowRange);
                }
                if (colRange != null)
                {
                    metadata.Add("selcol", colRange);
                }
                IMatrix tmpMatrix = null;
                if (view.SelectedMatrix.GetDimensionCount() >= 3)
                {
                    // The layer comes from the row range if one was chosen, otherwise from the
                    // column range, otherwise from the dialog's selected layer.
                    int layerIndex = 0;
                    if (view.SelectedRowRange != null)
                    {
                        layerIndex = view.SelectedRowRange.LayerIndex;
                    }
                    else if (view.SelectedColRange != null)
                    {
                        layerIndex = view.SelectedColRange.LayerIndex;
                    }
                    else
                    {
                        layerIndex = view.SelectedLayer;
                    }
                    metadata.Add("sellayer", layerIndex.ToString());
                    tmpMatrix = new MatrixTransWrapper(view.SelectedMatrix, rowRange, colRange, (long)layerIndex);
                }
                else
                {
                    tmpMatrix = new MatrixTransWrapper(view.SelectedMatrix, rowRange, colRange, view.VariableType);
                }
                // isVariableType is set before SetMatrix because SetMatrix titles the axes from
                // it, and it is restored if loading fails.
                bool oldVariableType = isVariableType;
                isVariableType = view.VariableType;
                if (!SetMatrix(tmpMatrix))
                {
                    isVariableType = oldVariableType;
                    return false;
                }
                // A variable-oriented plot is stored as transposed in metadata, and the sample
                // group menus are disabled.
                if (view.VariableType)
                {
                    isVariableType = true;
                    metadata.Add("transpose", "true");
                    transposed = true;
                    mnuSampleGroup.Enabled = false;
                    mnuContSampleGroup.Enabled = false;
                }
                else
                {
                    isVariableType = false;
                }
            }
            return true;
        }
        #endregion
        
        #region SetMatrix
        /// <summary>
        /// Reloads a plot from saved metadata. The metadata field is replaced by the given
        /// dictionary and the matrix's internal name is recorded under "matrix". The wrapper is
        /// then rebuilt from the saved keys before the single-argument SetMatrix runs. A null
        /// matrix returns false.
        /// </summary>
        public override bool SetMatrix(ELROTIA.Interfaces.IMatrix mat, Dictionary<string, string> metaData)
        {
            if (mat == null)
                return false;

            metadata = metaData;
            if (!this.metadata.ContainsKey("matrix"))
            {
                this.metadata.Add("matrix", mat.GetInternalName());
            }
            else
            {
                this.metadata["matrix"] = mat.GetInternalName();
            }

            string strLayer = null;
            string strRow = null;
            string strColumn = null;
            if (metadata != null)
            {
                if (metaData.Count > 0)
                {
                    if (metadata.ContainsKey("sellayer"))
                    {
                        strLayer = metadata["sellayer"];
                    }
                    // A saved layer rebuilds a layer wrapper with the saved ranges; for example,
                    // sellayer "2" with selrow "2-10" shows rows 2 to 10 of layer 2. The other
                    // keys are not read in this case.
                    if (!string.IsNullOrEmpty(strLayer))
                    {
                        if (metadata.ContainsKey("selrow"))
                        {
                            strRow = metadata["selrow"];
                        }
                        if (metadata.ContainsKey("selcol"))
                        {
                            strColumn = metadata["selcol"];
                        }
                        mat = new MatrixTransWrapper(mat, strRow, strColumn, (long)Convert.ToInt32(strLayer));
                        return SetMatrix(mat);
                    }
                    // Without a layer, the transpose flag is true only when the saved value is
                    // exactly "true".
                    transposed = false;
                    if (metadata.ContainsKey("transpose") && metadata["transpose"].ToString() == "true")
                    {
                        transposed = true;
                    }
                    if (metadata.ContainsKey("selrow"))
                    {
                        strRow = metadata["selrow"];
                    }
                    if (metadata.ContainsKey("selcol"))
                    {
                        strColumn = metadata["selcol"];
                    }
                    mat = new MatrixTransWrapper(mat, strRow, strColumn, transposed);
                }
                return SetMatrix(mat);
            }
            return false;
        }

        /// <summary>
        /// Loads a matrix into the plot. It rejects null, anything other than 2 or 3 dimensions,
        /// zero rows, and string or dataset types; in that case it clears the header, shows a
        /// status message and returns false. On success it prepares menus and annotation modes and
        /// stores the matrix. It then builds the 3-D navigation or the 2-D surface, and finally
        /// titles the axes from isVariableType.
        /// </summary>
        public override bool SetMatrix(ELROTIA.Interfaces.IMatrix matrix)
        {
            if ((matrix == null || (matrix.GetDimensionCount() != 2 && matrix.GetDimensionCount() != 3) 
                || matrix.GetSize(0) <= 0) 
                || matrix.GetDataType() == DataType.STRING || matrix.GetDataType() == DataType.DATASET)
            {
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                app.SetStatusBarTextBlink("Invalid matrix type.", 0);
                return false;
            }
            CreateMenuAndToolbars();
            
            // Marking is disabled for this plot, so the mark toolbar reference and both mark menu
            // items are cleared or disabled.
            strpMark = null;
            this.mnuContMark.Enabled = false;
            this.mnuMark.Enabled = false;
            
            this.matrixData = matrix;
            flexChart.Header.Visible = true;
            // X and Y show the header-based value labels and Z shows plain numbers.
            flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            flexChart.ChartArea.AxisZ.AnnoMethod = AnnotationMethodEnum.Values;
            if (matrixData.GetDimensionCount() == 3)
            {
                // For 3-D matrices, setting SelectedIndex to 0 raises SelectedIndexChanged when
                // the index changes, and that handler builds the grid, labels and surface; nothing
                // is built when the combo has no items.
                CreateNavigationToolbar();
                FillCombo(matrixData, cmbNavigate);
                if (cmbNavigate.Items.Count > 0)
                    cmbNavigate.SelectedIndex = 0;
            }
            else
            {
                grdSet = GetDataGrid();
                if (grdSet != null)
                {
                    flexChart.ChartGroups[0].ChartData.SetGrid = grdSet;
                    // The large-data threshold is on the cell count; a 100 × 60 grid has 6000
                    // cells and switches to fast preview.
                    if (grdSet.RowCount * grdSet.ColumnCount > 5000)
                        isLargedata = true;
                    else
                        isLargedata = false;
                }
                SetValueLabels();
                isDrawLabel = true;
                SetLandscape();
                flexChart.ChartGroups[0].Surface.IsColumnMeshShowing = true;
                flexChart.ChartGroups[0].Surface.IsRowMeshShowing = true;
                // The table view is refreshed only when it is the view currently shown.
                if (strpNumerical.Checked)
                {
                    SetNumericalGridData();
                }
                ResetToolbox();
                strpNormal.Checked = true;
                Mode_Normal();
            }
            // isVariableType is set by ShowViewerDialog before its SetMatrix call, so the titles
            // follow the chosen orientation.
            if (isVariableType)
            {
                flexChart.ChartArea.AxisX.Title = "Variables";
                flexChart.ChartArea.AxisY.Title = "Samples";
            }
            else
            {
                flexChart.ChartArea.AxisX.Title = "Samples";
                flexChart.ChartArea.AxisY.Title = "Variables";
            }
            return true;
        }
        #endregion

        #region CreateNavigationToolbar
        /// <summary>
        /// Creates the navigation toolbar once, with back, layer combo and next controls; later
        /// calls return at once so handlers are not attached twice. The combo is a drop-down list,
        /// so only existing layers can be chosen. Its focus and mouse handlers maintain cmbFocused,
        /// which flexChart_Leave reads.
        /// </summary>
        private void CreateNavigationToolbar()
        {
            if (strpNavigate != null)
            {
                return;
            }
            strpNavigate = new ToolStrip();
            strpNavigate.GripStyle = ToolStripGripStyle.Hidden;            
            strpXback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, XBack_OnClick);
            strpXback.ToolTipText = "Previous";
            strpXback.Name = "sXBack";
            strpXback.Enabled = true;
            strpNavigate.Items.Add(strpXback);
            cmbNavigate = new ToolStripComboBox();
            cmbNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbNavigate.Size = new Size(20, 20);
            cmbNavigate.MouseEnter += new EventHandler(cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new EventHandler(cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new EventHandler(cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new EventHandler(cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new EventHandler(cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new EventHandler(cmbNavigate_Enter);
            cmbNavigate.Leave += new EventHandler(cmbNavigate_Leave);
            strpNavigate.Items.Add(cmbNavigate);
            strpXnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, XNext_OnClick);
            strpXnext.ToolTipText = "Next";
            strpXnext.Name = "sXNext";
            strpXnext.Enabled = true;
            strpNavigate.Items.Add(strpXnext);
        }
        #endregion

        #region cmbNavigate_SelectedIndexChanged
        /// <summary>
        /// Reacts to a new layer. It commits any open text box and sets the back and next buttons,
        /// then rebuilds the grid, labels and surface style for the layer and refreshes the table
        /// view. It returns to the pointer tool and updates the optimal-component button. Switching
        /// layers always returns to the surface plot type.
        /// </summary>
        private void cmbNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {
            AddTextShape();
            // With 3 items, index 0 disables back, index 1 enables both, and index 2 disables
            // next; a single item disables both.
            if (cmbNavigate.SelectedIndex == 0)
            {
                strpXback.Enabled = false;
                strpXnext.Enabled = true;
                if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
                {
                    strpXnext.Enabled = false;
                }
            }
            else if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = false;
            }
            else
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = true;
            }
            grdSet = GetDataGrid();
            if (grdSet != null)
            {
                flexChart.ChartGroups[0].ChartData.SetGrid = grdSet;
                SetValueLabels();
                isDrawLabel = true;
                SetLandscape();
                flexChart.ChartGroups[0].Surface.IsColumnMeshShowing = true;
                flexChart.ChartGroups[0].Surface.IsRowMeshShowing = true;
            }
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
            SetOptimalPCStatus();
        }
        #endregion
        #region SetMatrixRegCoeff
        /// <summary>
        /// The flag must be set before SetMatrix, because GetDataGrid reads it to drop the first
        /// row.
        /// </summary>
        public void SetMatrixRegCoeff(IMatrix matrix)
        {
            plotTypeRegCoeff = true;
            SetMatrix(matrix);
        }
        #endregion
        #region cmbNavigate_DropDown
        /// <summary>
        /// The combo handlers mark it as having focus on drop-down, enter and mouse enter, and
        /// clear the mark on leave and mouse leave, so leaving the chart for the combo keeps the
        /// menus.
        /// </summary>
        void cmbNavigate_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }
        #endregion

        #region cmbNavigate_DropDownClosed
        /// <summary>
        /// Keyboard focus goes back to the chart so plot shortcuts work right after a layer is
        /// picked.
        /// </summary>
        void cmbNavigate_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
            cmbFocused = true;
        }
        #endregion

        #region cmbNavigate_Leave
        void cmbNavigate_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }
        #endregion

        #region cmbNavigate_Enter
        void cmbNavigate_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }
        #endregion

        #region cmbNavigate_MouseLeave
        void cmbNavigate_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }
        #endregion

        #region cmbNavigate_MouseEnter
        void cmbNavigate_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }
        #endregion

        #region XBack_OnClick
        void XBack_OnClick(object sender, EventArgs e)
        {
            XBack();
        }

        #endregion

        #region XNext_OnClick
        void XNext_OnClick(object sender, EventArgs e)
        {
            XNext();
        }
        #endregion

        #region OptPC_OnClick
        void OptPC_OnClick(object sender, EventArgs e)
        {
            MoveToOptimalPC();
        }
        #endregion

        #region MoveToOptimalPC
        /// <summary>
        /// Jumps to the optimal component, which is 1-based; optimalPC 3 selects index 2 when the
        /// combo has at least 3 items. Navigation must be allowed, the combo must exist and
        /// optimalPC must be positive. The button is disabled once the jump is requested.
        /// </summary>
        public override void MoveToOptimalPC()
        {
            if (this.allowNavigation && this.cmbNavigate != null
                && this.optimalPC > 0)
            {
                if (this.cmbNavigate.Items.Count >= this.optimalPC)
                {
                    this.cmbNavigate.SelectedIndex = this.optimalPC - 1;
                }
                if (strpOptPC != null)
                {
                    strpOptPC.Enabled = false;
                }
            }
        }
        #endregion
        #region SetOptimalPCStatus
        /// <summary>
        /// The optimal-component button is enabled only when an optimal component is known and
        /// differs from the selected one; selected index 2 with optimalPC 3 disables it.
        /// </summary>
        public void SetOptimalPCStatus()
        {
            if (strpOptPC == null)
                return;
            if (this.optimalPC != 0 && this.cmbNavigate != null)
            {
                if (this.optimalPC == this.cmbNavigate.SelectedIndex + 1)
                {
                    strpOptPC.Enabled = false;
                }
                else
                {                    
                    strpOptPC.Enabled = true;
                }
            }
            else
            {
                strpOptPC.Enabled = false;
            }
        }
        #endregion
        #region XNext
        /// <summary>
        /// Moves to the next layer if there is one; changing SelectedIndex runs the layer-change
        /// handler, which rebuilds the plot.
        /// </summary>
        public void XNext()
        {
            if (this.cmbNavigate.Items.Count > (this.cmbNavigate.SelectedIndex + 1))
            {
                this.cmbNavigate.SelectedIndex += 1;
                SetOptimalPCStatus();
            }
        }
        #endregion

        #region XBack
        /// <summary>
        /// Moves to the previous layer unless the first is selected; the handler rebuilds the plot.
        /// </summary>
        public void XBack()
        {
            if (this.cmbNavigate.SelectedIndex > 0)
            {
                this.cmbNavigate.SelectedIndex -= 1;
                SetOptimalPCStatus();
            }
        }
        #endregion

        #region GetMatrix
        public override IMatrix GetMatrix()
        {
            return matrixData;
        }
        #endregion

        #region GetName
        public override string GetName()
        {
            return "Matrix Plot";
        }
        #endregion

        #region GetSelection
        public override List<int>[] GetSelection()
        {
            return selectedPoints;
        }
        #endregion
        
        #region SetSelection
        public override void SetSelection(List<int>[] list)
        {
        }
        #endregion

        #region SetMatrixRange
        /// <summary>
        /// Plots a saved range. A null range or one without a parent matrix returns false. The
        /// range is stored, which keeps Create Range disabled in the context menu. Its matrix is
        /// named after the range, and the result of SetMatrix is returned.
        /// </summary>
        public override bool SetMatrixRange(MatrixRange range)
        {
            if (range == null || range.ParentMatrix == null)
                return false;

            this.matrixRange = range;
            IMatrix mtx = range.GetAsMatrix(true);
            mtx.SetName(range.Name);
            return SetMatrix(mtx);
        }
        #endregion

        #region GetMatrixRange
        public override MatrixRange GetMatrixRange()
        {
            return this.matrixRange;
        }
        #endregion
        
        #region SetReadonly
        /// <summary>
        /// A read-only plot disables the chart control entirely, so it takes no mouse or key input.
        /// </summary>
        public override void SetReadonly(bool value)
        {
            if (value)
            {
                flexChart.Enabled = false;
            }
            else
            {
                flexChart.Enabled = true;
            }
        }
        #endregion

        public void MakeBarType()
        {
            SetBar();
        }

        #region IPlugIn Members
        public override string GetShortName()
        {
            return "MatrixPlot";
        }

        public override string GetDescription()
        {
            return "Draws MatrixPlot";
        }

        public override string GetMenuText()
        {
            return "&Matrix";
        }

        public override string GetHintText()
        {
            return "Matrix Plot";
        }

        /// <summary>
        /// Stores the application and reads settings from it. The undo buffer size comes from
        /// "UndoSize" in the editor configuration and is 10 otherwise. Antialiasing is turned off
        /// when any value in the "antialias" configuration is "False" and on otherwise, and it is
        /// left unchanged when that configuration is missing or empty. A null application skips
        /// both, and the method returns true.
        /// </summary>
        public override bool Initialize(IApplication app)
        {
            this.app = app;
            if (this.app != null)
            {
                int undoSize = 10;
                Dictionary<string, string> configuration = app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
                if (configuration != null && configuration.Count > 0)
                {
                    if (configuration.ContainsKey("UndoSize"))
                    {
                        undoSize = Convert.ToInt32(configuration["UndoSize"]);
                    }
                }
                shp.BuffSize = undoSize;
                
                Dictionary<string, string> antiAliasConfig = app.GetConfiguration("antialias");
                if (antiAliasConfig != null && antiAliasConfig.Count > 0)
                {
                    if (antiAliasConfig.ContainsValue("False"))
                    {
                        flexChart.UseAntiAliasedGraphics = false;
                        flexChart.UseAntiAliasedText = false;
                    }
                    else
                    {
                        flexChart.UseAntiAliasedGraphics = true;
                        flexChart.UseAntiAliasedText = true;
                    }
                }
            }

            return true;
        }

        public override void Terminate()
        {
        }

        public override string GetVersion()
        {
            return "1.0";
        }

        public override Image GetIcon()
        {
            return global::ELROTIA.Plugins.MatrixViewer.FlexPlotResources.matrix_16;
        }

        #endregion
        
        public override bool Activate(Dictionary<string,string> parameter)
        {
            return true;
        }

        /// <summary>
        /// Designer setup: the chart is created inside BeginInit and EndInit, loads its saved
        /// properties from the PropBag resource and is docked to fill this control. The constructor
        /// calls this before using flexChart.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexSurfacePlot));
            this.flexChart = new C1.Win.C1Chart3D.C1Chart3D();

            ((System.ComponentModel.ISupportInitialize)(this.flexChart)).BeginInit();
            this.SuspendLayout();
            // 
            // flexChart
            // 
            this.flexChart.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Style.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexChart.Location = new System.Drawing.Point(0, 0);
            this.flexChart.Name = "flexChart";
            this.flexChart.PropBag = resources.GetString("flexChart.PropBag");
            this.flexChart.Size = new System.Drawing.Size(409, 367);
            this.flexChart.TabIndex = 2;
            // 
            // FlexSurfacePlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flexChart);
            this.Name = "FlexSurfacePlot";
            this.Size = new System.Drawing.Size(409, 367);

            ((System.ComponentModel.ISupportInitialize)(this.flexChart)).EndInit();
            this.ResumeLayout(false);

        }
	}
}
