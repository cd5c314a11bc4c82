/*
 * Drives each Transform-menu plugin through the main window and checks its output against values
 * the test computes itself. AddMatrix puts a made matrix into the project as a result and selects
 * its navigator node. Run, through Dialog, registers a handler for the plugin's dialog and runs
 * the plugin; the handler loads the input into the data selector, sets controls reached by field
 * name through Get, and presses OK, and Run returns the matrix the plugin appended. Dialog is also
 * used on its own by tests that expect OK to be disabled, and Auto calls a plugin's ApplyTransform
 * directly with parsed settings. Each test starts its own application and closes it in finally.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    /// <summary>The transforms of the Transform menu, each run from the main window on a made matrix.</summary>
    public class TransformTests
    {
        /// <summary>Puts a matrix into the project as Insert > Matrix does: a result holding it as root.</summary>
        static IMatrix AddMatrix(Oblevex.MainApplication app, string name, double[,] data)
        {
            // Elements are copied one by one into a Double matrix with the array's row and column
            // counts.
            IMatrix m = new Matrix(name, DataType.Double, data.GetLength(0), data.GetLength(1));
            for (int i = 0; i < data.GetLength(0); i++)
                for (int j = 0; j < data.GetLength(1); j++)
                    m.SetElement(data[i, j], i, j);
            m.SetMetadata("viewer", "grideditor");
            IResult result = new Result(name);
            result.AddRootNode(new Node(m));
            app.AddResult(result);
            // Pumping events lets the window take in the new result, so its node is in the
            // navigator before Select searches for it.
            Application.DoEvents();
            // Selecting here makes the most recently added matrix the selected one when a plugin
            // is next run.
            Select(app, m);
            return m;
        }

        /// <summary>Selects the matrix's node in the project navigator, as a click on it does.</summary>
        static void Select(Oblevex.MainApplication app, IMatrix m)
        {
            // The tree view is reached by casting the navigator to the concrete ProjectNavigator
            // type.
            TreeView tree = ((ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator()).tvwNavigator;
            // The search covers every level of the tree through Nodes and matches by reference the
            // matrix held in a TabNodeAssociation tag. First throws if no node holds this matrix.
            TreeNode node = Nodes(tree.Nodes).First(n => n.Tag is TabNodeAssociation && ((TabNodeAssociation)n.Tag).Item == m);
            // Setting SelectedNode and then pumping events stands in for a click, so selection
            // handling queued on the window runs before the test continues.
            tree.SelectedNode = node;
            Application.DoEvents();
        }

        /// <summary>
        /// Yields every node in depth-first pre-order: each node, then all of its descendants, then
        /// its next sibling. For a root A with children B and C, the order is A, B, C.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in Nodes(n.Nodes)) yield return c;
            }
        }

        /// <summary>
        /// Clicks the transform's menu item; its dialog gets the matrix in its data selector, fill sets the rest,
        /// then OK. Returns the matrix the program added to the project.
        /// </summary>
        static IMatrix Run(Oblevex.MainApplication app, string plugin, string dialog, IMatrix input, Action<Form> fill)
        {
            // The count is taken before the plugin runs, so a transform that adds no matrix, or
            // more than one, fails the assertion below.
            int before = app.GetProject().GetMatrixCount();
            bool refused = Dialog(app, plugin, dialog, input, fill);
            // A disabled OK means the dialog rejected the input or settings, and Run only serves
            // cases where the dialog should accept them.
            Assert.False(refused, dialog + " refuses the input");
            IProject p = app.GetProject();
            Assert.True(p.GetMatrixCount() == before + 1, plugin + " added no matrix");
            // The new matrix is taken as the last one in the project, so this relies on the plugin
            // appending its output.
            return p.GetMatrix(p.GetMatrixCount() - 1);
        }

        /// <summary>Opens the dialog as Run does; clicks OK if it is enabled, else Cancel. Returns true if OK was disabled.</summary>
        static bool Dialog(Oblevex.MainApplication app, string plugin, string dialog, IMatrix input, Action<Form> fill)
        {
            // The handler writes refused and the code reads it after RunPlugin returns. It stays
            // false when dialog is null or the handler does not run.
            bool refused = false;
            // The handler is registered before the plugin runs, so it is in place when the named
            // dialog opens.
            if (dialog != null) App.OnDialog(dialog, f =>
            {
                // Controls.Find with true also searches nested containers. If the dialog has no
                // control named unscDataSelector, or input is null, fill has to set the data.
                Control[] sel = f.Controls.Find("unscDataSelector", true);
                if (sel.Length > 0 && input != null) ((UnscDataSelector)sel[0]).SetMatrix(input);
                if (fill != null) fill(f);
                // Events are pumped after filling so that OK's Enabled state reflects the values
                // just set.
                Application.DoEvents();
                Button ok = (Button)f.AcceptButton;
                // When OK is disabled, Cancel is pressed instead, so a refusal is recorded without
                // forcing the transform through.
                refused = !ok.Enabled;
                ((Button)(refused ? f.CancelButton : ok)).PerformClick();
            });
            // The short plugin name gets the transform prefix; for example, SNV becomes
            // ELROTIA.Plugins.Transform.SNV.
            App.RunPlugin(app, "ELROTIA.Plugins.Transform." + plugin);
            return refused;
        }

        /// <summary>A control of the dialog by its field name (some dialogs build their controls without names).</summary>
        static T Get<T>(Form f, string field) where T : class
        {
            // GetType gives the dialog's concrete class. With NonPublic | Instance, this finds
            // private fields declared on that class but not private fields of its base classes.
            System.Reflection.FieldInfo fi = f.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // A renamed or missing field fails here with its name, rather than later as a null
            // reference.
            Assert.True(fi != null, "no field " + field);
            // The cast throws if the field's value is not a T.
            return (T)fi.GetValue(f);
        }

        static double At(IMatrix m, int i, int j)
        {
            return Convert.ToDouble(m.GetElement(i, j));
        }

        static void Near(double expected, double actual, double tol, string what)
        {
            // The check is absolute: it passes when the difference is at most tol. The message
            // gives the label, the expected value and the actual value for the failing cell.
            Assert.True(Math.Abs(actual - expected) <= tol, what + ": expected " + expected + ", got " + actual);
        }

        // Three spectra-like rows of 7 variables.
        static readonly double[,] Spectra =
        {
            { 1, 2, 4, 7, 5, 3, 2 },
            { 2, 3, 6, 10, 8, 5, 3 },
            { 0.5, 1.5, 3, 5, 4, 2.5, 1 },
        };

        [Fact]
        public void SnvCentersAndScalesEachRow()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                // SNV's dialog needs nothing beyond the input, so fill is null.
                IMatrix y = Run(app, "SNV", "frmSNV", x, null);
                Assert.Equal(3, y.GetSize(0));
                Assert.Equal(7, y.GetSize(1));
                for (int i = 0; i < 3; i++)
                {
                    double mean = 0, ss = 0;
                    for (int j = 0; j < 7; j++) mean += Spectra[i, j] / 7;
                    for (int j = 0; j < 7; j++) ss += (Spectra[i, j] - mean) * (Spectra[i, j] - mean);
                    // The sample standard deviation over 7 variables divides by 6. Row 0 sums to
                    // 24, so its mean is about 3.4286, and its first expected value is (1 −
                    // 3.4286) / sd.
                    double sd = Math.Sqrt(ss / 6);
                    for (int j = 0; j < 7; j++)
                        Near((Spectra[i, j] - mean) / sd, At(y, i, j), 1e-5, "SNV[" + i + "," + j + "]");
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void SavitzkyGolayFirstDerivativeOfQuadratic()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // y = 3 + 0.5 j - 0.25 j^2 (row 0) and y = -1 + 2 j + 0.1 j^2 (row 1), j = 0..11
                double[,] q = new double[2, 12];
                // Both rows are exact quadratics, so a second-order fit recovers their
                // derivatives, 0.5 − 0.5 j and 2 + 0.2 j, up to rounding.
                for (int j = 0; j < 12; j++) { q[0, j] = 3 + 0.5 * j - 0.25 * j * j; q[1, j] = -1 + 2 * j + 0.1 * j * j; }
                IMatrix x = AddMatrix(app, "Quadratic", q);
                IMatrix y = Run(app, "DerivativeSGolay", "frmDerivativeSGolay", x, f =>
                {
                    Get<ComboBox>(f, "cmbDerivativeOrder").SelectedIndex = 0;
                    Get<NumericControl>(f, "nupdnPolynomialOrder").Value = 2;
                    Get<NumericControl>(f, "nupdnLeftPoints").Value = 2;
                    Get<NumericControl>(f, "nupdnRightPoints").Value = 2;
                    Get<CheckBox>(f, "chkPreview").Checked = true;   // the output is then the previewed one
                });
                Assert.Equal(12, y.GetSize(1));
                // With 2 points on each side, only j = 2 to 9 have a full 5-point window, so the
                // two points at each end are not checked. At j = 4, row 0 expects 0.5 − 2 = −1.5.
                for (int j = 2; j < 10; j++)
                {
                    Near(0.5 - 0.5 * j, At(y, 0, j), 1e-4, "d/dj row 0 at " + j);
                    Near(2 + 0.2 * j, At(y, 1, j), 1e-4, "d/dj row 1 at " + j);
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void SavitzkyGolayWindowWiderThanDataIsRefused()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                // The count taken before is compared afterwards to show that the refused dialog
                // added no matrix.
                int before = app.GetProject().GetMatrixCount();
                bool refused = Dialog(app, "DerivativeSGolay", "frmDerivativeSGolay", x, f =>
                {
                    Get<NumericControl>(f, "nupdnLeftPoints").Value = 4;
                    Get<NumericControl>(f, "nupdnRightPoints").Value = 4;   // 9 points > 7 variables
                });
                Assert.True(refused, "OK stays enabled for a window of 9 points on 7 variables");
                Assert.Equal(before, app.GetProject().GetMatrixCount());
            }
            finally { app.Close(); }
        }

        static double[] Column(double[,] d, int j)
        {
            // Copies column j of a 2-D array into a vector, one entry per row.
            return Enumerable.Range(0, d.GetLength(0)).Select(i => d[i, j]).ToArray();
        }

        // center: 0 none, 1 mean, 2 median, 3 minimum; scale: 0 none, 1 standard deviation, 3 range
        [Theory]
        [InlineData(1, 1)]
        [InlineData(2, 0)]
        [InlineData(3, 3)]
        public void CenterAndScaleEachVariable(int center, int scale)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] d = { { 1, 10, 3 }, { 4, 12, 3.5 }, { 2, 20, 9 }, { 7, 11, 4 }, { 5, 16, 2 } };
                IMatrix x = AddMatrix(app, "Data", d);
                IMatrix y = Run(app, "CenterAndScale", "frmCenterAndScale", x, f =>
                {
                    Get<ComboBox>(f, "cmbCenter").SelectedIndex = center;
                    Get<ComboBox>(f, "cmbScale").SelectedIndex = scale;
                });
                for (int j = 0; j < 3; j++)
                {
                    double[] c = Column(d, j);
                    double[] sorted = c.OrderBy(v => v).ToArray();
                    double mean = c.Average();
                    // With 5 values per column, the median is sorted[2] and the minimum is
                    // sorted[0].
                    double sub = center == 1 ? mean : center == 2 ? sorted[2] : center == 3 ? sorted[0] : 0;
                    // The standard deviation divides by 4 (n − 1), and the range is sorted[4] −
                    // sorted[0]. Column 0 (1, 4, 2, 7, 5) sorts to 1, 2, 4, 5, 7, so with center 3
                    // and scale 3, row 3 expects (7 − 1) / 6 = 1.
                    double div = scale == 1 ? Math.Sqrt(c.Sum(v => (v - mean) * (v - mean)) / 4) : scale == 3 ? sorted[4] - sorted[0] : 1;
                    for (int i = 0; i < 5; i++)
                        Near((d[i, j] - sub) / div, At(y, i, j), 1e-5, "[" + i + "," + j + "]");
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void DetrendRemovesLinearFitOfEachRow()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                // Polynomial order 1 asks for a straight-line fit to each row.
                IMatrix y = Run(app, "Detrend", "frmDetrend", x, f => Get<NumericControl>(f, "nupdnPolynomialOrder").Value = 1);
                for (int i = 0; i < 3; i++)
                {
                    // least-squares line of row i against the variable index
                    double mx = 3, my = Enumerable.Range(0, 7).Average(j => Spectra[i, j]);
                    // mx = 3 is the mean of indices 0 to 6, and 28 is the sum of (j − 3)² over
                    // them (9 + 4 + 1 + 0 + 1 + 4 + 9). So b is the least-squares slope and a is
                    // the intercept.
                    double sxy = Enumerable.Range(0, 7).Sum(j => (j - mx) * (Spectra[i, j] - my));
                    double b = sxy / 28, a = my - b * mx;
                    for (int j = 0; j < 7; j++)
                        Near(Spectra[i, j] - (a + b * j), At(y, i, j), 1e-4, "[" + i + "," + j + "]");
                }
            }
            finally { app.Close(); }
        }

        [Theory]
        [InlineData("rbtnMean")]
        [InlineData("rbtnMax")]
        [InlineData("rbtnRange")]
        [InlineData("rbtnArea")]
        [InlineData("rbtnUnit")]
        [InlineData("rdoPeak")]
        public void NormalizeDividesEachRow(string type)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "Normalize", "frmNormalizeTypeSelection", x, f =>
                {
                    // The radio button's field name selects the normalization. For rdoPeak the
                    // position 4 counts from 1, since r[3] is used below.
                    Get<RadioButton>(f, type).Checked = true;
                    if (type == "rdoPeak") Get<NumericUpDown>(f, "updownPeak").Value = 4;   // the 4th variable, the peak
                });
                for (int i = 0; i < 3; i++)
                {
                    double[] r = Enumerable.Range(0, 7).Select(j => Spectra[i, j]).ToArray();
                    // The divisors are the mean, the maximum, max − min, the sum of absolute
                    // values, the Euclidean length, or the 4th value. Normalized by peak, row 0 is
                    // divided by 7, so its 4th value becomes 1.
                    double div = type == "rbtnMean" ? r.Average() : type == "rbtnMax" ? r.Max() : type == "rbtnRange" ? r.Max() - r.Min()
                        : type == "rbtnArea" ? r.Sum(Math.Abs) : type == "rbtnUnit" ? Math.Sqrt(r.Sum(v => v * v)) : r[3];
                    for (int j = 0; j < 7; j++)
                        Near(r[j] / div, At(y, i, j), 1e-5, type + "[" + i + "," + j + "]");
                }
            }
            finally { app.Close(); }
        }

        // offset: each row minus its minimum; linear: minus the line through variables 1 and 7
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BaselineOffsetAndLinear(bool offset)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "Baseline", "frmBaseline", x, f =>
                {
                    Get<CheckBox>(f, "chkBaselineOffset").Checked = offset;
                    // The two corrections are set opposite to each other, so each case applies
                    // only one of them.
                    Get<CheckBox>(f, "chkLinearBaselineCorrection").Checked = !offset;
                    // Variables 1 and 7 are the first and last of the 7, which are indices 0 and 6
                    // below.
                    if (!offset) { Get<NumericControl>(f, "nupdnFirstVariable").Value = 1; Get<NumericControl>(f, "nupdnSecondVariable").Value = 7; }
                });
                for (int i = 0; i < 3; i++)
                {
                    double min = Enumerable.Range(0, 7).Min(j => Spectra[i, j]);
                    for (int j = 0; j < 7; j++)
                    {
                        // For row 0, the line runs from 1 at j = 0 to 2 at j = 6. At j = 3 it is
                        // 1.5, so 7 becomes 5.5. The offset case subtracts the row minimum, which
                        // is 1 for row 0.
                        double line = Spectra[i, 0] + (Spectra[i, 6] - Spectra[i, 0]) * j / 6;
                        Near(Spectra[i, j] - (offset ? min : line), At(y, i, j), 1e-5, "[" + i + "," + j + "]");
                    }
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void MovingAverageOfThreePoints()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "MovingAverage", "frmMovingAverage", x, f => Get<NumericControl>(f, "nupdnSegmentSize").Value = 3);
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 7; j++)
                    {
                        int from = Math.Max(0, j - 1), to = Math.Min(6, j + 1);   // the window is cut at the ends
                        // At j = 0 only indices 0 and 1 are averaged, so row 0 gives (1 + 2) / 2 =
                        // 1.5. Inside the row, 3 values are averaged.
                        double mean = Enumerable.Range(from, to - from + 1).Average(k => Spectra[i, k]);
                        Near(mean, At(y, i, j), 1e-5, "[" + i + "," + j + "]");
                    }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void SavitzkyGolaySmoothingFivePointQuadratic()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "SmoothingSGolay", "frmSmoothingSGolay", x, f =>
                {
                    Get<NumericControl>(f, "nupdnPolynomialOrder").Value = 2;
                    Get<NumericControl>(f, "nupdnLeftPoints").Value = 2;
                    Get<NumericControl>(f, "nupdnRightPoints").Value = 2;
                });
                double[] w = { -3, 12, 17, 12, -3 };   // the tabulated 5-point quadratic weights, over 35
                // Only j = 2 to 4 have full windows on 7 variables. Row 0 at j = 3 gives (−6 + 48
                // + 119 + 60 − 9) / 35 = 212 / 35 ≈ 6.057.
                for (int i = 0; i < 3; i++)
                    for (int j = 2; j < 5; j++)
                        Near(Enumerable.Range(0, 5).Sum(k => w[k] * Spectra[i, j - 2 + k]) / 35, At(y, i, j), 1e-4, "[" + i + "," + j + "]");
            }
            finally { app.Close(); }
        }

        [Theory]
        [InlineData("rbtnAbsToRef")]
        [InlineData("rbtnRefToAbs")]
        [InlineData("rbtnRefToKM")]
        public void SpectroscopicConversions(string type)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] d = { { 0.1, 0.5, 0.9 }, { 0.25, 0.75, 0.05 } };
                IMatrix x = AddMatrix(app, "Spectra", d);
                IMatrix y = Run(app, "Spectroscopic", "frmSpectroscopic", x, f => Get<RadioButton>(f, type).Checked = true);
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        double v = d[i, j];
                        // Absorbance to reflectance is 10^−v, reflectance to absorbance is −log10
                        // v, and Kubelka-Munk is (1 − v)² / (2v). For v = 0.1 these give about
                        // 0.794, 1 and 4.05.
                        double e = type == "rbtnAbsToRef" ? Math.Pow(10, -v) : type == "rbtnRefToAbs" ? -Math.Log10(v) : (1 - v) * (1 - v) / (2 * v);
                        // The tolerance grows with the expected value once its size exceeds 1, so
                        // 4.05 is checked to within 4.05e-5.
                        Near(e, At(y, i, j), 1e-5 * Math.Max(1, Math.Abs(e)), type + "[" + i + "," + j + "]");
                    }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void TransposeSwapsRowsAndColumns()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                // A null dialog name registers no handler, so the plugin is run with no dialog to
                // fill.
                IMatrix y = Run(app, "Transpose", null, x, null);
                Assert.Equal(7, y.GetSize(0));
                Assert.Equal(3, y.GetSize(1));
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 7; j++)
                        Near(Spectra[i, j], At(y, j, i), 1e-9, "[" + j + "," + i + "]");
            }
            finally { app.Close(); }
        }

        [Fact]
        public void MscAgainstTheMeanSpectrum()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "EMSC", "frmEMSC", x, f => Get<RadioButton>(f, "rbtnFullMSC").Checked = true);
                // m is the mean spectrum, the column means over the 3 rows. mm and smm are its
                // average and its sum of squared deviations, and every row's regression shares
                // them.
                double[] m = Enumerable.Range(0, 7).Select(j => Enumerable.Range(0, 3).Average(i => Spectra[i, j])).ToArray();
                double mm = m.Average(), smm = m.Sum(v => (v - mm) * (v - mm));
                for (int i = 0; i < 3; i++)
                {
                    // row i = a + b * mean spectrum, by least squares; corrected = (row - a) / b
                    double mx = Enumerable.Range(0, 7).Average(j => Spectra[i, j]);
                    // b is the slope and a the intercept when the row is regressed on m by least
                    // squares.
                    double b = Enumerable.Range(0, 7).Sum(j => (m[j] - mm) * (Spectra[i, j] - mx)) / smm, a = mx - b * mm;
                    for (int j = 0; j < 7; j++)
                        Near((Spectra[i, j] - a) / b, At(y, i, j), 1e-4, "[" + i + "," + j + "]");
                }
            }
            finally { app.Close(); }
        }

        // spectra = a + b ref + d bad + c j + e j^2 exactly: EMSC with the reference and the bad spectrum
        // (bad weight 1, channel and squared channel modelled and subtracted) gives back the reference
        [Fact]
        public void EmscRemovesTheBadSpectrum()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[] r = { 1, 3, 2, 5, 4, 6, 3, 2, 1 }, bad = { 0, 0, 1, 4, 6, 4, 1, 0, 0 };
                // Each row of k holds that row's offset, reference weight, interferent weight,
                // linear channel coefficient and squared channel coefficient, in the order used in
                // the loop below.
                double[,] k = { { 0.5, 1.2, 0.3, 0.1, 0.02 }, { -0.2, 0.8, 1.5, -0.05, 0 }, { 1, 2, -0.7, 0.2, -0.01 } };
                double[,] s = new double[3, 9];
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 9; j++)
                        s[i, j] = k[i, 0] + k[i, 1] * r[j] + k[i, 2] * bad[j] + k[i, 3] * j + k[i, 4] * j * j;
                // Reference and interferent are added as separate one-row results. Spectra is
                // added last, so it is the selected node when the plugin runs.
                IMatrix rm = AddMatrix(app, "Reference", new double[,] { { 1, 3, 2, 5, 4, 6, 3, 2, 1 } });
                IMatrix bm = AddMatrix(app, "Interferent", new double[,] { { 0, 0, 1, 4, 6, 4, 1, 0, 0 } });
                IMatrix x = AddMatrix(app, "Spectra", s);
                IMatrix y = Run(app, "EMSC", "frmEMSC", x, f =>
                {
                    Get<CheckBox>(f, "chkEMSC").Checked = true;
                    Get<CheckBox>(f, "chkReferenceSpectrum").Checked = true;
                    // The reference and interferent selectors are set directly, apart from the
                    // main data selector, which Dialog fills with x.
                    Get<UnscDataSelector>(f, "udsRefSpectra").SetMatrix(rm);
                    Get<CheckBox>(f, "chkBadSpectra").Checked = true;
                    Get<UnscDataSelector>(f, "udsBadSpectra").SetMatrix(bm);
                });
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 9; j++)
                        Near(r[j], At(y, i, j), 1e-3, "[" + i + "," + j + "]");
            }
            finally { app.Close(); }
        }

        [Fact]
        public void WeightsOneOverStandardDeviation()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "Weights", "frmWeights", x, f =>
                {
                    Control w = Get<Control>(f, "weightControl");
                    App.Find<Button>(w, "btnAll").PerformClick();
                    // Leaving Constant with "-" (the key filter lets it in), then A/(SDev+B) with B empty.
                    App.Find<TextBox>(w, "txtConstant").Text = "-";
                    App.Find<RadioButton>(w, "rbtPassify").Checked = true;
                    App.Find<RadioButton>(w, "rbtSDev").Checked = true;
                    App.Find<TextBox>(w, "txtDevB").Text = "";
                    App.Find<RadioButton>(w, "rbtPassify").Checked = true;
                    App.Find<RadioButton>(w, "rbtSDev").Checked = true;
                    App.Find<TextBox>(w, "txtDevA").Text = "1";
                    App.Find<TextBox>(w, "txtDevB").Text = "0";
                    App.Find<Button>(w, "btnUpdate").PerformClick();
                });
                for (int j = 0; j < 7; j++)
                {
                    double[] c = Column(Spectra, j);
                    // Weights are per column, and the standard deviation over 3 rows divides by 2.
                    // Column 0 (1, 2, 0.5) has sd ≈ 0.764, so row 0 expects 1 / 0.764 ≈ 1.309.
                    double mean = c.Average(), sd = Math.Sqrt(c.Sum(v => (v - mean) * (v - mean)) / 2);
                    for (int i = 0; i < 3; i++)
                        Near(Spectra[i, j] / sd, At(y, i, j), 1e-4, "[" + i + "," + j + "]");
                }
            }
            finally { app.Close(); }
        }

        // first derivative of y = 3 + 0.5 j - 0.25 j^2: the centred differences of segment means are exact for a quadratic
        [Theory]
        [InlineData("DerivativeGapSegment", "frmDerivativeGapSegment", 3)]
        [InlineData("DerivativeNorrisGap", "frmDerivativeNorrisGap", 1)]
        public void GapDerivativesOfQuadratic(string plugin, string dialog, int segment)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] q = new double[2, 14];
                for (int j = 0; j < 14; j++) { q[0, j] = 3 + 0.5 * j - 0.25 * j * j; q[1, j] = 4 - j; }
                IMatrix x = AddMatrix(app, "Quadratic", q);
                IMatrix y = Run(app, plugin, dialog, x, f =>
                {
                    Get<ComboBox>(f, "cmbDerivativeOrder").SelectedIndex = 0;
                    Get<NumericControl>(f, "nupdnGapSize").Value = 3;
                    // The Norris gap case (segment 1) leaves the segment size as it is.
                    if (segment > 1) Get<NumericControl>(f, "nupdnSegmentSize").Value = segment;
                });
                // Only j = 5 to 8 are checked, in the interior of the 14 points.
                for (int j = 5; j < 9; j++)
                {
                    Near(0.5 - 0.5 * j, At(y, 0, j), 1e-4, plugin + " row 0 at " + j);
                    Near(-1, At(y, 1, j), 1e-4, plugin + " row 1 at " + j);
                }
                // The gap-2 check below runs only for the Norris gap case.
                if (segment > 1) return;
                // Gap 2 typed in for the first derivative: the dialog takes it, the native routine refuses the
                // even span, and nothing comes back as a result.
                int before = app.GetProject().GetMatrixCount();
                // Dialog returns false because OK stays enabled. The unchanged matrix count then
                // shows that no result was added.
                Assert.False(Dialog(app, plugin, dialog, x, f =>
                {
                    Get<ComboBox>(f, "cmbDerivativeOrder").SelectedIndex = 0;
                    Get<NumericControl>(f, "nupdnGapSize").Value = 2;
                }), "OK is disabled for gap 2");
                Assert.Equal(before, app.GetProject().GetMatrixCount());
            }
            finally { app.Close(); }
        }

        /// <summary>The transform's automatic path (a stored pretreatment applied again), as the program calls it.</summary>
        static IResult Auto(Oblevex.MainApplication app, string plugin, IMatrix x, string parameters)
        {
            // Settings are KEY=VALUE pairs joined by ';', so "POLORDER=4" maps POLORDER to "4". A
            // pair without '=' throws IndexOutOfRangeException, and a repeated key throws
            // ArgumentException.
            var p = parameters.Split(';').Select(kv => kv.Split('=')).ToDictionary(kv => kv[0], kv => kv[1]);
            // The plugin is looked up by its full name and cast to ITransform. ApplyTransform gets
            // the matrix and the settings with no dialog involved.
            return ((ITransform)app.GetPluginManager().GetPluginByName("ELROTIA.Plugins.Transform." + plugin)).ApplyTransform(x, p);
        }

        // Settings checked against the whole table but applied to fewer selected columns: nothing comes back as
        // if transformed.
        [Fact]
        public void AutoPretreatmentOnFewerColumnsThanTheSettingsNeed()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] q = new double[2, 14];
                for (int j = 0; j < 14; j++) { q[0, j] = 3 + 0.5 * j - 0.25 * j * j; q[1, j] = 4 - j; }
                IMatrix x = AddMatrix(app, "Quadratic", q);
                // gap 3 + segment 3 fits 14 / 2 variables, but the first derivative spans 9 of the 6 selected
                Assert.Null(Auto(app, "DerivativeGapSegment", x, "ROWRANGE=1-2;COLRANGE=1-6;DERIVORDER=1;GAPSIZE=3;SEGSIZE=3"));
                // an order 4 fit needs 5 variables: 14 in the table, 3 selected
                Assert.Null(Auto(app, "Detrend", x, "ROWRANGE=1-2;COLRANGE=1-3;POLORDER=4"));
                // peak 5 of a 3-column selection, on a 7-column table
                IMatrix s = AddMatrix(app, "Spectra", Spectra);
                // A peak position outside the 3-column selection gives a result whose first matrix
                // is typed as warnings, not null.
                IResult r = Auto(app, "Normalize", s, "ROWRANGE=1-3;COLRANGE=1-3;TYPE=6;PEAK=5");
                Assert.Equal("warnings", r.GetMatrix(0).GetMetadata("type"));
                // peak 2 of the selection 3-6 is the table's 4th variable
                IMatrix y = Auto(app, "Normalize", s, "ROWRANGE=1-3;COLRANGE=3-6;TYPE=6;PEAK=2").GetMatrix(0);
                // Only columns 3 to 6 (indices 2 to 5) are divided by the table's 4th value, and
                // the other columns come back unchanged. Row 0 at index 2 expects 4 / 7.
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 7; j++)
                        Near(j >= 2 && j <= 5 ? Spectra[i, j] / Spectra[i, 3] : Spectra[i, j], At(y, i, j), 1e-5, "[" + i + "," + j + "]");
            }
            finally { app.Close(); }
        }

        // A Gaussian peak at variable 17 (0-based; row 1, the reference) and the same peak moved 3 points
        // right and 2 points left: warped onto row 1 (segments of 5, slack 2), each row's peak segment,
        // variables 15-20, comes back equal to the reference's. The flanks, monotone within each
        // segment, correlate almost fully under any stretch, so COW may warp them differently.
        [Fact]
        public void CowAlignsShiftedPeaksToTheReferenceRow()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // The peak has height 10 and exponent −(j − at)² / 8, so two points from the top
                // it falls to 10·e^−0.5 ≈ 6.07.
                Func<int, double, double> peak = (j, at) => 10 * Math.Exp(-(j - at) * (j - at) / 8.0);
                int[] shift = { 0, 3, -2 };
                double[,] d = new double[3, 40];
                // Row 0 peaks at 17, row 1 at 20 and row 2 at 15.
                for (int i = 0; i < 3; i++) for (int j = 0; j < 40; j++) d[i, j] = peak(j, 17 + shift[i]);
                IMatrix x = AddMatrix(app, "Peaks", d);
                IMatrix y = Run(app, "COW", "frmCOW", x, f =>
                {
                    // Reference sample 1 counts from 1 and is row index 0, the unshifted peak.
                    Get<NumericControl>(f, "nupdnReferenceSample").Value = 1;
                    Get<NumericControl>(f, "nupdnSegment").Value = 5;
                    Get<NumericControl>(f, "nupdnSlack").Value = 2;
                });
                Assert.Equal(3, y.GetSize(0));
                Assert.Equal(40, y.GetSize(1));
                for (int i = 0; i < 3; i++)
                {
                    // Each row's largest output value must sit at index 17, the reference's peak.
                    Assert.Equal(17, Enumerable.Range(0, 40).OrderByDescending(j => At(y, i, j)).First());
                    for (int j = 15; j <= 20; j++)
                        Near(peak(j, 17), At(y, i, j), 1e-4, "row " + (i + 1) + " at " + j);
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void DeresolveTwoChannelTriangle()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                // Two channels give the 1-2-1 weighting checked below, and the first and last
                // variables are not checked.
                IMatrix y = Run(app, "Deresolve", "frmDeresolve", x, f => Get<NumericControl>(f, "nupdnChannels").Value = 2);
                for (int i = 0; i < 3; i++)
                    for (int j = 1; j < 6; j++)   // weights 1 2 1 over 4 inside the row
                        Near((Spectra[i, j - 1] + 2 * Spectra[i, j] + Spectra[i, j + 1]) / 4, At(y, i, j), 1e-5, "[" + i + "," + j + "]");
            }
            finally { app.Close(); }
        }

        [Fact]
        public void GaussianFilterFivePoints()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "GaussianFilter", "frmGaussianFilter", x, f => Get<NumericControl>(f, "nupdnSegmentSize").Value = 5);
                double[] w = Enumerable.Range(-2, 5).Select(k => Math.Exp(-k * k / 2.0)).ToArray();   // sigma = half window / 2 = 1
                // Only j = 2 to 4 have all five neighbours. The weights are about 0.135, 0.607, 1,
                // 0.607 and 0.135, summing to about 2.485.
                for (int i = 0; i < 3; i++)
                    for (int j = 2; j < 5; j++)
                        Near(Enumerable.Range(0, 5).Sum(k => w[k] * Spectra[i, j - 2 + k]) / w.Sum(), At(y, i, j), 1e-5, "[" + i + "," + j + "]");
            }
            finally { app.Close(); }
        }

        [Fact]
        public void ReduceByAveragingPairsOfVariables()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = AddMatrix(app, "Spectra", Spectra);
                IMatrix y = Run(app, "ReduceAverage", "frmReduceAverage", x, f =>
                {
                    Get<RadioButton>(f, "rbtnVariables").Checked = true;
                    Get<NumericControl>(f, "nupdnReductionFactor").Value = 2;
                });
                Assert.Equal(3, y.GetSize(0));
                Assert.Equal(4, y.GetSize(1));   // 7 variables in pairs, the last one alone
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        Near((Spectra[i, 2 * j] + Spectra[i, 2 * j + 1]) / 2, At(y, i, j), 1e-5, "[" + i + "," + j + "]");
                    // The 7th variable, index 6, has no partner and comes back unchanged as output
                    // column 3.
                    Near(Spectra[i, 6], At(y, i, 3), 1e-5, "[" + i + ",3]");
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void InteractionAndSquareTermsAppended()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] d = { { 1, 2, 3 }, { -1, 4, 0.5 }, { 2, -3, 5 } };
                IMatrix x = AddMatrix(app, "Design", d);
                IMatrix y = Run(app, "InS", "frmIntSq", x, f =>
                {
                    CheckedListBox terms = Get<CheckedListBox>(f, "lstTerms");
                    terms.SetItemChecked(0, true);   // C1*C2
                    terms.SetItemChecked(5, true);   // C3**2
                });
                // The output keeps the 3 original columns and appends the two chosen terms in list
                // order.
                Assert.Equal(5, y.GetSize(1));
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++) Near(d[i, j], At(y, i, j), 1e-6, "[" + i + "," + j + "]");
                    Near(d[i, 0] * d[i, 1], At(y, i, 3), 1e-5, "C1*C2 row " + i);
                    Near(d[i, 2] * d[i, 2], At(y, i, 4), 1e-5, "C3**2 row " + i);
                }
            }
            finally { app.Close(); }
        }

        // x' = x (1 + p/100 e1) + a e2: on a constant 10 the spread of x' - x is a, or p % of 10
        [Theory]
        [InlineData("2", "0", 2.0)]
        [InlineData("0", "10", 1.0)]
        public void NoiseHasTheAskedSpread(string additive, string proportional, double sd)
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] d = new double[20, 50];
                for (int i = 0; i < 20; i++) for (int j = 0; j < 50; j++) d[i, j] = 10;
                IMatrix x = AddMatrix(app, "Flat", d);
                IMatrix y = Run(app, "Noise", "frmNoise", x, f =>
                {
                    // A value of "0" turns one kind of noise off, so each case tests a single
                    // kind. In the second case, 10% of 10 gives an expected spread of 1.
                    Get<TextBox>(f, "txtAdditiveNoise").Text = additive;
                    Get<TextBox>(f, "txtPropNoise").Text = proportional;
                });
                // All 1000 cells are flattened, with k / 50 as the row and k % 50 as the column,
                // and 10 is subtracted to leave only the noise.
                double[] e = Enumerable.Range(0, 1000).Select(k => At(y, k / 50, k % 50) - 10).ToArray();
                double mean = e.Average(), s = Math.Sqrt(e.Sum(v => (v - mean) * (v - mean)) / 999);
                // The noise is random, so its mean may be off by 5 standard errors; for sd 2 that
                // is 5 × 2 / √1000 ≈ 0.316. The spread must be within 10% of sd.
                Near(0, mean, 5 * sd / Math.Sqrt(1000), "mean of the noise");
                Near(sd, s, 0.1 * sd, "spread of the noise");
            }
            finally { app.Close(); }
        }

        [Fact]
        public void FillMissingByRowAndColumnMeans()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // NaN marks the missing cell at row 1, column 1.
                double[,] d = { { 1, 2, 3 }, { 4, double.NaN, 6 }, { 7, 9, 8 } };
                IMatrix x = AddMatrix(app, "Holes", d);
                // Method index 1 is the fill by row and column means that is checked below.
                IMatrix y = Run(app, "FillMissing", "frmFillMissing", x, f => Get<ComboBox>(f, "cmbMethod").SelectedIndex = 1);
                // row mean 5 + column mean 5.5 - grand mean 5
                Near(5.5, At(y, 1, 1), 1e-5, "filled cell");
                // A cell that was present must come back as it was.
                Near(8, At(y, 2, 2), 1e-6, "present cell");
            }
            finally { app.Close(); }
        }

        [Fact]
        public void ComputeGeneralVariableFromExpression()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] d = { { 1, 2, 0 }, { 3, -1, 0 }, { 0.5, 4, 0 } };
                IMatrix x = AddMatrix(app, "Data", d);
                IMatrix y = Run(app, "ComputeGeneral", "frmComputeGeneral", x, f =>
                {
                    Get<RadioButton>(f, "rbtnVariable").Checked = true;
                    Get<ComboBox>(f, "cmbSelection").Text = "V3";
                    // The expression overwrites V3, so row 0 expects 2 × 1 + 2² = 6.
                    Get<ComboBox>(f, "cmbExpression").Text = "2*V1+V2^2";
                });
                for (int i = 0; i < 3; i++)
                {
                    // V1 must be left unchanged.
                    Near(d[i, 0], At(y, i, 0), 1e-6, "V1 row " + i);
                    Near(2 * d[i, 0] + d[i, 1] * d[i, 1], At(y, i, 2), 1e-5, "V3 row " + i);
                }
            }
            finally { app.Close(); }
        }

        // One OSC component on 4 samples x 7 variables (X of full row rank): the removed part X - Xosc = t p'
        // is of rank one and its scores t are orthogonal to Y, so Y'(X - Xosc) = 0.
        [Fact]
        public void OscRemovesOneComponentOrthogonalToY()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                double[,] d = { { 1, 2, 4, 7, 5, 3, 2 }, { 2, 3, 6, 10, 8, 5, 3 }, { 0.5, 1.5, 3, 5, 4, 2.5, 1 }, { 3, 1, 2, 6, 9, 4, 0 } };
                double[] yv = { 1, 2, 3, 5 };
                IMatrix x = AddMatrix(app, "X", d);
                IMatrix my = AddMatrix(app, "Y", new double[,] { { 1 }, { 2 }, { 3 }, { 5 } });
                // Y was added after X and took the selection, so X is selected again before the
                // plugin runs.
                Select(app, x);
                // input is null, so Dialog does not touch any data selector, and fill sets X and Y
                // on the named selectors.
                IMatrix y = Run(app, "OSC", "frmOSC", null, f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelectorX").SetMatrix(x);
                    App.Find<UnscDataSelector>(f, "dataSelectorY").SetMatrix(my);
                    Get<NumericControl>(f, "nupdnOSCComponent").Value = 1;
                });
                Assert.Equal(4, y.GetSize(0));
                Assert.Equal(7, y.GetSize(1));
                double[,] r = new double[4, 7];
                for (int i = 0; i < 4; i++) for (int j = 0; j < 7; j++) r[i, j] = d[i, j] - At(y, i, j);
                // This requires the removed part to be nonzero, since an all-zero r would pass
                // both checks below with nothing done.
                Assert.True(Enumerable.Range(0, 28).Max(k => Math.Abs(r[k / 7, k % 7])) > 0.1, "OSC removed nothing");
                for (int j = 0; j < 7; j++)
                    Near(0, Enumerable.Range(0, 4).Sum(i => yv[i] * r[i, j]), 1e-3, "Y'(X - Xosc) at " + j);
                // Every 2×2 minor that includes [0, 0] must vanish, r[0,0]·r[i,j] = r[i,0]·r[0,j],
                // as it does in a rank-one matrix.
                for (int j = 1; j < 7; j++)
                    for (int i = 1; i < 4; i++)
                        Near(r[0, 0] * r[i, j], r[i, 0] * r[0, j], 1e-3, "rank one at " + i + "," + j);
            }
            finally { app.Close(); }
        }
    }
}
