/*
 * Lays out statistical result matrices as formatted, read-only tables on a C1FlexGrid: effect
 * summaries, coefficient blocks, effect values, ANOVA and MLR variance tables, diagnostics,
 * classification, predicted-versus-measured and distance or group tables. Most public Set...
 * methods store their matrices and raise one plot-type flag. Some then render at once; others
 * build a navigation toolbar whose combo boxes pick a slice, and every change of selection
 * re-renders through the flag dispatch in cmbNavigate_SelectedIndexChanged or
 * cmbNav_SelectedIndexChanged. GetColor colours cells by p-value band. For the block-layout
 * tables, OnPaint outlines a clicked block and PointsSelected reports it. On focus the grid
 * publishes its toolbars and swaps the host's Edit menu for its own copy items, and it restores
 * that menu on leave.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;
using static ELROTIA.Plugins.MatrixViewer.ClipboardHelper;
using ELROTIA.Plugins.MatrixViewer;
using XPeriment;
using XPeriment.Analyzis;
#endregion

namespace ELROTIA.Plugins.ResultViewer
{
    public class CustomDOEGrid : C1FlexGrid, IMatrixViewer
    {

        #region Private Variables

        /// <summary>
        /// Delegate list behind the PointsSelected event; it is invoked after a block click or a
        /// selection change has updated the selection state.
        /// </summary>
        private PointsSelectedHandler _pointsSelectedEvent;
        /// <summary>
        /// Pen for the outline OnPaint draws around the selected block. Its width, CELLBORDER, is
        /// also subtracted from the rectangle's size so the outline stays inside the block's cells.
        /// </summary>
        private Pen _cellBoarderPen = new Pen(Color.Orchid, CELLBORDER);
        /// <summary>
        /// Outline rectangle in client pixels. IsCellHighlighted recomputes it from
        /// gtopRow..grightCol and OnPaint draws it.
        /// </summary>
        private Rectangle _dragRectangle;
        /// <summary>
        /// Gate checked first in OnAfterSelChange. While it is false, selection changes leave
        /// RowList and ColumnList untouched and raise no event.
        /// </summary>
        private bool _initializeChanged = true;        
        /// <summary>
        /// Items the host's Edit menu held before AddMenu replaced them; RemoveMenu puts these
        /// back.
        /// </summary>
        protected List<ToolStripItem> _mnuEditOld = new List<ToolStripItem>();
        /// <summary>
        /// This grid's own Copy and Copy All items. CreateEditMenu rebuilds them and AddMenu
        /// inserts them into the host's Edit menu.
        /// </summary>
        protected ArrayList _EditMenuItems = new ArrayList();
        /// <summary>
        /// Numeric display format read from configuration in the constructor and applied to the
        /// data columns by every renderer.
        /// </summary>
        private string _gridFormat = string.Empty;

        const int CELLBORDER = 2;

        /// <summary>
        /// Selection handed out by GetSelection. Block clicks in OnMouseClick clear and refill
        /// index 1 with the clicked row offset, slice index and/or block number, depending on the
        /// plot type.
        /// </summary>
        private List<int>[] selectedPoints = new List<int>[2];
        private IApplication app;

        /// <summary>
        /// Primary toolbar: optimum-PC, previous and next buttons around cmbNavigate. Every
        /// CreateNavigationToolbar call replaces it with a new one.
        /// </summary>
        private ToolStrip navigationToolbar;
        /// <summary>
        /// Second toolbar holding cmbNav, for the tables that need a Y or response choice besides
        /// the slice.
        /// </summary>
        private ToolStrip navToolbar;
        protected ToolStripButton strpXnext;
        protected ToolStripButton strpXback;
        protected ToolStripButton strpOptPC;
        /// <summary>
        /// Main selector. Its SelectedIndex is the third-dimension index most renderers read, and
        /// changing it re-renders through cmbNavigate_SelectedIndexChanged.
        /// </summary>
        protected ToolStripComboBox cmbNavigate;
        /// <summary>
        /// Second selector. Its index picks the Y column or response name, and changing it
        /// re-renders through cmbNav_SelectedIndexChanged.
        /// </summary>
        protected ToolStripComboBox cmbNav;

        private ToolStripMenuItem mnuCopy;
        private ToolStripMenuItem mnuCopyAll;

        /// <summary>
        /// Grid row indices counted as selected. OnMouseDown, OnAfterSelChange and SelectAll
        /// maintain it; OnMouseDown also reads it to decide between selecting and deselecting.
        /// </summary>
        private List<int> RowList;
        private List<int> ColumnList;

        /// <summary>
        /// Matrix behind the ANOVA, diagnostics and PLS coefficient views. Those renderers read it
        /// again on every combo change, so it stays in use after the Set... call returns.
        /// </summary>
        private IMatrix matrixData;
        private IMatrix classMatrix;
        /// <summary>
        /// For the MLR variance view: summary, coefficients, B-coefficients and standard errors at
        /// indices 0–3. For the diagonal view: the candidate distance and group tables that
        /// GetMulMatrix searches.
        /// </summary>
        private List<IMatrix> matList;
        /// <summary>
        /// Column captions for the predicted-with-deviation view. SetMatrix prefixes entry j with
        /// the selected Y name when it writes column j.
        /// </summary>
        private List<string> lstColHdrs;
        private IMatrix yPredMatrix;
        private IMatrix yDevMatrix;
        private IMatrix yRefPred;
        private IMatrix yPredCal;
        private IMatrix yPredErr;
        private IMatrix yRaw;
        private IMatrix xRaw;
        /// <summary>
        /// Multiple-correlation matrices printed in row 1 of the MLR variance table.
        /// SetAnovaMatrices supplies them, and that row stays blank while either is null.
        /// </summary>
        private IMatrix matMultCorrCal;
        private IMatrix matMultCorrVal;
        /// <summary>
        /// R-square matrix printed in row 2 of the MLR variance table. It is read at [slice, 0] for
        /// calibration and [slice, 1] for validation.
        /// </summary>
        private IMatrix matRsqr;
        private Design des;
        private Anova[] anovaObj;
        /// <summary>
        /// Picks the table GetMulMatrix looks up in the diagonal view: 0 for "diagonal", 1 for
        /// "group". Any other value renders nothing.
        /// </summary>
        private int mType;
        private List<string> varNames;
        /// <summary>
        /// Effect names paired by index with varNames. They build cmbNavigate's captions and the
        /// lookup key in GetMulMatrix.
        /// </summary>
        private List<string> effNames;

        #endregion

        #region Public Variables

        protected ContextMenuStrip contextMenu;

        /// <summary>
        /// Tooltip text for the optimum-PC button. SetOptimalPC rewrites it, and the button copies
        /// it when it is created and again on mouse enter.
        /// </summary>
        protected string optimalPCToolTip = "No PC is suggested";

        /// <summary>
        /// Plot-type flags. Each Set... method raises one, and the shown code never clears any of
        /// them. cmbNavigate_SelectedIndexChanged renders with the first raised flag in its fixed
        /// order. Summary, BCoeffs and PLSBCoeffs also turn on block outlining and block click
        /// handling.
        /// </summary>
        private bool plotTypeSummary = false;
        private bool plotTypeAnnova = false;
        private bool plotTypeEffects = false;
        private bool plotTypeClassification = false;
        private bool plotTypeDiagnostics = false;
        private bool plotTypeBCoeffs = false;
        private bool plotTypeMLRVariance = false;
        private bool plotTypeYPredWithYDev = false;
        private bool plotTypePLSBCoeffs = false;
        private bool plotTypePredVsMeasured = false;
        private bool plotTypeDiagonalTable = false;

        //GRID STYLES

        private CellStyle cStyle;
        /// <summary>
        /// cStyle and cHStyle both get bold 9-point Arial in the two style setters. GetColor
        /// colours the styles below, and all cells in one p-value band share the same instance.
        /// </summary>
        private CellStyle cHStyle;
        private CellStyle cBClrRed;
        private CellStyle cBClrDGreen;
        private CellStyle cBClrMGreen;
        private CellStyle cBClrYellow;
        private CellStyle cBClrLGreen;
        private CellStyle cBClrWhite;
        /// <summary>
        /// Grey style that marks infinite entries in the classification table.
        /// </summary>
        private CellStyle cInfinity;


        #endregion


        #region Constructor
        /// <summary>
        /// The style objects must exist before any renderer runs, because renderers and GetColor
        /// assign them to cells by reference.
        /// </summary>
        public CustomDOEGrid(IApplication ap)
        {
            // The host application is needed later for configuration, toolbar publishing and
            // access to the Edit menu.
            this.app = ap;            
            // Styles.Add registers each style by name in the grid's style collection. The returned
            // references are kept in fields so they can be assigned to cells directly.
            this.cStyle = this.Styles.Add("cellstyle");
            this.cHStyle = this.Styles.Add("cellHstyle");
            this.cBClrRed = this.Styles.Add("red");
            this.cBClrDGreen = this.Styles.Add("darkgreen");
            this.cBClrMGreen = this.Styles.Add("middlegreen");
            this.cBClrYellow = this.Styles.Add("yellow");
            this.cBClrLGreen = this.Styles.Add("lightgreen");
            this.cBClrWhite = this.Styles.Add("white");
            this.cInfinity = this.Styles.Add("grey");
            cInfinity.BackColor = Color.Gray;


            // CreateContextMenu checks for an existing menu, so the context menu is built only
            // once per grid.
            CreateContextMenu();
            RowList = new List<int>();
            ColumnList = new List<int>();
            // If "DoubleFormat" is absent, TryGetValue leaves _gridFormat null, and that null is
            // what every renderer then assigns as the column format.
            dicConfig = app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
            dicConfig.TryGetValue("DoubleFormat", out _gridFormat);
        }

        /// <summary>
        /// Copies the grid as a picture twice: once as a bitmap through the standard clipboard,
        /// then as an enhanced metafile through the helper, which gets the grid's window handle.
        /// The cast needs CreateImage to return a Metafile; any other image type throws
        /// InvalidCastException.
        /// </summary>
        private void mnuCopy_Click(object sender, EventArgs e)
            {
                Image img = CreateImage();
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img);
                Clipboard.SetImage(bitmap);
                Metafile mf = ((Metafile)CreateImage());
                ClipboardMetafileHelper.PutEnhMetafileOnClipboard(Handle, mf);
            }

            /// <summary>
            /// Copies every cell, fixed rows and columns included, as tab-separated text with one
            /// line per row. Null cells format as empty text, so empty positions still keep their
            /// separator.
            /// </summary>
            private void mnuCopyAll_Click(object sender, EventArgs e)
            {
                StringBuilder sb = new StringBuilder();
                for (int r = 0; r < Rows.Count; r++)
                {
                    for (int c = 0; c < Cols.Count; c++)
                    {
                        sb.AppendFormat(string.Format("{0}", this[r, c]), new object[0]);
                        if (c != Cols.Count - 1)
                        {
                            // Character 9 is the tab separator. It is left out after the last
                            // column, and the line break is left out after the last row.
                            sb.Append(Convert.ToChar(9));
                        }
                    }
                    if (r != Rows.Count - 1)
                    {
                        sb.AppendLine();
                    }
                }
                Clipboard.SetText(sb.ToString(), TextDataFormat.Text);
            }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer setup: a 17-pixel default row height and a style definition string loaded from
        /// the class's resources, applied inside BeginInit/EndInit with layout suspended.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomDOEGrid));
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();            
            this.SuspendLayout();
            // 
            // this
            // 
            this.Rows.DefaultSize = 17;
            this.StyleInfo = resources.GetString("$this.StyleInfo");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        } 
        #endregion

        #region Helper Methods


        /// <summary>
        /// White look for the fixed-layout statistical tables: white background, fixed and frozen
        /// areas, flat cell borders, a light 3D frame, and sorting off so the row positions the
        /// renderers compute stay put.
        /// </summary>
        private void SetDOEGridStyle()
        {
            BackColor = Color.White;
            Styles.Fixed.BackColor = Color.White;
            this.Styles.Normal.Border.Style = C1.Win.C1FlexGrid.BorderStyleEnum.Flat;        
            this.Styles.Normal.BackColor = Color.White;
            
            this.Styles.EmptyArea.BackColor = Color.White;
            this.Styles.EmptyArea.Border.Color = Color.Gray;
            this.Styles.Frozen.BackColor = Color.White;
            this.cStyle.Font = new Font("Arial", 9, FontStyle.Bold);
            this.cHStyle.Font = new Font("Arial", 9, FontStyle.Bold);                        
            this.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
        }

        /// <summary>
        /// Setup for the slice-driven tables: resizing both ways, default selection, editing flag
        /// on (OnStartEdit still cancels every edit), dragging and sorting off, and a grey empty
        /// area.
        /// </summary>
        private void SetDefaultGridStyle()
        {
            this.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Default;
            this.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.AllowEditing = true;
            this.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.Styles.EmptyArea.BackColor = Color.Gray;
            this.cStyle.Font = new Font("Arial", 9, FontStyle.Bold);
            this.cHStyle.Font = new Font("Arial", 9, FontStyle.Bold);
        }

        #endregion
        #region Set methods
        /// <summary>
        /// Raises the effects flag and renders at once through the private SetMatrix overload. No
        /// navigation toolbar is created, so this table has a single fixed view.
        /// </summary>
        public void SetEffectValue(IMatrix bCoeffs, IMatrix anova, int resCount)
        {
            this.plotTypeEffects = true;
            SetMatrix(bCoeffs, anova, resCount);
        }

        /// <summary>
        /// The initial outline covers grid row 3, columns 1–3: the first three-column response
        /// block of the first data row. OnMouseClick later moves it.
        /// </summary>
        public void SetSummaryMatrix(IMatrix matrix, int resCount)
        {
            this.SetRectCoord(3, 1, 3, 3);
            this.plotTypeSummary = true;
            SetMatrixSummary(matrix, resCount);
        }

        /// <summary>
        /// Stores a three-dimensional coefficient matrix and fills cmbNavigate with its dimension-2
        /// headers. Setting SelectedIndex to 0 fires the change handler, which renders the first
        /// slice through SetPLSBCoeffs. A null matrix creates no toolbar and renders nothing.
        /// </summary>
        public void SetMatrixBCoeffs(IMatrix mat, int res)
        {
            resCount = res;
            this.plotTypePLSBCoeffs = true;
            this.matrixData = mat;
            if (matrixData != null)
            {
                this.CreateNavigationToolbar();

                object[] respHeads = matrixData.GetHeaders(2, 0);
                for (int i = 0; i < respHeads.Length; i++)
                {
                    this.cmbNavigate.Items.Add(respHeads[i]);
                }
                if (this.cmbNavigate.Items.Count > 0)
                {
                    this.cmbNavigate.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Renders the selected slice, wrapped by MatrixTransWrapper with the combo index, as
        /// four-column blocks with the p-value at block column 3. This matches the four-wide block
        /// arithmetic OnMouseClick uses for this type.
        /// </summary>
        private void SetPLSBCoeffs()
        {
            if (this.cmbNavigate.SelectedIndex != -1)
            {
                MatrixTransWrapper wrapper = new MatrixTransWrapper(this.matrixData,null,null,this.cmbNavigate.SelectedIndex);
                SetBCoeffs(wrapper, resCount, 4, 3);
            }
        }

        /// <summary>
        /// Stores the ANOVA matrix and design, fills cmbNavigate with response headers and selects
        /// the first one, which renders through SetMatrixAnnova. The two bold cells are styled
        /// after that first render.
        /// </summary>
        public void SetAnovaTable(IMatrix mat, int count, Design design)
        {
            this.des = design;
            this.matrixData = mat;
            this.resCount = count;
            this.plotTypeAnnova = true;
            this.CreateNavigationToolbar();

            object[] respHeads = mat.GetHeaders(2, 0);
            for (int i = 0; i < respHeads.Length; i++)
            {
                this.cmbNavigate.Items.Add(respHeads[i]);
            }
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            this.SetCellStyle(2,0,this.cStyle);
            this.SetCellStyle(6, 0, this.cStyle);
        }

        /// <summary>
        /// Combo entries come from matList[0]'s dimension-2 headers. The 1-based position is used
        /// for an empty header, or for every entry when no headers exist. SetAnovaMatrices has to
        /// run before this call for the correlation and R-square rows to appear, because selecting
        /// index 0 here renders immediately.
        /// </summary>
        public void SetMLRVariance(List<IMatrix> matlist)
        {
            this.matList = matlist;
            this.plotTypeMLRVariance = true;            
            CreateNavigationToolbar();

            object[] headers = matList[0].GetHeaders(2, 0);
            if (headers != null)
            {
                for (int i = 0; i < headers.Length; i++)
                {
                    string temp = Convert.ToString(headers[i]);
                    if (!string.IsNullOrEmpty(temp))
                    {
                        this.cmbNavigate.Items.Add(temp);
                    }
                    else
                    {
                        this.cmbNavigate.Items.Add(i + 1);
                    }
                }
            }
            else
            {
                int count = (int)matlist[0].GetSize(2);
                for (int i = 0; i < count; i++)
                {
                    this.cmbNavigate.Items.Add(i + 1);
                }
            }

            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            this.SetCellStyle(2, 0, this.cStyle);
            this.SetCellStyle(6, 0, this.cStyle);
        }

        /// <summary>
        /// Stores the diagnostics matrix, lists its dimension-2 headers in cmbNavigate and selects
        /// the first one, which renders through SetMatrixDiagnostics.
        /// </summary>
        public void SetDiagnosticsTable(IMatrix diagnostics, int count)
        {
            resCount = count;
            this.plotTypeDiagnostics = true;
            this.matrixData = diagnostics;
            this.CreateNavigationToolbar();

            object[] respHeads = diagnostics.GetHeaders(2, 0);
            for (int i = 0; i < respHeads.Length; i++)
            {
                this.cmbNavigate.Items.Add(respHeads[i]);
            }
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Coefficient table using the plotTypeBCoeffs flag. OnMouseClick treats its blocks as five
        /// columns wide, so a ColumnCount of 5 keeps the outline and the click arithmetic in step.
        /// </summary>
        public void SetMatrixB0(IMatrix matrix, int resCount, int ColumnCount, int pValIndex)
        {
            this.plotTypeBCoeffs = true;
            SetBCoeffs(matrix, resCount, ColumnCount, pValIndex);
        }

        /// <summary>
        /// Row 0 holds the caption, rows 1–2 the two column-header levels, data starts at row h2 +
        /// 1, and column 0 holds the labels. The p-value at pValIndex of each block picks one
        /// colour for all ColumnCount cells of that block. Example with ColumnCount 4, pValIndex 3
        /// and c = 8 over two responses: j = 3 colours grid columns 1–4 and sets s = 7; j = 7
        /// colours columns 5–8, k becomes 9, and because 9 is not below 8, s returns to -1.
        /// </summary>
        public void SetBCoeffs(IMatrix matrix, int resCount, int ColumnCount, int pValIndex)
        {
            // The outline starts on the first block of the first data row.
            SetRectCoord(3, 1, 3, ColumnCount);
            int actualCols = ColumnCount;
            this.SetDOEGridStyle();
            this.Name = matrix.GetName();
            int r = Convert.ToInt32(matrix.GetSize(0));
            int c = Convert.ToInt32(matrix.GetSize(1));
            int h1 = matrix.GetHeaderCount(0);
            int h2 = matrix.GetHeaderCount(1);
            // Row count is r data rows plus h2 header rows plus the caption row. With two header
            // levels this lines up with Rows.Fixed = 3.
            this.Rows.Count = r + h2 + 1;
            this.Cols.Count = c + 1;
            AutoResize = false;
            // Redraw stays off while cells are filled and is switched back on at the end, so the
            // grid repaints once.
            Redraw = false;
            this.Rows.Fixed = 3;
            this.Cols.Fixed = 1;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;
            // s holds the matrix column of the next block's p-value, or -1 when no further block
            // is expected. k is the grid column where the next block to colour starts.
            int s = -1;

            for (int i = 0; i < r; i++)
            {
                s = -1;
                int k = 1;

                for (int j = 0; j < c; j++)
                {
                    // Null elements become NaN and then empty cells. CompareTo treats NaN as equal
                    // to NaN, so the test below passes only for real numbers.
                    object obj = matrix.GetElement(i, j);
                    double val = 0.0;
                    if (obj != null)
                    {
                        val = Convert.ToDouble(obj);
                    }
                    else
                        val = double.NaN;

                    if (val.CompareTo(Double.NaN) != 0)
                    {
                        this[i + h2 + 1, j + 1] = val;
                    }
                    else
                        this[i + h2 + 1, j + 1] = null;

                    this.Cols[j + 1].Format = this._gridFormat;

                    this.Cols[j + 1].TextAlign = TextAlignEnum.LeftCenter;

                    // Both column-header levels are written once, during the first data row's
                    // pass.
                    if (i == 0)
                    {
                        this[i + 1, j + 1] = Convert.ToString(matrix.GetHeader(1, 0, j));
                        this[i + 2, j + 1] = Convert.ToString(matrix.GetHeader(1, 1, j));

                        this.SetCellStyle(i + 2, j + 1, this.cStyle);
                        this.SetCellStyle(i + 1, j + 1, this.cStyle);
                        
                    }

                    // This is the first block's p-value column. Its colour is applied from grid
                    // column 1 onward, wherever pValIndex sits inside the block.
                    if (j == pValIndex)
                    {
                        s = 0;
						object significance = matrix.GetElement(i, j);
	                    double significance_val = 0.0;
	                    if (significance != null)
	                    {
                            significance_val = Convert.ToDouble(val);
	                    }
	                    else
		                    significance_val = double.NaN;

						CellStyle selectedstyle = GetColor(significance_val);
                        for (int l = 0; l < actualCols; l++)
                        {
                            this.SetCellStyle(i + h2 + 1, k, selectedstyle);
                            k++;
                        }

                        // With a single response there is only one block, so s stays -1 and no
                        // later column matches.
                        if (resCount > 1)
                        {
                            s = j + actualCols;
                        }
                    }
                    else if (j == s)
                    {
						object significance = matrix.GetElement(i, j);
	                    double significance_val = 0.0;
	                    if (significance != null)
	                    {
                            significance_val = Convert.ToDouble(val);
	                    }
	                    else
		                    significance_val = double.NaN;
						CellStyle selectedstyle = GetColor(significance_val);
                        for (int l = 0; l < actualCols; l++)
                        {
                            this.SetCellStyle(i + h2 + 1, k, selectedstyle);
                            k++;
                        }                        
                        // Another block is expected only while k is still below the matrix column
                        // count.
                        if (k < c)
                        {
                            s = j + actualCols;
                        }
                        else
                        {
                            s = -1;
                        }
                    }
                }
                // Row label is header level 1 followed by level 0 in parentheses, or level 0 alone
                // when level 1 is empty.
                string header = string.Empty;
                header = Convert.ToString(matrix.GetHeader(0, 1, i));
                if (header == null || header == "")
                {
                    header = Convert.ToString(matrix.GetHeader(0, 0, i));
                }
                else
                {
                    header = header + " (" + Convert.ToString(matrix.GetHeader(0, 0, i)) + ")";
                }
                this[i + h2 + 1, 0] = header;
                this.SetCellStyle(i + h2 + 1, 0, this.cStyle);
            }
            // Writing the same text into neighbouring row-0 cells lets free merging join them into
            // one banner. Clearing [0,0] afterwards keeps the corner out of it.
            for (int m = 0; m < Cols.Count; m++)
            {
                if (m > 0)
                {
                    this[0, m] = this[0, m - 1] = "B Coefficients";
                }
            }
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;

            // The corner cell of the second header row shows the matrix name.
            this[1, 0] = matrix.GetName();
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;
            
            this[0, 0] = null;
            this.Redraw = true;
        }

        /// <summary>
        /// Effect-value table with data at row i + 2, below a caption row and a header row. No rows
        /// are fixed, but Frozen = 2 keeps both header rows in view while scrolling. Each cell
        /// takes its colour from column 4 of anova slice i: row 1 for matrix column 0, row 4 + j
        /// otherwise, so matrix column 2 reads anova row 6.
        /// </summary>
        private void SetMatrix(IMatrix matrix, IMatrix anova, int resCount)
        {
            this.SetDOEGridStyle();
            this.Name = matrix.GetName();
            int r = Convert.ToInt32(matrix.GetSize(0));
            int c = Convert.ToInt32(matrix.GetSize(1));
            this.Rows.Count = r + 2;
            this.Cols.Count = c + 1;
            AutoResize = false;
            Redraw = false;
            int h1 = matrix.GetHeaderCount(0);
            int h2 = matrix.GetHeaderCount(1);
            int h3 = Convert.ToInt32(anova.GetSize(2));
            this.Rows.Fixed = 0;
            this.Cols.Fixed = 0;
            this.Rows.Frozen = 2;
            this.Cols.Frozen = 0;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;

            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
	                double effect_value = 0d;
	                if(j == 0)
	                {
                        object significance = anova.GetElement(1,4,i);
                        // A null anova entry converts to 0 here, which GetColor puts in the
                        // darkest green band.
                        effect_value = Convert.ToDouble(significance);
                    } 	                 
	                 else
	                 {
                        object significance = anova.GetElement(4+j,4,i);
                        effect_value = Convert.ToDouble(significance);
                    } 	     
                    object val = matrix.GetElement(i, j);
 	                double mod_val = Convert.ToDouble(val);
                    // NaN data values show as empty strings.
                    if (!double.IsNaN(mod_val))
                    {
                        this[i + 2, j + 1] = mod_val;
                    }
                    else
                        this[i + 2, j + 1] = string.Empty;
					CellStyle selectedstyle = GetColor(effect_value);
                    this.SetCellStyle(i + 2, j + 1, selectedstyle);
					this.Cols[j + 1].Format = this._gridFormat;

                    this.Cols[j + 1].TextAlign = TextAlignEnum.LeftCenter;

                    if (i == 0)
                    {
                        this[i + 1, j + 1] = Convert.ToString(matrix.GetHeader(1, 1, j));

                        this.SetCellStyle(i + 1, j + 1, this.cStyle);
                    }
                }
                // Row labels use header level 0 only.
                this[i + 2, 0] = Convert.ToString(matrix.GetHeader(0, 0, i));
                this.Rows[i+2].TextAlign = TextAlignEnum.LeftCenter;
            }
            for (int m = 0; m < Cols.Count; m++)
            {
                this[0, m] = "Effect value";
            }

            this.Rows[1].TextAlign = TextAlignEnum.LeftCenter;
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;

            this[1, 0] = matrix.GetName();

            this.Redraw = true;
        }

        /// <summary>
        /// MLR variance table for the selected slice. Rows 0–3 are fixed: the "ANOVA Table" banner,
        /// multiple correlation, R-square and column headers. Summary values start at row 5 under
        /// the "Summary" label in row 4. The coefficient block starts at row 9 under "Variable" in
        /// row 8, so a three-row summary fills rows 5–7.
        /// </summary>
        private void SetMatrixMLRVariance()
        {            
			this.SetDefaultGridStyle();

            // Row count is the coefficient rows plus 5 for the summary block and its labels, plus
            // the four fixed rows. The column count is the summary width plus 2 plus the label
            // column.
            int actualRows = Convert.ToInt32(matList[1].GetSize(0)) + 5;
            int actualCols = Convert.ToInt32(matList[0].GetSize(1)) + 2;            
            const int frozenRows = 4;
            
            this.Rows.Count = actualRows + frozenRows;
            this.Cols.Count = actualCols + 1;
            AutoResize = false;
            Redraw = false;
            this.Rows.Fixed = frozenRows;
            this.AutoResize = false;
            this.Redraw = false;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;
            this.Rows[1].AllowMerging = true;
            this.Rows[2].AllowMerging = true;            

            for (int i = 0; i < Convert.ToInt32(matList[0].GetSize(0)); i++)
            {
                for (int j = 0; j < (actualCols - 2); j++)
                {
                    // Summary values for the selected slice are written from row 5 down.
                    double val = Convert.ToDouble(matList[0].GetElement(i,j, this.cmbNavigate.SelectedIndex));
                    if (val.CompareTo(Double.NaN) != 0)
                    {
                        this[i + frozenRows+1, j + 1] = val;
                    }
                    else
                        this[i + frozenRows+1, j + 1] = null;
                    // Column headers are taken during the second summary row (i == 1), so a
                    // one-row summary leaves row 3 without them.
                    if( i == 1)
                    {
                        this[3, j + 1] = matList[0].GetHeader(1, 0, j);
                    }
                    if(j == 0)
                    {
                        this[5 + i, j] = matList[0].GetHeader(0, 0, i);
                    }                                          
                }
                
            }

            for (int i = 0; i < Convert.ToInt32(this.matList[1].GetSize(0)); i++)
            {
                for (int j = 0; j < (actualCols - 2); j++)
                {
                    // The coefficient block starts at row 9. For its first column, the matching
                    // B-coefficient and standard error go into columns 6 and 7; both are read from
                    // two-dimensional matrices at [row, slice].
                    this[i + 9, j + 1] = matList[1].GetElement(i,j,this.cmbNavigate.SelectedIndex);
                    if( j == 0)
                    {
                        this[i + 9, j + 6] = matList[2].GetElement(i, this.cmbNavigate.SelectedIndex);
                        this[i + 9, j + 7] = matList[3].GetElement(i, this.cmbNavigate.SelectedIndex);
                        this[i + 9, 0] = matList[1].GetHeader(0, 0, i);
                    }
                }                
            }

            for (int j = 0; j < actualCols; j++)
            {
                this.Cols[j + 1].Format = this._gridFormat;
                this.Cols[j + 1].TextAlign = TextAlignEnum.RightCenter;
            }

            // Banner rows 0–2 are written into each pair of neighbouring cells so every row merges
            // across the table. matMultCorr values are read at [0, slice].
            for (int m = 0; m < Cols.Count; m++)
            {
                  if (m > 0)
                {
                    this[0, m] = this[0, m - 1] = "ANOVA Table";
                    this.SetCellStyle(0, m, this.cHStyle);
                    {
						if (this.matMultCorrCal != null && this.matMultCorrVal != null)
						{
							string multcorrcal = (this.matMultCorrCal.GetElement(new long[] { 0, this.cmbNavigate.SelectedIndex })).ToString();
							string multcorrval = (this.matMultCorrVal.GetElement(new long[] { 0, this.cmbNavigate.SelectedIndex })).ToString();
							this[1, m - 1] = this[1, m] = "Multiple Correlation:  " + multcorrcal + "  (cal)  " + multcorrval + "  (val)";
						}
						this.SetCellStyle(1, m, this.cHStyle);
                        if (this.matRsqr != null)
                        {
                            string cal = (this.matRsqr.GetElement(new long[] { this.cmbNavigate.SelectedIndex, 0 })).ToString();
                            string val = (this.matRsqr.GetElement(new long[] { this.cmbNavigate.SelectedIndex, 1 })).ToString();
                            this[2, m - 1] = this[2, m] ="R-Square:  " + cal + "  (cal)  " + val + "  (val)";
                        }                        
                        this.SetCellStyle(2, m, this.cHStyle);
                    }
                }
            }
            // Labels go at fixed rows. Row 9 gets "Intercept", replacing the header written there
            // for the first coefficient row, and row 3 columns 6–7 get their own captions.
            this[4, 0] = "Summary";
            this[8, 0] = "Variable";
            this[9, 0] = "Intercept";
            this[3, 6] = "B-coefficients";
            this[3, 7] = "STDerr";
            this.Redraw = true;
            
            // Clearing the label-column cells of rows 0–2 makes the merged banners start at column
            // 1.
            this[0, 0] = null;
            this[1, 0] = null;
            this[2, 0] = null;
            
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;
            this.Rows[1].Style = this.cHStyle;
            this.Rows[1].Style.TextAlign = TextAlignEnum.LeftCenter;
            this.Rows[2].Style = this.cHStyle;
            this.Rows[2].Style.TextAlign = TextAlignEnum.LeftCenter;            
        }

        /// <summary>
        /// Only stores the matrices. They take effect on the next MLR variance render, such as the
        /// one SetMLRVariance triggers.
        /// </summary>
        public void SetAnovaMatrices(IMatrix multcorrcal, IMatrix multcorrval, IMatrix rsquare)
        {
            this.matMultCorrCal = multcorrcal;
            this.matMultCorrVal = multcorrval;
            this.matRsqr = rsquare;
        }

        /// <summary>
        /// ANOVA table for the response selected in cmbNavigate. Row 0 is the banner, row 1 the
        /// column headers, data starts at row 2, and column 0 holds the header-level-1 labels.
        /// Several rows are placed by their distance from the bottom of the matrix, so the layout
        /// expects a fixed block of trailing rows.
        /// </summary>
        private void SetMatrixAnnova()
        {
            this.SetDOEGridStyle();
            // Matrix row "methodindex" shows text instead of numbers: the entry of the
            // comma-separated "errorsource" list at the selected combo position. That list
            // therefore needs an entry for every response.
            int indv = Convert.ToInt32(this.matrixData.GetMetadata("methodindex"));
            string src = matrixData.GetMetadata("errorsource");
            string[] headers = src.Split(',');
			int headerRows = 2;
            int headerCols = 1;
            this.Name = this.matrixData.GetName();
            int r = Convert.ToInt32(matrixData.GetSize(0));
            int c = Convert.ToInt32(matrixData.GetSize(1));
            int sm = Convert.ToInt32(matrixData.GetSize(2));
            this.Rows.Count = r + headerRows;
            this.Cols.Count = c + headerCols;
            this.AutoResize = false;
            this.Redraw = false;
            int h1 = this.matrixData.GetHeaderCount(0);
            int h2 = matrixData.GetHeaderCount(1);
            
            this.Rows.Fixed = headerRows;
            this.Cols.Fixed = headerCols;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;
            this.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
                       
            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    object val = matrixData.GetElement(i, j, cmbNavigate.SelectedIndex);

                    if (i != indv)
                    {
                        double mod_val = 0.0;
	                    if (val != null)
	                    {
		                    mod_val = Convert.ToDouble(val);
	                    }
	                    else
                            mod_val = double.NaN;

	                    if (mod_val.CompareTo(Double.NaN) != 0)
	                    {
                            this[i + headerRows, j + headerCols] = mod_val;
	                    }
	                    else
                            this[i + headerRows, j + headerCols] = null;
                    }
                    else
                    {
                        this[i + headerRows, j + headerCols] = headers[cmbNavigate.SelectedIndex];
                    }
                    // The last eight matrix rows (i from r - 8) keep only their first data column,
                    // and later columns are cleared. With r = 30 these are rows 22–29.
                    if (i > r - 9 && j > 0)
                    {
                        this[i + 2, j + 1] = null;
                    }
	                this.Cols[j + headerCols].Format = this._gridFormat;

                    this.Cols[j + headerCols].TextAlign = TextAlignEnum.RightCenter;

                    //if pval
                    if ((i < r - 9 && i != 0 && i != 4) && (j == 4))
                    {
                        // Column 4 holds p-values. Each colours its own cell for rows above the
                        // last nine, except rows 0 and 4.
                        double pval = Convert.ToDouble(matrixData.GetElement(i,j,cmbNavigate.SelectedIndex));
                        this.SetCellStyle(i + headerRows, j + headerCols, GetColor(pval));
                    }

                    if (i == 0)
                    {
                        this[i + 1, j + headerCols] = Convert.ToString(matrixData.GetHeader(1, 0, j));
                        this.SetCellStyle(i + 1, j + headerCols, this.cStyle);
                    }
                }
		    
                // The caption is written across grid columns 0–5 and names the selected response.
                // [0,0] is cleared later so the banner starts at column 1.
                if (i == 0)
                {
                    this[i, 0] = this[i, 1] = this[i, 2] = this[i, 3] = this[i, 4] = this[i, 5] = "ANOVA Table - " + cmbNavigate.SelectedItem.ToString();
                }
                this[i + headerRows, 0] = Convert.ToString(matrixData.GetHeader(0, 1, i));
            }
            // Bold labels sit at data rows r - 9, r - 13 and r - 21, counted from the bottom. For
            // r = 30 these are grid rows 23, 19 and 11.
            this.SetCellStyle(r-9+headerRows, 0, this.cStyle);
            this.SetCellStyle(r-13 + headerRows, 0, this.cStyle);
            this.SetCellStyle(r-21+headerRows, 0, this.cStyle);
            // Only the exact text "false" hides the four rows from data row r - 13 (grid rows
            // 19–22 when r = 30). Any other value, null included, leaves them visible.
            string res = matrixData.GetMetadata("isLOFVisible");
            if( res == "false")
            {
                int k = r - 13 + headerRows;
                for (int i = 0; i < 4; i++)
                {
                    this.Rows[k + i].Visible = false;
                }
            }            
            this.Rows[1].TextAlign = TextAlignEnum.LeftCenter;
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;
            
            this[1, 0] = matrixData.GetName();
            this[0, 0] = null;
            this.Redraw = true;
        }

        /// <summary>
        /// Same layout as SetDOEMatrix, but it reads the slice selected in cmbNavigate from
        /// matrixData and captions the table "Diagnostics". Matrix columns 0 and 7 do not get the
        /// configured number format.
        /// </summary>
        public void SetMatrixDiagnostics()
        {
            this.SetDOEGridStyle();
            int r = Convert.ToInt32(matrixData.GetSize(0));
            int c = Convert.ToInt32(matrixData.GetSize(1));
            int sm = Convert.ToInt32(matrixData.GetSize(2));
            this.Rows.Count = r + 2;
            this.Cols.Count = c + 1;
            AutoResize = false;
            Redraw = false;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;
            this.Rows.Fixed = 2;
            this.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;

            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    
                    switch(j)
                    {
                            case 0:
                            break;
                            case 7:
                            break;
                        default:
                            this.Cols[j+1].Format = this._gridFormat;
                        break;
                    }
                    
                    object val = matrixData.GetElement(i, j, cmbNavigate.SelectedIndex);
                    double val_double = 0.0;
                    if (val != null)
                    {
                        val_double = Convert.ToDouble(val);
                    }
                    else
                        val_double = double.NaN;

                    if (val_double.CompareTo(Double.NaN) != 0)
                    {
                        this[i + 2, j + 1] = val_double;
                    }
                    else
                        this[i + 2, j + 1] = null;

                    if (i == 0)
                    {
                        object header = matrixData.GetHeader(1, 0, j);
                        if (header != null)
                        {
                            this[1, j + 1] = header;
                        }
                    }
                }
                // A missing row header falls back to the 1-based row number.
                object hd = matrixData.GetHeader(0, 0, i);
                if (hd != null)
                {
                    this[i + 2, 0] = hd.ToString();
                }
                else
                {
                    this[i + 2, 0] = i+1;
                }
            }
            this.Rows[1].Style = this.cHStyle;
            this.Rows[1].Style.TextAlign = TextAlignEnum.CenterCenter;
            this[1, 0] = matrixData.GetName();
            this.Cols[0].Style = this.cHStyle;
            this.Cols[0].Style.TextAlign = TextAlignEnum.LeftCenter;
            this.Redraw = true;
            // The "Diagnostics" banner is written after Redraw is switched back on.
            for (int m = 0; m < Cols.Count; m++)
            {
                if (m > 0)
                {
                    this[0, m] = this[0, m - 1] = "Diagnostics";
                    this.SetCellStyle(0, m, this.cHStyle);
                }
            }
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;
            this[0, 0] = null;
        }

        /// <summary>
        /// Generic two-dimensional layout, used directly and by the diagonal view. Row 0 holds a
        /// banner with the matrix name, row 1 the level-0 column headers, data starts at row 2, and
        /// column 0 holds the labels. The parameter shadows the matrixData field, so the field
        /// stays unchanged.
        /// </summary>
        public void SetDOEMatrix(IMatrix matrixData)
        {
            this.SetDOEGridStyle();
            int r = Convert.ToInt32(matrixData.GetSize(0));
            int c = Convert.ToInt32(matrixData.GetSize(1));
            int sm = Convert.ToInt32(matrixData.GetSize(2));
            this.Rows.Count = r + 2;
            this.Cols.Count = c + 1;
            AutoResize = false;
            Redraw = false;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;
            this.Rows.Fixed = 2;
            this.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
                      
            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    this.Cols[j+1].Format = this._gridFormat;
                    object val = matrixData.GetElement(i, j);
                    double val_double = 0.0;
                    if (val != null && val != (object)string.Empty)
                    {
                        val_double = Convert.ToDouble(val);
                    }
                    else
                        val_double = double.NaN;

                    if (val_double.CompareTo(Double.NaN) != 0)
                        this[i + 2, j + 1] = val_double;
                    else
                        this[i + 2, j + 1] = null;

                    if (i == 0)
                    {
                        object header = matrixData.GetHeader(1, 0, j);
                        if (header != null)
                        {
                            this[1, j + 1] = header;
                        }
                    }
                }
                // A missing row header falls back to the 1-based row number.
                object hd = matrixData.GetHeader(0, 0, i);
                if (hd != null)
                {
                    this[i + 2, 0] = hd.ToString();
                }
                else
                {
                    this[i + 2, 0] = i+1;
                }
            }
            this.Rows[1].Style = this.cHStyle;
            this.Rows[1].Style.TextAlign = TextAlignEnum.CenterCenter;
            this[1, 0] = matrixData.GetName();
            this.Cols[0].Style = this.cHStyle;
            this.Cols[0].Style.TextAlign = TextAlignEnum.LeftCenter;
            this.Redraw = true;
            for (int m = 0; m < Cols.Count; m++)
            {
                if (m > 0)
                {
                    this[0, m] = this[0, m - 1] = matrixData.GetName();
                    this.SetCellStyle(0, m, this.cHStyle);
                }
            }
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;
            this[0, 0] = null;
        }

        /// <summary>
        /// Draws the effect summary. Each response occupies three columns: a copy of the p-value,
        /// the effect value and the p-value. The first column of a block is turned into a
        /// significance marker from its p-value and the sign of the effect to its right. All three
        /// cells are then coloured from the p-value.
        /// </summary>
        private void SetMatrixSummary(IMatrix matrix, int resCount)
        {
            double sigval = 0.0;
            int styleCount = 3;
            this.SetDOEGridStyle();
            this.Name = matrix.GetName();
            // This header check feeds hasIntercept, which the next statement sets to false, so
            // hideInterceptRow stays 0 below.
            bool hasIntercept = matrix.GetHeader(0, 0, 0).ToString() == "B0";
			hasIntercept = false;
            int hideInterceptRow = 0;
            int r = Convert.ToInt32(matrix.GetSize(0));
            if (hasIntercept)
            {
                r -= 1;
                hideInterceptRow = 1;
            }
            
            int c = Convert.ToInt32(matrix.GetSize(1));
            int h1 = matrix.GetHeaderCount(0);
            int h2 = matrix.GetHeaderCount(1);
            this.Rows.Count = r + h2 + 1;
            this.Cols.Count = c + 1;
            AutoResize = false;
            Redraw = false;
            this.Rows.Fixed = 3;
            this.Cols.Fixed = 1;
            this.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.Rows[0].AllowMerging = true;
            // s marks the matrix column where the next three-column block starts, or -1 when no
            // block follows. k is the grid column for the next styled cell.
            int s = -1;
            for (int i = 0; i < r; i++)
            {
                if (hasIntercept && i == 0)
                    continue;
                s = -1;
                int k = 1;

                for (int j = 0; j < c; j++)
                {
                    object obj = matrix.GetElement(i, j);
                    double val = 0.0;
                    if (obj != null)
                    {
                        // String elements count as missing and show as empty cells.
                        if (obj is string)
                        {
                            val = Double.NaN;
                        }
                        else
                            val = Convert.ToDouble(obj);
                    }
                    else
                        val = double.NaN;

                    if (val.CompareTo(Double.NaN) != 0)
                    {
                        this[i + h2 + 1 - hideInterceptRow, j + 1] = val;
                    }
                    else
                        this[i + h2 + 1 - hideInterceptRow, j + 1] = null;

                    this.Cols[j + 1].Format = this._gridFormat;

                    this.Cols[j + 1].TextAlign = TextAlignEnum.LeftCenter;

                    if (i == 0)
                    {
                        this[i + 1 - hideInterceptRow, j + 1] = Convert.ToString(matrix.GetHeader(1, 0, j+ hideInterceptRow));
                        this[i + 2 - hideInterceptRow, j + 1] = Convert.ToString(matrix.GetHeader(1, 1, j + hideInterceptRow));

                        this.SetCellStyle(i + 2 - hideInterceptRow, j + 1, this.cStyle);
                        this.SetCellStyle(i + 1 - hideInterceptRow, j + 1, this.cStyle);
                    }

                    double effval = 0.0;
                    if (j == 0)
                    {
                        // The marker replaces the p-value copy in the first cell of the block.
                        // The colour still comes from that p-value, held in val.
                        s = 0;
                        object sigval_obj = this[i + h2 + 1-hideInterceptRow, k];
                        object pval_obj = matrix.GetElement(new long[] { i - hideInterceptRow, j + 1 });
                        if (pval_obj != null)
                        {
                            sigval = Convert.ToDouble(pval_obj);
                        }
                        else
                        {
                            sigval = double.NaN;
                        }
                        if (sigval_obj != null)
                        {
                            effval = Convert.ToDouble(val);
                            // GetSigValue takes the block's first value as the p-value and the
                            // value to its right for the sign. For example, 0.003 with an effect
                            // of -1.2 gives "---", while 0.07 gives "?" whatever the sign.
                            this[i + h2 + 1 - hideInterceptRow, k] = this.GetSigValue(effval, sigval);
                        }
                        else
                        {
                            effval = double.NaN;
                        }

                        for (int l = 0; l < styleCount; l++)
                        {
                            // All three cells take the colour of that first value. When it was
                            // missing, effval is NaN and GetColor returns the white style.
                            this.SetCellStyle(i + h2 + 1 - hideInterceptRow, k, this.GetColor(effval));
                            k++;
                        }

                        // Trace with two responses and c = 6: j = 0 styles columns 1–3 and sets s
                        // = 3; j = 3 styles columns 4–6, k becomes 7, and s returns to -1.
                        if (resCount > 1)
                        {
                            s = j + styleCount;
                        }
                    }
                    else if (j == s)
                    {
                        object sigval_obj = this[i + h2 + 1, k];
                        object pval_obj = matrix.GetElement(new long[] { i - hideInterceptRow, j + 1 });
                        if (pval_obj != null)
                        {
                            sigval = Convert.ToDouble(pval_obj);
                        }
                        else
                        {
                            sigval = double.NaN;
                        }
                        if (sigval_obj != null)
                        {
                            effval = Convert.ToDouble(val);
                            this[i + h2 + 1 - hideInterceptRow, k] = this.GetSigValue(effval, sigval);
                        }
                        else
                        {
                            effval = double.NaN;
                        }

                        for (int l = 0; l < styleCount; l++)
                        {
                            this.SetCellStyle(i + h2 + 1 - hideInterceptRow, k, this.GetColor(effval));
                            k++;
                        }
                        if (k < c)
                        {
                            s = j + styleCount;
                        }
                        else
                        {
                            s = -1;
                        }
                    }
                }
                
                if (matrix.GetHeaderCount(0) > 1)
                {
                    // The row label is header level 1 with level 0 in parentheses, or level 0
                    // alone when level 1 is empty.
                    string header = string.Empty;
                    header = Convert.ToString(matrix.GetHeader(0, 1, i));
                    if (header == null || header == "")
                    {
                        header = Convert.ToString(matrix.GetHeader(0, 0, i));
                    }
                    else
                    {
                        header = header + " (" + Convert.ToString(matrix.GetHeader(0, 0, i)) +
                                    ")";
                    }
                    this[i + h2 + 1, 0] = header;
                    this.SetCellStyle(i + h2 + 1, 0, this.cStyle);
                }
                else
                {
                    string header = string.Empty;
                    header = Convert.ToString(matrix.GetHeader(0, 1, i));
                    if (header == null || header == "")
                    {
                        header = Convert.ToString(matrix.GetHeader(0, 0, i));
                    }
                    else
                    {
                        header = header + " (" + Convert.ToString(matrix.GetHeader(0, 0, i)) +
                                    ")";
                    }

                    this[i + h2 + 1, 0] = header;
                    this.SetCellStyle(i + h2 + 1, 0, this.cStyle);
                }
            }
            for (int m = 0; m < Cols.Count; m++)
            {
                if (m > 0)
                {
                    // Repeats the text across row 0 so the cells merge into one "Effect Summary"
                    // banner.
                    this[0, m] = this[0, m - 1] = this[0, m] = this[0, m] = "Effect Summary";
                    this.SetCellStyle(0, m, this.cHStyle);
                }
            }
            // The corner of the header area reads "Effects". [0,0] is cleared so the banner starts
            // at column 1.
            this[1, 0] = "Effects";
            this[0, 0] = null;
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;

            this.Redraw = true;
        }

         #endregion
        #region Private Methods
        

        /// <summary>
        /// Sets the outlined block's corners as grid row and column indices. IsCellHighlighted
        /// converts them to pixels when the grid paints.
        /// </summary>
        private void SetRectCoord(int topRow, int leftCol, int bottomRow, int rightCol)
        {
            gtopRow = topRow;
            gleftCol = leftCol;
            gbottomRow = bottomRow;
            grightCol = rightCol;
        }

         #endregion

        /// <summary>
        /// Response count from the last coefficient or summary call. A value above 1 lets the block
        /// loops go on past the first block.
        /// </summary>
        private int resCount = 0;
        public void SetMetadata(Dictionary<string, string> metaData)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Suggested PC, 1-based. Zero or less means no suggestion.
        /// </summary>
        protected int optimalPC;

        /// <summary>
        /// Corners of the outlined block, set by SetRectCoord and by block clicks in OnMouseClick.
        /// </summary>
        private int gtopRow;
        private int gleftCol;
        private int gbottomRow;
        private int grightCol;

        

        /// <summary>
        /// Set on mouse down when the pressed row is already in RowList. OnAfterSelChange then
        /// removes rows instead of adding them.
        /// </summary>
        bool isDeselection;

        /// <summary>
        /// A right click shows the Copy/Copy All context menu at the pointer, then the base
        /// handling runs.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.contextMenu.Show(this, new Point(e.X, e.Y));
            }
            base.OnMouseUp(e);
        }
      
        /// <summary>
        /// Clicking the fixed top-left corner refills RowList with every row below the fixed rows,
        /// refills ColumnList too, and repaints. The pressed row then decides whether the coming
        /// selection change selects or deselects.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            int r = MouseRow;
            int c = MouseCol;         
            if (r < Rows.Fixed && c < Cols.Fixed)
            {
                RowList.Clear();
                ColumnList.Clear();
                for (int i = Rows.Fixed; i < Rows.Count; i++)
                {
                    RowList.Add(i);
                }
                for (int i = Rows.Fixed; i < Rows.Count; i++)
                {
                    ColumnList.Add(i);
                }
                this.Refresh();
            }
            System.Diagnostics.Debug.WriteLine("singleclick");
            if (this.RowList.Contains(r))
            {
                isDeselection = true;
            }
            else
            {
                isDeselection = false;
            }
            base.OnMouseDown(e);
        }
        
        /// <summary>
        /// Publishes the navigation toolbar, plus the second one when it has items, to the host,
        /// and installs this grid's Edit menu items. Any exception is caught and ignored, so
        /// entering never throws; base.OnEnter is skipped when an earlier step throws.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
			try
			{
				if(this.navigationToolbar != null && this.navigationToolbar.Items.Count > 0)
				{
					this.navigationToolbar.Text = "Navigation";
					this.navigationToolbar.GripStyle = ToolStripGripStyle.Visible;
					List<ToolStrip> lstToolStrip = new List<ToolStrip>();
					lstToolStrip.Add(this.navigationToolbar);
					if(this.navToolbar != null && this.navToolbar.Items.Count > 0)
					{
						// Only the predicted-with-deviation view renames the two toolbars, to tell
						// the PC selector from the Y selector.
						if (this.plotTypeYPredWithYDev)
						{
							this.navigationToolbar.Text = "PC Navigation";
							this.navToolbar.Text = "Y Navigation";
						}							

						this.navToolbar.GripStyle = ToolStripGripStyle.Visible;
						lstToolStrip.Add(this.navToolbar);
					}
					app.AddToolbar(lstToolStrip); 
				}
				else
				{
					// Without navigation items, the host is asked to remove a toolbar, and it is
					// passed null.
					ToolStrip toolStrip = null;
                    app.RemoveToolbar(toolStrip);
				}

                CreateEditMenu();
                AddMenu();          

                base.OnEnter(e);
			}
			catch
			{
			}
        }

        /// <summary>
        /// Rebuilds RowList from the new selection range. Holding Ctrl keeps the existing lists and
        /// adds to or removes from them. In deselection mode rows are removed only while more than
        /// one remains, so a Ctrl-deselect of rows {3, 4} removes 3 and keeps 4.
        /// </summary>
        protected override void OnAfterSelChange(RangeEventArgs e)
        {
            if(!_initializeChanged)
                return;

            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                ColumnList.Clear();
                RowList.Clear();
            }

            for (int r = e.NewRange.TopRow; r <= e.NewRange.BottomRow; r++)
            {
                if (!this.RowList.Contains(r) && !isDeselection)
                {
                    RowList.Add(r);
                }
                else if (RowList.Count > 1 && isDeselection)
                {
                    RowList.Remove(r);
                }
            }
            // Every scrollable column counts as selected, whatever the column range of the
            // selection.
            for (int c = Cols.Fixed; c < Cols.Count; c++)
            {
                if (!ColumnList.Contains(c))
                {
                    ColumnList.Add(c);
                }
            }

            Refresh();
            // The three block-layout types report their selection from OnMouseClick instead, so
            // they are skipped here.
            if (!plotTypeSummary && !plotTypeBCoeffs  && !plotTypePLSBCoeffs)
            {
                if (this._pointsSelectedEvent != null)
                {
                    _pointsSelectedEvent(this);
                }
            }

            base.OnAfterSelChange(e);
        }

        /// <summary>
        /// For the block-layout types, this refreshes the outline rectangle from the stored corners
        /// each time the grid asks about a cell. For other types the cursor cell always counts as
        /// highlighted.
        /// </summary>
        public override bool IsCellHighlighted(int row, int col)
        {
            if (plotTypeSummary || plotTypeBCoeffs || plotTypePLSBCoeffs)
            {
                Rectangle tempTopLeft = this.GetCellRect(gtopRow, gleftCol);
                Rectangle tempBottomRight = this.GetCellRect(gbottomRow, grightCol);
                _dragRectangle.X = tempTopLeft.X;
                _dragRectangle.Y = tempTopLeft.Y;
                // Width and height run from the top-left cell's corner to the far edge of the
                // bottom-right cell, minus the pen width.
                _dragRectangle.Width = tempBottomRight.X + tempBottomRight.Width - _dragRectangle.X - CELLBORDER;
                _dragRectangle.Height = tempBottomRight.Y + tempBottomRight.Height - _dragRectangle.Y - CELLBORDER;
                return base.IsCellHighlighted(row, col);
            }
            else if (base.IsCellCursor(row, col))
            {
                return true;
            }
            return base.IsCellHighlighted(row, col);
        }

        /// <summary>
        /// The outline is drawn after the base paint so it lies on top of the cells.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (plotTypeSummary || plotTypeBCoeffs || plotTypePLSBCoeffs)
            {
                e.Graphics.DrawRectangle(_cellBoarderPen, _dragRectangle);
            }
        }

        /// <summary>
        /// For the block-layout types, a click on a data cell works out which block holds the
        /// clicked column, moves the outline onto that block in the clicked row, records the block
        /// in selectedPoints[1] and raises PointsSelected. Other types get the base click handling.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (plotTypeSummary)
            {
                CellRange cr = this.Selection;
                if (cr.c1 > 0 && cr.r1 > 1)
                {
                    if (selectedPoints[1] == null)
                    {
                        selectedPoints[1] = new List<int>();
                    }
                    selectedPoints[1].Clear();
                    // Summary blocks are three columns wide. Clicking row 5, column 5 gives j = 1,
                    // outlines columns 4–6 and records [1, 1].
                    selectedPoints[1].Add(cr.r1 - 4);
                    int j = (cr.c1 - 1)/ 3;
                    int k = (cr.c1 - 1)% 3;
                    gtopRow = cr.r1;
                    gleftCol = (j*3) + 1;
                    gbottomRow = cr.r1;
                    grightCol = gleftCol + 2;

                    this.Refresh();
                    selectedPoints[1].Add(j);
                    if (this._pointsSelectedEvent != null)
                    {
                        _pointsSelectedEvent(this);
                    }
                }
            }
            else if(plotTypeBCoeffs)
            {
                CellRange cr = this.Selection;
                if (cr.c1 > 0 && cr.r1 > 1)
                {
                    if (selectedPoints[1] == null)
                    {
                        selectedPoints[1] = new List<int>();
                    }
                    selectedPoints[1].Clear();
                    // Coefficient blocks here are five columns wide. Column 8 gives j = 1 and
                    // outlines columns 6–10.
                    int j = (cr.c1 - 1) / 5;
                    int k = (cr.c1 - 1) % 5;
                    gtopRow = cr.r1;
                    gleftCol = (j*5) + 1;
                    gbottomRow = cr.r1;
                    grightCol = gleftCol + 4;

                    this.Refresh();
                    selectedPoints[1].Add(j);
                    if (this._pointsSelectedEvent != null)
                    {
                        _pointsSelectedEvent(this);
                    }
                }
            }
            else if (plotTypePLSBCoeffs)
            {
                CellRange cr = this.Selection;
                if (cr.c1 > 0 && cr.r1 > 1)
                {
                    if (selectedPoints[1] == null)
                    {
                        selectedPoints[1] = new List<int>();
                    }
                    selectedPoints[1].Clear();
                    // PLS blocks are four columns wide. Column 6 gives j = 1 and outlines columns
                    // 5–8; the selection records the slice index, then the block.
                    int j = (cr.c1 - 1) / 4;
                    int k = (cr.c1 - 1) % 4;
                    gtopRow = cr.r1;
                    gleftCol = (j * 4) + 1;
                    gbottomRow = cr.r1;
                    grightCol = gleftCol + 3;

                    this.Refresh();
                    selectedPoints[1].Add(this.cmbNavigate.SelectedIndex);
                    selectedPoints[1].Add(j);
                    if (this._pointsSelectedEvent != null)
                    {
                        _pointsSelectedEvent(this);
                    }
                }
            }
            else
            {
                base.OnMouseClick(e);
            }
        }

        /// <summary>
        /// Cancels every edit, so the grid stays read-only for the user even with AllowEditing on.
        /// </summary>
        protected override void OnStartEdit(RowColEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Puts back the Edit menu items that AddMenu saved when the grid was entered.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            RemoveMenu();
        }

        /// <summary>
        /// Runs only when at least one scrollable row and column exist. It fills RowList and
        /// ColumnList with all of them and invalidates the grid so it repaints.
        /// </summary>
        public void SelectAll()
        {
            if (Rows.Count > Rows.Fixed && Cols.Count > Cols.Fixed)
            {
                ColumnList.Clear();
                RowList.Clear();
                CellRange cr = new CellRange();
                for (int i = Rows.Fixed; i < Rows.Count; i++)
                {
                    RowList.Add(i);
                }
                cr.r1 = RowList[0];
                cr.r2 = RowList[RowList.Count - 1];
                for (int i = Cols.Fixed; i < Cols.Count; i++)
                {
                    ColumnList.Add(i);
                }
                cr.c1 = ColumnList[0];
                cr.c2 = ColumnList[ColumnList.Count - 1];
                Invalidate(false);
            }
        }

        /// <summary>
        /// Builds the right-click menu once. Its Copy and Copy All items share their click handlers
        /// with the Edit menu items.
        /// </summary>
        private void CreateContextMenu()
        {
            if (contextMenu == null)
            {
                contextMenu = new ContextMenuStrip();
                this.mnuCopy = new ToolStripMenuItem("Copy");
                this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
                this.mnuCopy.Name = "mnuCopy";
                contextMenu.Items.Add(mnuCopy);

                this.mnuCopyAll = new ToolStripMenuItem("Copy All");
                this.mnuCopyAll.Click += new System.EventHandler(this.mnuCopyAll_Click);
                this.mnuCopyAll.Name = "mnuCopyAll";
                contextMenu.Items.Add(mnuCopyAll);
            }
        }
        
        /// <summary>
        /// Creates new Copy and Copy All items on every call and points the mnuCopy fields at them.
        /// The context menu keeps its own earlier items.
        /// </summary>
        private void CreateEditMenu()
        {
                _EditMenuItems.Clear();
                this.mnuCopy = new ToolStripMenuItem("Copy");
                this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
                this.mnuCopy.Name = "mnuCopy";
                _EditMenuItems.Add(mnuCopy);

                this.mnuCopyAll = new ToolStripMenuItem("Copy All");
                this.mnuCopyAll.Click += new System.EventHandler(this.mnuCopyAll_Click);
                this.mnuCopyAll.Name = "mnuCopyAll";
                _EditMenuItems.Add(mnuCopyAll);
        }
        #region Public methods

        public ContextMenuStrip GetContextMenu()
        {
            return contextMenu;
        }

        /// <summary>
        /// Maps a p-value to a shared colour style. The bands are tested in order, so an edge value
        /// goes to the lower band: 0.005 gives dark green, 0.03 light green, 0.1 yellow and 0.5
        /// dark red. Negative values, values above 1 and NaN fall through to white.
        /// </summary>
        private CellStyle GetColor(double value)
        {
            this.cBClrWhite.BackColor = Color.White;
            CellStyle ret_cBClr = cBClrWhite;
            if (value >= 0.0 && value <= 0.005)
            {
                cBClrDGreen.BackColor = Color.DarkGreen;
                cBClrDGreen.ForeColor = Color.Wheat;
                ret_cBClr = cBClrDGreen;
            }
            else if (value >= 0.005 && value <= 0.01)
            {
                cBClrMGreen.BackColor = Color.MediumSpringGreen;
                ret_cBClr = cBClrMGreen;
            }
            else if (value >= 0.01 && value <= 0.05)
            {
                cBClrLGreen.BackColor = Color.LightGreen;
                ret_cBClr = cBClrLGreen;
            }
            else if (value >= 0.05 && value <= 0.1)
            {
                cBClrYellow.BackColor = Color.Yellow;
                ret_cBClr = cBClrYellow;
            }
            else if (value > 0.1 && value <= 1.0)
            {
                cBClrRed.BackColor = Color.DarkRed;
                cBClrRed.ForeColor = Color.Wheat;
                ret_cBClr = cBClrRed;
            }
            return ret_cBClr;
        }

        #endregion

        /// <summary>
        /// Convert frequency/pvalues to signficance sign. E.g. S,SS, NS
        /// </summary>
        /// <returns></returns>
        private string GetSigValue(double pValue, double effectValue)
        {
            // Values outside 0–1, and NaN, return the text form of NaN.
            string value = double.NaN.ToString();
            // Bounds are shared between bands, so an edge value takes the stronger marker: 0.005
            // with a positive effect gives "+++".
            if (pValue >= 0.0 && pValue <= 0.005)
            {
                if (effectValue < 0)
                {
                    value = "---";
                }
                else
                {
                    value = "+++";
                }
            }
            else if (pValue >= 0.005 && pValue <= 0.01)
            {
                if (effectValue < 0)
                {
                    value = "--";
                }
                else
                {
                    value = "++";
                }
            }
            else if (pValue >= 0.01 && pValue <= 0.05)
            {
                if (effectValue < 0)
                {
                    value = "-";
                }
                else
                {
                    value = "+";
                }
            }
            else if (pValue >= 0.05 && pValue <= 0.1)
            {
                // In the 0.05–0.1 band the sign of the effect is ignored.
                value = "?";
            }
            else if (pValue > 0.1 && pValue <= 1.0)
            {
                value = "NS";
            }
            return value;
        }

        /// <summary>
        /// Each call builds a new toolbar and combo box, and the handlers are wired before callers
        /// add items. That lets the first SelectedIndex assignment render the table.
        /// </summary>
        private void CreateNavigationToolbar()
        {
            this.navigationToolbar = new ToolStrip();
            this.navigationToolbar.GripStyle = ToolStripGripStyle.Hidden;
            
            //"Optimum PC"
            this.strpOptPC = new ToolStripButton(null, FlexPlotResources.suggested_pc_24, new System.EventHandler(this.OptPC_OnClick));
            this.strpOptPC.ToolTipText = this.optimalPCToolTip;
            this.strpOptPC.MouseEnter += new System.EventHandler(this.strpOptPC_MouseEnter);
            this.strpOptPC.Name = "strpOptPC";
            // Stays disabled until SetOptimalPCStatus finds a suggestion other than the current
            // PC.
            this.strpOptPC.Enabled = false;
            this.navigationToolbar.Items.Add(this.strpOptPC);
            //"Back to PC"
            this.strpXback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, new System.EventHandler(this.XBack_OnClick));
            this.strpXback.ToolTipText = "Previous";
            this.strpXback.Name = "sXBack";
            this.strpXback.Enabled = true;
            this.navigationToolbar.Items.Add(this.strpXback);

            //"Current PC"
            this.cmbNavigate = new ToolStripComboBox();
            this.cmbNavigate.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbNavigate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNavigate.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            // Starting size only; the toolbar lays the combo out when it is shown.
            this.cmbNavigate.Size = new System.Drawing.Size(20, 20);
            this.cmbNavigate.MouseEnter += new System.EventHandler(this.cmbNavigate_MouseEnter);
            this.cmbNavigate.MouseLeave += new System.EventHandler(this.cmbNavigate_MouseLeave);
            this.cmbNavigate.SelectedIndexChanged += new System.EventHandler(this.cmbNavigate_SelectedIndexChanged);
            this.cmbNavigate.DropDown += new System.EventHandler(this.cmbNavigate_DropDown);
            this.cmbNavigate.DropDownClosed += new System.EventHandler(this.cmbNavigate_DropDownClosed);
            this.cmbNavigate.Enter += new System.EventHandler(this.cmbNavigate_Enter);
            this.cmbNavigate.Leave += new System.EventHandler(this.cmbNavigate_Leave);
            this.navigationToolbar.Items.Add(this.cmbNavigate);
            //"fwd to nextPC"
            this.strpXnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, new System.EventHandler(this.XNext_OnClick));
            this.strpXnext.ToolTipText = "Next";
            this.strpXnext.Name = "sXNext";
            this.strpXnext.Enabled = true;
            this.navigationToolbar.Items.Add(this.strpXnext);
        }

        /// <summary>
        /// Builds the Y/response selector. Its handlers re-render through
        /// cmbNav_SelectedIndexChanged and give focus back to the grid when the list closes.
        /// </summary>
        private void CreateSecondNavigationToolbar()
        {
            navToolbar = new ToolStrip();
            this.navToolbar.GripStyle = ToolStripGripStyle.Hidden;


            //"Current PC"
            cmbNav = new ToolStripComboBox();
            this.cmbNav.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbNav.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNav.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbNav.Size = new System.Drawing.Size(20, 20);
            this.cmbNav.SelectedIndexChanged += new System.EventHandler(this.cmbNav_SelectedIndexChanged);
            this.cmbNav.DropDownClosed += new System.EventHandler(this.cmbNav_DropDownClosed);
            navToolbar.Items.Add(this.cmbNav);

        }
        /// <summary>
        /// Copies the latest tooltip text onto the button, since SetOptimalPC only updates the
        /// stored string.
        /// </summary>
        private void strpOptPC_MouseEnter(object sender, System.EventArgs e)
        {
            this.strpOptPC.ToolTipText = this.optimalPCToolTip;
        }

        private void OptPC_OnClick(object sender, System.EventArgs e)
        {
            MoveToOptimalPC();
        }

        /// <summary>
        /// Enables previous/next from the position, then re-renders with the first raised plot-type
        /// flag. With one item, index 0 disables both buttons, because it is both first and last.
        /// </summary>
        private void cmbNavigate_SelectedIndexChanged(object sender, System.EventArgs e)
        {            
            if (this.cmbNavigate.SelectedIndex == 0)
            {
                this.strpXback.Enabled = false;
                this.strpXnext.Enabled = true;
                if (this.cmbNavigate.SelectedIndex == this.cmbNavigate.Items.Count - 1)
                {
                    this.strpXnext.Enabled = false;
                }
            }
            else if (this.cmbNavigate.SelectedIndex == this.cmbNavigate.Items.Count - 1)
            {
                this.strpXback.Enabled = true;
                this.strpXnext.Enabled = false;
            }
            else
            {
                this.strpXback.Enabled = true;
                this.strpXnext.Enabled = true;
            }
            
            // Flag order decides the renderer whenever more than one flag is raised.
            if(this.plotTypeAnnova)
            {
                SetMatrixAnnova();
            }
            else if (this.plotTypeDiagnostics)
            {
                SetMatrixDiagnostics();
            }
            else if (this.plotTypeClassification)
            {
                SetClassification();
            }
            else if (this.plotTypeMLRVariance)
            {
                SetMatrixMLRVariance();
            }
            else if (this.plotTypeYPredWithYDev)
            {
                SetMatrixYPredWithYDev();
            }
            else if (this.plotTypePLSBCoeffs)
            {
                SetPLSBCoeffs();
            }
            else if (this.plotTypePredVsMeasured)
            {
                SetMatrixPredVsMeasured();
            }
            else if (plotTypeDiagonalTable)
            {
                SetDiagonalTable();
            }
            // Rechecks whether the optimum-PC button applies to the new position.
            SetOptimalPCStatus();
        }

        private void cmbNavigate_DropDown(object sender, System.EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbNavigate_DropDownClosed(object sender, System.EventArgs e)
        {
            // Focus goes back to the grid after the list closes, so keyboard navigation keeps
            // working in the cells.
            base.Focus();
            cmbFocused = true;
        }
        /// <summary>
        /// Tracks whether the pointer or keyboard focus is on cmbNavigate, maintained by the
        /// handlers around it.
        /// </summary>
        protected bool cmbFocused = false;

        private void cmbNavigate_Leave(object sender, System.EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_Enter(object sender, System.EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbNavigate_MouseLeave(object sender, System.EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_MouseEnter(object sender, System.EventArgs e)
        {
            cmbFocused = true;
        }

        private void XBack_OnClick(object sender, System.EventArgs e)            
        {
            XBack();
        }

        private void XNext_OnClick(object sender, System.EventArgs e)            
        {
            XNext();
        }

        /// <summary>
        /// Moves one item forward when one exists. The index change itself re-renders through the
        /// change handler.
        /// </summary>
        private void XNext()
        {
            if (this.cmbNavigate != null &&
                this.cmbNavigate.Items.Count > this.cmbNavigate.SelectedIndex + 1)
            {
                this.cmbNavigate.SelectedIndex += 1;
                SetOptimalPCStatus();
            }
        }

        /// <summary>
        /// Moves one item back when not already at the first item, re-rendering through the change
        /// handler.
        /// </summary>
        private void XBack()
        {
            if (this.cmbNavigate != null &&
                this.cmbNavigate.SelectedIndex > 0)
            {
                this.cmbNavigate.SelectedIndex -= 1;
                SetOptimalPCStatus();
            }
        }

        /// <summary>
        /// Re-renders the views that use the Y selector. The predicted-with-deviation view waits
        /// until both combos have a selection.
        /// </summary>
        private void cmbNav_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.plotTypeYPredWithYDev)
            {
                if (this.cmbNavigate.SelectedIndex >= 0 && this.cmbNav.SelectedIndex >= 0)
                {
                    SetMatrixYPredWithYDev();
                }
            }
            else
            if (this.plotTypePredVsMeasured)
            {
                SetMatrixPredVsMeasured();
            }
            else if (this.plotTypeDiagonalTable)
            {
                SetDiagonalTable();
            }
        }

        /// <summary>
        /// Gives focus back to the grid after the Y list closes.
        /// </summary>
        private void cmbNav_DropDownClosed(object sender, System.EventArgs e)
        {
            base.Focus();
        }  

        /// <summary>
        /// General layout: the number of column-header levels gives the fixed rows and the number
        /// of row-header levels the fixed columns. Data goes to [i + hc, j + hr]. Missing row
        /// headers fall back to 1-based numbers, and the corner shows the matrix name.
        /// </summary>
        public void SetMatrix(IMatrix mat)
        {
            this.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            int r = Convert.ToInt32(mat.GetSize(0));
            int c = Convert.ToInt32(mat.GetSize(1));
            int hr = mat.GetHeaderCount(0);
            int hc = mat.GetHeaderCount(1);
            this.Rows.Count = (r + hc);
            this.Cols.Count = (c + hr);
            this.Rows.Fixed = hc;
            this.Cols.Fixed = hr;

            string tableName = string.Empty;

            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    object obj = mat.GetElement(i, j);
                    double val = 0.0;
                    if (obj != null)
                    {
                        val = Convert.ToDouble(obj);
                    }
                    else
                        val = double.NaN;

                    if (val.CompareTo(Double.NaN) != 0)
                        this[i + hc, j + hr] = val;
                    else
                        this[i + hc, j + hr] = null;

                    this.Cols[j + hr].Format = this._gridFormat;

                    this.Cols[j+hr].TextAlign = TextAlignEnum.RightCenter;
                }
            }
            
            for (int i = 0; i < hc; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    // In the predicted-with-deviation view, column captions are built from the
                    // selected Y name and lstColHdrs, such as "Y1-Predicted", instead of the
                    // matrix headers.
                    if (this.plotTypeYPredWithYDev)
                    {
                        object theHeader = cmbNav.SelectedItem.ToString();
                        if (theHeader != null)
                        {
                            this[i, j + hr] = theHeader + "-" + this.lstColHdrs[j];
                        }
                        else
                            this[i, j + hr] = this.lstColHdrs[j];
                    }
                    else
                    {
                        object theHeader = mat.GetHeader(1, i, j);
                        if (theHeader != null)
                        {
                            this[i, j + hr] = theHeader;
                        }
                    }
                }
            }
    

            for (int i = 0; i < hr; i++)
            {
                for (int j = 0; j < r; j++)
                {

                    object theobj = mat.GetHeader(0, i, j);
                    if (theobj != null)
                    {
                        this[j+hc, i] = theobj;
                    }
                    else
                    {
                        this[j+hc, i] = Convert.ToString(j+1);
                    }
                }
            }
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;
            this[0, 0] = mat.GetName();

            this.Redraw = true;
        }

        /// <summary>
        /// Joins column views of the predicted and deviation matrices for the selected PC and Y
        /// into one VirtualMatrix and renders it with SetMatrix. Each wrapper gets a caption, the
        /// 1-based Y number as text and the PC combo index.
        /// </summary>
        private void SetMatrixYPredWithYDev()
        {
            if (this.cmbNavigate.SelectedIndex != -1 &&
                this.cmbNav.SelectedIndex != -1) 
            {
                SetDefaultGridStyle();
                VirtualMatrix virtMat = new VirtualMatrix(MatrixAttachType.Column);
                MatrixWrapperHelper m1 = new MatrixWrapperHelper("Predicted", this.yPredMatrix,
                         null, (this.cmbNav.SelectedIndex + 1).ToString(), this.cmbNavigate.SelectedIndex);
                MatrixWrapperHelper m2 = new MatrixWrapperHelper("Deviation", this.yDevMatrix,
                           null, (this.cmbNav.SelectedIndex + 1).ToString(), this.cmbNavigate.SelectedIndex);

                virtMat.AddMatrix(m1);
                virtMat.AddMatrix(m2);
                
                // The reference column is added only when the reference matrix exists and is
                // two-dimensional.
                if (yRefPred != null && yRefPred.GetDimensionCount() == 2) //if ref table is present
                {
                    MatrixWrapperHelper m3 = new MatrixWrapperHelper("Reference", this.yRefPred, null, (this.cmbNav.SelectedIndex + 1).ToString());
                    virtMat.AddMatrix(m3);
                }
                SetMatrix(virtMat);
            }
        }

        /// <summary>
        /// Joins measured, predicted and predicted-error columns for the selected Y, the last two
        /// for the selected PC, then appends the X matrix as it is, and renders the result with
        /// SetMatrix.
        /// </summary>
        private void SetMatrixPredVsMeasured()
        {
            if (this.cmbNavigate.SelectedIndex != -1 &&
                this.cmbNav.SelectedIndex != -1)
            {
                SetDefaultGridStyle();
                VirtualMatrix virtMat = new VirtualMatrix(MatrixAttachType.Column);
                MatrixWrapperHelper m1 = new MatrixWrapperHelper("Measured", yRaw,
                         null, (this.cmbNav.SelectedIndex + 1).ToString());
                MatrixWrapperHelper m2 = new MatrixWrapperHelper("Predicted", yPredCal,
                           null, (this.cmbNav.SelectedIndex + 1).ToString(), this.cmbNavigate.SelectedIndex);
                MatrixWrapperHelper m3 = new MatrixWrapperHelper("Pred STDErr", yPredErr,
                           null, (this.cmbNav.SelectedIndex + 1).ToString(), this.cmbNavigate.SelectedIndex);

                virtMat.AddMatrix(m1);
                virtMat.AddMatrix(m2);
                virtMat.AddMatrix(m3);
                virtMat.AddMatrix(xRaw);
                SetMatrix(virtMat);
            }
        }

        /// <summary>
        /// The button is disabled when there is no suggestion or when the current position already
        /// is the suggested PC. Example: optimalPC 3 with SelectedIndex 2 disables it.
        /// </summary>
        public void SetOptimalPCStatus()
        {            
            if(this.strpOptPC == null)
                return;

            if (this.optimalPC > 0)
            {
                if (this.cmbNavigate != null && this.optimalPC == this.cmbNavigate.SelectedIndex + 1)
                {
                    this.strpOptPC.Enabled = false;
                }
                else
                {
                    this.strpOptPC.Enabled = true;
                }
            }
            else
            {
                this.strpOptPC.Enabled = false;
            }
        }
        /// <summary>
        /// Jumps to the suggested PC, or to the last item when the list is shorter. optimalPC 5
        /// with three items selects index 2. The index change re-renders.
        /// </summary>
        public void MoveToOptimalPC()
        {
            if (this.cmbNavigate != null &&
                this.optimalPC > 0)
            {
                if (this.cmbNavigate.Items.Count > this.optimalPC)
                {
                    this.cmbNavigate.SelectedIndex = this.optimalPC - 1;
                }
                else
                {
                    this.cmbNavigate.SelectedIndex = this.cmbNavigate.Items.Count - 1;
                }
                if (this.strpOptPC != null)
                {
                    this.strpOptPC.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Stores the suggestion and its tooltip text only. The button state changes on the next
        /// SetOptimalPCStatus call.
        /// </summary>
        public void SetOptimalPC(int optPC)
        {
            this.optimalPC = optPC;
            if (this.optimalPC <= 0)
            {
                this.optimalPCToolTip = "No PC is suggested";
            }
            else
                this.optimalPCToolTip = "Suggested PC is " + this.optimalPC.ToString();
        }
        
        /// <summary>
        /// Host configuration for the matrix editor; the constructor reads the number format from
        /// it.
        /// </summary>
        private Dictionary<string, string> dicConfig;

        /// <summary>
        /// Returns silently unless predicted and deviation are both three-dimensional. Selecting
        /// the first PC renders nothing yet, because cmbNav still has no selection; the later
        /// cmbNav selection produces the first render.
        /// </summary>
        public void SetYPredWithYDevTable(IMatrix yPred, IMatrix yDev, IMatrix yRefPred)
        {
            if(yPred == null || yPred.GetDimensionCount() != 3 || yDev == null || yDev.GetDimensionCount() != 3)
                return;

            this.yPredMatrix = yPred;
            this.yDevMatrix = yDev;
            this.yRefPred = yRefPred;
            this.plotTypeYPredWithYDev = true;

            CreateNavigationToolbar();
            CreateSecondNavigationToolbar();
            this.navigationToolbar.Visible = true;
            this.navToolbar.Visible = true;
            this.lstColHdrs = new List<string>();
            this.lstColHdrs.Add("Predicted");
            this.lstColHdrs.Add("Deviation");
            this.lstColHdrs.Add("Reference");
            FillComboWithHeaders(this.yPredMatrix, this.cmbNavigate, 2, "PC");
            FillComboWithHeaders(this.yPredMatrix, this.cmbNav, 1, "Y");
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            if (this.cmbNav.Items.Count > 0)
            {
                this.cmbNav.SelectedIndex = 0;
            }            
        }

        /// <summary>
        /// Returns silently when any matrix is null. The first PC selection renders nothing until
        /// cmbNav is set just after it.
        /// </summary>
        public void SetPredVsMeasuredTable(IMatrix yPredCalMat, IMatrix yPredErrMat, IMatrix yRawMat,
                                            IMatrix xRawMat)
        {
            if (yPredCalMat == null || yPredErrMat == null || yRawMat == null || xRawMat == null)
                return;

            this.yPredCal = yPredCalMat;
            this.yPredErr = yPredErrMat;
            this.yRaw = yRawMat;
            this.xRaw = xRawMat;
            this.plotTypePredVsMeasured = true;

            CreateNavigationToolbar();
            CreateSecondNavigationToolbar();
            this.navigationToolbar.Visible = true;
            this.navToolbar.Visible = true;

            this.lstColHdrs = new List<string>();

            FillComboWithHeaders(yPredCal, this.cmbNavigate, 2, "PC");
            FillComboWithHeaders(yRaw, this.cmbNav, 1, "Y");

            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            if (this.cmbNav.Items.Count > 0)
            {
                this.cmbNav.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds one entry per header, using prefix plus the 1-based position for null, empty or "*"
        /// headers. Headers {"A", "", null} with prefix "Y" give "A", "Y2", "Y3". Without headers,
        /// the dimension size gives "Y1".."Yn".
        /// </summary>
        private void FillComboWithHeaders(IMatrix mat, ToolStripComboBox cmb, int dim, string prefix)
        {
            object[] headers = mat.GetHeaders(dim, 0);
            long count = mat.GetSize(dim);

            if (headers == null || headers.GetLength(0) == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    cmb.Items.Add(prefix + (i+1).ToString());
                }

                return;
            }

            for (int i = 0; i < headers.GetLength(0); i++)
            {
                if (headers[i] != null)
                {
                    if (headers[i].ToString() != string.Empty && headers[i].ToString().Trim() != "*")
                    {
                        cmb.Items.Add(headers[i].ToString());
                    }
                    else
                    {
                        cmb.Items.Add(prefix + (i+1).ToString());
                    }
                }
                else
                {
                    cmb.Items.Add(prefix + (i+1).ToString());
                }
            }
        }

        public int SetData(object[][] data)
        {
            return 0;
        }

        /// <summary>
        /// Marks each class membership with "*" for the selected significance level, which is the
        /// matrix's third-dimension index. Column headers go in row 0 and row labels in column 0.
        /// </summary>
        private void SetClassification()
        {
            SetDefaultGridStyle();
            int r = Convert.ToInt32(this.classMatrix.GetSize(0));
            int c = Convert.ToInt32(this.classMatrix.GetSize(1));
            int sm = Convert.ToInt32(this.classMatrix.GetSize(2));

            this.Rows.Count = r + 1;
            this.Cols.Count = c + 1;

            string str = string.Empty;

            for (int i = 0; i < r; i++)
            {
                for (int j = 0; j < c; j++)
                {
                    object val = classMatrix.GetElement(i, j, cmbNavigate.SelectedIndex);
                    // The text "1" marks membership. Infinite values stay empty but take the grey
                    // style; anything else is left blank.
                    if (val.ToString() == "1")
                    {
                        str = "*";
                    }
					else if (double.IsInfinity(Convert.ToDouble(val)))
	                {
                        this.SetCellStyle(i + 1, j + 1, this.cInfinity);
						str = null;
	                }
                    else
                    {
                        str = null;
                    }
                    this[i + 1, j + 1] = str;


                    if (i == 0)
                    {
                        object header = classMatrix.GetHeader(1, 0, j);
                        if (header != null)
                        {
                            this[0, j + 1] = header;
                        }
                    }
                }
                object hd = classMatrix.GetHeader(0, 0, i);
                if (hd != null)
                {
                    this[i + 1, 0] = hd;
                }
                else
                {
                    this[i + 1, 0] = i+1;
                }
            }
            this.Rows[1].TextAlign = TextAlignEnum.LeftCenter;
            this.Rows[0].Style = this.cHStyle;
            this.Rows[0].Style.TextAlign = TextAlignEnum.CenterCenter;

            this[0, 0] = "Sample - " + this.classMatrix.GetName() + " " +
                                    this.cmbNavigate.SelectedItem;
            this.Redraw = true;            
        }

        /// <summary>
        /// Fills cmbNav with response names and cmbNavigate with "variable (effect)" captions.
        /// varNames needs at least as many entries as lstCateffs. The explicit call at the end
        /// renders the table once both selections are set.
        /// </summary>
        public void SetDiagonalTable(List<IMatrix> matrixList,  object[] resNames, List<string> lstCateffs,
            int mulType, List<string> variableNames)
        {
            this.mType = mulType;
            this.matList = matrixList;
            SetDefaultGridStyle();

            this.plotTypeDiagonalTable = true;
            CreateNavigationToolbar();
            CreateSecondNavigationToolbar();
            this.varNames = variableNames;
            this.effNames = lstCateffs;

            for (int i = 0; i < resNames.Length; i++)
            {
                this.cmbNav.Items.Add(resNames[i].ToString());
            }
            for (int i = 0; i < lstCateffs.Count; i++)
            {
                string eff = varNames[i] + " (" + lstCateffs[i].ToString() + ")";
                this.cmbNavigate.Items.Add(eff);
            }
			if (this.cmbNav.Items.Count > 0)
			{
				this.cmbNav.SelectedIndex = 0;
			}
			if (this.cmbNavigate.Items.Count > 0)
			{
				this.cmbNavigate.SelectedIndex = 0;
		}
            SetDiagonalTable();
        }

        /// <summary>
        /// Needs a selection in both combos. It picks the distance or group table for the chosen
        /// effect and response and shows it through SetDOEMatrix.
        /// </summary>
        private void SetDiagonalTable()
        {
            if (this.cmbNavigate.SelectedIndex == -1 ||
                this.cmbNav.SelectedIndex == -1)
            {
                return;
            }

            string eff = varNames[this.cmbNavigate.SelectedIndex] + " (" + this.effNames[this.cmbNavigate.SelectedIndex].ToString()  + ")";
            string res = this.cmbNav.SelectedItem.ToString();
            IMatrix matrix = null;

            if (mType == 0)
            {
                matrix = GetMulMatrix("diagonal");
                if (matrix != null)
                {
                    // SetName renames the found matrix object itself, so the new title stays on
                    // that matrix.
                    matrix.SetName("Distance table for " + eff + " on " + res);
                }
            }
            else if (mType == 1)
            {
                matrix = GetMulMatrix("group");
                if (matrix != null)
                {
                    matrix.SetName("Group table for " + eff + " on " + res);
                }
            }

            if (matrix != null)
            {
                this.SetDOEMatrix(matrix);
            }
        }

        /// <summary>
        /// Finds the first matrix whose internal name has, after its first '_', exactly effect +
        /// response + group: effect "A", response "Y1" and "diagonal" match "x_AY1diagonal". It
        /// returns null when nothing matches. A name with no '_' makes temp[1] throw.
        /// </summary>
        private IMatrix GetMulMatrix(string group)
        {
            string var = this.effNames[this.cmbNavigate.SelectedIndex];
            string res = this.cmbNav.SelectedItem.ToString();
            string toFind = var + res + group;
            IMatrix matrixref = null;


            for (int i = 0; i < matList.Count; i++)
            {
                string intName = matList[i].GetInternalName();
                string[] temp = intName.Split('_');
                if (temp[1] == toFind)
                {
                    matrixref = matList[i];
                    break;
                }
            }
                return matrixref;
        }

        /// <summary>
        /// Stores the class matrix and fills cmbNavigate with significance levels. Selecting index
        /// 0 and then index 3 renders twice, ending on "5%". The matrix therefore needs at least
        /// four slices in its third dimension.
        /// </summary>
        public void SetClassificationTable(IMatrix matrix)
        {
            SetDefaultGridStyle();
            this.classMatrix = matrix;

            this.plotTypeClassification = true;

            this.Name = this.classMatrix.GetName();

            this.AutoResize = false;
            this.Redraw = false;
            int h1 = this.classMatrix.GetHeaderCount(0);
            int h2 = this.classMatrix.GetHeaderCount(1);

            this.Rows.Fixed = 1;
            this.Cols.Fixed = 1;

            CreateNavigationToolbar();

            FillSignificance();

            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            this.cmbNavigate.SelectedIndex  = 3;
        }

        /// <summary>
        /// Six fixed levels. A level's position in the list is the slice index SetClassification
        /// reads.
        /// </summary>
        private void FillSignificance()
        {
            this.cmbNavigate.Items.Clear();
            this.cmbNavigate.Items.Add("0.1%");
            this.cmbNavigate.Items.Add("0.5%");
            this.cmbNavigate.Items.Add("1%");
            this.cmbNavigate.Items.Add("5%");
            this.cmbNavigate.Items.Add("10%");
            this.cmbNavigate.Items.Add("25%");
        }

         /// <summary>
         /// Saves the host Edit menu's current items, then replaces them with this grid's items. It
         /// expects the host menu to return at least one "mnuEdit" match.
         /// </summary>
         private void AddMenu()
        {            
            _mnuEditOld.Clear();
            ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuEdit");
            ToolStripMenuItem mnuEditOld = items[0] as ToolStripMenuItem;

            foreach(ToolStripItem strpItem in mnuEditOld.DropDownItems)
            {
                 _mnuEditOld.Add(strpItem);
            }
            mnuEditOld.DropDownItems.Clear();

            foreach(ToolStripItem strpItem in this._EditMenuItems)
            {
                 mnuEditOld.DropDownItems.Add(strpItem);
            }
        }

        /// <summary>
        /// Clears the Edit menu and restores the items AddMenu last saved.
        /// </summary>
        private void RemoveMenu()
        {
            ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuEdit");
            ToolStripMenuItem mnuEditOld = items[0] as ToolStripMenuItem;

            mnuEditOld.DropDownItems.Clear();            
            foreach(ToolStripItem strpItem in _mnuEditOld)
            {
                mnuEditOld.DropDownItems.Add(strpItem);
            }
        }

        /// <summary>
        /// Subscribing and unsubscribing lock on the grid instance.
        /// </summary>
        public event PointsSelectedHandler PointsSelected
        {
            add { lock (this) _pointsSelectedEvent += value; }
            remove { lock (this) _pointsSelectedEvent -= value; }
        }

        /// <summary>
        /// The format argument is ignored; the grid's own CreateImage result is returned.
        /// </summary>
        public Image GetImage(ImageFormat frmt)
        {
            return base.CreateImage();
        }

        #region IMatrixViewer Members

        bool IMatrixViewer.SetMatrix(IMatrix mat)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool SetMatrix(IMatrix mat, Dictionary<string, string> metadata)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool ShowViewerDialog(SelectionType viewerSelType)
        {
            return false;
        }

        public bool SetMatrixRange(MatrixRange range)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IMatrix GetMatrix()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public MatrixRange GetMatrixRange()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public string GetName()
        {
            return "gridviewer";
        }

        /// <summary>
        /// Returns the internal array itself, so later clicks change what a caller holds.
        /// </summary>
        public List<int>[] GetSelection()
        {
            return selectedPoints;
        }

        public void SetSelection(List<int>[] list)
        {
        }

        /// <summary>
        /// Always reports disabled selection, whatever the click handling does.
        /// </summary>
        public SelectionType GetSelectionType()
        {
            return SelectionType.DisabledSelection;
        } 

        public void SetMetadata(string key, string value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Undo()
        {
        }

        public void Redo()
        {
        }

        public void SetReadonly(bool isReadOnly)
        {
        }

        public string GetXML()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void UpdateMatrix()
        {
        }

        public void SetSelectionType(SelectionType selType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Dictionary<string, string> GetAllMetadata()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetMetadata(string key)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        /// <summary>
        /// Explicit interface member that passes focus requests to the control's own Focus.
        /// </summary>
        bool IMatrixViewer.Focus()
        {
            return base.Focus();
        }

        public object[][] GetData()
        {
            return null;
        }
        #endregion
    }
}
