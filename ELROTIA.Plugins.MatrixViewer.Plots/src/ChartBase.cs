/*
 * Provides an abstract WinForms plot control that builds the shared toolstrips, main-menu items
 * and context menu, and routes each click to a virtual operation that derived plots override.
 * Initialize must store the host application first. CreateMenuAndToolbars must then build every
 * menu item and button, and AddMenu and AddToolBar hand them to the host. The mode flags, the
 * selection array and a lazily loaded grid viewer are shared state: SwitchToNumericalMode and
 * SwitchToGraphicalMode flip between chart and grid, and the two switch methods toggle the same
 * items in all three places. DoSampleGroup derives per-row colours or symbol indices from one
 * column, and Terminate releases everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace ELROTIA.Plugins.MatrixViewer
{
    #region Base Plot

    /// <summary>
    /// Raised through InvokeAxisChangedEvent with the chart itself as the only argument, so
    /// listeners must query the chart for the new axis state.
    /// </summary>
    public delegate void AxisChangeHandler(object sender);
    /// <summary>
    /// Raised through InvokeCreateRangeEvent. The flag tells a listener whether the range was built
    /// against the Y matrix rather than the X matrix.
    /// </summary>
    public delegate void CreateRangeHandler(MatrixRangeAbstract set, bool onYmatrix);

    /// <summary>
    /// Most interface members are empty virtual stubs that return defaults (null, empty strings,
    /// false or -1). A derived plot overrides only the parts it actually draws or handles, while
    /// this class keeps the menu, toolbar and view-switching plumbing common to all plots.
    /// </summary>
    public abstract class ChartBase : UserControl, IMatrixViewer, IPlugin
    {
        /// <summary>
        /// The aliases share the numeric values of their targets, so FromTop, FirstNChar and
        /// Truncated compare equal to First. A switch statement over this enum cannot list an alias
        /// and its target as separate cases, because the compiler rejects duplicate case values.
        /// </summary>
        public enum LabelLayout { None, Full, First, Range, Last,
            // Names used by the result plots (ELROTIA.Plugins.ResultViewer)
            FromTop = First, FirstNChar = First, Truncated = First, FromEnd = Last, LastNChar = Last, TruncatedEnd = Last, FixedChar = Range }
        // showXAxisLabelOption and showPointValueOption: 0 hidden, 1 numbers, 2 names
        public enum ValueLabelOption { None, Default, All }

        public event AxisChangeHandler AxisChanged;
        public event CreateRangeHandler CreateRangeEvent;
        /// <summary>
        /// Raised through InvokePointSelectedEvent, for example after the evenly distributed sample
        /// dialog replaces the first selection list.
        /// </summary>
        public event PointsSelectedHandler PointsSelected;

        /// <summary>
        /// SetMetadata(dictionary) and SetMatrix(matrix, dictionary) replace this reference
        /// outright. Terminate sets it to null, and after that both the key-based SetMetadata and
        /// GetMetadata throw on their ContainsKey call.
        /// </summary>
        public Dictionary<string, string> metadata = new Dictionary<string, string>();
        /// <summary>
        /// This list is handed to the sample grouping dialog as its starting ranges and is
        /// reapplied when the Sample grouping toolbar button is switched back on.
        /// </summary>
        protected List<SampleRangeInfo> sampGroupRanges;

        /// <summary>
        /// GetRangeListFromString uses this as a range normaliser. Each call overwrites its Text,
        /// MinValue and MaxValue, so no parse state carries over between calls. Terminate disposes
        /// it.
        /// </summary>
        protected RangeParserControl parser = new RangeParserControl();
        /// <summary>
        /// This is passed to the grid when the numerical view opens, so the grid interprets the
        /// selection the same way the chart does.
        /// </summary>
        protected SelectionType selectionType = SelectionType.SampleSelection;
        /// <summary>
        /// SetPlotTitle writes the header text and makes the header visible, and GetPlotTitle reads
        /// the header back. Terminate sets it to null, so both methods throw after that.
        /// </summary>
        protected FlexPlotProperties plotProperties = new FlexPlotProperties();
        protected CustomChartHeader2D chartHeader = new CustomChartHeader2D();
        public string ChartType = String.Empty;
  
        /// <summary>
        /// SetPlotID fills these together. The two-argument overload leaves zPlotID as it was, so a
        /// 2D call after a 3D call keeps the old Z table.
        /// </summary>
        protected int[,] xPlotID;
        protected int[,] yPlotID;
        protected int[,] zPlotID;
        /// <summary>
        /// Assigning a non-null list through SetSampleOutliers or SetVariableOutliers enables the
        /// Mark Outliers button when the Select strip exists. Assigning null leaves the button's
        /// state unchanged.
        /// </summary>
        protected List<int> sampleOutlierList;
        protected List<int>[] variableOutlierList;

        /// <summary>
        /// Stored by SetXAxisLabelPrefix and SetYAxisLabelPrefix. This class only keeps them, and
        /// derived plots read them when building axis labels.
        /// </summary>
        protected string xAxisPrefix = String.Empty;
        protected string yAxisPrefix = String.Empty;

        protected TransparentTextBox txtTransBox;

        public bool autoScaleDisabled = false;
        protected  List<int> selRows;
        protected  List<int> selCols;

        /// <summary>
        /// Read only when the Edit menu and the context menu are first built. SetOverLay therefore
        /// has to run before CreateMenuAndToolbars for the Add Data items to exist at all.
        /// </summary>
        protected  bool overlay;
        /// <summary>
        /// ShowHelp forwards to the host only when both this and helpFile are non-null and
        /// non-empty. SetHelpLocation sets the two together.
        /// </summary>
        protected string helpDir;
        protected  string helpFile;

        /// <summary>
        /// The constructor loads these four cursors from embedded resources. They stay null when
        /// loading fails.
        /// </summary>
        protected Cursor curZoomIn = null;
        protected Cursor curZoomOut = null;
        protected Cursor curDrag = null;
        protected Cursor curOver = null;

        public bool transposed = false;

        /// <summary>
        /// This default matches the text SetOptimalPC writes for a value of 0 or below, so the
        /// tooltip reads the same before and after such a call.
        /// </summary>
        protected string optimalPCToolTip = "No PC is suggested";
        /// <summary>
        /// This is true while this chart's items sit in the host's Edit and View menus. AddMenu
        /// sets it and RemoveMenu clears it, and the pair uses it to avoid saving the chart's own
        /// items as host items.
        /// </summary>
        protected bool chartFocused = false;
        /// <summary>
        /// AddToolBar sets this and RemoveToolbar clears it. RemoveToolbar changes only this flag
        /// and does not take the strips back from the host.
        /// </summary>
        protected bool toolbarVisible = false;
        /// <summary>
        /// Once set by DisableCreateRange, this keeps both Create Range items off through
        /// SwitchToGraphicalMode and UpdateMatrix. Nothing in this class sets it back to false.
        /// </summary>
        protected bool createRangeDisabled = false;

        protected int optimalPC;

        /// <summary>
        /// Both arrays have one entry per matrix row. DoSampleGroup fills one of them depending on
        /// the colour or symbol choice, and leaves the other one as it was.
        /// </summary>
        protected Color[] sampleGroupColors;
        protected int[] sampleGroupSymbolIndexList;

        /// <summary>
        /// Each SetAxisMinMax method sets its flag together with the two bounds. Nothing in this
        /// class clears the flags again.
        /// </summary>
        protected bool customXMinMax; protected bool customYMinMax;protected bool customZMinMax;
        protected double axisXMin; protected double axisXMax;protected double axisYMin;
        protected double axisYMax;protected double axisZMin; protected double axisZMax;

        protected string customXText; protected string customYText;protected string customZText;
      
        #region Toolstrip Menus

        /// <summary>
        /// SwitchToNumericalMode sets this and SwitchToGraphicalMode clears it. While it is set,
        /// LostFocus keeps the menus and toolbars, and AddToolBar is allowed to hand the strips to
        /// the host again.
        /// </summary>
        protected bool cmbFocused = false;
        /// <summary>
        /// Set when the grid gains focus or the numerical view opens. No code here sets it back to
        /// false, so after the first numerical view LostFocus acts whenever cmbFocused is false.
        /// </summary>
        protected bool numericalViewFocused = false;
        protected bool modifierKeysPressed = false;
        #region Toolstrip Menu

        /// <summary>
        /// AddMenu fills these with the host's original Edit and View items, and RemoveMenu puts
        /// them back. Terminate sets both lists to null.
        /// </summary>
        protected List<ToolStripItem> mnuEditOld = new List<ToolStripItem>();
        protected List<ToolStripItem> mnuViewOld = new List<ToolStripItem>();

        #endregion
        #endregion
        /// <summary>
        /// Initialize stores this. UpdateMatrix, AddMenu and AddToolBar return early when it is
        /// null, while Print, ShowHelp, CreateNumericalGrid and the dialog handlers call it
        /// directly.
        /// </summary>
        protected IApplication app;

        #region Sample Grouping Parameters
        /// <summary>
        /// DoSampleGroup sets these before it checks the data type, so they can change even when
        /// grouping is refused. sampGrpVariable is a 1-based column number.
        /// </summary>
        public bool sampleGroupMode=false;
        public bool sampleGroupByColor=true;
        /// <summary>
        /// Holds the bin edges from DoSampleGroup. It has noOfGroup + 2 entries because the maximum
        /// is appended twice.
        /// </summary>
        protected List<double> sampleGroups;
        public int sampNoOfGroup=5;
        public int sampGrpVariable=1;
        public int sampGrpMark=1;
        #endregion

        /// <summary>
        /// The data currently plotted. AddData_Click may replace it with a row-wise VirtualMatrix
        /// that wraps the old matrix together with the new one.
        /// </summary>
        protected IMatrix matrixData;
        /// <summary>
        /// A non-null matrix set through SetUncertaintyLimitMatrix enables the Uncertainty Limit
        /// menu item.
        /// </summary>
        protected IMatrix uncertLimMatrix;
        /// <summary>
        /// The evenly distributed selection dialog needs this matrix. The Mark menu item and the
        /// toolbar button read it only when they are built.
        /// </summary>
        private IMatrix scoresMatrix;
        /// <summary>
        /// While this is non-null, UpdateMatrix keeps both Create Range items disabled.
        /// </summary>
        protected MatrixRange matrixRange;
        protected bool readOnlyPlot = false;
        /// <summary>
        /// Set by SetOptimalComponent. It is not reset when SetOptimalPC is later called directly.
        /// </summary>
        protected bool isComponent = false;

        protected int drawType;
        /// <summary>
        /// Holds the drawn shapes and their undo history. Mode_Draw, Undo, Redo and
        /// SetUndoRedoStatus dereference it, so a derived plot must create it before any of them
        /// run.
        /// </summary>
        protected Shapes shp;

        public int showPointValueOption = 0;

        /// <summary>
        /// These flags decide each selection item's enabled state when menus and toolbars are
        /// built. SetSelectionModes updates both the flags and any items that already exist.
        /// </summary>
        protected bool allowEvenlyDistributedSampleSelection = false;
        protected bool allowOneByOneSelection = false;
        protected bool allowRectangleSelection = false;
        protected bool allowLassoSelection = false;

        /// <summary>
        /// Set by AllowNavigation. This class only stores the value.
        /// </summary>
        protected bool allowNavigation=false;

        /// <summary>
        /// One list per selection slot, and all three start as null. In graphical mode GetSelection
        /// returns this array as it is, and the evenly distributed dialog replaces slot 0.
        /// </summary>
        protected List<int>[] selectedPoints=new List<int>[3];

        public bool showXOrigin = true;
        public bool showYOrigin = true;
        public LabelLayout pointValueLabelLayout = LabelLayout.Full;
        public int pointValueLabelFromChar = 1;
        public int pointValueLabelToChar = 5;
        public Font pointValueLabelFont = new Font("Arial", 8f, FontStyle.Regular);
        public int showXAxisLabelOption = 1;
        public int showYAxisLabelOption = 1;
        public LabelLayout xAxisLabelLayout = LabelLayout.Full;
        public int xAxisLabelFromChar = 1;
        public int xAxisLabelToChar = 5;
        public Font xAxisLabelFont = new Font("Arial", 8f, FontStyle.Regular);
        /// <summary>
        /// A non-empty list means CreateEditMenu has already run, and AddMenu copies these items
        /// into the host's Edit menu. Terminate sets it to null, so a later CreateEditMenu throws
        /// on Count.
        /// </summary>
        protected ArrayList EditMenuItems = new ArrayList();
        protected ArrayList ViewMenuItems = new ArrayList();

        /// <summary>
        /// Most actions exist three times: a main-menu item (mnu), a context item (mnuCont) and a
        /// toolstrip button (strp). The switch, reset and enable methods update all three together
        /// so that their checked and enabled states match.
        /// </summary>
        protected ToolStripMenuItem mnuMark;
        protected ToolStripMenuItem mnuDraw;
        protected ToolStripMenuItem mnuContMark;
        protected ToolStripMenuItem mnuContDraw;
        /// <summary>
        /// The numerical view. It is loaded lazily by CreateNumericalGrid and docked over the chart
        /// inside this control.
        /// </summary>
        protected Control grid;
        protected ToolStripMenuItem mnuUndo;
        protected ToolStripMenuItem mnuRedo;
        protected ToolStripMenuItem mnuAddData;
        protected ToolStripMenuItem mnuCreateRange;
        protected ToolStripMenuItem mnuSampleGroup;
        protected ToolStripMenuItem mnuCut;
        protected ToolStripMenuItem mnuCopy;
        protected ToolStripMenuItem mnuCopyAll;
        protected ToolStripMenuItem mnuPaste;
        protected ToolStripMenuItem mnuDelete;
        protected ToolStripMenuItem mnuLine;
        protected ToolStripMenuItem mnuArrow;
        protected ToolStripMenuItem mnuRectangle;
        protected ToolStripMenuItem mnuEllipse;
        protected ToolStripMenuItem mnuText;
        protected ToolStripMenuItem mnuOnebyone;
        protected ToolStripMenuItem mnuRectangleSelection;
        protected ToolStripMenuItem mnuLasso;
        protected ToolStripMenuItem mnuUnmark;
        protected ToolStripMenuItem mnuReverseMark;
        protected ToolStripMenuItem mnuGraphical;
        protected ToolStripMenuItem mnuNumerical;
        protected ToolStripMenuItem mnuAutoScale;
        protected ToolStripMenuItem mnuFrameScale;
        protected ToolStripMenuItem mnuZoomIn;
        protected ToolStripMenuItem mnuZoomOut;
        protected ToolStripMenuItem mnuTrendLines;
        protected ToolStripMenuItem mnuRegressionLine;
        protected ToolStripMenuItem mnuTargetLine;
        protected ToolStripMenuItem mnuUncertLimit;
        protected ToolStripMenuItem mnuLegend;
        protected ToolStripMenuItem mnuProperty;
        protected ToolStripMenuItem mnuFullScreen;
        protected ToolStripMenuItem mnuContView;
        protected ToolStripMenuItem mnuContGraphicalView;
        protected ToolStripMenuItem mnuContNumericalView;
        protected ToolStripMenuItem mnuContAddData;
        protected ToolStripMenuItem mnuContCreateRange;
        protected ToolStripMenuItem mnuContSampleGroup;
        protected ToolStripMenuItem mnuContCopy;
        protected ToolStripMenuItem mnuContCopyAll;
        protected ToolStripMenuItem mnuContSaveAs;
        protected ToolStripMenuItem mnuContAutoScale;
        protected ToolStripMenuItem mnuContEvenlyDistributed;
        protected ToolStripMenuItem mnuContOnebyone;
        protected ToolStripMenuItem mnuContRectanguleSelection;
        protected ToolStripMenuItem mnuContLasso;
        protected ToolStripMenuItem mnuContUnmarkAll;
        protected ToolStripMenuItem mnuContReverseMark;
        protected ToolStripMenuItem mnuContLine;
        protected ToolStripMenuItem mnuContArrow;
        protected ToolStripMenuItem mnuContRectangle;
        protected ToolStripMenuItem mnuContEllipse;
        protected ToolStripMenuItem mnuContText;
        protected ToolStripMenuItem mnuContPrint;
        protected ToolStripMenuItem mnuContProperties;
        protected ToolStrip strpView;
        protected ToolStrip strpMark;
        protected ToolStrip strpDraw;
        /// <summary>
        /// This class never creates this strip, and every use checks it for null. A derived plot
        /// may add it.
        /// </summary>
        protected ToolStrip strpNavigate;
        protected ToolStripLabel labelX;
        protected ToolStripLabel labelY;
        protected ToolStripButton strpEvenlyDistributedSamples;
        protected ToolStripButton strpMarkOneByOne;
        protected ToolStripButton strpMarkRectangle;
        protected ToolStripButton strpMarkLasso;
        protected ToolStripButton strpMarkSig;
        protected ToolStripButton strpMarkOutlier;
        protected ToolStripButton strpUnMarkAll;
        protected ToolStripButton strpReverseMark;
        protected ToolStripButton strpLine;
        protected ToolStripButton strpRectangle;
        protected ToolStripButton strpEllipse;
        protected ToolStripButton strpArrow;
        protected ToolStripButton strpText;
        protected ToolStripButton strpXnext;
        protected ToolStripButton strpXback;
        protected ToolStripButton strpYPrev;
        protected ToolStripButton strpYNext;
        protected ToolStripButton strpZPrev;
        protected ToolStripButton strpZNext;
        protected ToolStripButton strpOptPC;
        protected ToolStripButton strpRegressionLine;
        protected ToolStripButton strpTargetLine;
        protected ToolStripButton strpStatTable;
        protected ToolStripButton strpGraphical;
        protected ToolStripButton strpNumerical;
        protected ToolStripButton strpUndo;
        protected ToolStripButton strpRedo;
        protected ToolStripButton strpCopy;
        protected ToolStripButton strpZoomin;
        protected ToolStripButton strpZoomout;
        protected ToolStripButton strpFullScreen;
        protected ToolStripButton strpAutoscale;
        protected ToolStripButton strpProperties;
        protected ToolStripButton strpSampleGroup;
        protected ToolStripButton strpFrameScale;
        protected ToolStripButton strpNormal;
        protected ToolStrip strpType;
          
        #region Draw, Normal, rectangle and lasso selection mode

        /// <summary>
        /// Only normalMode starts as true. Mode_Normal clears the other flags, and each selection
        /// method or Mode_Draw then sets exactly its own one.
        /// </summary>
        protected bool normalMode = true;
        protected bool drawMode;
        protected bool rectangleSelection;
        protected bool lassoSelection;
        protected bool oneByOneSelection;
        protected bool frameScaleSelection;

        #endregion

        #region Plot
        /// <summary>
        /// Measures text with a Graphics of the control that is freed at once: one left to the
        /// finalizer thread deadlocks Mono's X11 drawing.
        /// </summary>
        protected static SizeF MeasureString(Control c, string text, Font font)
        {
            // The using block disposes the Graphics before the size is returned. The size is
            // measured in that Graphics' page units for the given font.
            using (Graphics g = c.CreateGraphics())
                return g.MeasureString(text, font);
        }

        /// <summary>
        /// The matrix column of a column combo item: string columns of a mixed matrix are not
        /// listed, so the items after them are shifted.
        /// </summary>
        protected int GetMatrixColumn(int comboIndex)
        {
            // A non-mixed matrix lists every column in the combo, so the combo index is already
            // the column index.
            if (matrixData.GetDataType() != DataType.Mixed)
                return comboIndex;
            int count = -1;
            for (int c = 0; c < matrixData.GetSize(1); c++)
            {
                // The && short-circuits, so count advances only on non-string columns. For
                // example, with columns numeric, string, numeric and combo index 1: column 0 makes
                // count 0, column 1 is skipped, and column 2 makes count 1, so 2 is returned.
                if (matrixData.GetColumnDataType(c) != DataType.String && ++count == comboIndex)
                    return c;
            }
            // When the index goes past the last non-string column, it is returned unchanged.
            return comboIndex;
        }

        /// <summary>
        /// The control fills its parent. Enter and Leave are forwarded to the virtual GotFocus and
        /// LostFocus, so overrides can react to focus without handling the events themselves.
        /// </summary>
        public ChartBase()
        {
            this.BackColor = SystemColors.Window;
            this.Dock= DockStyle.Fill;

            this.Enter += new EventHandler(ChartBase_Enter);
            this.Leave += new EventHandler(ChartBase_Leave);
            // Cursor loading failures are swallowed. The cursors then stay null, and Terminate
            // checks for null before disposing them.
            try
            {
                // Each cursor is built from a resource byte stream. A failure partway through
                // leaves the cursors loaded before it set and the rest null.
                curZoomIn = new Cursor(new System.IO.MemoryStream(FlexPlotResources.zoomin));
                curZoomOut = new Cursor(new System.IO.MemoryStream(FlexPlotResources.zoomout));
                curDrag = new Cursor(new System.IO.MemoryStream(FlexPlotResources.drag));
                curOver = new Cursor(new System.IO.MemoryStream(FlexPlotResources.over));                
            }
            catch (Exception)
            { }
        }

        #endregion
        #region ChartBase Generic Functions for Toolbars

        /// <summary>
        /// Leaving the control calls LostFocus, which may give the host's menus back depending on
        /// the focus flags.
        /// </summary>
        private void ChartBase_Leave(object sender, EventArgs e)
        {
            LostFocus();
        }

        private void ChartBase_Enter(object sender, EventArgs e)
        {
            GotFocus();
        }

        #region Plot Toolstrip

        /// <summary>
        /// Builds the Plot strip: undo and redo, the view pair, copy, scaling, zoom, properties,
        /// sample grouping and the pointer. Undo and Redo start disabled, and SetUndoRedoStatus
        /// later enables them from the shape history.
        /// </summary>
        private void CreatePlotToolStrip(ToolStrip strp)
        {
            strp.GripStyle = ToolStripGripStyle.Hidden;
            #region Undo/Redo
            this.strpUndo = new ToolStripButton(null, FlexPlotResources.Undo_24, new EventHandler(this.Undo_OnClick));
            this.strpUndo.ToolTipText = "Undo (Ctrl+Z)";
            this.strpUndo.Name = "sUndo";
            this.strpUndo.Enabled = false;
            strp.Items.Add(this.strpUndo);
            this.strpRedo = new ToolStripButton(null, FlexPlotResources.Redo_24, new EventHandler(this.Redo_OnClick));
            this.strpRedo.ToolTipText = "Redo (Ctrl+Y)";
            this.strpRedo.Name = "sRedo";
            this.strpRedo.Enabled = false;
            strp.Items.Add(this.strpRedo);
            strp.Items.Add(new ToolStripSeparator());
            #endregion

            #region Graphical/Numerical
            strpGraphical = new ToolStripButton(null, FlexPlotResources.Graphical_24, new EventHandler(this.graphicalView_Click));
            strpGraphical.ToolTipText = "Graphical View";
            strpGraphical.Name = "sGraphical";
            // CheckOnClick is off, so a click does not toggle the check. Only the two Switch
            // methods change the checked state of this pair.
            strpGraphical.CheckOnClick = false;
            strpGraphical.Enabled = true;
            strpGraphical.Checked = true;
            strp.Items.Add(strpGraphical);
            strpNumerical = new ToolStripButton(null, FlexPlotResources.numerical_24, new EventHandler(this.numericalView_Click));
            strpNumerical.ToolTipText = "Numerical View";
            strpNumerical.Name = "sNumerical";
            strpNumerical.CheckOnClick = false;
            strpNumerical.Enabled = true;
            strpNumerical.Checked = false;
            strp.Items.Add(strpNumerical);
            strp.Items.Add(new ToolStripSeparator());
            #endregion

            #region Copy, FullScreen, Autoscale
            this.strpCopy = new ToolStripButton(null, FlexPlotResources.CopyHS, new EventHandler(this.Copy_Click));
            this.strpCopy.ToolTipText = "Copy";
            this.strpCopy.Name = "sCopy";
            this.strpCopy.Enabled = true;
            strp.Items.Add(this.strpCopy); 
            strpFullScreen = new ToolStripButton(null, FlexPlotResources.full_screen_24, new EventHandler(this.FullScreen_OnClick));
            strpFullScreen.ToolTipText = "Full Screen";
            strpFullScreen.Name = "sFullScreen";
            strpFullScreen.Enabled = true;
            strp.Items.Add(strpFullScreen);
            strpAutoscale = new ToolStripButton(null, FlexPlotResources.auto_scale_24, new EventHandler(this.ResetScale_Click));
            strpAutoscale.ToolTipText = "Auto Scale";
            strpAutoscale.Name = "sAutoscale";
            strpAutoscale.Enabled = true;
            strp.Items.Add(strpAutoscale);
            strpFrameScale = new ToolStripButton(null, FlexPlotResources.FrameSelect, new EventHandler(this.FrameScale_OnClick));
            strpFrameScale.ToolTipText = "Frame Scale";
            strpFrameScale.Name = "sFramescale";
            strpFrameScale.Enabled = true;
            strp.Items.Add(strpFrameScale);
            strpZoomin = new ToolStripButton(null, FlexPlotResources.ZoomIn_24, new EventHandler(this.ZoomIn_OnClick)); 
            strpZoomin.ToolTipText = "Zoom In";
            strpZoomin.Name = "sZoomin";
            strpZoomin.Enabled = true;
            strp.Items.Add(strpZoomin);
            strpZoomout = new ToolStripButton(null, FlexPlotResources.ZoomOut_24, new EventHandler(this.ZoomOut_OnClick));
            strpZoomout.ToolTipText = "Zoom Out";
            strpZoomout.Name = "sZoomout";
            strpZoomout.Enabled = true;
            strp.Items.Add(strpZoomout);
            strpProperties = new ToolStripButton(null, FlexPlotResources.properties_24, new EventHandler(this.Properties_OnClick));
             strpProperties.ToolTipText = "Properties";
            strpProperties.Name = "sProperties";
            strpProperties.Enabled = true;
            strp.Items.Add(strpProperties);
            strpSampleGroup = new  ToolStripButton(null, FlexPlotResources.sampGroup, new EventHandler(this.SampleGroup_OnClick));
            strpSampleGroup.ToolTipText = "Sample grouping";
            strpSampleGroup.Name = "sSampleGroup";
             // This button starts disabled. EnableSampleGrouping turns on only the two menu items
             // and not this button.
             strpSampleGroup.Enabled = false;
            strp.Items.Add(strpSampleGroup);
            #endregion

            // The pointer button goes through Normal_OnClick, which clears all draw and selection
            // modes.
            strpNormal = new ToolStripButton(null, FlexPlotResources.cursor, new EventHandler(this.Normal_OnClick));
            strpNormal.ToolTipText = "Pointer";
            strpNormal.Name = "Normal";
            strpNormal.Enabled = true;
            strp.Items.Add(strpNormal);         
        }

        #endregion
        #region Property or Functions
        /// <summary>
        /// This only stores the matrix. The evenly distributed button and menu item decide their
        /// enabled state when they are built, so this call must come before CreateMenuAndToolbars
        /// to affect them.
        /// </summary>
        public void SetScoresMatrix(IMatrix scores)
        {
            scoresMatrix = scores;
        }
        #endregion

        #region Context Menu 
        /// <summary>
        /// Built once by CreateContextMenu. The grid shares it, so changes to its items also show
        /// in the numerical view.
        /// </summary>
        protected ContextMenuStrip contextMenu;

        #region Context Menu
        /// <summary>
        /// Builds the context menu once and reuses it on later calls. The Add Data item exists only
        /// when overlay was set before the first call.
        /// </summary>
        private void CreateContextMenu()
        {
            if (contextMenu == null)
            {
                #region Main Items
                contextMenu = new ContextMenuStrip();
                mnuContView = new ToolStripMenuItem("View");
                mnuContView.Name = "mnuView";
                contextMenu.Items.Add(mnuContView);
                if (overlay)
                {
                    mnuContAddData = new ToolStripMenuItem("Add &Data...", null);
                    mnuContAddData.Checked = false;
                    mnuContAddData.Click += new EventHandler(AddData_Click);
                    contextMenu.Items.Add(mnuContAddData);
                }
                #endregion

                #region View Items
                // Starts checked to match the Graphical button, because every chart opens in
                // graphical view.
                mnuContGraphicalView = new ToolStripMenuItem("&Graphical View", FlexPlotResources.Graphical_16);
                mnuContGraphicalView.Checked = true;
                mnuContGraphicalView.Click += new EventHandler(this.graphicalView_Click);
                mnuContView.DropDownItems.Add(mnuContGraphicalView);
                mnuContNumericalView = new ToolStripMenuItem("&Numerical View", FlexPlotResources.numerical_16);
                mnuContNumericalView.Name = "mnuNumericalView";
                mnuContNumericalView.Click += new EventHandler(this.numericalView_Click);
                mnuContView.DropDownItems.Add(mnuContNumericalView);
                #endregion

                mnuContCreateRange = new ToolStripMenuItem("Cr&eate Range");
                mnuContCreateRange.Name = "mnuCreateRange";
                mnuContCreateRange.Click += new EventHandler(CreateRange_Click);
                contextMenu.Items.Add(mnuContCreateRange);

                mnuContSampleGroup = new ToolStripMenuItem("Sa&mple Grouping");
                mnuContSampleGroup.Name = "mnuSampleGroup";
                mnuContSampleGroup.Click += new EventHandler(mnuSampleGroup_Click);
                // Starts disabled until EnableSampleGrouping runs. It is also disabled in the
                // numerical view and enabled again on the way back.
                mnuContSampleGroup.Enabled = false;
                contextMenu.Items.Add(mnuContSampleGroup);

                mnuContCopy = new ToolStripMenuItem("&Copy", FlexPlotResources.CopyHS);
                mnuContCopy.Name = "mnuCopy";
                mnuContCopy.Click += new EventHandler(Copy_Click);
                contextMenu.Items.Add(mnuContCopy);

                mnuContCopyAll = new ToolStripMenuItem("Copy A&ll");
                mnuContCopyAll.Name = "mnuCopyAll";
                mnuContCopyAll.Click += new EventHandler(mnuContCopyAll_Click);
                contextMenu.Items.Add(mnuContCopyAll);

                mnuContSaveAs = new ToolStripMenuItem("&Save Plot...");
                mnuContSaveAs.Name = "mnuSaveAs";
                mnuContSaveAs.Click += new EventHandler(mnuSaveAs_Click);
                contextMenu.Items.Add(mnuContSaveAs);

                mnuContAutoScale = new ToolStripMenuItem("Aut&o Scale", FlexPlotResources.auto_scale_16);
                mnuContAutoScale.Name = "mnuAutoScale";
                mnuContAutoScale.Click += new EventHandler(ResetScale_Click);
                contextMenu.Items.Add(mnuContAutoScale);

                mnuContMark = new ToolStripMenuItem("Mark");
                mnuContMark.Name = "mnuMark";
                contextMenu.Items.Add(mnuContMark);
                mnuContEvenlyDistributed = new ToolStripMenuItem("Evenly Distributed Samples Only...", FlexPlotResources.EvenlyDistributed_16);
                mnuContEvenlyDistributed.Name = "mnuContEvenlyDistributed";
                // Evenly distributed selection needs a scores matrix. If SetScoresMatrix is called
                // after this menu is built, the item stays disabled.
                if (this.allowEvenlyDistributedSampleSelection && this.scoresMatrix != null)
                {
                    mnuContEvenlyDistributed.Enabled = true;
                }
                else
                {
                    mnuContEvenlyDistributed.Enabled = false;
                }
                mnuContEvenlyDistributed.Click += new EventHandler(this.mnuContEvenlyDistributed_Click);
                mnuContMark.DropDownItems.Add(mnuContEvenlyDistributed);
                mnuContOnebyone = new ToolStripMenuItem("One By One", FlexPlotResources.OneSelect);
                mnuContOnebyone.Name = "mnuOneByOne";
                // The allow flags are copied at build time. SetSelectionModes updates this item
                // later if the flags change.
                if (this.allowOneByOneSelection)
                {
                    mnuContOnebyone.Enabled = true;
                }
                else
                {
                    mnuContOnebyone.Enabled = false;
                }
                mnuContOnebyone.Click += new EventHandler(MarkOnebyone_OnClick);
                mnuContMark.DropDownItems.Add(mnuContOnebyone);
                mnuContRectanguleSelection = new ToolStripMenuItem("Rectangular", FlexPlotResources.RectSelect);
                mnuContRectanguleSelection.Name = "mnuRectangleSelection";
                if (this.allowRectangleSelection)
                {
                    mnuContRectanguleSelection.Enabled = true;
                }
                else
                {
                    mnuContRectanguleSelection.Enabled = false;
                }
                mnuContRectanguleSelection.Click += new EventHandler(MarkRectangular_OnClick);
                mnuContMark.DropDownItems.Add(mnuContRectanguleSelection);
                mnuContLasso = new ToolStripMenuItem("Lasso", FlexPlotResources.Lasso_24);
                mnuContLasso.Name = "mnuLasso";
                if (this.allowLassoSelection)
                {
                    mnuContLasso.Enabled = true;
                }
                else
                {
                    mnuContLasso.Enabled = false;
                }
                mnuContLasso.Click += new EventHandler(MarkLasso_OnClick);
                mnuContMark.DropDownItems.Add(mnuContLasso);

                mnuContMark.DropDownItems.Add(new ToolStripSeparator());

                mnuContUnmarkAll = new ToolStripMenuItem("Unmark All", FlexPlotResources.Unmark);
                mnuContUnmarkAll.Name = "mnuUnmarkAll";
                mnuContUnmarkAll.Click += new EventHandler(UnmarkAll_OnClick);
                mnuContMark.DropDownItems.Add(mnuContUnmarkAll);
                mnuContReverseMark = new ToolStripMenuItem("Reverse Marking", FlexPlotResources.ReverseMark);
                mnuContReverseMark.Name = "mnuReverseMark";
                mnuContReverseMark.Click += new EventHandler(ReverseMark_OnClick);
                mnuContMark.DropDownItems.Add(mnuContReverseMark);

                // The Draw submenu mirrors the Draw strip, and each item calls the same handler as
                // its matching button.
                mnuContDraw = new ToolStripMenuItem("Draw");
                mnuContDraw.Name = "mnuDrawItem";
                contextMenu.Items.Add(mnuContDraw);
                mnuContLine = new ToolStripMenuItem("Line", FlexPlotResources.line_16);
                mnuContLine.Name = "mnuLine";
                mnuContLine.Click += new EventHandler(DrawLine_OnClick);
                mnuContDraw.DropDownItems.Add(mnuContLine);
                mnuContArrow = new ToolStripMenuItem("Arrow", FlexPlotResources.arrow_16);
                mnuContArrow.Name = "mnuArrow";
                mnuContArrow.Click += new EventHandler(DrawArrow_OnClick);
                mnuContDraw.DropDownItems.Add(mnuContArrow);
                mnuContRectangle = new ToolStripMenuItem("Rectangle", FlexPlotResources.rectangle_16);
                mnuContRectangle.Name = "mnuRectangle";
                mnuContRectangle.Click += new EventHandler(DrawRectangle_OnClick);
                mnuContDraw.DropDownItems.Add(mnuContRectangle);
                mnuContEllipse = new ToolStripMenuItem("Ellipse", FlexPlotResources.elipse_16);
                mnuContEllipse.Name = "mnuEllipse";
                mnuContEllipse.Click += new EventHandler(DrawEllipse_OnClick);
                mnuContDraw.DropDownItems.Add(mnuContEllipse);
                mnuContText = new ToolStripMenuItem("Text", FlexPlotResources.text);
                mnuContText.Name = "mnuText";
                mnuContText.Click += new EventHandler(DrawText_OnClick);
                mnuContDraw.DropDownItems.Add(mnuContText);

                mnuContPrint = new ToolStripMenuItem("&Print...", null);
                mnuContPrint.Name = "mnuPrint";
                mnuContPrint.Click += new EventHandler(mnuPrint_Click);
                contextMenu.Items.Add(mnuContPrint);

                mnuContProperties = new ToolStripMenuItem("P&roperties", FlexPlotResources.properties_16);
                mnuContProperties.Name = "mnuProperty";
                mnuContProperties.Click += new EventHandler(mnuProperties_Click);
                contextMenu.Items.Add(mnuContProperties);
            }
        }
        /// <summary>
        /// Asks the user for another matrix and stacks it row-wise onto the current data. A plain
        /// matrix is first wrapped in a new VirtualMatrix. Create Range is then disabled because
        /// the rows no longer map to a single source matrix.
        /// </summary>
        private void AddData_Click(object sender,EventArgs e)
        {
            // Any result other than Cancel goes on to read OutputMatrix, so the dialog is expected
            // to supply a matrix on OK.
            frmChooseMatrix frm = new  frmChooseMatrix(app);
            if (frm.ShowDialog() == DialogResult.Cancel)
                return;
            IMatrix m = frm.OutputMatrix;
            // An existing VirtualMatrix is extended in place rather than wrapped again.
            if (this.matrixData is VirtualMatrix)
            {
                VirtualMatrix v = (VirtualMatrix)this.matrixData;
                // The same VirtualMatrix object is passed to SetMatrix again so that the derived
                // plot redraws with the extra rows.
                v.AddMatrix(m);
                this.SetMatrix(v);
                DisableCreateRange();
            }
            else
            {
                VirtualMatrix v = new VirtualMatrix( MatrixAttachType.rowWise);
                v.AddMatrix(matrixData);
                v.AddMatrix(m);
                // matrixData is replaced before SetMatrix is called, so the base state holds the
                // wrapper even when a derived SetMatrix returns false.
                this.matrixData = v;
                this.SetMatrix(matrixData);
                DisableCreateRange();
            }
        }

        #endregion

        /// <summary>
        /// Routes to the virtual CopyAllToClipBoard. The Edit menu's Copy All item shares this
        /// handler.
        /// </summary>
        private void mnuContCopyAll_Click(object sender, EventArgs e)
        {
            CopyAllToClipBoard();
        }
        #region CreateEditMenu 
        /// <summary>
        /// Builds the Edit menu items once. A non-empty list means they are already built. Cut,
        /// Paste and Delete are placeholders with no handler and always disabled.
        /// </summary>
        public void CreateEditMenu()
        {
            if (this.EditMenuItems.Count > 0)
                return;
            #region Main Items
            // This constructor overload sets the item's Name, which the host menu and lookups by
            // key use.
            mnuUndo = new ToolStripMenuItem("Undo", FlexPlotResources.Undo_16, new EventHandler(this.Undo_OnClick), "mnuPlotUndo");
            mnuUndo.Enabled = false;
            this.EditMenuItems.Add(mnuUndo);
            mnuRedo = new ToolStripMenuItem("Redo", FlexPlotResources.Redo_16, new System.EventHandler(this.Redo_OnClick), "mnuPlotRedo");
            mnuRedo.Enabled = false;
            this.EditMenuItems.Add(mnuRedo);

            this.EditMenuItems.Add(new ToolStripSeparator());

            // overlay is read only here and in CreateContextMenu. Setting it after the first build
            // adds no Add Data item.
            if (overlay)
            {
                mnuAddData = new ToolStripMenuItem("Add Data...", null);
                mnuAddData.Checked = false;
                mnuAddData.Click += new EventHandler(AddData_Click);
                this.EditMenuItems.Add(mnuAddData);
            }

            
            mnuCreateRange = new ToolStripMenuItem("Create Range");
            mnuCreateRange.Name = "mnuCreateRange";
            mnuCreateRange.Click += new EventHandler(CreateRange_Click);
            this.EditMenuItems.Add(mnuCreateRange);

            mnuSampleGroup = new ToolStripMenuItem("Sample Grouping");
            mnuSampleGroup.Name = "mnuSampleGroup";
            mnuSampleGroup.Click += new EventHandler(mnuSampleGroup_Click);
            mnuSampleGroup.Enabled = false;
            this.EditMenuItems.Add(mnuSampleGroup);

            this.EditMenuItems.Add(new ToolStripSeparator());

            mnuCut = new ToolStripMenuItem("Cut", null, null, "mnuPlotCut");
            mnuCut.Enabled = false;
            this.EditMenuItems.Add(mnuCut);
            mnuCopy = new ToolStripMenuItem("Copy", FlexPlotResources.CopyHS, new System.EventHandler(this.Copy_Click), "mnuPlotCopy");
            this.EditMenuItems.Add(mnuCopy);
            // Copy All shares the context item's handler. UpdateMatrix enables it only when the
            // active tab holds more than one control.
            mnuCopyAll = new ToolStripMenuItem("Copy All", null);
            mnuCopyAll.Name = "mnuCopyAll";
            mnuCopyAll.Click += new EventHandler(mnuContCopyAll_Click);
            this.EditMenuItems.Add(mnuCopyAll);
            mnuPaste = new ToolStripMenuItem("Paste", null, null, "mnuPlotPaste");
            mnuPaste.Enabled = false;
            this.EditMenuItems.Add(mnuPaste);
            mnuDelete = new ToolStripMenuItem("Delete", null, null, "mnuPlotDelete");
            mnuDelete.Enabled = false;
            this.EditMenuItems.Add(mnuDelete);
            #endregion 

            #region Marking

            // The marking items live in the View menu, so only this separator is added to the Edit
            // menu.
            this.EditMenuItems.Add(new ToolStripSeparator());

            #endregion

            #region Draw
            // Each draw item is created with its handler and name, and they are added to the
            // submenu in the same order as in the context menu.
            mnuDraw = new ToolStripMenuItem("Draw", null);
            this.EditMenuItems.Add(mnuDraw);
            mnuLine = new ToolStripMenuItem("Line", FlexPlotResources.line_16, new System.EventHandler(this.DrawLine_OnClick), "mnuLine");
            mnuEllipse = new ToolStripMenuItem("Ellipse", FlexPlotResources.elipse_16, new System.EventHandler(this.DrawEllipse_OnClick), "mnuEllipse");
            mnuRectangle = new ToolStripMenuItem("Rectangle", FlexPlotResources.rectangle_16, new System.EventHandler(this.DrawRectangle_OnClick), "mnuRectangle");
            mnuText = new ToolStripMenuItem("Text", FlexPlotResources.text, new System.EventHandler(this.DrawText_OnClick), "mnuText");
            mnuArrow = new ToolStripMenuItem("Arrow", FlexPlotResources.arrow_16, new System.EventHandler(this.DrawArrow_OnClick), "mnuArrow");
            mnuDraw.DropDownItems.Add(mnuLine);
            mnuDraw.DropDownItems.Add(mnuArrow);
            mnuDraw.DropDownItems.Add(mnuRectangle);
            mnuDraw.DropDownItems.Add(mnuEllipse);
            mnuDraw.DropDownItems.Add(mnuText);
            #endregion
        }
        #endregion

        #region Function for CreateViewMenu
        /// <summary>
        /// Builds the View menu items once, using the same non-empty guard as CreateEditMenu.
        /// </summary>
        public void CreateViewMenu()
        {
            // The same guard as in CreateEditMenu. Terminate sets ViewMenuItems to null, so
            // calling this afterwards throws.
            if (this.ViewMenuItems.Count > 0)
                return;
            #region Main Items
            // Starts checked, matching the toolbar and context menu. The numerical switch later
            // moves the check to the Numerical item.
            mnuGraphical = new ToolStripMenuItem("Graphical", FlexPlotResources.Graphical_24, new System.EventHandler(this.mnuGraphical_OnClick), "mnuGraphical");
            mnuGraphical.Checked = true;
            this.ViewMenuItems.Add(mnuGraphical);
            mnuNumerical = new ToolStripMenuItem("Numerical", FlexPlotResources.numerical_16, new System.EventHandler(this.mnuNumerical_OnClick), "mnuNumerical");
            this.ViewMenuItems.Add(mnuNumerical);
            this.ViewMenuItems.Add(new ToolStripSeparator());

            // The Auto Scale item and button have separate handlers, but both end in
            // ResetToAutoScale.
            mnuAutoScale = new ToolStripMenuItem("Auto Scale", FlexPlotResources.auto_scale_16, new System.EventHandler(this.mnuAutoscale_OnClick), "mnuAutoscale");
            this.ViewMenuItems.Add(mnuAutoScale);
            mnuFrameScale = new ToolStripMenuItem("Frame Scale", FlexPlotResources.FrameSelect, new System.EventHandler(this.FrameScale_OnClick), "mnuFrameScale");
            this.ViewMenuItems.Add(mnuFrameScale);
            // The "+" and "-" are only part of the display text. No ShortcutKeys are assigned to
            // these items here.
            mnuZoomIn = new ToolStripMenuItem("Zoom In       +", FlexPlotResources.ZoomIn_16, new System.EventHandler(this.ZoomIn_OnClick), "mnuZoomIn");
            this.ViewMenuItems.Add(mnuZoomIn);
            mnuZoomOut = new ToolStripMenuItem("Zoom Out     -", FlexPlotResources.ZoomOut_16, new System.EventHandler(this.ZoomOut_OnClick), "mnuZoomOut");
            this.ViewMenuItems.Add(mnuZoomOut);
            this.ViewMenuItems.Add(new ToolStripSeparator());
  
            // CheckOnClick is off because mnuUncertLimit_OnClick toggles the check itself before
            // calling ShowUncertaintyLimit.
            mnuUncertLimit = new ToolStripMenuItem("Uncertainty Limit", null, new System.EventHandler(this.mnuUncertLimit_OnClick), "mnuUncertLimit");
            mnuUncertLimit.CheckOnClick = false;
            mnuUncertLimit.Checked = false;
            mnuUncertLimit.Enabled = false;
            this.ViewMenuItems.Add(mnuUncertLimit);
            this.ViewMenuItems.Add(new ToolStripSeparator());
            // The Mark submenu's items follow the allow flags at build time. Unmark All and
            // Reverse Marking are always enabled.
            mnuMark = new ToolStripMenuItem("Mark   ", null);
            this.ViewMenuItems.Add(mnuMark);
            mnuOnebyone = new ToolStripMenuItem("One By One", FlexPlotResources.OneSelect, new System.EventHandler(this.MarkOnebyone_OnClick), "mnuOnebyone");
            mnuRectangleSelection = new ToolStripMenuItem("Rectangle", FlexPlotResources.RectSelect, new System.EventHandler(this.MarkRectangular_OnClick), "mnuRectangle");
            mnuLasso = new ToolStripMenuItem("Lasso", FlexPlotResources.Lasso_24, new System.EventHandler(this.MarkLasso_OnClick), "mnuLasso"); 
            mnuUnmark = new ToolStripMenuItem("Unmark All", FlexPlotResources.Unmark, new System.EventHandler(this.UnmarkAll_OnClick), "mnuUnmark");
            mnuReverseMark = new ToolStripMenuItem("Reverse Marking", FlexPlotResources.ReverseMark, new System.EventHandler(this.ReverseMark_OnClick), "mnuReverseMark");
            if (this.allowOneByOneSelection)
            {
                mnuOnebyone.Enabled = true;
            }
            else
            {
                mnuOnebyone.Enabled = false;
            }
            mnuMark.DropDownItems.Add(mnuOnebyone);
            if (mnuRectangleSelection != null)
            {
                if (this.allowRectangleSelection)
                {
                    mnuRectangleSelection.Enabled = true;
                }
                else
                {
                    mnuRectangleSelection.Enabled = false;
                }
                mnuMark.DropDownItems.Add(mnuRectangleSelection);
            }
            if (mnuLasso != null)
            {
                if (this.allowLassoSelection)
                {
                    mnuLasso.Enabled = true;
                }
                else
                {
                    mnuLasso.Enabled = false;
                }
                mnuMark.DropDownItems.Add(mnuLasso);
            }

            mnuMark.DropDownItems.Add(new ToolStripSeparator());

            mnuMark.DropDownItems.Add(mnuUnmark);
            mnuMark.DropDownItems.Add(mnuReverseMark);
            
            this.ViewMenuItems.Add(new ToolStripSeparator());
            // Starts unchecked. mnuLegend_OnClick flips the check and calls ShowLegend with the
            // new state.
            mnuLegend = new ToolStripMenuItem("Legend", FlexPlotResources.LegendTool, new System.EventHandler(this.mnuLegend_OnClick), "mnuLegend");
            this.ViewMenuItems.Add(mnuLegend);
            mnuProperty = new ToolStripMenuItem("Properties", FlexPlotResources.properties_16, new System.EventHandler(this.Properties_OnClick), "mnuProperty");
            this.ViewMenuItems.Add(mnuProperty);
            mnuFullScreen = new ToolStripMenuItem("Full Screen", FlexPlotResources.full_screen_16, new System.EventHandler(this.FullScreen_OnClick), "mnuFullScreen");
            this.ViewMenuItems.Add(mnuFullScreen);
            #endregion
        }
        #endregion

        /// <summary>
        /// Restores the host's Edit and View items saved by AddMenu. Nothing happens unless this
        /// chart currently holds the menus and is not read-only.
        /// </summary>
        public virtual void RemoveMenu()
        {
            if (!chartFocused|| readOnlyPlot)
                return;
            // The focus flag is cleared before the app null check, so the flag resets even when
            // there is no host to restore into.
            chartFocused = false;
            if (app == null)
                return;
            // GetMenuItemFromName returns an array, and index 0 is used, so the host menu must
            // contain an item named "mnuEdit".
            ToolStripItem[] editMenuArr = app.GetMenu().GetMenuItemFromName("mnuEdit");
            ToolStripMenuItem editMenu = (ToolStripMenuItem)editMenuArr[0];
            // Clearing takes the chart's items out of the host menu. They stay in EditMenuItems
            // for the next AddMenu.
            editMenu.DropDownItems.Clear();
            foreach (ToolStripItem item in mnuEditOld)
            {
                editMenu.DropDownItems.Add(item);
            }
            ToolStripItem[] viewMenuArr = app.GetMenu().GetMenuItemFromName("mnuView");
            ToolStripMenuItem viewMenu = (ToolStripMenuItem)viewMenuArr[0];
            viewMenu.DropDownItems.Clear();
            foreach (ToolStripItem item in mnuViewOld)
            {
                viewMenu.DropDownItems.Add(item);
            }
        }
        /// <summary>
        /// Only the visibility flag is reset here. Overrides can remove the strips from the host.
        /// </summary>
        public virtual void RemoveToolbar()
        {
            if (!toolbarVisible|| readOnlyPlot)
                return;
            this.toolbarVisible = false;
        }
        /// <summary>
        /// Auto scale is switched off together with frame scale. None of these items is
        /// null-checked, so the menus, toolbars and context menu must already exist.
        /// </summary>
        public void DisableFrameScale()
        {
            this.strpFrameScale.Enabled = false;
            this.mnuFrameScale.Enabled = false;
            this.mnuAutoScale.Enabled = false;
            this.mnuContAutoScale.Enabled = false;
            this.strpAutoscale.Enabled = false;
        }
        public void EnableFrameScale()
        {
            strpFrameScale.Enabled = true;
            mnuFrameScale.Enabled = true;
            mnuAutoScale.Enabled = true;
            mnuContAutoScale.Enabled = true;
            strpAutoscale.Enabled = true;
        }
        /// <summary>
        /// The Mark menu and the whole context View submenu are disabled too, so the graphical item
        /// inside that submenu becomes unreachable from the context menu.
        /// </summary>
        public void DisableNumericalView()
        {
            this.mnuNumerical.Enabled = false;
            this.mnuMark.Enabled = false;
            this.strpNumerical.Enabled = false;
            this.mnuContView.Enabled = false;
        }
        /// <summary>
        /// The Mark menu is disabled here as well. The context View submenu stays enabled so that
        /// the numerical item can still be chosen.
        /// </summary>
        public void DisableGraphicalView()
        {
            this.mnuGraphical.Enabled = false;
            this.mnuMark.Enabled = false;
            this.strpGraphical.Enabled = false;
            this.mnuContGraphicalView.Enabled = false;
        }
        /// <summary>
        /// Null-checked, so this may run before the menus exist. It does not clear
        /// createRangeDisabled, so a later switch back from the numerical view still follows that
        /// flag.
        /// </summary>
        public void EnableCreateRange()
        {
            if (mnuContCreateRange != null)
                mnuContCreateRange.Enabled = true;
            if (mnuCreateRange != null)
                mnuCreateRange.Enabled = true;
        }
        /// <summary>
        /// The flag survives view switches and UpdateMatrix. EnableCreateRange does not clear it.
        /// </summary>
        public void DisableCreateRange()
        {
            createRangeDisabled = true;
            if (mnuContCreateRange != null)
                mnuContCreateRange.Enabled = false;
            if (mnuCreateRange != null)
                mnuCreateRange.Enabled = false;
        }
        /// <summary>
        /// This class never creates these buttons. The null checks let the method run on plots that
        /// do not add them.
        /// </summary>
        public virtual void DisableRegressionLine()
        {
            if (this.strpRegressionLine != null)
                this.strpRegressionLine.Enabled = false;
            if (this.strpTargetLine != null)
                this.strpTargetLine.Enabled = false;
            if (this.strpStatTable != null)
                this.strpStatTable.Enabled = false;
            if (mnuTrendLines != null)
                mnuTrendLines.Enabled = false;
        }
        public virtual void EnableRegressionLine()
        {
            if (this.strpRegressionLine != null)
                this.strpRegressionLine.Enabled = true;
            if (this.strpTargetLine != null)
                this.strpTargetLine.Enabled = true;
            if (this.strpStatTable != null)
                this.strpStatTable.Enabled = true;
            if (mnuTrendLines != null)
                mnuTrendLines.Enabled = true;

        }
        /// <summary>
        /// Loads the grid viewer plugin by its nickname and docks it hidden inside this control. It
        /// is created at most once and shares the chart's context menu.
        /// </summary>
        protected void CreateNumericalGrid()
        {
            if (grid == null)
            {
                // If the plugin is not registered, the result is null and the next line throws.
                IPlugin grd = app.GetPluginManager().GetPluginByNickName("gridviewer");
                // The plugin is given the host before it is used. The cast below expects the
                // plugin to be a Control, and the later IMatrixViewer casts expect it to implement
                // that interface too.
                grd.Initialize(app);
                grid = (Control)grd;
                grid.Dock = DockStyle.Fill;
                grid.Visible = false;
                // Entering the grid marks the numerical view as focused, which LostFocus then
                // uses.
                grid.Enter += new EventHandler(grid_Enter);
                grid.Leave += new EventHandler(grid_Leave);
 
                grid.MouseDown += new MouseEventHandler(grid_MouseDown);
                grid.KeyUp += new KeyEventHandler(grid_KeyUp);
                // The grid is also added to Controls, so both it and the chart sit in this
                // control's collection, where BringToFront and SendToBack choose which one is on
                // top.
                grid.Parent = this;
                // The grid receives whatever context menu exists now, which is null if
                // CreateContextMenu has not run yet.
                grid.ContextMenuStrip = this.GetContextMenu();
                this.Controls.Add(grid);
            }
        }

        private void grid_KeyUp(object sender, KeyEventArgs e)
        {
            // F8 in the grid returns to the chart. The graphical switch still checks its own guard
            // first.
            if (e.KeyData == Keys.F8)
            {
                SwitchToGraphicalMode();
            }
        }

        private void grid_Leave(object sender, EventArgs e)
        {
  
        }

        private void grid_Enter(object sender, EventArgs e)
        {
          numericalViewFocused = true;
        }
        public void SetPlotID(int[,] xExplPlotID, int[,] yExplPlotID)
        {
            xPlotID = xExplPlotID;
            yPlotID = yExplPlotID;
        }
        public void SetPlotID(int[,] xExplPlotID, int[,] yExplPlotID, int[,] zExplPlotID)
        {
            xPlotID = xExplPlotID;
            yPlotID = yExplPlotID;
            zPlotID = zExplPlotID;
        }
        /// <summary>
        /// Shows the numerical grid in place of the chart. Nothing happens when the toolbar is not
        /// built, the grid is already showing, or the numerical view is disabled. The grid is
        /// created lazily and receives the current matrix, selection type and selection.
        /// </summary>
        public void SwitchToNumericalMode()
        {
            // The toolbar must have been built and the view not yet numerical. Clicking the
            // Numerical button while it is already checked does nothing.
            if(strpNumerical==null|| strpNumerical.Checked||!strpNumerical.Enabled)
                return;
              if (grid == null)
              {
                  CreateNumericalGrid();
                 
              }
              // SetNumericalGridData passes the matrix and selection. The selection is passed
              // again after the selection type has been set.
              SetNumericalGridData();
              ((IMatrixViewer)grid).SetSelectionType(selectionType);
              ((IMatrixViewer)grid).SetSelection(GetSelection());
              // ShowCategoryLevelIndices receives a single true argument.
              object[] cParams = new object[1];
              cParams[0] = true;

              // The method is looked up by reflection because the grid is only known as a Control
              // and an IMatrixViewer. A grid without this method is left as is.
              MethodInfo mi = grid.GetType().GetMethod("ShowCategoryLevelIndices");
              if (mi != null)
              {
                  mi.Invoke(grid, cParams);
              }
         
            // The checked state moves from the three Graphical controls to the three Numerical
            // ones, so each view shows the same choice.
            mnuGraphical.Checked = false;
            strpGraphical.Checked = false;
            mnuContGraphicalView.Checked = false;

            mnuNumerical.Checked = true;
            strpNumerical.Checked = true;
            mnuContNumericalView.Checked = true;
            // Setting cmbFocused keeps LostFocus from removing the menus while the grid has focus,
            // and lets AddToolBar run again.
            this.cmbFocused = true;
            // Chart-only actions are turned off. The Edit menu's Copy item and the Copy button
            // stay on, so the grid can still be copied.
            mnuDraw.Enabled = false;
            mnuMark.Enabled = false;
            mnuCopyAll.Enabled = false;
            mnuCreateRange.Enabled = false;
            mnuSampleGroup.Enabled = false;
            
            mnuAutoScale.Enabled = false;
            mnuZoomIn.Enabled = false;
            mnuZoomOut.Enabled = false;
            mnuLegend.Enabled = false;
            mnuProperty.Enabled = false;
            mnuFrameScale.Enabled = false;
            mnuFullScreen.Enabled = false;
            mnuContCreateRange.Enabled = false;
            mnuContSampleGroup.Enabled = false;
            mnuContCopyAll.Enabled = false;
            mnuContAutoScale.Enabled = false;
            mnuContMark.Enabled = false;
            mnuContDraw.Enabled = false;
            mnuContPrint.Enabled = false;
            mnuContProperties.Enabled = false;
            mnuContSaveAs.Enabled = false;
            // The Plot strip stays enabled so that its Graphical button can switch back.
            strpView.Enabled = true;
            strpUndo.Enabled = false; 
            strpRedo.Enabled = false; 
            strpFullScreen.Enabled = false; 
            strpProperties.Enabled = false; 
            strpAutoscale.Enabled = false; 
            strpFrameScale.Enabled = false; 
            strpZoomin.Enabled = false;
            strpZoomout.Enabled = false;
            strpNormal.Enabled = false;
            if(strpMark!=null)
                strpMark.Enabled = false;
            if (strpDraw != null)
                strpDraw.Enabled = false;
            if (strpNavigate != null)
                strpNavigate.Enabled = true;

            // The current enabled state of the regression, target and statistics buttons is
            // remembered here so that SwitchToGraphicalMode re-enables only the ones that were on.
            // The flags are never reset to false.
            if (strpRegressionLine != null)
            {
                if (strpRegressionLine.Enabled)
                    regLineWasEnabled = true;
                strpRegressionLine.Enabled = false;
                if(mnuRegressionLine!=null)
                    mnuRegressionLine.Enabled = false;
            }
            if (strpTargetLine != null)
            {
                if (strpTargetLine.Enabled)
                    targetLineWasEnabled = true;
                strpTargetLine.Enabled = false;
                if(mnuTargetLine!=null)
                    mnuTargetLine.Enabled = false;

            }
            if (strpStatTable != null)
            {
                if (strpStatTable.Enabled)
                    statTableWasEnabled = true;
                strpStatTable.Enabled = false;
            }
            if (strpType != null)
                strpType.Enabled = false;
            // BringToFront places the grid over the chart inside the same control, since both are
            // docked Fill.
            grid.Visible = true;
            grid.BringToFront();
            numericalViewFocused = true;
        }

        /// <summary>
        /// Remembered states for the optional buttons. They are read by SwitchToGraphicalMode.
        /// </summary>
        private bool regLineWasEnabled = false;
        private bool targetLineWasEnabled = false;
        private bool statTableWasEnabled = false;

        /// <summary>
        /// Overrides may pass a different matrix. The grid is set read-only, so edits made in the
        /// table do not change the plotted data.
        /// </summary>
        public virtual void SetNumericalGridData()
        {
            ((IMatrixViewer)grid).SetMatrix(matrixData);
            ((IMatrixViewer)grid).SetReadonly(true);
            ((IMatrixViewer)grid).SetSelection(GetSelection());
        }

        /// <summary>
        /// Returns from the grid to the chart. The grid's selection is copied back before the view
        /// flags change, so marks made in the table carry over to the plot.
        /// </summary>
        public void SwitchToGraphicalMode()
        {
            // strpNumerical is dereferenced without a null check, so the toolbar must exist. A
            // disabled Graphical button blocks the switch back.
            if(!strpNumerical.Checked||!strpGraphical.Enabled)
                return;
            if (grid != null)
            {
                // The overridable SetSelection receives the grid's lists. The base version ignores
                // them, so only derived plots carry the marks over.
                SetSelection(((IMatrixViewer)grid).GetSelection());
                mnuGraphical.Checked = true;
                strpGraphical.Checked = true;
                mnuContGraphicalView.Checked = true;

                mnuNumerical.Checked = false;
                strpNumerical.Checked = false;
                mnuContNumericalView.Checked = false;
                this.cmbFocused = false;
                mnuDraw.Enabled = true;
                mnuMark.Enabled = true;
                mnuCopy.Enabled = true;
                // Create Range stays off if DisableCreateRange was ever called, for example after
                // overlaying data.
                if (!createRangeDisabled)
                    mnuCreateRange.Enabled = true;
   
                mnuSampleGroup.Enabled = true;
                mnuAutoScale.Enabled = true;
                mnuZoomIn.Enabled = true;
                mnuZoomOut.Enabled = true;
                mnuLegend.Enabled = true;
                mnuProperty.Enabled = true;
                mnuFrameScale.Enabled = true;
                mnuFullScreen.Enabled = true;
                if(!createRangeDisabled)
                    mnuContCreateRange.Enabled = true;
                mnuContSampleGroup.Enabled = true;
                mnuContCopyAll.Enabled = true;
                mnuContAutoScale.Enabled = true;
                mnuContMark.Enabled = true;
                mnuContDraw.Enabled = true;
                mnuContPrint.Enabled = true;
                mnuContProperties.Enabled = true;
                mnuContSaveAs.Enabled = true;
                strpView.Enabled = true;
                // Undo and Redo are enabled from the shape history rather than switched on
                // blindly.
                SetUndoRedoStatus();
                strpFullScreen.Enabled = true;
                strpAutoscale.Enabled = true;
                strpProperties.Enabled = true;
                strpFrameScale.Enabled = true;
                strpZoomin.Enabled = true;
                strpZoomout.Enabled = true;
                strpNormal.Enabled = true;
                if (strpMark != null)
                    strpMark.Enabled = true;
                if (strpDraw != null)
                    strpDraw.Enabled = true;
                if (strpNavigate != null)
                    strpNavigate.Enabled = true;

                // Only the buttons that were enabled before the numerical view are turned back on.
                if (regLineWasEnabled)
                {
                    strpRegressionLine.Enabled = true;
                    if(mnuRegressionLine!=null)
                        mnuRegressionLine.Enabled = true;
                }
                if (statTableWasEnabled)
                {
                    strpStatTable.Enabled = true;
                }
                if (targetLineWasEnabled)
                {
                    strpTargetLine.Enabled = true;
                    if (mnuTargetLine != null)
                        mnuTargetLine.Enabled = true;
                }
                if (strpType != null)
                    strpType.Enabled = true;
                // The grid is hidden but kept, so the next numerical switch reuses it without
                // loading the plugin again.
                grid.Visible = false;

                // SendToBack keeps the hidden grid behind the chart for the next switch.
                grid.SendToBack();
            }
        }

        #region Printing
        private void mnuPrint_Click(object sender,EventArgs e)
        {
            Print();
        }
        #endregion
       
        #region Draw, Select , Navigate & Plot  ToolstripEvents 

        #region Draw Mode ToolstripEvents 

        /// <summary>
        /// Every draw handler follows the same order: uncheck all tools, check this tool in all
        /// three places, set the draw code, then enter draw mode.
        /// </summary>
        private  void DrawLine_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            strpLine.Checked = true;
            mnuLine.Checked = true;
            mnuContLine.Checked = true;
            // drawType codes: 1 line, 2 arrow, 3 rectangle, 4 ellipse, 5 text. Mode_Normal resets
            // the code to 0.
            drawType = 1;
            this.Mode_Draw();
        }

        private  void DrawArrow_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            strpArrow.Checked = true;
            mnuArrow.Checked = true;
            mnuContArrow.Checked = true;
            drawType = 2;
            this.Mode_Draw();
        }

        private  void DrawRectangle_OnClick(object sender, EventArgs e)
        {            
            ResetToolbox();
            strpRectangle.Checked = true;
            mnuRectangle.Checked = true;
            mnuContRectangle.Checked = true;
            drawType = 3;
            this.Mode_Draw();
        }

        private  void DrawEllipse_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            strpEllipse.Checked = true;
            mnuEllipse.Checked = true;
            mnuContEllipse.Checked = true;
            drawType = 4;
            this.Mode_Draw();
        }

        private  void DrawText_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            strpText.Checked = true;
            mnuText.Checked = true;
            mnuContText.Checked = true;
            drawType = 5;
            this.Mode_Draw();
        }
       

        #endregion

        #region Selection Mode ToolstripEvent 

        /// <summary>
        /// Forwards to the virtual UnMarkAll, which the base class leaves empty.
        /// </summary>
        private  void UnmarkAll_OnClick(object sender, EventArgs e)
        {
            UnMarkAll();
        }
       
        private void ReverseMark_OnClick(object sender, EventArgs e)
        {
            ReverseMark();
        }

        #endregion

        #region Plot Mode ToolstripEvents 

        private void mnuGraphical_OnClick(object sender, EventArgs e)
        {
            SwitchToGraphicalMode();
        }
        

        /// <summary>
        /// Grid mouse-down is forwarded as this control's MouseDown, so handlers attached to the
        /// chart also see clicks on the grid.
        /// </summary>
        private void grid_MouseDown(object sender, MouseEventArgs e)
        {
            // Calling the base OnMouseDown raises this control's MouseDown with the grid's event
            // arguments. The location is therefore in the grid's client coordinates.
            base.OnMouseDown(e);
        }
        private void numericalView_Click(Object sender, EventArgs e)
        {
            SwitchToNumericalMode();
        }
        private void graphicalView_Click(Object sender, EventArgs e)
        {
            SwitchToGraphicalMode();
        }
        /// <summary>
        /// Mode_Normal sets normalMode to true, so it is cleared again afterwards for frame-scale
        /// dragging. The focus call lets keyboard input reach the chart.
        /// </summary>
        private void FrameScale_OnClick(object sender, EventArgs e)
        {
            // Clearing the tools first ensures that only Frame Scale shows as checked. The context
            // menu has no frame scale item to check.
            ResetToolbox();
            strpFrameScale.Checked = true;
            mnuFrameScale.Checked = true;
            this.Mode_Normal();
            normalMode = false;
            this.Cursor = Cursors.Cross;
            frameScaleSelection = true;
            this.Focus();
        }

        /// <summary>
        /// Only the toolbar pointer is checked, because the menus have no pointer item.
        /// </summary>
        private  void Normal_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            this.strpNormal.Checked = true;
            this.Mode_Normal();
        }
        #endregion

        #region Default Button ToolstripEventHandlers 

        private void mnuProperties_Click(object sender, EventArgs e)
        {
            ShowProperties();
        }
        private void mnuContEvenlyDistributed_Click(object sender, EventArgs e)
        {
            if (this.scoresMatrix != null)
            {
                // The using block disposes the dialog whether or not OK was chosen. Without a
                // scores matrix, the click does nothing.
                using (frmEvenlyDistributedSamples frm = new frmEvenlyDistributedSamples(this.app, scoresMatrix))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // Slot 0 is replaced with the dialog's list, and the other two slots keep
                        // their contents.
                        selectedPoints[0] = frm.SelectedSamples;
                        this.InvalidateChart();
                        InvokePointSelectedEvent();
                    }
                }
            }
        }
        /// <summary>
        /// Marks the chosen selection tool in all three places, then enters one-by-one selection.
        /// </summary>
        private void MarkOnebyone_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            this.strpMarkOneByOne.Checked = true;
            mnuOnebyone.Checked = true;
            mnuContOnebyone.Checked = true;

            Selection_OneByOne();
        }

        private  void MarkRectangular_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            strpMarkRectangle.Checked = true;
            mnuRectangleSelection.Checked = true;
            mnuContRectanguleSelection.Checked = true;

            Selection_Rectangle();
        }
        private  void MarkLasso_OnClick(object sender, EventArgs e)
        {
            ResetToolbox();
            strpMarkLasso.Checked = true;
            mnuLasso.Checked = true;
            mnuContLasso.Checked = true;

            Selection_Lasso();
        }

        /// <summary>
        /// The Mark Significant button starts disabled, and this class never enables it, so the
        /// handler runs only once a derived plot turns the button on.
        /// </summary>
        private void MarkSig_OnClick(object sender, EventArgs e)
        {
            MarkSignificantXVars();
        }

        private void MarkOutlier_OnClick(object sender, EventArgs e)
        {
            MarkOutliers();
        }

        private void Properties_OnClick(object sender, EventArgs e)
        {
            ShowProperties();
        }
        /// <summary>
        /// The button toggles grouping. It reapplies the last ranges chosen in the dialog, which
        /// may be null if the dialog was never confirmed.
        /// </summary>
        private void SampleGroup_OnClick(object sender,EventArgs e)
        {
            // The button's checked state tracks whether grouping is applied. UndoSampleGroup runs
            // when it is switched off.
            if (strpSampleGroup.Checked)
            {
                strpSampleGroup.Checked = false;
                this.UndoSampleGroup();
            }
            else
            {
                this.strpSampleGroup.Checked = true;
                this.ApplySampleGrouping(sampGroupRanges);
            }
        }


        private void FullScreen_OnClick(object sender, EventArgs e)
        {
            FullScreeenMode();
        }
        #endregion
        /// <summary>
        /// The check is set before ShowUncertaintyLimit runs, so an override sees the new state on
        /// the menu item.
        /// </summary>
        private void mnuUncertLimit_OnClick(object sender,EventArgs e)
        {
            if (!this.mnuUncertLimit.Checked)
            {
                this.mnuUncertLimit.Checked = true;
                ShowUncertaintyLimit(true);
            }
            else
            {
                this.mnuUncertLimit.Checked = false;
                ShowUncertaintyLimit(false);
            }
        }
        /// <summary>
        /// Shared by the Auto Scale button and the context item, both of which end in the virtual
        /// ResetToAutoScale.
        /// </summary>
        private void ResetScale_Click(object sender, EventArgs e)
        {
            ResetToAutoScale();
        }
        #region File Option
        private void mnuSaveAs_Click(object sender, EventArgs e)
        {
            SaveAs();
        }
        #endregion 

        #region Tools Option
        /// <summary>
        /// The check is flipped before ShowLegend is called, so the menu and the legend change
        /// together.
        /// </summary>
        private void mnuLegend_OnClick(Object sender, EventArgs e)
        {
            if (this.mnuLegend.Checked)
            {
                this.mnuLegend.Checked = false;
                ShowLegend(false);
            }
            else
            {
                this.mnuLegend.Checked = true;
                ShowLegend(true);
            }
        }
        #endregion

        #region View Option

        private void mnuNumerical_OnClick(Object sender, EventArgs e)
        {
            SwitchToNumericalMode();
        }
        private void mnuAutoscale_OnClick(Object sender, EventArgs e)
        {
            ResetToAutoScale();
        }
        private void ZoomOut_OnClick(Object sender, EventArgs e)
        {
            ZoomOut();
        }
        private void ZoomIn_OnClick(Object sender, EventArgs e)
        {
            ZoomIn();
        }
        private void Undo_OnClick(Object sender, EventArgs e)
        {
            Undo();
        }
        private void Redo_OnClick(Object sender, EventArgs e)
        {
            Redo();
        }
        #endregion
        /// <summary>
        /// The range returned by CreateRange is discarded. Derived plots report it through
        /// InvokeCreateRangeEvent.
        /// </summary>
        private void CreateRange_Click(object sender, EventArgs e)
        {
           
                CreateRange();
        }
        private void mnuSampleGroup_Click(object sender, EventArgs e)
        {
            // The dialog opens with the current ranges. Only OK applies the new ones, and this
            // handler does not store them in sampGroupRanges.
            frmSampleGrouping f = new frmSampleGrouping(app);
            f.SelectedSampleRanges = this.sampGroupRanges;
            if (f.ShowDialog() == DialogResult.OK)
            {
                List<SampleRangeInfo> range = f.SelectedSampleRanges;
                ApplySampleGrouping(range);
            }
            // Dispose is called explicitly after the dialog closes, whichever button the user
            // chose.
            f.Dispose();
        }
        #region Edit Option
        private void Copy_Click(object sender, EventArgs e)
        {
            CopyToClipBoard();
        }
        #endregion
        #endregion
        #region Create Toolstrip 
    
        /// <summary>
        /// Builds the Select strip. The evenly distributed, one-by-one, rectangle and lasso buttons
        /// follow the allow flags and scores matrix at build time, and Mark Significant and Mark
        /// Outliers start disabled.
        /// </summary>
        private void CreateSelectionToolStrip(ToolStrip selectToolStrip)
        {
            selectToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            this.strpEvenlyDistributedSamples = new ToolStripButton(null, FlexPlotResources.EvenlyDistributed_24, new EventHandler(this.mnuContEvenlyDistributed_Click));
            this.strpEvenlyDistributedSamples.ToolTipText = "Mark Evenly Distributed Samples";
            this.strpEvenlyDistributedSamples.Name = "sMarkEvenlyDistributedSamples";
           
            if (this.allowEvenlyDistributedSampleSelection && this.scoresMatrix != null)
            {
                this.strpEvenlyDistributedSamples .Enabled = true;
            }
            else
            {
                this.strpEvenlyDistributedSamples.Enabled = false;
            }
            selectToolStrip.Items.Add(this.strpEvenlyDistributedSamples);

            this.strpMarkOneByOne = new ToolStripButton(null, FlexPlotResources.OneSelect, new EventHandler(this.MarkOnebyone_OnClick));
            this.strpMarkOneByOne.ToolTipText = "Mark One by One";
            this.strpMarkOneByOne.Name = "sMarkOneByOne";
            if (this.allowOneByOneSelection)
            {
                this.strpMarkOneByOne.Enabled = true;
            }
            else
            {
                this.strpMarkOneByOne.Enabled = false;
            }
            selectToolStrip.Items.Add(this.strpMarkOneByOne);
            this.strpMarkRectangle = new ToolStripButton(null, FlexPlotResources.RectSelect, new EventHandler(this.MarkRectangular_OnClick));
            this.strpMarkRectangle.ToolTipText = "Mark With Rectangle";
            this.strpMarkRectangle.Name = "sMarkRectangle";

            if (this.allowRectangleSelection)
            {
                this.strpMarkRectangle.Enabled = true;
            }
            else
            {
                this.strpMarkRectangle.Enabled = false;
            }
            selectToolStrip.Items.Add(this.strpMarkRectangle);
            this.strpMarkLasso = new ToolStripButton(null, FlexPlotResources.Lasso_24, new EventHandler(this.MarkLasso_OnClick));
            this.strpMarkLasso.ToolTipText = "Mark With Lasso";
            this.strpMarkLasso.Name = "sMarkLasso";
            if (this.allowLassoSelection)
            {
                this.strpMarkLasso.Enabled = true;
            }
            else
            {
                this.strpMarkLasso.Enabled = false;
            }
            selectToolStrip.Items.Add(this.strpMarkLasso);
            // The icon resources are converted to bitmaps because the button constructor takes an
            // Image.
            this.strpMarkSig = new ToolStripButton(null, FlexPlotResources.markSig.ToBitmap(), new EventHandler(this.MarkSig_OnClick));
            this.strpMarkSig.ToolTipText = "Mark Significant X-variables";
            this.strpMarkSig.Name = "sMarkSig";
            this.strpMarkSig.Enabled = false;
            selectToolStrip.Items.Add(this.strpMarkSig);

            this.strpMarkOutlier = new ToolStripButton(null, FlexPlotResources.markoutlier.ToBitmap(), new EventHandler(this.MarkOutlier_OnClick));
            this.strpMarkOutlier.ToolTipText = "Mark Outliers";
            this.strpMarkOutlier.Name = "sMarkOutlier";
            this.strpMarkOutlier.Enabled = false;
            
            selectToolStrip.Items.Add(this.strpMarkOutlier);
            selectToolStrip.Items.Add(new ToolStripSeparator());

             // Unmark All and Reverse Marking do not depend on the allowed selection modes.
             strpUnMarkAll = new ToolStripButton(null, FlexPlotResources.Unmark, new EventHandler(this.UnmarkAll_OnClick));
            this.strpUnMarkAll.ToolTipText = "Unmark All";
            this.strpUnMarkAll.Name = "sUnmarkAll";
            strpUnMarkAll.Enabled = true;
 
            selectToolStrip.Items.Add(this.strpUnMarkAll);
            this.strpReverseMark = new ToolStripButton(null, FlexPlotResources.ReverseMark, new EventHandler(this.ReverseMark_OnClick));
            this.strpReverseMark.ToolTipText = "Reverse Marking";
            this.strpReverseMark.Name = "sReverseMark";
            strpReverseMark.Enabled = true;
       
            selectToolStrip.Items.Add(this.strpReverseMark);
        }

        /// <summary>
        /// Builds the Draw strip. All five tools start enabled, and each button shares its handler
        /// with the matching menu items.
        /// </summary>
        private void CreateDrawToolStrip(ToolStrip drawToolStrip)
        {
            drawToolStrip.GripStyle = ToolStripGripStyle.Hidden;
         
            this.strpLine = new ToolStripButton(null, FlexPlotResources.line_24, new EventHandler(this.DrawLine_OnClick));
            this.strpLine.ToolTipText = "Line";
            this.strpLine.Name = "sLine";
             strpLine.Enabled = true;
      
            drawToolStrip.Items.Add(this.strpLine);
             strpArrow = new ToolStripButton(null, FlexPlotResources.arrow_24, new System.EventHandler(this.DrawArrow_OnClick));
            strpArrow.ToolTipText = "Arrow";
            strpArrow.Name = "sArrow";
             strpArrow.Enabled = true;

            drawToolStrip.Items.Add(strpArrow);
             strpRectangle = new ToolStripButton(null, FlexPlotResources.rectangle_24, new System.EventHandler(this.DrawRectangle_OnClick));
            strpRectangle.ToolTipText = "Rectangle";
            strpRectangle.Name = "sRectangle";
             strpRectangle.Enabled = true;

            drawToolStrip.Items.Add(strpRectangle);
             strpEllipse = new ToolStripButton(null, FlexPlotResources.elipse_24, new System.EventHandler(this.DrawEllipse_OnClick));
            strpEllipse.ToolTipText = "Ellipse";
            strpEllipse.Name = "sEllipse";
             strpEllipse.Enabled = true;

            drawToolStrip.Items.Add(strpEllipse);
             strpText = new ToolStripButton(null, FlexPlotResources.text, new EventHandler(this.DrawText_OnClick));
            strpText.ToolTipText = "Text";
            strpText.Name = "sText";
             strpText.Enabled = true;

            drawToolStrip.Items.Add(strpText);
        }
        #endregion
        #region Ancilliary non catagorized  Functions
        /// <summary>
        /// Unchecks every draw, mark, frame-scale and pointer control in all three places:
        /// toolstrip, main menu and context menu. It has to run before a new mode is checked so
        /// that only one mode shows as active. Read-only plots have no toolbars, so it returns
        /// early there.
        /// </summary>
        protected void ResetToolbox()
        {
            // Outside read-only mode, every draw, mark and frame item below is dereferenced
            // without a check, so CreateMenuAndToolbars must already have run.
            if (readOnlyPlot)
                return;
            this.strpLine.Checked = false;
            mnuLine.Checked = false;
            mnuContLine.Checked = false;

            this.strpArrow.Checked = false;

            mnuArrow.Checked = false;
            this.mnuContArrow.Checked = false;

            strpRectangle.Checked = false;
            mnuRectangle.Checked = false;
            mnuContRectangle.Checked = false;

            strpEllipse.Checked = false;
            mnuEllipse.Checked = false;
            mnuContEllipse.Checked = false;

            strpText.Checked = false;
            mnuText.Checked = false;
            mnuContText.Checked = false;

            strpMarkOneByOne.Checked = false;
            mnuOnebyone.Checked = false;
            mnuContOnebyone.Checked = false;

            strpMarkRectangle.Checked = false;
            mnuRectangleSelection.Checked = false;
            mnuContRectanguleSelection.Checked = false;

            strpMarkLasso.Checked = false;
            mnuLasso.Checked = false;
            mnuContLasso.Checked = false;

            strpFrameScale.Checked = false;
            mnuFrameScale.Checked = false;

           // The pointer button is unchecked too. Normal_OnClick checks it again after this reset.
           this.strpNormal.Checked = false;
        }
        #endregion

        /// <summary>
        /// mnuUncertLimit is used without a null check, so the View menu must already be built.
        /// </summary>
        public void SetUncertaintyLimitMatrix(IMatrix uncLimMat)
        {
            this.uncertLimMatrix = uncLimMat;
            if (this.uncertLimMatrix != null)
            {
                mnuUncertLimit.Enabled = true;
            }
            else
            {
                mnuUncertLimit.Enabled = false;
            }
        }
        /// <summary>
        /// The enabled state changes only when the Select strip exists and the list is non-null, so
        /// a list set before CreateToolbars does not enable the later button.
        /// </summary>
        public void SetSampleOutliers(List<int> list )
        {
            sampleOutlierList = list;
            if (strpMarkOutlier != null)
            {
                if (sampleOutlierList != null)
                {
                    strpMarkOutlier.Enabled = true;
                }
            }
        }
        public void SetVariableOutliers(List<int>[] list)
        {
            variableOutlierList = list;
            if (strpMarkOutlier != null)
            {
                if (variableOutlierList != null)
                {
                    strpMarkOutlier.Enabled = true;
                }
            }
        }

        #region ChartBase Methods
        
        /// <summary>
        /// Null-checked, so this may run before the menus exist. Items built later still start
        /// disabled.
        /// </summary>
        public void EnableSampleGrouping()
        {
            if (this.mnuContSampleGroup != null)
                mnuContSampleGroup.Enabled = true;
            if (this.mnuSampleGroup != null)
                mnuSampleGroup.Enabled = true;
        }
        /// <summary>
        /// Only stored. It affects menus built after this call.
        /// </summary>
        public void SetOverLay(bool option)
        {
            overlay = option;
        }
        /// <summary>
        /// Setting a title always makes the header visible, even for an empty string.
        /// </summary>
        public void SetPlotTitle(string title)
        {
            plotProperties.headerVisible = true;
            plotProperties.header = title;
        }
        public string GetPlotTitle()
        {
            return plotProperties.header;
        }

        /// <summary>
        /// A value of 0 or below means no suggested component, which is reflected in the tooltip
        /// text.
        /// </summary>
        public virtual void SetOptimalPC(int optPC)
        {
            // For example, 3 gives "Suggested PC is 3", while 0 or -1 give the default text.
            optimalPC = optPC;
            if (optimalPC <= 0)
            {
                optimalPCToolTip = "No PC is suggested";
            }
            else
            {
                optimalPCToolTip = "Suggested PC is " + optimalPC.ToString();
            }
        }
        /// <summary>
        /// isComponent is set before the shared path runs, so derived overrides of SetOptimalPC can
        /// tell the two uses apart.
        /// </summary>
        public virtual void SetOptimalComponent(int comp)
        {
            isComponent = true;
            SetOptimalPC(comp);
        }
        /// <summary>
        /// Keeps only the parsed entries whose 1-based value lies in minVal..maxVal. For example,
        /// "1-5" with max 3 keeps indices 0 to 2. The parser then normalises and returns the
        /// filtered list.
        /// </summary>
        public virtual List<int> GetRangeListFromString(string str, int minVal, int maxVal)
        {
            parser.Text = str;
            parser.MaxValue = maxVal;
            parser.MinValue = minVal;
            List<int> list = new List<int>();
            List<int> li = new List<int>();
            // The static parser reads the raw string, and entries that fall outside the bounds are
            // dropped below. For example, with minVal 2 the entry 0, which is item 1, fails the
            // lower bound.
            list = RangeParserControl.GetList(str);
            for (int i = 0; i < list.Count; i++)
            {
                // Parsed entries are 0-based, hence the +1 when comparing with the 1-based limits.
                if (list[i] + 1 <= maxVal && list[i] + 1 >= minVal)
                {
                    li.Add(list[i]);
                }
            }
            // The kept entries are turned back into range text, and the parser parses that text
            // again, so its returned list follows the parser's own normalisation.
            parser.Text = RangeParserControl.GetRangeString(li);
            parser.UpdateSelection();
            return parser.GetRangeList();
        }
        /// <summary>
        /// mark functions
        /// </summary>

        public void DisableMarking()
        {
            // The strip object is dropped without being disposed or taken from the host.
            // GetToolBars then leaves it out, and the two menu items must already exist.
            strpMark = null;
            mnuContMark.Enabled = false;
            mnuMark.Enabled = false;
        }
        /// <summary>
        /// functions
        /// </summary>

        public virtual void SetXAxisText(string text)
        {
            customXText = text;
        }

        public virtual void SetYAxisText(string text)
        {
            customYText = text;
        }

        public virtual void SetZAxisText(string text)
        {
            customZText = text;
        }

        public virtual void ShowHelp()
        {
            // Both parts must be non-empty. Otherwise the call does nothing and no error is shown.
            if ((helpDir != null && helpDir != string.Empty) && (helpFile != null && helpFile != string.Empty))
                app.ShowHelp(helpDir, helpFile);
        }

        public void SetHelpLocation(string dir, string file)
        {
            helpDir = dir;
            helpFile = file;
        }
        /// <summary>
        /// axis functions
        /// </summary>
        public virtual int GetXAxisIndex()
        {
            // -1 is the base answer for "no axis index". Plots with selectable axes override these
            // three methods.
            return -1;
        }

        public virtual int GetYAxisIndex()
        {
            return -1;
        }

        public virtual int GetZAxisIndex()
        {
            return -1;
        }

        public virtual void ShowLegend(bool show)
        {
          
        }
        public virtual void SetXAxisIndex(int index)
        {
        }

        public virtual void SetXAxisLabel()
        {
        }

        public virtual void SetXAxisLabelPrefix(string prefix)
        {
            xAxisPrefix = prefix;
        }
        public virtual void SetYAxisLabelPrefix(string prefix)
        {
            yAxisPrefix = prefix;
        }
        public virtual void SetYAxisIndex(int index)
        {
        }

        public virtual void SetZAxisIndex(int index)
        {

        }

        /// <summary>
        /// The flag lets a derived plot tell a user-chosen range from an automatic one.
        /// </summary>
        protected virtual void SetXAxisMinMax(double min, double max)
        {
            customXMinMax = true;
            axisXMin = min;
            axisXMax = max;
        }

        protected virtual void SetYAxisMinMax(double min, double max)
        {
            this.customYMinMax = true;
            this.axisYMin = min;
            this.axisYMax = max;
        }

        protected virtual void SetZAxisMinMax(double min, double max)
        {
            customZMinMax = true;
            axisZMin = min;
            axisZMax = max;
        }
        public virtual void Print()
        {
            // GetImage is called twice, for a metafile and a bitmap. The base returns null for
            // both, so only overrides give the host something to print.
            app.Print(GetImage(ImageFormat.Wmf), GetImage(ImageFormat.Bmp));
        }

        public virtual void MoveToOptimalPC()
        {
        }

        public virtual void SetValueLabels()
        {

        }
        public virtual void ShowPointValues(int option)
        {
            showPointValueOption = option;
        }

        /// <summary>
        /// Before the grid exists this does nothing. The grid receives the current matrix when it
        /// is first shown.
        /// </summary>
        public virtual void SetNumericalMatrix(IMatrix mat)
        {
            if (grid != null)
            {
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
        }

        public virtual void AllowNavigation(bool allow)
        {
            allowNavigation = allow;
        }

        /// <summary>
        /// Updates all three views of each selection mode. Items not yet built are skipped, and the
        /// allow flags set here are used when they are built later. With all modes off, the Select
        /// toolstrip reference is dropped, so it is neither returned nor disposed.
        /// </summary>
        public virtual void SetSelectionModes(bool oneByOne,bool rectangle,bool lasso)
        {
            // All modes off drops the Select strip and disables both Mark menus. This step is
            // skipped for read-only plots, and it expects both Mark menu items to exist.
            if (!oneByOne && !rectangle && !lasso && !readOnlyPlot)
            {
                strpMark = null;
                mnuMark.Enabled = false;
                mnuContMark.Enabled = false;
            }
            // Each mode updates its allow flag first, so items built later follow it. Then it
            // updates any existing menu, context or toolbar item.
            if (oneByOne)
            {
                allowOneByOneSelection = true;
                if (this.mnuOnebyone != null)
                    mnuOnebyone.Enabled = true;
                if (this.mnuContOnebyone != null)
                    this.mnuContOnebyone.Enabled = true;
                if (this.strpMarkOneByOne != null)
                    this.strpMarkOneByOne.Enabled = true;
 
            }
            else
            {
                allowOneByOneSelection = false;
                if (this.mnuOnebyone != null)
                    mnuOnebyone.Enabled = false;
                if (this.mnuContOnebyone != null)
                    this.mnuContOnebyone.Enabled = false;
                if (this.strpMarkOneByOne != null)
                    this.strpMarkOneByOne.Enabled = false;
 
            }
            if (rectangle)
            {
                allowRectangleSelection = true;
                if (this.mnuRectangleSelection != null)
                    mnuRectangleSelection.Enabled = true;
                if (this.mnuContRectanguleSelection != null)
                    this.mnuContRectanguleSelection.Enabled = true;
                if (this.strpMarkRectangle != null)
                    this.strpMarkRectangle.Enabled = true;
       
            }
            else
            {
                allowRectangleSelection = false;
                if (this.mnuRectangleSelection != null)
                    mnuRectangleSelection.Enabled = false;
                if (this.mnuContRectanguleSelection != null)
                    this.mnuContRectanguleSelection.Enabled = false;
                if (this.strpMarkRectangle != null)
                    this.strpMarkRectangle.Enabled = false;
 
            }
            if (lasso)
            {
                allowLassoSelection = true;
                if (this.mnuLasso != null)
                    mnuLasso.Enabled = true;
                if (this.mnuContLasso != null)
                    this.mnuContLasso.Enabled = true;
                if (this.strpMarkLasso != null)
                    this.strpMarkLasso.Enabled = true;
            }
            else
            {
                allowLassoSelection = false;
                if (this.mnuLasso != null)
                    mnuLasso.Enabled = false;
                if (this.mnuContLasso != null)
                    this.mnuContLasso.Enabled = false;
                if (this.strpMarkLasso != null)
                    this.strpMarkLasso.Enabled = false;
            }
            
        }

        /// <summary>
        /// The base has no image. Print, save and copy overrides depend on a derived implementation
        /// of this method.
        /// </summary>
        public virtual Image GetImage(ImageFormat format)
        {
           return null;
        }

        public virtual void ShowXOrigin(bool show)
        {
                showXOrigin = show;
        }

        public virtual void ShowYOrigin(bool show)
        {
            showYOrigin = show;
        }

        #endregion
                #endregion

        public virtual void GotFocus()
        {
        }
        /// <summary>
        /// Menus and toolbars are released only when the grid view had focus and the combo box flag
        /// is clear.
        /// </summary>
        public virtual void LostFocus()
        {
            // Both conditions must hold: the grid has had focus at least once, and the chart is
            // not currently in numerical view. Only then are the menus and toolbars released.
            if (!cmbFocused && numericalViewFocused)
            {
                this.RemoveMenu();
                this.RemoveToolbar();
            }
        }
        public virtual ContextMenuStrip GetContextMenu()
        {
            return contextMenu;
        }
        public virtual void InvokePointSelectedEvent()
        {
            // The chart itself is the only argument, so listeners read the new selection through
            // GetSelection.
            if (this.PointsSelected != null)
                this.PointsSelected(this);
        }
        public virtual void InvokeAxisChangedEvent()
        {
            if (this.AxisChanged != null)
                this.AxisChanged(this);
        }
        public virtual void InvokeCreateRangeEvent(MatrixRangeAbstract set,bool onYmatrix)
        {
            if (this.CreateRangeEvent != null)
            {
                this.CreateRangeEvent(set, onYmatrix);
            }
        }
        /// <summary>
        /// The base creates no range and returns null.
        /// </summary>
        public virtual  MatrixRangeAbstract CreateRange()
        {
       
            return null;
        }

        /// <summary>
        /// Each selection mode starts from Mode_Normal and then sets exactly one selection flag.
        /// </summary>
        protected virtual void Selection_OneByOne()
        {
            // Mode_Normal sets normalMode to true, so it is cleared afterwards. Otherwise a
            // selection mode and normal mode would both be active.
            this.Mode_Normal();
            normalMode = false;
            this.Cursor = Cursors.Hand;
            oneByOneSelection = true;
            rectangleSelection = false;
            lassoSelection = false;
        }
             protected virtual void Selection_Rectangle()
        {
            this.Mode_Normal();
            normalMode = false;
            this.Cursor = Cursors.Hand;
            oneByOneSelection = false;
            rectangleSelection = true;
            lassoSelection = false;
        }
             protected virtual void Selection_Lasso()
        {
            this.Mode_Normal();
            normalMode = false;
            this.Cursor = Cursors.Hand;
            oneByOneSelection = false;
            rectangleSelection = false;
            lassoSelection = true;
        }

        #region Plot Mode Functions 
        /// <summary>
        /// Draw mode excludes all selection modes. Any shape being moved is dropped so that it does
        /// not follow the next drag. This needs shp to be set.
        /// </summary>
        protected virtual void Mode_Draw()
        {
            // All selection and frame-scale flags are cleared, so a drag in draw mode cannot also
            // select points.
            drawMode = true;
            normalMode = false;
            rectangleSelection = false;
            oneByOneSelection = false;
            lassoSelection = false;
            frameScaleSelection = false;

            shp.moving = false;
            shp.SelectedShape = null;
     
        }
        protected virtual void Mode_Normal()
        {
            // The cursor is left as it is. Callers that need another cursor set it after this
            // call.
            normalMode = true;
            frameScaleSelection = false;
            drawMode = false;
            rectangleSelection = false;
            lassoSelection = false;
            oneByOneSelection = false;
            this.drawType = 0;
        }
        #endregion 
        public virtual void MarkSignificantXVars()
        {
        }

        public virtual void MarkOutliers()
        {
        }
        public virtual void ShowUncertaintyLimit(bool status)
        {
        }

        public virtual void UnMarkAll()
        {
        }

        public virtual void ReverseMark()
        {
        }
       #endregion
        

        /// <summary>
        /// The Edit menu is built before the View menu, and each builder returns early once its
        /// list is filled.
        /// </summary>
        public virtual void CreateMenu()
        {
            CreateEditMenu();
            CreateViewMenu();
        }

        /// <summary>
        /// Each toolstrip is built only when its field is null, so DisableMarking or
        /// SetSelectionModes, which null strpMark, make a later call rebuild the Select strip.
        /// </summary>
        public virtual void CreateToolbars()
        {
            // Each strip is built only when missing, so repeated calls keep the existing buttons
            // and their handlers.
            if (strpView == null)
            {
                this.strpView = new ToolStrip();
                CreatePlotToolStrip(this.strpView);
                // The builder hides the grip, and this line shows it again for the host's toolbar
                // area.
                this.strpView.GripStyle = ToolStripGripStyle.Visible;
                this.strpView.Name = "strpView";
                this.strpView.Text = "View";
            }
            if (strpMark == null)
            {
                this.strpMark = new ToolStrip();
                CreateSelectionToolStrip(this.strpMark);
                this.strpMark.GripStyle = ToolStripGripStyle.Visible;
                this.strpMark.Name = "strpMark";
            }
            if (strpDraw == null)
            {
                this.strpDraw = new ToolStrip();
                CreateDrawToolStrip(this.strpDraw);
                this.strpDraw.GripStyle = ToolStripGripStyle.Visible;
                this.strpDraw.Name = "strpDraw";
               
            }
        }

      /// <summary>
      /// Every call resets the strip titles, so the View strip's title "View" becomes "Plot" here.
      /// Strips that were dropped are left out of the list.
      /// </summary>
      public virtual List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> list = new List<ToolStrip>();
            if (this.strpView != null)
            {
                this.strpView.Text = "Plot";
                list.Add(this.strpView);
            }
            if (this.strpMark != null)
            {
                this.strpMark.Text = "Select";
                list.Add(this.strpMark);
            }
            if (this.strpDraw != null)
            {
                this.strpDraw.Text = "Draw";
                list.Add(this.strpDraw);
            }
          
            return list;
        }
        /// <summary>
        /// Swaps the host's Edit and View menu items for this chart's own items. The host items are
        /// saved in mnuEditOld and mnuViewOld so that RemoveMenu can put them back.
        /// </summary>
        public virtual void AddMenu()
        {
            if (readOnlyPlot || app == null)
                return;
            // When the chart already holds the menus, this returns early. Without this check, a
            // second call would save the chart's own items as the "old" ones and lose the host's
            // items.
            if (chartFocused)
                return;
            // The flag is set before the host menus are touched, so a second call made during the
            // swap returns early.
            this.chartFocused = true;
            // The saved lists are cleared first so that a repeated call does not append
            // duplicates.
            mnuEditOld.Clear();
            mnuViewOld.Clear();
            // This assumes the host menu has an item named "mnuEdit". An empty result array throws
            // on index 0.
            ToolStripItem[] editMenuArr = app.GetMenu().GetMenuItemFromName("mnuEdit");
            ToolStripMenuItem editMenu = (ToolStripMenuItem)editMenuArr[0];
            // The items are copied into a list before Clear is called, because clearing the
            // DropDownItems collection would otherwise drop the only references to them.
            foreach (ToolStripItem item in editMenu.DropDownItems)
            {
                mnuEditOld.Add(item);
            }
            ToolStripItem[] viewMenuArr = app.GetMenu().GetMenuItemFromName("mnuView");
            ToolStripMenuItem viewMenu = (ToolStripMenuItem)viewMenuArr[0];
            foreach (ToolStripItem item in viewMenu.DropDownItems)
            {
                mnuViewOld.Add(item);
            }
            // Clearing happens only after both host menus have been saved, so a lookup failure on
            // the View menu leaves the Edit menu unchanged.
            editMenu.DropDownItems.Clear();
            foreach (ToolStripItem item in this.EditMenuItems)
            {
                editMenu.DropDownItems.Add(item);
            }
            viewMenu.DropDownItems.Clear();
            foreach (ToolStripItem item in this.ViewMenuItems)
            {
                viewMenu.DropDownItems.Add(item);
            }
        }
        /// <summary>
        /// Hands all existing toolstrips to the host. A repeat call only re-adds them while the
        /// combo box flag is set, and read-only plots never add toolbars.
        /// </summary>
        public virtual void AddToolBar()
        {
            // The first call hands over the strips. A repeat returns early unless cmbFocused is
            // set, in which case the same strips are handed over again.
            if ((toolbarVisible && !cmbFocused) || readOnlyPlot||app==null) return;
            this.toolbarVisible = true;
            List<ToolStrip> strpList = GetToolBars();
   
            app.AddToolbar(strpList);
        }

        /// <summary>
        /// The chart is redrawn so the restored shapes appear. The buttons then follow the new
        /// history state.
        /// </summary>
        public virtual void Undo()
        {
            shp.Undo();
            InvalidateChart();
            SetUndoRedoStatus();
        }
        public virtual void Redo()
        {
            shp.Redo();
            InvalidateChart();
            SetUndoRedoStatus();
        }

        /// <summary>
        /// The menus and toolbars must exist before the context menu, and all three before the
        /// Disable and Enable methods, which dereference the items without null checks.
        /// </summary>
        public virtual void CreateMenuAndToolbars()
        {
            // Menus come first because CreateContextMenu and the switch methods expect the
            // main-menu items to exist.
            CreateMenu();
            CreateToolbars();
            CreateContextMenu();
        }
        
        public virtual void InvalidateChart()
        {
        }

        /// <summary>
        /// Undo and Redo are toggled only when both the menu item and the button exist, keeping the
        /// two in step.
        /// </summary>
        protected virtual void SetUndoRedoStatus()
        {
            // Both the menu item and the button must exist. Before the toolbar is built, Undo and
            // Redo keep their starting disabled state.
            if (mnuUndo != null && strpUndo!=null)
            {
                if (shp.Undoable())
                {
                    mnuUndo.Enabled = true;
                    strpUndo.Enabled = true;
                }
                else
                {
                    mnuUndo.Enabled = false;
                    strpUndo.Enabled = false;
                }
            }
            if (mnuRedo != null && strpRedo != null)
            {
                if (shp.Redoable())
                {
                    mnuRedo.Enabled = true;
                    strpRedo.Enabled = true;
                }
                else
                {
                    mnuRedo.Enabled = false;
                    strpRedo.Enabled = false;
                }
            }
        }

        #endregion
        #region User Control Functions 
        #region Helper functions
        /// <summary>
        /// Copy and Draw are empty hooks here. Derived plots render into the given Graphics.
        /// </summary>
        public virtual void Copy(Graphics g)
        {
        }
        public virtual void Draw(Graphics g)
        {
        }
        #endregion
        public virtual void Save(string filename, ImageFormat format)
        {
        }
        public virtual void SaveAs()
        {
        }
        public virtual void CopyToClipBoard()
        {
       
        }
        public virtual void CopyAllToClipBoard()
        {
        }
    
        /// <summary>
        /// Fills a combo with one item per component of a prediction matrix (its planes, or its
        /// columns when it has only two dimensions), named by the prefix and the 1-based number.
        /// Used by the result plots (ELROTIA.Plugins.ResultViewer) to choose the number of
        /// components.
        /// </summary>
        protected void FillComboPredVsMeasured(IMatrix mat, ToolStripComboBox cmb, string prefix = "PC-")
        {
            // A prediction matrix with more than two dimensions counts its components along
            // dimension 2. For example, sizes 10×3×4 give four items, PC-1 to PC-4.
            long count = mat.GetDimensionCount() > 2 ? mat.GetSize(2) : mat.GetSize(1);
            // Items are appended and never cleared, so the caller must empty the combo before
            // refilling it.
            for (int i = 0; i < count; i++)
                cmb.Items.Add(prefix + (i + 1));
        }

        public virtual void ShowContextMenu(Point location)
        {
        }

        public virtual void ShowProperties()
        {
        }

        public virtual void ResetToAutoScale()
        {
        }

        public virtual void ZoomIn()
        {
        }

        public virtual void ZoomOut()
        {
        }

        public virtual void FullScreeenMode()
        {
        }

        public virtual void Pan(Keys key)
        {
        }

        public virtual void PanByMouse(Point ptOrigin, Point ptLast)
        {
        }

        public virtual void DrawReversibleRectangle(Point ptTopLeft, Point ptBottomRight)
        {
        }

        public virtual void DrawReversibleLine(Point ptFrom, Point ptTo)
        {
        }

       public virtual Point DataCoordToCoord(PointF dPoint)
        {
            return new Point(0, 0);
        }
        public virtual Rectangle DataCoordToCoord(RectangleF dRect)
        {
           return new Rectangle(0, 0, 0, 0);
       }
        public virtual PointF CoordToDataCoord(Point cPoint)
        {
            return new PointF(0, 0);
        }
        public virtual RectangleF CoordToDataCoord(Rectangle cRect)
        {
       
            return new RectangleF(0, 0, 0, 0);
        }


        public virtual void ApplySampleGrouping()
        {
        }
        public virtual void ApplySampleGrouping(List<SampleRangeInfo> sampRanges)
        {
            
        }

        /// <summary>
        /// Groups samples into equal-width bins over the values of one column and stores a colour
        /// or symbol index per row, then calls ApplySampleGrouping. Returns false on a null matrix,
        /// on fewer than two rows or columns, on a string, date-time or category matrix, or on any
        /// exception.
        /// </summary>
        public virtual bool DoSampleGroup(bool byColor, int groupBy, int noOfGroup, int varGrp, int varMrk)
        {
            try
            {
                if (matrixData == null)
                    return false;
                // A single row or column gives no range to split, so grouping is refused before
                // any state changes.
                if (matrixData.GetSize(0) <= 1 || matrixData.GetSize(1) <= 1)
                    return false;
                // The mode flag and parameters are stored before the data-type check, so a false
                // return for a string, date or category matrix still leaves sampleGroupMode set to
                // true.
                sampleGroupMode = true;
                sampleGroupByColor = byColor;
                sampNoOfGroup = noOfGroup;
                sampGrpVariable = varGrp;
                sampGrpMark = varMrk;
                DataType dataType = matrixData.GetDataType();
                if (dataType == DataType.STRING || dataType == DataType.DATE_TIME || dataType == DataType.CATEGORY)
                    return false;
                 // A cell that cannot be converted to double throws, which also ends in a false
                 // return. A null cell converts to 0.
                 List<double> list = new List<double>();
                for (int i = 0; i < matrixData.GetSize(0); i++)
                {
                    // sampGrpVariable is 1-based, so column 1 reads index 0. A value of 0 or one
                    // past the column count throws, and the catch turns that into a false return.
                    list.Add(Convert.ToDouble(matrixData.GetElement(i, sampGrpVariable-1)));
                }
                // After sorting, the first and last items are the minimum and maximum of the
                // grouping column.
                list.Sort();
                double min = list[0];
                double max = list[list.Count - 1];
                // The bin width is the value span divided by the group count. For example, min 0,
                // max 10 and 5 groups give step 2.
                double step = (max - min) / noOfGroup;
                double minVal = min;
                sampleGroups = new List<double>();
                // This collects the bin edges from min upward, each computed from its index, with
                // max as the last edge. With the example above the edges are 0, 2, 4, 6, 8, 10,
                // and max is then appended again, giving 0, 2, 4, 6, 8, 10, 10. If all values are
                // equal, step is 0 and every edge equals min.
                for (int k = 0; k <= noOfGroup; k++)
                {

                    minVal = k < noOfGroup ? min + k * step : max;
                    sampleGroups.Add(minVal);
                }
                sampleGroups.Add(max);
           
              
                if (sampleGroupByColor)
                {
                            ELROTIA.Interfaces.ColorMap cm = new ELROTIA.Interfaces.ColorMap();
            // The colour table has noOfGroup entries, and bin j-1 takes colour j-1.
            Color[] colors = cm.GetColorMatrix(noOfGroup);
            // Rows whose value matches no bin keep the default Color, for example a NaN value,
            // because every comparison with NaN is false.
            sampleGroupColors = new Color[matrixData.GetSize(0)];
            for (int i = 0; i < matrixData.GetSize(0); i++)
            {
                double val = Convert.ToDouble(matrixData.GetElement(i, sampGrpVariable-1));

                // j stops one short of the last edge, so the duplicated max edge never opens a bin
                // of its own. A value equal to an inner edge matches two bins, and the later bin
                // wins because its assignment comes last.
                for (int j = 1; j < sampleGroups.Count - 1; j++)
                {
                    // With edges 0, 2, 4, 6, 8, 10, 10 and a value of 4, bin 2 (2 to 4) matches
                    // and then bin 3 (4 to 6) matches, so the row ends with colors[2].
                    if (val >= sampleGroups[j - 1] && val <= sampleGroups[j])
                    {
                        sampleGroupColors[i] = colors[j-1];
                    }
                }
                // No value can exceed the last edge, because that edge is the maximum, so this
                // branch does not run for data taken from the same column.
                if (val > sampleGroups[sampleGroups.Count - 1])
                {
          
                    sampleGroupColors[i] = colors[colors.Length - 1];
                }
            }
                }
                else
                {
                    // Symbol mode stores a 0-based bin index per row instead of a colour.
                    sampleGroupSymbolIndexList = new int[matrixData.GetSize(0)];
                    for (int i = 0; i < matrixData.GetSize(0); i++)
                    {
                        double val =Convert.ToDouble( matrixData.GetElement(i, sampGrpVariable-1));

                        // The same bin search as for colours. For example, a value of 10 with
                        // edges 0 to 10 matches only the last bin (8 to 10), giving index 4.
                        for (int j = 1; j < sampleGroups.Count - 1; j++)
                        {
                            if (val >= sampleGroups[j - 1] && val <= sampleGroups[j])
                            {
                                sampleGroupSymbolIndexList[i] = j - 1;
                               
                            }
                        }
                        if(val>sampleGroups[sampleGroups.Count-1])
                        {
              
                                // This assigns the last row index, not the last bin index.
                                sampleGroupSymbolIndexList[i] =(int) matrixData.GetSize(0)-1;
                       }
                  
                    }
                }
                // The derived colour or symbol arrays are applied by the subclass override.
                ApplySampleGrouping();
                return true;
            }
            catch
            {
                return false;
            }
        }
        public virtual void UndoSampleGroup()
        {
            // Only the flag changes. The colour and symbol arrays and the bin edges stay as they
            // were until the next DoSampleGroup.
            sampleGroupMode = false;
            
        }
        #region FlexPlotManager Plot Interface
        public virtual string GetShortName()
        {
            return string.Empty;
        }

        public virtual string GetDescription()
        {
            return string.Empty;
        }

        public virtual string GetMenuText()
        {
            return string.Empty;
        }

        public virtual bool Initialize(IApplication app)
        {
            // Always reports success. Methods that call app directly rely on this running first.
            this.app = app;
            return true;
        }
       public virtual void Refresh()
        {
        }

        /// <summary>
        /// Releases the grid, cursors, menus and toolstrips and nulls shared references. After this
        /// call, menu, selection and metadata methods throw.
        /// </summary>
        public virtual void Terminate()
        {
            // The grid is disposed here, and the shared references are set to null below. Cursors,
            // parser and toolstrip items are disposed only when they exist.
            if(grid!=null)
                grid.Dispose();
            metadata = null;
            selRows = null;
           	selCols = null;
            chartHeader = null;
            mnuEditOld = null;
        	mnuViewOld = null;
            app = null;
            sampleGroups = null;
            matrixData = null;
            matrixRange = null;
            this.EditMenuItems=null;
            this.ViewMenuItems = null;
            if (parser != null)
            {
                parser.Dispose();
            }
            if (txtTransBox != null)
            {
                txtTransBox.Dispose();
            }
            if (curZoomIn != null)
            {
                curZoomIn.Dispose();
            }
            if (curZoomOut != null)
            {
                curZoomOut.Dispose();
            }
            if (curDrag != null)
            {
                curDrag.Dispose();
            }
            if (curOver != null)
            {
                curOver.Dispose();
            }
            // The Mark and Draw submenu holders are set to null without Dispose. Their child items
            // are disposed individually further down.
            mnuMark = null;
            mnuDraw = null;
            mnuContMark = null;
            mnuContDraw = null;
            if (contextMenu != null)
            {
                contextMenu.Dispose();
            }
            if (mnuUndo != null)
            {
                mnuUndo.Dispose();
            }
            if (mnuRedo != null)
            {
                mnuRedo.Dispose();
            }
            
            if (mnuCreateRange != null)
            {
                mnuCreateRange.Dispose();
            }
            if (mnuSampleGroup != null)
            {
                mnuSampleGroup.Dispose();
            }
            if (mnuCut != null)
            {
                mnuCut.Dispose();
            }
            if (mnuCopy != null)
            {
                mnuCopy.Dispose();
            }
            if (mnuCopyAll != null)
            {
                mnuCopyAll.Dispose();
            }
            if (mnuPaste != null)
            {
                mnuPaste.Dispose();
            }
            if (mnuDelete != null)
            {
                mnuDelete.Dispose();
            } 
            if (mnuLine != null)
            {
                mnuLine.Dispose();
            }
            if (mnuArrow != null)
            {
                mnuArrow.Dispose();
            }
            if (mnuRectangle != null)
            {
                mnuRectangle.Dispose();
            }
            if (mnuEllipse != null)
            {
                mnuEllipse.Dispose();
            }
            if (mnuText != null)
            {
                mnuText.Dispose();
            }
            if (mnuOnebyone != null)
            {
                mnuOnebyone.Dispose();
            }
            if (mnuRectangleSelection != null)
            {
                mnuRectangleSelection.Dispose();
            }
            if (mnuLasso != null)
            {
                mnuLasso.Dispose();
            }
            if (mnuUnmark != null)
            {
                mnuUnmark.Dispose();
            }
            if (mnuReverseMark != null)
            {
                mnuReverseMark.Dispose();
            }
            if (mnuGraphical != null)
            {
                mnuGraphical.Dispose();
            }
            if (mnuNumerical != null)
            {
                mnuNumerical.Dispose();
            }
            if (mnuAutoScale != null)
            {
                mnuAutoScale.Dispose();
            }
            if (mnuFrameScale != null)
            {
                mnuFrameScale.Dispose();
            }
            if (mnuZoomIn != null)
            {
                mnuZoomIn.Dispose();
            }
            if (mnuZoomOut != null)
            {
                mnuZoomOut.Dispose();
            }
            if (mnuLegend != null)
            {
                mnuLegend.Dispose();
            }
            if (mnuProperty != null)
            {
                mnuProperty.Dispose();
            }
            if (mnuFullScreen != null)
            {
                mnuFullScreen.Dispose();
            }
            if (mnuContView != null)
            {
                mnuContView.Dispose();
            }
            if (mnuContGraphicalView != null)
            {
                mnuContGraphicalView.Dispose();
            }
            if (mnuContNumericalView != null)
            {
                mnuContNumericalView.Dispose();
            }
            if (mnuContCreateRange != null)
            {
                mnuContCreateRange.Dispose();
            }
            if (mnuContSampleGroup != null)
            {
                mnuContSampleGroup.Dispose();
            }
            if (mnuContCopy != null)
            {
                mnuContCopy.Dispose();
            }
            if (mnuContCopyAll != null)
            {
                mnuContCopyAll.Dispose();
            }
            if (mnuContSaveAs != null)
            {
                mnuContSaveAs.Dispose();
            }
            if (mnuContAutoScale != null)
            {
                mnuContAutoScale.Dispose();
            }
            if (mnuContOnebyone != null)
            {
                mnuContOnebyone.Dispose();
            }
            if (mnuContRectanguleSelection != null)
            {
                mnuContRectanguleSelection.Dispose();
            }
            if (mnuContLasso != null)
            {
                mnuContLasso.Dispose();
            }
            if (mnuContUnmarkAll != null)
            {
                mnuContUnmarkAll.Dispose();
            }
            if (mnuContReverseMark != null)
            {
                mnuContReverseMark.Dispose();
            }
            if (mnuContLine != null)
            {
                mnuContLine.Dispose();
            }
            if (mnuContArrow != null)
            {
                mnuContArrow.Dispose();
            }
            if (mnuContRectangle != null)
            {
                mnuContRectangle.Dispose();
            }
            if (mnuContEllipse != null)
            {
                mnuContEllipse.Dispose();
            }
            if (mnuContText != null)
            {
                mnuContText.Dispose();
            }
            if (mnuContPrint != null)
            {
                mnuContPrint.Dispose();
            }
            if (mnuContProperties != null)
            {
                mnuContProperties.Dispose();
            }
            if (strpView != null)
            {
                strpView.Dispose();
            }
            if (strpMark != null)
            {
                strpMark.Dispose();
            }
            if (strpDraw != null)
            {
                strpDraw.Dispose();
            }
            if (strpNavigate != null)
            {
                strpNavigate.Dispose();
            }
            if (labelX != null)
            {
                labelX.Dispose();
            }
            if (labelY != null)
            {
                labelY.Dispose();
            }
            
            if (strpMarkOneByOne != null)
            {
                strpMarkOneByOne.Dispose();
            }
            if (strpMarkRectangle != null)
            {
                strpMarkRectangle.Dispose();
            }
            if (strpMarkLasso != null)
            {
                strpMarkLasso.Dispose();
            }
            if (strpMarkSig != null)
            {
                strpMarkSig.Dispose();
            }
            if (strpMarkOutlier != null)
            {
                strpMarkOutlier.Dispose();
            }
            if (strpUnMarkAll != null)
            {
                strpUnMarkAll.Dispose();
            }
            if (strpReverseMark != null)
            {
                strpReverseMark.Dispose();
            }
            if (strpLine != null)
            {
                strpLine.Dispose();
            }
            if (strpRectangle != null)
            {
                strpRectangle.Dispose();
            }
            
            if (strpEllipse != null)
            {
                strpEllipse.Dispose();
            }
            if (strpArrow != null)
            {
                strpArrow.Dispose();
            }
            if (strpText != null)
            {
                strpText.Dispose();
            }
            if (strpXnext != null)
            {
                strpXnext.Dispose();
            }
            if (strpXback != null)
            {
                strpXback.Dispose();
            }
            if (strpYPrev != null)
            {
                strpYPrev.Dispose();
            }
            if (strpYNext != null)
            {
                strpYNext.Dispose();
            }
            if (strpZPrev != null)
            {
                strpZPrev.Dispose();
            }
            if (strpZNext != null)
            {
                strpZNext.Dispose();
            }
            if (strpOptPC != null)
            {
                strpOptPC.Dispose();
            }
            if (strpRegressionLine != null)
            {
                strpRegressionLine.Dispose();
            }
            if (strpTargetLine != null)
            {
                strpTargetLine.Dispose();
            }
            if (strpStatTable != null)
            {
                strpStatTable.Dispose();
            }
            if (strpGraphical != null)
            {
                strpGraphical.Dispose();
            }
            if (strpNumerical != null)
            {
                strpNumerical.Dispose();
            }
            if (strpUndo != null)
            {
                strpUndo.Dispose();
            }
            if (strpRedo != null)
            {
                strpRedo.Dispose();
            }
            if (strpCopy != null)
            {
                strpCopy.Dispose();
            }
            if (strpZoomin != null)
            {
                strpZoomin.Dispose();
            }
            if (strpZoomout != null)
            {
                strpZoomout.Dispose();
            }
            if (strpFullScreen != null)
            {
                strpFullScreen.Dispose();
            }
            if (strpAutoscale != null)
            {
                strpAutoscale.Dispose();
            }
            if (strpProperties != null)
            {
                strpProperties.Dispose();
            }
            if (strpFrameScale != null)
            {
                strpFrameScale.Dispose();
            }
            if (strpNormal != null)
            {
                strpNormal.Dispose();
            }
            if (strpType != null)
            {
                strpType.Dispose();
            }
            // Setting selectedPoints to null makes a later graphical GetSelection return null and
            // UpdateMatrix throw.
            plotProperties = null;
            selectedPoints = null;
        }

        public virtual string GetVersion()
        {
            return String.Empty;
        }

        public virtual Image GetIcon()
        {
            return null;
        }

        public virtual bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public virtual string GetHintText()
        {
            return string.Empty;
        }

   


        #endregion

        #region IPlot members 
        public virtual void SetSelectionType( SelectionType selType)
        {
            selectionType = selType;
        }
        public virtual SelectionType GetSelectionType()
        {
            return selectionType;
        }
        public virtual string  GetXML()
        {
            // The XML holds only the runtime type name, for example "<plot>" followed by the
            // derived class's full name and "</plot>".
            return "<plot>"+this.GetType().FullName+"</plot>";
        }

        public virtual void SetMetadata(Dictionary<string, string> metaData)
        {
            metadata = metaData;
        }

        public virtual Dictionary<string, string> GetAllMetadata()
        {
            return metadata;
        }

        public int SetData(object[][] data)
        {
            // The base accepts no raw data and returns 0.
            return 0;
        }

        public object[][] GetData()
        {
            return null;
        }


        #endregion
        #region Public functions
        /// <summary>
        /// Replaces any existing value for the key. A null or empty key is ignored.
        /// </summary>
        public virtual void SetMetadata(string key, string value)
        {
            // Removing the key before adding it lets a new value replace an old one without a
            // duplicate-key exception.
            if (key != null && key != string.Empty)
            {
                if (metadata.ContainsKey(key))
                {
                    metadata.Remove(key);
                }
                metadata.Add(key, value);
            }
        }

        /// <summary>
        /// Returns null for a missing, null or empty key.
        /// </summary>
        public virtual string GetMetadata(string key)
        {
            if (key != null && key != string.Empty)
            {
                if (metadata.ContainsKey(key))
                {
                    return metadata[key];
                }
            }
            return null;

        }
        public virtual bool SetMatrix(IMatrix matrix)
        {
            return false;
        }
        /// <summary>
        /// The dictionary is stored by reference, not copied.
        /// </summary>
        public virtual bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
        {
            // Metadata is assigned before SetMatrix, so a derived SetMatrix already sees the new
            // dictionary.
            metadata = metaData;
            return SetMatrix(mat);
        }

        /// <summary>
        /// Lets the user pick a matrix and ranges, then plots them. A matrix with three or more
        /// dimensions is shown one layer at a time, taking the layer from the row range, then the
        /// column range, then the dialog. Cancel returns true, and so does a successful plot.
        /// </summary>
        public virtual bool ShowViewerDialog(SelectionType viewerSelType)
        {
            frmPlotScope frmPlotScope = new frmPlotScope(app, this);

            // The dialog shows variable ranges only for variable selection. The same flag later
            // tells a 2D wrapper how to orient the matrix.
            if (viewerSelType == SelectionType.VariableSelection)
                frmPlotScope.VariableType = true;
            else
                frmPlotScope.VariableType = false;
          
            if (frmPlotScope.ShowDialog() == DialogResult.OK)
            {
                // Choosing OK without a matrix returns false, unlike Cancel.
                if (frmPlotScope.SelectedMatrix == null)
                    return false;

                string rowRange;
                string colRange;
                rowRange = null;
                colRange = null;
                if (frmPlotScope.SelectedRowRange != null)
                {
                    rowRange = frmPlotScope.SelectedRowRange.Range;
                }
                if (frmPlotScope.SelectedColRange != null)
                {
                    colRange = frmPlotScope.SelectedColRange.Range;
                }
                IMatrix mat = null;

                if (frmPlotScope.SelectedMatrix.GetDimensionCount() >= 3)
                {
                    int i = 0;
                    if (frmPlotScope.SelectedRowRange != null)
                    {
                        // The row range's layer takes priority. For example, a row range on layer
                        // 2 and a column range on layer 5 show layer 2.
                        i = frmPlotScope.SelectedRowRange.LayerIndex;
                    }
                    else if (frmPlotScope.SelectedColRange != null)
                    {
                        i = frmPlotScope.SelectedColRange.LayerIndex;
                    }
                    else
                    {
                        i = frmPlotScope.SelectedLayer;
                    }

                    mat = new MatrixTransWrapper(frmPlotScope.SelectedMatrix,  rowRange, colRange, i);
                }
                else
                {
                    mat = new MatrixTransWrapper(frmPlotScope.SelectedMatrix,  rowRange, colRange, frmPlotScope.VariableType);
                }

                if (!SetMatrix(mat))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// In numerical view the grid is the source of the selection. Otherwise the chart's own
        /// three-list array is returned.
        /// </summary>
        public virtual List<int>[] GetSelection()
        {
         
            // mnuNumerical is used without a null check, so the View menu must exist before the
            // selection is read.
            if (mnuNumerical.Checked)
            {
                return ((IMatrixViewer)grid).GetSelection();
            }
              
                return this.selectedPoints;
        }

        public virtual void SetSelection(List<int>[] list)
        {
        }

        public virtual IMatrix GetMatrix()
        {
            return matrixData;
        }

        public virtual string GetName()
        {
            return String.Empty;
        }

        /// <summary>
        /// The base method only disables the context item by key and reports no support. The key is
        /// matched against item names, and this item is named "mnuCreateRange".
        /// </summary>
        public virtual bool SetMatrixRange(MatrixRange range)
        {
            // CreateContextMenu returns at once after the first build, so this call only ensures
            // the menu exists.
            CreateContextMenu();
            ToolStripItem item = this.GetContextMenu().Items["Create Range"];
            if (item != null)
            {
                item.Enabled = false;
            }
            return false;
        }

        public virtual MatrixRange GetMatrixRange()
        {
            return matrixRange;
        }

        public virtual void SetReadonly(bool readOnly)
        {
            // Stored only. AddMenu, AddToolBar, RemoveMenu, ResetToolbox, SetSelectionModes and
            // UpdateMatrix read it each time they run, so it should be set before those calls.
            readOnlyPlot = readOnly;

        }

        /// <summary>
        /// The plot repaints only when the "paint" key is exactly "T".
        /// </summary>
        public virtual void Refresh(Dictionary<string, string> type)
        {
            // ContainsKey guards the indexer against a missing key. The comparison is
            // case-sensitive, so "t" does not repaint.
            if (type.ContainsKey("paint") && type["paint"] == "T")
                this.Invalidate();
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Copy All needs more than one control in the active workspace tab. Create Range needs
        /// marked samples and no range already set.
        /// </summary>
        public void UpdateMatrix()
        {
            if(app==null)
                return;
            // The control list is fetched before the menu check, so the workspace is queried even
            // when no menus exist yet.
            Control[] arr = app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex());
            if (mnuCopyAll == null)
                return;
            if (arr != null && arr.Length > 1)
            {
                this.mnuCopyAll.Enabled = true;
                // Only mnuCopyAll is checked above, so the context menu is expected to exist
                // whenever the Edit menu does.
                this.mnuContCopyAll.Enabled = true;
            }
            else
            {
                this.mnuCopyAll.Enabled = false;
                this.mnuContCopyAll.Enabled = false;
            }
            if(!readOnlyPlot  &&!createRangeDisabled)
            {
                if (mnuContCreateRange != null)
                {
                    // selectedPoints[0] is assumed to be set. It is null until a subclass or a
                    // selection fills it.
                    if (this.selectedPoints[0].Count == 0 || this.matrixRange != null)
                    {
                        this.mnuContCreateRange.Enabled = false;
                        this.mnuCreateRange.Enabled = false;
                    }
                    else
                    {
                        mnuContCreateRange.Enabled = true;
                        this.mnuCreateRange.Enabled = true;
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Only the base disposal runs here. Menus, toolbars, cursors and the grid are released by
        /// Terminate.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #region IMatrixViewer Members

        /// <summary>
        /// Control.Focus returns whether focus was actually set, which is passed on unchanged to
        /// callers of the interface.
        /// </summary>
        bool IMatrixViewer.Focus()
        {
           return this.Focus();
        }

        #endregion
      }    
    #endregion
}
