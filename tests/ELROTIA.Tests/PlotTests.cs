/*
 * Drives the matrix viewer's plots end to end through the running main application. Each test
 * builds a small matrix, adds it as a result, opens a plot through its plugin and scope dialog,
 * and reads the chart's data back to compare with values computed from the matrix formula. Dialogs
 * are answered by handlers registered with App.OnDialog before the action that opens them, and
 * private chart fields and methods are reached by reflection. Other tests cover moving a drawn
 * rectangle, the options dialog, marking samples linked to the grid editor, and copying and saving
 * a plot. Every test closes the application in a finally block, whether it passes or fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using Xunit;

namespace ELROTIA.Tests
{
    /// <summary>The matrix plots (ELROTIA.Plugins.MatrixViewer.Plots), run from the Plot menu on a matrix added as an input plugin adds it.</summary>
    public class PlotTests
    {
        // 4 samples x 3 variables: element (i, j) = 10 * i + j + 1, so sample 3 is 21 22 23 and variable 2 is 2 12 22 32
        static Oblevex.MainApplication StartWithMatrix()
        {
            // Builds the shared 4 x 3 double matrix, wraps it in a result with one root node and
            // adds it to the application; DoEvents then runs pending window messages before the
            // caller plots.
            Oblevex.MainApplication app = App.Start();
            Matrix m = new Matrix("Data", DataType.Double, 4, 3);
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++)
                    m.SetElement((double)(10 * i + j + 1), i, j);
            Result r = new Result("Data");
            r.AddRootNode(new Node(m));
            app.AddResult(r);
            Application.DoEvents();
            return app;
        }

        /// <summary>Clicks the plot's Plot menu item and answers its scope dialog: samples, or variables.</summary>
        static Control Plot(Oblevex.MainApplication app, string type, bool variables = false)
        {
            // The handler is registered before RunPlugin, the call that brings up the scope
            // dialog. It sets the scope only when the radio button's parent is visible, then
            // confirms with OK.
            App.OnDialog("frmPlotScope", f =>
            {
                // Plots that choose samples or variables themselves hide the choice.
                RadioButton choice = App.Find<RadioButton>(f, variables ? "rdoVariables" : "rdoSamples");
                if (choice.Parent.Visible)
                    choice.Checked = true;
                App.Find<Button>(f, "btnOK").PerformClick();
            });
            App.RunPlugin(app, "ELROTIA.Plugins.MatrixViewer." + type);
            // The plot is found by its type's short name anywhere in the main window's control
            // tree; FirstOrDefault with the assert turns a missing plot into a plain test failure.
            Control plot = All<Control>(app).FirstOrDefault(c => c.GetType().Name == type);
            Assert.NotNull(plot);
            return plot;
        }

        /// <summary>
        /// Walks the control tree depth first, yielding each control of type T before searching its
        /// children, so matches nested inside other matches are returned too; the root itself is
        /// never yielded.
        /// </summary>
        static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T x in All<T>(c)) yield return x;
            }
        }

        static double[] Values(C1.Win.C1Chart.ChartDataArray a)
        {
            return Enumerable.Range(0, a.Length).Select(k => Convert.ToDouble(a[k])).ToArray();
        }

        static C1.Win.C1Chart.ChartDataSeriesCollection Series(Control plot)
        {
            // Reads the plot's flexChart field by reflection, public or not, and returns the
            // series of the first chart group, the only group these tests read.
            object chart = plot.GetType().GetField("flexChart", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(plot);
            return ((C1.Win.C1Chart.C1Chart)chart).ChartGroups[0].ChartData.SeriesList;
        }

        static void ContextMenuClick(ChartBase plot, string name)
        {
            // Finds the menu item by name, searching sub-menus too, clicks the first match and
            // pumps messages so the command's effects are in place for the asserts that follow.
            plot.GetContextMenu().Items.Find(name, true).First().PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Each case plots the made matrix and checks a series against element (i, j) = 10 * i + j
        /// + 1; the variables flag picks the variables scope in the dialog.
        /// </summary>
        [Theory]
        [InlineData("FlexLinePlot", false)]
        [InlineData("FlexLinePlot", true)]
        [InlineData("FlexBarPlot", true)]
        [InlineData("FlexHistogramPlot", true)]
        [InlineData("FlexCNDPlot", false)]
        [InlineData("FlexScatterPlot", false)]
        [InlineData("Flex3dScatterPlot", false)]
        [InlineData("FlexSurfacePlot", false)]
        [InlineData("TrellisPlot", false)]
        public void PlotShowsTheMadeData(string type, bool variables)
        {
            Oblevex.MainApplication app = StartWithMatrix();
            try
            {
                Control plot = Plot(app, type, variables);
                switch (type)
                {
                    case "FlexLinePlot":
                        // one line per sample, or per variable
                        Assert.Equal(variables ? 3 : 4, Series(plot).Count);
                        // With the variables scope, series index 1 is variable 2 (j = 1: 2, 12,
                        // 22, 32); with the samples scope, index 2 is sample 3 (i = 2: 21, 22,
                        // 23).
                        Assert.Equal(variables ? new double[] { 2, 12, 22, 32 } : new double[] { 21, 22, 23 }, Values(Series(plot)[variables ? 1 : 2].Y));
                        break;
                    case "FlexBarPlot":
                        // the first variable: one bar per sample
                        Assert.Equal(new double[] { 1, 11, 21, 31 }, Values(Series(plot)[0].Y));
                        break;
                    case "FlexHistogramPlot":
                        // the first variable: its values in 3 bins from 1 to 31
                        Assert.Equal(new double[] { 1, 11, 21, 31 }, Values(Series(plot)[0].Y));
                        // Three bins give four X edges; the bin width is (31 - 1) / 3 = 10, so the
                        // second edge is 1 + 10 = 11, compared to three decimals.
                        Assert.Equal(4, Series(plot)[0].X.Length);
                        Assert.Equal(11, Convert.ToDouble(Series(plot)[0].X[1]), 3);
                        break;
                    case "FlexCNDPlot":
                        // sorted values against (i - 0.5) / n in percent
                        Assert.Equal(new double[] { 1, 11, 21, 31 }, Values(Series(plot)[0].X));
                        // With n = 4 the first value gets (1 - 0.5) / 4 = 12.5 %, and the next
                        // ones 37.5, 62.5 and 87.5.
                        Assert.Equal(new double[] { 12.5, 37.5, 62.5, 87.5 }, Values(Series(plot)[0].Y));
                        break;
                    case "FlexScatterPlot":
                        // The scatter plot pairs variable 1 on X with variable 2 on Y, one point
                        // per sample.
                        Assert.Equal(new double[] { 1, 11, 21, 31 }, Values(Series(plot)[0].X));
                        Assert.Equal(new double[] { 2, 12, 22, 32 }, Values(Series(plot)[0].Y));
                        break;
                    case "Flex3dScatterPlot":
                        // Points sit in a two-dimensional SetPoint array: Z of [0, 2] must be 23
                        // (element (2, 2) = 20 + 2 + 1) and X of [0, 3] must be 31 (element (3,
                        // 0)).
                        var points = ((Flex3dScatterPlot)plot).flexChart.ChartGroups[0].ChartData.SetPoint;
                        Assert.Equal(23, points[0, 2].Z);
                        Assert.Equal(31, points[0, 3].X);
                        break;
                    case "FlexSurfacePlot":
                        var grid = ((FlexSurfacePlot)plot).GetDataGrid();
                        // The surface grid is expected to hold one column per sample (4) and one
                        // row per variable (3).
                        Assert.Equal(4, grid.ColumnCount);
                        Assert.Equal(3, grid.RowCount);
                        break;
                    case "TrellisPlot":
                        // the cell of variables 1 (Y) and 2 (X), with its regression line
                        FlexScatterPlot cell = All<FlexScatterPlot>(plot).First();
                        Assert.Equal(new double[] { 2, 12, 22, 32 }, Values(cell.flexChart.ChartGroups[0].ChartData.SeriesList[0].X));
                        Assert.Equal(new double[] { 1, 11, 21, 31 }, Values(cell.flexChart.ChartGroups[0].ChartData.SeriesList[0].Y));
                        // For every sample, variable 1 is variable 2 minus 1, so the regression
                        // fit is exact and R squared is 1 to six decimals.
                        Assert.Equal(1, cell.GetRsqValueFromRegressionLine(), 6);
                        break;
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void HistogramOfAMixedMatrixPlotsTheChosenColumn()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // a text column before two numeric ones: the column combo lists only C2 and C3
                Matrix m = new Matrix("Mixed", DataType.None, 4, 3);
                // DataType.None leaves the column types open; column 0 is then made String and
                // filled with s0 to s3, and the other columns get doubles.
                m.SetColumnDataType(0, DataType.String);
                for (int i = 0; i < 4; i++)
                {
                    m.SetElement("s" + i, i, 0);
                    for (int j = 1; j < 3; j++)
                        m.SetElement((double)(10 * i + j + 1), i, j);
                }
                Result r = new Result("Mixed");
                r.AddRootNode(new Node(m));
                app.AddResult(r);
                Application.DoEvents();
                Control plot = Plot(app, "FlexHistogramPlot", true);
                // With the variables scope the histogram takes the first numeric column, C2,
                // holding 10 * i + 2: 2, 12, 22, 32.
                Assert.Equal(new double[] { 2, 12, 22, 32 }, Values(Series(plot)[0].Y));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void RectangleMovedOnAPlotStaysMoved()
        {
            Oblevex.MainApplication app = StartWithMatrix();
            try
            {
                FlexScatterPlot plot = (FlexScatterPlot)Plot(app, "FlexScatterPlot");
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // The shape list and the shape helper are private, read by reflection from
                // ChartBase and FlexScatterPlot respectively.
                Shapes shapes = (Shapes)typeof(ChartBase).GetField("shp", flags).GetValue(plot);
                IShapeHelper helper = (IShapeHelper)typeof(FlexScatterPlot).GetField("flexShapeHelper", flags).GetValue(plot);
                // what the Draw Rectangle tool adds for a drag from (100, 100) to (160, 140)
                ShapeBase rect = helper.AddShape(shapes, 3, new System.Drawing.Point(100, 100), new System.Drawing.Point(160, 140));
                using (var image = new System.Drawing.Bitmap(plot.flexChart.Width, plot.flexChart.Height))
                using (var g = System.Drawing.Graphics.FromImage(image))
                {
                    // The shapes are drawn once onto a bitmap of the chart's size before any
                    // selection or move, and again after each move, as a repaint would.
                    shapes.Draw(g);
                    int x = rect.X, y = rect.Y, x1 = rect.X1;
                    // (130, 120) is the centre of the rectangle dragged from (100, 100) to (160,
                    // 140), so selecting there must hit it.
                    Assert.True(shapes.Select(130, 120));
                    // pressed and released without a drag: it stays
                    shapes.StartMove();
                    shapes.EndMove();
                    shapes.Draw(g);
                    Assert.Equal(new[] { x, y, x1 }, new[] { rect.X, rect.Y, rect.X1 });
                    // dragged 30 pixels right: both corners move, and a repaint keeps them there
                    shapes.StartMove();
                    rect.Move(30, 0);
                    shapes.EndMove();
                    shapes.Draw(g);
                    // Each X edge may land one pixel either side of the 30-pixel shift, and Y must
                    // stay within one pixel of where it was.
                    Assert.InRange(rect.X, x + 29, x + 31);
                    Assert.InRange(rect.X1, x1 + 29, x1 + 31);
                    Assert.InRange(rect.Y, y - 1, y + 1);
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PlotOptionsAreApplied()
        {
            Oblevex.MainApplication app = StartWithMatrix();
            try
            {
                FlexScatterPlot plot = (FlexScatterPlot)Plot(app, "FlexScatterPlot");
                // The three settings are made in a handler registered before the Properties menu
                // item opens the options dialog.
                App.OnDialog("FlexPlotOptions", f =>
                {
                    App.Find<CheckBox>(f, "chkXScaleReversed").Checked = true;
                    App.Find<CheckBox>(f, "chkLabVisible").Checked = true;
                    App.Find<RadioButton>(f, "rbtnLabName").Checked = true;
                    App.Find<Button>(f, "btnOk").PerformClick();
                });
                ContextMenuClick(plot, "mnuProperty");
                Assert.True(plot.flexChart.ChartArea.AxisX.Reversed);
                // A reversed X scale must show on the chart's X axis; labels shown by name are
                // expected to set showPointValueOption to 2.
                Assert.Equal(2, plot.showPointValueOption);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void SamplesMarkedOnPlotAreMarkedInGrid()
        {
            Oblevex.MainApplication app = StartWithMatrix();
            try
            {
                // the grid editor the main window opened on the matrix, and a scatter plot of its variables 1 and 2
                ucGridEditor grid = All<ucGridEditor>(app).First();
                FlexScatterPlot plot = (FlexScatterPlot)Plot(app, "FlexScatterPlot");
                // joined by the main window's plot linker, as the result viewers (DOEPLS, MLR, PCA...) join their viewers
                IPlotLinker linker = app.GetPlotLinker();
                // Both the plot and the grid must be in the linker before the marking, so that the
                // marking reaches the grid.
                linker.AddControl(plot);
                linker.AddControl(grid);
                // what the Mark With Rectangle tool calls on mouse up: a rectangle round samples 2 and 3 ((11, 12) and (21, 22))
                int x2 = 0, y2 = 0, x3 = 0, y3 = 0;
                // DataIndexToCoord turns series 0, points 1 and 2 (samples 2 and 3) into chart
                // pixel coordinates, and the assert requires that each conversion succeeds.
                Assert.True(plot.flexChart.ChartGroups[0].DataIndexToCoord(0, 1, ref x2, ref y2));
                Assert.True(plot.flexChart.ChartGroups[0].DataIndexToCoord(0, 2, ref x3, ref y3));
                // Pixel Y grows downward, so the rectangle's corners lie 3 pixels beyond (11, 12)
                // toward the lower left and beyond (21, 22) toward the upper right, enclosing just
                // those two points, not (1, 2) or (31, 32).
                typeof(FlexScatterPlot).GetMethod("CheckPointsinRectangle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(plot, new object[] { new System.Drawing.Point(x2 - 3, y2 + 3), new System.Drawing.Point(x3 + 3, y3 - 3) });
                // The grid is expected to select the zero-based rows 1 and 2 across all three
                // columns.
                Assert.Equal(new[] { 1, 2 }, grid.GetSelection()[0]);
                Assert.Equal(new[] { 0, 1, 2 }, grid.GetSelection()[1]);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void CopyPlotAndSaveItAsImage()
        {
            Oblevex.MainApplication app = StartWithMatrix();
            string file = Path.Combine(Path.GetTempPath(), "elrotia-tests", "plot.png");
            // Any earlier file is deleted first, so the image read at the end can only come from
            // this save.
            File.Delete(file);
            try
            {
                FlexLinePlot plot = (FlexLinePlot)Plot(app, "FlexLinePlot");
                Clipboard.Clear();
                ContextMenuClick(plot, "mnuCopy");
                Assert.True(Clipboard.ContainsImage());

                App.OnDialog("DialogForm", f =>
                {
                    // The file type combo is the one listing an entry that starts with PNG; index
                    // 1 is chosen there, the path goes into the other combo, and Save is clicked.
                    ComboBox type = All<ComboBox>(f).First(c => c.Items.Cast<object>().Any(o => o.ToString().StartsWith("PNG")));
                    type.SelectedIndex = 1;
                    All<ComboBox>(f).First(c => c != type).Text = file;
                    All<Button>(f).First(b => b.Text == "Save").PerformClick();
                });
                ContextMenuClick(plot, "mnuSaveAs");
                // The saved image must be as wide as the chart control.
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(file))
                    Assert.Equal(plot.flexChart.Width, img.Width);
            }
            finally
            {
                app.Close();
            }
        }
    }
}
