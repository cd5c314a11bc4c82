/*
 * Drives the main application's PLS, PCR and prediction plugins through their dialogs on synthetic
 * data built from two latent variables. The results are compared with NIPALS PLS and with PCR by
 * power iteration, both computed here in double precision. The checks cover regression
 * coefficients, calibration and test-set predictions, RMSECV and RMSEP, bias, and the jack-knife
 * variance of B. Further tests open the viewers' plots from the project navigator and check the
 * pane that a newly chosen view fills. Each test starts the application and closes it in finally.
 * Dialog handlers are registered with App.OnDialog before the plugin runs, so they act when its
 * dialog opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using Xunit;
using static ELROTIA.Tests.App;

namespace ELROTIA.Tests
{
    /// <summary>
    /// PLS and PCR from the main window on data made from two latent variables, checked against
    /// NIPALS PLS and PCA computed here; their viewers (plsviewer, pcrviewer) open on the results.
    /// </summary>
    public class PLSTests
    {
        // X (n x 8) = 5 + j + t1 p1 + t2 p2 + noise; y1 = 1.5 + 2 t1 - t2, y2 = -0.5 + 0.5 t1 + 1.5 t2, plus noise.
        static void Make(int n, int seed, out double[,] x, out double[,] y)
        {
            // Loadings of the two latent variables on the eight X columns.
            double[] p1 = { 0.9, 0.5, -0.4, 0.8, 0.1, -0.7, 0.3, 0.6 }, p2 = { 0.2, -0.8, 0.6, 0.3, 0.9, 0.1, -0.5, 0.4 };
            Random r = new Random(seed);
            x = new double[n, 8];
            y = new double[n, 2];
            for (int i = 0; i < n; i++)
            {
                // t1 is uniform on [-3, 3) and t2 on [-1.5, 1.5), so the first factor carries the
                // most variance.
                double t1 = 6 * (r.NextDouble() - 0.5), t2 = 3 * (r.NextDouble() - 0.5);
                for (int j = 0; j < 8; j++)
                    x[i, j] = (float)(5 + j + t1 * p1[j] + t2 * p2[j] + 0.05 * (r.NextDouble() - 0.5));
                y[i, 0] = (float)(1.5 + 2 * t1 - t2 + 0.1 * (r.NextDouble() - 0.5));
                y[i, 1] = (float)(-0.5 + 0.5 * t1 + 1.5 * t2 + 0.1 * (r.NextDouble() - 0.5));
            }
        }

        /// <summary>
        /// Copies the first count columns, for example the first response only to make a PLS1
        /// problem.
        /// </summary>
        static double[,] Cols(double[,] m, int count)
        {
            double[,] c = new double[m.GetLength(0), count];
            for (int i = 0; i < m.GetLength(0); i++) for (int k = 0; k < count; k++) c[i, k] = m[i, k];
            return c;
        }

        /// <summary>
        /// Copies the listed rows in list order, as the data of a model fitted without a left-out
        /// segment.
        /// </summary>
        static double[,] Rows(double[,] m, IList<int> rows)
        {
            double[,] c = new double[rows.Count, m.GetLength(1)];
            for (int i = 0; i < rows.Count; i++) for (int k = 0; k < m.GetLength(1); k++) c[i, k] = m[rows[i], k];
            return c;
        }

        /// <summary>
        /// Column means, used both to centre and to rebuild the intercept.
        /// </summary>
        static double[] Means(double[,] m)
        {
            return Enumerable.Range(0, m.GetLength(1)).Select(k => Enumerable.Range(0, m.GetLength(0)).Average(i => m[i, k])).ToArray();
        }

        /// <summary>
        /// Centres a copy, so the caller's matrix keeps its values.
        /// </summary>
        static double[,] Center(double[,] m, double[] mean)
        {
            double[,] c = (double[,])m.Clone();
            for (int i = 0; i < m.GetLength(0); i++) for (int k = 0; k < m.GetLength(1); k++) c[i, k] -= mean[k];
            return c;
        }

        /// <summary>
        /// NIPALS PLS (PLS1 when Y has one column) with A factors on centred X and Y; returns B ((1 + p) x ny,
        /// intercept first) from B = W (P'W)^-1 Q', P'W being upper triangular.
        /// </summary>
        static double[,] Nipals(double[,] X, double[,] Y, int A)
        {
            int n = X.GetLength(0), p = X.GetLength(1), m = Y.GetLength(1);
            double[] xm = Means(X), ym = Means(Y);
            double[,] E = Center(X, xm), F = Center(Y, ym), W = new double[A, p], P = new double[A, p], Q = new double[A, m];
            for (int a = 0; a < A; a++)
            {
                // The Y score u starts as the first column of the residual F.
                double[] u = Enumerable.Range(0, n).Select(i => F[i, 0]).ToArray(), t = new double[n];
                // With one response the second pass gives the same t and stops; the cap of 2000
                // bounds the multi-response case.
                for (int it = 0; it < 2000; it++)
                {
                    // Weights w = E'u, normalised to unit length.
                    double[] w = Enumerable.Range(0, p).Select(j => Enumerable.Range(0, n).Sum(i => E[i, j] * u[i])).ToArray();
                    double wn = Math.Sqrt(w.Sum(v => v * v));
                    for (int j = 0; j < p; j++) W[a, j] = w[j] / wn;
                    double[] tn = Enumerable.Range(0, n).Select(i => Enumerable.Range(0, p).Sum(j => E[i, j] * W[a, j])).ToArray();
                    // The L1 change of t against the previous pass; t starts at zero, so the first
                    // pass never stops the loop.
                    double tt = tn.Sum(v => v * v), change = Enumerable.Range(0, n).Sum(i => Math.Abs(tn[i] - t[i]));
                    t = tn;
                    // Y loadings q = F't / t't, then the new u = Fq / q'q.
                    for (int k = 0; k < m; k++) Q[a, k] = Enumerable.Range(0, n).Sum(i => F[i, k] * t[i]) / tt;
                    double qq = Enumerable.Range(0, m).Sum(k => Q[a, k] * Q[a, k]);
                    u = Enumerable.Range(0, n).Select(i => Enumerable.Range(0, m).Sum(k => F[i, k] * Q[a, k]) / qq).ToArray();
                    // Stops when the change falls below 1e-13 times the length of t.
                    if (change < 1e-13 * Math.Sqrt(tt)) break;
                }
                double t2 = t.Sum(v => v * v);
                // X loadings p = E't / t't.
                for (int j = 0; j < p; j++) P[a, j] = Enumerable.Range(0, n).Sum(i => E[i, j] * t[i]) / t2;
                // Deflates both residuals by this factor before the next one is extracted.
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < p; j++) E[i, j] -= t[i] * P[a, j];
                    for (int k = 0; k < m; k++) F[i, k] -= t[i] * Q[a, k];
                }
            }
            double[,] B = new double[p + 1, m];
            for (int k = 0; k < m; k++)
            {
                double[] z = new double[A];
                // Solves (P'W) z = q for this response by back substitution from the last factor
                // down.
                for (int a = A - 1; a >= 0; a--)
                {
                    double s = Q[a, k];
                    for (int b = a + 1; b < A; b++) s -= Enumerable.Range(0, p).Sum(j => P[a, j] * W[b, j]) * z[b];
                    z[a] = s / Enumerable.Range(0, p).Sum(j => P[a, j] * W[a, j]);
                }
                // Coefficients in original X units, b = W z.
                for (int j = 0; j < p; j++) B[j + 1, k] = Enumerable.Range(0, A).Sum(a => W[a, j] * z[a]);
                // The intercept makes the model pass through the means: b0 = mean(y) - mean(x) .
                // b.
                B[0, k] = ym[k] - Enumerable.Range(0, p).Sum(j => xm[j] * B[j + 1, k]);
            }
            return B;
        }

        /// <summary>
        /// PCR with A components: the first A eigenvectors V of Xc'Xc (power iteration with deflation), the
        /// scores T = Xc V, least squares q of yc on T, B = V q; intercept first.
        /// </summary>
        static double[,] Pcr(double[,] X, double[,] Y, int A)
        {
            int n = X.GetLength(0), p = X.GetLength(1), m = Y.GetLength(1);
            double[] xm = Means(X), ym = Means(Y);
            double[,] E = Center(X, xm), F = Center(Y, ym), C = new double[p, p], B = new double[p + 1, m];
            // C = Xc'Xc, the cross-product of centred X.
            for (int j = 0; j < p; j++) for (int l = 0; l < p; l++) C[j, l] = Enumerable.Range(0, n).Sum(i => E[i, j] * E[i, l]);
            for (int a = 0; a < A; a++)
            {
                // Runs a fixed 5000 power iterations from a vector of ones, with no convergence
                // test.
                double[] v = Enumerable.Repeat(1.0, p).ToArray();
                double lambda = 0;
                for (int it = 0; it < 5000; it++)
                {
                    double[] cv = Enumerable.Range(0, p).Select(j => Enumerable.Range(0, p).Sum(l => C[j, l] * v[l])).ToArray();
                    // The norm of Cv tends to the largest remaining eigenvalue, and v tends to its
                    // unit eigenvector.
                    lambda = Math.Sqrt(cv.Sum(c => c * c));
                    v = cv.Select(c => c / lambda).ToArray();
                }
                // Removes that eigenpair from C, so the next pass finds the next component.
                for (int j = 0; j < p; j++) for (int l = 0; l < p; l++) C[j, l] -= lambda * v[j] * v[l];
                double[] t = Enumerable.Range(0, n).Select(i => Enumerable.Range(0, p).Sum(j => E[i, j] * v[j])).ToArray();
                double tt = t.Sum(s => s * s);
                for (int k = 0; k < m; k++)
                {
                    // The scores of different eigenvectors are orthogonal, so regressing y on one
                    // score at a time gives the joint least-squares fit.
                    double q = Enumerable.Range(0, n).Sum(i => t[i] * F[i, k]) / tt;
                    // B accumulates v q, so B with A components is the sum of the first A
                    // single-component terms.
                    for (int j = 0; j < p; j++) B[j + 1, k] += v[j] * q;
                }
            }
            for (int k = 0; k < m; k++) B[0, k] = ym[k] - Enumerable.Range(0, p).Sum(j => xm[j] * B[j + 1, k]);
            return B;
        }

        /// <summary>
        /// Prediction from intercept-first B: B[0, k] + sum over j of x[i, j] * B[j + 1, k].
        /// </summary>
        static double Predict(double[,] B, double[,] x, int i, int k)
        {
            return B[0, k] + Enumerable.Range(0, x.GetLength(1)).Sum(j => x[i, j] * B[j + 1, k]);
        }

        /// <summary>Runs the analysis: fill answers its dialog, then "View Plots?" gets viewPlots.</summary>
        static void Run(Oblevex.MainApplication app, string plugin, string dialog, string viewPlots, Action<Form> fill)
        {
            // The handler fills the dialog, queues the answer to the "View Plots?" question that
            // follows the click, and then presses OK.
            App.OnDialog(dialog, f =>
            {
                fill(f);
                App.Answer(viewPlots);
                // Uses the form's AcceptButton, or else the first button named btnOk or btnOK.
                Button ok = (Button)f.AcceptButton ?? f.Controls.Find("btnOk", true).Concat(f.Controls.Find("btnOK", true)).Cast<Button>().First();
                // A disabled OK fails the test with the dialog's private errorText, if it has that
                // field.
                Assert.True(ok.Enabled, dialog + " refuses the input: " + f.GetType().GetField("errorText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f));
                ok.PerformClick();
            });
            App.RunPlugin(app, plugin);
        }

        static void Near(double expected, double actual, double tol, string what)
        {
            // The tolerance is relative for |expected| above 1 and absolute below: expected 50
            // with tol 1e-4 allows 0.005.
            Assert.True(Math.Abs(actual - expected) <= tol * Math.Max(1, Math.Abs(expected)), what + ": expected " + expected + ", got " + actual);
        }

        /// <summary>Selects the result's first plot option (the overview) as a click does and returns its scatter plot of this title.</summary>
        static FlexScatterPlot OpenOverview(Oblevex.MainApplication app, IResult r, string title)
        {
            var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
            // Path in the tree: the root's child named after the result, then its "Plots" node,
            // then that node's first option.
            TreeNode option = nav.tvwNavigator.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == r.GetName()).Nodes["Plots"].Nodes[0];
            nav.tvwNavigator.SelectedNode = option;
            // Lets the selection handler open the view before the plots are searched.
            Application.DoEvents();
            // Single fails if no plot, or more than one plot, carries this title.
            return Descendants(app).OfType<FlexScatterPlot>().Single(p => p.GetPlotTitle() == title);
        }

        /// <summary>The predicted vs. reference plot draws the reference y against the calibration prediction of its factor count.</summary>
        static void CheckPredictedVsReference(FlexScatterPlot plot, IResult r, double[,] y)
        {
            // The plot's x-axis index is the factor count, and its y-axis index is the response.
            int a = plot.GetXAxisIndex(), k = plot.GetYAxisIndex();
            var series = plot.flexChart.ChartGroups[0].ChartData.SeriesList;
            Assert.True(series.Count >= 1, "no series");
            // One point per sample.
            Assert.Equal(y.GetLength(0), series[0].X.Length);
            Assert.True(series[0].LineStyle.Pattern == C1.Win.C1Chart.LinePatternEnum.None && series[0].SymbolStyle.Shape != C1.Win.C1Chart.SymbolShapeEnum.None, "points only");
            for (int i = 0; i < y.GetLength(0); i++)
            {
                // The reference goes on the chart's X values and the calibration prediction on its
                // Y values.
                Near(y[i, k], Convert.ToDouble(series[0].X[i]), 1e-6, "reference " + i);
                Near(Get(r, "ypredcal", i, k, a), Convert.ToDouble(series[0].Y[i]), 1e-6, "predicted " + i);
            }
        }

        [Fact]
        public void Pls1CrossValidatedMatchesNipalsAndViewerOpens()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x, y;
                // 30 samples; a fixed seed makes the data the same on every run.
                Make(30, 11, out x, out y);
                double[,] y1 = Cols(y, 1);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", y1);
                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", "Yes", f => { Select(f, "dataSelectorX", mx); Select(f, "dataSelectorY", my); });
                IResult r = LastResult(app, "pls");
                Assert.NotNull(r);
                // Validation "1" is cross validation, the default here; "2" below is the test set.
                Assert.Equal("1", r.GetMetadata("validation"));

                double[,] B = Nipals(x, y1, 2);
                // Nine coefficients: the intercept and eight X columns. The third index, 1, is the
                // 2-factor layer, since layer index is factor count minus 1.
                for (int j = 0; j < 9; j++) Near(B[j, 0], Get(r, "beta", j, 0, 1), 1e-4, "B" + j);
                for (int i = 0; i < 30; i++)
                {
                    // Rebuilds each calibration prediction from the result's own coefficients.
                    double xb = Get(r, "beta", 0, 0, 1) + Enumerable.Range(0, 8).Sum(j => x[i, j] * Get(r, "beta", j + 1, 0, 1));
                    Near(xb, Get(r, "ypredcal", i, 0, 1), 1e-4, "y = X B + b0, sample " + i);
                }

                // RMSECV with 2 factors: each segment of the result's own segments left out, predicted by the model of the others.
                IMatrix seg = r.GetMatrix("segments");
                double sse = 0;
                for (int s = 0; s < seg.GetSize(0); s++)
                {
                    // Each segment row holds 1-based sample numbers. Values outside 1 to 30 are
                    // dropped and repeats are removed.
                    var left = Enumerable.Range(0, (int)seg.GetSize(1)).Select(c => (int)Math.Round(Convert.ToDouble(seg.GetElement(s, c))) - 1)
                        .Where(i => i >= 0 && i < 30).Distinct().ToList();
                    var kept = Enumerable.Range(0, 30).Except(left).ToList();
                    // The reference model is refitted without the segment's samples, then predicts
                    // them.
                    double[,] Bs = Nipals(Rows(x, kept), Rows(y1, kept), 2);
                    foreach (int i in left) sse += Math.Pow(Predict(Bs, x, i, 0) - y1[i, 0], 2);
                }
                double rmsecv = Math.Sqrt(sse / 30);
                // Row 2 of rmseval is 2 factors and row 0 is 0 factors; the sum of squares is
                // divided by all 30 samples.
                Near(rmsecv, Get(r, "rmseval", 2, 0), 1e-3, "RMSECV");
                // Noise of sd 0.03 in y: two factors predict to that level, no factor at all to the sd of y.
                Assert.True(rmsecv < 0.1 && Get(r, "rmseval", 0, 0) > 1, "RMSECV " + rmsecv + ", with 0 factors " + Get(r, "rmseval", 0, 0));
                // The chosen factor count is 2.
                Assert.Equal("2", r.GetMetadata("optPC"));

                CheckPredictedVsReference(OpenOverview(app, r, "Predicted vs. Reference"), r, y1);
                Console.WriteLine("PLS1 B(2) " + string.Join(" ", Enumerable.Range(0, 9).Select(j => Get(r, "beta", j, 0, 1))) + " RMSECV " + Get(r, "rmseval", 2, 0));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void Pls2TestSetAndUncertaintyTest()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x, y, xt, yt;
                Make(30, 21, out x, out y);
                // A different seed gives an independent test set of 10 samples.
                Make(10, 22, out xt, out yt);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", y), mxt = AddMatrix(app, "Xtest", xt), myt = AddMatrix(app, "Ytest", yt);
                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", "No", f =>
                {
                    Select(f, "dataSelectorX", mx);
                    Select(f, "dataSelectorY", my);
                    App.Find<RadioButton>(f, "rbtnTestset").Checked = true;
                    Select(f, "dataSelectorXTest", mxt);
                    Select(f, "dataSelectorYTest", myt);
                });
                IResult r = LastResult(app, "pls");
                Assert.NotNull(r);
                // Validation "2" marks the test set.
                Assert.Equal("2", r.GetMetadata("validation"));
                double[,] B = Nipals(x, y, 2);
                for (int k = 0; k < 2; k++)
                {
                    for (int j = 0; j < 9; j++) Near(B[j, k], Get(r, "beta", j, k, 1), 1e-4, "B" + j + "," + k);
                    // The test set predicted by the model: y = X B + b0, RMSEP and bias over the 10 samples.
                    double sse = 0, bias = 0;
                    for (int i = 0; i < 10; i++)
                    {
                        double pred = Predict(B, xt, i, k);
                        Near(pred, Get(r, "ypredval", i, k, 1), 1e-4, "test prediction " + i + "," + k);
                        sse += Math.Pow(pred - yt[i, k], 2);
                        // Bias is the mean of prediction minus reference over the 10 samples.
                        bias += (pred - yt[i, k]) / 10;
                    }
                    Near(Math.Sqrt(sse / 10), Get(r, "rmseval", 2, k), 1e-3, "RMSEP y" + k);
                    // The diagnostics matrix holds RMSEP at (1, 0, k) and bias at (1, 2, k).
                    Near(Math.Sqrt(sse / 10), Get(r, "extraval", 1, 0, k), 1e-3, "diagnostics RMSEP y" + k);
                    Assert.True(Math.Abs(bias - Get(r, "extraval", 1, 2, k)) < 1e-4, "bias y" + k);
                    Assert.True(Math.Sqrt(sse / 10) < 0.1, "RMSEP y" + k + " " + Math.Sqrt(sse / 10));
                }

                // The uncertainty test runs with cross validation: Martens' jack-knife variance of B with the
                // factor count used, (M-1)/M sum over the M segment models of (B_m - B)^2, and its p-values.
                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", "No", f =>
                {
                    Select(f, "dataSelectorX", mx);
                    Select(f, "dataSelectorY", my);
                    App.Find<RadioButton>(f, "rbtnCross").Checked = true;
                    App.Find<CheckBox>(f, "chkUncertaintyTest").Checked = true;
                });
                r = LastResult(app, "pls");
                Assert.Equal("1", r.GetMetadata("validation"));
                // jkpcs is the factor count the jack-knife used.
                int a = int.Parse(r.GetMetadata("jkpcs"));
                Assert.Equal(2, a);
                IMatrix seg = r.GetMatrix("segments");
                // v collects the variance of the eight slopes only; the intercept is left out.
                double[,] full = Nipals(x, y, a), v = new double[8, 2];
                int M = (int)seg.GetSize(0);
                for (int s = 0; s < M; s++)
                {
                    var left = Enumerable.Range(0, (int)seg.GetSize(1)).Select(c => (int)Math.Round(Convert.ToDouble(seg.GetElement(s, c))) - 1)
                        .Where(i => i >= 0 && i < 30).ToList();
                    double[,] Bs = Nipals(Rows(x, Enumerable.Range(0, 30).Except(left).ToList()), Rows(y, Enumerable.Range(0, 30).Except(left).ToList()), a);
                    // Each segment model's squared deviation from the full model, weighted (M - 1)
                    // / M: with 10 segments that weight is 0.9.
                    for (int j = 0; j < 8; j++) for (int k = 0; k < 2; k++) v[j, k] += Math.Pow(Bs[j + 1, k] - full[j + 1, k], 2) * (M - 1.0) / M;
                }
                double bestT = 0, bestP = 1, worstT = double.MaxValue, worstP = 0;
                for (int j = 0; j < 8; j++)
                    for (int k = 0; k < 2; k++)
                    {
                        // The tolerance is relative, 2e-3.
                        Near(v[j, k], Get(r, "jackvarbw", j, k), 2e-3, "jack-knife variance " + j + "," + k);
                        // t is |B| over its jack-knife standard deviation; the p-values are
                        // recorded at the largest and at the smallest t.
                        double t = Math.Abs(full[j + 1, k]) / Math.Sqrt(v[j, k]), p = Get(r, "jacksignifB", j, k);
                        Assert.InRange(p, 0, 1);
                        if (t > bestT) { bestT = t; bestP = p; }
                        if (t < worstT) { worstT = t; worstP = p; }
                    }
                // The p-value falls as |B| / s(B) grows; the most certain coefficient is significant.
                Assert.True(bestP < 0.001 && bestP <= worstP, "p " + bestP + " at t " + bestT + ", " + worstP + " at t " + worstT);
                Console.WriteLine("PLS2 jack-knife with " + a + " factors, " + M + " segments: t " + worstT + ".." + bestT);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PcrCrossValidatedEqualsRegressionOnScoresAndViewerOpens()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x, y;
                Make(30, 31, out x, out y);
                double[,] y1 = Cols(y, 1);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", y1);
                Run(app, "ELROTIA.Plugins.Analysis.PCR", "PCRDialog", "Yes", f => { Select(f, "dataSelectorX", mx); Select(f, "dataSelectorY", my); });
                IResult r = LastResult(app, "pcr");
                Assert.NotNull(r);
                Assert.Equal("1", r.GetMetadata("validation"));
                // One and two components are checked, at layers 0 and 1 of beta.
                for (int a = 1; a <= 2; a++)
                {
                    double[,] B = Pcr(x, y1, a);
                    for (int j = 0; j < 9; j++) Near(B[j, 0], Get(r, "beta", j, 0, a - 1), 1e-4, a + " PCs: B" + j);
                }
                // Two components reach the noise level, and one component does worse.
                Assert.True(Get(r, "rmseval", 2, 0) < 0.1 && Get(r, "rmseval", 1, 0) > Get(r, "rmseval", 2, 0), "RMSECV " + Get(r, "rmseval", 1, 0) + ", " + Get(r, "rmseval", 2, 0));

                CheckPredictedVsReference(OpenOverview(app, r, "Predicted vs. Reference"), r, y1);
                Console.WriteLine("PCR B(2) " + string.Join(" ", Enumerable.Range(0, 9).Select(j => Get(r, "beta", j, 0, 1))) + " RMSECV " + Get(r, "rmseval", 2, 0));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PredictionRecalculationKeepsOutPassedYVariables()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x, y, xn, yn;
                Make(30, 51, out x, out y);
                Make(10, 52, out xn, out yn);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", y), mxn = AddMatrix(app, "Xnew", xn), myn = AddMatrix(app, "Ynew", yn);
                // PLS on both responses, to be used as the prediction model.
                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", "No", f => { Select(f, "dataSelectorX", mx); Select(f, "dataSelectorY", my); });
                IResult pls = LastResult(app, "pls");
                Run(app, "ELROTIA.Plugins.Predict.RegPredict", "frmPredict", "No", f =>
                {
                    ComboBox models = App.Find<ComboBox>(f, "cmbModels");
                    // The model is picked by its name in the list, with new X and Y.
                    models.SelectedIndex = models.Items.IndexOf(pls.GetName());
                    Select(f, "dataSelector", mxn);
                    App.Find<CheckBox>(f, "chkIncludeY").Checked = true;
                    Select(f, "dataSelectorY", myn);
                });
                IResult pred = LastResult(app, "prediction");
                Assert.NotNull(pred);

                // Recalculated as the navigator does with Y variable 1 marked: the unmarked Y variable 2 comes as "yvars".
                // Sample 1 marked too comes as "samples": Y loses the row that X loses.
                long yColumns = -1, yRows = -1;
                // This handler catches the dialog the recalculation opens. It reads the Y matrix
                // the dialog received, then cancels.
                App.OnDialog("frmPredict", f =>
                {
                    IMatrix ym = (IMatrix)f.GetType().GetProperty("YMatrix").GetValue(f);
                    yColumns = ym.GetSize(1);
                    yRows = ym.GetSize(0);
                    App.Find<Button>(f, "btnCancel").PerformClick();
                });
                IPredict predict = (IPredict)app.GetPluginManager().GetPluginByName(pred.GetMetadata("creator"));
                // Recalculation arguments: "yvars" names Y variable 2 and "samples" names sample
                // 1, as listed in the comment above.
                predict.Predict(new Dictionary<string, string> { { "internalname", pred.GetMetadata("internalname") }, { "creator", pred.GetMetadata("creator") }, { "yvars", "2" }, { "samples", "1" } });
                // Y keeps 1 of its 2 columns and 9 of its 10 rows.
                Assert.Equal(1, yColumns);
                Assert.Equal(9, yRows);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PlsRefusesYWithOtherRowCount()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x, y;
                Make(30, 41, out x, out y);
                // Y has 25 rows against 30 in X.
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", Rows(y, Enumerable.Range(0, 25).ToList()));
                bool okEnabled = true;
                App.OnDialog("PLSDialog", f =>
                {
                    Select(f, "dataSelectorX", mx);
                    Select(f, "dataSelectorY", my);
                    // The state of the OK button is read, then Cancel closes the dialog without
                    // running.
                    okEnabled = App.Find<Button>(f, "btnOK").Enabled;
                    App.Find<Button>(f, "btnCancel").PerformClick();
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PLS");
                Assert.False(okEnabled);
                // No PLS result is created.
                Assert.Null(LastResult(app, "pls"));
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>Clicks an item of the viewer's "PLS" menu in this plot's context menu.</summary>
        static void ChooseView(ChartBase plot, string menu, string item)
        {
            // The viewer's menu is the first item in the context menu; a null menu means the item
            // sits directly under it.
            ToolStripMenuItem pls = (ToolStripMenuItem)plot.GetContextMenu().Items[0];
            ToolStripMenuItem sub = menu == null ? pls : pls.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == menu);
            sub.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();
            // Lets the view change finish before the caller inspects the panes.
            Application.DoEvents();
        }

        [Fact]
        public void ViewerPutInTheActivePaneBecomesTheActiveOne()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x, y;
                Make(30, 61, out x, out y);
                IMatrix mx = AddMatrix(app, "X", x), my = AddMatrix(app, "Y", Cols(y, 1));
                Run(app, "ELROTIA.Plugins.Analysis.PLS", "PLSDialog", "Yes", f => { Select(f, "dataSelectorX", mx); Select(f, "dataSelectorY", my); });
                IWorkspace ws = app.GetWorkspace();
                // "Important Variables" splits the view into two panes; Single fails unless
                // exactly one splitter exists.
                ChooseView(OpenOverview(app, LastResult(app, "pls"), "Predicted vs. Reference"), null, "Important Variables");
                Splitter2 panes = Descendants(app).OfType<Splitter2>().Single();
                Control first = panes.GetControlAt(0);

                // The second pane's plot is clicked, then the navigator, and another viewer put into that pane: it is
                // the active one, and the single view chosen next takes its place.
                TreeView tree = ((ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator()).tvwNavigator;
                panes.GetControlAt(1).Select();
                tree.Select();
                // Focus is in the navigator, away from the workspace, when a control is put into
                // pane 1.
                ws.AddControl(ws.GetActiveTabIndex(), 1, new UserControl());
                Assert.Equal(1, ws.GetActivePanelIndex());
                ChooseView((ChartBase)first, "X-Y Relation Outliers", "Single");
                // The view chosen next replaces pane 1 and leaves pane 0 untouched.
                Assert.Same(first, panes.GetControlAt(0));
                Assert.Equal("X-Y Relation Outliers", ((ChartBase)panes.GetControlAt(1)).GetPlotTitle());

                // The same in the four-pane view, in its third pane.
                ChooseView((ChartBase)first, "X-Y Relation Outliers", "Quadruple");
                Splitter4 grid = Descendants(app).OfType<Splitter4>().Single();
                // The third pane, index 2, goes through the same steps in the four-pane grid.
                grid.GetControlAt(2).Select();
                tree.Select();
                ws.AddControl(ws.GetActiveTabIndex(), 2, new UserControl());
                Assert.Equal(2, ws.GetActivePanelIndex());
            }
            finally
            {
                app.Close();
            }
        }
    }
}
