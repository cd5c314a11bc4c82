/*
 * Hosts a C1Chart control as a matrix line plot: SetMatrix turns each matrix row into one chart
 * series with one point per column, and the type toolbar or ChangePlotType switches the first
 * chart group between line, bar, stacked-bar and symbol display. Mouse and keyboard handlers on
 * the chart drive panning, zooming, rectangle and one-by-one marking, frame zoom and drawing of
 * annotation shapes. They share the drag fields ptOriginal and ptLast, which MouseDown seeds,
 * MouseMove updates and MouseUp consumes. Marked indices live in selectedPoints[0] and mean series
 * (sample) indices or point (variable) indices depending on variableSelection, and DoPaint circles
 * them after drawing shapes and header. Coordinate mapping, zoom, pan, saving and clipboard work
 * go to the FlexChartHelper2D and FlexShapeHelper2D objects built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1Chart;
using BorderStyleEnum = C1.Win.C1Chart.BorderStyleEnum;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Line-plot subclass of ChartBase; fields used here without a declaration, such as
    /// selectedPoints, plotProperties, matrixData, drawMode, drawType and the mode toolbar buttons,
    /// are inherited from that base class.
    /// </summary>
    public class FlexLinePlot : ChartBase
    {
        // Begin of FlexChart specific elements   
        // Define shape type       
        private enum shapes
        {
            Line,
            Rectangle,
            Ellipse,
            Arrow,
            Text
        }
        #region Designer variables
        /// <summary>
        /// Container handed to the ToolTip constructor in InitializeComponent, so disposing it in
        /// Dispose also releases chtTooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public C1Chart flexChart;
        protected ToolTip chtTooltip;
        // End of FlexChart specific elements
        protected double yMin;
        protected double yMax;
        /// <summary>
        /// SetMatrix replaces this with None when the matrix has more than 10000 elements, and with
        /// plotProperties.symbolPattern otherwise.
        /// </summary>
        protected C1.Win.C1Chart.SymbolShapeEnum defaultSymbolShape = C1.Win.C1Chart.SymbolShapeEnum.Box;
        /// <summary>
        /// When true, AddLinePlotSpecifics adds the sample/variable selection combo to the mark
        /// toolbar the first time it runs.
        /// </summary>
        protected bool showSelectionCombo = true;
        private ToolStripComboBox cmbSelectionMode;
        protected ToolStripButton strpTypeLine;
        protected ToolStripButton strpTypeMultiBar;
        protected ToolStripButton strpTypeStackedBar;
        protected ToolStripButton strpTypeSymbol;
        protected System.Drawing.Color[] lineColors;
        protected RangeParserToolBox cmbNavigate;
        /// <summary>
        /// Decides what an entry in selectedPoints[0] means: a point (column) index when true, a
        /// series (row) index when false; marking, drawing markers, range creation and ReverseMark
        /// all branch on it.
        /// </summary>
        private bool variableSelection;
        /// <summary>
        /// Set by flexChart_PreviewKeyDown on every key; at most one of the three is true, with
        /// Shift taking priority over Ctrl and Ctrl over Alt, and all stay false while a shape is
        /// being moved.
        /// </summary>
        private bool shiftPressed;
        private bool ctrlPressed;
        private bool altPressed;
        /// <summary>
        /// True only between a left press on the plot area in normal, non-draw mode and the next
        /// mouse up; MouseMove shows the shape-drag preview only while it is set.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Old and new corners of the outline previewed while a shape is dragged; MouseMove draws
        /// the old pair again before the new pair, then copies new into old, and MouseUp resets the
        /// old pair to the origin after the drop.
        /// </summary>
        private Point startPointOld = new Point();
        private Point endPointOld = new Point();
        private Point startPointNew = new Point();
        private Point endPointNew = new Point();
        /// <summary>
        /// Pixel position of the last qualifying left press; the drag offset used to move a shape
        /// is this position minus the current mouse position.
        /// </summary>
        private int mouseDownX = -1;
        private int mouseDownY = -1;
        public bool tooltipVisible = true;
        /// <summary>
        /// Chart region hit by the last mouse down or click; ShowProperties and GetFlexOptions use
        /// it to decide which properties are shown.
        /// </summary>
        private ChartRegionEnum currentChartRegion;
        private FlexPlotOptions flexOptions;
        /// <summary>
        /// Click position recorded by MouseClick; ShowProperties reads it only while
        /// mousePosChanged is true and clears the flag afterwards, substituting the axis title
        /// centre when no click was recorded.
        /// </summary>
        private int yMousePosition;
        private int xMousePosition;
        private bool mousePosChanged;
        protected bool chartLoaded;
        /// <summary>
        /// Anchor and current point of a mouse drag in chart pixels; an X of -1 in ptLast means no
        /// movement has been seen since the press.
        /// </summary>
        private Point ptOriginal = new Point();
        private Point ptLast = new Point();
        private Point startPoint = new Point(0, 0);
        private Point endPoint = new Point(0, 0);
        /// <summary>
        /// The same two drag points reordered so that pntOrig has the smaller X; frame zoom reads
        /// them on mouse up to set the axis limits.
        /// </summary>
        private Point pntOrig = new Point();
        private Point pntLst = new Point();
        /// <summary>
        /// Axis limits seen at the last AxisChanged call, used only to detect that the visible
        /// range has changed since then.
        /// </summary>
        private double minX;
        private double maxX;
        private double minY;
        private double maxY;
        /// <summary>
        /// Pixel where the last tooltip was opened from a click; MouseMove hides the tooltip once
        /// both the X and Y of the mouse differ from it.
        /// </summary>
        private Point tooltipPosition = new Point();
        protected StringBuilder tooltipStr;
        private Pen drawPen;
        private FlexChartHelper2D flexChartHelper;
        private FlexShapeHelper2D flexShapeHelper;
        private FlexShapeProperties flexShapeProperties;
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: components owns the tooltip, and the base class releases
            // the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexLinePlot));
            flexChart = new C1.Win.C1Chart.C1Chart();
            chtTooltip = new ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)(flexChart)).BeginInit();
            SuspendLayout();
            //
            // flexChart
            //
            flexChart.BackColor = SystemColors.Window;
            flexChart.Style.BackColor = SystemColors.Window;
            flexChart.Dock = DockStyle.Fill;
            flexChart.Location = new Point(0, 0);
            flexChart.Name = "flexChart";
            flexChart.PropBag = resources.GetString("flexChart.PropBag");
            flexChart.Size = new Size(328, 297);
            flexChart.TabIndex = 0;
            flexChart.ToolTip.Enabled = true;
            flexChart.UseDoubleBuffer = false;

            this.flexChart.ShowTooltip += new ShowTooltipEventHandler(this.flexChart_ShowTooltip);
            this.flexChart.MouseEnter += new EventHandler(this.flexChart_MouseEnter);
            this.flexChart.Resize += new EventHandler(this.flexChart_Resize);
            this.flexChart.Load += new EventHandler(this.flexChart_Load);

            // tooltip
            chtTooltip.AutomaticDelay = 0;
            chtTooltip.IsBalloon = true;
            chtTooltip.ShowAlways = true;
            chtTooltip.UseAnimation = false;
            chtTooltip.UseFading = false;
            // 
            // FlexLinePlot
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(flexChart);
            this.Name = "FlexLinePlot";
            this.Size = new System.Drawing.Size(328, 297);
            ((System.ComponentModel.ISupportInitialize)(flexChart)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public FlexLinePlot()
        {
            // Set before InitializeComponent so the chart type is already known while the designer
            // code builds the control.
            ChartType = "line";
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();

            // These helpers need the chart instance, so they can only be created after
            // InitializeComponent has constructed flexChart.
            flexChartHelper = new FlexChartHelper2D(flexChart);
            flexShapeHelper = new FlexShapeHelper2D(flexChart);
            flexShapeProperties = new FlexShapeProperties();
            // Shape collection shared by the mouse handlers, Draw and the undo/redo keys; it holds
            // the annotation shapes drawn over the plot.
            shp = new Shapes(flexChart, flexShapeHelper, flexShapeProperties);
            drawPen = new Pen(Color.Black);

            //allow control scroll
            flexChart.Interaction.Enabled = true;
            // Border and background colours below make the chart blend with list-style controls
            // while keeping a solid border around the plot area.
            flexChart.BorderStyle = BorderStyle.None;

            //show border
            flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Solid;

            //set background color to list background color       
            flexChart.ChartArea.Style.BackColor = SystemColors.Window;
            flexChart.Style.Border.Color = SystemColors.Window;
            flexChart.BackColor = SystemColors.Window;

            // X-axis annotations come from the ValueLabels collection, which SetXAxisLabel fills
            // with column headers or generated names.
            flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            //chart type           
            flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.XYPlot;

            //// Register event handlers
            flexChart.Enter += new EventHandler(this.flexChart_Enter);
            // Input and paint handlers are attached here, outside the designer method; together
            // they implement the selection, drawing, panning and zoom behaviour described on each
            // handler.
            flexChart.Leave += new EventHandler(this.flexChart_Leave);
            flexChart.KeyDown += new KeyEventHandler(this.flexChart_KeyDown);
            flexChart.KeyUp += new KeyEventHandler(this.flexChart_KeyUp);
            flexChart.MouseDown += new MouseEventHandler(this.flexChart_MouseDown);
            flexChart.MouseUp += new MouseEventHandler(this.flexChart_MouseUp);
            flexChart.MouseMove += new MouseEventHandler(this.flexChart_MouseMove);
            flexChart.MouseClick += new MouseEventHandler(this.flexChart_MouseClick);
            flexChart.MouseWheel += new MouseEventHandler(this.flexChart_MouseWheel);
            flexChart.Paint += new System.Windows.Forms.PaintEventHandler(this.flexChart_Paint);
            flexChart.PreviewKeyDown += new PreviewKeyDownEventHandler(this.flexChart_PreviewKeyDown);
            flexChart.Resize += new EventHandler(this.flexChart_Resize);

            //// End of event handlers
            showXAxisLabelOption = 2;
            // Index 0 holds the marked indices; index 1 is only ever cleared alongside it in this
            // class.
            selectedPoints[0] = new List<int>();
            selectedPoints[1] = new List<int>();
            flexChart.ChartArea.AxisX.GridMajor.Visible = false;
            flexChart.ChartArea.AxisX.GridMinor.Visible = false;
            flexChart.ChartArea.AxisY.GridMajor.Visible = false;
            flexChart.ChartArea.AxisY.GridMinor.Visible = false;
            flexChart.ChartArea.AxisX.Thickness = 1;
            flexChart.ChartArea.AxisY.Thickness = 1;
            showYOrigin = false;

            // The header text defaults to the plot's hint text but stays hidden until the
            // properties turn it on.
            plotProperties.header = GetHintText();
            plotProperties.headerVisible = false;
            flexChart.ChartArea.AxisX.Text = " ";
            flexChart.ChartArea.AxisY.Text = " ";
            flexChart.ChartArea.AxisX.Font = new System.Drawing.Font("Arial", 8.0F);
            flexChart.ChartArea.AxisY.Font = new System.Drawing.Font("Arial", 8.0F);
            // Prefix for generated column labels: column index 0 becomes "C1", index 4 becomes
            // "C5".
            xAxisPrefix = "C";
            // The designer code turns double buffering off; it is switched on here once setup is
            // done.
            flexChart.UseDoubleBuffer = true;
            SetHelpLocation("Plots", "0-line.htm");

            // Defaults read later: ChangePlotType restores linePattern on series that symbol mode
            // cleared, and SetMatrix applies the symbol shape, symbol size and line thickness to
            // each new series.
            plotProperties.linePattern = C1.Win.C1Chart.LinePatternEnum.Solid;
            plotProperties.lineThickness = 1;
            plotProperties.symbolPattern = SymbolShapeEnum.Box;
            plotProperties.symbolSize = 2;

            // Lets the chart skip x-axis annotations that would overlap, in addition to the
            // thinning SetXAxisLabel does for rotated labels.
            flexChart.ChartArea.AxisX.NoAnnoOverlap = true;
        }

        #region Event handlers

        #region Keyboard
        /// <summary>
        /// Cleared after the first rotated-label pass of SetXAxisLabel, so the DoEvents call there
        /// happens at most once per instance.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// F7 and F8 switch between numerical and graphical view; any key release restores the
        /// default cursor, undoing the zoom cursor set in PreviewKeyDown.
        /// </summary>
        private void flexChart_KeyUp(object sender, KeyEventArgs e)
        {
            // FN keys
            if (e.KeyData == Keys.F7)
                SwitchToNumericalMode();
            else if (e.KeyData == Keys.F8)
                SwitchToGraphicalMode();
            flexChart.Cursor = Cursors.Default;
        }
        #endregion
        #region Private methods        
        /// <summary>
        /// Any text box still open is committed as a text shape before a new one is created. The
        /// new borderless, transparent, word-wrapping box sits 5 pixels above the click, stretches
        /// to the chart's right edge and is three font lines tall, so a 13-pixel font gives a
        /// 39-pixel box. Its text becomes a shape when AddTextShape runs on Return, on chart leave,
        /// resize, mode change or the next SetMatrix.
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
            txtTransBox.Font = flexChart.ChartArea.AxisX.Font;
            txtTransBox.KeyDown += new KeyEventHandler(txtToolBar_KeyDown);
            txtTransBox.Leave += new EventHandler(txtToolBar_Leave);
            txtTransBox.Text = string.Empty;
            txtTransBox.Location = new Point(x, y - 5);
            txtTransBox.Size = new Size(flexChart.Width - x, 3 * (int)txtTransBox.Font.GetHeight());
            txtTransBox.BackAlpha = 0;
            txtTransBox.Multiline = true;
            txtTransBox.WordWrap = true;
            flexChart.Controls.Add(txtTransBox);
            txtTransBox.Focus();
        }
        /// <summary>
        /// Called by SetMatrix on every load; the null checks make the selection combo and the
        /// chart-type toolbar get built only once. Read-only plots get every selection mode
        /// disabled, editable ones get the first two enabled.
        /// </summary>
        protected virtual void AddLinePlotSpecifics()
        {
            if(readOnlyPlot)
                SetSelectionModes(false, false, false);
            else
                SetSelectionModes(true, true, false);
            // Item 0 means sample marking and item 1 variable marking;
            // cmbSelectionMode_SelectedIndexChanged relies on this order.
            if (showSelectionCombo && cmbSelectionMode == null)
            {
                cmbSelectionMode = new ToolStripComboBox();
                cmbSelectionMode.Name = "cmbSelectionMode";
                cmbSelectionMode.ToolTipText = "Selection Type";
                cmbSelectionMode.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbSelectionMode.Items.Add("Mark Samples");
                cmbSelectionMode.Items.Add("Mark Variables");
                cmbSelectionMode.SelectedIndex = 0;
                cmbSelectionMode.SelectedIndexChanged += new EventHandler(cmbSelectionMode_SelectedIndexChanged);
                strpMark.Items.Insert(0, cmbSelectionMode);
            }
            // The four type buttons are created only together with strpType, so later calls reuse
            // the existing toolbar and buttons unchanged.
            if (strpType == null)
            {
                strpType = new ToolStrip();
                strpType.GripStyle = ToolStripGripStyle.Hidden;
                strpType.Name = "strpType";
                strpType.Text = "Chart Type";
                strpType.GripStyle = ToolStripGripStyle.Visible;

                if (strpTypeLine == null)
                {
                    strpTypeLine = new ToolStripButton(FlexPlotResources.line_plot_24);
                    strpTypeLine.ToolTipText = "Line";
                    strpTypeLine.Name = "strpTypeLine";
                    strpTypeLine.Click += new EventHandler(this.strpTypeLine_OnClick);
                    strpTypeLine.Checked = true;
                    strpTypeLine.Enabled = true;
                    strpType.Items.Add(strpTypeLine);
                }
                if (strpTypeMultiBar == null)
                {
                    strpTypeMultiBar = new ToolStripButton(FlexPlotResources.multi_bar_24);
                    strpTypeMultiBar.ToolTipText = "Bar";
                    strpTypeMultiBar.Name = "strpTypeMultiBar";
                    strpTypeMultiBar.Click += new EventHandler(this.strpTypeMultiBar_OnClick);
                    strpTypeMultiBar.Checked = false;
                    strpTypeMultiBar.Enabled = true;                    
                    strpType.Items.Add(strpTypeMultiBar);
                }
                if (strpTypeStackedBar == null)
                {
                    strpTypeStackedBar = new ToolStripButton(FlexPlotResources.stacked_bar_24);
                    strpTypeStackedBar.ToolTipText = "Stacked Bar";
                    strpTypeStackedBar.Name = "strpTypeStackedBar";
                    strpTypeStackedBar.Click += new EventHandler(this.strpTypeStackedBar_OnClick);
                    strpTypeStackedBar.Checked = false;
                    strpTypeStackedBar.Enabled = true;
                    strpType.Items.Add(strpTypeStackedBar);
                }
                if (strpTypeSymbol == null)
                {
                    strpTypeSymbol = new ToolStripButton(FlexPlotResources.scatter_plot_16);
                    strpTypeSymbol.ToolTipText = "Symbol";
                    strpTypeSymbol.Name = "strpTypeSymbol";
                    strpTypeSymbol.Click += new EventHandler(this.strpTypeSymbol_OnClick);
                    strpTypeSymbol.Checked = false;
                    strpTypeSymbol.Enabled = true;
                    strpType.Items.Add(strpTypeSymbol);
                }
            }
        }
        /// <summary>
        /// Changing the meaning of marked indices would make existing marks point at the wrong
        /// things, so all marks are cleared before the mode is switched.
        /// </summary>
        private void cmbSelectionMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            UnMarkAll();
            if (cmbSelectionMode.SelectedIndex == 0)
                SetVariableSelectionMode(false);
            else
                SetVariableSelectionMode(true);
        }
        /// <summary>
        /// The four type buttons behave like radio buttons: clicking the already-checked one does
        /// nothing, otherwise it becomes the only checked one and the chart is re-typed.
        /// </summary>
        private void strpTypeLine_OnClick(object sender, EventArgs e)
        {
            if (!strpTypeLine.Checked)
            {
                strpTypeLine.Checked = true;
                strpTypeMultiBar.Checked = false;
                strpTypeStackedBar.Checked = false;
                strpTypeSymbol.Checked = false;
                ChangePlotType();
            }
        }

        private void strpTypeMultiBar_OnClick(object sender, EventArgs e)
        {
            if (!strpTypeMultiBar.Checked)
            {
                strpTypeMultiBar.Checked = true;
                strpTypeLine.Checked = false;
                strpTypeStackedBar.Checked = false;
                strpTypeSymbol.Checked = false;
                ChangePlotType();
            }
        }

        private void strpTypeStackedBar_OnClick(object sender, EventArgs e)
        {
            if (!strpTypeStackedBar.Checked)
            {
                strpTypeStackedBar.Checked = true;
                strpTypeLine.Checked = false;
                strpTypeMultiBar.Checked = false;
                strpTypeSymbol.Checked = false;
                ChangePlotType();
            }
        }
        private void strpTypeSymbol_OnClick(object sender, EventArgs e)
        {
            if (!strpTypeSymbol.Checked)
            {
                strpTypeSymbol.Checked = true;
                strpTypeLine.Checked = false;
                strpTypeMultiBar.Checked = false;
                strpTypeStackedBar.Checked = false;
                ChangePlotType();
            }
        }
        /// <summary>
        /// Maps 1 to line, 2 to bar, 3 to stacked bar and 4 to symbol. Any other value leaves all
        /// four buttons unchecked, so ChangePlotType changes no chart settings but still rebuilds
        /// the value labels. The buttons must exist, so AddLinePlotSpecifics has to have run first.
        /// </summary>
        public void ChangePlotType(int type)
        {
            strpTypeLine.Checked = false;
            strpTypeMultiBar.Checked = false;
            strpTypeStackedBar.Checked = false;
            strpTypeSymbol.Checked = false;
            switch (type)
            {
                case 1:
                    strpTypeLine.Checked = true;
                    break;
                case 2:
                    strpTypeMultiBar.Checked = true;                    
                    break;
                case 3:
                    strpTypeStackedBar.Checked = true;
                    break;
                case 4:
                    strpTypeSymbol.Checked = true;
                    break;
            }
            ChangePlotType();
        }
        /// <summary>
        /// The types ChangePlotType(int) takes, by name; Levels draws bars.
        /// </summary>
        public enum PlotDisplayType { Line = 1, Levels, StackedBar, Symbol }
        /// <summary>
        /// The cast works because the enum values 1 to 4 match the cases of ChangePlotType(int).
        /// </summary>
        public void ChangePlotType(PlotDisplayType type)
        {
            ChangePlotType((int)type);
        }
        /// <summary>
        /// The first checked button in the order line, bar, stacked bar, symbol decides the type of
        /// chart group 0; with none checked only the value labels are refreshed.
        /// </summary>
        public virtual void ChangePlotType()
        {
            if (strpTypeLine != null && strpTypeLine.Checked)
            {
                flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.XYPlot;
                flexChart.ChartGroups[0].Stacked = false;
                foreach (ChartDataSeries serie in flexChart.ChartGroups[0].ChartData.SeriesList)
                {
                    // Only series whose pattern is None, as left by symbol mode, get the default
                    // pattern back, so a pattern chosen for a single series survives the switch.
                    if (serie.LineStyle.Pattern == LinePatternEnum.None)
                        serie.LineStyle.Pattern = plotProperties.linePattern;
                }
            }
            else if (strpTypeMultiBar != null && strpTypeMultiBar.Checked)
            {
                flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.Bar;
                flexChart.ChartGroups[0].Stacked = false;
                // Both bar variants set the chart's foreground colour to transparent; they differ
                // only in the Stacked flag.
                flexChart.ForeColor = System.Drawing.Color.Transparent;
            }
            else if (strpTypeStackedBar != null && strpTypeStackedBar.Checked)
            {                
                flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.Bar;
                flexChart.ChartGroups[0].Stacked = true;
                flexChart.ForeColor = System.Drawing.Color.Transparent;
            }
            else if (strpTypeSymbol != null && strpTypeSymbol.Checked)
            {
                flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.XYPlot;
                flexChart.ChartGroups[0].Stacked = false;
                foreach (ChartDataSeries serie in flexChart.ChartGroups[0].ChartData.SeriesList)
                {
                    // Symbol mode is an XY plot with the connecting lines hidden, leaving only the
                    // symbols.
                    serie.LineStyle.Pattern = LinePatternEnum.None;
                }
            }
            // Value labels are set up differently for bar and non-bar charts, so they are rebuilt
            // after every type change.
            SetValueLabels();
        }
        /// <summary>
        /// Sets x-axis label
        /// </summary>
        public override void SetXAxisLabel()
        {
            // With no matrix loaded there is nothing to label; repainting is suspended for the
            // rebuild and resumed at the end.
            if (matrixData == null)
                return;
            flexChart.Repaint = false;
            // Option 0 hides the x annotations: no tick marks and an empty label collection.
            if (showXAxisLabelOption == 0)
            {
                flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                flexChart.ChartArea.AxisX.TickMajor = TickMarksEnum.None;
                flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                flexChart.ChartArea.AxisX.ValueLabels.Clear();
            }
            else if (showXAxisLabelOption == 1)
            {
                // Option 1 lets the chart annotate the axis with its own numeric scale and outside
                // tick marks.
                flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Automatic;
                flexChart.ChartArea.AxisX.TickMajor = TickMarksEnum.Outside;
                flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.Outside;
            }
            else if (showXAxisLabelOption == 2 && flexChart.ChartArea.AxisX.AnnotationRotation == 90)
            {
                flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                if (firstTime)
                    System.Windows.Forms.Application.DoEvents();
                Axis axis = flexChart.ChartArea.AxisX;
                ChartGroup chartGroup = flexChart.ChartGroups[0];
                Graphics g = flexChart.CreateGraphics();
                axis.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                int yTemp = -1;
                long colNo = matrixData.GetSize(1);
                long rowNo = matrixData.GetSize(0);
                // Pads the label collection so index i exists for every column; existing labels
                // are kept, so columns outside the visible axis range keep whatever text they had.
                while (axis.ValueLabels.Count < colNo)
                    axis.ValueLabels.Add(axis.ValueLabels.Count, string.Empty);
                for (int i = 0; i < colNo; i++)
                {
                    // Only columns inside the current axis range are relabelled, and only when the
                    // chart can map them to a pixel position.
                    if (i >= axis.Min && i <= axis.Max)
                    {
                        int x2 = 0; int y2 = 0;
                        if (chartGroup.DataCoordToCoord(i, 0, ref x2, ref y2))
                        {
                            // Fallback label is the prefix plus the 1-based column number; a
                            // non-empty trimmed header replaces it, and a header that trims to
                            // empty falls back again.
                            string s = this.xAxisPrefix + (i + 1).ToString();
                            if (matrixData.GetHeaderCount(1) > 0)
                            {
                                object obj1 = matrixData.GetHeader(1, 0, i);
                                if (obj1 != null)
                                {
                                    s = obj1.ToString();
                                    s = s.Trim();
                                    if (s.Length == 0)
                                        s = this.xAxisPrefix + (i + 1).ToString();
                                }
                            }
                            SizeF size = g.MeasureString(s, axis.Font);
                            // Cuts the label by xAxisLabelLayout, with xAxisLabelToChar used as a
                            // length in every case. For "Sample12" with length 3: First gives
                            // "Sam", Last gives "e12", and Range from 2 gives "amp". A label too
                            // short for the cut makes Substring throw, and the empty catch keeps
                            // it whole, so "AB" stays "AB".
                            try
                            {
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
                            catch
                            {
                            }
                            // With the labels rotated, each one spans its text height along the
                            // axis around pixel x2. A label is shown only if it starts after the
                            // end of the last shown one: with height 12, a label at x2=100 spans
                            // 94 to 106; one at x2=104 would start at 98 and is blanked, while one
                            // at x2=115 starts at 109 and is shown.
                            int ytopLabel = x2 - (int)Math.Round((double)(size.Height / 2));
                            if (yTemp < 0 || yTemp < ytopLabel)
                            {
                                axis.ValueLabels[i].Text = s;
                                yTemp = ytopLabel + (int)Math.Round((double)size.Height);
                            }
                            else
                            {
                                axis.ValueLabels[i].Text = string.Empty;
                            }
                        }
                    }
                }
                g.Dispose();
                firstTime = false;
            }
            else
            {
                // Every other case rebuilds one label per column from scratch with the same header
                // fallback and cutting rules, without thinning.
                flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                Axis axis = flexChart.ChartArea.AxisX;
                ChartGroup chartGroup = flexChart.ChartGroups[0];
                axis.ValueLabels.Clear();
                axis.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                long colSize = matrixData.GetSize(1);
                for (int i = 0; i < colSize; i++)
                {
                    string labelStr = this.xAxisPrefix + (i + 1).ToString();
                    if (matrixData.GetHeaderCount(1) > 0)
                    {
                        object obj1 = matrixData.GetHeader(1, 0, i);
                        if (obj1 != null)
                        {
                            labelStr = obj1.ToString();
                            labelStr = labelStr.Trim();
                            if (labelStr.Length == 0)
                                labelStr = xAxisPrefix + (i + 1).ToString();
                        }
                    }
                    try
                    {
                        if (this.xAxisLabelLayout == LabelLayout.First)
                        {
                            labelStr = labelStr.Substring(0, this.xAxisLabelToChar);
                        }
                        else if (this.xAxisLabelLayout == LabelLayout.Last)
                        {
                            labelStr = labelStr.Substring(labelStr.Length - this.xAxisLabelToChar, this.xAxisLabelToChar);
                        }
                        else if (this.xAxisLabelLayout == LabelLayout.Range)
                        {
                            labelStr = labelStr.Substring(this.xAxisLabelFromChar - 1, this.xAxisLabelToChar);
                        }
                    }
                    catch
                    {
                    }
                    axis.ValueLabels.Add(i, labelStr);
                }
            }
            flexChart.Repaint = true;
        }
        public override void ShowLegend(bool show)
        {
            flexChart.Legend.Visible = show;
        }
        /// <summary>
        /// Builds a new options dialog on each call, handing it the region that was clicked and the
        /// shared plot and shape properties; subclasses override it to supply their own chart type.
        /// </summary>
        protected virtual FlexPlotOptions GetFlexOptions()
        {
            plotProperties.chartType = "line";
            flexOptions = new FlexPlotOptions(this.app, this, flexChart, currentChartRegion, plotProperties, flexShapeProperties);
            return flexOptions;
        }
        /// <summary>
        /// Returns true once for each change of any axis limit and stores the new limits, so
        /// DoPaint rebuilds rotated labels only on the first paint after a zoom or pan.
        /// </summary>
        private bool AxisChanged()
        {
            if (minX != flexChart.ChartArea.AxisX.Min || maxX != flexChart.ChartArea.AxisX.Max || minY != flexChart.ChartArea.AxisY.Min || maxY != flexChart.ChartArea.AxisY.Max)
            {
                minX = flexChart.ChartArea.AxisX.Min;
                maxX = flexChart.ChartArea.AxisX.Max;
                minY = flexChart.ChartArea.AxisY.Min;
                maxY = flexChart.ChartArea.AxisY.Max;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Replaces the plot-area clip set by DoPaint with the chart's own rectangle so the header
        /// can draw outside the plot area.
        /// </summary>
        private void DrawHeaderObject(Graphics g)
        {
            Rectangle clipRect = new Rectangle(flexChart.Location, flexChart.Size);
            g.SetClip(clipRect);
            chartHeader.sz = flexChart.Size;
            chartHeader.DrawHeader(g, plotProperties);
        }

        /// <summary>
        /// Drag corners can come in any order, so both are first sorted into top-left and
        /// bottom-right; dragging from (50,40) to (10,80) becomes (10,40) to (50,80). Point is a
        /// struct, so the swaps only touch local copies.
        /// </summary>
        protected virtual void CheckPointsinRectangle(Point pntFrom, Point pntTo)
        {
            // First we arrange x and y values
            if (pntFrom.X > pntTo.X)
            {
                int temp = pntFrom.X;
                pntFrom.X = pntTo.X;
                pntTo.X = temp;
            }
            if (pntFrom.Y > pntTo.Y)
            {
                int temp = pntFrom.Y;
                pntFrom.Y = pntTo.Y;
                pntTo.Y = temp;
            }

            double dPntFromX = 0;
            double dPntFromY = 0;
            double dPntToX = 0;
            double dPntToY = 0;
            flexChart.ChartGroups.Group0.CoordToDataCoord(pntFrom.X, pntFrom.Y, ref dPntFromX, ref dPntFromY);
            flexChart.ChartGroups.Group0.CoordToDataCoord(pntTo.X, pntTo.Y, ref dPntToX, ref dPntToY);
           
            // Pixel Y grows downwards, so the top corner maps to the larger data Y; that is why a
            // point must lie between dPntToY and dPntFromY. Comparisons are strict, so points on
            // the rectangle's edge are not taken. Each hit marks the point index in variable mode
            // or the series index otherwise.
            for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
            {                
                ChartDataSeries series = flexChart.ChartGroups[0].ChartData.SeriesList[i];
                for (int j = 0; j < series.PointData.Length; j++)
                {
                    double xCoord = double.Parse(series.X[j].ToString());
                    double yCoord = double.Parse(series.Y[j].ToString());
                    if (xCoord > dPntFromX && xCoord < dPntToX && yCoord > dPntToY && yCoord < dPntFromY)                                   
                    {
                        if (variableSelection)
                            MarkPoint(j);
                        else
                            MarkPoint(i);
                    }
                }
            }
            // The selection event is raised once after the whole rectangle has been scanned, not
            // per marked point.
            InvokePointSelectedEvent();
        }
        /// <summary>
        /// Needs both an anchor and a moved-to point. Types 1 and 2 keep the drag direction, as
        /// lines and arrows need it, while other types get corners sorted to top-left and
        /// bottom-right. The reversible outline is drawn once more with the final corners before
        /// the shape is added to shp and painted at once, clipped to the plot area. ptLast is then
        /// reset, so a later mouse up without movement draws nothing.
        /// </summary>
        private void DrawShape(int x, int y)
        {
            if (ptLast.X != -1 && ptOriginal.X != -1)
            {
                Point pnt = new Point(x, y);
                ptLast = pnt;
                if (drawType != 1 && drawType != 2)
                {
                    if (ptOriginal.X > ptLast.X)
                    {
                        int temp = ptOriginal.X;
                        ptOriginal.X = ptLast.X;
                        ptLast.X = temp;
                    }
                    if (ptOriginal.Y > ptLast.Y)
                    {
                        int temp = ptOriginal.Y;
                        ptOriginal.Y = ptLast.Y;
                        ptLast.Y = temp;
                    }
                }
                if (drawType == 1 || drawType == 2)
                    DrawReversibleLine(ptOriginal, ptLast);
                else
                    DrawReversibleRectangle(ptOriginal, ptLast);
                ShapeBase shapeBase = flexShapeHelper.AddShape(shp, drawType, ptOriginal, ptLast);
                if (shapeBase != null)
                {
                    Graphics g = flexChart.CreateGraphics();
                    g.ResetClip();
                    Rectangle clipRect = new Rectangle(flexChart.ChartArea.PlotArea.Location, flexChart.ChartArea.PlotArea.Size);
                    g.SetClip(clipRect);
                    if (shapeBase != null)
                    {
                        shapeBase.Draw(g);
                    }
                }
                SetUndoRedoStatus();
            }
            ptLast.X = -1;
            ptLast.Y = -1;
        }
        /// <summary>
        /// Adds text shape
        /// </summary>
        protected void AddTextShape()
        {
            // Turns the pending text box into a text shape at the box's position, using the
            // annotation font and fill colour, and removes the box. An empty box is removed
            // without adding a shape. The box is set to null either way, so repeated calls do
            // nothing.
            if (txtTransBox != null)
            {
                if (txtTransBox.Text.Length != 0)
                {                   
                    SizeF size = MeasureString(flexChart, txtTransBox.Text, plotProperties.fntAnnotation);
                    flexShapeHelper.AddTextShape(shp, txtTransBox.Text, plotProperties.fntAnnotation, flexShapeProperties.textFillColor, txtTransBox.Location, ptLast);
                    flexChart.Controls.Remove(txtTransBox);                    
                    txtTransBox = null;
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
        private bool InsideChartArea(Point stPnt, Point edPnt)
        {
            return flexChartHelper.InsideChartArea(stPnt, edPnt);            
        }

        /// <summary>
        /// Invalidates flexChart
        /// </summary>
        public void InvalidateFlexChart()
        {
            flexChart.ChartArea.ResetLocationDefault();
            flexChart.ChartArea.Style.Border.Rounding.All = 0;
            flexChart.Style.Border.Rounding.All = 0;
        }
        /// <summary>
        /// Only sIndex is used: a marked index is removed by UnMarkPoint, which also raises the
        /// selection event, and an unmarked one is added by MarkPoint.
        /// </summary>
        protected virtual void ToggleMarking(int sIndex, int pIndex)
        {
            if (selectedPoints[0].Contains(sIndex))
            {
                UnMarkPoint(sIndex);
                selectedPoints[0].Remove(sIndex);
            }
            else
            {
                MarkPoint(sIndex);
            }
        }
        /// <summary>
        /// Negative indices are ignored. Marking an index that is already marked removes it only in
        /// one-by-one mode, so a second click deselects while a repeated rectangle leaves it
        /// marked. No selection event is raised here; callers raise it once after their marking.
        /// </summary>
        protected virtual void MarkPoint(int pnt)
        {
            if (!selectedPoints[0].Contains(pnt))
            {
                if (pnt >= 0)
                {
                    selectedPoints[0].Add(pnt);
                    InvalidateChart();
                }
            }
            else
                // if pnt is already in the selected list and if oneByOneSelection is true, then unmark the point
                if (oneByOneSelection)
                    UnMarkPoint(pnt);
            InvalidateChart();
        }
        /// <summary>
        /// Raises the selection event on every call, even when the index was not marked.
        /// </summary>
        protected virtual void UnMarkPoint(int pnt)
        {
            if (selectedPoints[0].Contains(pnt))
                selectedPoints[0].Remove(pnt);
            InvalidateChart();
            InvokePointSelectedEvent();
        }
        /// <summary>
        /// Sets value labels on top of each points
        /// </summary>
        public override void SetValueLabels()
        {
            // Read-only plots keep their labels as they are. Option 0 empties the chart's label
            // collection; option 1 builds per-series data labels that show each series' Y1 value.
            if (readOnlyPlot)
                return;
            if (showPointValueOption == 0)//no point values
            {
                flexChart.ChartLabels.LabelsCollection.Clear();
                return;
            }
            else if (showPointValueOption == 1)//all
            {
                // For bars, Y1 of every point in series i is filled with i+1, so each bar is
                // labelled with its series number, and the chart keeps the labels inside the plot
                // area.
                if (flexChart.ChartGroups[0].ChartType == Chart2DTypeEnum.Bar)
                {
                    for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                    {
                        ChartDataArray arr = flexChart.ChartGroups[0].ChartData.SeriesList[i].PointData;
                        int[] testArr = new int[arr.Length];
                        for (int j = 0; j < arr.Length; j++)
                        {
                            testArr[j] = i + 1;
                        }
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].Y1.CopyDataIn(testArr);
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Visible = true;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Text = "{#Y1VAL}";
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Filter = 1;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Compass = LabelCompassEnum.Radial;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Style.Font = pointValueLabelFont;
                    }
                    flexChart.ChartLabels.AutoArrangement.Options = AutoLabelArrangementOptions.KeepInArea;
                    flexChart.ChartLabels.AutoArrangement.Method = AutoLabelArrangementMethodEnum.Accurate;
                }
                else
                {
                    // For lines and symbols, Y1 gets a single value per series: the selected row
                    // or column number plus one when metadata is set, else i+1. With selRows of
                    // [4,7], series 0 is labelled 5 and series 1 is labelled 8. The label takes
                    // the series' line colour.
                    int[] testArr = new int[1];
                    for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                    {
                        ChartDataArray arr = flexChart.ChartGroups[0].ChartData.SeriesList[i].PointData;
                        if (metadata != null)
                        {
                            if (selRows != null)
                                testArr[0] = selRows[i] + 1;
                            else if (selCols != null)
                                testArr[0] = selCols[i] + 1;
                            else
                                testArr[0] = i + 1;
                        }
                        else
                            testArr[0] = i + 1;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].Y1.CopyDataIn(testArr);
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Visible = true;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Text = "{#Y1VAL}";
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Filter = arr.Length;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Compass = LabelCompassEnum.Radial;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Style.ForeColor = flexChart.ChartGroups[0].ChartData.SeriesList[i].LineStyle.Color;
                        flexChart.ChartGroups[0].ChartData.SeriesList[i].DataLabel.Style.Font = pointValueLabelFont;
                    }
                    flexChart.ChartLabels.AutoArrangement.Options = AutoLabelArrangementOptions.None;
                }
            }
        }
        /// <summary>
        /// Default tooltip includes the sample name; subclasses may override it.
        /// </summary>
        protected virtual void SetTooltip(Point pt)
        {
            SetTooltip(pt, true);
        }
        /// <summary>
        /// Tooltips appear only in the plain browsing state: enabled, not drawing, and not in
        /// one-by-one or rectangle selection. The last out value of CoordToDataIndex is the pixel
        /// distance to the nearest point, and only points within 6 pixels produce text. Fallback
        /// names use the 0-based index, so sample 3 without a header shows "R3". Values use the N5
        /// format, so 2.5 shows as 2.50000. When no point is near, the tooltip is set to an empty
        /// string, and any exception leaves the tooltip unchanged.
        /// </summary>
        protected void SetTooltip(Point pt, bool showName)
        {
            try
            {
                if (tooltipVisible && !drawMode && !oneByOneSelection && !rectangleSelection)
                {
                    int sIndex = 0;
                    int pIndex = 0;
                    int rgIndex = 0;
                    tooltipStr = new StringBuilder();
                    if (flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.YCoord, ref sIndex, ref pIndex, ref rgIndex))
                    {
                        if (rgIndex <= 6)
                        {
                            string sampleName = null;
                            string variableName = null;
                            object obj1 = matrixData.GetHeader(0, 0, sIndex);
                            if (obj1 != null)
                                sampleName = obj1.ToString();
                            object obj2 = matrixData.GetHeader(1, 0, pIndex);
                            if (obj2 != null)
                                variableName = obj2.ToString();
                            if (sampleName == null || sampleName.Length <= 0)
                                sampleName = 'R' + sIndex.ToString();
                            if (variableName == null || variableName.Length <= 0)
                                variableName = 'C' + pIndex.ToString();

                            double value = Convert.ToDouble(flexChart.ChartGroups[0].ChartData.SeriesList[sIndex].Y[pIndex]);
                            string valueStr = value.ToString("N5");

                            if (showName)
                                tooltipStr.AppendFormat(" Number           : {0}\n Name               : {1}\n Value               : {2}\n Sample Name  : {3}", pIndex + 1, variableName, valueStr, sampleName);
                            else
                                tooltipStr.AppendFormat(" Number           : {0}\n Name               : {1}\n Value               : {2} ", pIndex + 1, variableName, valueStr);

                        }
                    }

                    tooltipVisible = true;
                    chtTooltip.IsBalloon = true;
                    chtTooltip.AutomaticDelay = 0;
                    chtTooltip.AutoPopDelay = 10000;
                    chtTooltip.UseFading = false;
                    chtTooltip.InitialDelay = 0;
                    chtTooltip.UseAnimation = false;
                    chtTooltip.Active = true;
                    chtTooltip.SetToolTip(flexChart, tooltipStr.ToString());

                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shows a shape's own tooltip text under the same state rules as SetTooltip; empty text
        /// shows nothing.
        /// </summary>
        protected void ShowAnnotationTooltip(Point pos, string text)
        {
            // if annotation has no text then return
            if (string.IsNullOrEmpty(text))
                return;

                if (tooltipVisible && !drawMode && !oneByOneSelection && !rectangleSelection)
                {                    
                    tooltipVisible = true;
                    chtTooltip.IsBalloon = true;
                    chtTooltip.AutomaticDelay = 0;
                    chtTooltip.AutoPopDelay = 10000;
                    chtTooltip.UseFading = false;
                    chtTooltip.InitialDelay = 0;
                    chtTooltip.UseAnimation = false;
                    chtTooltip.Active = true;
                    chtTooltip.SetToolTip(flexChart, text);                  
                }         
        }

        /// <summary>
        /// Keeps the inherited selectionType in step with the local flag, so base-class code and
        /// this class agree on what marks mean.
        /// </summary>
        public void SetVariableSelectionMode(bool status)
        {
            variableSelection = status;
            if (status)
                selectionType = SelectionType.Variable;
            else
                selectionType = SelectionType.Sample;
        }
        /// <summary>
        /// Only stores the option; it takes effect at the next SetValueLabels, which ChangePlotType
        /// and SetMatrix call.
        /// </summary>
        public override void ShowPointValues(int option)
        {
            showPointValueOption = option;
        }
        /// <summary>
        /// Hides or shows every series of chart group 0; the data and marks are kept.
        /// </summary>
        public void SetAllPointsVisible(bool visible)
        {
            if (!visible)
            {
                for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                {
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].Display = SeriesDisplayEnum.Hidden;
                }
            }
            else
            {
                for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                {
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].Display = SeriesDisplayEnum.Show;
                }
            }
        }
        /// <summary>
        /// The base class keeps the text, and the chart's axis title is updated to match.
        /// </summary>
        public override void SetXAxisText(string text)
        {
            base.SetXAxisText(text);
            flexChart.ChartArea.AxisX.Text = text;
        }
        public override void SetYAxisText(string text)
        {
            base.SetYAxisText(text);
            flexChart.ChartArea.AxisY.Text = text;
        }
        public void ShowXAxis(bool status)
        {
            flexChart.ChartArea.AxisX.Visible = status;
        }
        public void ShowYAxis(bool status)
        {
            flexChart.ChartArea.AxisY.Visible = status;
        }

        /// <summary>
        /// Moves the navigator to the optimal component, clamping to the last entry when the index
        /// is too high: optimalPC 3 with two entries selects index 1. The optimal-component button
        /// is disabled because the plot is already there.
        /// </summary>
        public override void MoveToOptimalPC()
        {
            if (allowNavigation && cmbNavigate != null && optimalPC >= 0)
            {
                // auto adjust optimal component numebr,if less than no of component available (to avoid array out of bounds
                // for df plot in LDA which has a fixed optimal pc of 1
                if (cmbNavigate.Items.Count > optimalPC)
                    cmbNavigate.SelectedIndex = optimalPC;
                else
                    cmbNavigate.SelectedIndex = cmbNavigate.Items.Count - 1;
                if (strpOptPC != null)
                    strpOptPC.Enabled = false;
            }

        }
        /// <summary>
        /// The button is enabled only when an optimal component is known and the navigator is not
        /// already on it.
        /// </summary>
        public void SetOptimalPCStatus()
        {
            if (strpOptPC == null)
                return;
            if (optimalPC >= 0)
            {
                if (cmbNavigate != null && optimalPC == cmbNavigate.SelectedIndex)
                    strpOptPC.Enabled = false;
                else
                    strpOptPC.Enabled = true;
            }
            else
                strpOptPC.Enabled = false;
        }

        /// <summary>
        /// In this class stepping only refreshes the optimal-component button; subclasses with a
        /// navigator override it to move.
        /// </summary>
        public virtual void XNext()
        {
            SetOptimalPCStatus();
        }

        public virtual void XBack()
        {
            SetOptimalPCStatus();
        }

        /// <summary>
        /// With a navigator, the numerical grid shows all rows of the single column the navigator
        /// points at; without one, the base grid content is used.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (grid == null)
                CreateNumericalGrid();
            if (cmbNavigate != null)
            {
                if (cmbNavigate.Items.Count > 0 && grid != null)
                {
                    List<int>[] idx = new List<int>[2];
                    idx[0] = new List<int>();
                    idx[1] = new List<int>();
                    for (int i = 0; i < matrixData.GetSize(0); i++)
                        idx[0].Add(i);
                    idx[1].Add(cmbNavigate.SelectedIndex);
                    MatrixRange range = new MatrixRange(matrixData.GetName(), idx, matrixData);
                    IMatrix newMat = range.GetAsMatrix(true);
                    (grid as IMatrixViewer).SetMatrix(newMat);
                }
            }
            else
                base.SetNumericalGridData();
        }
        protected virtual void DrawLabel(Graphics g)
        {
        }
        #endregion
        #endregion

        #region "Form event handlers"

        /// <summary>
        /// Pending text is committed first; menus and toolbars are removed unless focus moved to
        /// the combo or the numerical view, which still need them.
        /// </summary>
        private void flexChart_Leave(object sender, EventArgs e)
        {
            AddTextShape();
            if (!cmbFocused && !numericalViewFocused)
            {
                RemoveMenu();
                RemoveToolbar();
            }
        }

        /// <summary>
        /// Entering while the numerical grid is being disposed adds no menus, as the plot is going
        /// away.
        /// </summary>
        private void flexChart_Enter(object sender, EventArgs e)
        {
            if (grid != null && grid.Disposing)
                return;
            AddMenu();
            AddToolBar();
        }

        /// <summary>
        /// Fills the pen array of the shared plot properties with 1-pixel black pens and sets the
        /// annotation and bold header fonts once the chart has loaded.
        /// </summary>
        private void flexChart_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < plotProperties.drawPen.Length; i++)
            {
                plotProperties.drawPen[i] = new Pen(Color.Black);
                plotProperties.drawPen[i].Width = 1;
            }

            plotProperties.fntAnnotation = new Font(new FontFamily("Arial"), 10, FontStyle.Regular);
            plotProperties.fntHeader = new Font(flexChart.Header.Style.Font, FontStyle.Bold);

            flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Solid;
            flexChart.ToolTip.Enabled = true;
            
        }

        private void flexChart_Paint(object sender, PaintEventArgs e)
        {
            DoPaint(e.Graphics);          
        }

        /// <summary>
        /// Order matters: shapes are drawn clipped to the plot area, then origin lines and the
        /// header, which widens the clip. Rotated x labels are rebuilt when the axis limits
        /// changed, as they are lost after a zoom or pan, and the selection markers are drawn last,
        /// on top.
        /// </summary>
        protected virtual void DoPaint(Graphics g)
        {
            g.ResetClip();
            Rectangle clipRect = new Rectangle(flexChart.ChartArea.PlotArea.Location, flexChart.ChartArea.PlotArea.Size);
            g.SetClip(clipRect);
            Draw(g);
            flexChartHelper.DrawOriginLines(g, showXOrigin, showYOrigin);
            if (plotProperties.headerVisible)
                DrawHeaderObject(g);
            if (AxisChanged() && flexChart.ChartArea.AxisX.AnnotationRotation == 90)
                SetXAxisLabel(); // This has to be called since it disappears when axis is changed
            
            DrawPointMarker(g);
        }

        /// <summary>
        /// Variable mode circles the marked point index on every series; sample mode circles every
        /// point of each marked series. Circles are 10 pixels wide and centred on the point.
        /// Exceptions, such as a marked series index beyond the series count, are swallowed.
        /// </summary>
        protected virtual void DrawPointMarker(Graphics g)
        {
            if (variableSelection)
            {
                foreach (int p in selectedPoints[0])
                {
                    int x2 = 0; int y2 = 0;
                    for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                    {
                        if (flexChart.ChartGroups[0].DataIndexToCoord(i, p, ref x2, ref y2))
                        {
                            try
                            {
                                Rectangle rec = flexChart.Bounds;
                                if (rec.Contains(x2, y2))
                                    g.DrawEllipse(Pens.Black, x2 - 5, y2 - 5, 10, 10);
                            }
                            catch
                            {
                            }
                        }

                    }

                }
            }
            else
            {
                foreach (int s in selectedPoints[0])
                {
                    int x2 = 0; int y2 = 0;
                    try
                    {
                        int maxPnt = flexChart.ChartGroups[0].ChartData.SeriesList[s].PointData.Length;
                        for (int i = 0; i < maxPnt; i++)
                        {
                            double xCoord = Convert.ToDouble(flexChart.ChartGroups[0].ChartData.SeriesList[s].X[i]);
                            double yCoord = Convert.ToDouble(flexChart.ChartGroups[0].ChartData.SeriesList[s].Y[i]);
                            if (flexChart.ChartGroups[0].DataCoordToCoord(xCoord, yCoord, ref x2, ref y2))
                            {
                                Rectangle rec = flexChart.Bounds;
                                if (rec.Contains(x2, y2))
                                    g.DrawEllipse(Pens.Black, x2 - 5, y2 - 5, 10, 10);
                            }
                        }
                    }
                    catch
                    {
                    }

                }
            }
        }
        /// <summary>
        /// Draws one coloured band per sample group across the plot width; sampleGroups needs
        /// sampNoOfGroup+1 entries, as the last entry is the label at the right edge. In header
        /// mode labels are cut to six characters, and shorter text is kept whole.
        /// </summary>
        protected virtual void DrawColorScale(Graphics g)
        {
            if (matrixData == null)
                return;
            ColorMap cols = new ColorMap();
            Color[] columnsColors = cols.GetColorMatrix(sampNoOfGroup);
            // Integer division: a 500-pixel plot with 3 groups gives 166-pixel bands, and a group
            // count of zero throws.
            int width = flexChart.ChartArea.PlotArea.Size.Width / sampNoOfGroup;
            if (plotProperties.headerVisible)
            {
                for (int i = 0; i < sampNoOfGroup; i++)
                {
                    Rectangle rect = new Rectangle(flexChart.ChartArea.PlotArea.Location.X + i * width, flexChart.ChartArea.PlotArea.Location.Y, flexChart.ChartArea.PlotArea.Location.X + i * width + width, 10);
                    Brush rectBrush = new SolidBrush(columnsColors[i]);
                    g.FillRectangle(rectBrush, rect);
                    // Group labels are centred on each band's left edge, 15 pixels above the plot
                    // in header mode and 5 pixels above otherwise.
                    SizeF txtSize = g.MeasureString(ShortGroupLabel(sampleGroups[i]), System.Drawing.SystemFonts.DefaultFont);
                    g.DrawString(ShortGroupLabel(sampleGroups[i]), System.Drawing.SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + i * width - txtSize.Width / 2, flexChart.ChartArea.PlotArea.Location.Y - 15));
                }
                SizeF txtSize1 = g.MeasureString(ShortGroupLabel(sampleGroups[sampNoOfGroup]), System.Drawing.SystemFonts.DefaultFont);
                g.DrawString(ShortGroupLabel(sampleGroups[sampNoOfGroup]), System.Drawing.SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + sampNoOfGroup * width - txtSize1.Width / 2, flexChart.ChartArea.PlotArea.Location.Y - 15));
            }
            else
            {
                for (int i = 0; i < sampNoOfGroup; i++)
                {
                    Rectangle rect = new Rectangle(flexChart.ChartArea.PlotArea.Location.X + i * width, flexChart.ChartArea.PlotArea.Location.Y + 10, flexChart.ChartArea.PlotArea.Location.X + i * width + width, 10);
                    Brush rectBrush = new SolidBrush(columnsColors[i]);
                    g.FillRectangle(rectBrush, rect);
                    SizeF txtSize = g.MeasureString(sampleGroups[i].ToString(), System.Drawing.SystemFonts.DefaultFont);
                    g.DrawString(sampleGroups[i].ToString(), System.Drawing.SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + i * width - txtSize.Width / 2, flexChart.ChartArea.PlotArea.Location.Y - 5));
                }
                SizeF txtSize1 = g.MeasureString(sampleGroups[sampNoOfGroup].ToString(), System.Drawing.SystemFonts.DefaultFont);
                g.DrawString(sampleGroups[sampNoOfGroup].ToString(), System.Drawing.SystemFonts.DefaultFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + sampNoOfGroup * width - txtSize1.Width / 2, flexChart.ChartArea.PlotArea.Location.Y - 5));
            }
        }
        private static string ShortGroupLabel(object label)
        {
            string s = label.ToString();
            return s.Length > 6 ? s.Substring(0, 6) : s;
        }
        /// <summary>
        /// The text box is placed in pixels, so pending text is committed before a resize moves the
        /// plot under it.
        /// </summary>
        private void flexChart_Resize(object sender, EventArgs e)
        {
            AddTextShape();
            InvalidateChart();
        }
        /// <summary>
        /// The blocks below are independent checks, so more than one can run on a single release;
        /// SetUndoRedoStatus runs at the end for a left release.
        /// </summary>
        private void flexChart_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Types 1 to 4 are dragged shapes; type 0 draws nothing and type 5 text boxes are
                // opened on mouse down instead.
                if (drawMode && drawType != 0 && drawType != 5)
                    DrawShape(e.X, e.Y);
                // Rectangle selection needs a valid anchor and a moved-to point; without them the
                // handler returns before the remaining blocks and the undo/redo update.
                if (rectangleSelection && !drawMode && !frameScaleSelection && !modifierKeysPressed)
                {
                    // You can select only if valid rectangle is drawn
                    if (ptOriginal.X == -1 || ptOriginal.Y == -1 || ptLast.X == -1 || ptLast.Y == -1)
                        return;
                    DrawReversibleRectangle(ptOriginal, ptLast);
                    CheckPointsinRectangle(ptOriginal, ptLast);
                }
                // Shape moves are stored in data coordinates so the shape stays on the data after
                // a zoom or pan. Pressing at (100,50) and releasing at (130,40) moves both corners
                // 30 pixels right and 10 pixels up before conversion.
                if (!modifierKeysPressed && shp.SelectedShape != null && shp.moving)
                {
                    //raw coordinates are fine for moving as long as there is no resizing
                    shp.moving = false;
                    Point pntPreSelCoord = new Point(shp.SelectedShape.X - (mouseDownX - e.X), shp.SelectedShape.Y - (mouseDownY - e.Y));
                    Point pntPostSelCoord = new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 - (mouseDownY - e.Y));

                    // Convert to data coordinates
                    PointF pntPreSelData = flexShapeHelper.CoordToDataCoord(pntPreSelCoord);
                    PointF pntPostSelData = flexShapeHelper.CoordToDataCoord(pntPostSelCoord);
                    shp.SelectedShape._X = pntPreSelData.X;
                    shp.SelectedShape._Y = pntPreSelData.Y;
                    shp.SelectedShape._X1 = pntPostSelData.X;
                    shp.SelectedShape._Y1 = pntPostSelData.Y;
                    startPointOld.X = 0;
                    startPointOld.Y = 0;
                    endPointOld.X = 0;
                    endPointOld.Y = 0;
                    InvalidateChart();
                }
                // Frame zoom: X limits come from the X-ordered pntOrig and pntLst, while Y limits
                // need Min and Max because that pair is not ordered by Y. The plot then returns to
                // normal mode.
                if (!modifierKeysPressed && frameScaleSelection)
                {
                    PointF dataCoord1 = CoordToDataCoord(new Point(pntOrig.X, pntOrig.Y));
                    PointF dataCoord2 = CoordToDataCoord(new Point(pntLst.X, pntLst.Y));
                    flexChart.ChartArea.AxisX.Min = dataCoord1.X;
                    flexChart.ChartArea.AxisY.Min = Math.Min(dataCoord1.Y, dataCoord2.Y);
                    flexChart.ChartArea.AxisX.Max = dataCoord2.X;
                    flexChart.ChartArea.AxisY.Max = Math.Max(dataCoord1.Y, dataCoord2.Y);
                    ResetToolbox();
                    strpNormal.Checked = true;
                    Mode_Normal();                                      
                }
                // One-by-one selection takes the point nearest the release within 5 pixels. Ctrl
                // toggles the series index; otherwise the point index (variable mode) or series
                // index is marked and the selection event is raised.
                if (oneByOneSelection)
                {
                    // x, y is where we got the mouse event
                    int sIndex = 0;
                    int pIndex = 0;
                    int rgIndex = 0;
                    flexChart.ChartGroups.Group0.CoordToDataIndex(e.X, e.Y, CoordinateFocusEnum.YCoord,
                      ref sIndex, ref pIndex, ref rgIndex);
                    if (rgIndex >= 0 && rgIndex <= 5)
                    {
                        if (modifierKeysPressed && ctrlPressed)
                            ToggleMarking(sIndex, pIndex);
                        else
                        {
                            // if variableSelection is true then just mark the variable index
                            if (variableSelection)
                                MarkPoint(pIndex);
                            else
                                MarkPoint(sIndex);
                            InvokePointSelectedEvent();
                        }
                    }
                }
                SetUndoRedoStatus();
            }
        }
        private void flexChart_MouseMove(object sender, MouseEventArgs e)
        {
            int height, width;
            Point point;
            Rectangle rect;
            height = flexChart.ChartArea.PlotArea.Size.Height;
            width = flexChart.ChartArea.PlotArea.Size.Width;
            point = new Point(e.X, e.Y);
            rect = new Rectangle(flexChart.ChartArea.PlotArea.Location.X, flexChart.ChartArea.PlotArea.Location.Y, width, height);
            // Shape-drag preview: the outline at the old position is drawn again before the new
            // one, lines and arrows as lines and every other shape as a rectangle.
            if (!modifierKeysPressed && normalMode && !lassoSelection && !rectangleSelection && !frameScaleSelection && !oneByOneSelection && !drawMode && mouseDown)
            {
                if (shp.SelectedShape != null && shp.moving)
                {
                    //This is for moving shapes        
                    int newX = shp.SelectedShape.X - (mouseDownX - e.X);
                    int newY = shp.SelectedShape.Y - (mouseDownY - e.Y);
                    startPointNew = new Point(newX, newY);
                    endPointNew = new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 - (mouseDownY - e.Y));
                    //delete the old shapes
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
                    startPointOld = startPointNew;
                    endPointOld = endPointNew;
                }
            }
            Point ptt = new Point(e.X, e.Y);
            // Everything below acts only while the mouse is inside the plot area, apart from the
            // tooltip hiding at the end.
            if (rect.Contains(point))
            {
                if (!modifierKeysPressed && e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // Rubber band for drawing, frame zoom and rectangle selection: the outline at
                    // the previous ptLast is drawn again before the new one, unless this is the
                    // first move since the press.
                    if (drawMode || frameScaleSelection || rectangleSelection)
                    {
                        //if previous drawn shape exists then clear it
                        if (ptLast.X != -1)
                        {
                            if (drawMode)
                            {
                                if (drawType == 1 || drawType == 2)
                                    DrawReversibleLine(ptOriginal, ptLast);
                                else if (drawType == 3 || drawType == 4)
                                    DrawReversibleRectangle(ptOriginal, ptLast);
                            }
                            else if (frameScaleSelection || rectangleSelection)
                            {
                                DrawReversibleRectangle(ptOriginal, ptLast);
                            }
                        }
                        ptLast = ptt;
                        if (drawMode)
                        {
                            if (drawType == 1 || drawType == 2)
                                DrawReversibleLine(ptOriginal, ptt);
                            else if (drawType == 3 || drawType == 4)
                                DrawReversibleRectangle(ptOriginal, ptt);
                        }
                        else if (frameScaleSelection || rectangleSelection)
                        {
                            DrawReversibleRectangle(ptOriginal, ptt);
                        }
                        // Keeps the two drag points ordered by X for the frame zoom done on mouse
                        // up.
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
                        // Left drag in any other state pans the plot between the previous two move
                        // points, unless a shape is being moved. The first move after the press
                        // only seeds ptLast, since it is still -1.
                        flexChart.Cursor = curDrag;
                        if (ptOriginal.X != -1 && ptLast.X != -1 && !shp.moving)
                            PanByMouse(ptOriginal, ptLast);
                        ptOriginal = ptLast;
                        ptLast = ptt;
                    }
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (shiftPressed) 
                        flexChart.Cursor = curDrag;
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Middle)
                {
                    flexChart.Cursor = curDrag;
                    if (ptOriginal.X != -1 && ptLast.X != -1)
                        PanByMouse(ptOriginal, ptLast);
                    ptOriginal = ptLast;
                    ptLast = ptt;
                }
                else if (!modifierKeysPressed && normalMode)
                {
                    if (shp.OnOver(e.X, e.Y))
                        flexChart.Cursor = curOver;
                    else if (flexChart.Cursor != System.Windows.Forms.Cursors.Default)
                        flexChart.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
          
            // A move to a new X and a new Y hides a click tooltip in normal mode; a move along
            // only one of the two keeps it open.
            if (normalMode && tooltipPosition.X != e.X && tooltipPosition.Y != e.Y)
            {                
                chtTooltip.Hide(flexChart);
                chtTooltip.Active = false;
                tooltipPosition.X = 0; tooltipPosition.X = 0;
            }
        }
        /// <summary>
        /// Modifier flags are recomputed for every key and stay false while a shape is moving.
        /// Arrows with Shift pan; Left and Right without a modifier step the navigator; Up and Down
        /// with Ctrl or Alt zoom. The plus key on the main keyboard zooms only with Shift, while
        /// the keypad keys always zoom. Z and Y run undo and redo without a modifier, and Ctrl+C
        /// copies.
        /// </summary>
        private void flexChart_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            shiftPressed = false;
            ctrlPressed = false;
            altPressed = false;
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
                    {
                        if (shiftPressed)
                            Pan(e.KeyCode);
                        else if (!ctrlPressed && !altPressed)
                            XBack();
                        break;
                    }
                case Keys.Right:
                    {
                        if (shiftPressed)
                            Pan(e.KeyCode);
                        else if (!ctrlPressed && !altPressed)
                            XNext();
                        break;
                    }
                case Keys.Up:
                    {
                        if (shiftPressed)
                            Pan(e.KeyCode);
                        else if (ctrlPressed || altPressed)
                        {
                            flexChart.Cursor = curZoomIn;
                            ZoomIn();                            
                        }
                        break;
                    }
                case Keys.Down:
                    {
                        if (shiftPressed)
                            Pan(e.KeyCode);
                        else if (ctrlPressed || altPressed)
                        {
                            flexChart.Cursor = curZoomOut;
                            ZoomOut();
                        }
                        break;
                    }
                case Keys.OemMinus:
                    {
                        flexChart.Cursor = curZoomOut;
                        ZoomOut();
                        break;
                    }
                case Keys.Oemplus:
                    {
                        if (shiftPressed)
                        {
                            flexChart.Cursor = curZoomIn;
                            ZoomIn();
                        }
                        break;
                    }
                case Keys.Add:
                    {
                        flexChart.Cursor = curZoomIn;
                        ZoomIn();
                        break;
                    }

                case Keys.Subtract:
                    {
                        flexChart.Cursor = curZoomOut;
                        ZoomOut();
                        break;
                    }
                case Keys.Z:
                    {
                        Undo();
                        break;
                    }
                case Keys.Y:
                    {
                        Redo();
                        break;
                    }
            }
            if (e.Control && e.KeyCode == Keys.C)
                this.CopyToClipBoard();
        }
        /// <summary>
        /// Cursor priority on entering the chart: one-by-one selection, then a moving shape, then
        /// frame zoom, then drawing; otherwise the cursor is left as it is.
        /// </summary>
        private void flexChart_MouseEnter(object sender, EventArgs e)
        {
            if (oneByOneSelection)
                flexChart.Cursor = System.Windows.Forms.Cursors.Hand;
            else
                if (shp.SelectedShape != null && shp.moving)
                    flexChart.Cursor = curDrag;
                else
                    if (frameScaleSelection)
                        flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
                    else
                        if (drawMode)
                            flexChart.Cursor = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Each wheel notch zooms in for a positive delta and out otherwise, and the default cursor
        /// is restored at once.
        /// </summary>
        private void flexChart_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                flexChart.Cursor = curZoomIn;
                ZoomIn();
                flexChart.Cursor = System.Windows.Forms.Cursors.Default;
            }
            else
            {
                flexChart.Cursor = curZoomOut;
                ZoomOut();
                flexChart.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        /// <summary>
        /// PreviewKeyDown runs before KeyDown, so shiftPressed already reflects this key when
        /// Shift+F10 is checked. Escape restores the automatic scale except while text drawing
        /// (type 5) is active, and F11 toggles full screen.
        /// </summary>
        private void flexChart_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        if (drawType != 5)
                            ResetToAutoScale();
                        break;
                    }
                case Keys.F1:
                    {
                        ShowHelp();
                        break;
                    }
                case Keys.Apps:
                    {
                        ShowContextMenu(new Point(flexChart.Width / 2, flexChart.Height / 2));
                        break;
                    }
                case Keys.F10:
                    {
                        if (shiftPressed)
                            ShowContextMenu(new Point(flexChart.Width / 2, flexChart.Height / 2));
                        break;
                    }
                case Keys.F11:
                    {
                        flexChartHelper.FullScreenMode();
                        break;
                    }
            }
        }
        /// <summary>
        /// Any left press ends a shape move first. Modifier keys are sampled at the press, and the
        /// later Move and Up handlers suspend their mode actions while they were held. In normal
        /// mode a press on a shape starts moving it.
        /// </summary>
        private void flexChart_MouseDown(object sender, MouseEventArgs e)
        {
            shp.moving = false;
            currentChartRegion = this.flexChart.ChartRegionFromCoord(e.X, e.Y);
            if (e.Button == System.Windows.Forms.MouseButtons.Left && currentChartRegion == ChartRegionEnum.PlotArea)
            {
                if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0 || (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0 || (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) != 0)
                    modifierKeysPressed = true;
                else
                    modifierKeysPressed = false;
                if (normalMode && !drawMode)
                {
                    mouseDown = true;
                    mouseDownX = e.X;
                    mouseDownY = e.Y;
                    if (shp.Select(mouseDownX, mouseDownY))//x, y is where we got the mouse event
                    {
                        shp.moving = true;
                        this.Cursor = curDrag;
                    }
                }
                // Every left press on the plot area restarts the drag: the anchor is the press
                // point and ptLast is cleared so the first move has nothing to erase.
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                ptLast.X = -1;
                ptLast.Y = -1;
                // Text drawing opens the text box at the press and clears the modifier flag so the
                // following mouse events act normally.
                if (drawMode && drawType == 5)
                {
                    modifierKeysPressed = false;
                    AddTransTextBox(e.X, e.Y);
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                flexChart.Cursor = curDrag;
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                ptLast.X = -1;
                ptLast.Y = -1;
            }
            // Raises this control's own MouseDown as well, so code listening on the plot control
            // sees presses on the chart.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Stores the click position for ShowProperties. Left clicks on an axis, header or footer,
        /// or on the custom header when it is visible, open properties; read-only plots do none of
        /// this.
        /// </summary>
        private void flexChart_MouseClick(object sender, MouseEventArgs e)
        {
            mousePosChanged = true;
            currentChartRegion = flexChart.ChartRegionFromCoord(e.X, e.Y);
            yMousePosition = e.Y;
            xMousePosition = e.X;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (!readOnlyPlot)
                {                    
                    // Call chartproperties for title, axis labels
                    if (currentChartRegion == ChartRegionEnum.AxisX || currentChartRegion == ChartRegionEnum.AxisY || currentChartRegion == ChartRegionEnum.Header || currentChartRegion == ChartRegionEnum.Footer)
                        ShowProperties();
                    else if(plotProperties.headerVisible && chartHeader.HitTest(new Point(e.X, e.Y)))
                    {                        
                        currentChartRegion = ChartRegionEnum.Header;
                        ShowProperties();
                    }

                    int sIndex = 0;
                    int pIndex = 0;
                    int rgIndex = 0;
                    // For bars a non-negative point index means a bar was hit and its tooltip is
                    // shown; otherwise a read-only annotation under the mouse shows its own text,
                    // and anything else hides the tooltip.
                    if (flexChart.ChartGroups[0].ChartType == Chart2DTypeEnum.Bar)
                    {
                        flexChart.ChartGroups.Group0.CoordToPointIndex(e.X, e.Y, PlotElementEnum.Points, sIndex,
                        ref rgIndex, ref pIndex);
                        if (pIndex >= 0)
                        {
                            tooltipPosition = new Point(e.X, e.Y);
                            SetTooltip(tooltipPosition);
                        }
                        else
                        {
                            ShapeBase sBase = shp.GetObjectFromPoint(e.X, e.Y);
                            if (sBase != null && sBase.readOnly)
                            {
                                tooltipPosition = new Point(e.X, e.Y);
                                ShowAnnotationTooltip(tooltipPosition, sBase.toolTipText);
                            }
                            else
                            {
                                chtTooltip.Hide(flexChart);
                                chtTooltip.Active = false;
                            }
                        }
                    }
                    else
                    {
                        // For lines, the last out value of CoordToSeriesIndex is the distance to
                        // the nearest line; only distances of 0 to 5 pixels show the data tooltip,
                        // then annotations are tried, else the tooltip is hidden.
                        flexChart.ChartGroups.Group0.CoordToSeriesIndex(e.X, e.Y,
                      PlotElementEnum.Lines, ref sIndex, ref pIndex);
                        ShapeBase sBase = shp.GetObjectFromPoint(e.X, e.Y);                        
                        if (pIndex >= 0 && pIndex <= 5)
                        {
                            tooltipPosition = new Point(e.X, e.Y);
                            SetTooltip(tooltipPosition);
                        }
                        else 
                        if (sBase != null && sBase.readOnly)
                        {
                            tooltipPosition = new Point(e.X, e.Y);
                            ShowAnnotationTooltip(tooltipPosition, sBase.toolTipText);
                        }
                        else
                        {
                            chtTooltip.Hide(flexChart);
                            chtTooltip.Active = false;
                        }
                    }                                     
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {               
                ShowContextMenu(e.Location);
            }
        }

        /// <summary>
        /// Handles the chart's built-in series tooltip. The header index is the point index, except
        /// that point 0 uses the series index. The text is the 1-based point number and the header,
        /// so point index 2 shows "3 : " and the name. A missing header falls back to "C" and the
        /// 0-based point index, as does any exception.
        /// </summary>
        protected virtual void flexChart_ShowTooltip(object sender, ShowTooltipEventArgs e)
        {
            int sIndex = 0;
            if (tooltipVisible && sender is ChartDataSeries)
            {
                Point pnt = Control.MousePosition;
                pnt = this.flexChart.PointToClient(pnt);
                double x1 = 0.0;
                double y1 = 0.0;
                int sI = 0;
                int pI = 0;
                int rI = 0;
                flexChart.ChartGroups[0].CoordToDataIndex(pnt.X, pnt.Y, CoordinateFocusEnum.YCoord,
                       ref sI, ref pI, ref rI);
                if (pI == 0)
                    sIndex = sI;
                else
                    sIndex = pI;                

                if (flexChart.ChartGroups.Group0.CoordToDataCoord(pnt.X, pnt.Y, ref x1, ref y1))
                {
                    try
                    {
                        string sampleName = null;
                        object obj1 = matrixData.GetHeader(1, 0, sIndex);
                        if (obj1 != null)
                            sampleName = obj1.ToString();
                        if (sampleName == null || sampleName.Length <= 0)
                            sampleName = 'C' + pI.ToString();

                        e.TooltipText = string.Format("{0:#} : {1:#}", pI + 1, sampleName);
                    }
                    catch
                    {
                        e.TooltipText = string.Format("{0:#} : {1:#}", pI + 1, 'C' + pI.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Return commits the text and gives focus back to the chart; Escape discards the box,
        /// returns the plot to normal mode and clears the drawing type.
        /// </summary>
        private void txtToolBar_KeyDown(object sender, KeyEventArgs e)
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
                drawType = 0;
            }
        }
        private void txtToolBar_Leave(object sender, EventArgs e)
        {
        }
        #endregion
        #region Public members

        #region ChartPlot members 
        /// <summary>
        /// -1 tells callers that no matrix column serves as the x axis; the x positions are always
        /// the column indices.
        /// </summary>
        public override int GetXAxisIndex()
        {
            return -1;
        }
        public override void SetXAxisIndex(int index)
        {
        }
        /// <summary>
        /// Read-only plots never show the header, whatever the base class leaves set.
        /// </summary>
        public override void SetReadonly(bool readOnly)
        {
            base.SetReadonly(readOnly);
            plotProperties.headerVisible = false;
        }        
        /// <summary>
        /// The base class keeps the limits, and they are applied to the chart axis.
        /// </summary>
        protected override void SetXAxisMinMax(double min, double max)
        {
            base.SetXAxisMinMax(min, max);
            flexChart.ChartArea.AxisX.Min = min;
            flexChart.ChartArea.AxisX.Max = max;
        }
        protected override void SetYAxisMinMax(double min, double max)
        {
            base.SetYAxisMinMax(min, max);
            flexChart.ChartArea.AxisY.Min = min;
            flexChart.ChartArea.AxisY.Max = max;
        }
        public override Image GetImage(System.Drawing.Imaging.ImageFormat format)
        {           
            return flexChart.GetImage(format);
        }
        /// <summary>
        /// Colours every series blue and then paints each group's rows in its mark colour, so a row
        /// in several groups ends with the colour of the last one. A single group whose range
        /// resolves to an empty list leaves the chart unchanged. Any exception, such as a row index
        /// beyond the series count, stops the recolouring and skips enabling the grouping button.
        /// </summary>
        public override void ApplySampleGrouping(List<SampleRangeInfo> sampRanges)
        {
            try
            {
                if (matrixData != null && sampRanges != null && (sampRanges.Count > 0))
                {
                    this.sampGroupRanges = sampRanges;
                    sampleGroupMode = true;
                    List<int> colList;
                    if (sampRanges.Count == 1)
                    {
                        colList = GetRangeListFromString(sampRanges[0].RowRange.Range, 1, (int)matrixData.GetSize(0));
                        if (colList != null && colList.Count == 0)
                            return;
                    }

                    foreach (ChartDataSeries ser in flexChart.ChartGroups[0].ChartData.SeriesList)
                    {
                        ser.LineStyle.Color = System.Drawing.Color.Blue;
                        ser.SymbolStyle.Color = System.Drawing.Color.Blue;
                    }
                    
                    MatrixTransWrapper mWrapper = matrixData as MatrixTransWrapper;
                    
                    string mWrapperRowStr = string.Empty;

                    // When the data is a row/column wrapper with a row selection, group ranges
                    // refer to rows of the original matrix and are first translated to row
                    // positions within the wrapper.
                    if (mWrapper != null)
                        mWrapperRowStr = RangeParserControl.GetRangeString(mWrapper.rowSelList);
                    
                    List<int> intList;
                    string rngStr;
                    foreach (SampleRangeInfo info in sampRanges)
                    {
                        intList = null;
                        if (mWrapper != null && mWrapperRowStr != string.Empty)
                        {
                            rngStr = RangeParserControl.GetIndexfromRange(info.RowRange.Range, mWrapperRowStr);
                            intList = GetRangeListFromString(rngStr, 1, (int)matrixData.GetSize(0));
                        }
                        else
                            intList = GetRangeListFromString(info.RowRange.Range, 1, (int)matrixData.GetSize(0));
                        foreach (int i in intList)
                        {
                            flexChart.ChartGroups[0].ChartData.SeriesList[i].LineStyle.Color = info.MarkColor;
                            flexChart.ChartGroups[0].ChartData.SeriesList[i].SymbolStyle.Color = info.MarkColor;
                        }
                    }
                   
                    this.strpSampleGroup.Enabled = true;
                    this.strpSampleGroup.Checked = true;
                   
                }
                else
                {
                    sampGroupRanges = null;
                    UndoSampleGroup();
                    this.strpSampleGroup.Enabled = false;
                    this.strpSampleGroup.Checked = false;
                }
            }
            catch
            {
            }
        }
        //This is called when analysis mode is changed from PCA/PLS to regular in Analysis Manager.
        //The sample grouping should display for X/Y scatter and not for PC analysis.
        public override void ApplySampleGrouping()
        {
            if (!sampleGroupMode)
                return;
        }

        /// <summary>
        /// Restores the palette SetMatrix assigns, one colour per series from the colour map, since
        /// the series count equals the row count.
        /// </summary>
        public override void UndoSampleGroup()
        {
            base.UndoSampleGroup();
            if (flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
            {
                ColorMap colMap = new ColorMap();
                Color[] colors = colMap.GetColorMatrix(flexChart.ChartGroups[0].ChartData.SeriesList.Count);
                for (int i = 0; i < flexChart.ChartGroups[0].ChartData.SeriesList.Count; i++)
                {
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].SymbolStyle.Color = colors[i];
                    flexChart.ChartGroups[0].ChartData.SeriesList[i].LineStyle.Color = colors[i];
                }
            }
        }
        public override void InvalidateChart()
        {
            base.InvalidateChart();
            InvalidateFlexChart();
        }
        /// <summary>
        /// Turns the marked indices into a range string and registers it on the matrix and the
        /// application; the new range is not returned, callers get null. Variable marks on
        /// transposed data, or sample marks on untransposed data, give a row range, since those
        /// indices refer to matrix rows; exactly one of the two flags gives a column range.
        /// </summary>
        public override MatrixRangeAbstract CreateRange()
        {
            if (matrixData != null && selectedPoints != null && selectedPoints[0].Count > 0)
            {                
                string rowSet = ELROTIA.Interfaces.RangeParserControl.GetRangeString(selectedPoints[0]);
                if (this.transposed && this.variableSelection)
                {
                    MatrixRowRange rowRange = new MatrixRowRange();
                    rowRange.Name = "Rowset";
                    rowRange.Range = rowSet;
                    rowRange.Matrix = matrixData;
                    matrixData.AddRange(rowRange);
                    app.AddMatrixRange(rowRange);
                }
                else if (this.transposed || this.variableSelection)
                {
                    MatrixColumnRange colRange = new MatrixColumnRange();
                    colRange.Name = "Columnset";
                    colRange.Range = rowSet;
                    colRange.Matrix = matrixData;
                    matrixData.AddRange(colRange);
                    app.AddMatrixRange(colRange);
                }
                else
                {
                    MatrixRowRange rowRange = new MatrixRowRange();
                    rowRange.Name = "Rowset";
                    rowRange.Range = rowSet;
                    rowRange.Matrix = matrixData;
                    matrixData.AddRange(rowRange);
                    app.AddMatrixRange(rowRange);
                }
            }
            return null;
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// In full screen a context-menu request leaves full screen instead. Copy-all is enabled
        /// only when the active tab holds more than one control, and Create Range only when
        /// something is marked and the plot is not already showing a range. Read-only plots never
        /// show the menu.
        /// </summary>
        public override void ShowContextMenu(System.Drawing.Point location)
        {

            //Don't show contect menu when in full screen mode
            if (flexChartHelper.FullScreen)
            {
                flexChartHelper.FullScreenMode();
                return;
            }
            base.ShowContextMenu(location);
            if (mnuCopyAll == null)
                return;
            Control[] openControls = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
            if (openControls != null && openControls.Length > 1)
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
                    if (selectedPoints[0].Count == 0 || matrixRange != null)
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
                    contextMenu.Show(this, location);
                }
            }
        }

        /// <summary>
        /// Focus is passed on to the chart, or to the grid when the numerical view had focus.
        /// </summary>
        public override void GotFocus()
        {
            base.GotFocus();
            flexChart.Focus();            
            if (numericalViewFocused && grid != null)
                grid.Select();
        }

        public override void LostFocus()
        {
            base.LostFocus();
        }
        protected override void Selection_OneByOne()
        {
            base.Selection_OneByOne();
            flexChart.Cursor = System.Windows.Forms.Cursors.Hand;
        }
        protected override void Selection_Rectangle()
        {
            base.Selection_Rectangle();
            flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
        }
        protected override void Selection_Lasso()
        {
            base.Selection_Lasso();
            flexChart.Cursor = System.Windows.Forms.Cursors.Cross;
        }
        /// <summary>
        /// Leaving drawing for normal mode commits any pending text.
        /// </summary>
        protected override void Mode_Normal()
        {
            base.Mode_Normal();
            flexChart.Cursor = System.Windows.Forms.Cursors.Default;
            AddTextShape();
        }
        /// <summary>
        /// Dragged shapes (types 1 to 4) use a cross cursor and text (type 5) an I-beam; other
        /// types keep the current cursor. Pending text is committed in every case.
        /// </summary>
        protected override void Mode_Draw()
        {
            base.Mode_Draw();
            switch (drawType)
            {
                case 1:
                case 2:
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
        /// <summary>
        /// All pixel/data conversions go through the shape helper, so shapes, shape moves and frame
        /// zoom use the same mapping.
        /// </summary>
        public override Point DataCoordToCoord(PointF dPoint)
        {
            return flexShapeHelper.DataCoordToCoord(dPoint);
        }
        public override Rectangle DataCoordToCoord(RectangleF dRect)
        {
            return flexShapeHelper.DataCoordToCoord(dRect);
        }
        public override PointF CoordToDataCoord(Point cPoint)
        {
            return flexShapeHelper.CoordToDataCoord(cPoint);
        }
        public override RectangleF CoordToDataCoord(Rectangle cRect)
        {
            return flexShapeHelper.CoordToDataCoord(cRect);
        }
        /// <summary>
        /// For the x axis the dialog opens only when the click's X lies strictly within the title's
        /// width centred on the plot: a plot at X 40 that is 400 wide has its centre at 240, and a
        /// 60-pixel title accepts 211 to 269. Without a recorded click the centre is used, so the
        /// dialog opens.
        /// </summary>
        public override void ShowProperties()
        {
            if (currentChartRegion == ChartRegionEnum.AxisX)
            {
                //Properties Dialog
                int xCoord = flexChart.ChartArea.PlotArea.Size.Width / 2;
                int yCoord = (flexChart.ChartArea.Size.Height - flexChart.ChartArea.PlotArea.Size.Height) / 2;
                yCoord = yCoord / 2;
                xCoord += flexChart.ChartArea.PlotArea.Location.X;
                SizeF axisXSz = MeasureString(flexChart, flexChart.ChartArea.AxisX.Text, flexChart.ChartArea.AxisX.Font);
                if (!mousePosChanged)
                {
                    xMousePosition = xCoord;
                    yMousePosition = flexChart.ChartArea.PlotArea.Location.Y + flexChart.ChartArea.PlotArea.Size.Height;
                }

                if (xMousePosition < xCoord + axisXSz.Width / 2 && xMousePosition > xCoord - axisXSz.Width / 2)
                {
                    GetFlexOptions().ShowDialog();
                }
            }
            else if (currentChartRegion == ChartRegionEnum.AxisY)
            {
                // The y-axis test is the same on the vertical: the centre is the plot's half
                // height plus its top, and the click's Y must lie within half the title width of
                // it.
                int xCoord = flexChart.ChartArea.PlotArea.Size.Height / 2;
                int yCoord = (flexChart.ChartArea.Size.Height - flexChart.ChartArea.PlotArea.Size.Height) / 2;
                yCoord = yCoord / 2;
                xCoord += flexChart.ChartArea.PlotArea.Location.Y;
                SizeF axisySz = MeasureString(flexChart, flexChart.ChartArea.AxisY.Text, flexChart.ChartArea.AxisY.Font);

                if (!mousePosChanged)
                {
                    xMousePosition = xCoord;
                    yMousePosition = xCoord;
                }

                if (yMousePosition < xCoord + axisySz.Width / 2 && yMousePosition > xCoord - axisySz.Width / 2)
                {
                    GetFlexOptions().ShowDialog();
                }
            }
            else if (currentChartRegion == ChartRegionEnum.PlotArea || currentChartRegion == ChartRegionEnum.Header || currentChartRegion == ChartRegionEnum.Footer)
            {
                GetFlexOptions().ShowDialog();
            }
            mousePosChanged = false;
        }
        /// <summary>
        /// In numerical view a public Copy method on the grid is found by reflection and called if
        /// it exists; otherwise the chart image goes to the clipboard.
        /// </summary>
        public override void CopyToClipBoard()
        {
            if (strpNumerical.Checked)
            {
                MethodInfo copyMethod = grid.GetType().GetMethod("Copy");
                if (copyMethod != null)
                    copyMethod.Invoke(grid, null);
            }
            else
            {
                base.CopyToClipBoard();
                flexChartHelper.CopyImageToClipBoard();
            }
        }

        /// <summary>
        /// Numerical view copies only the grid; graphical view copies every control of the active
        /// workspace tab through the chart helper.
        /// </summary>
        public override void CopyAllToClipBoard()
        {
            if (strpNumerical.Checked)
            {
                MethodInfo copyMethod = grid.GetType().GetMethod("Copy");
                if (copyMethod != null)
                    copyMethod.Invoke(grid, null);
            }
            else
            {
                base.CopyAllToClipBoard();
                Control[] openControls = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
                flexChartHelper.CopyAll(openControls);
            }
        }
        /// <summary>
        /// The base class runs first, then the chart helper changes the chart itself.
        /// </summary>
        public override void Pan(Keys key)
        {
            base.Pan(key);
            flexChartHelper.Pan(key);
        }
        public override void ZoomIn()
        {
            base.ZoomIn();
            flexChartHelper.ZoomIn();
        }
        public override void ZoomOut()
        {
            base.ZoomOut();
            flexChartHelper.ZoomOut();
        }
        public override void Save(string filename, System.Drawing.Imaging.ImageFormat format)
        {
            base.Save(filename, format);
            flexChartHelper.Save(filename, format);
        }
        public override void SaveAs()
        {
            base.SaveAs();
            flexChartHelper.SaveAs();
        }
        /// <summary>
        /// Draws the chart as an EMF image at its offset from the client area of its fourth
        /// ancestor, so the control must be nested at least four parents deep.
        /// </summary>
        public override void Copy(Graphics g)
        {
            base.Copy(g);

            Rectangle targetRectangle = flexChart.RectangleToScreen(flexChart.ClientRectangle);
            Rectangle relativeParent = this.Parent.Parent.Parent.Parent.RectangleToScreen(this.Parent.Parent.Parent.Parent.ClientRectangle);
             targetRectangle.X =  targetRectangle.X - relativeParent.X;
             targetRectangle.Y = targetRectangle.Y - relativeParent.Y;
            g.DrawImage(flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Emf), targetRectangle);
            
        }
        /// <summary>
        /// Shapes are drawn after the base content so they sit on top of it.
        /// </summary>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            shp.Draw(g);
        }
        /// <summary>
        /// Nothing happens while autoscaling is disabled. Otherwise the chart rescales to its data
        /// and any custom axis limits are put back.
        /// </summary>
        public override void ResetToAutoScale()
        {
            if (autoScaleDisabled)
                return;
            flexChartHelper.ResetToAutoScale();
            if (customXMinMax)
            {
                flexChart.ChartArea.AxisX.Min = axisXMin;
                flexChart.ChartArea.AxisX.Max = axisXMax;
            }
            if (customYMinMax)
            {
                flexChart.ChartArea.AxisY.Min = axisYMin;
                flexChart.ChartArea.AxisY.Max = axisYMax;
            }
        }
        public override void DrawReversibleLine(Point ptFrom, Point ptTo)
        {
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
        public override void FullScreeenMode()
        {
            base.FullScreeenMode();
            flexChartHelper.FullScreenMode();
        }
        /// <summary>
        /// Clears both selection lists, repaints and raises the selection event.
        /// </summary>
        public override void UnMarkAll()
        {
            base.UnMarkAll();
            selectedPoints[0].Clear();
            selectedPoints[1].Clear();
            InvalidateChart();
            InvokePointSelectedEvent();
        }
        /// <summary>
        /// Inverts the marks over all indices: 5 rows with {1,3} marked give {0,2,4}. Variable mode
        /// writes the list directly over the column count, sample mode goes through UnMarkAll and
        /// MarkPoint over the row count; the selection event is raised at the end in both cases.
        /// </summary>
        public override void ReverseMark()
        {
            if (variableSelection)
            {
                List<int> points = new List<int>();
                foreach (int i in selectedPoints[0])
                    points.Add(i);
                selectedPoints[0].Clear();
                long cols = matrixData.GetSize(1);//variable count
                for (int i = 0; i < cols; i++)
                {
                    if (!points.Contains(i))
                        selectedPoints[0].Add(i);
                }
            }
            else
            {
                List<int> points = new List<int>();
                foreach (int i in selectedPoints[0])
                    points.Add(i);
                UnMarkAll();
                long rows = matrixData.GetSize(0);//sample count
                long cols = matrixData.GetSize(1);
                for (int i = 0; i < rows; i++)
                {
                    if (!points.Contains(i))
                        MarkPoint(i);
                }
            }
           
            InvalidateChart();
            InvokePointSelectedEvent();        
        }
        /// <summary>
        /// Places the chart-type toolbar second, after the first base toolbar, or appends it when
        /// there is at most one base toolbar.
        /// </summary>
        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> toolBars = base.GetToolBars();
            if (toolBars.Count > 1 && strpType != null)
            {
                if (toolBars[1] != strpType)
                    toolBars.Insert(1, strpType);
            }
            else
                if(strpType != null)
                   toolBars.Add(strpType);
            return toolBars;
        }
        #endregion

        #region IPlugin
        public override string GetShortName()
        {
            return "LinePlot";
        }
        public override string GetDescription()
        {
            return "Draws Line plot";
        }
        public override string GetMenuText()
        {
            return "&Line";
        }
        public override string GetHintText()
        {
            return "Line Plot";
        }
        /// <summary>
        /// Undo depth comes from the editor's "UndoSize" setting, 10 when it is missing; a
        /// non-numeric value makes Convert.ToInt32 throw. Any "False" value in the antialias
        /// configuration turns antialiasing off, any other non-empty configuration turns it on, and
        /// SetMatrix later overrides both for large matrices.
        /// </summary>
        public override bool Initialize(IApplication app)
        {
            this.app = app;
            if (app != null)
            {
                int bSize = 10;
                Dictionary<string, string> appConfig = app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
                if (appConfig != null && appConfig.Count > 0 && appConfig.ContainsKey("UndoSize"))
                    bSize = Convert.ToInt32(appConfig["UndoSize"]);
                shp.BuffSize = bSize;

                Dictionary<string, string> config = app.GetConfiguration("antialias");
                if (config != null && config.Count > 0)
                {
                    if (config.ContainsValue("False"))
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
        /// <summary>
        /// Only asks the chart to repaint; no data is reloaded.
        /// </summary>
        public override void Refresh()
        {
            flexChart.Invalidate();
        }
        /// <summary>
        /// Disposes the chart, the type buttons, the navigator and the pen, and drops the helpers
        /// and shape properties.
        /// </summary>
        public override void Terminate()
        {
            base.Terminate();
            if(flexChart != null)
                flexChart.Dispose();
            if (strpTypeLine != null)
                strpTypeLine.Dispose();
            if (strpTypeMultiBar != null)
                strpTypeMultiBar.Dispose();
            if (strpTypeStackedBar != null)
                strpTypeStackedBar.Dispose();
            if(strpTypeSymbol != null)
                strpTypeSymbol.Dispose();
            lineColors = null;            
            if (cmbNavigate != null)
                cmbNavigate.Dispose();
            flexOptions = null;
            tooltipStr = null;
            if (drawPen != null)
                drawPen.Dispose();
            flexChartHelper = null;
            flexShapeHelper = null;
            flexShapeProperties = null;            
        }
        public override string GetVersion()
        {
            return "1.0";
        }
        public override Image GetIcon()
        {
            return FlexPlotResources.line_plot_16;
        }
        public override bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
        public override string GetXML()
        {
            return "<plot>" + this.GetType().FullName + "</plot>";
        }
        /// <summary>
        /// Replaces all marks with list[0]; list[1] is not applied. The lists are cleared first, so
        /// MarkPoint never finds a duplicate to toggle.
        /// </summary>
        public override void SetSelection(List<int>[] list)
        {
            selectedPoints[0].Clear();
            selectedPoints[1].Clear();
            InvalidateChart();
            if (list != null && list[0] != null)
            {
                foreach (int i in list[0])
                    MarkPoint(i);
            }
        }
        /// <summary>
        /// In numerical view the grid's selection is returned instead of the plot's marks.
        /// </summary>
        public override List<int>[] GetSelection()
        {
            if (mnuNumerical.Checked)
                return (grid as IMatrixViewer).GetSelection();
            return selectedPoints;
        }
        public override void SetSelectionType(SelectionType selType)
        {
            base.SetSelectionType(selType);
            if (selType == SelectionType.Variable)
                SetVariableSelectionMode(true);
            else
                SetVariableSelectionMode(false);
        }
        public override IMatrix GetMatrix()
        {
            return matrixData;
        }
        public override string GetName()
        {
            return "Line Plot";
        }
        /// <summary>
        /// When the range keeps every row of its parent matrix, the extracted matrix is transposed
        /// through the transpose plugin. A 20-row parent with a range of 20 rows and 3 columns
        /// becomes 3 series of 20 points. Without the plugin or a result, the matrix is plotted
        /// untransposed.
        /// </summary>
        public override bool SetMatrixRange(MatrixRange range)
        {
            if (range == null || range.ParentMatrix == null)
                return false;
            base.SetMatrixRange(range);
            matrixRange = range;
            IMatrix m;
            m = range.GetAsMatrix(true);
            m.SetName(range.Name);
            if (range.Ranges[0].Count == range.ParentMatrix.GetSize(0))
            {
                IPlugin p = app.GetPluginManager().GetPluginByName("ELROTIA.Plugins.Transform.Transpose");
                if (p != null)
                {
                    ITransform transp = (ITransform)p;
                    IResult result = transp.ApplyTransform(m, null);
                    if (result != null)
                    {
                        m = (IMatrix)result.GetRootNode().Item;
                        m.SetDataType(DataType.Real);
                    }
                }
            }
            return SetMatrix(m);
        }

        public override MatrixRange GetMatrixRange()
        {
            return matrixRange;
        }
        /// <summary>
        /// The dialog's row and column ranges are stored in metadata so a later SetMatrix with the
        /// metadata can rebuild the same view. Cancelling still returns true; only an OK without a
        /// matrix or a rejected matrix returns false.
        /// </summary>
        public override bool ShowViewerDialog(SelectionType viewerSelType)
        {
            SetOverLay(true);
            frmPlotScope dlg = new frmPlotScope(app, this);
            if (viewerSelType == SelectionType.Variable)
                dlg.VariableType = true;
            else
                dlg.VariableType = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (dlg.SelectedMatrix == null)
                    return false;
                string rowRange = null, colRange = null;
                if (dlg.SelectedRowRange != null) rowRange = dlg.SelectedRowRange.Range;
                if (dlg.SelectedColRange != null) colRange = dlg.SelectedColRange.Range;
                // An existing selrow or selcol entry is replaced with the new range.
                if (rowRange != null) metadata["selrow"] = rowRange;
                if (colRange != null) metadata["selcol"] = colRange;

                IMatrix m = null;
                if (dlg.SelectedMatrix.GetDimensionCount() >= 3)
                {
                    // For matrices with three or more dimensions the layer comes from the row
                    // range, then the column range, then the dialog. Dictionary.Add throws if
                    // "sellayer" is already in the metadata, and the same holds for "transpose"
                    // below.
                    int layer = 0;

                    // Get the layer information from selected print level in column or row range menu
                    if (dlg.SelectedRowRange != null)
                        layer = dlg.SelectedRowRange.LayerIndex;
                    else if (dlg.SelectedColRange != null)
                        layer = dlg.SelectedColRange.LayerIndex;
                    else
                        layer = dlg.SelectedLayer;

                    // If the layer information is other than 0, save that as metadata.
                    // Now each time MatrixViewer is displayed for a range, it will load the
                    // information for selected layer and display it.
                    this.metadata.Add("sellayer", layer.ToString());
                    
                    m = new MatrixTransWrapper(dlg.SelectedMatrix, rowRange, colRange, (long)layer);
                }
                else
                    m = new MatrixTransWrapper(dlg.SelectedMatrix, rowRange, colRange, dlg.VariableType);                
                if (!SetMatrix(m))
                    return false;                
                EnableSampleGrouping();                
                // Variable-type views are stored as transposed and cannot use sample grouping.
                if (dlg.VariableType)
                {
                    this.metadata.Add("transpose", "true");
                    this.transposed = true;
                    mnuSampleGroup.Enabled = false;
                    mnuContSampleGroup.Enabled = false;
                }
            }
            return true;
        }
        /// <summary>
        /// Records the matrix name in the given metadata, which a null argument makes throw. With a
        /// "sellayer" entry the matrix is wrapped to that layer with the stored row and column
        /// ranges and plotted. Otherwise transposed is reset and restored only from a "transpose"
        /// value of "true". Since "matrix" was just added, the metadata is never empty here, so the
        /// two-dimensional path always wraps the matrix.
        /// </summary>
        public override bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
        {
            if (mat == null)                
                return false;
            this.metadata = metaData;
            if (!this.metadata.ContainsKey("matrix"))
                this.metadata.Add("matrix", mat.GetInternalName());
            else
                this.metadata["matrix"] = mat.GetInternalName();
            string layer = null;
            string rowRange = null;
            string colRange = null;
            
            // Check whether selected print level is available in metadata, 
            // if so set then create a matrix with only the selected layer and display
            // that layer info in viewer. Create a matrix if this info and set.
            if (metadata != null && metadata.Count > 0)
            {
                if (metadata.ContainsKey("sellayer"))
                    layer = metadata["sellayer"];

                if (!string.IsNullOrEmpty(layer))
                {
                    if (metadata.ContainsKey("selrow"))
                        rowRange = metadata["selrow"];

                    if (metadata.ContainsKey("selcol"))
                        colRange = metadata["selcol"];

                    mat = new MatrixTransWrapper(
                        mat, rowRange, colRange, (long)Convert.ToInt32(layer));
                    return SetMatrix(mat);
                }
                else
                    transposed = false;
            }
           
            // Following code runs if we are in the 2d case, (do not contain the selected print level property)
            if (metadata != null && metadata.Count > 0)
            {
                if (metadata.ContainsKey("transpose") && metadata["transpose"].ToString() == "true")
                    transposed = true;
                if (metadata.ContainsKey("selrow"))
                    rowRange = metadata["selrow"];
                if (metadata.ContainsKey("selcol"))
                    colRange = metadata["selcol"];
                    mat = new MatrixTransWrapper(mat, rowRange, colRange, transposed);
            }
            return SetMatrix(mat);
        }
        /// <summary>
        /// Only two-dimensional, non-empty, non-text matrices are plotted; anything else empties
        /// the chart and header, shows a status message and returns false. Pending text is
        /// committed and menus and toolbars are built before the matrix is stored.
        /// </summary>
        public override bool SetMatrix(IMatrix matrix)
        {
            if (matrix == null || matrix.GetDimensionCount() != 2 || matrix.GetSize(0) <= 0 || matrix.GetDataType() == DataType.Text || matrix.GetDataType() == DataType.SymbolicText)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                app.SetStatusBarTextBlink("Invalid matrix type.", 0);
                return false;
            }

            customXMinMax = false;
            AddTextShape();
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();
            matrixData = matrix;
            
            if (metadata.ContainsKey("matrix"))
                metadata["matrix"] = matrixData.GetInternalName();
            else
                metadata.Add("matrix", matrixData.GetInternalName());
            flexChart.Header.Visible = false;
            long rows = matrixData.GetSize(0);
            long cols = matrixData.GetSize(1);
            int ncols = 0; // Number of columns, when sample marking is used, ncols = number of rows
            if (selRows != null)
                ncols = selRows.Count;
            if (selCols != null)
                ncols = selCols.Count;
            ColorMap cols1 = new ColorMap();
            object val = null;
            lineColors = cols1.GetColorMatrix((int)rows);
            // Above 10000 elements (200 rows by 60 columns is 12000) symbols, chart tooltips and
            // antialiasing are turned off.
            if (rows * cols > 10000)
            {
                defaultSymbolShape = SymbolShapeEnum.None;
                flexChart.ToolTip.Enabled = false;
                flexChart.UseAntiAliasedGraphics = false;
                flexChart.UseAntiAliasedText = false;
            }
            else
            {
                defaultSymbolShape = plotProperties.symbolPattern;
                flexChart.UseAntiAliasedGraphics = true;
                flexChart.UseAntiAliasedText = true;
            }
            int symbolSize = plotProperties.symbolSize;
            int lineThickness = plotProperties.lineThickness;
            ChartDataSeriesCollection sC = flexChart.ChartGroups[0].ChartData.SeriesList;
            // For virtual matrices the symbol size and line thickness of the existing first series
            // are carried over to the new series.
            if (matrixData is ELROTIA.Interfaces.VirtualMatrix && flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
            {
                symbolSize = flexChart.ChartGroups[0].ChartData.SeriesList[0].SymbolStyle.Size;
                lineThickness = flexChart.ChartGroups[0].ChartData.SeriesList[0].LineStyle.Thickness;
            }
            List<string> headerNames = new List<string>();
            object[] headers = null;
            if (matrixData.GetHeaderCount(0) > 0)
                headers = matrixData.GetHeaders(0, 0);
            // Series labels come from the row headers; null or empty headers, or no headers at
            // all, give "R" and the 1-based row number, so row 0 becomes "R1".
            if (headers == null || headers.GetLength(0) == 0)
            {
                for (int j = 0; j < rows; j++)
                    headerNames.Add('R' + (j + 1).ToString());
            }
            else
            {
                for (int j = 0; j < headers.GetLength(0); j++)
                {
                    if (headers[j] != null)
                    {
                        if (headers[j].ToString() != string.Empty)
                            headerNames.Add(headers[j].ToString());
                        else
                            headerNames.Add('R' + (j + 1).ToString());
                    }
                    else
                        headerNames.Add('R' + (j + 1).ToString());
                }
            }
            flexChart.Repaint = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            for (long i = 0; i < rows; i++)
            {                
                ChartDataSeries serie = sC.AddNewSeries();
                serie.SymbolStyle.Size = symbolSize;
                serie.LineStyle.Thickness = lineThickness;                               
                serie.SymbolStyle.Shape = defaultSymbolShape;
                serie.SymbolStyle.Color = lineColors[i];
                serie.LineStyle.Color = lineColors[i];
                serie.Label = headerNames[(int)i];
                serie.LegendEntry = true;
                serie.PlotFilter = 1;
                serie.PlotFilterMethod = PlotFilterMethodEnum.Index;                
                int[] x = new int[cols];
                float[] y = new float[cols];
                // X is the column index. Elements that fail conversion become NaN, and since every
                // comparison with NaN is false they never change yMin or yMax.
                for (int j = 0; j < cols; j++)
                {
                    x[j] = j;
                    val = matrixData.GetElement(new long[] { i, j });
                    try
                    {
                        y[j] = Convert.ToSingle(val);
                    }
                    catch
                    {
                        y[j] = Single.NaN;
                    }
                    if (y[j] > yMax)
                        yMax = y[j];
                    if (y[j] < yMin)
                        yMin = y[j];
                }
                serie.X.CopyDataIn(x);
                serie.Y.CopyDataIn(y);                
            }
            chartLoaded = false;
            SetValueLabels();
            // A single column would give a zero-width x range, so the axis is fixed to -1 to 1.
            if (cols <= 1)
                SetXAxisMinMax(-1, 1);
            SetXAxisLabel();
            // After loading, the plot returns to normal mode. ChangePlotType re-applies the
            // current type to the new series, which matters for symbol mode's hidden lines.
            // ResetToAutoScale then fits the axes, keeping custom Y limits, since custom X limits
            // were cleared at the start.
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
            ApplySampleGrouping();
            if (strpNumerical.Checked)
                SetNumericalGridData();
            ChangePlotType();
            ResetToAutoScale();
            flexChart.Repaint = true;
            return true;
        }
        #endregion
    }
}
