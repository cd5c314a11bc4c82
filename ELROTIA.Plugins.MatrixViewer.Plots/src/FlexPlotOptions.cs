/*
 * Builds a plot options dialog that reads the settings of a C1 2D chart, its ChartBase wrapper and
 * two property objects into tabbed controls, and writes them back when the user confirms. The
 * constructor only stores references, and no control is filled there. The Load handler opens the
 * tab for the chart region that was clicked, then fills each group of controls through one Load
 * method per area. On OK, ApplyChanges runs the matching Set methods in a fixed order. It then
 * turns chart interaction and frame scaling on or off depending on whether either axis is
 * logarithmic. The chart and property objects are held by reference, so the dialog works on the
 * caller's live objects rather than copies.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Win.C1Chart;
using AnnotationMethodEnum = C1.Win.C1Chart.AnnotationMethodEnum;
using C1.Win.C1Chart3D;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Summary description for FlexPlotOptions.
    /// </summary>
    public partial class FlexPlotOptions : System.Windows.Forms.Form
    {

        #region "FLEX FORM VARIABLES"
        /// <summary>
        /// Imports the Win32 function that enables, greys or disables one item in a window menu. It
        /// returns the item's previous state, or -1 when the item does not exist.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// Win32 hit-test code for the caption bar, used with non-client mouse messages such as
        /// WM_NCLBUTTONDOWN.
        /// </summary>
        private const int HTCAPTION = 0x02;
        /// <summary>
        /// Flag telling EnableMenuItem that uIDEnableItem is a command identifier such as SC_MOVE,
        /// not a zero-based menu position.
        /// </summary>
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        /// <summary>
        /// MF_GRAYED and MF_DISABLED are bit flags for EnableMenuItem's uEnable argument and can be
        /// OR-ed together. MF_ENABLED is zero, so it clears both.
        /// </summary>
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        /// <summary>
        /// System-menu command identifier for Move; it arrives as the wParam of WM_SYSCOMMAND,
        /// masked with 0xFFF0.
        /// </summary>
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x112;
        /// <summary>
        /// Sent just before a popup menu opens, which is the point where menu items can still be
        /// enabled or greyed.
        /// </summary>
        private const int WM_INITMENUPOPUP = 0x117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        /// <summary>
        /// Win32 hit-test code for the caption Help button.
        /// </summary>
        private const int HTHELP = 21;

        #endregion
        #region "PLOT OPTIONS DIALOG VARIABLES"
        /// <summary>
        /// One colour picker kept for the whole life of the form instead of being created for each
        /// colour button.
        /// </summary>
        private ColorDialog colorDlg = new ColorDialog();
        private IApplication app;
        private FlexPlotProperties plotProperties;
        private FlexShapeProperties shapeProperties;
        /// <summary>
        /// The 2D chart that every Load method reads: its ChartArea axes, grids, PlotArea and
        /// Legend. btnOk applies changes only when this is not null.
        /// </summary>
        private C1.Win.C1Chart.C1Chart flexChart;
        /// <summary>
        /// Supplies the origin-line flags showXOrigin and showYOrigin read by the axis loaders, and
        /// the frame-scale switches toggled in ApplyChanges.
        /// </summary>
        private ChartBase chartBase;
        /// <summary>
        /// Set only through Set3dChart, so it stays null until that is called.
        /// </summary>
        private C1.Win.C1Chart3D.C1Chart3D chart3d;
        /// <summary>
        /// FontFamily.Families is read once, when the form is created, so fonts installed while the
        /// dialog is open are not in this array.
        /// </summary>
        private FontFamily[] fontFamilies = FontFamily.Families;
        private object[] objFonts;
        #endregion
        #region "CHART ITEMS INDEX VARIABLES"
        private int xIndex;
        private int yIndex;
        private int hdrIndex;
        private int lgdIndex;
        #endregion
        #region "CHART ITEMS FONT VARIABLES"
        /// <summary>
        /// Fonts captured from the chart and plotProperties by the Load methods, holding each
        /// item's current font while the dialog is open.
        /// </summary>
        private Font fntX;
        private Font fntY;
        private Font fntHeader;
        private Font fntLegend;
        private Font fntValueLabels;
        #endregion
        #region "CHART ENUM VARIABLES"
        /// <summary>
        /// Name of the ChartRegionEnum member passed to the constructor, for example "XAxis".
        /// getChartIndex maps it to a tab key.
        /// </summary>
        private string chartEnum=string.Empty;
        #endregion
        #region "CHART TYPE VARIABLES"
        /// <summary>
        /// Copied from plotProp.chartType. It is compared with "scatter", "cnd" and "bar" by
        /// ordinal, case-sensitive equality, so "Bar" matches none of them.
        /// </summary>
        private string chartType = string.Empty;
        private int find;
        #endregion
        public ArrayList arrHeaders = new ArrayList();
        public ArrayList arrOldHeaders = new ArrayList();
        public string fontName = string.Empty;
        private FontDialog fntDlg = new FontDialog();
        /// <summary>
        /// tempPnt and tempSize receive the chart location and size in LoadHeader. Point and Size
        /// are structs, so these are copies rather than links to plotProperties.
        /// </summary>
        private Point tempPnt = new Point();
        private Size tempSize = new Size();
        /// <summary>
        /// Tab key produced by getChartIndex in LoadTabConfig, kept after the tab has been
        /// selected.
        /// </summary>
        private string prop = string.Empty;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PrintPreviewDialog prntPreviewDlg;
        private System.Windows.Forms.PageSetupDialog pgSetupDlg;
        private System.Windows.Forms.PrintDialog printDialog1;
        private C1.Win.C1Command.C1DockingTab PlotTab;
        private C1.Win.C1Command.C1DockingTabPage tabAxisX;
        private C1.Win.C1Command.C1CommandHolder c1CommandHolder1;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label lblXPosition;
        private System.Windows.Forms.ComboBox cboXPosition;
        private System.Windows.Forms.TextBox txtXTitle;
        private System.Windows.Forms.Label lblXTitle;
        private System.Windows.Forms.Button btnXColor;
        private System.Windows.Forms.CheckBox chkXVisible;
        private C1.Win.C1Command.C1DockingTabPage tabAxisY;
        private System.Windows.Forms.CheckBox chkYVisible;
        private System.Windows.Forms.Button btnYColor;
        private System.Windows.Forms.Label lblYPosition;
        private System.Windows.Forms.ComboBox cmbYPosition;
        private System.Windows.Forms.TextBox txtYTitle;
        private System.Windows.Forms.Label lblYTitle;
        private System.Windows.Forms.TextBox txtXColor;
        private System.Windows.Forms.TextBox txtYColor;
        private C1.Win.C1Command.C1DockingTabPage tabHeader;
        private System.Windows.Forms.GroupBox grpHFont;
        private System.Windows.Forms.GroupBox grpHColor;
        private System.Windows.Forms.TextBox txtHFColor;
        private System.Windows.Forms.Button btnHFColor;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox comboBox4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBox5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboBox6;
        private System.Windows.Forms.CheckBox chkHVisible;
        private System.Windows.Forms.TextBox txtHTitle;
        private System.Windows.Forms.Label lblHTitle;
        private C1.Win.C1Command.C1DockingTabPage tabLegend;
        private System.Windows.Forms.Label lblLOrientation;
        private System.Windows.Forms.ComboBox cboLOrientation;
        private System.Windows.Forms.Label lblLPosition;
        private System.Windows.Forms.ComboBox cboLPosition;
        private System.Windows.Forms.CheckBox chkLVisible;
        private System.Windows.Forms.TextBox txtLTitle;
        private System.Windows.Forms.Label lblLTitle;
        private System.Windows.Forms.Button btnLBgColor;
        private System.Windows.Forms.TextBox txtLFColor;
        private System.Windows.Forms.Button btnLFColor;
        private System.Windows.Forms.TextBox txtLBgColor;
        private System.Windows.Forms.GroupBox grpLFont;
        private System.Windows.Forms.GroupBox grpCPlot;
        private System.Windows.Forms.CheckBox chkCPBoxed;
        private System.Windows.Forms.Button btnCPBgColor;
        private System.Windows.Forms.TextBox txtCPBgColor;
        private System.Windows.Forms.GroupBox grpLBorder;
        private System.Windows.Forms.Label lblBThickness;
        private System.Windows.Forms.NumericUpDown nudLBThickness;
        private System.Windows.Forms.Button btnLBBgColor;
        private System.Windows.Forms.TextBox txtLBBgColor;
        private System.Windows.Forms.ComboBox cboLBStyle;
        private System.Windows.Forms.Label lblLBStyle;
        private C1.Win.C1Command.C1DockingTabPage tabAppearance;
        private System.Windows.Forms.GroupBox grpAAppearance;
        private System.Windows.Forms.GroupBox grpABorder;
        private System.Windows.Forms.Label lblAThickness;
        private System.Windows.Forms.NumericUpDown nudAThickness;
        private System.Windows.Forms.Button btnABBgColor;
        private System.Windows.Forms.TextBox txtABBgColor;
        private System.Windows.Forms.ComboBox cboAStyle;
        private System.Windows.Forms.Label lblAStyle;
        private System.Windows.Forms.Button btnABgColor;
        private System.Windows.Forms.TextBox txtABgColor;
        private System.Windows.Forms.CheckBox chkYValueVisible;
        private System.Windows.Forms.CheckBox chkAAntialiasing;
        private C1.Win.C1Command.C1DockingTabPage tabGraphicObject;
        private System.Windows.Forms.GroupBox grpGProperty;
        private System.Windows.Forms.NumericUpDown txtGPThickness;
        private System.Windows.Forms.Label lblGPThickness;
        private System.Windows.Forms.TextBox txtGPColor;
        private System.Windows.Forms.Button btnGPColor;
        private System.Windows.Forms.ListBox lstGShapes;
        private System.Windows.Forms.GroupBox grpGFontStyle;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TreeView trvChart;
        private C1.Win.C1Command.C1DockingTabPage tabXGridlines;
        private System.Windows.Forms.GroupBox grpXMinorGrid;
        private System.Windows.Forms.TextBox txtXmnColor;
        private System.Windows.Forms.Button btnXmnColor;
        private System.Windows.Forms.CheckBox chkXmnAuto;
        private System.Windows.Forms.TextBox txtXmnSpacing;
        private System.Windows.Forms.Label lblXmnSpacing;
        private System.Windows.Forms.CheckBox chkXmnVisible;
        private System.Windows.Forms.GroupBox grpXMajorGrid;
        private System.Windows.Forms.TextBox txtXmjColor;
        private System.Windows.Forms.Button btnXmjColor;
        private System.Windows.Forms.CheckBox chkXmjAuto;
        private System.Windows.Forms.TextBox txtXMjSpacing;
        private System.Windows.Forms.Label lblXmjSpacing;
        private System.Windows.Forms.CheckBox chkXmjVisible;
        private C1.Win.C1Command.C1DockingTabPage tabYGridlines;
        private System.Windows.Forms.GroupBox grpYMinorGrid;
        private System.Windows.Forms.TextBox txtYmnColor;
        private System.Windows.Forms.Button btnYmnColor;
        private System.Windows.Forms.CheckBox chkYmnAuto;
        private System.Windows.Forms.TextBox txtYmnSpacing;
        private System.Windows.Forms.Label lblYmnSpacing;
        private System.Windows.Forms.CheckBox chkYmnVisible;
        private System.Windows.Forms.GroupBox grpYMajorGrid;
        private System.Windows.Forms.TextBox txtYmjColor;
        private System.Windows.Forms.Button btnYmjColor;
        private System.Windows.Forms.CheckBox chkYmjAuto;
        private System.Windows.Forms.TextBox txtYmjSpacing;
        private System.Windows.Forms.Label lblYmjSpacing;
        private System.Windows.Forms.CheckBox chkYmjVisible;
        private System.Windows.Forms.Button btnXFont;
        private System.Windows.Forms.Button btnYFont;
        private System.Windows.Forms.Button btnHFont;
        private System.Windows.Forms.Button btnLFont;
        private System.Windows.Forms.Button btnGFont;
        private ImageList imgList;
        private System.Windows.Forms.TextBox txtGPFillColor;
        private System.Windows.Forms.Button btnGPFillColor;
        private System.Windows.Forms.CheckBox chkGPFill;
        private C1.Win.C1Command.C1DockingTabPage tabPointLables;
        private System.Windows.Forms.CheckBox chkLabVisible;
        private System.Windows.Forms.RadioButton rbtnLabNumber;
        private System.Windows.Forms.RadioButton rbtnLabName;
        private System.Windows.Forms.Button btnAdvProp;
        private System.Windows.Forms.GroupBox grpLabels;
        private System.Windows.Forms.Button btnLabFont;
        private System.Windows.Forms.GroupBox grpXScale;
        private System.Windows.Forms.TextBox txtXScaleOrigin;
        private System.Windows.Forms.TextBox txtXScaleMinor;
        private System.Windows.Forms.TextBox txtXScaleMajor;
        private System.Windows.Forms.TextBox txtXScaleMaximum;
        private System.Windows.Forms.TextBox txtXScaleMinimum;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkXScaleReversed;
        private System.Windows.Forms.CheckBox chkXScaleLogarithmic;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkXScaleOriginAuto;
        private System.Windows.Forms.CheckBox chkXScaleMinorAuto;
        private System.Windows.Forms.CheckBox chkXScaleMajorAuto;
        private System.Windows.Forms.CheckBox chkXScaleMaximumAuto;
        private System.Windows.Forms.CheckBox chkXScaleMinimumAuto;
        private System.Windows.Forms.GroupBox grpYScale;
        private System.Windows.Forms.CheckBox chkYScaleOriginAuto;
        private System.Windows.Forms.CheckBox chkYScaleMinorAuto;
        private System.Windows.Forms.CheckBox chkYScaleMajorAuto;
        private System.Windows.Forms.CheckBox chkYScaleMaximumAuto;
        private System.Windows.Forms.CheckBox chkYScaleMinimumAuto;
        private System.Windows.Forms.TextBox txtYScaleOrigin;
        private System.Windows.Forms.TextBox txtYScaleMinor;
        private System.Windows.Forms.TextBox txtYScaleMajor;
        private System.Windows.Forms.TextBox txtYScaleMaximum;
        private System.Windows.Forms.TextBox txtYScaleMinimum;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.CheckBox chkYScaleReversed;
        private System.Windows.Forms.CheckBox chkYScaleLogarithmic;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox chkXOriginVisible;
        private System.Windows.Forms.CheckBox chkYOriginVisible;
        private System.Windows.Forms.GroupBox grpLabLayout;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbLabLayout;
        private System.Windows.Forms.TextBox txtLabToChar;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox grpLegend;
        private System.Windows.Forms.TextBox txtLabFromChar;
        private System.Windows.Forms.Label lblLabFromChar;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label lblLabExAfter;
        private System.Windows.Forms.Label lblLabExBefore;
        private System.Windows.Forms.Label label16;
        private C1.Win.C1Command.C1DockingTabPage tabAxisLabel;
        private System.Windows.Forms.CheckBox chkAxisVisible;
        private System.Windows.Forms.GroupBox grpAxis;
        private System.Windows.Forms.RadioButton rdoAxisNumber;
        private System.Windows.Forms.GroupBox grpAxisLayout;
        private System.Windows.Forms.Label lblAxisBefore;
        private System.Windows.Forms.TextBox txtAxisFrom;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox txtAxisTo;
        private System.Windows.Forms.Label lblAxisAfter;
        private System.Windows.Forms.ComboBox cmbAxisLayout;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label lblAxisFrom;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.RadioButton rdoAxisName;
        private System.Windows.Forms.Label lblPointSize;
        private System.Windows.Forms.Label lblLineSize;
        private System.Windows.Forms.GroupBox grpSeries;
        private System.Windows.Forms.NumericUpDown nupdnPointSize;
        private System.Windows.Forms.NumericUpDown nupdnLineSize;
        private System.Windows.Forms.CheckBox chkShowPoints;
        private System.Windows.Forms.CheckBox chkShowLines;
        private System.Windows.Forms.NumericUpDown nupdnXRotation;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.NumericUpDown nupdnYRotation;
        private System.Windows.Forms.Label label23;

        private Rectangle restoreRect = Rectangle.Empty;
        private bool isMaximized;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only stores the references and the derived strings before InitializeComponent builds the
        /// controls; values are loaded later, in the Load handler. plotProp must not be null,
        /// because its chartType is read at once. ChartRegionEnum.ToString yields the member name,
        /// so ChartRegionEnum.XAxis becomes "XAxis".
        /// </summary>
        public FlexPlotOptions(IApplication appRef,ChartBase chartBase,C1.Win.C1Chart.C1Chart chart,  C1.Win.C1Chart.ChartRegionEnum ChartRegionEnum,FlexPlotProperties plotProp,FlexShapeProperties shpProp)
        {
            app=appRef;
           this.chartBase=chartBase;
            flexChart=chart;
            chartType = plotProp.chartType; 
            chartEnum=ChartRegionEnum.ToString();
            plotProperties =plotProp;
            shapeProperties =shpProp;
			InitializeComponent();
        }

         /// <summary>
         /// Runs once, when the form is first shown. LoadTabConfig comes first, so the tab and the
         /// enabled state of the title boxes are set before the values are filled. Only the tab
         /// selection inside LoadTabConfig is wrapped in a catch, so an exception in any later
         /// loader stops the loaders after it.
         /// </summary>
         private void FlexPlotOptions_Load(object sender, System.EventArgs e)
        {   
            
            LoadTabConfig();
            GetFonts();
            LoadXAxis();
            LoadYAxis();
            LoadHeader();
            LoadLegend();
            LoadAxisLabels();
            LoadValueLabels();
            LoadChartArea();
            LoadAppearance();
            LoadGraphicObjects();
 
        }

        public void LoadTabConfig()
        {
         
                // Scatter and cnd charts make both axis title boxes read-only, bar charts only the
                // X title, and any other type leaves both editable. Disabling does not clear the
                // text; LoadXAxis and LoadYAxis still fill it.
                if (chartType == "scatter" || chartType == "cnd")
                {
                    txtXTitle.Enabled = false;
                    txtYTitle.Enabled = false;
                }
                else if (chartType == "bar")
                {
                    txtXTitle.Enabled = false;
                }

                // Any exception from the tab-key lookup, SelectTab or LoadTab is swallowed. The
                // dialog still opens, with the tab selection left as it was.
                try
                {
                    // Example: a click on the X axis gives chartEnum "XAxis", getChartIndex
                    // returns "AxisX", and SelectTab("AxisX") receives that key.
                    prop = getChartIndex();
                    
                    SelectTab(prop);

                    LoadTab();
                }
                catch
                {
                    
                }
            
              
        }
      
        public void LoadGraphicObjects()
        {
            // Selecting index 0 requires lstGShapes to hold at least one item; on an empty ListBox
            // the setter throws ArgumentOutOfRangeException. Because this loader runs last, every
            // other area is already filled by then.
            lstGShapes.SelectedIndex = 0;
            // Builds the button caption from plotProperties.fntAnnotation rather than from the
            // chart, for example "Arial 10pt". SizeInPoints converts fonts created in other units.
            btnGFont.Text = string.Format("{0} {1}pt", plotProperties.fntAnnotation.FontFamily.Name, plotProperties.fntAnnotation.SizeInPoints);
           
        }

        public void SetGraphicObjects()
        {
        }


        #region "ASSIGN FLEX CHART"


        /// <summary>
        /// The 3D chart is not a constructor argument, so this setter is the only way chart3d gets
        /// a value.
        /// </summary>
        public void Set3dChart(C1.Win.C1Chart3D.C1Chart3D chart)
        {
            chart3d=chart;
        }

         #endregion
       

        /// <summary>
        /// Maps the region name to a tab key, reversing the word order for the axes: "XAxis"
        /// becomes "AxisX" and "YAxis" becomes "AxisY". "ChartArea", "Control" and any other or
        /// unknown value all fall to "Appearance", so the result is never null or empty.
        /// </summary>
        private string getChartIndex()
        {
            switch(chartEnum)
            {
                case "XAxis":
                    return "AxisX";
                case "YAxis":
                    return "AxisY";
                case "Header":
                    return "Header";
                case "Legend":
                    return "Legend";
                case "ChartArea":
                    return "Appearance";
                case "Control":
                    return "Appearance";
                default:
                    return "Appearance";
            }
        }

        #region "USER EVENTS"
        
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // When no 2D chart was supplied, nothing is written back, yet the form still closes
            // exactly as Cancel would.
            if (flexChart != null)
            {
                ApplyChanges();
            }
            
            this.Close();
        }
       
		/// <summary>
		/// Runs the Set methods in a fixed order, then reads IsLogarithmic on both axes. That check
		/// comes after every Set method, so it sees the state they leave behind. flexChart must not
		/// be null; btnOk_Click guards this before calling.
		/// </summary>
		private void ApplyChanges()
        {
            SetXAxis();
            SetYAxis();
            SetHeader();
            SetLegend();
            SetChartArea();
            SetAppearance();
            SetAxisLabels();
            SetValueLabels();
            SetGraphicObjects();

            // If either axis is logarithmic, mouse interaction and frame scaling are both switched
            // off; only when both axes are linear are they switched on. Example: X logarithmic and
            // Y linear disables both.
            if (flexChart.ChartArea.AxisX.IsLogarithmic || flexChart.ChartArea.AxisY.IsLogarithmic ) 
            {
                flexChart.Interaction.Enabled = false;
                chartBase.DisableFrameScale();
            }
            else
            {
                flexChart.Interaction.Enabled = true;
                chartBase.EnableFrameScale();
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without calling ApplyChanges, so edits made in the controls are not written
            // back.
            this.Close();
        }

        private void chkVisible_CheckedChanged(System.EventArgs e)
        {
            this.flexChart.ChartArea.AxisX.Visible=false;
            
        }

        #endregion

        #region "LOAD PLOT OPTION PROPERTIES"

        /// <summary>
        /// This function load the properties of the X Axis and store its current
        /// value to the local variables.
        /// </summary>
        public void LoadXAxis()
        {
            

            // The title is shown even when LoadTabConfig has disabled this box for scatter, cnd or
            // bar charts, so the user sees the text but cannot change it.
            this.txtXTitle.Text = this.flexChart.ChartArea.AxisX.Text;
            // Compass.ToString gives the enum member name, for example "South", which is the text
            // cboXPosition shows.
            this.cboXPosition.Text = this.flexChart.ChartArea.AxisX.Compass.ToString();
            this.fntX =this.flexChart.ChartArea.AxisX.Font;
            this.btnXFont.Text = string.Format("{0} {1}pt", this.flexChart.ChartArea.AxisX.Font.Name, this.flexChart.ChartArea.AxisX.Font.SizeInPoints);
            // txtXColor is used as a colour swatch: the colour goes into its BackColor, not its
            // Text.
            this.txtXColor.BackColor = this.flexChart.ChartArea.AxisX.ForeColor;
            
            if (this.flexChart.ChartArea.AxisX.Visible == true)
            {
                chkXVisible.Checked = true;
            }
            else
            {
                chkXVisible.Checked = false;
            }
            // The origin-line flag comes from chartBase, not from the chart axis.
            if (this.chartBase.showXOrigin == true)
            {
                this.chkXOriginVisible.Checked = true;
            }
            else
            {
                this.chkXOriginVisible.Checked = false;
            }
            if (this.flexChart.ChartArea.AxisX.Reversed == true)
            {
                this.chkXScaleReversed.Checked = true;
            }
            else
            {
                this.chkXScaleReversed.Checked = false;
            }
            if (this.flexChart.ChartArea.AxisX.IsLogarithmic == true)
            {
                this.chkXScaleLogarithmic.Checked = true;
            }
            else
            {
                this.chkXScaleLogarithmic.Checked = false;
            }
            // This block sets the pattern for Min, Max, Major, Minor and Origin: when the axis
            // computes the value automatically, the Auto box is checked and the matching text box
            // is disabled; otherwise the text box is enabled for manual entry.
            if (this.flexChart.ChartArea.AxisX.AutoMin == true)
            {
                this.chkXScaleMinimumAuto.Checked = true;
                this.txtXScaleMinimum.Enabled = false;

            }
            else
            {
                this.chkXScaleMinimumAuto.Checked = false;
                this.txtXScaleMinimum.Enabled = true;
            }
            if (this.flexChart.ChartArea.AxisX.AutoMax == true)
            {
                this.chkXScaleMaximumAuto.Checked = true;
                this.txtXScaleMaximum.Enabled = false;

            }
            else
            {
                this.chkXScaleMaximumAuto.Checked = false;
                this.txtXScaleMaximum.Enabled = true;
            }
            if (this.flexChart.ChartArea.AxisX.AutoMajor == true)
            {
                this.chkXScaleMajorAuto.Checked = true;
                this.txtXScaleMajor.Enabled = false;

            }
            else
            {
                this.chkXScaleMajorAuto.Checked = false;
                this.txtXScaleMajor.Enabled = true;
            }
            if (this.flexChart.ChartArea.AxisX.AutoMinor == true)
            {
                this.chkXScaleMinorAuto.Checked = true;
                this.txtXScaleMinor.Enabled = false;

            }
            else
            {
                this.chkXScaleMinorAuto.Checked = false;
                this.txtXScaleMinor.Enabled = true;
            }
            if (this.flexChart.ChartArea.AxisX.AutoOrigin == true)
            {
                this.chkXScaleOriginAuto.Checked = true;
                this.txtXScaleOrigin.Enabled = false;

            }
            else
            {
                this.chkXScaleOriginAuto.Checked = false;
                this.txtXScaleOrigin.Enabled = true;
            }


            // These values are written whether or not the Auto flags are set. With AutoMax true
            // and Max 100, txtXScaleMaximum shows "100" greyed out. ToString uses the current
            // culture, so the decimal separator may be a comma.
            this.txtXScaleMajor.Text = this.flexChart.ChartArea.AxisX.UnitMajor.ToString();
            this.txtXScaleMinor.Text = this.flexChart.ChartArea.AxisX.UnitMinor.ToString();
            this.txtXScaleMaximum.Text = this.flexChart.ChartArea.AxisX.Max.ToString();
            this.txtXScaleMinimum.Text = this.flexChart.ChartArea.AxisX.Min.ToString();
            this.txtXScaleOrigin.Text = this.flexChart.ChartArea.AxisX.Origin.ToString();
            
            if (this.flexChart.ChartArea.AxisX.GridMajor.Visible == true)
            {
                chkXmjVisible.Checked = true;
            }
            else
            {
                chkXmjVisible.Checked = false;
            }
            if (this.flexChart.ChartArea.AxisX.GridMinor.Visible == true)
            {
                chkXmnVisible.Checked = true;
            }
            else
            {
                chkXmnVisible.Checked = false;
            }
            // GridMajor and GridMinor are cast to ChartLineStyle to read their line colour into
            // the swatches.
            this.txtXmjColor.BackColor = ((C1.Win.C1Chart.ChartLineStyle)this.flexChart.ChartArea.AxisX.GridMajor).Color;
            this.txtXmnColor.BackColor = ((C1.Win.C1Chart.ChartLineStyle)this.flexChart.ChartArea.AxisX.GridMinor).Color;
            // Spacing text is written only in the manual branch. With AutoSpace on, the box keeps
            // the designer's text and stays disabled.
            if (this.flexChart.ChartArea.AxisX.GridMajor.AutoSpace == true)
            {
                this.chkXmjAuto.Checked = true;
                this.txtXMjSpacing.Enabled = false;
            }
            else
            {
                this.chkXmjAuto.Checked = false;
                this.txtXMjSpacing.Enabled = true;
                this.txtXMjSpacing.Text = this.flexChart.ChartArea.AxisX.GridMajor.Spacing.ToString();
            }
            if (this.flexChart.ChartArea.AxisX.GridMinor.AutoSpace == true)
            {
                this.chkXmnAuto.Checked = true;
                this.txtXmnSpacing.Enabled = false;
            }
            else
            {
                this.chkXmnAuto.Checked = false;
                this.txtXmnSpacing.Enabled = true;
                this.txtXmnSpacing.Text = this.flexChart.ChartArea.AxisX.GridMinor.Spacing.ToString();
            }

            // AnnotationRotation is cast to decimal. NumericUpDown.Value throws
            // ArgumentOutOfRangeException when the value lies outside the control's Minimum and
            // Maximum.
            nupdnXRotation.Value = (decimal)this.flexChart.ChartArea.AxisX.AnnotationRotation;
        }
        /// <summary>
        /// This function load the properties of the Y Axis and store its current
        /// value to the local variables.
        /// </summary>
        public void LoadYAxis()
        {
            // Mirrors LoadXAxis for the Y axis, with three differences: grid spacing is filled
            // unconditionally, the value-label check box is read from AnnoMethod, and cnd charts
            // take their major-grid flag from plotProperties.
            this.txtYTitle.Text = this.flexChart.ChartArea.AxisY.Text;
            this.btnYFont.Text = string.Format("{0} {1}pt", this.flexChart.ChartArea.AxisY.Font.Name, this.flexChart.ChartArea.AxisY.Font.SizeInPoints);
            this.fntY =this.flexChart.ChartArea.AxisY.Font;
            cmbYPosition.Text = this.flexChart.ChartArea.AxisY.Compass.ToString();
            this.txtYColor.BackColor = this.flexChart.ChartArea.AxisY.ForeColor;
            this.txtYmjColor.BackColor = ((C1.Win.C1Chart.ChartLineStyle)this.flexChart.ChartArea.AxisY.GridMajor).Color;
            this.txtYmnColor.BackColor = ((C1.Win.C1Chart.ChartLineStyle)this.flexChart.ChartArea.AxisY.GridMinor).Color;
            // Unlike the X axis, both spacing boxes are filled here regardless of AutoSpace. The
            // manual-spacing branches further down write the same values again.
            this.txtYmjSpacing.Text = this.flexChart.ChartArea.AxisY.GridMajor.Spacing.ToString();
            this.txtYmnSpacing.Text = this.flexChart.ChartArea.AxisY.GridMinor.Spacing.ToString();
            // The check box is the inverse of the annotation method: ValueLabels leaves it
            // unchecked, and any other method, such as Values, checks it.
            if (flexChart.ChartArea.AxisY.AnnoMethod == AnnotationMethodEnum.ValueLabels)
            {
                chkYValueVisible.Checked = false;
            }
            else
            {
                chkYValueVisible.Checked = true;
            }
            if (this.chartBase.showYOrigin == true)
            {
                this.chkYOriginVisible.Checked = true;
            }
            else
            {
                this.chkYOriginVisible.Checked = false;
            }
            if(this.flexChart.ChartArea.AxisY.Visible == true)
            {
                chkYVisible.Checked = true;
            }
            else
            {
                chkYVisible.Checked = false;
            }
            if (this.flexChart.ChartArea.AxisY.Reversed == true)
            {
                this.chkYScaleReversed.Checked = true;
            }
            else
            {
                this.chkYScaleReversed.Checked = false;
            }
            if (this.flexChart.ChartArea.AxisY.IsLogarithmic == true)
            {
                this.chkYScaleLogarithmic.Checked = true;
            }
            else
            {
                this.chkYScaleLogarithmic.Checked = false;
            }
            if(this.flexChart.ChartArea.AxisY.AutoMin == true)
            {
                this.chkYScaleMinimumAuto.Checked = true;
                this.txtYScaleMinimum.Enabled = false;
                
            }
            else
            {
                this.chkYScaleMinimumAuto.Checked = false;
                this.txtYScaleMinimum.Enabled = true;
            }
            if(this.flexChart.ChartArea.AxisY.AutoMax == true)
            {
                this.chkYScaleMaximumAuto.Checked = true;
                this.txtYScaleMaximum.Enabled = false;
                
            }
            else
            {
                this.chkYScaleMaximumAuto.Checked = false;
                this.txtYScaleMaximum.Enabled = true;
            }
            if(this.flexChart.ChartArea.AxisY.AutoMajor == true)
            {
                this.chkYScaleMajorAuto.Checked = true;
                this.txtYScaleMajor.Enabled = false;
                
            }
            else
            {
                this.chkYScaleMajorAuto.Checked = false;
                this.txtYScaleMajor.Enabled = true;
            }
            if(this.flexChart.ChartArea.AxisY.AutoMinor == true)
            {
                this.chkYScaleMinorAuto.Checked = true;
                this.txtYScaleMinor.Enabled = false;
                
            }
            else
            {
                this.chkYScaleMinorAuto.Checked = false;
                this.txtYScaleMinor.Enabled = true;
            }
            if(this.flexChart.ChartArea.AxisY.AutoOrigin == true)
            {
                this.chkYScaleOriginAuto.Checked = true;
                this.txtYScaleOrigin.Enabled = false;
                
            }
            else
            {
                this.chkYScaleOriginAuto.Checked = false;
                this.txtYScaleOrigin.Enabled = true;
            }


            this.txtYScaleMajor.Text = this.flexChart.ChartArea.AxisY.UnitMajor.ToString();
            this.txtYScaleMinor.Text = this.flexChart.ChartArea.AxisY.UnitMinor.ToString();
            this.txtYScaleMaximum.Text = this.flexChart.ChartArea.AxisY.Max.ToString();
            this.txtYScaleMinimum.Text = this.flexChart.ChartArea.AxisY.Min.ToString();
            this.txtYScaleOrigin.Text = this.flexChart.ChartArea.AxisY.Origin.ToString();
            // For cnd charts the major-grid box follows plotProperties.showCNDGrid, and the
            // chart's own GridMajor.Visible is ignored. All other chart types read the chart.
            if (plotProperties.chartType == "cnd")
            {
                if (plotProperties.showCNDGrid == true)
                {
                    this.chkYmjVisible.Checked = true;
                }
                else
                {
                    this.chkYmjVisible.Checked = false;
                }
            }
            else
            {
                if (this.flexChart.ChartArea.AxisY.GridMajor.Visible == true)
                {
                    this.chkYmjVisible.Checked = true;
                }
                else
                {
                    this.chkYmjVisible.Checked = false;
                }
            }
            if (this.flexChart.ChartArea.AxisY.GridMinor.Visible == true)
            {
                this.chkYmnVisible.Checked = true;
            }
            else
            {
                this.chkYmnVisible.Checked = false;
            }
            // Re-reads the same grid colours already set above, so the swatches end with identical
            // values.
            this.txtYmjColor.BackColor = ((C1.Win.C1Chart.ChartLineStyle)this.flexChart.ChartArea.AxisY.GridMajor).Color;
            this.txtYmnColor.BackColor = ((C1.Win.C1Chart.ChartLineStyle)this.flexChart.ChartArea.AxisY.GridMinor).Color;
            if (this.flexChart.ChartArea.AxisY.GridMajor.AutoSpace == true)
            {
                this.chkYmjAuto.Checked = true;
                this.txtYmjSpacing.Enabled = false;
            }
            else
            {
                this.chkYmjAuto.Checked = false;
                this.txtYmjSpacing.Enabled = true;
                this.txtYmjSpacing.Text = this.flexChart.ChartArea.AxisY.GridMajor.Spacing.ToString();
            }
            if (this.flexChart.ChartArea.AxisY.GridMinor.AutoSpace == true)
            {
                this.chkYmnAuto.Checked = true;
                this.txtYmnSpacing.Enabled = false;
            }
            else
            {
                this.chkYmnAuto.Checked = false;
                this.txtYmnSpacing.Enabled = true;
                this.txtYmnSpacing.Text = this.flexChart.ChartArea.AxisY.GridMinor.Spacing.ToString();
            }
            // Same range rule as the X rotation: a value outside the control's Minimum and Maximum
            // makes the assignment throw.
            nupdnYRotation.Value = (decimal)this.flexChart.ChartArea.AxisY.AnnotationRotation;
        }

        /// <summary>
        /// This function load the properties of the Header and store its current
        /// value to the local variables.
        /// </summary>
        private void LoadHeader()
        {
            // Header text, font, colour and visibility all come from plotProperties, not from the
            // chart, unlike the axis and legend loaders.
            this.txtHTitle.Text = this.plotProperties.header;
            // Copies the chart's position and size into tempPnt and tempSize while the header is
            // loaded.
            this.tempPnt = this.plotProperties.chartLocation;
            this.tempSize = this.plotProperties.chartSize;
            this.btnHFont.Text = string.Format("{0} {1}pt", this.plotProperties.fntHeader.Name, this.plotProperties.fntHeader.SizeInPoints);
            // Besides naming the font, the button is drawn in the header font itself, as a
            // preview.
            this.btnHFont.Font = this.plotProperties.fntHeader;
            this.fntHeader = this.plotProperties.fntHeader;
            // The header colour is read from headerPen, so plotProperties.headerPen must not be
            // null.
            this.txtHFColor.BackColor = this.plotProperties.headerPen.Color;

            if (this.plotProperties.headerVisible == true)
            {
                this.chkHVisible.Checked = true;
            }
            else
            {
                this.chkHVisible.Checked = false;
            }
        }

        /// <summary>
        /// This function load the properties of the Legend and store its current
        /// value to the local variables.
        /// </summary>
        private void LoadLegend()
        {
            // The legend settings are read from the chart's Legend and its Style, unlike the
            // header, which comes from plotProperties.
            this.txtLTitle.Text = this.flexChart.Legend.Text;
            this.btnLFont.Text = string.Format("{0} {1}pt", this.flexChart.Legend.Style.Font.Name, this.flexChart.Legend.Style.Font.SizeInPoints);
            this.fntLegend = this.flexChart.Legend.Style.Font;
            this.txtLBgColor.BackColor = this.flexChart.Legend.Style.BackColor;
            // Only the fore colour read is guarded. If it throws, the swatch falls back to black
            // while the other legend reads proceed unguarded.
            try
            {
                this.txtLFColor.BackColor = this.flexChart.Legend.Style.ForeColor;
            }
            catch
            {
                this.txtLFColor.BackColor = System.Drawing.Color.Black;
            }
            if (this.flexChart.Legend.Visible == true)
            {
                this.chkLVisible.Checked = true;
            }
            else
            {
                this.chkLVisible.Checked = false;
            }
            // Shows the border style's enum member name, for example "Solid", in the style combo.
            this.cboLBStyle.Text = this.flexChart.Legend.Style.Border.BorderStyle.ToString();
            // Thickness is cast to decimal for the up-down control and must fit its Minimum and
            // Maximum, or the assignment throws.
            this.nudLBThickness.Value = (decimal)this.flexChart.Legend.Style.Border.Thickness;
            this.txtLBBgColor.BackColor = this.flexChart.Legend.Style.BackColor;
        }
        /// <summary>
        /// Copies the plot area's boxed flag and background colour into the Chart Area controls;
        /// txtCPBgColor serves as a colour swatch.
        /// </summary>
        private void LoadChartArea()
        {
            if (this.flexChart.ChartArea.PlotArea.Boxed == true)
            {
                this.chkCPBoxed.Checked = true;
            }
            else
            {
                this.chkCPBoxed.Checked = false;
            }
            this.txtCPBgColor.BackColor = this.flexChart.ChartArea.PlotArea.BackColor;
        }
        #endregion
    }
}
