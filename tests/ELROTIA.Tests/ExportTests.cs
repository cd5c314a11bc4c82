/*
 * Runs the application's export plugins end to end and reads back each written file. Each test
 * starts the application, puts matrices into the project as results, queues handlers for the
 * dialogs the plugin will open, runs the plugin, then parses the file and compares it with the
 * source values. Each handler is registered with OnDialog before the RunPlugin call that opens its
 * dialog. Temp, Spectra and AddToProject prepare paths and data, SaveAs and NoToPlots answer
 * dialogs, and ModelBlock parses blocks of an ASCII model file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using Xunit;
using static ELROTIA.Tests.App;

namespace ELROTIA.Tests
{
    /// <summary>
    /// File > Export jobs: each export runs from its menu item on data put into the
    /// project, and the written file is read back.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Returns a path in an "elrotia-tests" folder under the temp directory, deleting any file
        /// left at that path by an earlier run so that a failed export cannot pass on an old file.
        /// </summary>
        static string Temp(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "elrotia-tests", name);
            File.Delete(path);
            return path;
        }

        /// <summary>A 3 x 4 matrix with sample names S1..S3 and numeric variable names 1100..1400.</summary>
        static Matrix Spectra(string name, int rows)
        {
            // Element (r, c) is r + 1 + 0.25 * c; for example row index 1, column 3 gives 2 + 0.75
            // = 2.75, the last value the JCamp test expects for S2.
            Matrix m = new Matrix(name, DataType.Double, rows, 4);
            // One header row for the sample names (dimension 0) and one for the variable names
            // (dimension 1).
            m.SetHeaderCount(0, 1);
            m.SetHeaderCount(1, 1);
            for (int r = 0; r < rows; r++)
            {
                m.SetHeader(0, 0, r, "S" + (r + 1));
                for (int c = 0; c < 4; c++)
                    m.SetElement((double)(r + 1) + c * 0.25, r, c);
            }
            // The variable names are numeric text (1100, 1200, 1300, 1400), which the JCamp test
            // needs: there a matrix with text names leaves OK disabled.
            for (int c = 0; c < 4; c++)
                m.SetHeader(1, 0, c, (1100 + 100 * c).ToString());
            return m;
        }

        /// <summary>Puts the matrix into the project as an import does.</summary>
        static void AddToProject(Oblevex.MainApplication app, IMatrix m)
        {
            // The result is named after the matrix and holds a single root node wrapping it;
            // DoEvents pumps pending window messages so the addition is handled before the test
            // goes on.
            Result result = new Result(m.GetName());
            result.AddRootNode(new Node(m));
            app.AddResult(result);
            Application.DoEvents();
        }

        /// <summary>Answers the next Save dialog with the given path.</summary>
        static void SaveAs(string path)
        {
            // Takes the first control whose exact type is ComboBox with the editable DropDown
            // style, sets the path there, then clicks the button whose text, without the '&'
            // mnemonic, is "Save".
            App.OnDialog("DialogForm", f =>
            {
                Descendants(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Descendants(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            });
        }

        /// <summary>Values of the block "%name  rows cols" of an ASCII model file, row by row.</summary>
        static float[] ModelBlock(string[] lines, string name)
        {
            // The trailing space in the prefix keeps a name from matching a longer block name that
            // starts with it.
            int i = Array.FindIndex(lines, l => l.StartsWith("%" + name + " "));
            Assert.True(i >= 0, name + " block missing");
            // Skips "%" plus the name, then splits the rest into the row and column counts.
            string[] dims = lines[i].Substring(name.Length + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int count = int.Parse(dims[0]) * int.Parse(dims[1]);
            List<float> values = new List<float>();
            // Values may run over several lines, so lines are read until rows * cols values are
            // collected.
            for (int j = i + 1; values.Count < count; j++)
                foreach (string v in lines[j].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    values.Add(float.Parse(v.StartsWith("-.") ? "-0" + v.Substring(1) : v, System.Globalization.CultureInfo.InvariantCulture));
            return values.ToArray();
        }

        /// <summary>Answers "No" to the question whether to view the new model's plots.</summary>
        static void NoToPlots()
        {
            // Queued before PCA or PLS runs, because the question appears after the model is
            // built.
            App.OnDialog("MessageBoxForm", f => Descendants(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "No").PerformClick());
        }

        [Fact]
        public void AsciiModelExportWritesPcaAndPlsModels()
        {
            // App.Start returns the running main window; the finally block closes it even when an
            // assertion fails.
            Oblevex.MainApplication app = App.Start();
            try
            {
                Matrix x = new Matrix("X", DataType.Double, 8, 4);
                Matrix y = new Matrix("Y", DataType.Double, 8, 1);
                for (int r = 0; r < 8; r++)
                {
                    for (int c = 0; c < 4; c++)
                        x.SetElement(Math.Sin(r + 1.7 * c) + 0.1 * r * c, r, c);
                    y.SetElement(2.0 * r + Math.Cos(r), r, 0);
                }
                AddToProject(app, x);
                AddToProject(app, y);
                // The Y variable name is set after Y is in the project; the PLS file's %YvarNames
                // line is checked for it.
                y.SetHeader(1, 0, 0, "Protein");

                // No model in the project yet: OK stays disabled, the dialog is cancelled.
                bool okEnabled = true;
                // The writer runs first with no model in the project; the handler records whether
                // OK is enabled and then cancels.
                App.OnDialog("frmASCIIModelWriter", f =>
                {
                    okEnabled = App.Find<Button>(f, "btnOk").Enabled;
                    ((Button)f.CancelButton).PerformClick();
                });
                App.RunPlugin(app, "ELROTIA.Plugins.Output.ASCIIModelWriter");
                Assert.False(okEnabled);
                Assert.Equal("Export cancelled", app.GetStatusBarText(0));

                // PCA on X only, accepted with the dialog's defaults.
                App.OnDialog("PCADialog", f =>
                {
                    App.Find<ELROTIA.Components.UnscDataSelector>(f, "dataSelector").SetMatrix(x);
                    ((Button)f.AcceptButton).PerformClick();
                });
                NoToPlots();
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PCA");
                string pca = Temp("pca.AMO");
                // The writer dialog is accepted with its defaults, so the export uses the PCA
                // model just built.
                App.OnDialog("frmASCIIModelWriter", f => ((Button)f.AcceptButton).PerformClick());
                SaveAs(pca);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.ASCIIModelWriter");
                string[] lines = File.ReadAllLines(pca);
                Assert.Equal("TYPE=FULL", lines[0]);
                Assert.Contains("METHOD=PCA", lines);
                Assert.Contains("SAMPLES=8", lines);
                // XCal holds the 8 x 4 calibration X row by row, so 32 values, and element (5, 2)
                // sits at index 5 * 4 + 2 = 22.
                float[] xcal = ModelBlock(lines, "XCal");
                Assert.Equal(32, xcal.Length);
                Assert.Equal((float)x.GetElement(5, 2), xcal[5 * 4 + 2], 5);

                App.OnDialog("PLSDialog", f =>
                {
                    App.Find<ELROTIA.Components.UnscDataSelector>(f, "dataSelectorX").SetMatrix(x);
                    App.Find<ELROTIA.Components.UnscDataSelector>(f, "dataSelectorY").SetMatrix(y);
                    ((Button)f.AcceptButton).PerformClick();
                });
                NoToPlots();
                App.RunPlugin(app, "ELROTIA.Plugins.Analysis.PLS");
                string pls = Temp("pls.AMO");
                int usedPcs = 0;
                App.OnDialog("frmASCIIModelWriter", f =>
                {
                    // The number of components is set to the dialog's maximum and kept, so the
                    // HiCalMean length can be checked against it.
                    NumericUpDown n = App.Find<NumericUpDown>(f, "nudPCs");
                    n.Value = n.Maximum;
                    usedPcs = (int)n.Value;
                    ((Button)f.AcceptButton).PerformClick();
                });
                SaveAs(pls);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.ASCIIModelWriter");
                lines = File.ReadAllLines(pls);
                // PLS1 because Y has a single column.
                Assert.Contains("METHOD=PLS1", lines);
                Assert.Contains("YVARS=1", lines);
                Assert.Contains("\"Protein\"", lines[Array.IndexOf(lines, "%YvarNames") + 1]);
                // yCal has one column, so index 6 is sample 6.
                float[] ycal = ModelBlock(lines, "yCal");
                Assert.Equal((float)y.GetElement(6, 0), ycal[6], 4);
                // HiCalMean: the mean sample leverage of each component, each summed from zero
                Assert.True(usedPcs >= 2, "the PLS model has fewer than 2 components");
                // Sample leverage of the last "pls" result, with one column per component.
                IMatrix lev = App.LastResult(app, "pls").GetMatrix("sampleleverage");
                float[] hical = ModelBlock(lines, "HiCalMean");
                Assert.Equal(usedPcs, hical.Length);
                for (int a = 0; a < usedPcs; a++)
                    Assert.Equal(Enumerable.Range(0, 8).Average(r => Convert.ToDouble(lev.GetElement(r, a))), hical[a], 4);
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void JCampExportWritesTwoSpectra()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // No sample names, and variable names "A" and "B" that are not numbers.
                Matrix bad = new Matrix("Labels", DataType.Double, 2, 2);
                bad.SetHeaderCount(1, 1);
                bad.SetHeader(1, 0, 0, "A");
                bad.SetHeader(1, 0, 1, "B");
                Matrix nir = Spectra("NIR", 2);
                AddToProject(app, bad);
                AddToProject(app, nir);
                string jdx = Temp("nir.jdx");
                bool okWithTextNames = true;
                // The handler selects the text-named matrix first to record the OK state, then
                // switches to the spectra before filling the title, owner and X unit.
                App.OnDialog("frmJCampWriter", f =>
                {
                    var selector = App.Find<ELROTIA.Components.UnscDataSelector>(f, "unscDataSelectorX");
                    selector.SetMatrix(bad);
                    okWithTextNames = App.Find<Button>(f, "btnOk").Enabled;
                    selector.SetMatrix(nir);
                    App.Find<TextBox>(f, "txtTitle").Text = "Two spectra";
                    App.Find<TextBox>(f, "txtOwner").Text = "tester";
                    App.Find<ComboBox>(f, "cmbxXUnit").SelectedItem = "NANOMETERS";
                    App.Find<Button>(f, "btnOk").PerformClick();
                });
                SaveAs(jdx);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.JCampWriter");
                Assert.False(okWithTextNames);
                string[] lines = File.ReadAllLines(jdx);
                Assert.Equal("##TITLE= Two spectra", lines[0]);
                // One block per spectrum, so BLOCKS is 2 and the X unit line appears once in each
                // block.
                Assert.Contains("##BLOCKS= 2", lines);
                Assert.Equal(2, lines.Count(l => l == "##XUNITS= NANOMETERS"));
                // Locates the second spectrum's block by its title, the sample name S2, and then
                // its point table after it.
                int s2 = Array.IndexOf(lines, "##TITLE= S2");
                int points = Array.IndexOf(lines, "##XYPOINTS= (XY..XY)", s2);
                // Each point line pairs a variable name with the S2 value, 2 + 0.25 * c, and the
                // block ends right after the fourth point.
                Assert.Equal(new[] { "1100, 2", "1200, 2.25", "1300, 2.5", "1400, 2.75", "##END=" }, lines.Skip(points + 1).Take(5));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void MatlabExportWritesMatFile()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                AddToProject(app, Spectra("NIR spectra-1", 3));
                string mat = Temp("nir.mat");
                App.OnDialog("frmMatlabWriter", f => ((Button)f.AcceptButton).PerformClick());
                SaveAs(mat);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.MatlabWriter");
                byte[] bytes = File.ReadAllBytes(mat);
                string text = System.Text.Encoding.ASCII.GetString(bytes);
                // MAT-file version 5 header: descriptive text at the start, the version field at
                // byte 124 and the endian indicator "IM" at byte 126 for a little-endian file.
                Assert.StartsWith("MATLAB 5.0 MAT-file", text);
                Assert.Equal(0x0100, BitConverter.ToInt16(bytes, 124));
                Assert.Equal("IM", text.Substring(126, 2));
                // The variable is named after the matrix, cleaned to letters, digits and '_'.
                Assert.Contains("NIRspectra1", text);
                Assert.Contains("VarLabels", text);
                Assert.Contains("ObjLabels", text);
                // The data element comes last: 3 x 4 doubles stored column by column.
                double[] data = Enumerable.Range(0, 12).Select(i => BitConverter.ToDouble(bytes, bytes.Length - 96 + 8 * i)).ToArray();
                // Column-major order: column 0 of the three rows (1, 2, 3), then column 1 (1.25,
                // 2.25, 3.25).
                Assert.Equal(new[] { 1, 2, 3, 1.25, 2.25, 3.25 }, data.Take(6));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void NetCDFExportWritesMatrixNamesAndAttributes()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                Matrix m = Spectra("NIR", 3);
                // The NaN cell at row 2, column 1 checks how a missing value is written.
                m.SetElement(double.NaN, 2, 1);
                AddToProject(app, m);

                // Cancelling the dialog writes nothing and reports it in the status bar.
                App.OnDialog("frmNETCDF", f => ((Button)f.CancelButton).PerformClick());
                App.RunPlugin(app, "ELROTIA.Plugins.Output.NetCDFWriter");
                Assert.Equal("Export cancelled", app.GetStatusBarText(0));

                string cdf = Temp("nir.cdf");
                App.OnDialog("frmNETCDF", f =>
                {
                    App.Find<TextBox>(f, "txtOperatorname").Text = "tester";
                    ((Button)f.AcceptButton).PerformClick();
                });
                SaveAs(cdf);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.NetCDFWriter");
                byte[] bytes = File.ReadAllBytes(cdf);
                string text = System.Text.Encoding.ASCII.GetString(bytes);
                // The four-byte magic of a classic-format NetCDF file.
                Assert.Equal("CDF\u0001", text.Substring(0, 4));
                Assert.Contains("sample_names", text);
                // The sample names are stored as character data one after another, with no
                // separators between them.
                Assert.Contains("S1S2S3", text);
                Assert.Contains("operator_name", text);
                // Classic format: the variables' data follow the header in their order, big-endian, so NIR's
                // 3 x 4 doubles end where the sample names begin; the missing cell holds the default fill value.
                int names = text.IndexOf("S1S2S3");
                // Reads the i-th double of NIR's data, counting from 96 bytes (12 doubles) before
                // the sample names; the 8 bytes are reversed because the file is big-endian.
                Func<int, double> at = i => BitConverter.ToDouble(bytes.Skip(names - 96 + 8 * i).Take(8).Reverse().ToArray(), 0);
                Assert.Equal(new[] { 1, 1.25, 1.5, 1.75 }, Enumerable.Range(0, 4).Select(at));
                // Index 9 is row 2, column 1 in row-major order, the NaN cell.
                Assert.Equal(9.9692099683868690e+36, at(9));
                // Index 11 is row 2, column 3: 3 + 0.75 = 3.75.
                Assert.Equal(3.75, at(11));

                // File > Import Data > NetCDF reads the default fill back as missing
                App.ChooseFile(cdf);
                App.OnDialog("frmNetCDF", f => App.Find<Button>(f, "btnOk").PerformClick());
                App.RunPlugin(app, "ELROTIA.Plugins.Input.NetCDF");
                // The imported matrix is the last one in the project.
                IMatrix back = app.GetProject().GetMatrix(app.GetProject().GetMatrixCount() - 1);
                Assert.True(double.IsNaN(Convert.ToDouble(back.GetElement(2, 1))));
                Assert.Equal(3.75, Convert.ToDouble(back.GetElement(2, 3)));
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void AsciiExportWritesCsvAndTabSeparatedText()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                Matrix m = Spectra("Spectra", 3);
                // Missing cell at row 1, column 2.
                m.SetElement(double.NaN, 1, 2);
                AddToProject(app, m);
                string csv = Temp("spectra.csv"), txt = Temp("spectra.txt");

                // Default options: comma-separated, with sample and variable names in double
                // quotes and numbers unquoted.
                App.OnDialog("frmASCIIWriter", f => ((Button)f.AcceptButton).PerformClick());
                SaveAs(csv);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.ASCIIWriter");
                string[] lines = File.ReadAllLines(csv);
                // The header line starts with an empty corner cell before the variable names.
                Assert.Equal(",\"1100\",\"1200\",\"1300\",\"1400\"", lines[0]);
                Assert.Equal("\"S1\",1,1.25,1.5,1.75", lines[1]);
                // One header line plus the three sample lines.
                Assert.Equal(4, lines.Length);

                App.OnDialog("frmASCIIWriter", f =>
                {
                    // Tab separator and the "none" name option, with which the names are still
                    // written, only without quotes.
                    App.Find<RadioButton>(f, "rdbtnTab").Checked = true;
                    App.Find<RadioButton>(f, "rbtnNameNone").Checked = true;
                    ((Button)f.AcceptButton).PerformClick();
                });
                SaveAs(txt);
                App.RunPlugin(app, "ELROTIA.Plugins.Output.ASCIIWriter");
                lines = File.ReadAllLines(txt);
                Assert.Equal("\t1100\t1200\t1300\t1400", lines[0]);
                Assert.Equal("S3\t3\t3.25\t3.5\t3.75", lines[3]);
            }
            finally
            {
                app.Close();
            }
        }
    }
}
