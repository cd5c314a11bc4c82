using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    /// <summary>Design of experiments (017 DesignXPeriment with the XPeriment wizard, 019 DOE) from the main window.</summary>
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

        /// <summary>Insert | Create Design: a full factorial of three variables with one response, through the wizard.</summary>
        static void CreateFullFactorial(Oblevex.MainApplication app)
        {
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
                App.Find<Button>(f, "finishBtn").PerformClick();
            });
            App.RunPlugin(app, "ELROTIA.Plugins.Design.DesignXPeriment");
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
                App.OnDialog("frmDOE", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelectorX").SetMatrix(design);
                    App.Find<UnscDataSelector>(f, "dataSelectorY").SetMatrix(resp);
                    App.Find<RadioButton>(f, "rbtDoe").Checked = true;       // classical ANOVA/MLR, main effects model
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                App.OnDialog("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text.Contains("No")).PerformClick());
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.DOE");
                IResult res = app.GetProject().GetResult(app.GetProject().GetResultCount() - 1);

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
                    Assert.Equal(p, Num(effects.GetElement(c + 1, 0)), 5);
                }
                Assert.Equal(Math.Sqrt(sse / 7), Num(Named(res, "Error table").GetElement(0, 0)), 4);
            }
            finally
            {
                app.Close();
            }
        }
    }
}
