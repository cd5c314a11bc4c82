/*
 * Plots a matrix as a 3D marker chart whose X, Y and Z columns are chosen in three toolbar combo
 * boxes, and layers annotation shapes, a hover tooltip, sample grouping, zoom, pan and copy on
 * top. SetMatrix checks the matrix, builds the navigation strip on first use, fills the combos and
 * selects columns; each selection change runs ChangePlotColumns, which rebuilds dataSetPoint as
 * series 0 and then re-applies grouping. The mouse handlers share ptOriginal and ptLast as the two
 * ends of a drag, and ptLast set to -1 means no rubber band has been drawn yet. MouseDown must
 * therefore run before MouseMove and MouseUp read them. Shapes live in shp and are redrawn over
 * the chart on every paint.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.C1Chart3D;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{    
    public partial class Flex3dScatterPlot : ChartBase
    {
        #region fields
        // drawType codes (ChartBase): 1 line, 2 arrow, 3 rectangle, 4 ellipse, 5 text
        private const int drawNormal = 0, drawLine = 1, drawCircle = 2, drawRect = 3, drawEllipse = 4, iTransBox = 5;
        /// <summary>
        /// Data coordinates last written into the hover label. MouseMove rebuilds the label text
        /// only when the point under the pointer gives different values.
        /// </summary>
        private float x = 0;
        private float y = 0;
        private float z = 0;
        private int oldrow;
        private int oldcol;
        private int xPixel;
        private int yPixel;
        private bool bMarker = false;
        private List<int>[] SelectedPoints;
        private System.Drawing.Pen penDraw = new System.Drawing.Pen(Color.Red, 2.0f);
        /// <summary>
        /// Column pickers for the three axes. Each selection change replots through
        /// ChangePlotColumns, and the item positions are what the navigation buttons, the
        /// optimal-PC logic and the numeric grid work with.
        /// </summary>
        public ToolStripComboBox cmbColumnX;
        public ToolStripComboBox cmbColumnY;
        public ToolStripComboBox cmbColumnZ;
        public C1.Win.C1Chart3D.C1Chart3D flexChart;
        /// <summary>
        /// Point data set whose series 0 holds one point per matrix row, plus one series per sample
        /// group. ChangePlotColumns replaces it on every replot, and ApplySampleGrouping appends to
        /// it.
        /// </summary>
        private C1.Win.C1Chart3D.Chart3DDataSetPoint dataSetPoint;
        /// <summary>
        /// Corners of the outline last drawn while a picked shape is dragged. MouseMove draws
        /// reversibly over them to erase the old outline before it draws the new one, and MouseUp
        /// resets them to zero.
        /// </summary>
        private System.Drawing.Point startPointOld = new Point();
        private System.Drawing.Point endPointOld = new Point();
        /// <summary>
        /// Drag corners ordered so that pntOrig has the smaller X. Frame scaling in MouseUp reads
        /// these rather than ptOriginal and ptLast.
        /// </summary>
        private System.Drawing.Point pntOrig = new Point();
        private System.Drawing.Point pntLst = new Point();
        /// <summary>
        /// Press point and latest pointer position of the current drag. A ptLast of -1 means no
        /// frame has been drawn for this drag yet, so there is nothing to erase.
        /// </summary>
        private System.Drawing.Point ptOriginal = new Point();
        private System.Drawing.Point ptLast = new Point();
        /// <summary>
        /// Outline corners computed for the current move step. They become startPointOld and
        /// endPointOld once drawn.
        /// </summary>
        private System.Drawing.Point startPointNew = new Point();
        private System.Drawing.Point endPointNew = new Point();
        bool bShift;
        bool bCtrl;
        /// <summary>
        /// Zoom, pan, reversible drawing, copy, save and full screen on the chart control all go
        /// through this helper. Most overrides further down call the base class first and then
        /// forward to it.
        /// </summary>
        FlexChartHelper3D flexChartHelper;
        /// <summary>
        /// Converts between pixel and data coordinates and creates shapes. shp, the coordinate
        /// overrides and MouseUp's shape move all use this one mapping.
        /// </summary>
        private FlexShapeHelper3D flexShapeHelper;
        private FlexShapeProperties flexShapeProperties;
        /// <summary>
        /// Pixel where the left button went down in normal mode. A moved shape is shifted by the
        /// distance from this point to the current pointer.
        /// </summary>
        int mouseDownX = 0;
        int mouseDownY = 0;
        /// <summary>
        /// Set after the first accepted matrix, so the navigation strip and its buttons are built
        /// only once per plot.
        /// </summary>
        bool navigationToolbarCreated;
        System.Drawing.Color[] lineColors;
        /// <summary>
        /// True from a normal-mode left press until MouseUp. The hover label is updated only while
        /// it is false, and shape dragging only while it is true.
        /// </summary>
        bool mouseDown = false;
        /// <summary>
        /// Set by PreviewKeyDown from the modifiers of the latest key. At most one is true: Shift
        /// wins over Ctrl, and Ctrl wins over Alt.
        /// </summary>
        bool shiftPressed = false;
        bool ctrlPressed = false;
        bool altPressed = false;
        /// <summary>
        /// Maps a row index to its sample group colour. A row named in several ranges keeps the
        /// colour of the last range that lists it.
        /// </summary>
        protected Dictionary<int, System.Drawing.Color> sampColors = new Dictionary<int, System.Drawing.Color>();
        /// <summary>
        /// Row names taken from the first row-header set. Null or empty names are replaced by
        /// 1-based numbers. GetRowHeaders rebuilds the list.
        /// </summary>
        protected List<string> rowHeaderList = new List<string>();
        protected List<string> rowHeaderList1 = new List<string>();
        #endregion
        #region constructor
        /// <summary>
        /// Creates the chart and its helpers, then sets the marker chart type, the borders, the
        /// hover label and the three combo boxes. The helpers must exist before shp, because Shapes
        /// receives flexShapeHelper and flexShapeProperties. Label 0 is created here and reserved
        /// for the hover tooltip; sample group labels are added after it, from index 1.
        /// </summary>
        public Flex3dScatterPlot()
        {
            InitializeComponent();
            flexChartHelper = new FlexChartHelper3D(flexChart); 
            flexShapeHelper = new FlexShapeHelper3D(flexChart);
            flexShapeProperties = new FlexShapeProperties();
            shp = new Shapes(this.flexChart, flexShapeHelper, flexShapeProperties);
            
            flexChart.ChartGroups[0].ChartType = Chart3DTypeEnum.Marker;
            flexChart.BorderStyle = System.Windows.Forms.BorderStyle.None;
            flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Single;
            flexChart.Style.Border.BorderStyle = BorderStyleEnum.Single;
            flexChart.Style.Border.Rounding.All = 0;
            flexChart.BackColor = System.Drawing.SystemColors.Window;


            // Label 0 becomes the tooltip that MouseMove fills and repositions. Its text here is
            // only a placeholder until the pointer first reaches a point.
            flexChart.ChartLabels.AddNewLabel();
            flexChart.ChartLabels[0].Text = "Selected\nData Point";
            flexChart.ChartLabels[0].AttachMethod = AttachMethodEnum.Absolute;
            flexChart.ChartLabels[0].Connected = true;
            flexChart.ChartLabels[0].Offset = 25;
            flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.North;
            flexChart.ChartGroups[0].Bar.SetBarColor(-1, -1, System.Drawing.Color.White); 
            flexChart.ChartLabels[0].Visible = true;
            flexChart.ChartLabels[0].Connected = true;
            flexChart.ChartLabels[0].Style.HorizontalAlignment = AlignHorzEnum.Left;
            flexChart.ChartLabels[0].Style.Border.BorderStyle = BorderStyleEnum.Rounded;
            flexChart.ChartLabels[0].Style.BackColor = System.Drawing.SystemColors.Info;

            // Wires the events not connected in InitializeComponent. Enter and Leave add and
            // remove the plot's menu and toolbar.
            flexChart.Enter += new EventHandler(flexChart_Enter);
            flexChart.Leave += new EventHandler(flexChart_Leave);                        
            flexChart.MouseWheel += new MouseEventHandler(flexChart_MouseWheel);
            flexChart.KeyDown += new KeyEventHandler(flexChart_KeyDown);
            flexChart.Load += new EventHandler(flexChart_Load);
            flexChart.Resize += new EventHandler(flexChart_Resize);


            // Each combo is a drop-down list, so only existing column names can be picked. Its
            // mouse, focus and drop-down events keep cmbFocused current, so flexChart_Leave does
            // not remove the toolbar while a combo is in use.
            cmbColumnX = new ToolStripComboBox();
            cmbColumnX.Size = new Size(20, 20);
            cmbColumnX.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbColumnX.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbColumnX.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;            
            cmbColumnX.MouseEnter += new EventHandler(cmbColumnX_MouseEnter);
            cmbColumnX.MouseLeave += new EventHandler(cmbColumnX_MouseLeave);
            cmbColumnX.SelectedIndexChanged += new EventHandler(cmbColumnX_SelectedIndexChanged);
            cmbColumnX.DropDown += new EventHandler(cmbColumnX_DropDown);
            cmbColumnX.DropDownClosed += new EventHandler(cmbColumnX_DropDownClosed);
            cmbColumnX.Enter += new EventHandler(cmbColumnX_Enter);
            cmbColumnX.Leave += new EventHandler(cmbColumnX_Leave);
            
            cmbColumnY = new ToolStripComboBox();
            cmbColumnY.Size = new Size(20, 20);
            cmbColumnY.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbColumnY.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbColumnY.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;            
            cmbColumnY.MouseEnter += new EventHandler(cmbColumnY_MouseEnter);
            cmbColumnY.MouseLeave += new EventHandler(cmbColumnY_MouseLeave);
            cmbColumnY.SelectedIndexChanged += new EventHandler(cmbColumnY_SelectedIndexChanged);
            cmbColumnY.DropDown += new EventHandler(cmbColumnY_DropDown);
            cmbColumnY.DropDownClosed += new EventHandler(cmbColumnY_DropDownClosed); 
            cmbColumnY.Enter += new EventHandler(cmbColumnY_Enter);
            cmbColumnY.Leave += new EventHandler(cmbColumnY_Leave);
            
            cmbColumnZ = new ToolStripComboBox();
            cmbColumnZ.Size = new Size(20, 20);
            cmbColumnZ.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbColumnZ.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbColumnZ.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbColumnZ.MouseEnter += new EventHandler(cmbColumnZ_MouseEnter);
            cmbColumnZ.MouseLeave += new EventHandler(cmbColumnZ_MouseLeave);
            cmbColumnZ.SelectedIndexChanged += new EventHandler(cmbColumnZ_SelectedIndexChanged);
            cmbColumnZ.DropDown += new EventHandler(cmbColumnZ_DropDown);
            cmbColumnZ.DropDownClosed += new EventHandler(cmbColumnZ_DropDownClosed);  
            cmbColumnZ.Enter += new EventHandler(cmbColumnZ_Enter);
            cmbColumnZ.Leave += new EventHandler(cmbColumnZ_Leave);                         

            // The three selection lists must exist before UnMarkAll, ReverseMark, CreateRange or
            // ShowContextMenu read them. Index 0 holds the marked point indices.
            selectedPoints[0] = new List<int>();
            selectedPoints[1] = new List<int>();
            selectedPoints[2] = new List<int>();

            plotProperties.fntAnnotation = new Font(new FontFamily("Arial"), 10, FontStyle.Regular);            
            plotProperties.fntHeader = new Font(flexChart.Header.Style.Font, System.Drawing.FontStyle.Bold);            
            flexChart.ChartArea.View.PreviewMethod = C1.Win.C1Chart3D.PreviewMethodEnum.Wireframe;
            flexChart.ChartArea.View.Boxed = true;
            // The header text is prepared here but kept hidden; flexChart_Paint draws it only when
            // headerVisible is set.
            plotProperties.header = GetHintText();
            plotProperties.headerVisible = false;            
            flexChart.ChartArea.Axes.AxisFont = new System.Drawing.Font("Arial", 8.0f);
            // Double buffering on both the chart and the host reduces flicker from the frequent
            // invalidations in the mouse and replot paths.
            flexChart.UseDoubleBuffer = true;            
            this.DoubleBuffered = true;            
            SetHelpLocation("Plots", @"3-3Dscatter.htm");
        }
        #endregion

        #region Navigations
        /// <summary>
        /// Opens an empty transparent multiline box at the click for typing an annotation. A box
        /// already open is first committed as a text shape, so only one box exists at a time. The
        /// box starts 5 pixels above the click, reaches the right edge of the chart and is three
        /// font lines high. Return commits it and Escape discards it, both through
        /// txtToolBar_KeyDown.
        /// </summary>
        private void AddTransTextBox(int x, int y)
        {
            if (this.txtTransBox != null)
            {
                AddTextShape();
            }

            txtTransBox = new TransparentTextBox();            
            txtTransBox.Enabled = true;
            txtTransBox.Visible = true;            
            txtTransBox.Text = string.Empty;
            txtTransBox.BorderStyle = BorderStyle.None;
            txtTransBox.Font = this.flexChart.ChartArea.Style.Font;
            txtTransBox.KeyDown += new KeyEventHandler(txtToolBar_KeyDown);
            txtTransBox.Leave += new EventHandler(txtToolBar_Leave);
            
            txtTransBox.Text = string.Empty;
            txtTransBox.Location = new System.Drawing.Point(x, y-5);
            txtTransBox.Size = new System.Drawing.Size(flexChart.Width - x,
                3 * (int)txtTransBox.Font.GetHeight());
            txtTransBox.BackAlpha = 0;
            txtTransBox.Multiline = true;
            txtTransBox.WordWrap = true;

            // The box is added to the chart's own controls, so its Location is in chart client
            // pixels, the same space as the mouse coordinates that AddTextShape later uses.
            flexChart.Controls.Add(txtTransBox);
            txtTransBox.Focus();
        }
       
        /// <summary>
        /// The toolbar arrow handlers only delegate. Each step method checks its own bounds, so a
        /// click at either end of a list does nothing.
        /// </summary>
        private void XNext_OnClick(System.Object sender, System.EventArgs e)
        {
            XNext();
        }

        private void XBack_OnClick(System.Object sender, System.EventArgs e)
        {
            XPrev();
        }

        private void YNext_OnClick(System.Object sender, System.EventArgs e)
        {
            YNext();
        }

        private void YBack_OnClick(System.Object sender, System.EventArgs e)
        {
            YPrev();
        }

        private void ZNext_OnClick(System.Object sender, System.EventArgs e)
        {
            ZNext();
        }

        private void ZBack_OnClick(System.Object sender, System.EventArgs e)
        {
            ZPrev();
        }

        private void OptPC_OnClick(System.Object sender, System.EventArgs e)
        {
            MoveToOptimalPC();
        }

        /// <summary>
        /// Selects the 1-based columns optimalPC, optimalPC+1 and optimalPC+2 for X, Y and Z; with
        /// optimalPC 3 the combos get indices 2, 3 and 4. Each axis changes only if that index
        /// exists, so with 4 items Z keeps its current column. Every assignment raises
        /// SelectedIndexChanged and replots. Navigation must be allowed, and a value of 0 or less
        /// does nothing.
        /// </summary>
        public override void MoveToOptimalPC()
        {
            if (allowNavigation && cmbColumnX != null && cmbColumnY != null && cmbColumnZ != null)
            {
                if (optimalPC > 0)
                {
                    if (cmbColumnX.Items.Count >= optimalPC)
                        cmbColumnX.SelectedIndex = optimalPC - 1;
                    if (cmbColumnY.Items.Count > optimalPC)
                        cmbColumnY.SelectedIndex = optimalPC;
                    if (cmbColumnZ.Items.Count > optimalPC + 1)
                        cmbColumnZ.SelectedIndex = optimalPC + 1;
                    if (strpOptPC != null)
                        strpOptPC.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Enables the optimal-PC button only when the combos are not already at the optimal
        /// layout. That layout is normally 0-based indices optimalPC-1, optimalPC and optimalPC+1.
        /// When optimalPC equals the X item count, all three must instead sit on the last index.
        /// Example: with optimalPC 2 and 5 items, indices 1, 2, 3 disable the button and any other
        /// choice enables it. An optimalPC of 0 disables it.
        /// </summary>
        public void SetOptimalPCStatus()
        {
            if (strpOptPC == null)
                return;
            if (optimalPC != 0 && cmbColumnX != null && cmbColumnY != null && cmbColumnZ != null)
            {
                if (optimalPC == cmbColumnX.Items.Count)
                {
                    if (optimalPC == cmbColumnX.SelectedIndex + 1 &&
                        optimalPC == cmbColumnY.SelectedIndex + 1 &&
                        optimalPC == cmbColumnZ.SelectedIndex + 1)
                    {
                        strpOptPC.Enabled = false;
                        return;
                    }
                    strpOptPC.Enabled = true;
                    return;
                }
                if (optimalPC == cmbColumnX.SelectedIndex + 1 &&
                    optimalPC == cmbColumnY.SelectedIndex &&
                    optimalPC == cmbColumnZ.SelectedIndex - 1)
                {
                    strpOptPC.Enabled = false;
                    return;
                }
                strpOptPC.Enabled = true;
            }
            else
                strpOptPC.Enabled = false;
        }
        
        /// <summary>
        /// Moves X forward only when another item follows, so at the last item it does nothing;
        /// from no selection (-1) it selects the first item. Setting SelectedIndex replots through
        /// SelectedIndexChanged before the optimal-PC button is refreshed.
        /// </summary>
        public void XNext()
        {
            if (cmbColumnX.Items.Count > cmbColumnX.SelectedIndex + 1)
            {
                cmbColumnX.SelectedIndex += 1;
                SetOptimalPCStatus();
            }
        }

        /// <summary>
        /// Stops at index 0. With no selection (-1) it also does nothing.
        /// </summary>
        public void XPrev()
        {
            if (cmbColumnX.SelectedIndex > 0)
            {
                cmbColumnX.SelectedIndex -= 1;
                SetOptimalPCStatus();
            }
        }

        /// <summary>
        /// The Y and Z steppers use the same bounds as the X ones, each acting on its own combo and
        /// refreshing the optimal-PC button after a move.
        /// </summary>
        public void YPrev()
        {
            if (cmbColumnY.SelectedIndex > 0)
            {
                cmbColumnY.SelectedIndex -= 1;
                SetOptimalPCStatus();
            }
        }

        public void YNext()
        {
            if (cmbColumnY.Items.Count > cmbColumnY.SelectedIndex + 1)
            {
                cmbColumnY.SelectedIndex += 1;
                SetOptimalPCStatus();
            }
        }

        public void ZPrev()
        {
            if (cmbColumnZ.SelectedIndex > 0)
            {
                cmbColumnZ.SelectedIndex -= 1;
                SetOptimalPCStatus();
            }
        }

        public void ZNext()
        {
            if (cmbColumnZ.Items.Count > cmbColumnZ.SelectedIndex + 1)
            {
                cmbColumnZ.SelectedIndex += 1;
                SetOptimalPCStatus();
            }
        }

        /// <summary>
        /// Opening a list marks the combo as in use, so the chart losing focus to it keeps the menu
        /// and toolbar.
        /// </summary>
        void cmbColumnX_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// After a list closes, focus goes back to the chart so its keyboard shortcuts work again.
        /// </summary>
        void cmbColumnY_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
        }

        void cmbColumnY_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnX_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
        }

        void cmbColumnZ_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnZ_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
        }

        /// <summary>
        /// Replots first, then sets the arrow buttons from the new position. Back is off at index 0
        /// and next is off at the last index, so with a single item both are off. Example: with 3
        /// items, index 1 enables both buttons and index 2 enables only back.
        /// </summary>
        void cmbColumnX_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePlotColumns();
            if (cmbColumnX.SelectedIndex == 0)
            {
                strpXback.Enabled = false;
                strpXnext.Enabled = true;
                if (cmbColumnX.SelectedIndex == cmbColumnX.Items.Count - 1)
                    strpXnext.Enabled = false;
            }
            else
            {
                if (cmbColumnX.SelectedIndex == cmbColumnX.Items.Count - 1)
                {
                    strpXback.Enabled = true;
                    strpXnext.Enabled = false;
                }
                else
                {
                    strpXback.Enabled = true;
                    strpXnext.Enabled = true;
                }
            }             
        }

        /// <summary>
        /// Applies the same position rules as the X handler to the Y arrows.
        /// </summary>
        void cmbColumnY_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePlotColumns();
            if (cmbColumnY.SelectedIndex == 0)
            {
                strpYNext.Enabled = true;
                strpYPrev.Enabled = false;
                if (cmbColumnY.SelectedIndex == cmbColumnY.Items.Count - 1)
                    strpYNext.Enabled = false;
            }
            else
            {
                if (cmbColumnY.SelectedIndex == cmbColumnY.Items.Count - 1)
                {
                    strpYNext.Enabled = false;
                    strpYPrev.Enabled = true;
                }
                else
                {
                    strpYNext.Enabled = true;
                    strpYPrev.Enabled = true;
                }
            }             
        }

        /// <summary>
        /// Applies the same position rules as the X handler to the Z arrows.
        /// </summary>
        void cmbColumnZ_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePlotColumns();
            if (cmbColumnZ.SelectedIndex == 0)
            {
                strpZNext.Enabled = true;
                strpZPrev.Enabled = false;
                if (cmbColumnZ.SelectedIndex == cmbColumnZ.Items.Count - 1)
                    strpZNext.Enabled = false;
            }
            else
            {
                if (cmbColumnZ.SelectedIndex == cmbColumnZ.Items.Count - 1)
                {
                    strpZNext.Enabled = false;
                    strpZPrev.Enabled = true;
                }
                else
                {
                    strpZNext.Enabled = true;
                    strpZPrev.Enabled = true;
                }
            }       
        }

        /// <summary>
        /// Moving the pointer off a combo clears cmbFocused, so a later Leave of the chart removes
        /// the menu and toolbar again.
        /// </summary>
        void cmbColumnX_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbColumnX_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }
        void cmbColumnX_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnX_Leave(object sender, EventArgs e)
        {
        }

        void cmbColumnY_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnY_Leave(object sender, EventArgs e)
        {
        }
        void cmbColumnY_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbColumnY_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnZ_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbColumnZ_Leave(object sender, EventArgs e)
        {
        }
        void cmbColumnZ_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbColumnZ_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        #endregion

        #region events
        /// <summary>
        /// Return turns the typed text into a shape and gives focus back to the chart. Escape
        /// removes the box without creating a shape and drops back to normal mode with drawType 0.
        /// The box is removed before Mode_Normal runs, so the AddTextShape call inside Mode_Normal
        /// finds no box and commits nothing.
        /// </summary>
        void txtToolBar_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    AddTextShape();
                    this.flexChart.Focus();
                    break;
                case Keys.Escape:
                    if (txtTransBox != null)
                    {
                        flexChart.Controls.Remove(txtTransBox);
                        txtTransBox = null;                        
                        this.flexChart.Focus();
                    }
                    ResetToolbox();
                    strpNormal.Checked = true;
                    Mode_Normal();
                    drawType = 0;
                    break;
            }
        }

        void txtToolBar_Leave(object sender, EventArgs e)
        {
        }

        #endregion            

        #region Draw

        /// <summary>
        /// Finishes a shape drag on release. A ptLast of -1 means no MouseMove drew a frame, so a
        /// click without movement adds nothing. For box-style types the corners are swapped so that
        /// ptOriginal is the top-left corner; code 1 and code 2 keep the drag direction. A drag
        /// from (120, 80) to (40, 150) therefore gives corners (40, 80) and (120, 150). ptLast is
        /// reset to -1 at the end.
        /// </summary>
        void DrawShape(int x, int y)
        {
            if (ptLast.X != -1 && ptOriginal.X != -1)
            {
                Point pntTemp = new Point(x, y);
                ptLast = pntTemp;
                if (drawType != drawCircle && drawType != drawLine)
                {
                    int temp;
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
                
                // Draws the reversible outline once more, which toggles off the rubber band that
                // MouseMove left at this position.
                if (drawType == drawCircle || drawType == drawLine)
                {
                    DrawReversibleLine(ptOriginal, ptLast);
                }
                else 
                {
                    DrawReversibleRectangle(ptOriginal, ptLast);
                }

                // The shape is stored in shp and painted at once on a graphics from
                // CreateGraphics, so it shows before the next paint. The clip keeps it inside the
                // chart area.
                ShapeBase shape = flexShapeHelper.AddShape(shp, drawType, ptOriginal, ptLast);
                Graphics g = flexChart.CreateGraphics();
                g.ResetClip();
                Rectangle rectToClip = new Rectangle(flexChart.ChartArea.Location, this.flexChart.ChartArea.Size);
                g.SetClip(rectToClip);
                if (shape != null)
                {                    
                    shape.Draw(g);                  
                }
                this.SetUndoRedoStatus();
            }
            ptLast.X = ptLast.Y = -1;      
        }

        /// <summary>
        /// Commits the open text box as a text shape, placed from the box location and ptLast, then
        /// removes the box. Empty text only removes the box. With no box it does nothing, which is
        /// why Leave, Resize, mode changes and replots can all call it.
        /// </summary>
        private void AddTextShape()
        {
            if (txtTransBox != null)
            {
                if (txtTransBox.Text.Length == 0)
                {
                    flexChart.Controls.Remove(txtTransBox);
                    txtTransBox = null;                    
                    return;
                }

                SizeF size = MeasureString(flexChart, txtTransBox.Text, plotProperties.fntAnnotation);
                flexShapeHelper.AddTextShape(shp, txtTransBox.Text, plotProperties.fntAnnotation, 
                                                  this.flexShapeProperties.textFillColor, txtTransBox.Location, this.ptLast);
                flexChart.Controls.Remove(txtTransBox);
                txtTransBox = null;
                InvalidateChart();
                this.SetUndoRedoStatus();
            }
        }

        #endregion

        #region utilities

        /// <summary>
        /// Draws the title within the chart's bounds. ResetClip at the end also drops the
        /// chart-area clip that flexChart_Paint set, so any later drawing on the same graphics is
        /// unclipped.
        /// </summary>
        private void DrawHeaderObject(Graphics g)
        {
            // Header should not be drawn outside the plot area.           
            Rectangle rectToClip = new Rectangle(flexChart.Location, this.flexChart.Size);
            g.SetClip(rectToClip);
            chartHeader.sz = flexChart.Size;
            chartHeader.DrawHeader(g, plotProperties);
            g.ResetClip();
        }
        
        void MarkPoint(int pnt)
        {   
        }
        
        /// <summary>
        /// Decides by membership in selectedPoints[0]: a point already listed goes to UnMarkPoint,
        /// and any other point goes to MarkPoint.
        /// </summary>
        void ToggleMarking(int point)
        {
            if (selectedPoints[0].Contains(point))
            {
                UnMarkPoint(point);
            }
            else
            {
                MarkPoint(point);
            }

        }       
        
        void UnMarkPoint(int point)
        {
        }       
        
        void CheckPointsinRectangle(Point pntFrom, Point pntTo)
        {
        }
        
        #endregion
        
        #region event handlers
        /// <summary>
        /// Opens and focuses the X list only when the combo is enabled. Setting cmbFocused keeps
        /// the chart's Leave handler from removing the toolbar as focus moves.
        /// </summary>
        private void ShowComboBoxX()
        {
            if (cmbColumnX.Enabled == true)
            {
                cmbColumnX.DroppedDown = true;
                this.cmbColumnX.Select();
                cmbFocused = true;
            }
        }

        /// <summary>
        /// Same as ShowComboBoxX, for the Y combo.
        /// </summary>
        private void ShowComboBoxY()
        {
            if (cmbColumnY.Enabled == true)
            {
                cmbColumnY.DroppedDown = true;
                this.cmbColumnY.Select();
                cmbFocused = true;
            }
        }

        /// <summary>
        /// Same as ShowComboBoxX, for the Z combo.
        /// </summary>
        private void ShowComboBoxZ()
        {            
            if (cmbColumnZ.Enabled == true)
            {
                cmbColumnZ.DroppedDown = true;
                this.cmbColumnZ.Select();
                cmbFocused = true;
            }
        }        
        
        /// <summary>
        /// Runs once per plot, from the first accepted matrix. It builds the navigation strip and
        /// makes its grip visible.
        /// </summary>
        private void Add3DScatterPlotSpecifics()
        {
            CreateNavigationToolStrip();
            strpNavigate.GripStyle = ToolStripGripStyle.Visible;
            SetSelectionModes(false, false, false);
        }

        /// <summary>
        /// Lays out three groups, each made of a label, a previous button, the axis combo and a
        /// next button, with a double separator between groups. The combos are the ones built in
        /// the constructor, so their handlers are already attached. Y and Z use down arrows for
        /// previous and up arrows for next; X uses left and right.
        /// </summary>
        public void CreateNavigationToolStrip()
        {
            strpNavigate = new ToolStrip();
            strpNavigate.Name = "strpNavigate";
            strpNavigate.GripStyle = ToolStripGripStyle.Hidden;            

            strpNavigate.Items.Add(new ToolStripLabel("X:"));
            strpXback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, new EventHandler(XBack_OnClick));
            strpXback.ToolTipText = "Previous";
            strpXback.Name = "sXBack";
            strpXback.Enabled = true;
            strpNavigate.Items.Add(strpXback);
            strpNavigate.Items.Add(cmbColumnX);
            strpXnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, new EventHandler(XNext_OnClick));
            strpXnext.ToolTipText = "Next";
            strpXnext.Name = "sXNext";
            strpXnext.Enabled = true; 
            strpNavigate.Items.Add(strpXnext);

            strpNavigate.Items.Add(new ToolStripSeparator());
            strpNavigate.Items.Add(new ToolStripSeparator());
            strpNavigate.Items.Add(new ToolStripLabel("Y:"));
            strpYPrev = new ToolStripButton(null, FlexPlotResources.ArrowDown_24, new EventHandler(YBack_OnClick));
            strpYPrev.ToolTipText = "Previous";
            strpYPrev.Name = "sYPrev";
            strpYPrev.Enabled = true;
            strpNavigate.Items.Add(strpYPrev);            
            strpNavigate.Items.Add(cmbColumnY);
            strpYNext = new ToolStripButton(null, FlexPlotResources.ArrowUp_24, new EventHandler(YNext_OnClick));
            strpYNext.ToolTipText = "Next";
            strpYNext.Name = "sYNext";
            strpYNext.Enabled = true;
            strpNavigate.Items.Add(strpYNext);

            strpNavigate.Items.Add(new ToolStripSeparator());
            strpNavigate.Items.Add(new ToolStripSeparator());
            strpNavigate.Items.Add(new ToolStripLabel("Z:"));
            strpZPrev = new ToolStripButton(null, FlexPlotResources.ArrowDown_24, new EventHandler(ZBack_OnClick));
            strpZPrev.ToolTipText = "Previous";
            strpZPrev.Name = "sZPrev";
            strpZPrev.Enabled = true;
            strpNavigate.Items.Add(strpZPrev);
            strpNavigate.Items.Add(cmbColumnZ);
            strpZNext = new ToolStripButton(null, FlexPlotResources.ArrowUp_24, new EventHandler(ZNext_OnClick));
            strpZNext.ToolTipText = "Next";
            strpZNext.Name = "sZNext";
            strpZNext.Enabled = true;
            strpNavigate.Items.Add(strpZNext);
        }

        /// <summary>
        /// Adds one entry per numeric column of dimension dim. Only Double and Float matrices, or
        /// the non-string columns of a Mixed matrix, are listed; other data types add nothing.
        /// Names come from the first header set, and 'C' plus the 1-based index is used where a
        /// header is null or empty. Example: headers {"a", null, ""} on a Double matrix give "a",
        /// "C2", "C3".
        /// </summary>
        protected void FillCombo(IMatrix mat, ToolStripComboBox cmb, int dim)
        {
            object[] headers = null;
            // Headers are read only when the dimension has at least one header set; otherwise
            // headers stays null and the loop below runs over the full size.
            if(mat.GetHeaderCount(dim) > 0)
                headers = mat.GetHeaders( dim, 0);
            long matrixsize = mat.GetSize(dim);
            if (headers == null || headers.GetLength(0) == 0)
            {
                for (int i = 0; i < matrixsize; i++)
                {
                    if (mat.GetDataType() == DataType.Double ||
                        mat.GetDataType() == DataType.Float ||
                        (mat.GetDataType() == DataType.Mixed &&
                        mat.GetColumnDataType((int)i) != DataType.String))
                    {
                        cmb.Items.Add("C" + (i + 1).ToString());
                    }
                 }
                return;
            }
            for (int i = 0; i < headers.GetLength(0); i++)
            {
                if (mat.GetDataType() == DataType.Double ||
                    mat.GetDataType() == DataType.Float ||
                    (mat.GetDataType() == DataType.Mixed &&
                    mat.GetColumnDataType((int)i) != DataType.String))
                {
                    if (headers[i] != null)
                    {
                        if (headers[i].ToString() != string.Empty)
                        {
                            cmb.Items.Add(headers[i].ToString());
                        }
                        else
                            cmb.Items.Add("C" + (i + 1).ToString());
                    }
                    else
                        cmb.Items.Add("C" + (i + 1).ToString());
                }
            }            
         }
    

        /// <summary>
        /// Lists columns the same way as the three-argument overload, fixed to dimension 1. It
        /// reads the headers without first checking the header count.
        /// </summary>
        private void FillCombo(IMatrix mat, ToolStripComboBox cmb)
        {
            object[] headers = mat.GetHeaders(1, 0);
            long matrixsize = mat.GetSize(1);
            if (headers == null || headers.GetLength(0) == 0)
            {
                for (int i = 0; i < matrixsize; i++)
                {
                    if (mat.GetDataType() == DataType.Double ||
                        mat.GetDataType() == DataType.Float ||
                        (mat.GetDataType() == DataType.Mixed &&
                        mat.GetColumnDataType((int)i) != DataType.String))
                    {
                        cmb.Items.Add("C" + (i + 1).ToString());
                    }
                 }
                return;
            }
            for (int i = 0; i < headers.GetLength(0); i++)
            {
                if (mat.GetDataType() == DataType.Double ||
                    mat.GetDataType() == DataType.Float ||
                    (mat.GetDataType() == DataType.Mixed &&
                    mat.GetColumnDataType((int)i) != DataType.String))
                {
                    if (headers[i] != null)
                    {
                        if (headers[i].ToString() != string.Empty)
                        {
                            cmb.Items.Add(headers[i].ToString());
                        }
                        else
                            cmb.Items.Add("C" + (i + 1).ToString());
                    }
                    else
                        cmb.Items.Add("C" + (i + 1).ToString());
                }
            }            
         }
        
        #endregion

        private void flexChart_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Commits any open text box, then removes the menu and toolbar unless focus went to a
        /// navigation combo, as tracked by cmbFocused.
        /// </summary>
        private void flexChart_Leave(object sender, EventArgs e)
        {
            if (txtTransBox != null)
            {
                AddTextShape();
            }
            if (!cmbFocused)
            {
                RemoveMenu();
                RemoveToolbar();
            }
        }

        /// <summary>
        /// Adds the menu and toolbar each time the chart takes focus; flexChart_Leave removes them
        /// again.
        /// </summary>
        private void flexChart_Enter(object sender, EventArgs e)
        {
            AddMenu();
            AddToolBar();
        }

        /// <summary>
        /// Clips to the chart area before Draw paints the shapes, so annotations never spill
        /// outside it. The header is drawn afterwards with its own wider clip.
        /// </summary>
        private void flexChart_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.ResetClip();
            Rectangle rectToClip = new Rectangle(flexChart.ChartArea.Location, this.flexChart.ChartArea.Size);
            e.Graphics.SetClip(rectToClip);
            Graphics g = e.Graphics;
            this.Draw(g);
            if (plotProperties.headerVisible)
                DrawHeaderObject(g);
        }

        /// <summary>
        /// Commits any pending text box and repaints after a size change.
        /// </summary>
        private void flexChart_Resize(object sender, EventArgs e)
        {
            AddTextShape();
            InvalidateChart();
        }

        /// <summary>
        /// Ends a left drag. In draw mode with a shape type it finishes the shape. For a rectangle
        /// selection it erases the rubber band once one exists. A shape being moved gets new
        /// data-space corners from its pixel corners shifted by the drag distance, and chart
        /// rotation is turned back on. Frame scaling sets the X and Y axis limits and returns to
        /// normal mode. Listeners and the undo and redo buttons are then updated.
        /// </summary>
        private void flexChart_MouseUp(object sender, MouseEventArgs e)
        {
            this.mouseDown = false;
            if (e.Button == MouseButtons.Left)
            {
                if (drawMode && drawType != drawNormal && drawType != iTransBox)
                {
                    DrawShape(e.X, e.Y);
                }
                if (rectangleSelection && !drawMode && !frameScaleSelection && !modifierKeysPressed)
                {
                    // A click with no movement leaves ptLast at -1, so there is no frame to erase
                    // and the handler returns before notifying listeners.
                    if (ptOriginal.X == -1 || ptOriginal.Y == -1 || ptLast.X == -1 || ptLast.Y == -1)
                    {
                        return;
                    }
                    DrawReversibleRectangle(ptOriginal, ptLast);
                    this.CheckPointsinRectangle(ptOriginal, ptLast);                    
                }
                if (!modifierKeysPressed && shp.SelectedShape != null && shp.moving == true)
                {                    
                    shp.moving = false;
                    // Example: a shape with its start at pixel (100, 50), dragged from (200, 200)
                    // to (230, 190), gets its start at (130, 40) before conversion to data
                    // coordinates. Its end corner is shifted the same way.
                    PointF newStartPoint = flexShapeHelper.CoordToDataCoord(new Point(shp.SelectedShape.X - (mouseDownX - e.X),
                        shp.SelectedShape.Y - (mouseDownY - e.Y)));
                    PointF newEndPoint = flexShapeHelper.CoordToDataCoord(new Point(shp.SelectedShape.X1 - (mouseDownX - e.X),
                        shp.SelectedShape.Y1 - (mouseDownY - e.Y)));
                    shp.SelectedShape._X = newStartPoint.X;
                    shp.SelectedShape._Y = newStartPoint.Y;
                    shp.SelectedShape._X1 = newEndPoint.X;
                    shp.SelectedShape._Y1 = newEndPoint.Y;
                    startPointOld.X = 0;
                    startPointOld.Y = 0;
                    endPointOld.X = 0;
                    endPointOld.Y = 0;
                    InvalidateChart();
                    // Rotation was turned off in MouseDown when the shape was picked, so it is
                    // turned back on here once the move is stored.
                    flexChart.Interaction.Enabled = true;
                    flexChart.Interaction.Actions["Rotate"].Enabled = true;
                }
                // Frame scale uses the corners from MouseMove, which are ordered by X only. X min
                // comes from the first corner and X max from the second. Y limits take the smaller
                // and larger Y of the two corners.
                if (!modifierKeysPressed && frameScaleSelection)
                {
                    PointF point1 = CoordToDataCoord(new Point(pntOrig.X, pntOrig.Y));
                    PointF point2 = CoordToDataCoord(new Point(pntLst.X, pntLst.Y));
                    flexChart.ChartArea.AxisX.Min = (double)point1.X;
                    flexChart.ChartArea.AxisY.Min = (double)Math.Min(point1.Y, point2.Y);
                    flexChart.ChartArea.AxisX.Max = (double)point2.X;
                    flexChart.ChartArea.AxisY.Max = (double)Math.Max(point1.Y, point2.Y);
                    ResetToolbox();
                    strpNormal.Checked = true;
                    Mode_Normal();
                }
                else if (lassoSelection)
                {
                    InvalidateChart();
                }
                InvokePointSelectedEvent();
                this.SetUndoRedoStatus();
            }
        }
        
        /// <summary>
        /// Rebuilds rowHeaderList from the first row-header set, using the 1-based position for any
        /// null or empty name. When there is no header set, the list is filled with plain numbers
        /// starting at 1. It does nothing before a matrix is set.
        /// </summary>
        protected virtual void GetRowHeaders()
        {
            if (matrixData == null)
                return;
            object[] headers = matrixData.GetHeaders(0, 0);
            rowHeaderList.Clear();
            if (headers == null || headers.GetLength(0) == 0)
            {
                for (int i = 1; i <= matrixData.GetSize(1); i ++)
                {
                    rowHeaderList.Add(i.ToString());
                }
                return;
            }
            for (int i = 0; i < headers.GetLength(0); i++)
            {
                if (headers[i] != null)
                {
                    if (headers[i].ToString() != string.Empty)
                    {
                        rowHeaderList.Add(headers[i].ToString());
                    }
                    else
                        rowHeaderList.Add((i+1).ToString());
                }
                else
                    rowHeaderList.Add((i+1).ToString());
            }            
        }

        /// <summary>
        /// Re-runs grouping with the stored ranges. ChangePlotColumns calls it after rebuilding
        /// series 0, so the groups follow newly chosen axes.
        /// </summary>
        public override void ApplySampleGrouping()
        {
            if (sampGroupRanges != null)
            {
                this.ApplySampleGrouping(sampGroupRanges);
            }            
        }

        /// <summary>
        /// Hides every series after series 0 and then replots. The replot builds a fresh data set
        /// holding only series 0 before any grouping is applied again.
        /// </summary>
        public override void UndoSampleGroup()
        {
            base.UndoSampleGroup();            
            lineColors = null;
            int tot = flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection.Count;
            if (flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection.Count > 1)
            {
                for (int i = 1; i < tot; i++)
                {
                    flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection[i].Visible = false;
                }
            }
            int lblCount = flexChart.ChartLabels.LabelsCollection.Count;
            this.ChangePlotColumns();
        }

        /// <summary>
        /// Builds one extra series per sample range from the rows of series 0, each with the
        /// range's colour, symbol and size, and hides series 0 so only grouped rows show. Group
        /// series left from an earlier run are removed first, but only when sampGroupRanges was
        /// already set. Row indices come from the wrapper's selected-row list for a filtered view,
        /// else from a row range stored in the matrix metadata, else from the range text alone.
        /// </summary>
        public override void ApplySampleGrouping(List<SampleRangeInfo> sampRanges)
        {
            try
            {
                int totSeries = flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection.Count;
                if (flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection.Count > 1 && sampGroupRanges != null)
                {
                    flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection.RemoveRange(1, totSeries - 1);
                }

                // Grouping goes ahead only when just series 0 remains, so new groups are not
                // stacked on top of old ones.
                if (matrixData != null && flexChart.ChartGroups[0].ChartData.SetPoint.SeriesCollection.Count == 1 &&
                    sampRanges != null)
                {
                    this.sampGroupRanges = sampRanges;
                    sampleGroupMode = true;
                    sampColors.Clear();
                    // An empty list means no groups: grouping mode and its button are switched
                    // off, row names are reloaded and the chart is replotted from the plain
                    // columns.
                    if (sampRanges.Count == 0)
                    {
                        sampleGroupMode = false;
                        strpSampleGroup.Enabled = false;
                        strpSampleGroup.Checked = false;
                        GetRowHeaders();
                        lineColors = null;
                        sampColors.Clear();
                        this.ChangePlotColumns();
                        return;
                    }
                    MatrixTransWrapper wrapper = matrixData as MatrixTransWrapper;
                    string strSelRows = string.Empty;
                    if (wrapper != null)
                    {
                        strSelRows = RangeParserControl.GetRangeString(wrapper.rowSelList);
                    }
                    dataSetPoint.SeriesCollection[0].Visible = false;
                    int lineCount = 1;
                    int marknameCount = 1;
                    foreach (SampleRangeInfo sampRange in sampRanges)
                    {
                        List<int> indices = null;
                        if (wrapper != null && strSelRows != string.Empty)
                        {
                            string range = RangeParserControl.GetIndexfromRange(sampRange.RowRange.Range, strSelRows);
                            indices = this.GetRangeListFromString(range, 1, (int)matrixData.GetSize(0));
                        }
                        else
                        {
                            string rowRange = matrixData.GetMetadata("sg-rowrange");
                            if (rowRange != null && rowRange != string.Empty)
                            {
                                indices = RangeParserControl.GetList(RangeParserControl.GetMappedKeepOutRange(rowRange,
                                    sampRange.RowRange.Range));
                            }
                            else
                            {
                                indices = GetRangeListFromString(sampRange.RowRange.Range, 1, (int)matrixData.GetSize(0));
                            }
                        }
                        // SymbolIndex 0 to 6 select exes, asterisks, triangles, heptagons,
                        // diamonds, squares and circles. Any other value falls back to circles.
                        SymbolShapeEnum shapeStyle = SymbolShapeEnum.Exes;
                        if(sampRange.SymbolIndex == 0)
                            shapeStyle = SymbolShapeEnum.Exes;
                        else if (sampRange.SymbolIndex == 1)
                            shapeStyle = SymbolShapeEnum.Asterisks;
                        else if (sampRange.SymbolIndex == 2)
                            shapeStyle = SymbolShapeEnum.Triangle;
                        else if (sampRange.SymbolIndex == 3)
                            shapeStyle = SymbolShapeEnum.Heptagons;
                        else if (sampRange.SymbolIndex == 4)
                            shapeStyle = SymbolShapeEnum.Diamonds;
                        else if (sampRange.SymbolIndex == 5)
                            shapeStyle = SymbolShapeEnum.Squares;
                        else if (sampRange.SymbolIndex == 6)
                            shapeStyle = SymbolShapeEnum.Circles;
                        else
                            shapeStyle = SymbolShapeEnum.Circles;
                        // Each group point copies X, Y and Z from the same row of series 0, so the
                        // group series match the axes in use when ChangePlotColumns last ran. This
                        // depends on point i of series 0 being row i.
                        Chart3DPoint[] points = new Chart3DPoint[indices.Count];
                        int j = 0;
                        foreach (int index in indices)
                        {
                            points[j].X = this.dataSetPoint[0, index].X;
                            points[j].Y = this.dataSetPoint[0, index].Y;
                            points[j].Z = this.dataSetPoint[0, index].Z;
                            // The earlier entry is removed first, so a row listed in two ranges
                            // ends up with the later range's colour.
                            if (sampColors.ContainsKey(index))
                            {
                                sampColors.Remove(index);
                            }
                            sampColors.Add(index, sampRange.MarkColor);
                            // With showrange, each point gets its own label. Labels are placed
                            // from index 1 so label 0 stays the tooltip, and each is attached to
                            // point j of the series that is about to be added as lineCount. A
                            // range without showrange deletes every label except the tooltip,
                            // including labels made for earlier ranges, and restarts the count at
                            // 1.
                            if (sampRange.showrange)
                            {
                                flexChart.ChartLabels.AddNewLabel();
                                flexChart.ChartLabels[marknameCount].AttachMethod = AttachMethodEnum.Absolute;
                                flexChart.ChartLabels[marknameCount].Connected = false;
                                flexChart.ChartLabels[marknameCount].Offset = 13;
                                flexChart.ChartLabels[marknameCount].LabelCompass = LabelCompassEnum.North;
                                flexChart.ChartLabels[marknameCount].Visible = true;
                                flexChart.ChartLabels[marknameCount].Style.HorizontalAlignment = AlignHorzEnum.Left;

                                flexChart.ChartLabels[marknameCount].Style.BackColor = System.Drawing.Color.Transparent;
                                flexChart.ChartLabels[marknameCount].Style.ForeColor = sampRange.MarkColor;
                                flexChart.ChartLabels[marknameCount].AttachMethodData.PointIndex = j;
                                flexChart.ChartLabels[marknameCount].AttachMethodData.SeriesIndex = lineCount;
                                flexChart.ChartLabels[marknameCount].Text = String.Format("{0:F4}",sampRange.RowRange.Name);
                                marknameCount++;
                            }
                            else
                            {
                                while (flexChart.ChartLabels.LabelsCollection.Count > 1)
                                {
                                    flexChart.ChartLabels.LabelsCollection.RemoveAt(flexChart.ChartLabels.LabelsCollection.Count - 1);
                                }
                                marknameCount = 1;
                            }
                            j++;
                        }
                        // AddSeries appends at position lineCount, which starts at 1 because
                        // series 0 holds all rows. The data set is assigned to the chart group
                        // again before the new series' style is set.
                        dataSetPoint.AddSeries(points);
                        this.flexChart.ChartGroups[0].ChartData.Set = dataSetPoint;
                        dataSetPoint.SeriesCollection[lineCount].Style.SymbolStyle.Color = sampRange.MarkColor;
                        dataSetPoint.SeriesCollection[lineCount].Style.SymbolStyle.Shape = shapeStyle;
                        // Symbols are drawn 3 units larger than the stored size; a stored size of
                        // 5 is drawn at 8.
                        dataSetPoint.SeriesCollection[lineCount].Style.SymbolStyle.Size = sampRange.SymbolSize + 3;
                        lineCount++;
                        if (!sampRange.showrange)
                            this.GetRowHeaders();
                    }
                    strpSampleGroup.Enabled = true;
                    strpSampleGroup.Checked = true;
                }
            }
            catch (Exception ex)
            {
                // A grouping that fails part way is undone, so the full series shows again instead
                // of the groups built so far, and the button no longer shows grouping as on.
                strpSampleGroup.Checked = false;
                this.UndoSampleGroup();
            }
        }

        /// <summary>
        /// Handles four jobs on each move: dragging a picked shape's outline, updating the rubber
        /// band for drawing, rectangle selection and frame scaling, panning with the middle button,
        /// and the hover tooltip. Shape dragging and the tooltip run anywhere over the control.
        /// Rubber bands, panning and the hover cursor work only inside the chart-area rectangle.
        /// </summary>
        public virtual void flexChart_MouseMove(object sender, MouseEventArgs e)
        {
            int height = flexChart.ChartArea.Size.Height;
            int width = flexChart.ChartArea.Size.Width;            
            Point pntMouse = new Point(e.X, e.Y);
            Rectangle plotRect = new Rectangle(flexChart.ChartArea.Location.X, this.flexChart.ChartArea.Location.Y, width, height);
            // Dragging a shape needs normal mode with no selection or draw tool active, no
            // modifier on the press, and the button held since MouseDown picked the shape.
            if (!modifierKeysPressed && normalMode && !lassoSelection && !rectangleSelection && !frameScaleSelection && !oneByOneSelection && !(drawMode) && this.mouseDown)
            {                
                if(shp.SelectedShape != null && shp.moving == true)
                {
                    int newLocPntX = shp.SelectedShape.X - (mouseDownX - e.X);
                    int newLocPntY = shp.SelectedShape.Y - (mouseDownY - e.Y);
                    startPointNew = new Point(newLocPntX, newLocPntY);
                    endPointNew = new Point(shp.SelectedShape.X1 - (mouseDownX - e.X), shp.SelectedShape.Y1 - (mouseDownY - e.Y));
                    // Each step draws the previous outline reversibly to erase it and then draws
                    // the new one. Lines and arrows show as a line between their corners; other
                    // shapes show as their bounding rectangle.
                    if( shp.SelectedShape is Line || shp.SelectedShape is Arrow)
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
            
            Point currPoint = new Point(e.X, e.Y);
            if (plotRect.Contains(pntMouse))
            {
                if (!modifierKeysPressed && e.Button == MouseButtons.Left)
                {
                    if ((drawMode || frameScaleSelection || rectangleSelection))
                    {
                        // A ptLast of -1 marks the first move after the press, when there is no
                        // old frame to erase.
                        if (ptLast.X != -1)
                        {
                            if (drawMode)
                            {
                                if (drawType == drawCircle || drawType == drawLine)
                                {
                                    DrawReversibleLine(ptOriginal, ptLast);
                                }
                                else if(drawType == drawRect || drawType == drawEllipse)
                                {
                                    DrawReversibleRectangle(ptOriginal, ptLast);
                                }
                            }
                            else if (frameScaleSelection || rectangleSelection)
                            {
                                
                                DrawReversibleRectangle(ptOriginal, ptLast);
                            }
                        }

                        ptLast = currPoint;
                        if (drawMode)
                        {
                            if (drawType == drawCircle || drawType == drawLine)
                            {
                                DrawReversibleLine(ptOriginal, currPoint);
                            }
                            else if (drawType == drawRect || drawType == drawEllipse)
                            {
                                DrawReversibleRectangle(ptOriginal, currPoint);
                            }
                        }
                        else if (frameScaleSelection || rectangleSelection)
                        {
                            this.DrawReversibleRectangle(ptOriginal, currPoint);
                        }
                        // Example: a drag from (300, 40) to (100, 90) stores pntOrig as (100, 90)
                        // and pntLst as (300, 40).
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
                }
                else if (e.Button == MouseButtons.Left)
                {
                    if (shiftPressed)
                    {
                        flexChart.Cursor = curDrag;
                    }
                }
                else if(e.Button == MouseButtons.Middle)
                {
                    // Middle-button panning passes the press point and the previous position to
                    // PanByMouse. Then only ptLast advances; ptOriginal stays at the press point.
                    flexChart.Cursor = curDrag;
                    if (ptLast.X != -1)
                    {
                        this.PanByMouse(ptOriginal, ptLast);
                    }
                    ptLast = currPoint;
                }
                else if(!modifierKeysPressed && normalMode)
                {
                    // With no button held, the cursor shows whether the pointer is over a shape.
                    if(shp.OnOver(e.X,e.Y))
                        flexChart.Cursor = curOver;
                    else if (flexChart.Cursor != Cursors.Default)
                    {
                        flexChart.Cursor = Cursors.Default;
                    }
                }
            }
            
            // The tooltip is hidden first and shown again only if the pointer maps to data
            // coordinates, so it disappears away from the plotted data.
            this.flexChart.ChartLabels[0].Visible = false;
            if (normalMode && !mouseDown)
            {
                float xPixelValue = 0, yPixelValue = 0, zPixelValue = 0;
                int rowIndex = 0, colIndex = 0;
                if (flexChart.ChartGroups[0].ChartData.CoordToDataCoord(e.X, e.Y, ref xPixelValue, ref yPixelValue, ref zPixelValue))
                {
                    this.flexChart.ChartLabels[0].Visible = true;
                    // The text and anchor are rebuilt only when at least one of the three data
                    // values differs from the last ones shown.
                    if (xPixelValue != this.x || yPixelValue != this.y || zPixelValue != this.z)
                    {
                        if (this.flexChart.ChartGroups[0].ChartData.CoordToDataIndex(e.X, e.Y, ref colIndex, ref rowIndex))
                        {
                            this.flexChart.ChartLabels[0].AttachMethodData.Column = colIndex;
                            this.flexChart.ChartLabels[0].AttachMethodData.Row = rowIndex;
                        }
                        this.x = xPixelValue;
                        this.y = yPixelValue;
                        this.z = zPixelValue;
                        // The name comes from the first row-header set, and the 1-based row number
                        // is used when the header is missing or empty. Example: row index 4 with
                        // no header shows Number 5 and Name 5.
                        object rowHeader = null;
                        if (matrixData != null && matrixData.GetHeaderCount(0) > 0)
                        {
                            rowHeader = matrixData.GetHeader(0, 0, rowIndex);
                        }
                        string strrow = string.Empty;
                        if (rowHeader != null)
                        {
                            if (!rowHeader.Equals(""))
                                strrow = rowHeader.ToString();
                            else
                                strrow = Convert.ToString((rowIndex+1));
                        }
                        else
                            strrow = Convert.ToString((rowIndex + 1));
                        this.flexChart.ChartLabels[0].Text = "Number: " + (rowIndex + 1) +
                            "\nName   : " + strrow +
                            "\nX value: " + this.x +
                            "\nY value: " + this.y +
                            "\nZ value: " + this.z;
                        int testval = this.flexChart.ChartLabels[0].Location.X;
                        int testval2 = this.flexChart.ChartLabels[0].Size.Width;
                        // Placement starts south-west. If the label's X is then negative, it
                        // switches to north, or to north-east when its Y is also negative.
                        // Otherwise a negative Y switches it to east.
                        this.flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.SouthWest;
                        if (this.flexChart.ChartLabels[0].Location.X < 0)
                        {
                            this.flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.North;
                            if (this.flexChart.ChartLabels[0].Location.Y < 0)
                            {
                                this.flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.NorthEast;
                            }
                        }
                        else
                        {
                            if (this.flexChart.ChartLabels[0].Location.Y < 0)
                            {
                                this.flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.East;
                                if (this.flexChart.ChartLabels[0].Location.X < 0)
                                {
                                    this.flexChart.ChartLabels[0].LabelCompass = LabelCompassEnum.NorthEast;
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.flexChart.ChartLabels[0].Visible = false;
                }

            }
        }

        /// <summary>
        /// Records one modifier, checking Shift, then Ctrl, then Alt; while a shape is being moved
        /// all three stay false. Arrow keys pan with Shift. Up and down zoom with Ctrl or Alt,
        /// while left and right then do nothing. Without a modifier, left and right step X and up
        /// and down step Y. Z and Y undo and redo without any modifier check, and Ctrl+C copies.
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
            switch(e.KeyCode)
            {
                case Keys.Left:
                    if (shiftPressed)
                        this.Pan(e.KeyCode);
                    else if (ctrlPressed || altPressed)
                        break;
                    else
                        XPrev();
                    break;
                case Keys.Right:
                    if (shiftPressed)
                        this.Pan(e.KeyCode);
                    else if (ctrlPressed || altPressed)
                        break;
                    else
                        XNext();
                    break;
                case Keys.Up:
                    if (shiftPressed)
                        this.Pan(e.KeyCode);
                    else if (ctrlPressed || altPressed)
                    {
                        flexChart.Cursor = curZoomIn;
                        ZoomIn();
                    }
                    else
                        YPrev();
                    break;
                case Keys.Down:
                    if (shiftPressed)
                        this.Pan(e.KeyCode);
                    else if (ctrlPressed || altPressed)
                    {
                        flexChart.Cursor = curZoomOut;
                        ZoomOut();
                    }
                    else
                        YNext();
                    break;
                case Keys.OemMinus:
                    flexChart.Cursor = curZoomOut;
                    ZoomOut();
                    break;
                // The plus key on the main keyboard zooms in only with Shift held; the keypad plus
                // zooms in without it.
                case Keys.Oemplus:
                    if (!shiftPressed)
                        break;
                    flexChart.Cursor = curZoomIn;
                    ZoomIn();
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
                    this.Undo();
                    break;
                case Keys.Y:
                    this.Redo();
                    break;
             }
            // The copy check runs after the switch, since C has no case of its own.
            if (e.Control && e.KeyCode == Keys.C)
                CopyToClipBoard();
       }

        /// <summary>
        /// Picks the cursor by mode, in priority order: one-by-one selection, a shape being moved,
        /// frame scaling, then plain normal mode.
        /// </summary>
        private void flexChart_MouseEnter(object sender, EventArgs e)
        {
            if (oneByOneSelection)
                flexChart.Cursor = Cursors.Hand;
            else if (shp.SelectedShape != null && shp.moving == true)
                flexChart.Cursor = curDrag;
            else if (frameScaleSelection)
                flexChart.Cursor = Cursors.Cross;
            else if (normalMode)
                flexChart.Cursor = Cursors.Default;
        }

        /// <summary>
        /// A positive wheel delta zooms in; any other value, including zero, zooms out.
        /// </summary>
        private void flexChart_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
                this.ZoomIn();
            else
                this.ZoomOut();
        }

        /// <summary>
        /// Starts a drag. Each left press captures the modifier state into modifierKeysPressed,
        /// which the move, release and click handlers read. In normal mode, a press on a shape
        /// picks it for moving and turns off chart rotation, so the drag moves the shape instead of
        /// turning the view. Both left and middle presses set ptOriginal to the press point and
        /// ptLast to -1.
        /// </summary>
        private void flexChart_MouseDown(object sender, MouseEventArgs e)
        {
            shp.moving = false;
            if (e.Button == MouseButtons.Left)
            {
                if((Control.ModifierKeys & Keys.Control) != 0 ||
                (Control.ModifierKeys & Keys.Shift) != 0 ||
                (Control.ModifierKeys & Keys.Alt) != 0)
                {
                    modifierKeysPressed = true;
                }
                else
                    modifierKeysPressed = false;
                if (normalMode && !drawMode)
                {
                    mouseDown = true;
                    mouseDownX = e.X;
                    mouseDownY = e.Y;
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
                ptLast.X = -1;
                ptLast.Y = -1;
                
                if (drawMode && drawType == iTransBox)
                {
                    // modifierKeysPressed is cleared before opening the text box, so the release
                    // that follows is treated as an unmodified one.
                    modifierKeysPressed = false;
                    AddTransTextBox(e.X, e.Y);
                }
            }
            else if(e.Button == MouseButtons.Middle)
            {
                flexChart.Cursor = curDrag;
                ptOriginal.X = e.X;
                ptOriginal.Y = e.Y;
                ptLast.X = -1;
                ptLast.Y = -1;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Maps the click to series and point indices before acting. In one-by-one mode, a modified
        /// press with Ctrl recorded by PreviewKeyDown toggles the point, and any other click marks
        /// it. A right click opens the context menu at the pointer.
        /// </summary>
        private void flexChart_MouseClick(object sender, MouseEventArgs e)
        {
            int seriesInd = 0, pntIndex = 0;
            this.flexChart.ChartGroups.Group0.ChartData.CoordToDataIndex(e.X, e.Y, ref seriesInd, ref pntIndex);            
            if (oneByOneSelection)
            {
                if (modifierKeysPressed && this.ctrlPressed)
                {
                    ToggleMarking(pntIndex);
                }
                else
                {
                    MarkPoint(pntIndex);
                }                
                InvokePointSelectedEvent();
            }

            if (e.Button == MouseButtons.Right)
            {
                this.ShowContextMenu(e.Location);
            }
        }

        /// <summary>
        /// Escape returns the axes to automatic scaling. Apps, and F10 with Shift recorded by
        /// PreviewKeyDown, open the context menu at the chart centre; a 400 by 300 chart opens it
        /// at (200, 150). F1 shows help and F11 toggles full screen.
        /// </summary>
        private void flexChart_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                case Keys.Escape:
                    ResetToAutoScale();                    
                    break;
                case Keys.Apps:
                    ShowContextMenu(new Point(flexChart.Width/2, flexChart.Height / 2));
                    break;
                case Keys.F1:
                    ShowHelp();
                    break;
                case Keys.F10:
                    if(shiftPressed)
                        ShowContextMenu(new Point(flexChart.Width/2, flexChart.Height / 2));
                    break;
                case Keys.F11:
                    flexChartHelper.FullScreenMode();
                    break;                    
                default:
                    break;
            }
        }

        /// <summary>
        /// F7 switches to the numeric grid and F8 back to the chart. The comparison is with
        /// KeyData, so holding a modifier with them does nothing. The cursor is reset on every key
        /// release, which clears any zoom cursor set in PreviewKeyDown.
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
            flexChart.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Sets single borders with square corners on both the control and the chart area again.
        /// ChangePlotColumns, InvalidateChart and Refresh call it.
        /// </summary>
        public void InvalidateFlexChart()
        {
            flexChart.Style.Border.BorderStyle = C1.Win.C1Chart3D.BorderStyleEnum.Single;
            flexChart.Style.Border.Rounding.All = 0;
            flexChart.ChartArea.Style.Border.BorderStyle = C1.Win.C1Chart3D.BorderStyleEnum.Single;
            flexChart.ChartArea.Style.Border.Rounding.All = 0;
        }
       
        /// <summary>
        /// Replots from the three combos. It returns early until all three have a selection, so
        /// while SetMatrix fills them only the last assignment builds the chart. It reads the three
        /// chosen columns for every row, titles the axes, installs the new data set as series 0,
        /// and then refreshes the grid, row names, grouping and the optimal-PC button.
        /// </summary>
        protected virtual void ChangePlotColumns()
        {
            AddTextShape();
            if (cmbColumnX.SelectedIndex == -1 || cmbColumnY.SelectedIndex == -1 || cmbColumnZ.SelectedIndex == -1)
                return;                       
            flexChart.ChartGroups[0].ChartData.ResetContourData();
            dataSetPoint = new C1.Win.C1Chart3D.Chart3DDataSetPoint();
            long tot = matrixData.GetSize(0);
            // One point is allocated per matrix row. A row with a null in any of the three columns
            // keeps the array's default value, so point i is always row i, as the tooltip and
            // grouping expect.
            C1.Win.C1Chart3D.Chart3DPoint[] points = new C1.Win.C1Chart3D.Chart3DPoint[tot];
            int i;
            double xData, yData, zData;
            long colX = GetMatrixColumn(cmbColumnX.SelectedIndex);
            long colY = GetMatrixColumn(cmbColumnY.SelectedIndex);
            long colZ = GetMatrixColumn(cmbColumnZ.SelectedIndex);
            try
            {
                for (i = 0; i < tot; i++)
                {
                    if (matrixData.GetElement(new long[2] { i, colX }) != null &&
                        matrixData.GetElement(new long[2] { i, colY }) != null &&
                        matrixData.GetElement(new long[2] { i, colZ }) != null)
                    {
                        // Combo indices are mapped to matrix column indices.
                        xData = Convert.ToDouble(matrixData.GetElement(new long[2] { i, colX }));
                        yData = Convert.ToDouble(matrixData.GetElement(new long[2] { i, colY }));
                        zData = Convert.ToDouble(matrixData.GetElement(new long[2] { i, colZ }));
                        points[i].X = xData;
                        points[i].Y = yData;
                        points[i].Z = zData;
                    }
                }
            }
            catch (Exception e)
            {
            }
            // SelectedItem cannot be null here because of the early return for unselected combos.
            flexChart.ChartArea.AxisX.Title = cmbColumnX.SelectedItem.ToString();
            flexChart.ChartArea.AxisY.Title = cmbColumnY.SelectedItem.ToString();
            flexChart.ChartArea.AxisZ.Title = cmbColumnZ.SelectedItem.ToString();
            dataSetPoint.AddSeries(points);
            this.flexChart.ChartGroups[0].ChartData.Set = dataSetPoint;
            // Example: columns a, b and c give the series label "( a ,b ,c )".
            dataSetPoint.SeriesCollection[0].Label = "( " + cmbColumnX.SelectedItem.ToString() + " ," +
                            cmbColumnY.SelectedItem.ToString() + " ," + cmbColumnZ.SelectedItem.ToString() + " )";

            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            GetRowHeaders();
            // Grouping is rebuilt from the new series 0, because group points copy its
            // coordinates.
            if (this.sampleGroupMode)
            {
                this.ApplySampleGrouping();
            }
            SetOptimalPCStatus();
            InvalidateFlexChart();
        }

        private void SetValueLabels()
        {

        }

        private void CopyImageToClipBoard()
        {
            Clipboard.Clear();
            System.Drawing.Imaging.Metafile img = (System.Drawing.Imaging.Metafile)flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Wmf);
            ClipboardHelper.ClipboardMetafileHelper.PutEnhMetafileOnClipboard(this.Handle, img);
            System.Drawing.Bitmap bmpImg = (System.Drawing.Bitmap)flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Bmp);
            IntPtr dibV5 = ClipboardHelper.ClipboardBitmapHelper.CreatePackedDIBV5(bmpImg);
            ClipboardHelper.ClipboardBitmapHelper.SetClipboardData(ClipboardHelper.ClipboardBitmapHelper.CF_DIBV5, dibV5);
            ClipboardHelper.ClipboardBitmapHelper.CloseClipboard();
        }

        /// <summary>
        /// Turns automatic major, minor, minimum and maximum back on for all three axes, which
        /// replaces limits set by frame scaling, and sets the 3D view option to None. It does
        /// nothing while autoScaleDisabled is set.
        /// </summary>
        public void ResetAutoScale()
        {
            if (autoScaleDisabled)
                return;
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
            flexChart.ChartArea.View.View3D = View3DEnum.None;
        }

        /// <summary>
        /// Each axis text setter passes the text to the base class and also puts it on the matching
        /// chart axis.
        /// </summary>
        public override void SetXAxisText(string text)
        {
            base.SetXAxisText(text);
            this.flexChart.ChartArea.AxisX.Text = text;
        }

        public override void ShowLegend(bool show)
        {
            this.flexChart.Legend.Visible = show;
        }

        public override void SetYAxisText(string text)
        {
            base.SetYAxisText(text);
            this.flexChart.ChartArea.AxisY.Text = text;
        }

        public override void SetZAxisText(string text)
        {
            base.SetZAxisText(text);
            this.flexChart.ChartArea.AxisZ.Text = text;
        }

        public override System.Drawing.Image GetImage(System.Drawing.Imaging.ImageFormat format)
        {
            return this.flexChart.GetImage(format);
        }

        /// <summary>
        /// Repainting the host also invalidates the chart, so flexChart_Paint redraws the shapes
        /// over it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            flexChart.Invalidate();
        }

        /// <summary>
        /// Focus goes to the chart and then to the grid when the numeric view had focus, so in that
        /// case the grid ends up focused.
        /// </summary>
        public override void GotFocus()
        {
            base.GotFocus();
            this.flexChart.Focus();
            if(this.numericalViewFocused)
                this.grid.Select();
        }

        public override void LostFocus()
        {
            base.LostFocus();
        }

        /// <summary>
        /// Registers a new range built from the marked point indices, each listed once, with the X
        /// and Y combo positions as its columns. Example: marks {4, 2, 4} become rows {4, 2}.
        /// </summary>
        public override ELROTIA.Interfaces.MatrixRangeAbstract CreateRange()
        {
            if (matrixData != null && selectedPoints != null && selectedPoints[0].Count > 0)
            {
                List<int>[] lstSel = new List<int>[2];
                lstSel[0] = new List<int>();
                lstSel[1] = new List<int>();
                foreach (int pntInd in selectedPoints[0])
                {
                    if(!lstSel[0].Contains(pntInd))
                        lstSel[0].Add(pntInd);
                }
                lstSel[1].Add(cmbColumnX.SelectedIndex);
                lstSel[1].Add(cmbColumnY.SelectedIndex);
                app.AddMatrixRange("new range", lstSel, matrixData);                
            }
            return null;
        }

        /// <summary>
        /// Pixel and data conversions forward to flexShapeHelper, the helper that also places
        /// shapes, so shapes and frame scaling share one mapping.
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
        /// Repaints through the base class and then sets the chart borders again.
        /// </summary>
        public override void InvalidateChart()
        {
             base.InvalidateChart();             
             this.InvalidateFlexChart();
        }

        public override void ShowProperties()
        {
            flexChart.ShowProperties();
        }

        /// <summary>
        /// In numeric view the grid's Copy method is found by reflection and called if it exists.
        /// Otherwise the base copy runs and the chart image is copied through the helper.
        /// </summary>
        public override void CopyToClipBoard()
        {
            if (strpNumerical.Checked)
            {
                MethodInfo info = grid.GetType().GetMethod("Copy");
                if (info != null)
                {
                    info.Invoke(grid, null);
                }
            }
            else
            {
                base.CopyToClipBoard();
                flexChartHelper.CopyImageToClipBoard();
            }
        }

        /// <summary>
        /// Like CopyToClipBoard, except that the chart view copies every control on the active
        /// workspace tab through the helper.
        /// </summary>
        public override void CopyAllToClipBoard()
        {
            if (strpNumerical.Checked)
            {
                MethodInfo info = grid.GetType().GetMethod("Copy");
                if (info != null)
                {
                    info.Invoke(grid, null);
                }
            }
            else
            {
                base.CopyAllToClipBoard();
                Control[] tabcontrols = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
                flexChartHelper.CopyAll(tabcontrols);
            }
        }

        /// <summary>
        /// Draws the chart as an EMF image into g, at its screen position relative to the client
        /// area of its fourth ancestor control. Example: a chart at screen (500, 300) inside an
        /// ancestor at (420, 260) is drawn at (80, 40).
        /// </summary>
        public override void Copy(Graphics g)
        {
            base.Copy(g);
            Rectangle rect = this.flexChart.RectangleToScreen(this.flexChart.ClientRectangle);
            Rectangle parentrect = this.Parent.Parent.Parent.Parent.RectangleToScreen
                   (this.Parent.Parent.Parent.Parent.ClientRectangle);
            rect.X = rect.X - parentrect.X;
            rect.Y = rect.Y - parentrect.Y;
            g.DrawImage(this.flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Emf), rect);
        }

        /// <summary>
        /// Pan and zoom run the base step first and then apply the change to the chart through the
        /// helper.
        /// </summary>
        public override void Pan(System.Windows.Forms.Keys key)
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

        /// <summary>
        /// Puts the navigation strip second when the base returns at least two strips, and last
        /// otherwise; base [A, B, C] becomes [A, Navigation, B, C]. Before the first accepted
        /// matrix the strip does not exist and is left out.
        /// </summary>
        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> strplist = base.GetToolBars();
            
            if (strpNavigate != null)
            {
                strpNavigate.Text = "Navigation";
                if (strplist.Count >= 2)
                    strplist.Insert(1, strpNavigate);
                else
                    strplist.Add(strpNavigate);
            }
            return strplist;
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

        /// <summary>
        /// Draws the base overlay, then every shape in shp on top of it.
        /// </summary>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            shp.Draw(g);
        }

        public override void ResetToAutoScale()
        {
            ResetAutoScale();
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

        /// <summary>
        /// Clears all three selection lists after the base reset, then notifies listeners.
        /// </summary>
        public override void UnMarkAll()
        {
            base.UnMarkAll();
            selectedPoints[0].Clear();
            selectedPoints[1].Clear();
            selectedPoints[2].Clear();
            InvokePointSelectedEvent();
        }

        /// <summary>
        /// Copies the current marks before UnMarkAll clears them, then calls MarkPoint for every
        /// row index not in that copy. With 5 rows and marks {1, 3} it visits rows 0, 2 and 4.
        /// </summary>
        public override void ReverseMark()
        {
            List<int> tempList = new List<int>();
            foreach (int index in selectedPoints[0])
            {
                tempList.Add(index);
            }
            UnMarkAll();
            if (matrixData != null)
            {
                long rows = matrixData.GetSize(0);
                long cols = matrixData.GetSize(1);
                for (int i = 0; i < rows; i++)
                {
                    if (!tempList.Contains(i))
                    {
                        MarkPoint(i);
                    }
                }
            }
            InvokePointSelectedEvent();
        }

        public override void FullScreeenMode()
        {            
            base.FullScreeenMode();
            flexChartHelper.FullScreenMode();
        }        
        
        /// <summary>
        /// Each selection mode sets its cursor after the base switch: a hand for one-by-one, and a
        /// cross for rectangle and lasso.
        /// </summary>
        protected override void Selection_OneByOne()
        {            
            base.Selection_OneByOne();
            flexChart.Cursor = Cursors.Hand; 
        }

        protected override void Selection_Rectangle()
        {            
            base.Selection_Rectangle();
            flexChart.Cursor = Cursors.Cross;
        }

        protected override void Selection_Lasso()
        {            
            base.Selection_Lasso();
            flexChart.Cursor = Cursors.Cross;
        }

        /// <summary>
        /// Returning to normal mode turns chart interaction and rotation back on after draw mode or
        /// a shape move turned them off, and commits any open text box.
        /// </summary>
        protected override void Mode_Normal()
        {            
            base.Mode_Normal();
            flexChart.Interaction.Enabled = true;
            flexChart.Interaction.Actions["Rotate"].Enabled = true;
            flexChart.Cursor = Cursors.Default;
            this.AddTextShape();
        }

        /// <summary>
        /// Draw mode turns off chart interaction and rotation so that drags draw shapes instead of
        /// turning the view. Shape tools get a cross cursor, the text tool gets an I-beam, and
        /// other types keep the current cursor.
        /// </summary>
        protected override void Mode_Draw()
        {            
            base.Mode_Draw();
            flexChart.Interaction.Enabled = false;
            flexChart.Interaction.Actions["Rotate"].Enabled = false;
            switch (drawType)
            {
                case drawLine:
                case drawCircle:
                case drawRect:
                case drawEllipse:
                    flexChart.Cursor = Cursors.Cross;
                    break;
                case iTransBox:
                    flexChart.Cursor = Cursors.IBeam;
                    break;
                default:                    
                    break;
            }
            this.AddTextShape();
        }

        /// <summary>
        /// In full screen this only leaves full screen and shows no menu. Copy All is enabled only
        /// when the active tab holds more than one control. Create Range is enabled only when
        /// points are marked and the plot was not opened from a range. Read-only plots skip showing
        /// this menu.
        /// </summary>
        public override void ShowContextMenu(Point location)
        {
            if (flexChartHelper.FullScreen)
            {
                flexChartHelper.FullScreenMode();
                return;
            }
            base.ShowContextMenu( location);
            Control[] tabcontrols = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());            
            if (tabcontrols != null && tabcontrols.Length > 1)
            {
                this.mnuCopyAll.Enabled = true;
                this.mnuContCopyAll.Enabled = true;
            }
            else
            {
                this.mnuCopyAll.Enabled = false;
                this.mnuContCopyAll.Enabled = false;
            }
            if (!readOnlyPlot)
            {
                if (!createRangeDisabled && mnuContCreateRange != null)
                {
                    if (selectedPoints[0].Count == 0 || matrixRange != null)
                    {
                        this.mnuContCreateRange.Enabled = false;
                        mnuCreateRange.Enabled = false;
                    }
                    else
                    {
                        this.mnuContCreateRange.Enabled = true;
                        mnuCreateRange.Enabled = true;
                    }
                }
                this.contextMenu.Show(this, location);

            }
        }

        public override string GetShortName()
        {
            return "3DScatterPlot";
        }

        public override string GetDescription()
        {
            return "Draws 3D Scatter plot";
        }

        public override string GetMenuText()
        {
            return "&3D Scatter";
        }

        public override string GetHintText()
        {
            return "3D Scatter Plot";
        }

        /// <summary>
        /// Reads the shape undo depth from the editor configuration, defaulting to 10. Antialiased
        /// graphics and text are turned off if any value in the antialias configuration is the
        /// string False, and turned on otherwise. A missing or empty configuration leaves the
        /// chart's setting unchanged, and a null app skips both steps.
        /// </summary>
        public override bool Initialize(ELROTIA.Interfaces.IApplication app)
        {
            this.app = app;
            if (app != null)
            {
                int undoSize = 10;
                Dictionary<string, string> configs = app.GetConfiguration(@"ELROTIA.Plugins.MatrixViewer.Editor");
                if (configs != null && configs.Count > 0 && configs.ContainsKey("UndoSize"))
                {                    
                    undoSize = Convert.ToInt32(configs["UndoSize"]);
                }
                shp.BuffSize = undoSize;
                Dictionary<string, string> plotconfigs = app.GetConfiguration("antialias");
                if (plotconfigs != null && plotconfigs.Count > 0)
                {
                    if (plotconfigs.ContainsValue("False"))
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
        
        public override void Refresh()
        {
            InvalidateFlexChart();
        }
        
        /// <summary>
        /// Disposes the chart, the pen and the three combos after the base cleanup, and drops the
        /// helper and data references.
        /// </summary>
        public override void Terminate()
        {
            base.Terminate();
            if (this.flexChart != null)
                this.flexChart.Dispose();
            if (this.penDraw != null)
                this.penDraw.Dispose();
            this.SelectedPoints = null;
            this.dataSetPoint = null;
            this.flexChartHelper = null;
            this.flexShapeHelper = null;
            this.flexShapeProperties = null;
            if (this.cmbColumnX != null)
                cmbColumnX.Dispose();
            if (this.cmbColumnY != null)
                cmbColumnY.Dispose();
            if (this.cmbColumnZ != null)
                cmbColumnZ.Dispose();
        }

        public override string GetVersion()
        {
            return "1.0";
        }

        public override System.Drawing.Image GetIcon()
        {
            return FlexPlotResources._3d_scatter_plot_16;
        }

        public override bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        /// <summary>
        /// Writes only the plot's full type name inside a plot element.
        /// </summary>
        public override string GetXML()
        {
            return "<plot>" + this.GetType().FullName + "</plot>";
        }

        /// <summary>
        /// Lets the user pick a matrix and ranges, records them in metadata under selrow, selcol,
        /// sellayer and transpose, and plots a wrapper over that choice. For three or more
        /// dimensions, the layer comes from the row range, else the column range, else the dialog's
        /// layer. A row-by-column choice marks the plot transposed and disables sample grouping; a
        /// variable choice enables grouping. Cancelling returns true and changes nothing.
        /// </summary>
        public override bool ShowViewerDialog(SelectionType viewerSelType)
        {
            SetOverLay(true);
            frmPlotScope scope = new frmPlotScope(this.app, this);
            if (viewerSelType == SelectionType.RowXcol)
            {
                scope.VariableType = false;
            }
            else
            {
                scope.VariableType = true;
            }
            scope.HideAdvancedSettings();
            if (scope.ShowDialog() == DialogResult.OK)
            {
                if (scope.SelectedMatrix == null)
                    return false;
                string rowrange = null;
                string colrange = null;
                if (scope.SelectedRowRange != null)
                {
                    rowrange = scope.SelectedRowRange.Range;
                }
                if (scope.SelectedColRange != null)
                {
                    colrange = scope.SelectedColRange.Range;
                }
                if (rowrange != null)
                {
                    metadata.Add("selrow", rowrange);
                }
                if (colrange != null)
                {
                    metadata.Add("selcol", colrange);
                }
                IMatrix matToCheck = null;
                if (scope.SelectedMatrix.GetDimensionCount() >= 3)
                {
                    int layer = 0;
                    if (scope.SelectedRowRange != null)
                    {                        
                        layer = scope.SelectedRowRange.LayerIndex;
                    }
                    else if (scope.SelectedColRange != null)
                    {                        
                        layer = scope.SelectedColRange.LayerIndex;
                    }
                    else
                    {
                        layer = scope.SelectedLayer;
                    }
                    metadata.Add("sellayer", layer.ToString());
                    matToCheck = new MatrixTransWrapper(scope.SelectedMatrix, rowrange, colrange, layer);
                }
                else
                {
                    matToCheck = new MatrixTransWrapper(scope.SelectedMatrix, rowrange, colrange,
                        !scope.VariableType);
                }

                if (!scope.VariableType)
                {
                    metadata.Add("transpose", "true");
                    transposed = true;
                    if (!this.SetMatrix(matToCheck))
                        return false;
                    if (this.mnuSampleGroup != null)
                    {
                        mnuSampleGroup.Enabled = false;
                        mnuContSampleGroup.Enabled = false;
                    }
                }
                else
                {
                    if (!this.SetMatrix(matToCheck))
                        return false;
                    this.EnableSampleGrouping();
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the plot from saved metadata. It records the matrix name, then wraps the matrix
        /// in a view over the saved rows and columns. With a saved layer the wrapper is built for
        /// that layer and the transpose entry is not read; otherwise the transpose flag is applied.
        /// this.metadata keeps the caller's dictionary, so the caller sees the matrix entry.
        /// </summary>
        public override bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
        {            
            if (mat == null)
                return false;
            this.metadata = metaData;
            if (!metadata.ContainsKey("matrix"))
            {
                metadata.Add("matrix", mat.GetInternalName());
            }
            else
                metadata["matrix"] = mat.GetInternalName();
            string selLayer = null;
            string selrow = null;
            string selcol = null;
            if (metadata != null && metadata.Count > 0)
            {
                if (metadata.ContainsKey("sellayer"))
                    selLayer = metadata["sellayer"];
                if (!string.IsNullOrEmpty(selLayer))
                {
                    if (metadata.ContainsKey("selrow"))
                        selrow = metadata["selrow"];
                    if (metadata.ContainsKey("selcol"))
                        selcol = metadata["selcol"];
                    mat = new MatrixTransWrapper(mat, selrow, selcol, Convert.ToInt32(selLayer));
                    return SetMatrix(mat);
                }
                transposed = false;
                if (metadata.ContainsKey("transpose") && metadata["transpose"].ToString() == "true")
                {
                    transposed = true;
                }
                if (metadata.ContainsKey("selrow"))
                    selrow = metadata["selrow"];
                if (metadata.ContainsKey("selcol"))
                    selcol = metadata["selcol"];
                mat = new MatrixTransWrapper(mat, selrow, selcol, transposed);
            }
            return SetMatrix(mat);
        }
      
        /// <summary>
        /// Accepts only matrices with 2 or 3 dimensions, at least one row, and a type other than
        /// complex or string. Otherwise it clears the header, flashes a status message and returns
        /// false. On success it builds menus, builds the navigation strip on first use, refills the
        /// combos and selects columns, which replots, and then returns to normal mode.
        /// </summary>
        public override bool SetMatrix(IMatrix matrix)
        {
            if (matrix == null || (matrix.GetDimensionCount() != 2 && matrix.GetDimensionCount() != 3) || matrix.GetSize(0) <= 0
                || matrix.GetDataType() == DataType.Complex ||
                matrix.GetDataType() == DataType.String)
            {
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                app.SetStatusBarTextBlink("Invalid matrix type.", 0);
                return false;
            }
            CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                Add3DScatterPlotSpecifics();
                navigationToolbarCreated = true;
            }
            matrixData = matrix;
            flexChart.ChartArea.Location = new Point(0, 0); 
            flexChart.Header.Visible = false;

            allowEvenlyDistributedSampleSelection = true;
            // Clearing the items resets each combo's selection, so ChangePlotColumns returns early
            // until all three are selected again below.
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnZ.Items.Clear();
            FillCombo(matrixData, cmbColumnX, 1);
            FillCombo(matrixData, cmbColumnY, 1);
            FillCombo(matrixData, cmbColumnZ, 1);
            // With at least three listed columns, the axes start on the first three. With fewer,
            // all three start on the first column. With none, nothing is selected and nothing is
            // plotted.
            if (cmbColumnX.Items.Count > 2 && cmbColumnY.Items.Count > 2 && cmbColumnZ.Items.Count > 2)
            {
                cmbColumnX.SelectedIndex = 0;
                cmbColumnY.SelectedIndex = 1;
                cmbColumnZ.SelectedIndex = 2;
            }
            else
            {
                if (cmbColumnX.Items.Count > 0)
                    cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                    cmbColumnY.SelectedIndex = 0;
                if (cmbColumnZ.Items.Count > 0)
                    cmbColumnZ.SelectedIndex = 0;
            }
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            ResetToolbox();
            strpNormal.Checked = true;
            this.Mode_Normal(); 
            return true;
        }

        /// <summary>
        /// Creates the grid on first use, then shows only the selected columns through a wrapper
        /// whose column range is the three 1-based combo positions; indices 0, 2 and 3 give the
        /// range "1,3,4".
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (grid == null)
                CreateNumericalGrid();
            if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && cmbColumnZ.Items.Count > 0 && grid != null)
            {
                IMatrix matToSet = null;
                matToSet = new MatrixTransWrapper(matrixData,
                    null, (cmbColumnX.SelectedIndex + 1).ToString() + "," +
                    (cmbColumnY.SelectedIndex + 1).ToString() + "," + (cmbColumnZ.SelectedIndex + 1).ToString());
                ((IMatrixViewer)grid).SetMatrix(matToSet);
            }
        }
    
        /// <summary>
        /// In numeric view the grid's selection is returned instead of the chart's marked points.
        /// </summary>
        public override List<int>[] GetSelection()
        {
            if(mnuNumerical.Checked)
                return ((IMatrixViewer)grid).GetSelection();
            return selectedPoints;
        }

        public override ELROTIA.Interfaces.IMatrix GetMatrix()
        {
            return matrixData;
        }

        public override string GetName()
        {
            return "3D Scatter Plot";
        }        

        public override void SetSelection(List<int>[] list)
        {            
        }

        /// <summary>
        /// Keeps the range, which later disables Create Range in the context menu, and plots the
        /// range's data under the range's name.
        /// </summary>
        public override bool SetMatrixRange(ELROTIA.Interfaces.MatrixRange range)
        {
            if (range == null || range.ParentMatrix == null)
                return false;
            matrixRange = range;
            IMatrix mat = range.GetAsMatrix(true);            
            mat.SetName(range.Name);
            return SetMatrix(mat);
        }

        public override ELROTIA.Interfaces.MatrixRange GetMatrixRange()
        {
            return matrixRange;
        }        

        /// <summary>
        /// A read-only plot disables the chart control, so the chart takes no mouse or keyboard
        /// input until SetReadonly(false) enables it again.
        /// </summary>
        public override void SetReadonly(bool value)
        {
            readOnlyPlot = value;
            if (readOnlyPlot)
            {
                flexChart.Enabled = false;
            }
            else
                flexChart.Enabled = true;
        }        
    }
}
