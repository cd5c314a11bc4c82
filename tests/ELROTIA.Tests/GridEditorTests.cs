using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using Xunit;
using static ELROTIA.Tests.App;

namespace ELROTIA.Tests
{
    /// <summary>
    /// The grid editor ("grideditor", ELROTIA.Plugins.MatrixViewer.Grid) as the main window shows it: a matrix added as a
    /// result opens in a tab of the workspace, and the editor's own menus and dialogs act on it.
    /// </summary>
    public class GridEditorTests
    {
        /// <summary>Adds a 4 x 3 numeric matrix (value 10 * row + column) and returns the editor the main window opened.</summary>
        static ucGridEditor Show(Oblevex.MainApplication app, out IMatrix mat)
        {
            mat = new Matrix("Data", DataType.Double, 4, 3);
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++)
                    mat.SetElement((float)(10 * i + j), i, j);
            Result result = new Result("Data");
            result.AddRootNode(new Node(mat));
            app.AddResult(result);
            Application.DoEvents();
            ucGridEditor editor = Descendants(app).OfType<ucGridEditor>().FirstOrDefault();
            Assert.NotNull(editor);
            // The grid has the focus, but under Mono the workspace's nested focus calls while the tab
            // is added end on a Leave of the grid; its Enter (which puts the editor's items in the
            // Edit menu) is raised here as a click into the grid raises it.
            typeof(ucGridEditor).GetMethod("gridEditor_Enter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(editor, new object[] { Grid(editor), EventArgs.Empty });
            Application.DoEvents();
            return editor;
        }

        /// <summary>The labels of a category column's levels (the empty "missing" level left out).</summary>
        static IEnumerable<string> Levels(IMatrix mat, int column)
        {
            List<Category> levels = null;
            int[] rows = null;
            mat.GetCategory(column, ref levels, ref rows);
            return levels.Select(c => c.Label).Where(l => l.Length > 0);
        }

        static GridEditor Grid(ucGridEditor editor)
        {
            return Descendants(editor).OfType<GridEditor>().First();
        }

        /// <summary>Whether the grid's image has a dark (text) pixel inside the cell's borders.</summary>
        static bool Inked(GridEditor grid, int row, int col)
        {
            using (var image = new System.Drawing.Bitmap(grid.CreateImage()))
                for (int x = grid.Cols[col].Left + 2; x < grid.Cols[col].Right - 2; x++)
                    for (int y = grid.Rows[row].Top + 2; y < grid.Rows[row].Bottom - 2; y++)
                        if (image.GetPixel(x, y).GetBrightness() < 0.4f) return true;
            return false;
        }

        /// <summary>Clicks an item the editor put in the main window's Edit menu (the grid has the focus).</summary>
        static void Click(Oblevex.MainApplication app, string name)
        {
            ToolStripItem item = App.Menu(app, name);
            Assert.True(item != null && item.Enabled, name + " missing or disabled");
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Selects rows (0) or columns (1) through Edit > Select > Rows/Columns and its selection dialog.</summary>
        static void SelectRowsOrColumns(Oblevex.MainApplication app, string menu, string range)
        {
            App.OnDialog("frmRowColSelection", f =>
            {
                App.Find<RangeParserControl>(f, "rngParser").Text = range;
                App.Find<Button>(f, "btnOK").PerformClick();
            });
            Click(app, menu);
        }

        static void SelectRange(Oblevex.MainApplication app, string rows, string cols)
        {
            App.OnDialog("frmRangeSelection", f =>
            {
                App.Find<RangeParserControl>(f, "rngRows").Text = rows;
                App.Find<RangeParserControl>(f, "rngCols").Text = cols;
                App.Find<Button>(f, "btnOK").PerformClick();
            });
            Click(app, "emnuSelectRange");
        }

        [Fact]
        public void EditReachesMatrixAndUndoRedo()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);
                GridEditor grid = Grid(editor);
                // Data cell (1, 2) of the matrix: below the header rows, right of the header columns.
                int r = grid.Rows.Fixed + 1, c = grid.Cols.Fixed + 2;
                Assert.Equal(12f, Convert.ToSingle(grid[r, c]));
                grid.Select(r, c);
                grid.StartEditing(r, c);
                DoubleTextBox box = Descendants(grid).OfType<DoubleTextBox>().First(t => t.Visible);
                box.Text = "99.5";
                grid.Focus();
                Application.DoEvents();
                editor.UpdateMatrix();
                Assert.Equal(99.5f, Convert.ToSingle(mat.GetElement(1, 2)));

                Click(app, "emnuUndo");
                editor.UpdateMatrix();
                Assert.Equal(12f, Convert.ToSingle(mat.GetElement(1, 2)));
                Click(app, "emnuRedo");
                editor.UpdateMatrix();
                Assert.Equal(99.5f, Convert.ToSingle(mat.GetElement(1, 2)));

                Click(app, "mnuNew");   // File > New while the editor's items are in the Edit menu
                Assert.Equal(0, app.GetProject().GetMatrixCount());
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void DeleteKeyKeepsTheRunsOfADesignTable()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);
                mat.SetMetadata("isdesign", "true");    // as a designed experiment's table has
                GridEditor grid = Grid(editor);
                int r = grid.Rows.Fixed + 1, c = grid.Cols.Fixed + 2;
                grid.Select(r, c);
                grid.StartEditing(r, c);
                grid.Focus();
                Application.DoEvents();
                Assert.Equal(r, grid.RowIndex);
                // Delete on a run of the design clears nothing
                typeof(GridEditor).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
                editor.UpdateMatrix();
                Assert.Equal(12f, Convert.ToSingle(mat.GetElement(1, 2)));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void InsertDeleteRowsColumnsAndCopyPasteBlock()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);
                GridEditor grid = Grid(editor);

                // Insert one row before row 2, then delete it again.
                SelectRowsOrColumns(app, "emnuSelectRow", "2");
                App.OnDialog("frmInsertOption", f => App.Find<Button>(f, "btnOK").PerformClick());
                Click(app, "emnuInsertRowsCols");
                editor.UpdateMatrix();
                Assert.Equal(5, mat.GetSize(0));
                Assert.True(float.IsNaN(Convert.ToSingle(mat.GetElement(1, 0))));
                Assert.Equal(10f, Convert.ToSingle(mat.GetElement(2, 0)));
                SelectRowsOrColumns(app, "emnuSelectRow", "2");
                Click(app, "emnuDelete");
                editor.UpdateMatrix();
                Assert.Equal(4, mat.GetSize(0));
                Assert.Equal(10f, Convert.ToSingle(mat.GetElement(1, 0)));

                // Insert two columns before column 1, then delete them.
                SelectRowsOrColumns(app, "emnuSelectColumn", "1");
                App.OnDialog("frmInsertOption", f => { App.Find<NumericUpDown>(f, "nudCount").Value = 2; App.Find<Button>(f, "btnOK").PerformClick(); });
                Click(app, "emnuInsertRowsCols");
                editor.UpdateMatrix();
                Assert.Equal(5, mat.GetSize(1));
                Assert.Equal(1f, Convert.ToSingle(mat.GetElement(0, 3)));
                SelectRowsOrColumns(app, "emnuSelectColumn", "1-2");
                Click(app, "emnuDelete");
                editor.UpdateMatrix();
                Assert.Equal(3, mat.GetSize(1));
                Assert.Equal(1f, Convert.ToSingle(mat.GetElement(0, 1)));

                // Copy the block rows 1-2 x columns 1-2 and paste it at row 3, column 2.
                SelectRange(app, "1-2", "1-2");
                Click(app, "emnuCopy");
                SelectRange(app, "3", "2");
                Click(app, "emnuPaste");
                editor.UpdateMatrix();
                Assert.Equal(new float[] { 0, 1, 10, 11 }, new[] { mat.GetElement(2, 1), mat.GetElement(2, 2), mat.GetElement(3, 1), mat.GetElement(3, 2) }.Select(Convert.ToSingle));
                Assert.Equal(20f, Convert.ToSingle(mat.GetElement(2, 0)));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void StandardSampleSelectionAndFindValues()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);

                // Select Rows... picks 2 samples by the standard selection (native StandardSelect).
                App.OnDialog("frmRowColSelection", f =>
                {
                    App.Find<RadioButton>(f, "rbtnStandardSelection").Checked = true;
                    App.Find<RadioButton>(f, "rbtnNumSamples").Checked = true;
                    App.Find<NumericControl>(f, "nupdnNumSamples").Value = 2;
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                Click(app, "emnuSelectRow");
                List<int>[] selection = editor.GetSelection();
                Assert.Equal(new[] { 0, 3 }, selection[0].OrderBy(i => i));
                Assert.Equal(3, selection[1].Count);

                // Find and Replace: the value 21 as a number, then all values from 10 to 12.
                Click(app, "emnuFindReplace");
                App.Find<ComboBox>(editor, "cmbDataTypeSearch").SelectedIndex = 1;
                Descendants(editor).OfType<ucSimpleFinder>().First().FindText = "21";
                App.Find<Button>(editor, "btnFindAll").PerformClick();
                C1.Win.C1FlexGrid.C1FlexGrid found = App.Find<C1.Win.C1FlexGrid.C1FlexGrid>(editor, "gridSearch");
                Assert.Equal(2, found.Rows.Count);
                Assert.Equal(new object[] { 3, 2 }, new[] { found[1, 0], found[1, 1] });

                App.Find<CheckBox>(editor, "chkRange").Checked = true;
                App.Find<ComboBox>(editor, "cmbMinimum").Text = "10";
                App.Find<ComboBox>(editor, "cmbMaximum").Text = "12";
                App.Find<Button>(editor, "btnFindAll").PerformClick();
                Assert.Equal(4, found.Rows.Count);
                Assert.Equal(new object[] { 2, 2, 2 }, Enumerable.Range(1, 3).Select(r => found[r, 0]));
                Assert.Equal(new object[] { 1, 1, 1 }, Enumerable.Range(1, 3).Select(r => found[r, 3]));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void CategoryVariableCreateAndConvert()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);
                GridEditor grid = Grid(editor);

                // A row set of rows 1-2 (Select Rows..., Create Range), then Append > Category
                // Variable... with levels from row sets: rows 1-2 "Rowset", the others empty.
                SelectRowsOrColumns(app, "emnuSelectRow", "1-2");
                Click(app, "emnuCreateRange");
                // The new row set's node took the focus; back into the grid.
                grid.Focus();
                Application.DoEvents();
                SelectRowsOrColumns(app, "emnuSelectColumn", "1");
                App.OnDialog("frmCategoryVariable", f =>
                {
                    App.Find<TextBox>(f, "txtCategoryName").Text = "Group";
                    App.Find<RadioButton>(f, "rbtnRowsetBasedLavel").Checked = true;
                    ucRowsetCategoryGenerator rowsets = Descendants(f).OfType<ucRowsetCategoryGenerator>().First();
                    Descendants(rowsets).OfType<C1.Win.C1FlexGrid.C1FlexGrid>().First().Select(1, 0);
                    App.Find<Button>(rowsets, "btnAdd").PerformClick();
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                Click(app, "emnuAddCategory");
                // ... and one with manual levels "a" and "b".
                SelectRowsOrColumns(app, "emnuSelectColumn", "1");
                App.OnDialog("frmCategoryVariable", f =>
                {
                    App.Find<TextBox>(f, "txtCategoryName").Text = "Manual";
                    App.Find<RadioButton>(f, "rbtnManualLevel").Checked = true;
                    foreach (string level in new[] { "a", "b" })
                    {
                        App.Find<TextBox>(f, "txtLevelName").Text = level;
                        App.Find<Button>(f, "btnAdd").PerformClick();
                    }
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                Click(app, "emnuAddCategory");
                editor.UpdateMatrix();
                Assert.Equal(5, mat.GetSize(1));
                Assert.Equal(DataType.Category, mat.GetColumnDataType(3));
                Assert.Equal(new[] { "Rowset", "Rowset", "", "" }, Enumerable.Range(0, 4).Select(i => Convert.ToString(mat.GetElement(i, 3))));
                Assert.Equal(DataType.Category, mat.GetColumnDataType(4));
                Assert.Equal(new[] { "a", "b" }, Levels(mat, 4));

                // Column 1 (values 0, 10, 20, 30) to category: Change Data Type > Category..., one level per value.
                SelectRowsOrColumns(app, "emnuSelectColumn", "1");
                App.OnDialog("frmCategoryConvertor", f =>
                {
                    App.Find<RadioButton>(f, "rbtnIndividual").Checked = true;
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                Click(app, "emnuCategory");
                editor.UpdateMatrix();
                Assert.Equal(DataType.Category, mat.GetColumnDataType(0));
                Assert.Equal(new[] { "0", "10", "20", "30" }, Levels(mat, 0));
                Assert.Equal(new[] { "0", "10", "20", "30" }, Enumerable.Range(0, 4).Select(i => Convert.ToString(mat.GetElement(i, 0))));

                // Column 4 ("Group") back to Numeric: each cell keeps its level's value, none is cleared.
                SelectRowsOrColumns(app, "emnuSelectColumn", "4");
                Click(app, "emnuDouble");
                editor.UpdateMatrix();
                Assert.NotEqual(DataType.Category, mat.GetColumnDataType(3));
                float rowset = Convert.ToSingle(mat.GetElement(0, 3));
                Assert.False(float.IsNaN(rowset));
                Assert.Equal(rowset, Convert.ToSingle(mat.GetElement(1, 3)));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void RowRangeFromSelectionIsAddedAndShown()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);

                // Define Range... with rows 2-3 and columns 2-3 shown in its grid: the window settles
                // (its grid is painted a few times in a second, not over and over); then Cancel.
                int paints = 0;
                App.OnDialog("frmRangeEditor", f =>
                {
                    Descendants(f).OfType<GridEditor>().First().Paint += (s, e) => paints++;
                    foreach (string name in new[] { "rngRowRange", "rngColumnRange" })
                    {
                        RangeParserControl range = App.Find<RangeParserControl>(f, name);
                        range.Text = "2-3";
                        typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Invoke(range, new object[] { EventArgs.Empty });
                    }
                    Timer wait = new Timer { Interval = 1000 };
                    wait.Tick += delegate { wait.Dispose(); App.Find<Button>(f, "btnCancel").PerformClick(); };
                    wait.Start();
                });
                Click(app, "emnuDefineRange");
                Assert.InRange(paints, 1, 20);

                // Rows 2-3 selected, Create Range: the row set goes to the matrix and, through the
                // main window's AddMatrixRange, to the navigator (its node selected for renaming).
                SelectRowsOrColumns(app, "emnuSelectRow", "2-3");
                Click(app, "emnuCreateRange");
                MatrixRowRange range = mat.GetRowRanges().Single();
                Assert.Equal("2-3", range.Range);
                var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
                TreeNode node = nav.GetSelectedNode();
                Assert.Same(range, (node.Tag as TabNodeAssociation).Item);
                // Define Range again: the set picked, Reset, a new name and rows, OK: a second set is added.
                typeof(ucGridEditor).GetMethod("gridEditor_Enter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(editor, new object[] { Grid(editor), EventArgs.Empty });   // back in the grid, as a click into it
                SelectRowsOrColumns(app, "emnuSelectRow", "4");
                App.OnDialog("frmRangeEditor", f =>
                {
                    App.Find<ComboBox>(f, "cmbRow").SelectedIndex = 0;
                    App.Find<Button>(f, "btnReset").PerformClick();
                    App.Find<ComboBox>(f, "cmbRow").Text = "Late";
                    App.Find<RangeParserControl>(f, "rngRowRange").Text = "4-4";
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                Click(app, "emnuDefineRange");
                Assert.Equal(new[] { "2-3", "4-4" }, mat.GetRowRanges().Select(s => s.Range));
                // Viewing it: the node selected (as the arrow keys select it) opens it in a grid editor.
                nav.tvwNavigator.SelectedNode = null;
                nav.tvwNavigator.SelectedNode = node;
                Application.DoEvents();
                ucGridEditor shown = Descendants(app).OfType<ucGridEditor>().Single(e => e != editor);
                IMatrix rows = shown.GetMatrix();
                Assert.Equal(new long[] { 2, 3 }, new[] { rows.GetSize(0), rows.GetSize(1) });
                Assert.Equal(new float[] { 10, 11, 12, 20 }, new[] { rows.GetElement(0, 0), rows.GetElement(0, 1), rows.GetElement(0, 2), rows.GetElement(1, 0) }.Select(Convert.ToSingle));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void GridOptionsPageSavesAndAppliesNumberFormat()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix mat;
                ucGridEditor editor = Show(app, out mat);
                // Tools > Options..., the grid editor's page ("Editor"): number format 0.00, OK.
                App.OnDialog("frmOptions", f =>
                {
                    ListBox pages = Descendants(f).OfType<ListBox>().First();
                    Assert.Contains("Editor", pages.Items.Cast<object>().Select(o => o.ToString()));
                    pages.SelectedIndex = pages.Items.Cast<object>().Select(o => o.ToString()).ToList().LastIndexOf("Editor");
                    Application.DoEvents();
                    App.Find<ComboBox>(f, "cmbDouble").Text = "0.00";
                    ((Button)f.AcceptButton).PerformClick();
                });
                App.Menu(app, "mnuOptions").PerformClick();
                Application.DoEvents();
                Assert.Equal("0.00", app.GetConfiguration(ucGridEditor.pluginName)["DoubleFormat"]);
                Assert.Equal("0.00", Grid(editor).DoubleFormat);
                // The last value (32.00) and its column number are drawn visibly.
                GridEditor grid = Grid(editor);
                Assert.True(Inked(grid, grid.Rows.Count - 1, grid.Cols.Count - 1));
                Assert.True(Inked(grid, grid.Rows.Fixed - 1, grid.Cols.Count - 1));
            }
            finally
            {
                app.Close();
            }
        }
    }
}
