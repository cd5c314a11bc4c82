/*
 * Shows one column of a two-dimensional matrix as a bar chart on a C1Chart, with one bar per
 * matrix row and a toolbar combo plus arrow buttons to step through the columns. SetMatrix checks
 * the matrix, fills the combo with the plottable columns and resets the plotted index; the combo's
 * change event then drives ChangePlotColumns, which rebuilds the single bar series and refreshes
 * value labels, axis labels, sample grouping and the optimal-column button. The mouse and key
 * handlers share the press and drag points (ptOriginal, ptLast, pntOrig, pntLst), the modifier
 * flags and the mode flags to pan, zoom, zoom to a dragged frame, select bars by click or
 * rectangle, and draw or move annotation shapes. Selected bars are kept as row indices in
 * selectedPoints[0] and shown through point styles on series 0 of chart group 0. Painting clips to
 * the plot area, draws the shapes and origin lines, and rebuilds the X labels only when the axis
 * limits have moved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Members such as matrixData, selectedPoints, shp, the mode flags and the toolbar items are
    /// not declared in this class, so they come from ChartBase; this class adds the C1Chart
    /// rendering and the handlers that read and update them.
    /// </summary>
    public class FlexBarPlot : ChartBase       
    {
        /// <summary>
        /// Owns the tooltip created in InitializeComponent, so disposing it in Dispose also
        /// releases the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected C1.Win.C1Chart.C1Chart flexChart;
        protected System.Windows.Forms.ToolTip chtTooltip;
        /// <summary>
        /// Both helpers are built from flexChart in the constructor; coordinate conversion, zoom,
        /// pan, reversible outlines, saving and clipboard calls are forwarded to them.
        /// </summary>
        protected FlexChartHelper2D flexChartHelper = null;
        /// <summary>
        /// Rebuilt on every SetTooltip call, so it only ever holds the text for the latest click.
        /// </summary>
        protected StringBuilder tooltipStr = null;
        protected Boolean tooltipVisible = false;

        protected FlexShapeHelper2D flexShapeHelper;
        protected FlexShapeProperties flexShapeProperties;
        /// <summary>
        /// Set on a left press in normal, non-draw mode; MouseMove requires it before it drags a
        /// shape.
        /// </summary>
        bool mouseDown;
        /// <summary>
        /// xMousePosition and yMousePosition keep the last click point, which ShowProperties tests
        /// against the axis title span.
        /// </summary>
        int xMousePosition;
        int yMousePosition;
        DataType headerType;
        /// <summary>
        /// Only grows outward in ChangePlotColumns: a new column can lower yMin or raise yMax but
        /// never narrows the pair.
        /// </summary>
        protected double yMin;//needed for value labels> default y
        protected double yMax; 
        /// <summary>
        /// Cached axis limits that AxisChanged compares with the live axes; they start at zero, so
        /// the first check reports a change unless every axis limit is zero.
        /// </summary>
        double minX, maxX, minY, maxY;       
        /// <summary>
        /// -1 means no column is plotted yet, which makes ChangePlotColumns rebuild the series
        /// whatever the combo index is.
        /// </summary>
        protected int lastSelectedIndex = -1;
        /// <summary>
        /// mouseDownX and mouseDownY hold the press point; a moved shape is shifted by the press
        /// point minus the current point.
        /// </summary>
        int mouseDownX = 0;
        int mouseDownY = 0;
        int chartRegionY;
        int chartRegionX;
        /// <summary>
        /// True after a click; ShowProperties clears it. While false there is no fresh click
        /// position, so ShowProperties falls back to the axis title centre.
        /// </summary>
        bool mousePosChanged;
        /// <summary>
        /// The old pair is the outline currently on screen for a shape being dragged and must be
        /// drawn over again before the new pair is drawn.
        /// </summary>
        Point startPointOld = new Point(); 
        Point endPointOld = new Point(); 
        Point startPointNew = new Point(); 
        Point endPointNew = new Point(); 
         /// <summary>
         /// Set in PreviewKeyDown with Shift taking precedence over Ctrl and Ctrl over Alt, so at
         /// most one of the three is true at a time.
         /// </summary>
         bool shiftPressed;
        bool ctrlPressed;
        bool altPressed;
        /// <summary>
        /// arrColHeaders is indexed by matrix column and arrRowHeaders by bar number; SetTooltip
        /// reads both to name the clicked bar and the plotted column.
        /// </summary>
        List<string> arrColHeaders = new List<string>();
        List<string> arrRowHeaders = new List<string>();
        /// <summary>
        /// Makes SetXAxisLabel run Application.DoEvents on its first full-label pass only.
        /// </summary>
        bool firstTime = true;
        /// <summary>
        /// Keeps the navigation strip from being built again when SetMatrix is called for another
        /// matrix.
        /// </summary>
        protected Boolean navigationToolbarCreated = false;
        /// <summary>
        /// Region under the last press or click; ShowProperties branches on it and GetFlexOptions
        /// hands it to the options dialog.
        /// </summary>
        ChartRegionEnum currentChartRegion;
        /// <summary>
        /// ptOriginal is the drag start and ptLast the latest drag point; an X of -1 in either
        /// marks that no drag outline exists yet.
        /// </summary>
        Point ptOriginal = new Point();
        Point ptLast = new Point();
        FlexPlotOptions flexOptions;
        List<string> rowHeaderList = new List<string>();
        /// <summary>
        /// Where the click-opened tooltip was shown; MouseMove hides the tooltip once the cursor
        /// leaves this point on both axes and resets it to (0,0).
        /// </summary>
        Point tooltipPosition;
        StringBuilder tooltipText;
        /// <summary>
        /// Lists only plottable columns, so for mixed data its index differs from the matrix column
        /// index; GetMatrixColumnIndex converts between them.
        /// </summary>
        protected ToolStripComboBox cmbColumnX;
        bool isMouseDown;
        Point tempPnt = new Point();
        /// <summary>
        /// pntOrig and pntLst are the drag corners sorted by X, set in MouseMove and read by the
        /// frame zoom in MouseUp.
        /// </summary>
        Point pntOrig = new Point();
        Point pntLst = new Point();

        private enum shapes
        {
            Line = 0,
            Rectangle,
            Ellipse,
            Arrow,
            Text
        };

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary> 
        protected override void Dispose( bool disposing )
        {
            // components is only assigned in InitializeComponent, so the null test covers a
            // control disposed before that ran.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexBarPlot));         
            this.flexChart = new C1.Win.C1Chart.C1Chart();       
            this.chtTooltip = new System.Windows.Forms.ToolTip( this.components );
            ((System.ComponentModel.ISupportInitialize)(this.flexChart)).BeginInit();                   
            this.SuspendLayout();
            // flexChart
            // 
            this.flexChart.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Style.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexChart.ForeColor = System.Drawing.SystemColors.ControlText;
            this.flexChart.Location = new System.Drawing.Point(0, 0);          
            this.flexChart.Margin = new System.Windows.Forms.Padding(0);
            this.flexChart.Name = "flexChart";
            this.flexChart.PropBag = resources.GetString("flexChart.PropBag");
            this.flexChart.Size = new System.Drawing.Size(402, 371);
            this.flexChart.TabIndex = 0;
            this.flexChart.ToolTip.Enabled = true;
            this.flexChart.UseDoubleBuffer = false;
            this.flexChart.ShowTooltip += new ShowTooltipEventHandler(this.flexChart_ShowTooltip);
            this.flexChart.MouseEnter += new System.EventHandler(this.flexChart_MouseEnter);
            this.flexChart.Resize += new System.EventHandler(this.flexChart_Resize);
            this.flexChart.Load += new System.EventHandler(this.flexChart_Load);   
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flexChart);
            this.Name = "FlexBarPlot";
            this.Size = new System.Drawing.Size(402, 371);
            ((System.ComponentModel.ISupportInitialize)(this.flexChart)).EndInit();
            this.ResumeLayout(false);
        }

        public FlexBarPlot()
        {
            // Set before InitializeComponent so the chart type is known while the control is being
            // built.
            this.ChartType = "bar";
            InitializeComponent();  
            // The helpers and shp wrap flexChart, so they are created only after
            // InitializeComponent has made it.
            flexChartHelper = new FlexChartHelper2D(this.flexChart);
            flexShapeHelper = new FlexShapeHelper2D(this.flexChart);
            flexShapeProperties = new FlexShapeProperties();
            shp = new Shapes(this.flexChart, flexShapeHelper, flexShapeProperties);
            lastSelectedIndex = -1;
            this.flexChart.Interaction.Enabled = true;
            this.flexChart.Legend.Compass = CompassEnum.North;
            // Group 1 is set to an XY plot and group 0 to bars; every data, hit-test and
            // point-style call in this class works on group 0.
            this.flexChart.ChartGroups[1].ChartType = Chart2DTypeEnum.XYPlot;
            this.flexChart.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.flexChart.ChartArea.Style.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Style.Border.Color = System.Drawing.SystemColors.Window;
            this.flexChart.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Enter += new System.EventHandler(this.flexChart_Enter);
            this.flexChart.Leave += new System.EventHandler(this.flexChart_Leave);
            this.flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.Bar;           
            this.flexChart.MouseClick += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseClick);
            this.flexChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseDown);
            this.flexChart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseUp);
            this.flexChart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseMove);
            this.flexChart.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseWheel);            
            this.flexChart.Paint += new System.Windows.Forms.PaintEventHandler(this.flexChart_Paint);
            this.flexChart.KeyDown += new System.Windows.Forms.KeyEventHandler(this.flexChart_KeyDown);
            this.flexChart.KeyUp += new System.Windows.Forms.KeyEventHandler(this.flexChart_KeyUp);
            this.flexChart.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.flexChart_PreviewKeyDown);
            this.flexChart.Resize += new System.EventHandler(this.flexChart_Resize);//refresh window even at the end of resizing
            // The drop-down-list style lets the user pick only existing column names; typing just
            // suggests matches.
            this.cmbColumnX = new ToolStripComboBox();
            this.cmbColumnX.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbColumnX.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbColumnX.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbColumnX.Size = new Size(20, 20);
            this.cmbColumnX.MouseEnter += new System.EventHandler(cmbColumnX_MouseEnter);
            this.cmbColumnX.MouseLeave += new System.EventHandler(cmbColumnX_MouseLeave);           
            // This subscription is the path by which a new column choice reaches ChangePlotColumns
            // and redraws the bars.
            this.cmbColumnX.SelectedIndexChanged +=new System.EventHandler(this.cmbColumnChange_SelectedIndexChanged);
            this.cmbColumnX.DropDown += new System.EventHandler(this.cmbColumnX_DropDown);
            this.cmbColumnX.DropDownClosed += new System.EventHandler(this.cmbColumnX_DropDownClosed);
            this.cmbColumnX.Enter += new System.EventHandler(this.cmbColumnX_Enter);
            this.cmbColumnX.Leave += new System.EventHandler(this.cmbColumnX_Leave);
            // Index 0 holds selected bar (row) indices; index 1 is cleared on clicks but is never
            // filled in this class.
            selectedPoints[0] = new List<int>();
            selectedPoints[1] = new List<int>();
            this.flexChart.ChartArea.AxisX.GridMajor.Visible = false;
            this.flexChart.ChartArea.AxisX.GridMinor.Visible = false;
            this.flexChart.ChartArea.AxisY.GridMajor.Visible = false;
            this.flexChart.ChartArea.AxisY.GridMinor.Visible = false;
            this.flexChart.ChartArea.AxisX.Thickness = 1;
            this.flexChart.ChartArea.AxisY.Thickness = 1;
            this.showYOrigin = false;
            showPointValueOption = 0;
            // The header text is set to the hint text but kept hidden; SetReadonly also hides it.
            this.plotProperties.header = this.GetHintText();
            this.plotProperties.headerVisible = false;
            showXAxisLabelOption = 2;                                     
            this.flexChart.ChartArea.AxisX.Font = new Font("Arial", 8);
            this.flexChart.ChartArea.AxisY.Font = new Font("Arial", 8);
            // Fallback X labels are this prefix plus the 1-based row number, for example "R3" for
            // the third row.
            this.xAxisPrefix = "R";
            this.DoubleBuffered = true;
            this.SetHelpLocation("Plots", "1-bar.htm");
        }

        void flexChart_KeyUp(object sender, KeyEventArgs e)
        {
            // F7 and F8 switch between the numerical grid and the chart view.
            if (e.KeyData == Keys.F7)
            {
                SwitchToNumericalMode();
            }
            else if (e.KeyData == Keys.F8)
            {
                SwitchToGraphicalMode();
            }
            // Runs on every key release, so the zoom cursors set in PreviewKeyDown only last while
            // the key is held.
            this.flexChart.Cursor = Cursors.Default;
        }

        private void AddTransTextBox(int x, int y)
        {
            // Any text box still open is committed first, so at most one text box sits on the
            // chart at a time.
            if (this.txtTransBox != null)
            {
                AddTextShape();
            }
            #region C1
            // The new box is typed into directly on the chart; Return commits it and Escape
            // discards it through txtToolBar_KeyDown.
            this.txtTransBox = new TransparentTextBox();
            this.txtTransBox.Enabled = true;
            this.txtTransBox.Visible = true;
            this.txtTransBox.Text = string.Empty;
            this.txtTransBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTransBox.Font = this.flexChart.ChartArea.AxisX.Font;
            this.txtTransBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtToolBar_KeyDown);
            this.txtTransBox.Leave += new EventHandler(txtToolBar_Leave);
            this.txtTransBox.Text = string.Empty;
            // The box starts 5 pixels above the click so its first line sits near the clicked
            // point.
            this.txtTransBox.Location = new Point(x, y - 5);
            // The box stretches to the chart's right edge and is three font lines tall; a font
            // height of 14 gives a 42-pixel box.
            this.txtTransBox.Size = new System.Drawing.Size(this.flexChart.Width - x, 3 * (int)this.txtTransBox.Font.GetHeight());
            this.txtTransBox.BackAlpha = 0;
            this.txtTransBox.Multiline = true;
            this.txtTransBox.WordWrap = true;
          
            // The box is a child of flexChart, so its Location is in chart client coordinates, the
            // same space AddTextShape passes to the shape helper.
            this.flexChart.Controls.Add(this.txtTransBox);
            this.txtTransBox.Focus();
            #endregion
        }
       
        protected virtual void SetTooltip(Point pt)
        {
            try
            {
                // series, point and param are filled by CoordToDataIndex; param is the pixel
                // distance from the position to the nearest point.
                int series = 0, point = 0, param = 0;
                tooltipStr = new StringBuilder();
                // Only a point within 6 pixels on the Y focus counts as a hit; on a miss the
                // builder stays empty and SetToolTip receives an empty caption.
                if (this.flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.YCoord, ref series, ref point, ref param) && param <= 6)
                {
                    #region
                    double yValue = Convert.ToDouble(this.flexChart.ChartGroups[0].ChartData.SeriesList[series].Y[point]);
                    string sYValue = yValue.ToString("N5");

                    // Number is the 1-based bar index, and the sample name is the plotted column's
                    // header looked up through GetMatrixColumnIndex so that mixed data gives the
                    // right column.
                    this.tooltipStr.AppendFormat(" Number           : {0}\n Name               : {1}\n Value               : {2}\n Sample Name  : {3}", point + 1, this.arrRowHeaders[point], sYValue, this.arrColHeaders[(int)GetMatrixColumnIndex(this.cmbColumnX.SelectedIndex)]);
                    #endregion
                 }
                // The balloon settings are reapplied on every call: no delays, no fading, and the
                // balloon stays up for 10 seconds.
                this.chtTooltip.IsBalloon = true;
                this.chtTooltip.AutomaticDelay = 0;
                this.chtTooltip.AutoPopDelay = 10000;
                this.chtTooltip.UseFading = false;
                this.chtTooltip.InitialDelay = 0;
                this.chtTooltip.UseAnimation = false;
                this.chtTooltip.Active = true;
                this.chtTooltip.SetToolTip(this.flexChart, this.tooltipStr.ToString());
            }
            catch { }
        }

        bool CheckPointInsideChartArea(Point stPnt,Point edPnt)
        {
           // Forwards to the helper with the two corners unchanged.
           return flexChartHelper.InsideChartArea(stPnt, edPnt);
        }

        //get x axis label position
        void GetXaxisPosition(out Point pnt, out SizeF sz)
        {
            // The X anchor is the middle of the plot area, for example plot left 50 and width 300
            // give 200. Y is a quarter of the vertical space outside the plot: 400 minus 300 gives
            // 25.
            int x, y;
            SizeF szScale;
            
            x = flexChart.ChartArea.PlotArea.Size.Width / 2;    
            y = (this.flexChart.ChartArea.Size.Height - flexChart.ChartArea.PlotArea.Size.Height) / 2;           
            y = y / 2;           
            x = x + this.flexChart.ChartArea.PlotArea.Location.X;
            
            // The size returned is the rendered size of the X-axis title, used as the clickable
            // span around the anchor.
            szScale = MeasureString(flexChart, this.flexChart.ChartArea.AxisX.Text, flexChart.ChartArea.AxisX.Font);                        
            pnt = new Point(x, y);
            sz = szScale;
        }

        //get y axis label position
        void GetYaxisPosition(out Point pnt, out SizeF sz)
        {
            // Mirrors GetXaxisPosition along the vertical: the anchor is the plot top plus half
            // the plot height, because the Y title runs along the vertical axis.
            int x, y;           
            SizeF szScale;
            
            x = flexChart.ChartArea.PlotArea.Size.Height / 2;                  
            y = (this.flexChart.ChartArea.Size.Height - flexChart.ChartArea.PlotArea.Size.Height) / 2;            
            y = y / 2;            
            x = x + this.flexChart.ChartArea.PlotArea.Location.Y;                       
            szScale = MeasureString(flexChart, this.flexChart.ChartArea.AxisY.Text, flexChart.ChartArea.AxisY.Font);                        
            pnt = new Point(x, y);
            sz = szScale;
                      
        }
      
        void DrawShape(int x, int y)
        {
            // A shape is added only when MouseMove recorded a drag point; a click without a drag
            // leaves ptLast at -1 and only the reset below runs.
            if (ptLast.X != -1 && ptOriginal.X != -1)
            {
                Point ptTemp = new Point(x, y);
                ptLast = ptTemp;
                int temp;
                // For every type except 1 and 2, which are drawn as lines from the start to the
                // end point, the corners are sorted into top-left and bottom-right. Pressing at
                // (200,150) and releasing at (100,50) gives (100,50) to (200,150).
                if (drawType != 1 && drawType != 2)
                {
                    if (ptOriginal.X > ptLast.X)
                    {
                        temp = ptOriginal.X;
                        ptOriginal.X = ptLast.X;
                        ptLast.X = temp;
                    }
                    if (ptOriginal.Y > ptLast.Y)
                    {
                        temp = ptOriginal.Y;
                        ptOriginal.Y = ptLast.Y;
                        ptLast.Y = temp;
                    }
                }
                // The last rubber-band outline is drawn again at the same corners so it comes off
                // before the shape itself is drawn.
                if (drawType == 1 || drawType == 2)
                {
                    this.DrawReversibleLine(ptOriginal, ptLast);
                }
                else
                {
                    this.DrawReversibleRectangle(ptOriginal, ptLast);
                }
                // The shape is stored through the helper and drawn at once, clipped to the plot
                // area so it cannot spill over the axes.
                ShapeBase sb  = flexShapeHelper.AddShape(shp, drawType, ptOriginal, ptLast);
                Graphics g = flexChart.CreateGraphics();
                g.ResetClip();
                Rectangle rt = new Rectangle(this.flexChart.ChartArea.PlotArea.Location, this.flexChart.ChartArea.PlotArea.Size);
                g.SetClip(rt);
                if (sb != null)
                {
                    sb.Draw(g);
                }
                // Adding a shape changes what Undo can revert, so the undo and redo buttons are
                // refreshed.
                this.SetUndoRedoStatus();
            }
            // The end point goes back to the -1 marker so the next drag starts without an outline
            // to take off.
            ptLast.X = -1;
            ptLast.Y = -1;
        }

        protected void AddTextShape()
        {
            // Commits a pending text box as a text shape; many handlers call it so text being
            // typed is kept before the mode, focus or size changes.
            if (this.txtTransBox != null)
            {
                if (this.txtTransBox.Text.Length != 0)
                {
                    SizeF sz = MeasureString(flexChart, this.txtTransBox.Text, this.plotProperties.fntAnnotation);
                    // The text shape is anchored at the box's chart location in the annotation
                    // font and text fill colour.
                    ShapeBase sp = flexShapeHelper.AddTextShape(shp, this.txtTransBox.Text, this.plotProperties.fntAnnotation, this.flexShapeProperties.textFillColor, this.txtTransBox.Location, ptLast);
                    // The box is removed after the shape is stored so the typed text is drawn only
                    // by the shape.
                    this.flexChart.Controls.Remove(this.txtTransBox);
                    this.txtTransBox = null;
                    this.InvalidateChart();
                    this.SetUndoRedoStatus();
                   
                }
                else
                {
                    // Empty text just discards the box without adding a shape or changing the undo
                    // state.
                    this.flexChart.Controls.Remove(this.txtTransBox);
                    this.txtTransBox = null;
                }
            }
        }

        protected virtual void DrawHeaderObject(Graphics g)
        {
            // DoPaint clips to the plot area first; the clip is widened to the whole chart so the
            // header, which lies outside the plot area, is drawn.
            Rectangle rt = new Rectangle(this.flexChart.Location, this.flexChart.Size);
            g.SetClip(rt);
            this.chartHeader.sz = this.flexChart.Size;
            this.chartHeader.DrawHeader(g, this.plotProperties);
            g.ResetClip();
        }

        void LoadPenColor()
        {
            // Every annotation pen is reset to black with width 1 whenever the chart loads.
            for (int i = 0; i < this.plotProperties.drawPen.Length; i++)
            {
                this.plotProperties.drawPen[i] = new Pen(System.Drawing.Color.Black);
                this.plotProperties.drawPen[i].Width = 1.0f;
            }

            this.plotProperties.fntAnnotation = new Font(new System.Drawing.FontFamily("Arial"), 10, FontStyle.Regular);
            // The header font is the chart's own header font in bold.
            this.plotProperties.fntHeader = new Font(this.flexChart.Header.Style.Font, FontStyle.Bold);
        }

        protected virtual bool AxisChanged()
        {
            // Compares the cached limits with the live axes and stores the new ones on a change,
            // so a zoom from 0–10 to 2–8 on X returns true once and false on the next paint.
            if (minX != this.flexChart.ChartArea.AxisX.Min || maxX != this.flexChart.ChartArea.AxisX.Max || minY != this.flexChart.ChartArea.AxisY.Min || maxY != this.flexChart.ChartArea.AxisY.Max)
            {
                minX = this.flexChart.ChartArea.AxisX.Min;
                maxX = this.flexChart.ChartArea.AxisX.Max;
                minY = this.flexChart.ChartArea.AxisY.Min;
                maxY = this.flexChart.ChartArea.AxisY.Max;
                return true;
            }
            return false;
        }

        FlexPlotOptions GetFlexOptions()
        {
            // A new options dialog is built on each call with the current region, so it opens on
            // the part of the chart that was clicked.
            this.plotProperties.chartType = "bar";
            flexOptions = new FlexPlotOptions(this.app, this, this.flexChart, currentChartRegion, plotProperties, flexShapeProperties);
            return flexOptions;
        }

        protected virtual void InvalidateFlexChart()
        {
            // Restores the default chart area layout and square corners whenever the chart is
            // invalidated.
            this.flexChart.ChartArea.ResetLocationDefault();
            this.flexChart.ChartArea.Style.Border.Rounding.All = 0;
            this.flexChart.Style.Border.Rounding.All = 0;

        }

        protected virtual void CheckPointsinRectangle(Point pntFrom, Point pntTo)
        {
            // Point is a struct, so the swaps only reorder these copies; the caller's ptOriginal
            // and ptLast stay as they were.
            int temp;
            if (pntFrom.X > pntTo.X)
            {
                temp = pntFrom.X;
                pntFrom.X = pntTo.X;
                pntTo.X = temp;
            }
            if (pntFrom.Y > pntTo.Y)
            {
                temp = pntFrom.Y;
                pntFrom.Y = pntTo.Y;
                pntTo.Y = temp;
            }
            double xStart = 0;
            double yStart = 0;
            double xEnd = 0;
            double yEnd = 0;
            // Both corners become data coordinates. Pixel Y grows downward, so after sorting yEnd
            // is the data value at the rectangle's lower edge.
            flexChart.ChartGroups.Group0.CoordToDataCoord(pntFrom.X, pntFrom.Y, ref xStart, ref yStart);
            flexChart.ChartGroups.Group0.CoordToDataCoord(pntTo.X, pntTo.Y, ref xEnd, ref yEnd);
           
            // Every series is scanned, but MarkPoint only styles series 0 and records the point
            // index alone.
            for (int si = 0; si < (int)flexChart.ChartGroups[0].ChartData.SeriesList.Count; si++)
            {
                ChartDataSeries cd = flexChart.ChartGroups[0].ChartData.SeriesList[si];
                for (int i = 0; i < cd.PointData.Length; i++)
                {
                    // The X and Y values are read through their text form with invariant culture.
                    double x = double.Parse(cd.X[i].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                    double y = double.Parse(cd.Y[i].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                    // A bar is marked when its X lies strictly inside the frame's X range and its
                    // top is above the frame's lower edge. A frame over X 2.5 to 5.5 with its
                    // lower edge at value 3 marks the bars at 3, 4 and 5 whose values exceed 3.
                    if (x > xStart && x < xEnd && y > yEnd)
                    {
                        MarkPoint(i);
                    }
                }
            }
            // The selection event fires once after the scan rather than once for each bar.
            InvokePointSelectedEvent();
        }

        protected virtual void ToggleMarking(int series, int point)
        {
            // series is not used; the toggle only consults the row list in selectedPoints[0].
            if (selectedPoints[0].Contains(point))
            {
                UnMarkPoint(point);
            }
            else
            {
                MarkPoint(point);
            }
        }

        protected virtual void MarkPoint(int point)
        {
            // A style already present for this index, such as one from sample grouping, is reused
            // so its colour stays and only the outline and fill type change.
            PointStyle pt = GetExistingPointStyle(point);
            if (pt == null)
            {
                pt = flexChart.ChartGroups.Group0.ChartData.PointStylesList.AddNewPointStyle();
                pt.FillStyle.Color1 = System.Drawing.Color.Blue;
                pt.FillStyle.FillType = FillTypeEnum.Gradient;
                pt.FillStyle.Color2 = Color.Black;
                pt.FillStyle.OutlineThickness = 3;
                // New styles are bound to series 0, the only series ChangePlotColumns creates.
                pt.SeriesIndex = 0;
                pt.PointIndex = point;
            }
            else
            {
                pt.FillStyle.FillType = FillTypeEnum.Gradient;
                pt.FillStyle.Color2 = Color.Black;
                pt.FillStyle.OutlineThickness = 3;
            }

            // In one-by-one mode a second MarkPoint on an already selected bar unmarks it, so
            // repeated clicks toggle; otherwise marking is idempotent.
            if (!selectedPoints[0].Contains(point))
            {
                selectedPoints[0].Add(point);
            }
            else if (this.oneByOneSelection)
            {
                UnMarkPoint(point);
            }
        }

        private PointStyle GetExistingPointStyle(int pointIndex)
        {
            // Returns the first style whose PointIndex matches, whatever its SeriesIndex.
            foreach (PointStyle ps in flexChart.ChartGroups[0].ChartData.PointStylesList)
            {
                if (ps.PointIndex == pointIndex)
                {
                    return ps;
                }
            }
            return null;
        }

        protected virtual void UnMarkPoint(int point)
        {
            // The style is kept but returned to a solid fill with outline 1, so a colour set by
            // sample grouping survives the unmark.
            if (selectedPoints[0].Contains(point))
            {
                for (int j = 0; j < flexChart.ChartGroups[0].ChartData.PointStylesList.Count; j++)
                {
                    PointStyle pointStyle = flexChart.ChartGroups[0].ChartData.PointStylesList[j];
                    if (pointStyle.PointIndex == point)
                    {
                        PointStyle pt = flexChart.ChartGroups[0].ChartData.PointStylesList[j];
                        pt.FillStyle.FillType = FillTypeEnum.Solid;
                        pt.FillStyle.OutlineThickness = 1;
                        // The index leaves the selection only when a style for it was found; an
                        // index without a style stays in the list.
                        this.selectedPoints[0].Remove(point);
                        return;
                    }
                }
            }
        }

        private void GetRowHeaders()
        {
            // Fills only rowHeaderList; the tooltip uses arrRowHeaders, which getRowHeaders fills.
            object[] headerArray = null;
            if (matrixData.GetHeaderCount(0) >= 0)
            {
                headerArray = this.matrixData.GetHeaders(0, 0);
            }
            this.rowHeaderList.Clear();
            // Without headers, rows are numbered from 1.
            if (headerArray == null || headerArray.GetLength(0) == 0)
            {
                for (int i = 1; i <= this.matrixData.GetSize(1); i++)
                {
                    this.rowHeaderList.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 0; i < headerArray.GetLength(0); i++)
                {
                    if (headerArray[i] != null)
                    {
                        // A null or empty header is replaced by its 1-based position, so headers
                        // "A", "" and null become "A", "2" and "3".
                        if (headerArray[i].ToString() != String.Empty)
                        {
                            this.rowHeaderList.Add(headerArray[i].ToString());
                        }
                        else
                        {
                            this.rowHeaderList.Add((i + 1).ToString());
                        }
                    }
                    else
                    {
                        this.rowHeaderList.Add((i + 1).ToString());
                    }
                }
            }
        }

        public override void SetXAxisLabel()
        {            
            // Nothing happens without a matrix; the chosen option decides between no labels, the
            // chart's own numeric labels, or one label per row.
            if (this.matrixData != null)
            {
                if (this.showXAxisLabelOption == (int)ChartBase.ValueLabelOption.None)
                {
                    // With labels off, ticks are removed and the value-label list is emptied, so
                    // the axis shows no text.
                    this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                    this.flexChart.ChartArea.AxisX.TickMajor = TickMarksEnum.None;
                    this.flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                    this.flexChart.ChartArea.AxisX.ValueLabels.Clear();

                }
                else if (this.showXAxisLabelOption == (int)ChartBase.ValueLabelOption.Default)
                {
                    // The chart computes numeric labels itself, with inside ticks.
                    this.flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Values;
                    this.flexChart.ChartArea.AxisX.TickMajor = TickMarksEnum.Inside;
                    this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.Inside;
                }
                else if (this.showXAxisLabelOption == (int)ChartBase.ValueLabelOption.All)
                {
                    this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;

                    // Application.DoEvents lets queued window messages run before pixel positions
                    // are read on the first pass.
                    if (firstTime)
                    {
                        Application.DoEvents();
                    }

                    Axis xAxis = this.flexChart.ChartArea.AxisX;
                    ChartGroup cg = this.flexChart.ChartGroups[0];
                    Graphics g = this.flexChart.CreateGraphics();

                    //config the axis
                    xAxis.ValueLabels.Clear();
                    xAxis.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                    // prev holds the right edge in pixels of the last label added; -1 means none
                    // has been added yet.
                    int prev = -1;
                    long size = this.matrixData.GetSize(0);
                    for (int i = 0; i < size; i++)
                    {
                        int x = 0, y = 0;
                        // Rows whose data X cannot be converted to a pixel position get no label.
                        if (cg.DataCoordToCoord((double)i, 0, ref x, ref y))
                        {
                            String s = xAxisPrefix + (i + 1).ToString();
                            // A header that is missing or blank after trimming falls back to the
                            // prefix plus row number.
                            if (this.matrixData.GetHeaderCount(0) > 0)
                            {
                                Object lbl = this.matrixData.GetHeader(0, 0, i);
                                if (lbl != null)
                                {
                                    s = lbl.ToString();
                                    s = s.Trim();
                                    if (s.Length == 0)
                                    {
                                        s = xAxisPrefix + (i + 1).ToString();
                                    }
                                }
                            }
                            SizeF sz = g.MeasureString(s, xAxis.Font);
                            try
                            {
                                // Labels are cut per the layout: First with 3 chars turns
                                // "Sample12" into "Sam", Last with 3 into "e12", Range from 2
                                // taking 3 into "amp". A label too short for the cut makes
                                // Substring throw, and the catch keeps it whole.
                                if (this.xAxisLabelLayout == LabelLayout.First)
                                {
                                    s = s.Substring(0, this.xAxisLabelToChar);
                                }
                                else if (this.xAxisLabelLayout == LabelLayout.Last)
                                {
                                    s = s.Substring(s.Length - this.xAxisLabelToChar, this.xAxisLabelToChar);
                                }
                                else if (this.xAxisLabelLayout == LabelLayout.Range)
                                {
                                    s = s.Substring(this.xAxisLabelFromChar - 1, this.xAxisLabelToChar);
                                }
                            }
                            catch { }

                            // Unrotated labels are centred on the bar and skipped when their left
                            // edge does not clear the previous label. With width 30, x 100 gives
                            // pos 85 and prev 115; x 110 gives 95, which is skipped; x 140 gives
                            // 125, which is added.
                            if (xAxis.AnnotationRotation != 90)
                            {
                                int pos = x - (int)Math.Round(sz.Width / 2);
                                if (prev >= 0 && prev >= pos) //do not add item 
                                {
                                }
                                else
                                {
                                    xAxis.ValueLabels.Add((i + 1), s);
                                    prev = pos + (int)Math.Round(sz.Width);
                                }
                            }
                            else //if rotated
                            {
                                // At 90 degrees the text runs across the axis, so its height is
                                // the space it takes along the axis.
                                int pos = x - (int)Math.Round(sz.Height / 2);
                                if (prev >= 0 && prev >= pos) //do not add item 
                                {
                                }
                                else
                                {
                                    xAxis.ValueLabels.Add((i + 1), s);
                                    prev = pos + (int)Math.Round(sz.Height);
                                }
                            }
                        }
                    }
                    // The Graphics from CreateGraphics is disposed once every row is measured.
                    g.Dispose();
                    firstTime = false;
                }
            }
        }

        public override void SetValueLabels()
        {
            // With value labels off, the data labels of every series are hidden.
            if (this.showPointValueOption == (int)ChartBase.ValueLabelOption.None)
            {
                for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                {
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Visible = false;
                }
            }
            // Y1 is filled with 1, 2, 3 ... and the label shows Y1, so three bars are labelled 1,
            // 2 and 3 above them (north) rather than with their values.
            if (this.showPointValueOption == (int)ChartBase.ValueLabelOption.Default)
            {
                for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                {
                    ChartDataArray cda = flexChart.ChartGroups[0].ChartData.SeriesList[i].PointData;
                    int[] yIndex1 = new int[cda.Length];
                    for (int l = 0; l < cda.Length; l++)
                    {
                        yIndex1[l] = l + 1;
                    }
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].Y1.CopyDataIn(yIndex1);
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Visible = true;
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Text = "{#Y1VAL}";
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Filter = 1;
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Compass = LabelCompassEnum.North;
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Style.Font = this.pointValueLabelFont;
                }
                // Fast automatic arrangement moves label positions to reduce overlap.
                flexChart.ChartLabels.AutoArrangement.Options = AutoLabelArrangementOptions.LabelPosition;
                flexChart.ChartLabels.AutoArrangement.Method = AutoLabelArrangementMethodEnum.Fast;
            }
        }
       
        protected virtual void ShowComboBoxX()
        {
            // Opens the column list at once so a click on the X title can change the plotted
            // column in one step.
            this.cmbColumnX.Enabled = true;
            this.cmbColumnX.Visible = true;
            this.cmbColumnX.DroppedDown = true;
            this.cmbColumnX.Select();

        }

        protected virtual void AddBarPlotSpecifics()
        {
            // The navigation strip is built only once; later calls keep the strip already made.
            this.AllowNavigation(true);
            if (this.strpNavigate == null)
            {
                this.strpNavigate = CreateNavigationToolStrip();
                this.strpNavigate.Name = "strpNavigate";
                this.strpNavigate.GripStyle = ToolStripGripStyle.Hidden;
            } 
            SetSelectionModes(true, true, false);
        }
        
        protected virtual ToolStrip CreateNavigationToolStrip()
        {
            // The strip holds the back button, the column combo and the next button, in that
            // order.
            ToolStrip strp = new ToolStrip();
            strp.GripStyle = ToolStripGripStyle.Hidden;
            strpXback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, new EventHandler(this.XBack_OnClick));
            strpXback.ToolTipText = "Previous";
            this.strpXback.Name = "sXBack";
            this.strpXback.Enabled = true;
            strp.Items.Add(strpXback);

            strp.Items.Add(cmbColumnX);

            strpXnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, new EventHandler(this.XNext_OnClick));
            strpXnext.ToolTipText = "Next";
            this.strpXnext.Name = "sXNext";
            this.strpXnext.Enabled = true;
            strp.Items.Add(strpXnext);
            return strp;
        }

        protected void GetColHeaders()
        {
            object[] headerArray = null;
            // Column names come from the first column header set when there is one.
            if (matrixData.GetHeaderCount(1) > 0)
            {
                headerArray = this.matrixData.GetHeaders(1, 0);
            }
            arrColHeaders.Clear();
            // Without headers, columns are numbered from 1.
            if (headerArray == null || headerArray.GetLength(0) == 0)
            {
                for (int i = 1; i <= this.matrixData.GetSize(1); i++)
                {
                    arrColHeaders.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 0; i < headerArray.GetLength(0); i++)
                {
                    // A null or empty header is replaced by its 1-based position, as in
                    // GetRowHeaders.
                    if (headerArray[i] != null)
                    {
                        if (headerArray[i].ToString() != String.Empty)
                        {
                            arrColHeaders.Add(headerArray[i].ToString());
                        }
                        else
                        {
                            arrColHeaders.Add((i + 1).ToString());
                        }
                    }
                    else
                    {
                        arrColHeaders.Add((i + 1).ToString());
                    }
                }
            }
        }

        protected void getRowHeaders()
        {
            // With no row headers the list is left empty rather than numbered.
            if (matrixData.GetHeaderCount(0) <= 0)
            {
                arrRowHeaders.Clear();
                return;
            }
            Object[] headerArray = this.matrixData.GetHeaders(0, 0);
            arrRowHeaders.Clear();
            if (headerArray == null || headerArray.GetLength(0) == 0)
            {
                for (int i = 1; i <= this.matrixData.GetSize(1); i++)
                {
                    arrRowHeaders.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 0; i < headerArray.GetLength(0); i++)
                {
                    if (headerArray[i] != null)
                    {
                        if (headerArray[i].ToString() != String.Empty)
                        {
                            arrRowHeaders.Add(headerArray[i].ToString());
                        }
                        else
                        {
                            arrRowHeaders.Add((i + 1).ToString());
                        }
                    }
                    else
                    {
                        arrRowHeaders.Add((i + 1).ToString());
                    }
                }
            }
        }

        public override void MoveToOptimalPC()
        {
            // optimalPC is 1-based, so an optimal value of 3 selects combo index 2; changing the
            // index fires SelectedIndexChanged and replots.
            if (this.allowNavigation && this.cmbColumnX != null && optimalPC > 0)
            { 
                if (this.cmbColumnX.Items.Count >= optimalPC)
                {
                    cmbColumnX.SelectedIndex = optimalPC - 1;
                }
                // The button is disabled once the optimal column is in view.
                if (strpOptPC != null)
                {
                    strpOptPC.Enabled = false;
                }
            }
        }

        public void SetOptimalPCStatus()
        {
            if (strpOptPC == null)
            {
                return;
            }
            // The button is enabled only when an optimal column exists and is not the one showing;
            // with optimal 3 and index 2 it is disabled.
            if (optimalPC > 0 && this.cmbColumnX != null && optimalPC == cmbColumnX.SelectedIndex + 1)
            {
                strpOptPC.Enabled = false;
            }
            else if (optimalPC > 0 && this.cmbColumnX != null)
            {
                strpOptPC.Enabled = true;
            }
            else
            {
                strpOptPC.Enabled = false;
            }
        }
      
        void OptPC_OnClick(object sender, EventArgs e)
        {
            this.MoveToOptimalPC();
        }

        void XNext()
        {
            // Stops at the last item; moving the index fires SelectedIndexChanged, which replots
            // the new column.
            if (cmbColumnX.Items.Count > cmbColumnX.SelectedIndex + 1)
            {
                cmbColumnX.SelectedIndex += 1;
                SetOptimalPCStatus();
            }
        }

        void XPrev()
        {
            // Stops at the first item; the index change replots through SelectedIndexChanged.
            if (cmbColumnX.SelectedIndex > 0)
            {
                cmbColumnX.SelectedIndex -= 1;
                SetOptimalPCStatus();
            }
        }

        public override void SetXAxisText(string text)
        {
            // The base text and the chart's axis title are kept in step.
            base.SetXAxisText(text);
            this.flexChart.ChartArea.AxisX.Text = text;
        }

        public override void SetYAxisText(string text)
        {
            base.SetYAxisText(text);
            this.flexChart.ChartArea.AxisY.Text = text;
        }

        void flexChart_Leave(object sender, EventArgs e)
        {
            // Pending text is committed whenever the chart loses focus.
            this.AddTextShape();
            // Clicking the column combo moves focus off the chart; cmbFocused keeps the menu and
            // toolbar, including the combo itself, from being removed then.
            if (!cmbFocused)
            {
                this.RemoveMenu();
                this.RemoveToolbar();
            }
        }

        void flexChart_Enter(object sender, EventArgs e)
        {         
            // While the numerical grid is being disposed the menu and toolbar are not added back.
            if (this.grid != null && this.grid.Disposing)
            {  
                return;
            } 
            this.AddMenu();
            this.AddToolBar();
        }

        private void flexChart_Load(object sender, EventArgs e)
        {
            // Pens and fonts are set up only once the chart has loaded, since the header font is
            // taken from the chart.
            this.LoadPenColor();
            this.flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Empty;
        }

        void flexChart_PreviewKeyDown(object sender,PreviewKeyDownEventArgs e)
        {          
            // The modifier flags are cleared on every key and set again only while no shape is
            // being moved.
            shiftPressed = false;
            ctrlPressed = false;
            altPressed = false;
            if(!shp.moving)   
            {
                if (e.Shift)
                {
                    shiftPressed = true;
                }
                else if (e.Control)
                {
                    ctrlPressed = true;
                }
                else if (e.Alt)
                {
                    altPressed = true;
                }
            }
            switch (e.KeyCode)
            {
                // Shift with Left or Right pans, Ctrl or Alt does nothing, and a plain arrow steps
                // to the previous or next column.
                case Keys.Left:
                    if (shiftPressed) { this.Pan(e.KeyCode); }
                    else if (ctrlPressed || altPressed) { }
                    else { XPrev(); }
                    break;
                case Keys.Right:
                    if (shiftPressed) { this.Pan(e.KeyCode) ; }
                    else if (ctrlPressed || altPressed) { }
                    else { XNext(); }
                    break;
                case Keys.OemMinus:
                    flexChart.Cursor = this.curZoomOut;
                    ZoomOut();
                    break;
                // The main-keyboard plus key zooms in only with Shift held; without Shift it does
                // nothing.
                case Keys.Oemplus:
                    if (!shiftPressed)
                    {
                        break;
                    }
                    flexChart.Cursor = this.curZoomIn;                
                    ZoomIn();
                    break;
                // Up and Down pan with Shift and zoom in or out with Ctrl or Alt.
                case Keys.Up:
                    if (shiftPressed) { this.Pan(e.KeyCode); }
                    else if (ctrlPressed || altPressed)
                    {
                        flexChart.Cursor = this.curZoomIn;                        
                        ZoomIn();
                    }                    
                    break;
                case Keys.Down:
                   if (shiftPressed) { this.Pan(e.KeyCode); }
                    else if (ctrlPressed || altPressed)
                    {
                        flexChart.Cursor = this.curZoomOut;
                        ZoomOut();
                    }
                    break;
                // The numeric keypad plus and minus zoom without any modifier.
                case Keys.Add:                    
                    flexChart.Cursor = this.curZoomIn;
                    ZoomIn();                    
                    break;
                case Keys.Subtract:                   
                    flexChart.Cursor = this.curZoomOut;
                    ZoomOut();                    
                    break;
                // Z and Y run undo and redo whatever modifiers are held.
                case Keys.Z:
                    this.Undo();
                    break;
                case Keys.Y:
                    this.Redo();
                    break;
            }
            // Ctrl+C copies the chart image or, in numerical mode, the grid.
            if (e.Control)
            {
                if (e.KeyCode == Keys.C)
                {
                    this.CopyToClipBoard();
                }
            }
        }

        void flexChart_MouseEnter(object sender, EventArgs e)
        {
            // One-by-one selection shows a hand; otherwise a shape being moved takes precedence
            // over frame zoom, and draw mode uses the default cursor.
            if (oneByOneSelection)
            {
                flexChart.Cursor = Cursors.Hand;
            }
            else
            {
                if (shp.SelectedShape != null && shp.moving)
                {
                    flexChart.Cursor = curDrag;
                }
                else if (frameScaleSelection)
                {
                    flexChart.Cursor = Cursors.Cross;
                }
                else if (drawMode)
                {
                    flexChart.Cursor = Cursors.Default;
                }
            }
        }

        void flexChart_MouseWheel(object sender, MouseEventArgs e)
        {
            // A forward wheel turn zooms in; any other delta, zero included, zooms out.
            if (e.Delta > 0)
            {
                this.ZoomIn();
            }
            else
            {
                this.ZoomOut();
            }
        }

        void flexChart_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    ShowHelp();
                    break;
                case Keys.Escape:
                    // Escape restores the automatic scale except while the text tool is active,
                    // where the text box handles Escape itself.
                    if (drawType == (int)Shapes.Shapes2D.Text)
                    {
                    }
                    else
                    {
                        ResetToAutoScale();
                    }
                    break;
                case Keys.Apps:
                    // The context menu opens at the centre of the chart when there is no mouse
                    // position to use.
                    ShowContextMenu(new Point(flexChart.Width / 2, flexChart.Height / 2));
                    break;
                case Keys.F10:
                    // shiftPressed was set by PreviewKeyDown, which runs before KeyDown, so this
                    // catches Shift+F10.
                    if (shiftPressed)
                    {
                        ShowContextMenu(new Point(flexChart.Width / 2, flexChart.Height / 2));
                    }
                    break;
                case Keys.F11:
                    this.flexChartHelper.FullScreenMode();
                    break;
            }
        }
        
        void flexChart_Paint(object sender, PaintEventArgs e)
        {
            // All chart-level drawing after the C1Chart paint goes through the virtual DoPaint so
            // derived plots can change it.
            DoPaint(e.Graphics);
        }

        protected virtual void DoPaint(Graphics g)
        {
            // Shapes and origin lines are clipped to the plot area so they never cover the axes or
            // title.
            g.ResetClip();
            Rectangle rt = new Rectangle(this.flexChart.ChartArea.PlotArea.Location, this.flexChart.ChartArea.PlotArea.Size);
            g.SetClip(rt);
            this.Draw(g);
            flexChartHelper.DrawOriginLines(g, this.showXOrigin, showYOrigin);
            if (this.plotProperties.headerVisible)
            {
                DrawHeaderObject(g);
            }
            // Axis labels are rebuilt only after a zoom or pan has moved the limits, because the
            // full-label mode measures every row.
            if (AxisChanged())
            {
                this.SetXAxisLabel();
            }
        }

        protected virtual void DrawColorScale(Graphics g)
        {
            // Needs sampNoOfGroup above zero, sampleGroups with sampNoOfGroup + 1 entries, and
            // labels of at least six characters for Substring(0, 6).
            ELROTIA.Interfaces.ColorMap cMap = new ELROTIA.Interfaces.ColorMap();
            Color[] cGraph = cMap.GetColorMatrix(this.sampNoOfGroup);
            // The plot width is split into equal group strips: width 300 with 3 groups gives 100
            // pixels each.
            int groupRange = this.flexChart.ChartArea.PlotArea.Size.Width / this.sampNoOfGroup;
            if(this.plotProperties.headerVisible)
            {
                // With the header showing, the strips sit at the plot top and their labels 15
                // pixels above; otherwise the strips sit 10 pixels lower and the labels 5 pixels
                // above.
                for (int i = 0; i < this.sampNoOfGroup; i++)
                {
                    Rectangle rt = new Rectangle(this.flexChart.ChartArea.PlotArea.Location.X + (i * groupRange), flexChart.ChartArea.PlotArea.Location.Y, flexChart.ChartArea.PlotArea.Location.X + (i * groupRange) + groupRange, 10);

                    Brush br = new SolidBrush(cGraph[i]);
                    g.FillRectangle(br, rt);
                    SizeF sz = g.MeasureString(sampleGroups[i].ToString().Substring(0, 6), SystemFonts.DefaultFont);
                    g.DrawString(sampleGroups[i].ToString().Substring(0, 6), SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + (i * groupRange) - (sz.Width / 2), flexChart.ChartArea.PlotArea.Location.Y - 15));
                }

                // The extra label at index sampNoOfGroup marks the right end of the last strip.
                SizeF szend = g.MeasureString(sampleGroups[this.sampNoOfGroup].ToString().Substring(0, 6), SystemFonts.DefaultFont);
                g.DrawString(sampleGroups[this.sampNoOfGroup].ToString().Substring(0, 6), SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + (this.sampNoOfGroup * groupRange) - (szend.Width / 2), flexChart.ChartArea.PlotArea.Location.Y - 15)); 
            }
            else
            {
                for (int i = 0; i < this.sampNoOfGroup; i++)
                {
                    Rectangle rt = new Rectangle(this.flexChart.ChartArea.PlotArea.Location.X + (i * groupRange), flexChart.ChartArea.PlotArea.Location.Y + 10, flexChart.ChartArea.PlotArea.Location.X + (i * groupRange) + groupRange, 10);

                    Brush br = new SolidBrush(cGraph[i]);
                    g.FillRectangle(br, rt);
                    SizeF sz = g.MeasureString(sampleGroups[i].ToString().Substring(0, 6), SystemFonts.DefaultFont);
                    g.DrawString(sampleGroups[i].ToString().Substring(0, 6), SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + (i * groupRange) - (sz.Width / 2), flexChart.ChartArea.PlotArea.Location.Y - 5));
                }

                SizeF szend = g.MeasureString(sampleGroups[this.sampNoOfGroup].ToString().Substring(0, 6), SystemFonts.DefaultFont);
                g.DrawString(sampleGroups[this.sampNoOfGroup].ToString().Substring(0, 6), SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + (this.sampNoOfGroup * groupRange) - (szend.Width / 2), flexChart.ChartArea.PlotArea.Location.Y - 5));

            }
        }

        void flexChart_Resize(object sender, EventArgs e)
        {
            // Pending text is committed so the text box does not stay at a position laid out for
            // the old size.
            AddTextShape();
            InvalidateChart();            
        }
        
        void flexChart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A press starts with no shape moving; only a hit in shp.Select below turns moving on.
            shp.moving = false;
            // The region is stored for MouseMove, MouseUp and ShowProperties.
            this.currentChartRegion = flexChart.ChartRegionFromCoord(e.X, e.Y);

            if (e.Button == MouseButtons.Left && currentChartRegion == ChartRegionEnum.PlotArea)
            {
                // The modifier state at press time is kept for the whole gesture; with any
                // modifier held, MouseMove and MouseUp skip dragging, rectangle selection, frame
                // zoom and shape moves.
                if (((Control.ModifierKeys & Keys.Control) != 0) ||
                    ((Control.ModifierKeys & Keys.Shift) != 0) ||
                    ((Control.ModifierKeys & Keys.Alt) != 0))
                {
                    this.modifierKeysPressed = true;
                }
                else
                {
                    this.modifierKeysPressed = false;
                }
                if (this.normalMode && ! this.drawMode)
                {
                    this.mouseDown = true;
                    mouseDownX = e.X;
                    mouseDownY = e.Y;
                    // Pressing on a shape starts moving it and shows the drag cursor.
                    if (shp.Select(mouseDownX, mouseDownY))
                    {
                        shp.moving = true;
                        flexChart.Cursor = curDrag;
                    }
                }
                // The press becomes the drag start and ptLast goes to the -1 marker, so the first
                // move has no outline to take off.
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                ptLast.X = -1;
                ptLast.Y = -1;
                // The text tool places a text box at the press point at once instead of waiting
                // for a drag.
                if (this.drawMode && this.drawType == (int)Shapes.Shapes2D.Text)
                {
                    modifierKeysPressed = false;
                    AddTransTextBox(e.X, e.Y);
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // A middle press starts panning with the same start and marker as a left drag.
                flexChart.Cursor = curDrag;
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                ptLast.X = -1;
                ptLast.Y = -1;
                
            }
            // Forwards the press to this control's own MouseDown handlers.
            base.OnMouseDown(e);
        }

        void flexChart_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // mousePosChanged is set first, so the check further down never replaces the click
            // point with the title centre.
            mousePosChanged = true;
            currentChartRegion = flexChart.ChartRegionFromCoord(e.X, e.Y);
            yMousePosition = e.Y;
            xMousePosition = e.X;
            chartRegionY = e.Y;
            chartRegionX = e.X;
            int series = 0;
            int point = 0;
            int param = 0;
            if (e.Button == MouseButtons.Left)
            {                
                if (currentChartRegion == ChartRegionEnum.AxisX)
                {
                    Point posXaxis;
                    SizeF szXaxis;
                    this.GetXaxisPosition(out posXaxis, out szXaxis);
                    if(!mousePosChanged)
                    {                        
                        chartRegionX = posXaxis.X;
                        chartRegionY = flexChart.ChartArea.PlotArea.Location.Y + flexChart.ChartArea.PlotArea.Size.Height;
                    }
                    // Only a click within half the X title width of the title centre opens the
                    // column list; with centre 200 and title width 80 that is 161 to 239.
                    if (chartRegionX < posXaxis.X + szXaxis.Width / 2 && chartRegionX > posXaxis.X - szXaxis.Width / 2)
                    {
                        this.ShowComboBoxX();
                    }
                }
                else if (currentChartRegion == ChartRegionEnum.AxisY)
                {
                    ShowProperties();
                }
                else if (currentChartRegion == ChartRegionEnum.Header || currentChartRegion == ChartRegionEnum.Footer || currentChartRegion == ChartRegionEnum.Legend)
                {
                    ShowProperties();
                }
                else if (this.plotProperties.headerVisible && chartHeader.HitTest(new Point(e.X, e.Y)))
                {
                    currentChartRegion = ChartRegionEnum.Header;
                    ShowProperties();
                }                
                if (oneByOneSelection)
                {
                    // In one-by-one mode a bar within 10 pixels is marked, or toggled when Ctrl
                    // was held both at press time and in the key preview.
                    flexChart.ChartGroups.Group0.CoordToDataIndex(e.X, e.Y, CoordinateFocusEnum.YCoord, ref series, ref point, ref param);
                    if (param < 10)
                    {
                        if (modifierKeysPressed && ctrlPressed)
                        {
                            ToggleMarking(series, point);
                        }
                        else
                        {
                            MarkPoint(point);
                        }
                     
                        InvokePointSelectedEvent();
                    }
                }
                else if (normalMode)
                {
                    try
                    {
                        flexChart.ChartGroups.Group0.CoordToDataIndex(e.X, e.Y, CoordinateFocusEnum.YCoord, ref series, ref point, ref param);
                    }
                    catch { }
                    // In normal mode every click unmarks the marked bars and clears the selection
                    // lists, then shows the tooltip for a hit bar or hides it on a miss.
                    foreach (int markedPoint in selectedPoints[0].ToArray())
                    {
                        UnMarkPoint(markedPoint);
                    }
                    // Both lists are cleared as well, since UnMarkPoint only removes indices that
                    // have a point style.
                    selectedPoints[0].Clear();
                    selectedPoints[1].Clear();
                    // A bar within 10 pixels gets the detailed tooltip; a miss hides any tooltip
                    // showing.
                    if (param < 10)
                    {
                        this.tooltipPosition = new Point(e.X, e.Y);
                        SetTooltip(this.tooltipPosition);
                    }
                    else
                    {
                        chtTooltip.Hide(flexChart);
                        chtTooltip.Active = false;
                    }
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                // A right click opens the context menu at the click point.
                ShowContextMenu(e.Location);
            }
         
            // Fires after every click, so in one-by-one mode the event fires twice for a hit.
            InvokePointSelectedEvent();

        }

        void flexChart_ShowTooltip(object sender, ShowTooltipEventArgs e)
        {
            try
            {
                // tooltipVisible is checked here but is only ever set false in this class.
                if (this.tooltipVisible)
                {
                }
                else
                {
                    // Only tooltips raised by a data series are rewritten, using the live cursor
                    // position because the event carries no coordinates.
                    if (sender is ChartDataSeries)
                    {
                        // translate mouse coordinates to control to use in C1Chart1.Chartgroups[0].CoordToDataindex
                        Point pt = Control.MousePosition;
                        // The screen position is converted to chart client coordinates, which
                        // CoordToDataIndex expects.
                        pt = flexChart.PointToClient(pt);

                        int serieshit = 0;
                        int pointindexhit = 0;
                        int offset = 0;

                        flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.YCoord, ref serieshit, ref pointindexhit, ref offset);

                        // get tooltipped Y value from data table

                        double yval = Convert.ToDouble(flexChart.ChartGroups[0].ChartData.SeriesList[serieshit].Y[pointindexhit]);
                        // The value is formatted with five decimals, matching SetTooltip.
                        string syval = yval.ToString("N5");

                        // get label from index table
                        int extralabelindex = Convert.ToInt32(flexChart.ChartGroups[0].ChartData.SeriesList[serieshit].X[pointindexhit]);

                        // override tooltip text
                        e.TooltipText = string.Format("{0:#} : {1:#}", (extralabelindex + 1).ToString(), syval);
                    }
                }
            }
            catch { }
        }

        void flexChart_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {            
            // Only left releases finish drawing, selection, shape moves and frame zoom.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Text is placed on press through the text box, so only line, arrow, rectangle and
                // ellipse are finished here.
                if (this.drawMode && drawType != (int)Shapes.Shapes2D.None && drawType != (int)Shapes.Shapes2D.Text)
                {
                    DrawShape(e.X, e.Y);
                }
                //rectangle selection mode
                if (rectangleSelection && ! this.drawMode && !this.frameScaleSelection && !this.modifierKeysPressed)
                {
                    // A release without a drag leaves a -1 marker, so nothing is selected and the
                    // selection event and undo refresh below are skipped.
                    if (this.ptOriginal.X == -1 || this.ptOriginal.Y == -1 || this.ptLast.X == -1 || this.ptLast.Y == -1)
                    {
                        return;
                    }
                    // The last selection outline is drawn again to take it off before the bars
                    // inside it are marked.
                    DrawReversibleRectangle(ptOriginal, ptLast);
                    CheckPointsinRectangle(ptOriginal, ptLast);
                }
                // The shape keeps its corners in data coordinates, so the dropped pixel corners
                // are converted back. A shape at X 100 pressed at 50 and released at 70 moves to
                // 120 before conversion.
                if (!this.modifierKeysPressed && this.shp.SelectedShape != null && this.shp.moving)
                {                
                    shp.moving = false;
                    PointF pfNew1 = flexShapeHelper.CoordToDataCoord(new Point(shp.SelectedShape.X - (mouseDownX - e.X ), shp.SelectedShape.Y - (mouseDownY- e.Y)));
                    PointF pfNew2 = flexShapeHelper.CoordToDataCoord(new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 - (mouseDownY- e.Y)));
                    shp.SelectedShape._X = pfNew1.X;
                    shp.SelectedShape._Y = pfNew1.Y;
                    shp.SelectedShape._X1 = pfNew2.X;
                    shp.SelectedShape._Y1 = pfNew2.Y;
                    // The old outline corners go back to zero, ready for the next drag.
                    startPointOld.X = 0;
                    startPointOld.Y = 0;
                    endPointOld.X = 0;
                    endPointOld.Y = 0;
                    this.InvalidateChart();
                }
                if (!this.modifierKeysPressed && this.frameScaleSelection)
                {
                    // pntOrig and pntLst are ordered by X only, so the X range is always low to
                    // high. The Y limits are the lower and higher Y of the two corners.
                    PointF ptfOrigin = CoordToDataCoord(new Point(pntOrig.X, pntOrig.Y));
                    PointF ptfLast = CoordToDataCoord(new Point(pntLst.X, pntLst.Y));
                    this.flexChart.ChartArea.AxisX.Min = ptfOrigin.X;
                    this.flexChart.ChartArea.AxisY.Min = Math.Min(ptfOrigin.Y, ptfLast.Y);
                    this.flexChart.ChartArea.AxisX.Max = ptfLast.X;
                    this.flexChart.ChartArea.AxisY.Max = Math.Max(ptfOrigin.Y, ptfLast.Y);
                    // A frame zoom is a single action: the tool is reset and the plot returns to
                    // normal mode.
                    this.ResetToolbox();
                    this.strpNormal.Checked = true;
                    this.Mode_Normal();
                }
                InvokePointSelectedEvent();
                this.SetUndoRedoStatus();
                
            }
        }

        void flexChart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                int mileageHeight = this.flexChart.ChartArea.PlotArea.Size.Height;
                int mileageWidth = this.flexChart.ChartArea.PlotArea.Size.Width;
                Point ptMove = new Point(e.X, e.Y);
                Rectangle bounds = new Rectangle(this.flexChart.ChartArea.PlotArea.Location.X, this.flexChart.ChartArea.PlotArea.Location.Y, mileageWidth, mileageHeight);
                // A shape is dragged only in plain normal mode with no selection or draw tool and
                // no modifier held at press time.
                if (!this.modifierKeysPressed && this.normalMode && !this.rectangleSelection && !this.frameScaleSelection && !this.oneByOneSelection && !this.drawMode && (this.mouseDown) && this.shp.SelectedShape != null && this.shp.moving)
                {
                    int shapeX = shp.SelectedShape.X - (mouseDownX - e.X);
                    int shapeY = shp.SelectedShape.Y - (mouseDownY - e.Y);

                    startPointNew = new Point(shapeX, shapeY);
                    endPointNew = new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 - (mouseDownY - e.Y));
                    // Lines and arrows are outlined as lines and the other shapes as rectangles;
                    // each move draws over the old outline and then the new one.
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
                    // The new corners become the old ones for the next move or for MouseUp.
                    startPointOld = startPointNew;
                    endPointOld = endPointNew;
                    
                }
                Point ptCurrent = new Point(e.X, e.Y);
                //this position indicate the current actual location of the mouse(unlike in redraw where there is a position lag-starting position and position option should be considered)
                if (bounds.Contains(ptMove))
                {
                    if (!this.modifierKeysPressed && e.Button == MouseButtons.Left)
                    {
                        // The rubber band only updates inside the plot area; leaving it freezes
                        // the outline at the last inside point.
                        if (this.drawMode || this.frameScaleSelection || this.rectangleSelection)
                        {
                            // A -1 ptLast means this is the first move, so there is no outline to
                            // take off yet.
                            if (ptLast.X != -1)
                            {
                                if (this.drawMode)
                                {
                                    if (drawType == (int)Shapes.Shapes2D.Line || drawType == (int)Shapes.Shapes2D.Arrow)
                                    {
                                        DrawReversibleLine(ptOriginal, ptLast);
                                    }
                                    else if (drawType == (int)Shapes.Shapes2D.Rectangle || drawType == (int)Shapes.Shapes2D.Ellipse)
                                    {
                                        DrawReversibleRectangle(ptOriginal, ptLast);
                                    }
                                }
                                else if (this.frameScaleSelection || this.rectangleSelection)
                                {
                                    DrawReversibleRectangle(ptOriginal, ptLast);
                                }
                            }
                            ptLast = ptCurrent;
                            if (this.drawMode)
                            {
                                if (drawType == (int)Shapes.Shapes2D.Line || drawType == (int)Shapes.Shapes2D.Arrow)
                                {
                                    DrawReversibleLine(ptOriginal, ptCurrent);
                                }
                                else if (drawType == (int)Shapes.Shapes2D.Rectangle || drawType == (int)Shapes.Shapes2D.Ellipse)
                                {
                                    DrawReversibleRectangle(ptOriginal, ptCurrent);
                                }
                            }
                            else if (frameScaleSelection || rectangleSelection)
                            {
                                DrawReversibleRectangle(ptOriginal, ptCurrent);
                            }
                            // The corners are sorted by X only; MouseUp takes the lower and higher
                            // Y itself.
                            if (ptOriginal.X < ptLast.X)
                            {
                                pntOrig = ptOriginal;
                                pntLst = ptLast;
                            }
                            else
                            {
                                pntOrig = ptLast;
                                pntLst = ptOriginal;
                            }

                        }
                        else
                        {
                            //Panning
                            flexChart.Cursor = curDrag;
                            // Panning lags two moves behind: with press P and moves a, b, c, the
                            // first move and the second skip panning, and the third pans from a to
                            // b. Each later move pans by the step before it.
                            if (ptOriginal.X != -1 && ptLast.X != -1 && !shp.moving)
                            {
                                PanByMouse(ptOriginal, ptLast);
                            }
                            ptOriginal = ptLast;
                            ptLast = ptCurrent;
                        }
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        // A left drag that started with Shift held only shows the drag cursor.
                        if (this.shiftPressed)
                        {
                            flexChart.Cursor = curDrag;
                        }
                    }
                    else if (e.Button == MouseButtons.Middle)
                    {
                        //Panning
                        flexChart.Cursor = curDrag;
                        if (ptOriginal.X != -1 && ptLast.X != -1)
                        {
                            PanByMouse(ptOriginal, ptLast);
                        }
                        ptOriginal = ptLast;
                        ptLast = ptCurrent;
                    }
                    else if (!modifierKeysPressed && this.normalMode)
                    {
                        if (shp.OnOver(e.X, e.Y))
                        {
                            flexChart.Cursor = curOver;
                        }
                        else
                        {
                            if (flexChart.Cursor != Cursors.Default)
                            {
                                flexChart.Cursor = Cursors.Default;
                            }
                        }
                    }                    
                }

                // The click tooltip hides only when the cursor has left its point on both axes, so
                // purely horizontal or vertical moves keep it.
                if (this.normalMode && this.tooltipPosition.X != e.X && this.tooltipPosition.Y != e.Y)
                {
                    chtTooltip.Hide(flexChart);
                    chtTooltip.Active = false;
                    tooltipPosition.X = 0;
                    tooltipPosition.Y = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        public override void ShowLegend(bool show)
        {
            flexChart.Legend.Visible = show;
        }

        private long GetMatrixColumnIndex(int comboIndex)
        {
            // Only mixed data hides Boolean columns from the combo; other types map one to one.
            if (this.matrixData.GetDataType() != DataType.Mixed)
            {
                return comboIndex;
            }
            // For mixed data the combo index counts non-Boolean columns: with column types Float,
            // Boolean, String, combo index 1 maps to matrix column 2. An index beyond them comes
            // back unchanged.
            int count = -1;
            for (int i = 0; i < this.matrixData.GetSize(1); i++)
            {
                if (this.matrixData.GetColumnDataType(i) != DataType.Boolean)
                {
                    count++;
                    if (count == comboIndex)
                    {
                        return i;
                    }
                }
            }
            return comboIndex;
        }
     
        public virtual void ChangePlotColumns()
        {
            // Pending text is committed before the data under it changes.
            this.AddTextShape();
            if (this.matrixData != null && this.matrixData.GetDimensionCount() == 2)
            {
                // Hole is the chart's value for missing data; elements that fail to convert become
                // this value.
                double hole = this.flexChart.ChartGroups[0].ChartData.Hole;
                // The series is rebuilt only when the combo index changed, so repeat calls only
                // refresh labels, grouping and the optimal-column button.
                if (lastSelectedIndex != this.cmbColumnX.SelectedIndex)
                {
                    this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                    ChartDataSeriesCollection scl = this.flexChart.ChartGroups[0].ChartData.SeriesList;
                    ChartDataSeries t1 = scl.AddNewSeries();
                    t1.FillStyle.Color1 = Color.Blue;
                    // PlotFilter 1 with AlwaysShown keeps every bar drawn even when many points
                    // are plotted.
                    t1.PlotFilter = 1;
                    t1.PlotFilterMethod = PlotFilterMethodEnum.AlwaysShown;
                    //set the length of the samples per trace/series
                    long rowcount = this.matrixData.GetSize(0);
                    C1.Win.C1Chart.Axis xAxis = this.flexChart.ChartArea.AxisX;
                    xAxis.ValueLabels.Clear();
                    Object data = null;
                    
                    long[] arrXIndex = new long[rowcount];
                    double[] arrYIndex = new double[rowcount];
                    
                    //set the values for each bar
                    for (long i = 0; i < rowcount; i++)
                    {
                        // Bars sit at X = 1, 2, 3 ... so row i is drawn at i + 1, matching the
                        // value-label positions added in SetXAxisLabel.
                        arrXIndex[i] = i + 1;
                        try
                        {
                            // The combo index is mapped to the matrix column index.
                            data = this.matrixData.GetElement(new long[] { i, GetMatrixColumnIndex(this.cmbColumnX.SelectedIndex) });
                            arrYIndex[i] = Convert.ToDouble(data);
                        }
                        catch
                        {
                            arrYIndex[i] = hole;
                        }
                        if (arrYIndex[i] > yMax)
                        {
                            yMax = arrYIndex[i];
                        }
                        if (arrYIndex[i] < yMin)
                        {
                            yMin = arrYIndex[i];
                        }
                    }
                    t1.X.CopyDataIn(arrXIndex);
                    t1.Y.CopyDataIn(arrYIndex);
                    // The series and the X-axis title are both named after the chosen column.
                    t1.Label = this.cmbColumnX.SelectedItem.ToString();

                    //update the X-axis label to show column header
                    C1.Win.C1Chart.Axis ax = this.flexChart.ChartArea.AxisX;
                    if (this.cmbColumnX.SelectedItem != null)
                    {
                        ax.Text = this.cmbColumnX.SelectedItem.ToString();
                    }                   
                    // The numerical grid is refreshed only while the numerical view is on.
                    if (this.strpNumerical.Checked)
                    {
                        this.SetNumericalGridData();
                    }
                    // Autoscale fits the axes to the new column unless autoscaling is disabled.
                    this.ResetToAutoScale();
                   
                }
                // The plotted index is stored so a repeat call with the same column skips the
                // rebuild.
                lastSelectedIndex = this.cmbColumnX.SelectedIndex;
                SetValueLabels();
                SetXAxisLabel();
                // Sample-group colours are reapplied because rebuilding the series drops the old
                // data.
                this.ApplySampleGrouping();
                this.SetOptimalPCStatus();
            }
        }

        private void cmbColumnChange_SelectedIndexChanged(object sender, System.EventArgs e)
        {            
            // The arrow buttons follow the position: first item disables Back, last disables Next,
            // and a one-item list disables both.
            if (this.cmbColumnX.SelectedIndex == 0)
            {
                strpXback.Enabled = false;
                strpXnext.Enabled = true;
                if (this.cmbColumnX.SelectedIndex == this.cmbColumnX.Items.Count - 1)
                {
                    strpXnext.Enabled = false;
                }
            }
            else if (this.cmbColumnX.SelectedIndex == this.cmbColumnX.Items.Count - 1)
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = false;
            }
            else
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = true;
            }            
            // Every index change replots, whether it came from the list, the arrows, the keyboard
            // or code.
            this.ChangePlotColumns();
        }
        
        void cmbColumnX_DropDownClosed(object sender, System.EventArgs e)
        {
            // Focus goes back to the chart so arrow and zoom keys keep working after a pick.
            this.flexChart.Focus();
        }

        void cmbColumnX_DropDown(object sender, System.EventArgs e)
        {
            // The drop-down, Enter and MouseEnter handlers set cmbFocused and MouseLeave clears
            // it; flexChart_Leave reads it to decide whether to remove the menu and toolbar.
            cmbFocused = true;
        }

        void cmbColumnX_Leave(object sender, EventArgs e)
        {
        }

        void cmbColumnX_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnX_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbColumnX_MouseEnter(object sender, EventArgs e)
        {   
            cmbFocused = true;
        }

        private void XNext_OnClick(object sender, EventArgs e)
        {
            this.XNext();
        }

        private void XBack_OnClick(object sender, EventArgs e)
        {
            this.XPrev();
        }
        

        private void txtToolBar_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Return commits the text as a shape and returns focus to the chart.
            if (e.KeyCode == Keys.Return)
            {
                AddTextShape();
                flexChart.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                if (this.txtTransBox != null)
                {
                    this.flexChart.Controls.Remove(this.txtTransBox);
                    this.txtTransBox = null;
                    flexChart.Focus();
                }
                ResetToolbox();
                this.strpNormal.Checked = true;
                this.Mode_Normal();
                // drawType is reset last so the next press in normal mode does not reopen a text
                // box.
                this.drawType = 0;
            }
        }     

        private void txtToolBar_Leave(object sender, EventArgs e)
        {
        }

        public override string GetXML()
        {
            // The element holds the runtime type name, so derived plots write their own type.
            return "<plot>" + GetType().FullName + "</plot>";
        }

        public override bool ShowViewerDialog(SelectionType viewerSelType)
        {
            // The dialog chooses a matrix and ranges; choosing rows sets VariableType false, which
            // makes the plot transposed.
            SetOverLay(true);
            frmPlotScope sd = new frmPlotScope(app,this);
            if (viewerSelType == SelectionType.Rows)
            {
                sd.VariableType = false;
            }
            else
            {
                sd.VariableType = true;
            }
            // A cancelled dialog still returns true; only a missing matrix or a refused SetMatrix
            // return false.
            if (sd.ShowDialog() == DialogResult.OK)
            {
                if (sd.SelectedMatrix == null)
                {
                    return false;
                }
                string rows = null;
                string cols = null;
                if (sd.SelectedRowRange != null)
                {
                    rows = sd.SelectedRowRange.Range;
                }
                if (sd.SelectedColRange != null)
                {
                    cols = sd.SelectedColRange.Range;
                }

                //set the metadata for this index by row and column for when its actually passed to initialize
                if (rows != null)
                {
                    // Dictionary.Add throws on a key already present, so these entries expect
                    // metadata without "selrow", "selcol", "sellayer" or "transpose".
                    metadata.Add("selrow", rows);
                }

                if (cols != null)
                {
                    metadata.Add("selcol", cols);
                } 

                //detect 3 way for layering selection of row or column
                IMatrix mat = null;
                // Matrices with three or more dimensions are cut to one layer, taken from the row
                // range, then the column range, then the dialog's chosen layer.
                if (sd.SelectedMatrix.GetDimensionCount() >= 3)
                {
                    int sellayer = 0;
                    if (sd.SelectedRowRange != null)
                        sellayer = sd.SelectedRowRange.LayerIndex;
                    else if (sd.SelectedColRange != null)
                        sellayer = sd.SelectedColRange.LayerIndex;
                    else
                        sellayer = sd.SelectedLayer;

                    metadata.Add("sellayer", sellayer.ToString());

                    mat = new MatrixTransWrapper(sd.SelectedMatrix, rows, cols, (long)sellayer);
                }
                else
                {
                    mat = new MatrixTransWrapper(sd.SelectedMatrix, rows, cols, !sd.VariableType);
                }

                // A transposed plot cannot group samples, so the grouping menus are disabled;
                // otherwise grouping is enabled.
                if (sd.VariableType != true)
                {
                    metadata.Add("transpose", "true");
                    transposed = true;
                    if (!SetMatrix(mat))
                    {
                        return false;
                    }
                    //Clear the grouping because it cannot take effect                    
                    if (this.mnuSampleGroup != null)
                    {
                        this.mnuSampleGroup.Enabled = false;
                        this.mnuContSampleGroup.Enabled = false;
                    }  
                }
                else
                {
                    if (!SetMatrix(mat))
                    {
                        return false;
                    }
                    this.EnableSampleGrouping();
                }
            }
            return true;
        }

        public override bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
        {
            if (mat == null)
            {
                return false;
            }
            // The caller's dictionary replaces the current metadata and receives the matrix name
            // under "matrix".
            metadata = metaData;

            //when we set the matrix, make sure to store the filename or internal name as a property in metadata
            if (!this.metadata.ContainsKey("matrix"))
            {
                metadata.Add("matrix", mat.GetInternalName());
            }
            else
            {
                this.metadata["matrix"] = mat.GetInternalName();
            }

            //check for row,col and build transWrapper
            string layer = null;            
            string row = null;
            string col = null;
            if ((this.metadata != null) && (this.metadata.Count > 0))
            {
                if (this.metadata.ContainsKey("sellayer"))
                {
                    layer = this.metadata["sellayer"];
                }
                // A stored layer rebuilds the layer wrapper and returns through the
                // single-argument overload, skipping the transpose check.
                if (!string.IsNullOrEmpty(layer))
                {
                    if (this.metadata.ContainsKey("selrow"))
                    {
                        row = this.metadata["selrow"];
                    }
                    if (this.metadata.ContainsKey("selcol"))
                    {
                        col = this.metadata["selcol"];
                    }
                    mat = new MatrixTransWrapper(mat, row, col, (long)Convert.ToInt32(layer));
                    
                    return this.SetMatrix(mat);
                }
                // transposed is true only when "transpose" is the string "true"; any other value
                // leaves it false.
                transposed = false;
                if (this.metadata.ContainsKey("transpose") && this.metadata["transpose"].ToString() == "true")
                {
                    transposed = true;
                }
                if (this.metadata.ContainsKey("selrow"))
                {
                    row = this.metadata["selrow"];
                }
                if (this.metadata.ContainsKey("selcol"))
                {
                    col = this.metadata["selcol"];
                }
                mat = new MatrixTransWrapper(mat, row, col, transposed);
            }
            // Without metadata entries the matrix goes straight to the single-argument overload
            // unwrapped.
            return this.SetMatrix(mat);
        }

        /// <summary>
        /// Accepts only two-dimensional matrices with at least one row that are not Boolean
        /// (DataType.Integer is the numeric type Double here, so it is not refused). Anything else
        /// clears the plot and returns false.
        /// </summary>
        public override bool SetMatrix(IMatrix matrix)
        {
            // A refused matrix empties the chart and header and shows a blinking status message.
            if (matrix == null || matrix.GetDimensionCount() != 2 ||
                (matrix.GetSize(0) <= 0) ||
                matrix.GetDataType() == DataType.Boolean)
            {
                this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                this.flexChart.Header.Text = String.Empty;
                this.plotProperties.header = string.Empty;
                
                app.SetStatusBarTextBlink("Invalid matrix type.",0);
               
                return false;
            }
            
            // Menus and toolbars are rebuilt on every accepted matrix; the navigation strip is
            // added only once.
            this.CreateMenuAndToolbars();

            if (!this.navigationToolbarCreated)
            {
                AddBarPlotSpecifics();
                this.navigationToolbarCreated = true;
            }
            // The plotted index is reset so the first column is drawn even if the combo lands on
            // the same index as before.
            this.matrixData = matrix;
            lastSelectedIndex = -1;
            this.flexChart.Header.Visible = false;
            this.cmbColumnX.Items.Clear();
            object[] headerArray = null;
            if (this.matrixData.GetHeaderCount(1) > 0)
            {
                headerArray = this.matrixData.GetHeaders(1, 0);
            }
            
            // Combo items are only Float or String matrices' columns, or non-Boolean columns of
            // mixed data; unnamed columns become "C1", "C2" ...
            if (headerArray == null || headerArray.GetLength(0) == 0)
            {
                for (int i = 0; i < this.matrixData.GetSize(1); i++)
                {
                    if (matrixData.GetDataType() == DataType.Float || matrixData.GetDataType() == DataType.String || (matrixData.GetDataType() == DataType.Mixed && matrixData.GetColumnDataType(i) != DataType.Boolean))
                    {
                        this.cmbColumnX.Items.Add("C" + (i + 1).ToString());
                    }
                }
            }
            else
            {
                for (int i = 0; i < headerArray.GetLength(0); i++)
                {
                    if (matrixData.GetDataType() == DataType.Float || matrixData.GetDataType() == DataType.String || (matrixData.GetDataType() == DataType.Mixed && matrixData.GetColumnDataType(i) != DataType.Boolean))
                    {
                        if (headerArray[i] != null)
                        {
                            if (headerArray[i].ToString() != String.Empty)
                            {
                                this.cmbColumnX.Items.Add(headerArray[i].ToString());
                            }
                            else
                            {
                                this.cmbColumnX.Items.Add("C" + (i + 1).ToString());
                            }
                        }
                        else
                        {
                            this.cmbColumnX.Items.Add("C" + (i + 1).ToString());
                        }
                    }
                }
            }
            // After the clear the combo has no selection, so setting index 0 fires
            // SelectedIndexChanged and ChangePlotColumns draws the first column.
            if (this.cmbColumnX.Items.Count > 0)
            {
                this.cmbColumnX.SelectedIndex = 0;
            }                  
            // The header lists used by tooltips are refreshed for the new matrix.
            getRowHeaders();
            this.GetColHeaders();
           
            // A new matrix always starts in normal mode with the tool selection reset.
            ResetToolbox();
            this.strpNormal.Checked = true;
            this.Mode_Normal();
            return true;
        }

        public override void SetNumericalGridData()
        {
            // The grid is created on first use.
            if (this.grid == null)
            {
                this.CreateNumericalGrid();
            }
            if (this.cmbColumnX.Items.Count > 0 && this.grid != null)
            {
                // The grid receives a wrapper that keeps all rows and only the combo's column as a
                // 1-based column string, for example "3" for index 2.
                IMatrix mat = new MatrixTransWrapper(matrixData, (string)null, (this.cmbColumnX.SelectedIndex + 1).ToString());
                ((IMatrixViewer)(object)this.grid).SetMatrix(mat);
            }
        }

        public override List<int>[] GetSelection()
        {
            // In numerical view the selection comes from the grid; otherwise it is the bar
            // selection lists.
            if (this.mnuNumerical.Checked)
            {
                return ((IMatrixViewer)(object)this.grid).GetSelection();
            }
            else
            {
                return selectedPoints;
            }
        }

        public override void SetSelection(List<int>[] list)
        {
            // Only the row list in list[0] is applied; list[1] is ignored.
            this.UnMarkAll();
            if (list[0].Count > 0)
            {
                foreach (int r in list[0])
                {
                    MarkPoint(r);
                } 
            }
        }
      
        public override ELROTIA.Interfaces.IMatrix GetMatrix()
        {
           return this.matrixData;
        }

        public override String GetName()
        {
            return "Bar Plot";
        }

        public override bool SetMatrixRange(MatrixRange range)
        {
            // Ranges without a parent matrix are refused before the base class sees them.
            if (range == null || range.ParentMatrix == null)
            {
                return false;
            }
            base.SetMatrixRange(range);
            matrixRange = range;
        
            IMatrix mat = range.GetAsMatrix(true);
            mat.SetName(range.Name);
            //add this check because get/setmatrix does not check dim==size for transpose decision
            //also no obvious state of the full matrix it came from to know if it was transposed or not 
            if (range.Ranges[1].Count == range.ParentMatrix.GetSize(1))
            {  //if the row range is equal to number of cols in parent range, then friendly to transpose.
                IPlugin p = app.GetPluginManager().GetPluginByName("ELROTIA.Plugins.Transform.Transpose");
                if (p != null)
                {
                    ITransform trans = (ITransform)p;
                    IResult r = trans.ApplyTransform((IMatrix)mat,null);
                    if (r != null)
                    {
                        mat = (IMatrix)r.GetRootNode().Item;
                        // The transposed result is set to Float, one of the types SetMatrix lists
                        // in the combo.
                        mat.SetDataType(DataType.Float);
                    }
                }
            }
            return SetMatrix(mat);
        }

        public override MatrixRange GetMatrixRange()
        {
            return matrixRange;
        }

        public override String GetShortName()
        {
            return "BarPlot";
        }

        public override String GetDescription()
        {
            return "Draws Barplot";
        }

        public override String GetMenuText()
        {
            return "&Bar";
        }

        public bool Initialize(IApplication app)
        {
            this.app = app; 
            if (app != null)
            {
                // The undo buffer holds 10 steps unless the editor configuration gives "UndoSize".
                int size = 10;
                Dictionary<String, String> dic = app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
                if (dic.Count > 0 && dic.ContainsKey("UndoSize"))
                {
                    size = Convert.ToInt32(dic["UndoSize"]);
                }
                this.shp.BuffSize = size;
                Dictionary<String, String> disableGraphics = app.GetConfiguration("antialias");
                if (disableGraphics != null && disableGraphics.Count > 0)
                {
                    // Any "False" value in the antialias configuration turns off antialiased
                    // graphics and text; an empty or missing configuration leaves the chart's
                    // setting unchanged.
                    if (disableGraphics.ContainsValue("False"))
                    {
                        this.flexChart.UseAntiAliasedGraphics = false;
                        this.flexChart.UseAntiAliasedText = false;
                    }
                    else
                    {
                        this.flexChart.UseAntiAliasedGraphics = true;
                        this.flexChart.UseAntiAliasedText = true;
                    }
                }
            }
            return true;
        }

        public override void Refresh()
        {
        }

        public override void Terminate()
        {
            base.Terminate();

            // The chart and combo are disposed and the helpers, header lists and text buffers
            // dropped; handlers that use them must not run after this.
            if (this.flexChart != null)
            {
                flexChart.Dispose();
            }
            this.flexChartHelper = null;
            tooltipStr = null;
            tooltipVisible = false;
            flexShapeHelper = null;
            flexShapeProperties = null;
            arrColHeaders = null;
            arrRowHeaders = null;
            flexOptions = null;
            tooltipText = null;
            rowHeaderList = null;
            if (this.cmbColumnX != null)
            {
                cmbColumnX.Dispose();
            }
        }

        public override string GetVersion()
        {
            return "1.0";
        }

        public override Image GetIcon()
        {
            return FlexPlotResources.bar_plot_16;
        }

        public override bool Activate(Dictionary<String, String> parameter)
        {
            return true;
        }

        #region Viewer Functions

        public override string GetHintText()
        {
            return "Bar Plot";
        }

        public override void SetReadonly(bool readOnly)
        {
            base.SetReadonly(readOnly);
            this.plotProperties.headerVisible = false; //by design plots never show header                      
        }

        public override void GotFocus()
        {
            base.GotFocus();
            this.flexChart.Focus();
            // After the chart takes focus, the grid gets it instead while the numerical view was
            // the focused one.
            if (this.numericalViewFocused)
            {
                this.grid.Select();
            }
        }

        public override void LostFocus()
        {
            base.LostFocus();
        }

        public override Image GetImage(System.Drawing.Imaging.ImageFormat format)
        {
            return this.flexChart.GetImage(format);
        }

        public override void ShowContextMenu(Point location)
        {
            // While full screen, a context-menu request leaves full screen instead of showing the
            // menu.
            if (this.flexChartHelper.FullScreen )
            {
                flexChartHelper.FullScreenMode();
                return;
            }
            base.ShowContextMenu(location);            
            Control[] ctrls = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
            // Copy All is enabled only when the active workspace tab holds more than one control.
            if (ctrls != null && ctrls.Length > 1)
            {
                this.mnuCopyAll.Enabled = true;
                this.mnuContCopyAll.Enabled = true;
            }
            else
            {
                this.mnuCopyAll.Enabled = false;
                this.mnuContCopyAll.Enabled = false;
            }
            if (!this.readOnlyPlot)
            {
                // Create Range is enabled only when bars are selected and the plot was not itself
                // built from a range.
                if (!createRangeDisabled && this.mnuContCreateRange != null)
                {
                    if ((this.selectedPoints[0].Count > 0) && (this.matrixRange == null))
                    {
                        this.mnuContCreateRange.Enabled = true;
                        this.mnuCreateRange.Enabled = true;
                    }
                    else
                    {
                        this.mnuContCreateRange.Enabled = false;
                        this.mnuCreateRange.Enabled = false;
                    }
                }
                this.contextMenu.Show((Control)this, location);
            }
        }      
        #endregion

        #region Selection Grouping

        public override void UnMarkAll()
        {
            base.UnMarkAll();
            // The decrement and increment cancel, so i stays 0; each pass takes the first entry
            // and removes it, which ends the loop once the list is empty.
            for (int i = 0; i < selectedPoints[0].Count; i--, i++)
            {
                int point = selectedPoints[0][i];
                this.UnMarkPoint(point);
                selectedPoints[0].Remove(point);
            }
            InvokePointSelectedEvent();
        }

        public override void ReverseMark()
        {
            // The selection is copied first because UnMarkAll empties it.
            List<int> arrTemp = new List<int>();
            foreach (int r in this.selectedPoints[0])
            {
                arrTemp.Add(r);
            }
            this.UnMarkAll();
            long rowCount = this.matrixData.GetSize(0);
            long colCount = this.matrixData.GetSize(1);
            // Every row not previously selected is marked: with 5 rows and {1, 3} selected, the
            // result is {0, 2, 4}.
            for (int i = 0; i < rowCount; i++)
            {
                if (!arrTemp.Contains(i))
                {
                    this.MarkPoint(i);
                }
            }
            InvokePointSelectedEvent();
        }

        #endregion

        public override void FullScreeenMode()
        {
            base.FullScreeenMode();
            // The chart helper switches full screen after the base class has done its part.
            this.flexChartHelper.FullScreenMode();
        }
        #region Selection mode

        protected override void Selection_OneByOne()
        {
            base.Selection_OneByOne();
            // One-by-one selection shows a hand, rectangle selection a cross, matching
            // flexChart_MouseEnter.
            this.flexChart.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        protected override void Selection_Rectangle()
        {
            base.Selection_Rectangle();
            this.flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
        }       
        
        #endregion

        #region Normal Mode
        protected override void Mode_Normal()
        {
            base.Mode_Normal();
            this.flexChart.Cursor = System.Windows.Forms.Cursors.Default;
            // Pending text is committed when returning to normal mode.
            this.AddTextShape();
        }
        #endregion

        #region Draw Mode

        
        protected override void Mode_Draw()
        {
            base.Mode_Draw();
            // Line, arrow, rectangle and ellipse show a cross and text an I-beam; other draw types
            // keep the cursor as it was.
            switch (drawType)
            {
                case ((int)Shapes.Shapes2D.Line):
                    this.flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    break;
                case ((int)Shapes.Shapes2D.Arrow):
                    this.flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    break;
                case ((int)Shapes.Shapes2D.Rectangle):
                    this.flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    break;
                case ((int)Shapes.Shapes2D.Ellipse):
                    this.flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    break;
                case ((int)Shapes.Shapes2D.Text):
                    this.flexChart.Cursor = System.Windows.Forms.Cursors.IBeam;
                    break;
            }
            // Switching tools commits any text still being typed.
            this.AddTextShape();

        }
        #endregion
        #region Event Handling
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        #endregion
        #region ***************** Standardize into single function for all types ******************
        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> al = base.GetToolBars();
            // The navigation strip goes second when the base supplies at least two toolbars and
            // last otherwise.
            if (strpNavigate != null)
            {
                strpNavigate.Text = "Navigation";
                if (al.Count >= 2)
                {
                    al.Insert(1, strpNavigate);
                }
                else
                {
                    al.Add(this.strpNavigate);
                }
            }
            return al;
        }


        #endregion
        #region Common Interface Functions

        public override MatrixRangeAbstract CreateRange()
        {
            // Without a matrix or selected bars nothing is created; in every case the method
            // returns null.
            if (this.matrixData != null && this.selectedPoints != null && this.selectedPoints[0].Count > 0)
            {
                string rng = RangeParserControl.GetRangeString(selectedPoints[0]);
                // When transposed, bars stand for the source matrix's columns, so the selection
                // becomes a column range; otherwise it is a row range.
                if (this.transposed)
                {
                    MatrixColumnRange range = new MatrixColumnRange();
                    range.Matrix = this.matrixData;
                    range.Name = "ColRange";
                    range.Range = rng;
                    // The range is attached to the matrix and registered with the application
                    // instead of being returned.
                    this.matrixData.AddRange(range);
                    app.AddMatrixRange(range);
                }
                else
                {
                    MatrixRowRange range = new MatrixRowRange();
                    range.Matrix = this.matrixData;
                    range.Name = "RowRange";
                    range.Range = rng;
                    this.matrixData.AddRange(range);
                    app.AddMatrixRange(range);
                }
            }
            return null;
        }

        #region Common Coordinate Functions

        public override Point DataCoordToCoord(PointF dPoint)
        {
            // All four conversions go through the shape helper, the same converter used when
            // moving shapes in MouseUp.
            return this.flexShapeHelper.DataCoordToCoord(dPoint);
        }

        public override Rectangle DataCoordToCoord(RectangleF dRect)
        {
            return this.flexShapeHelper.DataCoordToCoord(dRect);
        }

        public override PointF CoordToDataCoord(Point cPoint)
        {
            return this.flexShapeHelper.CoordToDataCoord(cPoint);
        }

        public override RectangleF CoordToDataCoord(Rectangle cRect)
        {
            return this.flexShapeHelper.CoordToDataCoord(cRect);
        }

        public override void InvalidateChart()
        {
            // The base invalidation runs first, then the chart area layout and corners are reset.
            base.InvalidateChart();
            this.InvalidateFlexChart();
        }

        #endregion

        #region Sample Grouping

        /// <summary>
        /// Called after data assigned to object, creates sample grouping.
        /// </summary>
        public override void ApplySampleGrouping(List<SampleRangeInfo> sampRanges) 
        { 
            try
            {
                if (this.matrixData != null && sampRanges != null && sampRanges.Count > 0)
                {
                    // Ranges are stored so the parameterless overload can reapply them after
                    // ChangePlotColumns rebuilds the series.
                    this.sampGroupRanges = sampRanges;
                    this.sampleGroupMode = true;
                    // Clearing the point styles also drops the selection outlines; each row in a
                    // range then gets a fresh style in the range's mark colour.
                    this.flexChart.ChartGroups[0].ChartData.PointStylesList.Clear();
                    foreach (SampleRangeInfo sr in sampRanges)
                    {
                        // Range strings are read against rows 1 to the row count of the matrix.
                        List<int> pnts = GetRangeListFromString(sr.RowRange.Range, 1, (int)matrixData.GetSize(0));
                        foreach (int i in pnts)
                        {
                            PointStyle pt = flexChart.ChartGroups[0].ChartData.PointStylesList.AddNewPointStyle();
                            pt.FillStyle.Color1 = sr.MarkColor;
                            pt.SeriesIndex = 0;
                            pt.PointIndex = i;
                        }
                    }
                    this.strpSampleGroup.Enabled = true;
                    this.strpSampleGroup.Checked = true;
                }
                else
                {
                    // sampleGroupMode is cleared before UndoSampleGroup, whose ChangePlotColumns
                    // calls the parameterless overload; with the mode off that call returns at
                    // once instead of coming back here.
                    this.sampGroupRanges = null;
                    this.sampleGroupMode = false;
                    this.UndoSampleGroup();
                    this.strpSampleGroup.Checked = false;
                    this.strpSampleGroup.Enabled = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// If for any reason the plot item is drawn but the sample is changed (such as data range or rotate)
        /// clear or refresh the selected point ranges
        /// </summary>
        public override void ApplySampleGrouping()
        {
            // Nothing is reapplied when grouping is off, which ends the chain started from
            // UndoSampleGroup.
            if (!this.sampleGroupMode)
            {
                return;
            }
            ApplySampleGrouping(this.sampGroupRanges);
        }

        public override void UndoSampleGroup()
        {
            base.UndoSampleGroup();
            // The group colours are removed and the column redrawn with the default series style.
            this.flexChart.ChartGroups[0].ChartData.PointStylesList.Clear();
            this.ChangePlotColumns();
        }

        #endregion

        public override void ShowProperties()
        {
            int xMax, yMax;
            SizeF szYaxis;
            // The X title counts as hit within half its width of the plot's horizontal centre;
            // without a fresh click the centre is used, so the options dialog opens when called
            // from a menu.
            if (currentChartRegion == ChartRegionEnum.AxisX)
            {
                xMax = flexChart.ChartArea.PlotArea.Size.Width / 2;                
                yMax = (this.flexChart.ChartArea.Size.Height - flexChart.ChartArea.PlotArea.Size.Height) / 2;                
                yMax /= 2;                
                xMax += this.flexChart.ChartArea.PlotArea.Location.X;                
                szYaxis = MeasureString(flexChart, this.flexChart.ChartArea.AxisX.Text, flexChart.ChartArea.AxisX.Font);
                if (!mousePosChanged)
                {                   
                    xMousePosition = xMax;
                    yMousePosition = flexChart.ChartArea.PlotArea.Location.Y + flexChart.ChartArea.PlotArea.Size.Height;
                }
                if (xMousePosition < xMax + szYaxis.Width / 2 && xMousePosition > xMax - szYaxis.Width / 2)
                {
                    this.GetFlexOptions().ShowDialog();
                }
            }
            else if (currentChartRegion == ChartRegionEnum.AxisY)
            {
                // For the Y title the centre is the plot top plus half the plot height and the
                // click's Y is compared with half the title width, since that title runs
                // vertically.
                xMax = flexChart.ChartArea.PlotArea.Size.Height / 2;
                yMax = (flexChart.ChartArea.Size.Height - flexChart.ChartArea.PlotArea.Size.Height) / 2;
                yMax /= 2;
                xMax += this.flexChart.ChartArea.PlotArea.Location.Y;
                SizeF szXaxis = MeasureString(flexChart, this.flexChart.ChartArea.AxisY.Text, flexChart.ChartArea.AxisY.Font);
                if (yMousePosition < xMax + szXaxis.Width / 2 && yMousePosition > xMax - szXaxis.Width / 2)
                {
                    this.GetFlexOptions().ShowDialog();
                }
            }
            else if (currentChartRegion == ChartRegionEnum.PlotArea || currentChartRegion == ChartRegionEnum.Header || currentChartRegion == ChartRegionEnum.Footer)
            {
                this.GetFlexOptions().ShowDialog();
            }
            // The click position is consumed so the next call without a click uses the title
            // centre.
            this.mousePosChanged = false;
        }

        public override void CopyToClipBoard()
        {
            if (this.strpNumerical.Checked)
            {
                // Copy is looked up by name on the grid's runtime type and skipped when it has
                // none.
                System.Reflection.MethodInfo copyMi = grid.GetType().GetMethod("Copy");
                if (copyMi != null)//copymi works here because it is a member of the viewer class as well as the control
                {
                    copyMi.Invoke(grid, null);
                }
                
            }
            else
            {
                // In chart view the base copy runs first, then the helper puts the chart image on
                // the clipboard.
                base.CopyToClipBoard();
                this.flexChartHelper.CopyImageToClipBoard();

            }            
        }

        public override void CopyAllToClipBoard()
        {
            if(this.strpNumerical.Checked)
            {
                System.Reflection.MethodInfo copyMi = grid.GetType().GetMethod("Copy");
                if (copyMi != null)//copymi works here because it is a member of the viewer class as well as the control
                {
                    copyMi.Invoke(grid, null);
                }
            }
            else
            {
                base.CopyAllToClipBoard();
                // Copy All passes every control in the active workspace tab to the helper.
                Control[] ctrls = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
                this.flexChartHelper.CopyAll(ctrls);
            }
        }

        #region Zoom,Pan and Reset

        public override void Pan(Keys key)
        {
            // Each zoom, pan, save and reset call lets the base class act first and then forwards
            // to the chart helper.
            base.Pan(key);
            this.flexChartHelper.Pan(key);
        }

        public override void ZoomIn()
        {
            base.ZoomIn();
            this.flexChartHelper.ZoomIn();
        }

        public override void ZoomOut()
        {
            base.ZoomOut();
            this.flexChartHelper.ZoomOut();
        }

        public override void Save(string filename, System.Drawing.Imaging.ImageFormat format)
        {
            base.Save(filename, format);
            this.flexChartHelper.Save(filename, format);
        }

        public override void SaveAs()
        {
            base.SaveAs();
            this.flexChartHelper.SaveAs();
        }

        public override void Copy(Graphics g)
        {
            base.Copy(g);
            // The chart's screen rectangle is shifted to the client area of the fourth parent up,
            // so this needs the control nested at least four levels deep.
            Rectangle bounds = this.flexChart.RectangleToScreen(this.flexChart.ClientRectangle);
            Rectangle bounds1 = this.Parent.Parent.Parent.Parent.RectangleToScreen(this.Parent.Parent.Parent.Parent.ClientRectangle);
            bounds.X = bounds.X - bounds1.X;
            bounds.Y = bounds.Y - bounds1.Y;
            g.DrawImage(flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Emf),bounds);
        }

        public override void Draw(Graphics g)
        {
            base.Draw(g);
            // Shapes are drawn after the base drawing so they appear on top.
            shp.Draw(g);
        }

        public override void ResetToAutoScale()
        { 
            // With autoscale disabled the current limits are kept as they are.
            if (autoScaleDisabled)
            { 
                return; 
            }
            this.flexChartHelper.ResetToAutoScale();
            // Custom axis limits are reapplied after the helper's automatic reset, so they
            // override it.
            if(customXMinMax)
            {
                this.flexChart.ChartArea.AxisX.Min = this.axisXMin; 
                this.flexChart.ChartArea.AxisX.Max = this.axisXMax;
            }
            if(customYMinMax)
            {
                this.flexChart.ChartArea.AxisY.Min = this.axisYMin;
                this.flexChart.ChartArea.AxisY.Max = this.axisYMax;
            }
        }

        #endregion
     
        public override void DrawReversibleLine(Point ptFrom, Point ptTo)
        {
            // The three rubber-band and pan calls are forwarded unchanged to the chart helper.
            flexChartHelper.DrawReversibleLine(ptFrom, ptTo);
        }

        public override void DrawReversibleRectangle(Point ptTopLeft, Point ptBottomRight)
        {
            flexChartHelper.DrawReversibleRectangle(ptTopLeft, ptBottomRight);
        }

        public override void PanByMouse(Point ptOrigin, Point ptLast)
        {
            flexChartHelper.PanByMouse(ptOrigin, ptLast);
        }
       
        #endregion
    }  
}
