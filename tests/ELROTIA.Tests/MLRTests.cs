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
    /// MLR, regression prediction and L-PLS run from the main window on made data.
    /// </summary>
    public class MLRTests
    {
        // y = 2 + 1.5 x1 - 0.7 x2 + 0.3 x3 + noise; sample i of the series (15 calibration, 5 new).
        static readonly double[] Noise = { 0.31, -0.2, 0.05, 0.44, -0.37, 0.12, -0.08, 0.27, -0.41, 0.19, 0.02, -0.15, 0.33, -0.26, 0.09 };

        static double[,] MakeX(int n, int first)
        {
            double[,] x = new double[n, 3];
            for (int r = 0; r < n; r++)
            {
                int i = r + first;
                x[r, 0] = (i * 7 % 11) / 3.0;
                x[r, 1] = ((i * 5 + 3) % 13) / 4.0;
                x[r, 2] = Math.Sin(i) * 2;
            }
            return x;
        }

        static double[,] MakeY(double[,] x, int first)
        {
            double[,] y = new double[x.GetLength(0), 1];
            for (int r = 0; r < y.GetLength(0); r++)
                y[r, 0] = 2 + 1.5 * x[r, 0] - 0.7 * x[r, 1] + 0.3 * x[r, 2] + Noise[(r + first) % Noise.Length];
            return y;
        }

        /// <summary>Runs an analysis or prediction plugin: fill answers its dialog, then "View Plots?" gets viewPlots.</summary>
        static void Run(Oblevex.MainApplication app, string plugin, string dialog, Action<Form> fill, string viewPlots = "No")
        {
            App.OnDialog(dialog, f =>
            {
                fill(f);
                App.OnDialog("MessageBoxForm", mb => mb.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == viewPlots).PerformClick());
                Button ok = (Button)f.AcceptButton ?? f.Controls.Find("btnOk", true).Concat(f.Controls.Find("btnOK", true)).Cast<Button>().First();
                Assert.True(ok.Enabled, dialog + " refuses the input");
                ok.PerformClick();
            });
            App.RunPlugin(app, plugin);
        }

        static void Near(double expected, double actual, double relTol, string what)
        {
            Assert.True(Math.Abs(actual - expected) <= relTol * Math.Max(1e-12, Math.Abs(expected)),
                what + ": expected " + expected + ", got " + actual);
        }

        static IResult RunMlr(Oblevex.MainApplication app, string viewPlots = "No")
        {
            double[,] x = MakeX(15, 0);
            IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", MakeY(x, 0));
            Run(app, "ELROTIA.Plugins.Analysis.MLR", "MLRDialog", f => { Select(f, "dataSelectorX", mx); Select(f, "dataSelectorY", my); }, viewPlots);
            IResult r = LastResult(app, "mlr");
            Assert.NotNull(r);
            return r;
        }

        /// <summary>Selects the view of the result's Plots node in the navigator, as a click does, and returns the visible plots of type T in the workspace's panes.</summary>
        static T[] ShowView<T>(Oblevex.MainApplication app, IResult r, string view) where T : Control
        {
            var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
            TreeNode plots = nav.tvwNavigator.Nodes[0].Nodes.Cast<TreeNode>().Last(n => n.Text == r.GetName()).Nodes["Plots"];
            Assert.True(plots != null, "no viewer for " + r.GetName());
            nav.tvwNavigator.SelectedNode = plots.Nodes.Cast<TreeNode>().Single(n => n.Text == view);
            Application.DoEvents();
            return Descendants(app).OfType<MultiPaneContainer>().SelectMany(Descendants).OfType<T>().Where(c => c.Visible).ToArray();
        }

        // Expected values from an independent least-squares computation of the same data (normal
        // equations, incomplete-beta p values, 15 explicit leave-one-out refits).
        [Fact]
        public void MlrWithInterceptMatchesLeastSquares()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IResult r = RunMlr(app, "Yes");
                double[] beta = { 1.925328, 1.580118, -0.7215363, 0.2791179 };
                double[] se = { 0.1502689, 0.07847669, 0.0949498, 0.0534894 };
                double[] p = { 5.91567e-08, 4.972487e-10, 1.061307e-05, 0.0002863057 };
                for (int j = 0; j < 4; j++)
                {
                    Near(beta[j], Get(r, "beta", j, 0), 1e-4, "beta" + j);
                    Near(se[j], Get(r, "bstderror", j, 0), 1e-4, "se" + j);
                    Near(p[j], Get(r, "pvalues", j, 0), 1e-3, "p" + j);
                    Near(Math.Pow(beta[j] / se[j], 2), Get(r, "anovatab", j, 3, 0), 1e-3, "partial F" + j);
                }
                // ANOVA: model and error sums of squares, error df, F and p of the model.
                Near(41.61332, Get(r, "anovasum", 0, 0, 0), 1e-4, "SS model");
                Near(0.8713862, Get(r, "anovasum", 1, 0, 0), 1e-4, "SS error");
                Near(11, Get(r, "anovasum", 1, 1, 0), 1e-9, "df error");
                Near(175.1028, Get(r, "anovasum", 0, 3, 0), 1e-4, "F model");
                Near(1.454272e-09, Get(r, "anovasum", 0, 4, 0), 1e-2, "p model");
                Near(0.2410237, Get(r, "rmsecal", 0, 0), 1e-4, "RMSEC");
                Near(0.3318591, Get(r, "rmseval", 0, 0), 1e-4, "cross-validated RMSE");
                Console.WriteLine("MLR beta " + string.Join(" ", Enumerable.Range(0, 4).Select(j => Get(r, "beta", j, 0))) +
                    " RMSECV " + Get(r, "rmseval", 0, 0) + " viewer " + r.GetMetadata("viewer"));
                // The viewer's overview: its predicted vs. reference plot draws reference y against the fitted
                // y (calibration) and against the cross-validated y (validation).
                var pvr = ShowView<ELROTIA.Plugins.MatrixViewer.FlexScatterPlot>(app, r, "MLR Overview").Single(p => p.GetPlotTitle() == "Predicted vs. Reference");
                var series = pvr.flexChart.ChartGroups[0].ChartData.SeriesList;
                Assert.Equal(2, series.Count);
                Assert.All(series.Cast<C1.Win.C1Chart.ChartDataSeries>(), s => Assert.True(s.LineStyle.Pattern == C1.Win.C1Chart.LinePatternEnum.None && s.SymbolStyle.Shape != C1.Win.C1Chart.SymbolShapeEnum.None, "points only"));
                double[,] x = MakeX(15, 0), y = MakeY(x, 0);
                for (int i = 0; i < 15; i++)
                {
                    Near((float)y[i, 0], series[0].X[i], 1e-6, "reference y " + i);
                    Near(beta[0] + beta[1] * (float)x[i, 0] + beta[2] * (float)x[i, 1] + beta[3] * (float)x[i, 2], series[0].Y[i], 1e-4, "fitted y " + i);
                    Near(Get(r, "ypredval", i, 0), series[1].Y[i], 1e-6, "cross-validated y " + i);
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PredictFromMlrAndPlsEqualsXB()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IResult mlr = RunMlr(app);
                IMatrix calX = app.GetProject().GetMatrix("X"), calY = app.GetProject().GetMatrix("Y");
                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", f => { Select(f, "dataSelectorX", calX); Select(f, "dataSelectorY", calY); });
                IResult pls = LastResult(app, "pls");
                Assert.NotNull(pls);
                double[,] xn = MakeX(5, 15), yn = MakeY(xn, 15);
                IMatrix mxn = AddMatrix(app, "Xnew", xn), myn = AddMatrix(app, "Ynew", yn);

                foreach (IResult model in new[] { mlr, pls })
                {
                    Run(app, "ELROTIA.Plugins.Predict.RegPredict", "frmPredict", f =>
                    {
                        ComboBox models = App.Find<ComboBox>(f, "cmbModels");
                        models.SelectedIndex = models.Items.IndexOf(model.GetName());
                        if (model == pls)
                        {
                            App.Find<RadioButton>(f, "rbtnFullPrediction").Checked = true;
                            App.Find<NumericUpDown>(f, "nupdnComponents").Value = 2;
                        }
                        Select(f, "dataSelector", mxn);
                        App.Find<CheckBox>(f, "chkIncludeY").Checked = true;
                        Select(f, "dataSelectorY", myn);
                    }, "Yes");
                    IResult pred = LastResult(app, "prediction");
                    Assert.NotNull(pred);
                    Assert.Equal(model.GetInternalName(), pred.GetMetadata("usedmodel"));
                    // The coefficients of the model size used: MLR has one set, PLS one plane per factor count.
                    int a = model == pls ? int.Parse(pred.GetMetadata("components")) : 1;
                    IMatrix yp = pred.GetMatrix("ypredicted");
                    double sse = 0;
                    for (int i = 0; i < 5; i++)
                    {
                        double expected = model == pls ? Get(model, "beta", 0, 0, a - 1) : Get(model, "beta", 0, 0);
                        for (int j = 0; j < 3; j++)
                            expected += (float)xn[i, j] * (model == pls ? Get(model, "beta", j + 1, 0, a - 1) : Get(model, "beta", j + 1, 0));
                        double got = Convert.ToDouble(yp.GetElement(i, 0, a - 1));
                        Near(expected, got, 1e-4, model.GetName() + " prediction " + i);
                        sse += Math.Pow(got - (float)yn[i, 0], 2);
                    }
                    // Diagnostics against the reference y: RMSEP of the size used.
                    Near(Math.Sqrt(sse / 5), Get(pred, "extraval", a - 1, 0, 0), 1e-4, model.GetName() + " RMSEP");
                    Console.WriteLine(model.GetMetadata("modeltype") + " prediction with " + a + " component(s): y0 " +
                        yp.GetElement(0, 0, a - 1) + ", RMSEP " + Get(pred, "extraval", a - 1, 0, 0) + ", viewer " + pred.GetMetadata("viewer"));
                    // The viewer draws each sample's prediction of the first model size with its deviation box, on a
                    // Y axis from 0.9 times the lowest to 1.1 times the highest box edge; its view node (chosen after the
                    // viewer opened on it) shows the plot in the tab again.
                    var plot = ShowView<ELROTIA.Plugins.MatrixViewer.FlexLinePlot>(app, pred, "Predicted with Deviation").Single(p => p.GetMatrix() == pred.GetMatrix("ypredicted"));
                    double[] lo = Enumerable.Range(0, 5).Select(i => Get(pred, "ypredicted", i, 0, 0) - Get(pred, "ydeviation", i, 0, 0)).ToArray();
                    double[] hi = Enumerable.Range(0, 5).Select(i => Get(pred, "ypredicted", i, 0, 0) + Get(pred, "ydeviation", i, 0, 0)).ToArray();
                    Near(0.9 * lo.Min(), plot.flexChart.ChartArea.AxisY.Min, 1e-6, "lowest box edge");
                    Near(1.1 * hi.Max(), plot.flexChart.ChartArea.AxisY.Max, 1e-6, "highest box edge");
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void LplsExplainedVarianceAndCorrelationLoadings()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // Y (8 x 5) = X (8 x 4) · C · Z (Z: 6 x 5, traits of the Y columns) plus a little noise.
                double[,] x = new double[8, 4], z = new double[6, 5], y = new double[8, 5];
                Random rnd = new Random(7);
                for (int i = 0; i < 8; i++) for (int k = 0; k < 4; k++) x[i, k] = rnd.NextDouble();
                for (int l = 0; l < 6; l++) for (int j = 0; j < 5; j++) z[l, j] = rnd.NextDouble();
                for (int i = 0; i < 8; i++)
                    for (int j = 0; j < 5; j++)
                    {
                        double s = 0.05 * Math.Sin(7 * i + 3 * j);
                        for (int k = 0; k < 4; k++) for (int l = 0; l < 6; l++) s += x[i, k] * z[l, j] * ((k + l) % 3 - 1);
                        y[i, j] = s;
                    }
                IMatrix mx = AddMatrix(app, "LX", x), my = AddMatrix(app, "LY", y), mz = AddMatrix(app, "LZ", z);
                Run(app, "ELROTIA.Plugins.Analysis.LPLS", "LPLSDialog", f =>
                {
                    Select(f, "dataSelectorX", mx);
                    Select(f, "dataSelectorY", my);
                    Select(f, "dataSelectorZ", mz);
                    App.Find<NumericUpDown>(f, "numMaxPC").Value = 4;
                }, "Yes");
                IResult r = LastResult(app, "lpls");
                Assert.NotNull(r);
                IMatrix ex = r.GetMatrix("expxcaltot"), ey = r.GetMatrix("expycaltot"), t = r.GetMatrix("xscores"),
                    p = r.GetMatrix("xloadings"), xc = r.GetMatrix("xcorrelation");
                // Explained X variance with a factors = 1 - |X0 - T P'|² / |X0|², X0 the centred X.
                double[] mean = Enumerable.Range(0, 4).Select(k => Enumerable.Range(0, 8).Average(i => (double)(float)x[i, k])).ToArray();
                double ss0 = 0;
                double[] ssA = new double[5];
                for (int i = 0; i < 8; i++)
                    for (int k = 0; k < 4; k++)
                    {
                        double e = (float)x[i, k] - mean[k];
                        ss0 += e * e;
                        for (int a = 1; a <= 4; a++)
                        {
                            e -= Convert.ToDouble(t.GetElement(i, a - 1)) * Convert.ToDouble(p.GetElement(k, a - 1));
                            ssA[a] += e * e;
                        }
                    }
                for (int a = 1; a <= 4; a++)
                {
                    Near(100 * (1 - ssA[a] / ss0), Convert.ToDouble(ex.GetElement(0, a)), 1e-3, "explained X " + a);
                    Assert.True(Convert.ToDouble(ey.GetElement(0, a)) >= Convert.ToDouble(ey.GetElement(0, a - 1)) - 1e-4, "explained Y grows");
                }
                Assert.True(Convert.ToDouble(ey.GetElement(0, 4)) > 90, "Y is explained by X and Z");
                // X correlation loading = correlation of the X column with the score column.
                for (int k = 0; k < 4; k++)
                    for (int a = 0; a < 4; a++)
                    {
                        double[] xs = Enumerable.Range(0, 8).Select(i => (double)(float)x[i, k]).ToArray();
                        double[] ts = Enumerable.Range(0, 8).Select(i => Convert.ToDouble(t.GetElement(i, a))).ToArray();
                        Near(Corr(xs, ts), Convert.ToDouble(xc.GetElement(k, a)), 1e-3, "correlation loading " + k + "," + a);
                    }
                Console.WriteLine("L-PLS explained X " + string.Join(" ", Enumerable.Range(0, 5).Select(a => ex.GetElement(0, a))) +
                    " Y " + string.Join(" ", Enumerable.Range(0, 5).Select(a => ey.GetElement(0, a))) + " viewer " + r.GetMetadata("viewer"));
                // The viewer's X correlation loadings plot: one point per X variable at its correlations with
                // scores 1 and 2.
                var plot = ShowView<ELROTIA.Plugins.MatrixViewer.FlexScatterPlot>(app, r, "Correlation Loadings").Single(c => c.GetPlotTitle() == "X Correlation Loadings");
                var series = plot.flexChart.ChartGroups[0].ChartData.SeriesList;
                Assert.Equal(4, series[0].X.Length);
                for (int k = 0; k < 4; k++)
                {
                    Near(Convert.ToDouble(xc.GetElement(k, 0)), series[0].X[k], 1e-6, "X correlation loading " + k + ",1");
                    Near(Convert.ToDouble(xc.GetElement(k, 1)), series[0].Y[k], 1e-6, "X correlation loading " + k + ",2");
                }
            }
            finally
            {
                app.Close();
            }
        }

        static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>Clicks the item of the viewer's Plot menu at this path and returns the visible controls of type T in the workspace's panes.</summary>
        static T[] PlotMenu<T>(Oblevex.MainApplication app, params string[] path) where T : Control
        {
            // Entering the viewer's pane, as a click into it does, puts the viewer's items into the Plot menu.
            MultiPaneContainer pane = Descendants(app).OfType<MultiPaneContainer>().Single(c => c.Visible);
            typeof(Control).GetMethod("OnEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pane, new object[] { EventArgs.Empty });
            ToolStripMenuItem item = (ToolStripMenuItem)App.Menu(app, "mnuPlot");
            foreach (string text in path)
                item = item.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
            item.PerformClick();
            Application.DoEvents();
            return Descendants(app).OfType<MultiPaneContainer>().SelectMany(Descendants).OfType<T>().Where(c => c.Visible).ToArray();
        }

        /// <summary>Leaves only validation checked in a residual plot, as a click on its Calibration button does, and returns the table of its numerical view.</summary>
        static IMatrix ValidationOnlyTable(ELROTIA.Plugins.MatrixViewer.FlexScatterPlot plot)
        {
            ((ToolStripButton)Field(plot, "calStrip")).PerformClick();
            plot.SwitchToNumericalMode();
            object grid = Field(plot, "grid");
            return (IMatrix)grid.GetType().GetMethod("GetMatrix", Type.EmptyTypes).Invoke(grid, null);
        }

        /// <summary>The table holds the plotted validation points, all of them.</summary>
        static void TableShowsSeries(IMatrix table, ELROTIA.Plugins.MatrixViewer.FlexScatterPlot plot, int n, string what)
        {
            var s = plot.flexChart.ChartGroups[0].ChartData.SeriesList[0];
            Assert.Equal(n, s.X.Length);
            for (int i = 0; i < n; i++)
            {
                Near(Convert.ToDouble(s.X[i]), Convert.ToDouble(table.GetElement(i, 0)), 1e-6, what + " predicted y " + i);
                Near(Convert.ToDouble(s.Y[i]), Convert.ToDouble(table.GetElement(i, 1)), 1e-6, what + " residual " + i);
            }
        }

        // 15 calibration samples and a test set of 5: the residual plots of MLR and PLS with only validation
        // checked list the 5 test samples in their table; PLS's influence plot with explained variance shows
        // the explained variance of the source left checked.
        [Fact]
        public void ResidualAndInfluencePlotsWithATestSet()
        {
            Oblevex.MainApplication app = App.Start();
            // The dialogs keep the settings they are closed with: the test set validation is not left to later runs.
            var saved = new[] { "MLRDialog", "PLSDialog" }.ToDictionary(d => "ELROTIA.Plugins.Analysis." + d, d => app.GetConfiguration("ELROTIA.Plugins.Analysis." + d));
            try
            {
                double[,] x = MakeX(15, 0), xt = MakeX(5, 15);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", MakeY(x, 0)), mxt = AddMatrix(app, "Xtest", xt), myt = AddMatrix(app, "Ytest", MakeY(xt, 15));
                Action<Form> fill = f =>
                {
                    Select(f, "dataSelectorX", mx);
                    Select(f, "dataSelectorY", my);
                    App.Find<RadioButton>(f, "rbtnTestset").Checked = true;
                    Select(f, "dataSelectorXTest", mxt);
                    Select(f, "dataSelectorYTest", myt);
                };
                Run(app, "ELROTIA.Plugins.Analysis.MLR", "MLRDialog", fill, "Yes");
                IResult mlr = LastResult(app, "mlr");
                Assert.NotNull(mlr);
                var mlrRes = ShowView<ELROTIA.Plugins.MatrixViewer.FlexScatterPlot>(app, mlr, "MLR Overview").Single(p => p.GetType().Name == "CustomScatterPlot" && (bool)Field(p, "plotTypeMLRyResvsyPred"));
                TableShowsSeries(ValidationOnlyTable(mlrRes), mlrRes, 5, "MLR");

                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", fill, "Yes");
                IResult pls = LastResult(app, "pls");
                Assert.NotNull(pls);
                ShowView<Control>(app, pls, "Regression Overview");
                var plsRes = PlotMenu<ELROTIA.Plugins.MatrixViewer.FlexScatterPlot>(app, "Residuals", "General", "Y- residuals vs. Predicted Y").Single(p => p.GetType().Name == "CustomScatterPlot" && (bool)Field(p, "plotTypeyResvsyPred"));
                TableShowsSeries(ValidationOnlyTable(plsRes), plsRes, 5, "PLS");

                var influence = PlotMenu<ELROTIA.Plugins.MatrixViewer.Flex3dScatterPlot>(app, "Residuals", "General", "Influence Plot").Single(p => p.GetType().Name == "Custom3DScatterPlot");
                var inner = (ELROTIA.Plugins.MatrixViewer.FlexScatterPlot)Field(influence, "exPlot");
                ((ToolStripButton)Field(influence, "explStrip")).PerformClick();
                // Y off leaves X, then X off leaves Y: the 2D plot draws leverage against that source's explained variance.
                foreach (string source in new[] { "x", "y" })
                {
                    ((ToolStripButton)Field(influence, source == "x" ? "yStrip" : "xStrip")).PerformClick();
                    // The plot leaves out column 1 (no components) of the result's matrix.
                    IMatrix expected = pls.GetMatrix("exp" + source + "calsamp");
                    int pc = inner.cmbColumnY.SelectedIndex + 1;
                    var s = inner.flexChart.ChartGroups[0].ChartData.SeriesList[0];
                    Assert.Equal(15, s.Y.Length);
                    for (int i = 0; i < 15; i++)
                        Near(Convert.ToDouble(expected.GetElement(i, pc)), Convert.ToDouble(s.Y[i]), 1e-6, "explained " + source + " variance of sample " + i);
                }

                // The 3D X- and Y-loadings with Y off show the X-loadings in the 3D chart itself: a copy takes that chart.
                var loadings = PlotMenu<ELROTIA.Plugins.MatrixViewer.Flex3dScatterPlot>(app, "Loadings", "3D Scatter").Single(p => p.GetType().Name == "Custom3DScatterPlot");
                ((ToolStripButton)Field(loadings, "yStrip")).PerformClick();
                using (var image = new System.Drawing.Bitmap(1000, 800))
                using (var g = System.Drawing.Graphics.FromImage(image))
                    loadings.Copy(g);
            }
            finally
            {
                foreach (var d in saved.Where(d => d.Value != null))
                    app.SaveConfiguration(d.Key, d.Value);
                app.Close();
            }
        }

        static double Corr(double[] a, double[] b)
        {
            double ma = a.Average(), mb = b.Average(), sab = 0, saa = 0, sbb = 0;
            for (int i = 0; i < a.Length; i++) { sab += (a[i] - ma) * (b[i] - mb); saa += (a[i] - ma) * (a[i] - ma); sbb += (b[i] - mb) * (b[i] - mb); }
            return sab / Math.Sqrt(saa * sbb);
        }

        [Fact]
        public void MlrRefusesMoreCoefficientsThanSamples()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x = MakeX(4, 0);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", MakeY(x, 0));
                bool okEnabled = true;
                App.OnDialog("MLRDialog", f =>
                {
                    Select(f, "dataSelectorX", mx);
                    Select(f, "dataSelectorY", my);
                    okEnabled = App.Find<Button>(f, "btnOk").Enabled;
                    App.Find<Button>(f, "btnCancel").PerformClick();
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.MLR");
                // 4 samples cannot fit an intercept and 3 coefficients with error degrees of freedom left.
                Assert.False(okEnabled);
                Assert.Null(LastResult(app, "mlr"));
            }
            finally
            {
                app.Close();
            }
        }
    }
}
