/*
 * Runs the PCA plugin through its dialog on an 8 × 3 matrix, then writes both project items to an
 * HTML report and checks the file's text. Each dialog handler is registered with App.OnDialog
 * before the action that opens that dialog, and the app is closed in finally even when an
 * assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    /// <summary>Tools | Report (ReportMaker.dll) on a project holding a matrix and a PCA result.</summary>
    public class ReportTests
    {
        [Fact]
        public void ReportOfMatrixAndPcaResult()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix x = new Matrix("Spectra", DataType.Double, 8, 3);
                x.SetHeaderCount(0, 1);
                x.SetHeaderCount(1, 1);
                for (int i = 0; i < 8; i++)
                    for (int j = 0; j < 3; j++)
                        x.SetElement((float)(i * (j + 1) + (i * 7 + j * 3) % 5 * 0.25), i, j);
                // 12.625 is exact in float and, as an odd multiple of 0.125, cannot come from the
                // formula (every generated cell is a multiple of 0.25; this one would be 15 +
                // 1·0.25 = 15.25), so finding "<td>12.625</td>" shows this cell reached the
                // report.
                x.SetElement(12.625f, 5, 2);
                IResult data = new Result("Spectra");
                data.AddRootNode(new Node(x));
                app.AddResult(data);

                App.OnDialog("PCADialog", f =>
                {
                    App.Find<UnscDataSelector>(f, "dataSelector").SetMatrix(x);
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                // Answers the message box that follows PCA with its "No" button.
                App.OnDialog("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text.Contains("No")).PerformClick());
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PCA");
                IResult pca = app.GetProject().GetResult(0);
                Assert.NotNull(pca);

                string file = Path.Combine(Path.GetTempPath(), "elrotia-report-test.html");
                // Deleting first stops a report left by an earlier run from satisfying the
                // assertions; File.Delete does not throw when the file is absent.
                File.Delete(file);
                App.OnDialog("frmSelect", f =>
                {
                    CheckedListBox items = App.Find<CheckedListBox>(f, "lstItems");
                    for (int i = 0; i < items.Items.Count; i++) items.SetItemChecked(i, true);
                    App.Find<TextBox>(f, "txtFile").Text = file;
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                App.Menu(app, "mnuReport").PerformClick();

                // Read once: both items are there with their values.
                string report = File.ReadAllText(file);
                Assert.Contains("<h2>Matrix: Spectra</h2>", report);
                Assert.Contains("<td>12.625</td>", report);
                Assert.Contains("<h2>Result: " + pca.GetName() + "</h2>", report);
                Assert.Contains("<td>ELROTIA.Plugins.Analysis.PCA</td>", report);
                for (int i = 0; i < pca.GetMatrixCount(); i++)
                    Assert.Contains("<h3>" + WebUtility.HtmlEncode(pca.GetMatrix(i).GetName()) + "</h3>", report);
                IMatrix scores = Enumerable.Range(0, pca.GetMatrixCount()).Select(i => pca.GetMatrix(i)).First(m => m.GetName() == "Scores");
                // Element (7, 0) of Scores, formatted by Convert.ToString, must appear as a cell.
                Assert.Contains("<td>" + Convert.ToString(scores.GetElement(7, 0)) + "</td>", report);
            }
            finally
            {
                app.Close();
            }
        }
    }
}
