/*
 * Lets the user pick row ranges of an IMatrix by moving them between two read-only grids, refusing
 * any range that overlaps one already picked. The public constructor creates both grids and puts
 * them either side of the Add/Remove panel, OnLoad fills the available grid from the matrix, and
 * the two button handlers move one row at a time between the grids. Row 0 of each grid is a fixed
 * header, so data rows start at index 1. GetRangeList and HasData read only the selected grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ELROTIA.Interfaces;
namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Codigo relativo a interface
    /// </summary>
    public partial class ucRowsetCategoryGenerator : UserControl
    {
        /// <summary>
        /// Matrix whose row ranges are offered; set only by the public constructor and read in
        /// OnLoad.
        /// </summary>
        private IMatrix mat;
        private C1.Win.C1FlexGrid.C1FlexGrid gridAvilable;
        private C1.Win.C1FlexGrid.C1FlexGrid gridSelected;

        /// <summary>
        /// Runs the designer layout; the public constructor chains to it through this() so
        /// tblEditorHolder exists before the grids are added.
        /// </summary>
        private ucRowsetCategoryGenerator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Retorna a Lista de Range Relativo.
        /// </summary>
        /// <returns></returns>
        internal List<RangeInfo> GetRangeList()
        {
            // Builds one RangeInfo per data row of gridSelected, in displayed order: column 0
            // becomes name and column 1 becomes range. Starting at Rows.Fixed skips the header, so
            // an empty selection gives an empty list.
            List<RangeInfo> list = new List<RangeInfo>();
            for (int i = gridSelected.Rows.Fixed; i < gridSelected.Rows.Count; i++)
            {
                RangeInfo info = new RangeInfo();
                info.name = gridSelected[i, 0].ToString();
                info.range = gridSelected[i, 1].ToString();
                list.Add(info);
            }
            return list;

        }
        /// <summary>
        /// Informa se Possui Dados.
        /// </summary>
        public bool HasData
        {
            get
            {
                // Row 0 is the header, so a count above 1 means at least one range has been
                // selected.
                if (this.gridSelected.Rows.Count > 1)
                { return true; }
                return false;

            }
        }
        public ucRowsetCategoryGenerator(IMatrix mat) : this()
        {
            this.mat = mat;

            // Both grids start with only a header row; columns and contents are set up later in
            // OnLoad.
            gridAvilable = new C1.Win.C1FlexGrid.C1FlexGrid();
            gridAvilable.Dock = DockStyle.Fill;
            gridAvilable.AllowDelete = false;
            gridAvilable.AllowEditing = false;
            gridAvilable.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            gridAvilable.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            gridAvilable.Rows.Count = 1;

            gridSelected = new C1.Win.C1FlexGrid.C1FlexGrid();
            gridSelected.Dock = DockStyle.Fill;
            gridSelected.AllowDelete = false;
            gridSelected.AllowEditing = false;
            gridSelected.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            gridSelected.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            gridSelected.Rows.Count = 1;


            // Columns 0 and 2 of tblEditorHolder are the percent-width columns on either side of
            // the 72-pixel button panel in column 1.
            this.tblEditorHolder.Controls.Add(gridAvilable, 0, 0);
            this.tblEditorHolder.Controls.Add(gridSelected, 2, 0);

        }

        /// <summary>
        /// Metodo relativo ao carregamento do controle.
        /// Valida o tipo de celula em cada grid
        /// Busca os Range Relativos da matriz atual, a adiciona no grid avilable.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The row count is list.Count + 1 to leave room for the header: with 3 ranges the grid
            // has 4 rows and the data sits in rows 1 to 3.
            List<MatrixRowRange> list = mat.GetRowRanges();

            gridAvilable.Redraw = false;
            gridAvilable.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            gridAvilable.Cols.Count = 2;
            gridAvilable.Cols[0].DataType = typeof(string);
            gridAvilable.Cols[1].DataType = typeof(string);
            gridAvilable.Cols.Fixed = 0;
            gridAvilable.Rows.Count = list.Count + 1;
            gridAvilable.Rows.Fixed = 1;
            gridAvilable[0, 0] = "Name";
            gridAvilable[0, 1] = "Range";

            gridSelected.Cols.Count = 2;
            gridSelected.Cols.Fixed = 0;
            gridSelected.Cols[0].DataType = typeof(string);
            gridSelected.Cols[1].DataType = typeof(string);
            gridSelected.Rows.Count = 1;
            gridSelected.Rows.Fixed = 1;
            gridSelected[0, 0] = "Name";
            gridSelected[0, 1] = "Range";


            gridSelected.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // The i + 1 offset skips the header row.
                    gridAvilable[i + 1, 0] = list[i].Name;
                    gridAvilable[i + 1, 1] = list[i].Range;
                }

            }
            gridAvilable.Redraw = true;
            // Remove starts disabled because gridSelected is empty. Add is disabled when the
            // matrix returned no ranges.
            btnRemove.Enabled = false;

            if (gridAvilable.Rows.Count == 1)
            {
                btnAdd.Enabled = false;

            }

            base.OnLoad(e);

        }

        /// <summary>
        /// Adiciona a selecao atual do gridAvilable a gridSelected
        /// Valida se rangeSel nao sobrepoe nao grid selected ranges inseridos. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            btnRemove.Enabled = true;
            int idx = gridAvilable.RowSel;
            string name = gridAvilable[idx, 0].ToString();
            string range = gridAvilable[idx, 1].ToString();
            // The overlap check runs before any row is moved, so a rejected range stays in
            // gridAvilable and gridSelected is not changed.
            if (IsOverlapped(range))
            {
                MessageBox.Show("This set overlaps one or more already selected sets", "Editor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;

            }

            // The range is appended as the last row of gridSelected, then its source row is
            // removed. Add is disabled once only the header is left.
            gridSelected.Rows.Add();
            gridSelected[gridSelected.Rows.Count - 1, 0] = name;
            gridSelected[gridSelected.Rows.Count - 1, 1] = range;
            gridAvilable.Rows.Remove(idx);

            if (gridAvilable.Rows.Count == 1)
            {
                btnAdd.Enabled = false;
            }

        }
        /// <summary>
        /// Valida se rangeSel sobrepoe m algum range ja adicionado
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        private bool IsOverlapped(string range)
        {
            // Compares the candidate with each selected range through
            // RangeParserControl.GetInterSectRange. A non-empty intersection means an overlap and
            // returns true at once; with no selected rows the result is false.
            for (int a = gridSelected.Rows.Fixed; a < gridSelected.Rows.Count; a++)
            {
                string r = gridSelected[a, 1].ToString();
                string interSect = RangeParserControl.GetInterSectRange(r, range);
                if (interSect.CompareTo(string.Empty) != 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Remove A Celula Atual do Grid Selected Row e Adiciona ao Grid Avilable.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // This mirrors btnAdd_Click with no overlap check. The range is appended at the end of
            // gridAvilable, not put back at its first position, so the list order can change.
            btnAdd.Enabled = true;
            int idx = gridSelected.RowSel;
            string name = gridSelected[idx, 0].ToString();
            string range = gridSelected[idx, 1].ToString();
            gridAvilable.Rows.Add();
            gridAvilable[gridAvilable.Rows.Count - 1, 0] = name;
            gridAvilable[gridAvilable.Rows.Count - 1, 1] = range;
            gridSelected.Rows.Remove(idx);

            // Disables Remove once gridSelected holds only its header row.
            if (gridSelected.Rows.Count == 1)
            {
                btnRemove.Enabled = false;
            }
        }

    }
}
