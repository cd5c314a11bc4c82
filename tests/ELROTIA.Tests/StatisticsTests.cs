/*
 * Runs the descriptive-statistics and univariate-test plugins through their dialogs on fixed data
 * and compares results and plots with values computed independently. Run and RunTest register a
 * handler that fills the dialog, arms a reply to the "View Plots?" message box and clicks OK, then
 * start the plugin. Near compares with a tolerance scaled to the expected magnitude. Each test
 * starts its own app and closes it in finally, and matrices are added through the App helpers
 * imported with using static.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using Xunit;
using static ELROTIA.Tests.App;

namespace ELROTIA.Tests
{
    /// <summary>
    /// Descriptive statistics and statistical tests run from the main window on made columns.
    /// Expected values: numpy/scipy on the same numbers rounded to float (mean, std(ddof=1), median,
    /// percentile 25/75, skew/kurtosis with bias=False, pairwise-complete corrcoef, ttest_ind, F = s1²/s2²).
    /// </summary>
    public class StatisticsTests
    {
        /// <summary>
        /// Ten rows by four columns; the NaN in column 1 is the missing value, so that column's
        /// statistics use nine values (mean 183 / 9 = 20.33333) and correlations use only rows
        /// where both columns have a value.
        /// </summary>
        static readonly double[,] Columns =
        {
            { 8.1, 20.3, 1.2, -3.0 }, { 9.4, 18.7, 0.8, -1.4 }, { 10.2, double.NaN, 1.5, 0.2 }, { 11.7, 22.1, 2.9, 2.5 },
            { 9.9, 19.4, 1.1, -0.8 }, { 12.3, 23.0, 3.4, 3.1 }, { 10.8, 21.2, 2.2, 1.0 }, { 7.6, 17.9, 0.4, -4.2 },
            { 10.5, 20.6, 1.9, 0.6 }, { 9.5, 19.8, 1.0, -1.1 },
        };
        /// <summary>
        /// Group1 has 12 values and Group2 10, lengths the two-sample tests accept and the paired
        /// test refuses; their means are 606 / 12 = 50.5 and 464.5 / 10 = 46.45.
        /// </summary>
        static readonly double[] Group1 = { 52.1, 47.3, 55.0, 49.8, 51.2, 44.6, 53.7, 50.4, 48.9, 56.2, 46.5, 50.3 };
        static readonly double[] Group2 = { 41.2, 55.8, 38.4, 49.9, 44.1, 58.3, 36.7, 47.5, 42.0, 50.6 };

        /// <summary>
        /// Wraps the values as an n × 1 array and adds it as a matrix called name.
        /// </summary>
        static IMatrix AddColumn(Oblevex.MainApplication app, string name, double[] values)
        {
            double[,] data = new double[values.Length, 1];
            for (int i = 0; i < values.Length; i++) data[i, 0] = values[i];
            return AddMatrix(app, name, data);
        }

        /// <summary>
        /// Tolerance is absolute for |expected| ≤ 1 and relative above: with tol 1e-5, expected
        /// 20.33333 allows 2.03e-4 and expected 0.0431682 allows 1e-5.
        /// </summary>
        static void Near(double expected, double actual, double tol, string what)
        {
            Assert.True(Math.Abs(actual - expected) <= tol * Math.Max(1, Math.Abs(expected)),
                what + ": expected " + expected + ", got " + actual);
        }

        /// <summary>Runs the plugin: fill answers its dialog, OK is clicked, "View Plots?" is answered (No by default).</summary>
        static void Run(Oblevex.MainApplication app, string plugin, string dialog, Action<Form> fill, string viewPlots = "No")
        {
            App.OnDialog(dialog, f =>
            {
                fill(f);
                // Registered before OK is clicked so it is in place when the plugin asks;
                // ampersands are stripped so a mnemonic label such as "&Yes" matches "Yes".
                App.OnDialog("MessageBoxForm", mb => mb.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == viewPlots).PerformClick());
                Button ok = App.Find<Button>(f, "btnOK");
                // Checking Enabled first turns refused input into a failure that names the dialog.
                Assert.True(ok.Enabled, dialog + " refuses the input");
                ok.PerformClick();
            });
            App.RunPlugin(app, plugin);
        }

        /// <summary>
        /// test is the index chosen in cmbTest; x and y go to the two data selectors.
        /// </summary>
        static void RunTest(Oblevex.MainApplication app, int test, IMatrix x, IMatrix y, string viewPlots = "No")
        {
            Run(app, "ELROTIA.Plugins.Analysis.UnivariateTests", "frmUnivariateTests", f =>
            {
                App.Find<ComboBox>(f, "cmbTest").SelectedIndex = test;
                App.Find<UnscDataSelector>(f, "unscDataSelectorX").SetMatrix(x);
                App.Find<UnscDataSelector>(f, "unscDataSelectorY").SetMatrix(y);
            }, viewPlots);
        }

        [Fact]
        public void DescriptiveStatisticsWithAMissingValue()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Data", Columns);
                // Yes is passed so the statistics viewer opens and its plot can be checked below.
                Run(app, "ELROTIA.Plugins.Analysis.UnivariateStatistics", "frmDescriptiveStatistics",
                    f => App.Find<UnscDataSelector>(f, "unscDataSelector").SetMatrix(x), "Yes");
                IResult r = LastResult(app, "statistics");
                Assert.NotNull(r);
                Assert.Equal("statisticsviewer", r.GetMetadata("viewer"));
                // Per column: mean, SD, median, Q1, Q3, skewness, excess kurtosis (rows 1, 5, 10, 11, 12, 8, 9).
                double[,] expected =
                {
                    { 10, 1.456785, 10.05, 9.425, 10.725, -0.1482499, -0.3068695 },
                    { 20.33333, 1.612452, 20.3, 19.4, 21.2, 0.2076475, -0.4547186 },
                    { 1.64, 0.9559173, 1.35, 1.025, 2.125, 0.7375345, -0.3214642 },
                    { -0.31, 2.279108, -0.3, -1.325, 0.9, -0.1790367, -0.420421 },
                };
                // Row of the Statistics matrix holding each measure, in the order of expected's
                // columns.
                int[] rows = { 1, 5, 10, 11, 12, 8, 9 };
                string[] names = { "mean", "SD", "median", "Q1", "Q3", "skewness", "kurtosis" };
                for (int j = 0; j < 4; j++)
                {
                    // Row 0 is 1 for column 1, the only column with a NaN, and 0 for the others.
                    Assert.Equal(j == 1 ? 1.0 : 0.0, Get(r, "Statistics", 0, j));
                    for (int k = 0; k < rows.Length; k++)
                        Near(expected[j, k], Get(r, "Statistics", rows[k], j), 1e-5, names[k] + " of column " + j);
                }
                // Correlations over the rows where both columns have a value.
                double[] corr = { 0.8642798, 0.9119857, 0.9962676, 0.9740999, 0.8894549, 0.9248385 };
                // c walks corr in pair order (0,1), (0,2), (0,3), (1,2), (1,3), (2,3); both (a,b)
                // and (b,a) are checked, so the matrix must be symmetric.
                int c = 0;
                for (int a = 0; a < 4; a++)
                {
                    Near(1, Get(r, "correlation", a, a), 1e-6, "self correlation");
                    for (int b = a + 1; b < 4; b++, c++)
                    {
                        Near(corr[c], Get(r, "correlation", a, b), 1e-5, "correlation " + a + "," + b);
                        Near(corr[c], Get(r, "correlation", b, a), 1e-5, "correlation " + b + "," + a);
                    }
                }
                // Printed to the test output for inspection only; nothing is asserted here.
                Console.WriteLine("Statistics: means " + string.Join(" ", Enumerable.Range(0, 4).Select(j => Get(r, "Statistics", 1, j))) +
                    ", kurtosis " + string.Join(" ", Enumerable.Range(0, 4).Select(j => Get(r, "Statistics", 9, j))) +
                    ", r(0,3) " + Get(r, "correlation", 0, 3));

                // "View Plots?" Yes opens "statisticsviewer" at its Compressed view: the quantile plot's series
                // are the rows Max, Min, Median, Q1, Q3, one point per column.
                var plot = (ELROTIA.Plugins.MatrixViewer.FlexLinePlot)Descendants(app).FirstOrDefault(c => c.GetType().Name == "CustomLinePlot");
                Assert.True(plot != null && plot.Visible, "the quantile plot is not shown");
                var series = plot.flexChart.ChartGroups[0].ChartData.SeriesList;
                // Max and Min per column (column 0: 12.3 and 7.6); series 2 to 4 are compared with
                // expected's median, Q1 and Q3 at the same index k.
                double[][] boxes = { new[] { 12.3, 23, 3.4, 3.1 }, new[] { 7.6, 17.9, 0.4, -4.2 } };
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 5; k++)
                        Near(k < 2 ? boxes[k][j] : expected[j, k], Convert.ToDouble(series[k].Y[j]), 1e-5, "quantile plot " + k + " of column " + j);
                // Sample grouping (rows 1-5 and 6-10) draws per column a box from Q1 to Q3 for all samples and each group.
                App.OnDialog("frmSampleGrouping", f =>
                {
                    UnscDataSelector sel = f.Controls.OfType<UnscDataSelector>().First();
                    sel.SetMatrix(x);
                    // Each range is added with btnAdd as one group, giving rows 1-5 and rows 6-10.
                    foreach (string rows in new[] { "1-5", "6-10" })
                    {
                        sel.SelectedRowRange = new MatrixRowRange { Matrix = x, Range = rows, Name = "Rows " + rows };
                        App.Find<Button>(f, "btnAdd").PerformClick();
                    }
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                // Choosing Sample Grouping from the plot's context menu raises the dialog answered
                // above.
                plot.GetContextMenu().Items.Find("mnuSampleGroup", true).First().PerformClick();
                // The boxes are read from ChartBase's private field shp by reflection, keeping
                // only shapes whose type is named Rect.
                var rects = ((ELROTIA.Plugins.MatrixViewer.Shapes)typeof(ELROTIA.Plugins.MatrixViewer.ChartBase)
                    .GetField("shp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(plot)).shapes.Cast<ELROTIA.Plugins.MatrixViewer.ShapeBase>().Where(b => b.GetType().Name == "Rect").ToList();
                // Per column: Q1 and Q3 for all samples, rows 1-5 and rows 6-10. Column 1's rows
                // 1-5 are 18.7, 19.4, 20.3, 22.1 once the NaN is dropped; linear interpolation
                // gives Q1 = 18.7 + 0.75·0.7 = 19.225 and Q3 = 20.3 + 0.25·1.8 = 20.75.
                double[,] q1q3 =
                {
                    { 9.425, 10.725, 9.4, 10.2, 9.5, 10.8 }, { 19.4, 21.2, 19.225, 20.75, 19.8, 21.2 },
                    { 1.025, 2.125, 1.1, 1.5, 1, 2.2 }, { -1.325, 0.9, -1.4, 0.2, -1.1, 1 },
                };
                // Four columns times three boxes (all samples and the two groups).
                Assert.Equal(12, rects.Count);
                for (int j = 0; j < 4; j++)
                    for (int g = 0; g < 3; g++)
                    {
                        // Boxes run column by column with groups inside each column; _Y1 is the
                        // box's lower end (Q1) and _Y its upper end (Q3).
                        Near(q1q3[j, 2 * g], rects[3 * j + g]._Y1, 1e-5, "Q1 of group " + g + ", column " + j);
                        Near(q1q3[j, 2 * g + 1], rects[3 * j + g]._Y, 1e-5, "Q3 of group " + g + ", column " + j);
                    }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void TTestFTestAndBartlettMatchAnIndependentComputation()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix g1 = AddColumn(app, "G1", Group1), g2 = AddColumn(app, "G2", Group2);
                // test index in the dialog, expected statistic, table value (alpha 5 %), p value
                var cases = new[]
                {
                    new { test = 1, name = "t", stat = 1.725481, table = 2.085963, p = 0.09985986 },
                    new { test = 2, name = "t", stat = 1.624215, table = double.NaN, p = 0.1295548 },
                    new { test = 6, name = "F", stat = 4.420438, table = 3.587899, p = 0.0238075 },
                    // Bartlett: chi-square with 1 degree of freedom, p = erfc(sqrt(T / 2))
                    new { test = 5, name = "bartlett", stat = 5.007085, table = 3.841459, p = 0.02524377 },
                };
                foreach (var t in cases)
                {
                    // Counting results before and after checks that each run adds exactly one
                    // result.
                    int before = app.GetProject().GetResultCount();
                    RunTest(app, t.test, g1, g2);
                    Assert.Equal(before + 1, app.GetProject().GetResultCount());
                    IResult r = LastResult(app, "teststat");
                    // The metadata names the test ("t", "F" or "bartlett") and the viewer the
                    // result opens with.
                    Assert.Equal(t.name, r.GetMetadata("test"));
                    Assert.Equal("statviewer", r.GetMetadata("viewer"));
                    Near(t.stat, Get(r, "Stats", 0, 0), 1e-5, "statistic of test " + t.test);
                    // Case 2 gives NaN as its table value, which skips this check; the p value
                    // below uses a looser 1e-4.
                    if (!double.IsNaN(t.table)) Near(t.table, Get(r, "Stats", 1, 0), 1e-5, "table value of test " + t.test);
                    Near(t.p, Get(r, "Stats", 2, 0), 1e-4, "p value of test " + t.test);
                    Console.WriteLine(r.GetName() + " (" + r.GetMetadata("testname") + "): statistic " + Get(r, "Stats", 0, 0) +
                        ", table " + Get(r, "Stats", 1, 0) + ", p " + Get(r, "Stats", 2, 0));
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PairedTestRefusesGroupsOfUnequalLength()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix g1 = AddColumn(app, "G1", Group1), g2 = AddColumn(app, "G2", Group2);
                // G3 is Group1's first 10 values, the same length as G2.
                IMatrix g3 = AddColumn(app, "G3", Group1.Take(10).ToArray());
                // Each flag starts at the opposite of its expected value, so the asserts fail if
                // the dialog handler never runs.
                bool okEnabled = true, okForUnpaired = false, okAfterX = false;
                App.OnDialog("frmUnivariateTests", f =>
                {
                    // Index 3 is the paired test.
                    App.Find<ComboBox>(f, "cmbTest").SelectedIndex = 3;
                    App.Find<UnscDataSelector>(f, "unscDataSelectorX").SetMatrix(g1);
                    App.Find<UnscDataSelector>(f, "unscDataSelectorY").SetMatrix(g2);
                    okEnabled = App.Find<Button>(f, "btnOK").Enabled;
                    // The same groups are accepted by the two-sample t test.
                    App.Find<ComboBox>(f, "cmbTest").SelectedIndex = 1;
                    okForUnpaired = App.Find<Button>(f, "btnOK").Enabled;
                    // Back to the paired test, then X changed to 10 samples: accepted.
                    App.Find<ComboBox>(f, "cmbTest").SelectedIndex = 3;
                    App.Find<UnscDataSelector>(f, "unscDataSelectorX").SetMatrix(g3);
                    okAfterX = App.Find<Button>(f, "btnOK").Enabled;
                    // Cancel leaves the project without a teststat result, as asserted at the end.
                    App.Find<Button>(f, "btnCancel").PerformClick();
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.UnivariateTests");
                // Twelve and ten samples cannot be paired, so OK must stay disabled.
                Assert.False(okEnabled, "paired test with 12 and 10 samples");
                Assert.True(okForUnpaired, "two-sample t test with 12 and 10 samples");
                Assert.True(okAfterX, "paired test after X is changed to 10 samples");
                Assert.Null(LastResult(app, "teststat"));
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>
        /// "View Plots?" answered Yes opens the result's "statviewer" with the test's plot. Expected (numpy/scipy):
        /// KS: the sorted z scores of G1 from -1.715048 to 1.656911 and the normal cdf there; t: per group the mean and
        /// mean ± t(n-1, 2.5 %)·s/√n; F: per group s with bounds sqrt((n-1)s²/χ²(n-1)) at 2.5 % and 97.5 %.
        /// </summary>
        [Theory]
        [InlineData(0, "StatLinePlot", -1.715048, 1.656911, 0.0431682, 0.9512312)]
        [InlineData(1, "StatTtestPlot", 48.314241, 52.685759, 50.5, 41.275943, 51.624057, 46.45)]
        [InlineData(6, "StatFtestPlot", 2.436977, 5.840934, 3.440138, 4.974998, 13.204335, 7.232834)]
        public void ViewerShowsTheTestPlot(int test, string plotType, params double[] expected)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix g1 = AddColumn(app, "G1", Group1), g2 = AddColumn(app, "G2", Group2);
                RunTest(app, test, g1, g2, "Yes");
                // The plot is found by the runtime type name given in plotType.
                var plot = (ELROTIA.Plugins.MatrixViewer.FlexLinePlot)Descendants(app).FirstOrDefault(c => c.GetType().Name == plotType);
                Assert.True(plot != null && plot.Visible, plotType + " is not shown");
                var series = plot.flexChart.ChartGroups[0].ChartData.SeriesList;
                double[] found;
                if (test == 0)
                {
                    // the normal cdf curve over the z range, and the empirical steps up to 1 at the sorted z scores
                    var steps = series[1];
                    // Compared values: first and last z score on the step series, then the normal
                    // cdf at both ends of the curve.
                    found = new[] { Convert.ToDouble(steps.X[0]), Convert.ToDouble(steps.X[steps.X.Length - 1]),
                        Convert.ToDouble(series[0].Y[0]), Convert.ToDouble(series[0].Y[series[0].Y.Length - 1]) };
                    // The step series has two points per sample, 24 for 12 samples, and ends at 1.
                    Assert.Equal(2 * Group1.Length, steps.Y.Length);
                    Near(1, Convert.ToDouble(steps.Y[steps.Y.Length - 1]), 1e-6, "last step");
                }
                else
                {
                    // per group (at x = 0 and 1): the interval's lower and upper end, and the short mark at the mean or s
                    var lines = ((ELROTIA.Plugins.MatrixViewer.Shapes)typeof(ELROTIA.Plugins.MatrixViewer.ChartBase)
                        .GetField("shp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .GetValue(plot)).shapes.Cast<ELROTIA.Plugins.MatrixViewer.ShapeBase>().ToList();
                    // For each group at x = 0 and 1, the lowest and highest line ends near x give
                    // the interval, and the single line shorter than 0.06 in x is the mark; for G1
                    // the t interval is 48.314241 to 52.685759 around the mean 50.5.
                    found = new[] { 0, 1 }.SelectMany(x =>
                    {
                        var at = lines.Where(l => Math.Abs(l._X - x) < 0.1).ToList();
                        return new double[] { at.Min(l => l._Y), at.Max(l => l._Y),
                            at.Single(l => l._X1 - l._X > 0 && l._X1 - l._X < 0.06)._Y };
                    }).ToArray();
                }
                // expected follows the order found is built in: three values per group for t and
                // F, four for KS.
                for (int k = 0; k < expected.Length; k++)
                    Near(expected[k], found[k], 1e-5, plotType + " value " + k);
                Console.WriteLine(plotType + ": " + string.Join(" ", found));
            }
            finally
            {
                app.Close();
            }
        }

    }
}
