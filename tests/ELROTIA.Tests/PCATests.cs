/*
 * Runs the PCA and projection plugins through the main window on made data and checks their
 * results against an independent computation in the test itself. Make builds the data, and
 * AddMatrix adds it to the project. Run and RunPca register dialog handlers and then start a
 * plugin, and Get copies the result matrices out. Center, Eigen and Residual rebuild the same
 * model from the raw numbers, and SameModel and Scores compare loadings up to sign and scores
 * against it. Every test starts its own application and closes it in a finally block, so a failed
 * assertion still closes the window.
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
    /// PCA with its viewer, and projection of new samples with its viewer, run from
    /// the main window on made data: 6 variables driven by two strong latent directions, two weak ones and
    /// a little noise.
    /// </summary>
    public class PCATests
    {
        /// <summary>
        /// Four latent directions, one per row, over the 6 variables; row k is scaled by
        /// Strength[k]. The rows are not unit length, so they are not the loadings PCA finds.
        /// </summary>
        static readonly double[,] Directions =
        {
            { 1, 0.8, 0.6, 0.2, -0.3, 0.5 }, { -0.2, 0.4, 0.1, 0.9, 0.7, -0.5 },
            { 0.3, -0.6, 0.5, 0.1, 0.2, 0.4 }, { 0.5, 0.1, -0.4, 0.3, -0.2, -0.6 },
        };
        /// <summary>
        /// Each sample's latent score k is drawn uniformly from [-Strength[k], Strength[k]). The
        /// first two amplitudes, 3 and 1.5, dwarf 0.3 and 0.1, which is why the cross-validation
        /// test can require over 95 % at two components.
        /// </summary>
        static readonly double[] Strength = { 3, 1.5, 0.3, 0.1 };

        /// <summary>n samples from the seed: x = 10 + j + Σ t_k d_k + noise.</summary>
        static double[,] Make(int n, int seed)
        {
            // A fixed seed gives the same matrix on every call, so Make(20, 1) in several tests is
            // the same X.
            Random rnd = new Random(seed);
            double[,] x = new double[n, 6];
            for (int i = 0; i < n; i++)
            {
                // 2 * NextDouble() - 1 lies in [-1, 1), so for example t[0] lies in [-3, 3).
                double[] t = Strength.Select(s => s * (2 * rnd.NextDouble() - 1)).ToArray();
                for (int j = 0; j < 6; j++)
                {
                    // The offset 10 + j gives the columns different means (10 to 15), so centring
                    // matters, and the noise stays within ±0.005. The noise draws come after the
                    // four t draws of the same sample.
                    x[i, j] = 10 + j + 0.005 * (2 * rnd.NextDouble() - 1);
                    for (int k = 0; k < 4; k++) x[i, j] += t[k] * Directions[k, j];
                    // Rounds each value to single precision, so the reference computation works
                    // only on values a float can hold exactly.
                    x[i, j] = (float)x[i, j];
                }
            }
            return x;
        }

        static double[,] Get(IResult r, string name)
        {
            // Asserting before the copy makes a missing matrix fail with its name rather than with
            // a null reference.
            IMatrix m = r.GetMatrix(name);
            Assert.True(m != null, "no matrix " + name);
            double[,] a = new double[m.GetSize(0), m.GetSize(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    a[i, j] = Convert.ToDouble(m.GetElement(i, j));
            return a;
        }

        /// <summary>Runs a plugin from its menu item: fill answers its dialog, then "View Plots?" gets viewPlots.</summary>
        static void Run(Oblevex.MainApplication app, string plugin, string dialog, string viewPlots, Action<Form> fill)
        {
            // The handler has to be in place before RunPlugin, which opens the dialog. Inside it,
            // the message-box handler is registered before OK is clicked because the "View Plots?"
            // question appears only after OK.
            App.OnDialog(dialog, f =>
            {
                fill(f);
                // The '&' is removed so a mnemonic caption such as "&Yes" matches "Yes". First
                // throws when no button has that caption.
                App.OnDialog("MessageBoxForm", mb => mb.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == viewPlots).PerformClick());
                Button ok = App.Find<Button>(f, "btnOK");
                // A dialog that rejects its input keeps OK disabled, and a click on it would then
                // do nothing. This assertion turns that into a failure that names the dialog.
                Assert.True(ok.Enabled, dialog + " refuses the input");
                ok.PerformClick();
            });
            App.RunPlugin(app, plugin);
        }

        static IResult RunPca(Oblevex.MainApplication app, IMatrix x, int pcs, string viewPlots, Action<Form> more = null)
        {
            Run(app, "ELROTIA.Plugins.Analysis.PCA", "PCADialog", viewPlots, f =>
            {
                // The dialog restores its last settings, so every option a job depends on is set
                // explicitly below.
                App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(x);
                // The dialog restores the settings it was last closed with: the ones a job needs are set.
                App.Find<CheckBox>(f, "chkCenter").Checked = true;
                App.Find<RadioButton>(f, "rbtnNipals").Checked = true;
                App.Find<RadioButton>(f, "rbtnNone").Checked = true;
                App.Find<RadioButton>(f, "rbtnCross").Checked = true;
                App.Find<CheckBox>(f, "chkUncertaintyTest").Checked = false;
                if (more != null) more(f);
                // Set after more, so the limit the control enforces belongs to the final data and
                // validation choice. With 6 samples and cross validation, for example, the limit
                // is 4 (see the last test).
                App.Find<NumericControl>(f, "nupdnMaxPCs").Value = pcs;
            });
            IResult r = LastResult(app, "pca");
            Assert.NotNull(r);
            return r;
        }

        /// <summary>(X - mean) .* w, with the column means of X when mean is null.</summary>
        static double[,] Center(double[,] x, double[] mean, double[] w)
        {
            int n = x.GetLength(0), p = x.GetLength(1);
            // With no means given, x is centred on its own column means. Passing calibration means
            // centres new or test samples the way the model does.
            mean = mean ?? Means(x);
            double[,] c = new double[n, p];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < p; j++)
                    c[i, j] = (x[i, j] - mean[j]) * (w == null ? 1 : w[j]);
            return c;
        }

        /// <summary>
        /// Eigenvalues (descending) and unit eigenvectors (rows) of Xc'Xc by cyclic Jacobi rotations: the right
        /// singular vectors of Xc, and the squared singular values.
        /// </summary>
        static double[] Eigen(double[,] xc, out double[][] vectors)
        {
            int n = xc.GetLength(0), p = xc.GetLength(1);
            // a accumulates the p x p cross-product Xc'Xc. v starts as the identity and collects
            // every rotation, so its columns end up as the eigenvectors.
            double[,] a = new double[p, p], v = new double[p, p];
            for (int j = 0; j < p; j++)
            {
                v[j, j] = 1;
                for (int k = 0; k < p; k++)
                    for (int i = 0; i < n; i++) a[j, k] += xc[i, j] * xc[i, k];
            }
            // Runs 50 sweeps; each sweep visits every off-diagonal pair (r, s) once.
            for (int sweep = 0; sweep < 50; sweep++)
                for (int r = 0; r < p - 1; r++)
                    for (int s = r + 1; s < p; s++)
                    {
                        // Skipping a pair that is already zero also avoids a division by zero in
                        // theta.
                        if (Math.Abs(a[r, s]) < 1e-300) continue;
                        double theta = (a[s, s] - a[r, r]) / (2 * a[r, s]);
                        // t is the smaller root of t² + 2θt - 1 = 0, which keeps the rotation
                        // angle within 45°. For example, a[r,r] = a[s,s] gives theta = 0, t = 1
                        // and c = sn = 1/√2, a 45° turn.
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), sn = t * c;
                        // Rotates rows r and s first; the loop below rotates columns r and s and
                        // applies the same turn to v. Together this is the similarity transform
                        // that zeroes a[r,s].
                        for (int k = 0; k < p; k++)
                        {
                            double ark = a[r, k], ask = a[s, k];
                            a[r, k] = c * ark - sn * ask; a[s, k] = sn * ark + c * ask;
                        }
                        for (int k = 0; k < p; k++)
                        {
                            double akr = a[k, r], aks = a[k, s];
                            a[k, r] = c * akr - sn * aks; a[k, s] = sn * akr + c * aks;
                            double vkr = v[k, r], vks = v[k, s];
                            v[k, r] = c * vkr - sn * vks; v[k, s] = sn * vkr + c * vks;
                        }
                    }
            // Sorting the diagonal in descending order puts the largest eigenvalue first. Each
            // vector is a column of v returned as a row, and its sign is arbitrary, so callers
            // compare up to sign.
            int[] order = Enumerable.Range(0, p).OrderByDescending(k => a[k, k]).ToArray();
            vectors = order.Select(k => Enumerable.Range(0, p).Select(j => v[j, k]).ToArray()).ToArray();
            return order.Select(k => a[k, k]).ToArray();
        }

        /// <summary>Sum of squares of the rows of xc left after taking out the first a of the unit vectors.</summary>
        static double Residual(double[,] xc, double[][] vectors, int a)
        {
            // For each row, subtracts its projection on each of the first a vectors in turn.
            // Because the vectors are orthonormal, this leaves the part outside their span. With a
            // = 0 the result is the total sum of squares of xc.
            double ss = 0;
            for (int i = 0; i < xc.GetLength(0); i++)
            {
                double[] e = Enumerable.Range(0, xc.GetLength(1)).Select(j => xc[i, j]).ToArray();
                for (int k = 0; k < a; k++)
                {
                    double t = e.Select((v, j) => v * vectors[k][j]).Sum();
                    for (int j = 0; j < e.Length; j++) e[j] -= t * vectors[k][j];
                }
                ss += e.Sum(v => v * v);
            }
            return ss;
        }

        static double[,] Rows(double[,] x, IEnumerable<int> rows)
        {
            // Copies the listed rows in the order given, so a repeated index gives a repeated row.
            int[] r = rows.ToArray();
            double[,] m = new double[r.Length, x.GetLength(1)];
            for (int i = 0; i < r.Length; i++)
                for (int j = 0; j < x.GetLength(1); j++) m[i, j] = x[r[i], j];
            return m;
        }

        static double[] Means(double[,] x)
        {
            // Column means: one average per column over all rows.
            return Enumerable.Range(0, x.GetLength(1)).Select(j => Enumerable.Range(0, x.GetLength(0)).Average(i => x[i, j])).ToArray();
        }

        static double[] Row(double[,] m, int i)
        {
            return Enumerable.Range(0, m.GetLength(1)).Select(j => m[i, j]).ToArray();
        }

        static void Near(double expected, double actual, double tol, string what)
        {
            // The tolerance is absolute; callers that need a relative one scale it by the expected
            // value.
            Assert.True(Math.Abs(actual - expected) <= tol, what + ": expected " + expected + ", got " + actual);
        }

        /// <summary>Loadings (rows) equal the vectors up to sign, and scores = Xc · loadings'.</summary>
        static void SameModel(double[,] xc, double[][] vectors, double[,] loadings, double[,] scores, string what)
        {
            for (int a = 0; a < loadings.GetLength(0); a++)
            {
                // The sign of the dot product of loading a with reference vector a lines the
                // reference up with whatever sign the result chose. Only 6 variables are compared.
                double sign = Math.Sign(Row(loadings, a).Select((v, j) => v * vectors[a][j]).Sum());
                for (int j = 0; j < 6; j++)
                    Near(sign * vectors[a][j], loadings[a, j], 2e-4, what + " loading " + (a + 1) + "," + j);
            }
            Scores(xc, loadings, scores, what);
        }

        static void Scores(double[,] xc, double[,] loadings, double[,] scores, string what)
        {
            // The score of sample i on component a is the dot product of its centred row with
            // loading row a.
            for (int a = 0; a < loadings.GetLength(0); a++)
                for (int i = 0; i < xc.GetLength(0); i++)
                    Near(Enumerable.Range(0, 6).Sum(j => xc[i, j] * loadings[a, j]), scores[i, a], 5e-4, what + " score " + i + "," + (a + 1));
        }

        /// <summary>The samples (0-based) of each cross-validation segment the result was made with.</summary>
        static List<List<int>> Segments(IResult r, int n)
        {
            // Each row of the segments matrix is one segment, and its entries are 1-based sample
            // numbers. After rounding and subtracting 1, values outside 0 to n-1 are dropped (a 0
            // entry becomes -1, for example) and repeats are removed.
            IMatrix seg = r.GetMatrix("segments");
            Assert.True(seg != null, "no segments");
            return Enumerable.Range(0, (int)seg.GetSize(0)).Select(s => Enumerable.Range(0, (int)seg.GetSize(1))
                .Select(c => (int)Math.Round(Convert.ToDouble(seg.GetElement(s, c))) - 1).Where(i => i >= 0 && i < n).Distinct().ToList()).ToList();
        }

        /// <summary>Selects the first plot option of the named result in the navigator, as a click on it does.</summary>
        static void ShowPlots(Oblevex.MainApplication app, IResult r, string option)
        {
            // Cast to the concrete navigator to reach its tree. Results are children of the first
            // root node, and Last takes the newest node with the result's name.
            var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
            TreeNode node = nav.tvwNavigator.Nodes[0].Nodes.Cast<TreeNode>().Last(n => n.Text == r.GetName()).Nodes["Plots"].Nodes[0];
            Assert.Equal(option, node.Text);
            nav.tvwNavigator.SelectedNode = node;
            // DoEvents lets the window handle the selection so the plots exist before they are
            // inspected.
            Application.DoEvents();
        }

        /// <summary>The points of every series of the scatter plots shown, as (x, y) pairs.</summary>
        static List<double[]> ScatterPoints(Oblevex.MainApplication app)
        {
            var points = new List<double[]>();
            // Collects points from every scatter plot shown and from each series of its first
            // chart group, so Plotted finds a point in whichever plot holds it.
            foreach (FlexScatterPlot plot in Descendants(app).OfType<FlexScatterPlot>())
                foreach (C1.Win.C1Chart.ChartDataSeries s in plot.flexChart.ChartGroups[0].ChartData.SeriesList)
                    for (int k = 0; k < s.X.Length; k++)
                        points.Add(new[] { Convert.ToDouble(s.X[k]), Convert.ToDouble(s.Y[k]) });
            return points;
        }

        static void Plotted(List<double[]> points, double x, double y, string what)
        {
            // Passes when any collected point is within 1e-4 of (x, y) in both coordinates.
            Assert.True(points.Any(p => Math.Abs(p[0] - x) < 1e-4 && Math.Abs(p[1] - y) < 1e-4), what + " (" + x + ", " + y + ") is not plotted");
        }

        [Fact]
        public void EvenlyDistributedSamplesMarkTheExtremeScores()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IResult r = RunPca(app, AddMatrix(app, "X", Make(20, 1)), 4, "Yes");
                double[,] scores = Get(r, "scores");
                ShowPlots(app, r, "PCA Overview");
                // The scores plot's Mark > Evenly Distributed Samples Only: by default 2 min/max samples of PC1.
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // Reflection on private fields picks the plot that holds a scores matrix, which is
                // the scores plot, and then its menu item.
                ChartBase plot = Descendants(app).OfType<FlexScatterPlot>().First(p => typeof(ChartBase).GetField("scoresMatrix", flags).GetValue(p) != null);
                var item = (ToolStripMenuItem)typeof(ChartBase).GetField("mnuContEvenlyDistributed", flags).GetValue(plot);
                // Registered before the click because the menu item opens this dialog.
                App.OnDialog("frmEvenlyDistributedSamples", f =>
                {
                    App.Find<RadioButton>(f, "rbtnMinMax").Checked = true;
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                item.PerformClick();
                // The expected marks are the 2 lowest and the 2 highest PC1 scores of the 20
                // samples. Both sides are sorted, so only the set of samples counts.
                List<int> order = Enumerable.Range(0, 20).OrderBy(i => scores[i, 0]).ToList();
                Assert.Equal(order.Take(2).Concat(order.Skip(18)).OrderBy(i => i), plot.GetSelection()[0].OrderBy(i => i));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void CrossValidatedPcaEqualsSvdAndViewerShowsTheScores()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x = Make(20, 1);
                // Twelve is added only so the selection can switch away from X and back.
                IMatrix mx = AddMatrix(app, "X", x), twelve = AddMatrix(app, "Twelve", Make(12, 2));
                IResult r = RunPca(app, mx, 4, "Yes", f =>
                {
                    // Another table first, then X again: full cross validation is redone for X's 20 samples.
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(twelve);
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(mx);
                });
                // Full cross validation on 20 samples means 20 segments of one sample each.
                Assert.Equal(20, Segments(r, 20).Count);
                double[,] xc = Center(x, null, null);
                double[][] vectors;
                double[] lambda = Eigen(xc, out vectors);
                double[,] loadings = Get(r, "xloadings"), scores = Get(r, "scores"), explained = Get(r, "expxtotal");
                // Loadings hold one row per component and one column per variable: 4 x 6.
                Assert.Equal(new[] { 4, 6 }, new[] { loadings.GetLength(0), loadings.GetLength(1) });
                SameModel(xc, vectors, loadings, scores, "PCA");
                // Calibration: the share of the sum of squares the first a components take; validation:
                // cross validation over the result's own segments, each segment left out of mean and model.
                double[] cv = new double[5];
                // For each segment, the model and the mean come from the other samples, and the
                // left-out samples are centred with those means. cv[a] then sums their residual
                // after a components, and cv[0] is their total.
                foreach (List<int> segment in Segments(r, 20))
                {
                    double[,] rest = Rows(x, Enumerable.Range(0, 20).Except(segment)), left = Rows(x, segment);
                    double[][] sub;
                    Eigen(Center(rest, null, null), out sub);
                    for (int a = 0; a <= 4; a++) cv[a] += Residual(Center(left, Means(rest), null), sub, a);
                }
                for (int a = 0; a <= 4; a++)
                {
                    // Row a of expxtotal holds the value for a components. Column 0 is
                    // calibration, the cumulative eigenvalue share, and row 0 is 0 %.
                    Near(100 * lambda.Take(a).Sum() / lambda.Sum(), explained[a, 0], 1e-3, "explained calibration variance " + a);
                    // Validation variance is 100 · (1 - cv[a] / cv[0]), measured against the
                    // left-out samples' own total.
                    Near(100 * (1 - cv[a] / cv[0]), explained[a, 1], 1e-2, "explained validation variance " + a);
                }
                Assert.True(explained[2, 0] > 95, "two latent directions carry the data");
                Console.WriteLine("PCA explained " + string.Join(" ", Enumerable.Range(0, 5).Select(a => explained[a, 0].ToString("F3") + "/" + explained[a, 1].ToString("F3"))));

                // The overview shows the scores and the loadings of PC1 against PC2.
                ShowPlots(app, r, "PCA Overview");
                // The overview plots PC1 against PC2 for both scores and loadings, so each pair is
                // looked up among all the points shown.
                List<double[]> points = ScatterPoints(app);
                for (int i = 0; i < 20; i++)
                    Plotted(points, scores[i, 0], scores[i, 1], "score " + i);
                for (int j = 0; j < 6; j++)
                    Plotted(points, loadings[0, j], loadings[1, j], "loading " + j);
            }
            finally
            {
                app.Close();
            }
        }

        /// <summary>Raw varimax criterion of the columns of h: Σ_a [Σ_j h⁴ - (Σ_j h²)² / p].</summary>
        static double Varimax(double[,] h)
        {
            // For each column, s4 - s2² / p over its p rows. Example with p = 2: column (1, 0)
            // gives 1 - 1/2 = 0.5, while (0.707, 0.707) gives 0.5 - 1/2 = 0. Loadings concentrated
            // on few variables score higher.
            double v = 0;
            for (int a = 0; a < h.GetLength(1); a++)
            {
                double s2 = 0, s4 = 0;
                for (int j = 0; j < h.GetLength(0); j++) { s2 += h[j, a] * h[j, a]; s4 += Math.Pow(h[j, a], 4); }
                v += s4 - s2 * s2 / h.GetLength(0);
            }
            return v;
        }

        /// <summary>The variables' loadings on two components (p x 2) turned by the angle.</summary>
        static double[,] Turn(double[,] l, double angle)
        {
            // Turns each variable's pair of loadings by the angle. A quarter turn swaps the
            // columns and flips a sign, which leaves Varimax unchanged.
            double c = Math.Cos(angle), sn = Math.Sin(angle);
            double[,] h = new double[l.GetLength(0), 2];
            for (int j = 0; j < l.GetLength(0); j++) { h[j, 0] = c * l[j, 0] + sn * l[j, 1]; h[j, 1] = -sn * l[j, 0] + c * l[j, 1]; }
            return h;
        }

        [Fact]
        public void VarimaxWithTestSetValidation()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x = Make(20, 1), test = Make(8, 3);
                IMatrix mtest = AddMatrix(app, "Test", test);
                IResult r = RunPca(app, AddMatrix(app, "X", x), 2, "No", f =>
                {
                    // The SVD algorithm, varimax rotation and test-set validation are chosen, and
                    // the second selector gets the test matrix.
                    App.Find<RadioButton>(f, "rbtnSVD").Checked = true;
                    App.Find<RadioButton>(f, "rbtnVarimax").Checked = true;
                    App.Find<RadioButton>(f, "rbtnTestset").Checked = true;
                    App.Find<UnscDataSelector>(f, "testDataSelector").SetMatrix(mtest);
                });
                Assert.Equal("1", r.GetMetadata("rotationmethod"));
                double[,] xc = Center(x, null, null);
                double[][] vectors;
                Eigen(xc, out vectors);
                // Varimax with Kaiser normalization: the angle that maximizes the criterion of the variables'
                // loadings scaled to unit length, found by search, turns the unscaled loadings.
                double[,] l = new double[6, 2], kaiser = new double[6, 2];
                // l holds the first two eigenvectors as columns. kaiser scales each variable's row
                // to unit length by dividing by its length h.
                for (int j = 0; j < 6; j++)
                {
                    l[j, 0] = vectors[0][j]; l[j, 1] = vectors[1][j];
                    double h = Math.Sqrt(l[j, 0] * l[j, 0] + l[j, 1] * l[j, 1]);
                    kaiser[j, 0] = l[j, 0] / h; kaiser[j, 1] = l[j, 1] / h;
                }
                double best = 0;
                // Search from coarse to fine. The first pass covers 0 to π/2, one quarter turn, in
                // steps of 1e-3. Each later pass searches ±the previous step around the best angle
                // with a step 100 times smaller: 1e-5, then 1e-7. The loop stops when the step
                // would be 1e-9.
                for (double step = 1e-3, from = 0, to = Math.PI / 2; step > 1e-8; from = best - step, to = best + step, step /= 100)
                    for (double angle = from; angle <= to; angle += step)
                        if (Varimax(Turn(kaiser, angle)) > Varimax(Turn(kaiser, best))) best = angle;
                // The angle found on the Kaiser-scaled loadings turns the unscaled loadings.
                double[,] rotated = Turn(l, best), loadings = Get(r, "xloadings");
                Assert.True(Varimax(Turn(kaiser, best)) > Varimax(kaiser) + 1e-3, "the rotation raises the criterion");
                // The rotated components in the result's order and sign.
                for (int a = 0; a < 2; a++)
                {
                    // The rotated columns and the result's loadings are unit vectors, so these dot
                    // products are cosines. The larger one in magnitude picks the matching column,
                    // and its sign fixes the orientation.
                    double[] cos = Enumerable.Range(0, 2).Select(b => Enumerable.Range(0, 6).Sum(j => rotated[j, b] * loadings[a, j])).ToArray();
                    int match = Math.Abs(cos[0]) > Math.Abs(cos[1]) ? 0 : 1;
                    for (int j = 0; j < 6; j++)
                        Near(Math.Sign(cos[match]) * rotated[j, match], loadings[a, j], 2e-4, "rotated loading " + (a + 1) + "," + j);
                }
                // Rotated scores are still the centred data times the (rotated) loadings.
                Scores(xc, loadings, Get(r, "scores"), "rotated");
                // Test set: centred with the calibration means; residuals after the first a (unrotated) components.
                double[,] explained = Get(r, "expxtotal"), tc = Center(test, Means(x), null);
                // At a = 2 the rotated pair spans the same plane as the unrotated one, so the
                // residual is the same; a = 1 uses the first unrotated component.
                for (int a = 0; a <= 2; a++)
                    Near(100 * (1 - Residual(tc, vectors, a) / Residual(tc, vectors, 0)), explained[a, 1], 1e-2, "explained test-set variance " + a);
                // The stored test matrix has one row per test sample, 8 here.
                Assert.Equal(8, r.GetMatrix("xtest").GetSize(0));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void UncertaintyTestWithWeightsOneOverSDev()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x = Make(20, 1);
                IResult r = RunPca(app, AddMatrix(app, "X", x), 4, "No", f =>
                {
                    // On its own tab: a button on a hidden tab page takes no click.
                    App.Find<TabControl>(f, "tabPCA").SelectedTab = App.Find<TabPage>(f, "tpWeights");
                    // Inside the weights control, all variables are selected and the
                    // standard-deviation option is set with A = 1 and B = 0. The weights expected
                    // below are 1 / standard deviation.
                    Control w = App.Find<Control>(f, "weightsControl");
                    App.Find<Button>(w, "btnAll").PerformClick();
                    App.Find<RadioButton>(w, "rbtSDev").Checked = true;
                    App.Find<TextBox>(w, "txtDevA").Text = "1";
                    App.Find<TextBox>(w, "txtDevB").Text = "0";
                    App.Find<Button>(w, "btnUpdate").PerformClick();
                    // The uncertainty test is run on 1 component.
                    App.Find<CheckBox>(f, "chkUncertaintyTest").Checked = true;
                    App.Find<RadioButton>(f, "rbtnNumPCs").Checked = true;
                    App.Find<NumericControl>(f, "nupdnJKPC").Value = 1;
                });
                // Sample standard deviation with divisor n - 1 = 19.
                double[] mean = Means(x), sdev = Enumerable.Range(0, 6).Select(j => Math.Sqrt(Enumerable.Range(0, 20).Sum(i => Math.Pow(x[i, j] - mean[j], 2)) / 19)).ToArray();
                double[] w1 = sdev.Select(v => 1 / v).ToArray();
                double[,] weights = Get(r, "xweights");
                // A relative tolerance, 1e-4 of each weight.
                for (int j = 0; j < 6; j++) Near(w1[j], weights[0, j], 1e-4 * w1[j], "weight " + j);
                // Weighted centring: mean subtracted, then multiplied by the weight.
                double[,] xc = Center(x, null, w1);
                double[][] vectors;
                double[] lambda = Eigen(xc, out vectors);
                double[,] loadings = Get(r, "xloadings");
                SameModel(xc, vectors, loadings, Get(r, "scores"), "weighted PCA");
                Near(100 * lambda.Take(4).Sum() / lambda.Sum(), Get(r, "expxtotal")[4, 0], 1e-3, "explained weighted variance");
                // Jack-knife of the PC1 loadings over the result's cross-validation segments: each segment's model
                // (without its samples, same weights) turned to the full model's sign; variance (M-1)/M Σ (p_m - p)².
                double[] variance = new double[6];
                // M is the segment count, 20 here, so each squared deviation is multiplied by
                // 19/20. The sign aligns each sub-model's PC1 with the full model's loadings
                // before the difference is taken.
                List<List<int>> segments = Segments(r, 20);
                foreach (List<int> segment in segments)
                {
                    double[][] sub;
                    Eigen(Center(Rows(x, Enumerable.Range(0, 20).Except(segment)), null, w1), out sub);
                    double sign = Math.Sign(sub[0].Select((v, j) => v * loadings[0, j]).Sum());
                    for (int j = 0; j < 6; j++) variance[j] += Math.Pow(sign * sub[0][j] - loadings[0, j], 2) * (segments.Count - 1) / segments.Count;
                }
                double[,] jkVar = Get(r, "jackvarloadings"), pValues = Get(r, "jacksignifloadings");
                for (int j = 0; j < 6; j++)
                {
                    // Relative tolerance plus 1e-9, so a variance of exactly zero does not require
                    // an exact match.
                    Near(variance[j], jkVar[0, j], 1e-3 * variance[j] + 1e-9, "jack-knife variance " + j);
                    // Significant at 5 % when |p| / s exceeds t(0.975, 19) = 2.093.
                    double t = Math.Abs(loadings[0, j]) / Math.Sqrt(variance[j]);
                    // Checked only when t is more than 0.05 from 2.093, where a small difference
                    // in variance cannot flip the decision. There, p < 0.05 must hold exactly when
                    // t > 2.093.
                    if (Math.Abs(t - 2.093) > 0.05) Assert.True(pValues[0, j] < 0.05 == t > 2.093, "p-value " + j + ": " + pValues[0, j] + " with t " + t);
                    Console.WriteLine("uncertainty test: variable " + j + " loading " + loadings[0, j].ToString("F4") + " t " + t.ToString("F2") + " p " + pValues[0, j]);
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void ProjectedScoresAreCentredNewDataTimesLoadings()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] x = Make(20, 1), xnew = Make(5, 4);
                IResult model = RunPca(app, AddMatrix(app, "X", x), 4, "No");
                IMatrix mnew = AddMatrix(app, "New", xnew);
                Run(app, "ELROTIA.Plugins.Predict.PCProject", "frmProject", "Yes", f =>
                {
                    ComboBox models = App.Find<ComboBox>(f, "cmbModels");
                    // Picks the model by its name in the list.
                    models.SelectedIndex = models.Items.IndexOf(model.GetName());
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(mnew);
                    // Index 3 of the component list; the projection is then required to have 4
                    // score columns.
                    App.Find<ComboBox>(f, "cmbComponents").SelectedIndex = 3;
                });
                IResult proj = LastResult(app, "projection");
                Assert.NotNull(proj);
                double[,] loadings = Get(model, "xloadings"), projected = Get(proj, "xscoresproj");
                Assert.Equal(new[] { 5, 4 }, new[] { projected.GetLength(0), projected.GetLength(1) });
                // New samples are centred with the model's stored means and then multiplied by the
                // model's loadings.
                Scores(Center(xnew, Row(Get(model, "xmeans"), 0), null), loadings, projected, "projected");
                // The projection's Hotelling's T² limits are those of the model's 20 calibration samples.
                double[,] modelLim = Get(model, "hotellingt2lim"), projLim = Get(proj, "hotellingt2lim");
                // Compares 6 x 4 limits with a relative tolerance of 1e-3.
                for (int r = 0; r < 6; r++)
                    for (int a = 0; a < 4; a++)
                        Near(modelLim[r, a], projLim[r, a], 1e-3 * modelLim[r, a], "T² limit " + r + "," + a);
                // The projection viewer's overview shows them among the model's scores.
                ShowPlots(app, proj, "Projection Overview");
                // Only the projected points are looked for; the model's scores share the plot.
                List<double[]> points = ScatterPoints(app);
                for (int i = 0; i < 5; i++)
                    Plotted(points, projected[i, 0], projected[i, 1], "projected score " + i);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void DialogKeepsComponentsWithinWhatTheSamplesAllow()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // 6 samples, full cross validation: at most 6 - 1 (centring) - 1 (segment) = 4 components.
                double[,] five = new double[6, 5];
                // Values cycle through 1 to 7, for example row 0 is 1..5 and row 1 is 6, 7, 1, 2,
                // 3. This gives a matrix with 5 variables where the data has 6.
                for (int i = 0; i < 6; i++) for (int j = 0; j < 5; j++) five[i, j] = (i * 5 + j) % 7 + 1;
                IMatrix x = AddMatrix(app, "Few", Make(6, 5)), wide = AddMatrix(app, "Wide", five);
                App.OnDialog("PCADialog", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(x);
                    App.Find<CheckBox>(f, "chkCenter").Checked = true;
                    App.Find<RadioButton>(f, "rbtnCross").Checked = true;
                    NumericControl pcs = App.Find<NumericControl>(f, "nupdnMaxPCs");
                    // Six samples, centring and full cross validation leave 4 components at most.
                    Assert.Equal(4, pcs.Maximum);
                    // Typing 9 is clamped to the maximum, 4.
                    pcs.Text = "9";
                    Assert.Equal(4, pcs.Value);
                    // A test set with other variables than the data is refused: OK stays disabled.
                    App.Find<RadioButton>(f, "rbtnTestset").Checked = true;
                    App.Find<UnscDataSelector>(f, "testDataSelector").SetMatrix(wide);
                    Assert.False(App.Find<Button>(f, "btnOK").Enabled, "OK with a test set of 5 variables");
                    // Cancel closes the dialog without a job, so no result is added.
                    App.Find<Button>(f, "btnCancel").PerformClick();
                });
                // The count is read before RunPlugin, and the handler registered above runs during
                // that call and cancels. An unchanged count shows that nothing was computed.
                int results = app.GetProject().GetResultCount();
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PCA");
                Assert.Equal(results, app.GetProject().GetResultCount());
            }
            finally
            {
                app.Close();
            }
        }
    }
}
