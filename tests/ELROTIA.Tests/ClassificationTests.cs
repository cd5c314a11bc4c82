using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using Xunit;
using static ELROTIA.Tests.App;

namespace ELROTIA.Tests
{
    /// <summary>
    /// Classification (LDA, SIMCA, SVM) and curve resolution (MCR) run from the main window on made data:
    /// three well-separated classes in two variables, and a mixture of two made spectra.
    /// </summary>
    public class ClassificationTests
    {
        static readonly double[][] Centers = { new[] { 0.0, 0.0 }, new[] { 6.0, 0.0 }, new[] { 0.0, 6.0 } };
        static readonly string[] Labels = { "A", "B", "C" };

        /// <summary>perClass samples of each class around its center (sd 1, fixed seed): X and the class of each row.</summary>
        static double[,] Samples(int perClass, int seed, out int[] cls)
        {
            var rnd = new Random(seed);
            var x = new double[perClass * 3, 2];
            cls = new int[perClass * 3];
            for (int i = 0; i < cls.Length; i++)
            {
                cls[i] = i / perClass;
                for (int j = 0; j < 2; j++)
                {
                    double u = 1 - rnd.NextDouble(), v = rnd.NextDouble();
                    x[i, j] = Centers[cls[i]][j] + Math.Sqrt(-2 * Math.Log(u)) * Math.Cos(2 * Math.PI * v);
                }
            }
            return x;
        }

        static IMatrix Data(string name, double[,] x)
        {
            var m = new Matrix(name, DataType.Double, x.GetLength(0), x.GetLength(1));
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                    m.SetElement((float)x[i, j], i, j);
            return m;
        }

        static IMatrix Classes(string name, int[] cls)
        {
            var m = new Matrix(name, DataType.Category, cls.Length, 1);
            m.SetCategory(0, Labels.Select((l, k) => new Category { Label = l, Value = k }).ToList(), cls);
            return m;
        }

        /// <summary>Puts a made matrix into the project as an import does: a result holding the matrix.</summary>
        static IMatrix Put(Oblevex.MainApplication app, IMatrix m)
        {
            IResult r = new Result(m.GetName());
            r.AddRootNode(new Node(m));
            app.AddResult(r);
            Application.DoEvents();
            return m;
        }

        /// <summary>Answers the question AddResult asks for a result with a viewer: view its plots now?</summary>
        static void ViewPlots(string answer)
        {
            App.OnDialog("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick());
        }

        static IResult LastResult(Oblevex.MainApplication app)
        {
            IProject p = app.GetProject();
            return p.GetResult(p.GetResultCount() - 1);
        }

        static void Ok(Form f, string name = "btnOk")
        {
            Button ok = App.Find<Button>(f, name);
            Assert.True(ok.Enabled, "OK is disabled in " + f.Name);
            ok.PerformClick();
        }

        /// <summary>Builds an LDA model from the main window on X/Y already in the project.</summary>
        static IResult BuildLda(Oblevex.MainApplication app, IMatrix x, IMatrix y)
        {
            App.OnDialog("frmLDA", f =>
            {
                App.Find<UnscDataSelector>(f, "unscDataSelectorX").SetMatrix(x);
                App.Find<UnscDataSelector>(f, "unscDataSelectorY").SetMatrix(y);
                Ok(f);
            });
            App.RunPlugin(app, "ELROTIA.Plugins.Analysis.LDA");
            return LastResult(app);
        }

        [Fact]
        public void LdaClassifiesNewSamplesAsAnIndependentLda()
        {
            var app = App.Start();
            try
            {
                int[] cls, newCls;
                double[,] train = Samples(10, 1, out cls), fresh = Samples(3, 2, out newCls);
                IMatrix x = Put(app, Data("Train", train)), y = Put(app, Classes("Class", cls));
                IResult model = BuildLda(app, x, y);
                Assert.Equal("success", model.GetMetadata("status"));

                IMatrix xnew = Put(app, Data("New", fresh));
                App.OnDialog("frmLDAClassify", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(xnew);
                    Ok(f);
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Predict.LDAClassify");
                // The classification is added to the project as a matrix: class scores and the class.
                IMatrix classified = app.GetProject().GetMatrix("Classified_New");

                // Independent LDA: pooled covariance, equal priors, nearest class in the pooled metric.
                double[,] mean = new double[3, 2], s = new double[2, 2];
                for (int i = 0; i < cls.Length; i++)
                    for (int j = 0; j < 2; j++) mean[cls[i], j] += train[i, j] / 10;
                for (int i = 0; i < cls.Length; i++)
                    for (int a = 0; a < 2; a++)
                        for (int b = 0; b < 2; b++) s[a, b] += (train[i, a] - mean[cls[i], a]) * (train[i, b] - mean[cls[i], b]) / (cls.Length - 3);
                double det = s[0, 0] * s[1, 1] - s[0, 1] * s[1, 0];
                Func<double[,], int, int> nearest = (d, i) => Enumerable.Range(0, 3).OrderBy(k =>
                {
                    double e0 = d[i, 0] - mean[k, 0], e1 = d[i, 1] - mean[k, 1];
                    return (e0 * e0 * s[1, 1] - 2 * e0 * e1 * s[0, 1] + e1 * e1 * s[0, 0]) / det;
                }).First();
                // The confusion matrix counts the training samples: predicted class (row) by actual class (column).
                IMatrix confusion = model.GetMatrix("Confusion");
                for (int a = 0; a < 3; a++)
                    for (int b = 0; b < 3; b++)
                        Assert.Equal((float)Enumerable.Range(0, cls.Length).Count(i => nearest(train, i) == a && cls[i] == b), Convert.ToSingle(confusion.GetElement(a, b)));
                for (int i = 0; i < newCls.Length; i++)
                {
                    int best = nearest(fresh, i);
                    Assert.Equal(newCls[i], best);
                    Assert.Equal((float)best, Convert.ToSingle(classified.GetElement(i, 3)));
                }
            }
            finally
            {
                app.Close();
            }
        }
        [Fact]
        public void LdaRefusesAClassWithTooFewSamples()
        {
            var app = App.Start();
            try
            {
                int[] cls;
                double[,] train = Samples(10, 1, out cls);
                // Only the last sample is of class C: LDA cannot estimate its spread.
                for (int i = 0; i < cls.Length - 1; i++)
                    cls[i] = Math.Min(cls[i], 1);
                IResult model = BuildLda(app, Put(app, Data("Train", train)), Put(app, Classes("Class", cls)));
                Assert.Equal("failure", model.GetMetadata("status"));
                Assert.Contains("Class \"C\" has too few samples (1)", Convert.ToString(model.GetMatrix(0).GetElement(0, 0)));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void SimcaClassifiesNewSamplesWithAPcaModelPerClass()
        {
            var app = App.Start();
            try
            {
                // Three classes in four variables, each varying along its own direction.
                double[][] dirs = { new[] { 1.0, 1, 0, 0 }, new[] { 0.0, 0, 1, 1 }, new[] { 1.0, -1, 1, -1 } };
                var rnd = new Random(3);
                Func<int, int, double[,]> make = (k, n) =>
                {
                    var x = new double[n, 4];
                    for (int i = 0; i < n; i++)
                    {
                        double t = 3 * (rnd.NextDouble() - 0.5) * 2;
                        for (int j = 0; j < 4; j++) x[i, j] = 5 * k + t * dirs[k][j] + 0.1 * (rnd.NextDouble() - 0.5);
                    }
                    return x;
                };
                for (int k = 0; k < 3; k++)
                {
                    IMatrix x = Put(app, Data("Class" + Labels[k], make(k, 12)));
                    App.OnDialog("PCADialog", f =>
                    {
                        App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(x);
                        App.Find<RadioButton>(f, "rbtnLeverageCorrection").Checked = true;
                        Ok(f, "btnOK");
                    });
                    ViewPlots("No");
                    App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PCA");
                    Assert.Equal("pca", LastResult(app).GetMetadata("modeltype"));
                }
                var fresh = new double[7, 4];
                for (int k = 0; k < 3; k++)
                {
                    double[,] two = make(k, 2);
                    for (int i = 0; i < 2; i++)
                        for (int j = 0; j < 4; j++) fresh[2 * k + i, j] = two[i, j];
                }
                for (int j = 0; j < 4; j++) fresh[6, j] = 40;
                IMatrix xnew = Put(app, Data("New", fresh));
                App.OnDialog("frmClassify", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(xnew);
                    ComboBox models = App.Find<ComboBox>(f, "cmbModels");
                    for (int i = 0; i < models.Items.Count; i++)
                    {
                        models.SelectedIndex = i;
                        App.Find<Button>(f, "btnAdd").PerformClick();
                    }
                    Ok(f);
                });
                // Its viewer ("classificationviewer") is asked for; the result is added whether or not it is there.
                ViewPlots("Yes");
                App.RunPlugin(app, "ELROTIA.Plugins.Predict.SIMCAClassify");
                IResult simca = LastResult(app);
                Assert.Equal("classificationviewer", simca.GetMetadata("viewer"));
                IMatrix member = simca.GetMatrix("membership");
                Assert.Equal(3, member.GetSize(1));
                // At the 0.1% level (plane 0) each new sample belongs to its own class only; the far one to none.
                for (int i = 0; i < 7; i++)
                    for (int k = 0; k < 3; k++)
                        Assert.Equal(i / 2 == k ? 1f : 0f, Convert.ToSingle(member.GetElement(i, k, 0)));

                // Its viewer opens: each view chosen from the result's Plots node, as a click does.
                var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
                TreeNode plots = nav.tvwNavigator.Nodes[0].Nodes.Cast<TreeNode>().Last().Nodes["Plots"];
                Assert.Equal(new[] { "Classification Table", "Coomans", "Si vs. Hi", "Si/S0 vs. Hi", "Model Distance", "Discrimination Power", "Modeling Power" },
                    plots.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Func<int, Control> show = v =>
                {
                    nav.tvwNavigator.SelectedNode = plots.Nodes[v];
                    Application.DoEvents();
                    return Descendants(app).Single(c => c.Visible && c.GetType().Assembly.GetName().Name == "ELROTIA.Plugins.ResultViewer");
                };
                // The membership table: a "*" where a sample belongs to a model, at the level picked in its toolbar (5% first).
                var grid = (C1.Win.C1FlexGrid.C1FlexGrid)show(0);
                Action<int> table = level =>
                {
                    Assert.Equal(new[] { "PCA", "PCA(1)", "PCA(2)" }, Enumerable.Range(1, 3).Select(k => grid[0, k]));
                    for (int i = 0; i < 7; i++)
                        for (int k = 0; k < 3; k++)
                            Assert.Equal(Convert.ToSingle(member.GetElement(i, k, level)) == 1 ? "*" : null, grid[i + 1, k + 1]);
                };
                Assert.Equal("Sample - Class membership 5%", grid[0, 0]);
                table(3);
                Descendants(app).OfType<ToolStrip>().Single(t => t.Visible && t.Text == "Navigation").Items.OfType<ToolStripComboBox>().Single().SelectedIndex = 0;
                Assert.Equal("Sample - Class membership 0.1%", grid[0, 0]);
                table(0);
                // Coomans: the training samples of the first two models, then the new ones, at their distances to both models.
                IMatrix train = simca.GetMatrix("TrainDist"), dist = simca.GetMatrix("SampDist");
                Func<int, C1.Win.C1Chart.ChartDataSeriesCollection> series = v => ((ELROTIA.Plugins.MatrixViewer.FlexScatterPlot)show(v)).flexChart.ChartGroups[0].ChartData.SeriesList;
                var coomans = series(1);
                Assert.Equal(3, coomans.Count);
                for (int m = 0; m < 2; m++)
                    for (int i = 0; i < 12; i++)
                    {
                        Assert.Equal(Convert.ToDouble(train.GetElement(12 * m + i, 0)), coomans[m].X[i]);
                        Assert.Equal(Convert.ToDouble(train.GetElement(12 * m + i, 1)), coomans[m].Y[i]);
                        // Each training sample lies nearer its own model.
                        Assert.True(m == 0 ? coomans[m].X[i] < coomans[m].Y[i] : coomans[m].Y[i] < coomans[m].X[i]);
                    }
                for (int i = 0; i < 7; i++)
                {
                    Assert.Equal(Convert.ToDouble(dist.GetElement(i, 0, 0)), coomans[2].X[i]);
                    Assert.Equal(Convert.ToDouble(dist.GetElement(i, 0, 1)), coomans[2].Y[i]);
                }
                // Si (then Si/S0) against the leverage Hi of the new samples, for the first model.
                for (int v = 2; v < 4; v++)
                {
                    var si = series(v)[0];
                    for (int i = 0; i < 7; i++)
                    {
                        Assert.Equal(Convert.ToDouble(dist.GetElement(i, 2, 0)), si.X[i]);
                        Assert.Equal(Convert.ToDouble(dist.GetElement(i, v - 2, 0)), si.Y[i]);
                    }
                }
                // Model distance, discrimination power (first vs second model) and modelling power of the first model.
                Func<int, C1.Win.C1Chart.ChartDataSeries> line = v => ((ELROTIA.Plugins.MatrixViewer.FlexLinePlot)show(v)).flexChart.ChartGroups[0].ChartData.SeriesList.Cast<C1.Win.C1Chart.ChartDataSeries>().Single();
                IMatrix modDist = simca.GetMatrix("modeldistance"), discr = simca.GetMatrix("discrpower"), power = simca.GetMatrix("modpower");
                var d = line(4).Y;
                Assert.Equal(Enumerable.Range(0, 3).Select(k => Convert.ToDouble(modDist.GetElement(k, 0))), Enumerable.Range(0, 3).Select(k => d[k]));
                Assert.Equal(1.0, d[0], 3);
                d = line(5).Y;
                Assert.Equal(Enumerable.Range(0, 4).Select(j => Convert.ToDouble(discr.GetElement(0, j, 1))), Enumerable.Range(0, 4).Select(j => d[j]));
                d = line(6).Y;
                Assert.Equal(Enumerable.Range(0, 4).Select(j => Convert.ToDouble(power.GetElement(0, j))), Enumerable.Range(0, 4).Select(j => d[j]));

                // A class model built with its first sample kept out: the training distances hold its 11 used
                // samples, with one row header a row.
                IMatrix xko = Put(app, Data("ClassKeptOut", make(0, 12)));
                xko.AddKeepOut("1-1", 0, false);
                App.OnDialog("PCADialog", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(xko);
                    App.Find<RadioButton>(f, "rbtnLeverageCorrection").Checked = true;
                    Ok(f, "btnOK");
                });
                ViewPlots("No");
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PCA");
                App.OnDialog("frmClassify", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(xnew);
                    ComboBox models = App.Find<ComboBox>(f, "cmbModels");
                    models.SelectedIndex = models.Items.Count - 1;
                    App.Find<Button>(f, "btnAdd").PerformClick();
                    Ok(f);
                });
                ViewPlots("No");
                App.RunPlugin(app, "ELROTIA.Plugins.Predict.SIMCAClassify");
                IMatrix trainKo = LastResult(app).GetMatrix("TrainDist");
                Assert.Equal(11, trainKo.GetSize(0));
                Assert.Equal(11, trainKo.GetHeaders(0, 0).Length);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void SvmWithRbfKernelClassifiesWithFullAccuracy()
        {
            var app = App.Start();
            try
            {
                int[] cls, newCls;
                double[,] train = Samples(10, 1, out cls), fresh = Samples(3, 2, out newCls);
                IMatrix x = Put(app, Data("Train", train)), y = Put(app, Classes("Class", cls));
                App.OnDialog("SVMDialog", f =>
                {
                    App.Find<UnscDataSelector>(f, "unscDataSelectorX").SetMatrix(x);
                    App.Find<UnscDataSelector>(f, "unscDataSelectorY").SetMatrix(y);
                    App.Find<ComboBox>(f, "comboKerneltype").SelectedIndex = 2;
                    App.Find<CheckBox>(f, "chkCrossVal").Checked = true;
                    Ok(f);
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.SVM");
                IResult model = LastResult(app);
                Assert.Equal("success", model.GetMetadata("status"));
                // libsvm draws the cross-validation folds at random, so one sample near a border may fall on
                // the wrong side in a fold: well-separated classes still score at least 90 %.
                Assert.InRange(double.Parse(model.GetMetadata("accuracy"), System.Globalization.CultureInfo.InvariantCulture), 90.0, 100.0);
                IMatrix confusion = model.GetMatrix("Confusion");
                for (int a = 0; a < 3; a++)
                    for (int b = 0; b < 3; b++)
                        Assert.Equal(a == b ? 10f : 0f, Convert.ToSingle(confusion.GetElement(a, b)));

                IMatrix xnew = Put(app, Data("New", fresh));
                App.OnDialog("frmSVMClassify", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(xnew);
                    Ok(f);
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Predict.SVMClassify");
                IMatrix classified = app.GetProject().GetMatrix("Classified_New");
                for (int i = 0; i < newCls.Length; i++)
                    Assert.Equal(newCls[i], Convert.ToInt32(classified.GetElement(i, 0)));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void McrResolvesTwoMadeSpectraUpToScale()
        {
            var app = App.Start();
            try
            {
                // Two overlapping bands over 40 variables; concentrations c and 1 - c in 15 samples.
                int n = 15, p = 40;
                double[,] spectra = new double[2, p], conc = new double[n, 2], d = new double[n, p];
                for (int j = 0; j < p; j++)
                {
                    spectra[0, j] = Math.Exp(-Math.Pow((j - 12) / 5.0, 2));
                    spectra[1, j] = Math.Exp(-Math.Pow((j - 26) / 6.0, 2));
                }
                for (int i = 0; i < n; i++)
                {
                    conc[i, 0] = i / (n - 1.0);
                    conc[i, 1] = 1 - conc[i, 0];
                    for (int j = 0; j < p; j++) d[i, j] = conc[i, 0] * spectra[0, j] + conc[i, 1] * spectra[1, j];
                }
                IMatrix mixture = Put(app, Data("Mixture", d));
                App.OnDialog("MCRForm", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelectorX").SetMatrix(mixture);
                    Ok(f);
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.MCR");
                IResult mcr = LastResult(app);
                IMatrix c = mcr.GetMatrix("concentrations"), s = mcr.GetMatrix("spectra");
                Assert.Equal(2, s.GetSize(0));
                // Each recovered spectrum and profile is parallel to one made one (cosine near 1).
                for (int a = 0; a < 2; a++)
                {
                    int match = Cosine(s, a, true, spectra, 0) > Cosine(s, a, true, spectra, 1) ? 0 : 1;
                    Assert.True(Cosine(s, a, true, spectra, match) > 0.9999);
                    Assert.True(Cosine(c, a, false, conc, match) > 0.9999);
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void DendrogramViewerDrawsTheClusterTree()
        {
            var app = App.Start();
            try
            {
                // Four leaves: 0 and 1 join at height 1 (joint -1), 2 and 3 at 2 (joint -2), the two joints at 5;
                // the leaves are drawn in the order 1, 0, 3, 2.
                IResult r = new Result("Cluster");
                foreach (IMatrix m in new[] { Data("Tree", new double[,] { { 0, 1, 1 }, { 2, 3, 2 }, { -1, -2, 5 } }),
                    Data("Seriation", new double[,] { { 1 }, { 0 }, { 3 }, { 2 } }), Data("Class", new double[,] { { 1 }, { 1 }, { 2 }, { 2 } }) })
                {
                    m.SetName(m.GetName(), m.GetName());
                    r.AddChildNode(r.GetRootNode(), new Node(m));
                }
                r.SetMetadata("modeltype", "clustan");
                r.SetMetadata("viewer", "clusterviewer");
                ViewPlots("Yes");
                app.AddResult(r);
                Application.DoEvents();
                // The result's "Dendrogram" plot node selected, as a click on it does, shows the viewer's plot.
                var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
                TreeNode option = nav.tvwNavigator.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Cluster").Nodes["Plots"].Nodes[0];
                Assert.Equal("Dendrogram", option.Text);
                nav.tvwNavigator.SelectedNode = option;
                Application.DoEvents();
                var plot = Descendants(app).OfType<ELROTIA.Plugins.MatrixViewer.FlexLinePlot>().Single(p => p.GetType().Name == "DendroPlot");
                var series = plot.flexChart.ChartGroups[0].ChartData.SeriesList;
                // Each joint: from child a's X (leaf 0, or the joint's height) to the joint's height at a's Y
                // (a leaf's place in the order, or the joint's middle), down to b's Y, and back to b's X.
                double[][] x = { new double[] { 0, 1, 1, 0 }, new double[] { 0, 2, 2, 0 }, new double[] { 1, 5, 5, 2 } };
                double[][] y = { new double[] { 1, 1, 0, 0 }, new double[] { 3, 3, 2, 2 }, new double[] { 0.5, 0.5, 2.5, 2.5 } };
                Assert.Equal(3, series.Count);
                for (int s = 0; s < 3; s++)
                {
                    Assert.Equal(x[s], Enumerable.Range(0, 4).Select(k => series[s].X[k]));
                    Assert.Equal(y[s], Enumerable.Range(0, 4).Select(k => series[s].Y[k]));
                }
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>Cosine between row (or column) a of m and row (column) b of the made array.</summary>
        static double Cosine(IMatrix m, int a, bool rows, double[,] made, int b)
        {
            int len = rows ? made.GetLength(1) : made.GetLength(0);
            double xy = 0, xx = 0, yy = 0;
            for (int i = 0; i < len; i++)
            {
                double x = Convert.ToDouble(rows ? m.GetElement(a, i) : m.GetElement(i, a)), y = rows ? made[b, i] : made[i, b];
                xy += x * y; xx += x * x; yy += y * y;
            }
            return xy / Math.Sqrt(xx * yy);
        }
    }
}
