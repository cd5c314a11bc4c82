using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using Xunit;
using static ELROTIA.Tests.App;

namespace ELROTIA.Tests
{
    /// <summary>Design of experiments (DesignXPeriment with the XPeriment wizard, DOE) from the main window.</summary>
    public class DesignTests
    {
        /// <summary>Adds a variable on the wizard's variables page as a user does: Add, name (and type), OK.</summary>
        static void AddVariable(Control panel, string name, bool response)
        {
            App.Find<Button>(panel, "addBtn").PerformClick();
            App.Find<TextBox>(panel, "nameTxb").Text = name;
            if (response) App.Find<RadioButton>(panel, "typeResponseRbn").PerformClick();
            App.Find<Button>(panel, "okBtn").PerformClick();
        }

        /// <summary>Insert | Create Design through the wizard: the design variables (mixture components, 0-100, if asked),
        /// one response, then the design type's button on the design page.</summary>
        static void CreateDesign(Oblevex.MainApplication app, string name, string[] variables, bool mixture, string typeButton)
        {
            App.OnDialog("Wizard", f =>
            {
                App.Find<TextBox>(f.Controls.Find("startPanel", true).First(), "nameTxb").Text = name;
                TabControl tabs = App.Find<TabControl>(f, "wizardTabCtrl");
                tabs.SelectedIndex = 1;
                Control vars = f.Controls.Find("variablesPanel", true).First();
                foreach (string v in variables)
                {
                    App.Find<Button>(vars, "addBtn").PerformClick();
                    App.Find<TextBox>(vars, "nameTxb").Text = v;
                    if (mixture)
                    {
                        App.Find<CheckBox>(vars, "constraintMixtureChk").Checked = true;
                        App.Find<TextBox>(vars, "levelRangeFromTxb").Text = "0";
                        App.Find<TextBox>(vars, "levelRangeToTxb").Text = "100";
                    }
                    App.Find<Button>(vars, "okBtn").PerformClick();
                }
                AddVariable(vars, "Taste", true);
                tabs.SelectedIndex = 2;
                App.Find<RadioButton>(f, typeButton).PerformClick();
                App.Find<Button>(f, "finishBtn").PerformClick();
            });
            App.RunPlugin(app, "ELROTIA.Plugins.Design.DesignXPeriment");
        }

        /// <summary>Insert | Create Design: a full factorial of three variables with one response, through the wizard.</summary>
        static void CreateFullFactorial(Oblevex.MainApplication app)
        {
            CreateDesign(app, "Cake", new[] { "Flour", "Sugar", "Eggs" }, false, "fullFactorialRbn");
        }

        static double Num(object value)
        {
            return double.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        static IMatrix Named(IResult r, string name)
        {
            return Enumerable.Range(0, r.GetMatrixCount()).Select(i => r.GetMatrix(i)).First(m => m.GetName() == name);
        }

        [Fact]
        public void FullFactorialOfThreeVariables()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                CreateFullFactorial(app);
                IMatrix design = app.GetProject().GetMatrix("Cake_Design"), resp = app.GetProject().GetMatrix("Cake_Response");
                Assert.Equal("true", design.GetMetadata("isdesign"));
                Assert.Equal(new object[] { "A", "B", "C", "AB", "AC", "BC", "ABC" }, design.GetHeaders(1, 0));
                Assert.Equal(11, design.GetSize(0));          // 2^3 runs and the 3 center samples the wizard adds
                Assert.Equal(new object[] { "Taste" }, resp.GetHeaders(1, 0));
                Assert.Equal(11, resp.GetSize(0));
                var runs = new System.Collections.Generic.HashSet<string>();
                for (int r = 0; r < 11; r++)
                {
                    double[] x = Enumerable.Range(0, 7).Select(c => Num(design.GetElement(r, c))).ToArray();
                    if (((string)design.GetHeader(0, 0, r)).StartsWith("cp"))
                    {
                        Assert.All(x, v => Assert.Equal(0, v));
                        continue;
                    }
                    Assert.All(x.Take(3), v => Assert.Equal(1, Math.Abs(v)));
                    Assert.Equal(new[] { x[0] * x[1], x[0] * x[2], x[1] * x[2], x[0] * x[1] * x[2] }, x.Skip(3));
                    runs.Add(string.Join(",", x.Take(3)));
                }
                Assert.Equal(8, runs.Count);
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>
        /// Insert | Create Design's other design types: a 2^(4-1) fractional factorial (D = ABC), a central composite design of three
        /// variables (cube, axial points at alpha = 8^(1/4), center) and an axial mixture design of three components;
        /// each with the wizard's three center samples.
        /// </summary>
        [Theory]
        [InlineData("fractionalRbn", 4, 11)]
        [InlineData("responseSurfaceRbn", 3, 17)]
        [InlineData("mixtureRbn", 3, 12)]
        public void FractionalCentralCompositeAndMixtureDesigns(string typeButton, int variables, int runs)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                bool mixture = typeButton == "mixtureRbn";
                CreateDesign(app, "Bread", new[] { "Flour", "Sugar", "Eggs", "Salt" }.Take(variables).ToArray(), mixture, typeButton);
                IMatrix design = app.GetProject().GetMatrix("Bread_Design");
                Assert.Equal(runs, design.GetSize(0));
                var distinct = new System.Collections.Generic.HashSet<string>();
                for (int r = 0; r < runs; r++)
                {
                    string code = (string)design.GetHeader(0, 0, r);
                    double[] x = Enumerable.Range(0, variables).Select(c => Num(design.GetElement(r, c))).ToArray();
                    distinct.Add(string.Join(",", x.Select(v => v.ToString("F2", CultureInfo.InvariantCulture))));
                    if (mixture)
                    {
                        Assert.Equal(100, x.Sum(), 3);          // the components of every blend add up to 100 %
                        double[] shares = code.StartsWith("cp") ? new[] { 100 / 3.0, 100 / 3.0, 100 / 3.0 }
                            : code.StartsWith("Vertice") ? new[] { 0, 0, 100.0 } : code.StartsWith("End") ? new[] { 0, 50, 50.0 } : new[] { 100 / 6.0, 100 / 6.0, 200 / 3.0 };
                        Assert.Equal(shares, x.OrderBy(v => v).ToArray(), new Close(0.01));
                    }
                    else if (code.StartsWith("cp"))
                        Assert.All(x, v => Assert.Equal(0, v));
                    else if (code.StartsWith("Axial"))         // one variable at +-alpha, the others at the center
                        Assert.Equal(new[] { 0, 0, Math.Pow(8, 0.25) }, x.Select(Math.Abs).OrderBy(v => v).ToArray(), new Close(0.001));
                    else
                    {
                        Assert.All(x, v => Assert.Equal(1, Math.Abs(v)));
                        if (variables == 4) Assert.Equal(x[0] * x[1] * x[2], x[3]);
                    }
                }
                Assert.Equal(runs - 2, distinct.Count);            // the three center samples repeat one blend or point
                if (variables == 4)
                    Assert.Equal(new object[] { "A = BCD", "B = ACD", "C = ABD", "D = ABC", "AB = CD", "AC = BD", "BC = AD" }, design.GetHeaders(1, 0));
            }
            finally
            {
                app.Close();
            }
        }

        class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            readonly double tol;
            public Close(double tol) { this.tol = tol; }
            public bool Equals(double a, double b) { return Math.Abs(a - b) <= tol; }
            public int GetHashCode(double v) { return 0; }
        }

        /// <summary>
        /// Tools | Modify Design on the full factorial: Flour's levels become 100 and 200 (the wizard then
        /// suggests another design type, so full factorial is chosen again) and the center samples go from 3 to 5.
        /// The new design table has 8 + 5 runs whose values follow their run codes.
        /// </summary>
        [Fact]
        public void ModifyDesignAddsCenterSamplesAndChangesALevel()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                CreateFullFactorial(app);
                App.OnDialog("frmModifyDesign", f => App.Find<Button>(f, "btnOK").PerformClick());     // the project's one design
                App.OnDialog("Wizard", f =>
                {
                    TabControl tabs = App.Find<TabControl>(f, "wizardTabCtrl");
                    tabs.SelectedIndex = 1;
                    Control vars = f.Controls.Find("variablesPanel", true).First();
                    App.Find<ListView>(vars, "defineVariablesLsv").Items[0].Selected = true;
                    App.Find<TextBox>(vars, "levelRangeFromTxb").Text = "100";
                    App.Find<TextBox>(vars, "levelRangeToTxb").Text = "200";
                    App.Find<Button>(vars, "okBtn").PerformClick();
                    tabs.SelectedIndex = 2;
                    App.Find<RadioButton>(f, "fullFactorialRbn").PerformClick();
                    tabs.SelectedIndex = 4;
                    App.Find<NumericUpDown>(f, "countCenterSamplesUpDown").Value = 5;
                    App.Find<Button>(f, "finishBtn").PerformClick();
                });
                App.Menu(app, "mnuModifyDesign").PerformClick();
                Application.DoEvents();

                IMatrix design = app.GetProject().GetMatrix("Cake_Design(1)");
                Assert.Equal("true", design.GetMetadata("isdesign"));
                Assert.Equal(new object[] { "A", "B", "C", "AB", "AC", "BC", "ABC" }, design.GetHeaders(1, 0));
                Assert.Equal(13, design.GetSize(0));
                Assert.Equal(13, app.GetProject().GetMatrix("Cake_Response(1)").GetSize(0));
                var runs = new System.Collections.Generic.HashSet<string>();
                int centers = 0;
                for (int r = 0; r < 13; r++)
                {
                    string code = (string)design.GetHeader(0, 0, r);
                    double[] x = Enumerable.Range(0, 7).Select(c => Num(design.GetElement(r, c))).ToArray();
                    if (code.StartsWith("cp"))
                    {
                        centers++;
                        Assert.Equal(new double[] { 150, 0, 0, 0, 0, 0, 0 }, x);
                        continue;
                    }
                    // Run "ab" has Flour and Sugar high and Eggs low; "(1)" has all three low.
                    double a = code.Contains("a") ? 200 : 100, b = code.Contains("b") ? 1 : -1, c3 = code.Contains("c") ? 1 : -1;
                    Assert.Equal(new[] { a, b, c3, a * b, a * c3, b * c3, a * b * c3 }, x);
                    runs.Add(code);
                }
                Assert.Equal(5, centers);
                Assert.Equal(8, runs.Count);
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>
        /// The full factorial with made-up responses analysed by PLS-ANOVA (DOE over PLSWrapper). The doeplsviewer
        /// shows the PLS-ANOVA summary table, and its Response Surface view, after the dialog (first two X variables,
        /// the optimal factor), a surface over the ranges of those two variables that follows the model: the B
        /// coefficients of that factor, which also give the model's fitted values of the samples.
        /// </summary>
        [Fact]
        public void PlsAnovaShowsItsSummaryAndAResponseSurface()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                CreateFullFactorial(app);
                IMatrix design = app.GetProject().GetMatrix("Cake_Design"), resp = app.GetProject().GetMatrix("Cake_Response");
                for (int r = 0; r < 11; r++)
                {
                    double a = Num(design.GetElement(r, 0)), b = Num(design.GetElement(r, 1)), c = Num(design.GetElement(r, 2));
                    resp.SetElement((float)(10 + 2 * a - b + 0.5 * c + 0.75 * a * b + 0.1 * r), r, 0);
                }
                App.OnDialog("frmDOE", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelectorX").SetMatrix(design);
                    App.Find<UnscDataSelector>(f, "dataSelectorY").SetMatrix(resp);
                    App.Find<RadioButton>(f, "rbtPLS").Checked = true;
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                // The viewer's overview (its bar plots with their titles) draws without an error.
                var uiErrors = new System.Collections.Generic.List<Exception>();
                System.Threading.ThreadExceptionEventHandler onError = (s, e) => uiErrors.Add(e.Exception);
                Application.ThreadException += onError;
                App.Answer("Yes");                                                   // "View Plots?"
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.DOE");
                Application.DoEvents();
                Application.ThreadException -= onError;
                Assert.Empty(uiErrors);
                IResult res = app.GetProject().GetResult(app.GetProject().GetResultCount() - 1);
                Assert.Equal("doeplsviewer", res.GetMetadata("viewer"));

                ShowPlot(app, res, "PLS-ANOVA Summary table");
                IMatrix summary = Named(res, "Summary table");
                C1.Win.C1FlexGrid.C1FlexGrid grid = Descendants(app).OfType<C1.Win.C1FlexGrid.C1FlexGrid>().Single(g => g.GetType().Name == "CustomDOEGrid");
                for (int i = 0; i < summary.GetSize(0); i++)
                {
                    Assert.Equal(Num(summary.GetElement(i, 1)), Num(grid[3 + i, 2]), 5);      // effect value
                    Assert.Equal(Num(summary.GetElement(i, 0)), Num(grid[3 + i, 3]), 5);      // p-value
                }

                App.OnDialog("frmResponseSurface", f => App.Find<Button>(f, "btnOK").PerformClick());
                ShowPlot(app, res, "Response Surface");
                IMatrix z = Descendants(app).OfType<ELROTIA.Plugins.MatrixViewer.FlexSurfacePlot>().Single(p => p.GetType().Name == "CustomSurfacePlot").GetMatrix();
                IMatrix x = Named(res, "X"), beta = Named(res, "Beta Coefficients (raw)"), fitted = Named(res, "Y Predicted Calibration");
                int layer = Convert.ToInt32(res.GetMetadata("optPC")) - 1, n = (int)z.GetSize(0), vars = (int)x.GetSize(1), samples = (int)x.GetSize(0);
                Func<int, double> bk = k => Num(beta.GetElement(k, 0, layer));
                Func<int, int, double> xv = (i, k) => Num(x.GetElement(i, k));
                for (int i = 0; i < samples; i++)
                    Assert.Equal(Num(fitted.GetElement(i, 0, layer)), bk(0) + Enumerable.Range(0, vars).Sum(k => bk(k + 1) * xv(i, k)), 1e-3);
                // Away from its two variables the surface holds the others at their means.
                double rest = bk(0) + Enumerable.Range(2, vars - 2).Sum(k => bk(k + 1) * Enumerable.Range(0, samples).Average(i => xv(i, k)));
                Func<int, double> lo = k => Enumerable.Range(0, samples).Min(i => xv(i, k)), hi = k => Enumerable.Range(0, samples).Max(i => xv(i, k));
                foreach (int i in new[] { 0, n - 1 })
                    foreach (int j in new[] { 0, n / 2, n - 1 })
                    {
                        double x1 = lo(0) + i * (hi(0) - lo(0)) / (n - 1), x2 = lo(1) + j * (hi(1) - lo(1)) / (n - 1);
                        Assert.Equal(rest + bk(1) * x1 + bk(2) * x2, Num(z.GetElement(i, j)), 1e-3);
                    }
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>Selects the result's plot node of this name in the navigator, as a click on it does.</summary>
        /// <summary>Runs the design analysis by classical ANOVA/MLR, answering "View Plots?" with Yes; returns the result.</summary>
        static IResult AnalyseClassically(Oblevex.MainApplication app, IMatrix design, IMatrix resp)
        {
            App.OnDialog("frmDOE", f =>
            {
                App.Find<UnscDataSelector>(f, "dataSelectorX").SetMatrix(design);
                App.Find<UnscDataSelector>(f, "dataSelectorY").SetMatrix(resp);
                App.Find<RadioButton>(f, "rbtDoe").Checked = true;
                App.Find<Button>(f, "btnOK").PerformClick();
            });
            App.Answer("Yes");                                                   // "View Plots?"
            App.RunPlugin(app, "ELROTIA.Plugins.Analysis.DOE");
            return app.GetProject().GetResult(app.GetProject().GetResultCount() - 1);
        }

        static void ShowPlot(Oblevex.MainApplication app, IResult res, string name)
        {
            var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
            TreeNode result = nav.tvwNavigator.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == res.GetName());
            nav.tvwNavigator.SelectedNode = result.Nodes["Plots"].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
            Application.DoEvents();
        }

        /// <summary>Two-sided p of Student's t with 7 degrees of freedom (closed form for odd degrees).</summary>
        static double PValue7(double t)
        {
            double th = Math.Atan(Math.Abs(t) / Math.Sqrt(7)), c = Math.Cos(th);
            return 1 - 2 / Math.PI * (th + Math.Sin(th) * (c + 2.0 / 3 * Math.Pow(c, 3) + 8.0 / 15 * Math.Pow(c, 5)));
        }

        [Fact]
        public void AnovaOfFullFactorialMatchesHandCalculation()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                CreateFullFactorial(app);
                IMatrix design = app.GetProject().GetMatrix("Cake_Design"), resp = app.GetProject().GetMatrix("Cake_Response");
                // Made-up responses: 10 + 2A - B + 0.5C + 0.75AB + 0.3ABC on the factorial runs, 10.2/10.8/10.9 at the center.
                double[] y = new double[11];
                double[,] x = new double[11, 3];
                double[] center = { 10.2, 10.8, 10.9 };
                int k = 0;
                for (int r = 0; r < 11; r++)
                {
                    for (int c = 0; c < 3; c++) x[r, c] = Num(design.GetElement(r, c));
                    y[r] = ((string)design.GetHeader(0, 0, r)).StartsWith("cp") ? center[k++]
                        : 10 + 2 * x[r, 0] - x[r, 1] + 0.5 * x[r, 2] + 0.75 * x[r, 0] * x[r, 1] + 0.3 * x[r, 0] * x[r, 1] * x[r, 2];
                    resp.SetElement((float)y[r], r, 0);
                }
                IResult res = AnalyseClassically(app, design, resp);

                // Hand calculation: the columns are orthogonal, so b0 = mean(y), bj = sum(xj y) / sum(xj^2); the residual
                // has 11 - 4 = 7 degrees of freedom and t = bj / sqrt(MSE / sum(xj^2)).
                double b0 = y.Average();
                double[] b = new double[3], ss = new double[3];
                for (int c = 0; c < 3; c++)
                {
                    for (int r = 0; r < 11; r++) { b[c] += x[r, c] * y[r]; ss[c] += x[r, c] * x[r, c]; }
                    b[c] /= ss[c];
                }
                double sse = Enumerable.Range(0, 11).Sum(r => Math.Pow(y[r] - b0 - b[0] * x[r, 0] - b[1] * x[r, 1] - b[2] * x[r, 2], 2));
                IMatrix coeffs = Named(res, "B Coefficients"), effects = Named(res, "Effects summary");
                Assert.Equal(b0, Num(coeffs.GetElement(0, 0)), 4);
                for (int c = 0; c < 3; c++)
                {
                    double p = PValue7(b[c] / Math.Sqrt(sse / 7 / ss[c]));
                    Assert.Equal(b[c], Num(coeffs.GetElement(c + 1, 0)), 4);
                    Assert.Equal(2 * b[c], Num(effects.GetElement(c + 1, 1)), 4);      // effect = high mean - low mean
                    Assert.Equal(p, Num(coeffs.GetElement(c + 1, 3)), 5);
                    Assert.Equal(b[c] / Math.Sqrt(sse / 7 / ss[c]), Num(coeffs.GetElement(c + 1, 4)), 3);   // t = b / its own SE
                    Assert.Equal(p, Num(effects.GetElement(c + 1, 0)), 5);
                }
                Assert.Equal(Math.Sqrt(sse / 7), Num(Named(res, "Error table").GetElement(0, 0)), 4);

                // The doeviewer's "Effect visualisation": the effect summary grid (significance, effect, p-value per
                // effect) and the plot of the mean response at the low, center and high level of Flour (A).
                ShowPlot(app, res, "Effect visualisation");
                C1.Win.C1FlexGrid.C1FlexGrid grid = Descendants(app).OfType<C1.Win.C1FlexGrid.C1FlexGrid>().Single(g => g.GetType().Name == "CustomDOEGrid");
                for (int c = 0; c < 3; c++)
                {
                    Assert.Equal(new[] { "Flour (A)", "Sugar (B)", "Eggs (C)" }[c], grid[4 + c, 0]);
                    Assert.Equal(2 * b[c], Num(grid[4 + c, 2]), 4);
                    Assert.Equal(PValue7(b[c] / Math.Sqrt(sse / 7 / ss[c])), Num(grid[4 + c, 3]), 5);
                }
                var series = Descendants(app).OfType<ELROTIA.Plugins.MatrixViewer.FlexLinePlot>().Single(p => p.GetType().Name == "CustomLinePlot")
                    .flexChart.ChartGroups[0].ChartData.SeriesList;
                Func<int, double> meanAt = level => Enumerable.Range(0, 11).Where(r => x[r, 0] == level).Average(r => y[r]);
                Assert.Equal("A", series[0].Label);
                Assert.Equal(new[] { meanAt(-1), meanAt(0), meanAt(1) }, Enumerable.Range(0, series[0].Length).Select(k => (double)series[0].Y[k]), new Close(1e-4));
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>
        /// Insert | Create Design's central composite design of Flour and Sugar with made-up responses, analysed by classical
        /// ANOVA/MLR: the doeviewer's Response surface hands the plot the grid of Design.getRSMatrix over the two axis factors
        /// as it is laid out, rows following Flour (from high to low) and columns Sugar (low to high), with the model's values.
        /// </summary>
        [Fact]
        public void ResponseSurfaceOfCentralCompositeDesignFollowsItsAxes()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                CreateDesign(app, "Bread", new[] { "Flour", "Sugar" }, false, "responseSurfaceRbn");
                IMatrix design = app.GetProject().GetMatrix("Bread_Design"), resp = app.GetProject().GetMatrix("Bread_Response");
                for (int r = 0; r < design.GetSize(0); r++)
                {
                    double a = Num(design.GetElement(r, 0)), b = Num(design.GetElement(r, 1));
                    resp.SetElement((float)(10 + 2 * a - b + 0.5 * a * b - a * a - 2 * b * b + 0.01 * r), r, 0);
                }
                IResult res = AnalyseClassically(app, design, resp);
                ShowPlot(app, res, "Response surface");
                IMatrix coeffs = Named(res, "B Coefficients");                      // B0, A, B, AB, AA, BB
                Func<int, double> bk = k => Num(coeffs.GetElement(k, 0));
                Func<double, double, double> model = (a, b) => bk(0) + bk(1) * a + bk(2) * b + bk(3) * a * b + bk(4) * a * a + bk(5) * b * b;
                var plots = Descendants(app).OfType<ELROTIA.Plugins.MatrixViewer.FlexSurfacePlot>().Where(p => p.GetType().Name == "CustomSurfacePlot").ToList();
                Assert.NotEmpty(plots);
                foreach (var plot in plots)
                {
                    IMatrix z = plot.GetMatrix();
                    int n = (int)z.GetSize(0);
                    Assert.Equal(n, z.GetSize(1));
                    Func<int, double> at = i => -1 + 2.0 * i / (n - 1);            // the factors' range, -1 to 1
                    // the drawn grid: value [i, j] at Flour's i-th and Sugar's j-th step from low to high
                    object grid = plot.flexChart.ChartGroups[0].ChartData.SetGrid;
                    double[,] drawn = (double[,])grid.GetType().GetField("Values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grid);
                    foreach (int i in new[] { 0, n / 3, n - 1 })
                        foreach (int j in new[] { 0, n / 2, n - 1 })
                        {
                            Assert.Equal(model(-at(i), at(j)), Num(z.GetElement(i, j)), 1e-3);
                            Assert.Equal(model(at(i), at(j)), drawn[i, j], 1e-3);
                        }
                }
            }
            finally
            {
                app.Close();
            }
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
        }

        /// <summary>The design table's XPeriment design, read back from its XML as Tools | Modify Design and the DOE dialog do.</summary>
        static object DesignOf(Oblevex.MainApplication app, string table)
        {
            Type designType = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "XPeriment").GetType("XPeriment.Design");
            return Activator.CreateInstance(designType, app.GetProject().GetMatrix(table).GetDesignXML(), app.UserName);
        }

        /// <summary>
        /// XPeriment's own objects behind the tables of Insert | Create Design: a full factorial with three center and two reference samples
        /// numbers its run codes cp01-cp03 and ref01-ref02 also when a code is rebuilt (a reference sample renamed to nothing);
        /// a copied constraint keeps its own coefficients; and the stationary point of a central composite design's fitted
        /// quadratic model is where its gradient vanishes.
        /// </summary>
        [Fact]
        public void RunCodesConstraintCopiesAndStationaryPoint()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                object des = null;
                App.OnDialog("Wizard", f =>
                {
                    App.Find<TextBox>(f.Controls.Find("startPanel", true).First(), "nameTxb").Text = "Cake";
                    TabControl tabs = App.Find<TabControl>(f, "wizardTabCtrl");
                    tabs.SelectedIndex = 1;
                    Control vars = f.Controls.Find("variablesPanel", true).First();
                    foreach (string v in new[] { "Flour", "Sugar", "Eggs" }) AddVariable(vars, v, false);
                    AddVariable(vars, "Taste", true);
                    tabs.SelectedIndex = 2;
                    App.Find<RadioButton>(f, "fullFactorialRbn").PerformClick();
                    tabs.SelectedIndex = 4;
                    App.Find<NumericUpDown>(f, "countReferenceSamplesUpDown").Value = 2;
                    App.Find<Button>(f, "finishBtn").PerformClick();
                    des = Call(f, "getDesign");                                     // the design the plugin makes its tables of
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Design.DesignXPeriment");
                Assert.Equal(2, Call(des, "getReferenceSampleCount"));
                for (int k = 0; k < 2; k++)
                {
                    object refRun = Call(des, "getRefRun", k);
                    Call(refRun, "setCode", "", true);                               // what the wizard stores for an emptied name
                    Assert.Equal("ref0" + (k + 1), Call(refRun, "code"));
                }
                int cps = 0;
                for (int i = 0; i < (int)Call(des, "getRunCount"); i++)
                {
                    object run = Call(des, "getRun", i);
                    if (!Call(run, "getType").Equals(Enum.Parse(des.GetType().Assembly.GetType("XPeriment.RunType"), "center"))) continue;
                    string code = (string)Call(run, "code");
                    Call(run, "unlockCode");
                    Assert.Equal(code, Call(run, "code"));
                    cps++;
                }
                Assert.Equal(3, cps);

                Type operatorType = des.GetType().Assembly.GetType("XPeriment.Operator"), constraintType = des.GetType().Assembly.GetType("XPeriment.Constraint");
                object original = Activator.CreateInstance(constraintType, des, new double[] { 1, 2, 0 }, Enum.Parse(operatorType, "lessOrEqual"), 10.0);
                object copy = Activator.CreateInstance(constraintType, des, original);
                Call(copy, "setCoefficient", 0, 5.0, true);
                Assert.Equal(5.0, Call(copy, "getCoefficient", 0));
                Assert.Equal(1.0, Call(original, "getCoefficient", 0));
            }
            finally
            {
                app.Close();
            }

            app = App.Start();
            try
            {
                CreateDesign(app, "Bread", new[] { "Flour", "Sugar" }, false, "responseSurfaceRbn");
                object des = DesignOf(app, "Bread_Design");
                for (int i = 0; i < (int)Call(des, "getRunCount"); i++)
                {
                    object run = Call(des, "getRun", i);
                    double[] x = (double[])Call(run, "getCombination");             // the last variable first
                    double a = x[1], b = x[0];
                    Call(run, "setResponse", 0, 10 + 2 * a - b + 0.5 * a * b - a * a - 2 * b * b + 0.01 * i);
                }
                System.Reflection.Assembly xp = des.GetType().Assembly;
                object anova = Activator.CreateInstance(xp.GetType("XPeriment.Analyzis.Anova"), des, 0);
                Call(anova, "run");
                double[] m = (double[])Call(anova, "getModel");                   // b0, A, B, AB, AA, BB
                // Zero gradient: 2 AA a + AB b = -A and AB a + 2 BB b = -B.
                double det = 4 * m[4] * m[5] - m[3] * m[3];
                double[] expected = { (-m[1] * 2 * m[5] + m[2] * m[3]) / det, (-m[2] * 2 * m[4] + m[1] * m[3]) / det };
                object point = xp.GetType("XPeriment.Analyzis.Plots.PlotData").GetMethod("stationaryPoint").Invoke(null, new[] { des, anova });
                Assert.Equal(expected, (double[])point, new Close(1e-9));
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>
        /// A full factorial of four variables analysed by classical ANOVA/MLR: the doeviewer's Cube plot labels each point
        /// (corner or center) with its mean response once, after the hover tooltip, also when another factor combination is chosen.
        /// </summary>
        [Fact]
        public void CubePlotLabelsEachPointOnceAfterChangingCombination()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                CreateDesign(app, "Cake", new[] { "Flour", "Sugar", "Eggs", "Milk" }, false, "fullFactorialRbn");
                IMatrix design = app.GetProject().GetMatrix("Cake_Design"), resp = app.GetProject().GetMatrix("Cake_Response");
                // Made-up responses 10 + 2A - B + 0.5C + 0.25D: the mean over the factor left out drops its term.
                double[] coef = { 2, -1, 0.5, 0.25 };
                for (int r = 0; r < design.GetSize(0); r++)
                    resp.SetElement((float)(10 + Enumerable.Range(0, 4).Sum(c => coef[c] * Num(design.GetElement(r, c)))), r, 0);
                IResult res = AnalyseClassically(app, design, resp);

                ShowPlot(app, res, "Cube plot");
                var cube = Descendants(app).OfType<ELROTIA.Plugins.MatrixViewer.Flex3dScatterPlot>().Single(p => p.GetType().Name == "Custom3DScatterPlot");
                var combinations = (ToolStripComboBox)cube.GetType().GetField("cmbNavigate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cube);
                Assert.Equal(new object[] { "ABC", "ABD", "ACD", "BCD" }, combinations.Items.Cast<object>().ToArray());
                foreach (int combination in new[] { 1, 3 })
                {
                    combinations.SelectedIndex = combination;
                    string effects = combinations.Text;
                    var labels = cube.flexChart.ChartLabels;
                    // The 8 corners and the center, each with one label after the tooltip.
                    Assert.Equal(1 + 9, labels.LabelsCollection.Count);
                    Assert.Equal("Selected\nData Point", labels[0].Text);
                    for (int i = 0; i < 9; i++)
                    {
                        var point = cube.flexChart.ChartGroups[0].ChartData.SetPoint[0, i];
                        double[] at = { point.X, point.Y, point.Z };
                        double mean = 10 + Enumerable.Range(0, 3).Sum(k => coef[effects[k] - 'A'] * at[k]);
                        Assert.Equal(i, labels[i + 1].AttachMethodData.PointIndex);
                        Assert.Equal(string.Format("{0:F4}", mean), labels[i + 1].Text);
                    }
                }
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>
        /// Insert | Create Design, a 2^(4-1) fractional factorial: the design details page shows the design's symbol in a
        /// frame centred on the centred symbol, so the frame lines are as far from the picture's left edge as from its right,
        /// and from its top as from its bottom.
        /// </summary>
        [Fact]
        public void FractionalDesignSymbolSitsInTheMiddleOfItsFrame()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                System.Drawing.Bitmap symbol = null;
                App.OnDialog("Wizard", f =>
                {
                    App.Find<TextBox>(f.Controls.Find("startPanel", true).First(), "nameTxb").Text = "Bread";
                    TabControl tabs = App.Find<TabControl>(f, "wizardTabCtrl");
                    tabs.SelectedIndex = 1;
                    Control vars = f.Controls.Find("variablesPanel", true).First();
                    foreach (string v in new[] { "Flour", "Sugar", "Eggs", "Salt" })
                        AddVariable(vars, v, false);
                    AddVariable(vars, "Taste", true);
                    tabs.SelectedIndex = 2;
                    App.Find<RadioButton>(f, "fractionalRbn").PerformClick();
                    tabs.SelectedIndex = 3;
                    symbol = new System.Drawing.Bitmap(App.Find<PictureBox>(f, "designPbx").Image);
                    App.Find<Button>(f, "finishBtn").PerformClick();
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Design.DesignXPeriment");
                // The frame lines are the columns (rows) drawn over more than half the picture's height (width).
                Func<bool, int[]> lines = rows => Enumerable.Range(0, rows ? symbol.Height : symbol.Width)
                    .Where(i => Enumerable.Range(0, rows ? symbol.Width : symbol.Height)
                        .Count(j => (rows ? symbol.GetPixel(j, i) : symbol.GetPixel(i, j)).A > 128) > (rows ? symbol.Width : symbol.Height) / 2).ToArray();
                int[] columns = lines(false), rowLines = lines(true);
                Assert.NotEmpty(columns);
                Assert.NotEmpty(rowLines);
                Assert.InRange(columns.First() - (symbol.Width - 1 - columns.Last()), -1, 1);
                Assert.InRange(rowLines.First() - (symbol.Height - 1 - rowLines.Last()), -1, 1);
            }
            finally
            {
                app.Close();
            }
        }
    }
}
