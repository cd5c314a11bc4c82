/*
 * Loads files through the main application's LoadFile, the way a file named on the command line or
 * dropped on the window is handled, and checks what the project gained: sizes, header names,
 * values and missing values. Write and Data put the inputs under a temp folder, and LoadMatrix and
 * LoadResult compare the project's counts before and after the load to pick out what was added.
 * Where a preview dialog opens, a handler is registered with App.OnDialog before the load; it sets
 * the dialog's controls and presses OK. The LoadFile overload with a parameter dictionary reads
 * without any dialog. Each test starts its own application and closes it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    /// <summary>
    /// The import plugins, reached as the program does for a file given on its command line or dropped on it
    /// (MainApplication.LoadFile: every input plugin's IsValid, then ReadData of the one that takes the file).
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// Writes text to a file under the shared temp folder and returns its path; a file left
        /// from an earlier run is overwritten, and CreateDirectory does nothing when the folder
        /// already exists.
        /// </summary>
        private static string Write(string name, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "elrotia-tests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A data file shipped in data/ (copied beside the tests), copied to the lower-case temp folder.</summary>
        private static string Data(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "elrotia-tests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The third argument lets the copy overwrite the file from a previous run instead of
            // throwing.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name), path, true);
            return path;
        }

        /// <summary>Loads the file as the program does; returns the matrix it added to the project (null when none was).</summary>
        private static IMatrix LoadMatrix(Oblevex.MainApplication app, string path)
        {
            // The new matrix is found by count alone: if the load adds several, the last one is
            // returned; if it adds none, the caller gets null and fails on first use.
            int before = app.GetProject().GetMatrixCount();
            app.LoadFile(path);
            Application.DoEvents();
            IProject project = app.GetProject();
            // Assumes the project appends new matrices at the end, so the last index is the one
            // just added.
            return project.GetMatrixCount() > before ? project.GetMatrix(project.GetMatrixCount() - 1) : null;
        }

        /// <summary>Loads the file as the program does; returns the result (model) it added to the project, or null.</summary>
        private static IResult LoadResult(Oblevex.MainApplication app, string path)
        {
            int before = app.GetProject().GetResultCount();
            app.LoadFile(path);
            Application.DoEvents();
            IProject project = app.GetProject();
            return project.GetResultCount() > before ? project.GetResult(project.GetResultCount() - 1) : null;
        }

        /// <summary>
        /// Converts to double so that cells read as missing can be checked with double.IsNaN, and
        /// float values such as 9.5 compare exactly.
        /// </summary>
        private static double At(IMatrix m, long i, long j) { return Convert.ToDouble(m.GetElement(i, j)); }

        [Fact]
        public void CsvWithNamesAndAMissingValue()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // The names line starts with an empty field above the names column, so 3 names
                // rows over 3 value columns give a 3 x 3 matrix; in "s2,4,,6" the empty field
                // falls at row 1, column 1, which must come back as NaN.
                string path = Write("names.csv", ",v1,v2,v3\ns1,1,2,3\ns2,4,,6\ns3,7,8,9.5\n");
                // Registered before the load, because the preview opens while LoadFile runs; the
                // handler accepts the defaults.
                App.OnDialog("frmCSVPreview", f => App.Find<Button>(f, "cmdOK").PerformClick());
                IMatrix m = LoadMatrix(app, path);
                Assert.Equal(3, m.GetSize(0));
                Assert.Equal(3, m.GetSize(1));
                Assert.Equal("s2", m.GetHeader(0, 0, 1).ToString());
                Assert.Equal("v3", m.GetHeader(1, 0, 2).ToString());
                Assert.Equal(9.5, At(m, 2, 2));
                Assert.True(double.IsNaN(At(m, 1, 1)));

                // the scripted call, without the preview: no ranges given reads the whole file
                Assert.True(app.LoadFile(path, new System.Collections.Generic.Dictionary<string, string> { { "treat_consecutive_separators_as_one", "false" } }));
                // The scripted load adds a matrix, so the last one in the project is the one to
                // check.
                m = app.GetProject().GetMatrix(app.GetProject().GetMatrixCount() - 1);
                Assert.Equal(new long[] { 3, 3 }, new[] { m.GetSize(0), m.GetSize(1) });
                Assert.Equal("s2", m.GetHeader(0, 0, 1).ToString());
                Assert.Equal("v3", m.GetHeader(1, 0, 2).ToString());
                Assert.Equal(9.5, At(m, 2, 2));
                Assert.True(double.IsNaN(At(m, 1, 1)));

                // No row headers in the preview: the names column is data (4 columns to select from),
                // no grid numbering comes back.
                int columns = 0;
                // With zero row headers the names column becomes a fourth data column, which is
                // why the column range's maximum is expected to be 4.
                App.OnDialog("frmCSVPreview", f =>
                {
                    App.Find<NumericControl>(f, "nupdnNumberOfRowHeaders").Value = 0;
                    columns = App.Find<RangeParserControl>(f, "txtColumnRange").MaxValue;
                    App.Find<Button>(f, "cmdOK").PerformClick();
                });
                IMatrix n = LoadMatrix(app, path);
                Assert.Equal(4, columns);
                Assert.Equal(new long[] { 3, 4 }, new long[] { n.GetSize(0), n.GetSize(1) });
                // Column 0 now holds "s1", so the row is compared as text rather than as numbers.
                Assert.Equal(new[] { "s1", "1", "2", "3" }, Enumerable.Range(0, 4).Select(j => Convert.ToString(n.GetElement(0, j))));
                // The names line's empty first field now sits above the former names column, which
                // moves "v3" to column 3.
                Assert.Equal("v3", n.GetHeader(1, 0, 3).ToString());

                // the scripted call on a file without names line or names column: every line and field is data
                Assert.True(app.LoadFile(Write("plain.csv", "1,2,3\n4,5,6\n"), new System.Collections.Generic.Dictionary<string, string> { { "rowheader", "0" }, { "columnheader", "0" } }));
                IMatrix plain = app.GetProject().GetMatrix(app.GetProject().GetMatrixCount() - 1);
                Assert.Equal(new long[] { 2, 3 }, new[] { plain.GetSize(0), plain.GetSize(1) });
                Assert.Equal(6.0, At(plain, 1, 2));
            }
            finally { app.Close(); }
        }

        [Fact]
        public void TextWithSemicolonsAsDelimiter()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // "name" heads the names column, so the body is 2 x 2, with names "a" and "b" and
                // value 3 at row r2, column a.
                string path = Write("semi.txt", "name;a;b\nr1;1;2\nr2;3;4\n");
                App.OnDialog("frmCSVPreview", f =>
                {
                    // Chooses the semicolon explicitly in the preview before OK, so the fields are
                    // split on ";" for this file.
                    App.Find<RadioButton>(f, "rbtnSemicolon").Checked = true;
                    App.Find<Button>(f, "cmdOK").PerformClick();
                });
                IMatrix m = LoadMatrix(app, path);
                Assert.Equal(2, m.GetSize(0));
                Assert.Equal(2, m.GetSize(1));
                Assert.Equal("b", m.GetHeader(1, 0, 1).ToString());
                Assert.Equal(3.0, At(m, 1, 0));
            }
            finally { app.Close(); }
        }

        [Fact]
        public void ExcelSheetChosenByName()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // LoadFile with parameters (the scripted form of opening a file) reads without the preview dialog
                int before = app.GetProject().GetMatrixCount();
                Assert.True(app.LoadFile(Data("two-sheets.xlsx"), new System.Collections.Generic.Dictionary<string, string> { { "sheetname", "Second" } }));
                // The count taken just before the load is the index of the matrix the load
                // appends.
                IMatrix m = app.GetProject().GetMatrix(before);
                Assert.Equal(3, m.GetSize(0));
                Assert.Equal(3, m.GetSize(1));
                Assert.Equal("Protein", m.GetHeader(1, 0, 2).ToString());
                Assert.Equal("m3", m.GetHeader(0, 0, 2).ToString());
                Assert.Equal(2.5, At(m, 1, 0));
                Assert.Equal(58.0, At(m, 2, 1));
                // Two header columns (names and Fat) under one names row: Water and Protein are the data.
                before = app.GetProject().GetMatrixCount();
                // With two row headers, the Fat column moves into the headers: 2 data columns and
                // 2 header columns remain, and the 58.0 seen at column 1 above is now at column 0.
                Assert.True(app.LoadFile(Data("two-sheets.xlsx"), new System.Collections.Generic.Dictionary<string, string> { { "sheetname", "Second" }, { "rowheader", "2" } }));
                IMatrix h = app.GetProject().GetMatrix(before);
                Assert.Equal(new long[] { 3, 2, 2, 1 }, new long[] { h.GetSize(0), h.GetSize(1), h.GetHeaderCount(0), h.GetHeaderCount(1) });
                Assert.Equal(new[] { "Water", "Protein" }, Enumerable.Range(0, 2).Select(j => Convert.ToString(h.GetHeader(1, 0, j))));
                Assert.Equal(58.0, At(h, 2, 0));

                // The same sheet through the preview dialog (the menu's path): OK gives its 3 x 3 body under one names row and column.
                App.OnDialog("frmExcelPreview", f =>
                {
                    // Chooses the sheet by its name in the preview; the path through the dialog
                    // keeps one names row and one names column, so Fat stays a data column.
                    App.Find<ComboBox>(f, "CmbSheets").SelectedItem = "Second";
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                IMatrix p = LoadMatrix(app, Data("two-sheets.xlsx"));
                Assert.Equal(new long[] { 3, 3, 1, 1 }, new long[] { p.GetSize(0), p.GetSize(1), p.GetHeaderCount(0), p.GetHeaderCount(1) });
                Assert.Equal(new[] { "Fat", "Water", "Protein" }, Enumerable.Range(0, 3).Select(j => Convert.ToString(p.GetHeader(1, 0, j))));
                Assert.Equal(new[] { "m1", "m2", "m3" }, Enumerable.Range(0, 3).Select(i => Convert.ToString(p.GetHeader(0, 0, i))));
                Assert.Equal(2.5, At(p, 1, 0));
                // The same cell that the scripted load read as a number is NaN here, and the tests
                // check that each path keeps its own result.
                Assert.True(double.IsNaN(At(p, 1, 1)));
                Assert.Equal(58.0, At(p, 2, 1));
            }
            finally { app.Close(); }
        }

        /// <summary>
        /// A GRAMS SPC file (new format, 0x4B) holding two spectra of 4 evenly spaced points as a multifile: the first
        /// with float Y values, the second with 32-bit integers scaled by its exponent (y = n * 2^(16-32)).
        /// </summary>
        private static byte[] Spc()
        {
            // Builds the file in memory so the test needs no shipped data file; the bytes go to
            // disk in GramsSpcWithTwoSpectra.
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            byte[] header = new byte[512];
            header[0] = 0x04;        // TMULTI
            header[1] = 0x4B;        // new format, little-endian
            header[3] = 0x80;        // float Y
            BitConverter.GetBytes(4).CopyTo(header, 4);
            BitConverter.GetBytes(1000.0).CopyTo(header, 8);
            BitConverter.GetBytes(1300.0).CopyTo(header, 16);
            BitConverter.GetBytes(2).CopyTo(header, 24);
            w.Write(header);
            // Bytes that come before the first spectrum's four float Y values.
            w.Write(new byte[] { 0, 0x80 }); w.Write(new byte[30]);
            foreach (float y in new[] { 0.5f, 1.5f, 2.5f, 3.5f }) w.Write(y);
            // Bytes that come before the second spectrum, which is written as integers.
            w.Write(new byte[] { 0, 16, 1, 0 }); w.Write(new byte[28]);
            // Each integer is n * 65536; scaling by 2^(16-32) divides by 65536 again, so the
            // stored values read back as 1, 2, 3 and 4.
            foreach (int n in new[] { 1, 2, 3, 4 }) w.Write(n * 65536);
            return stream.ToArray();
        }

        [Fact]
        public void GramsSpcWithTwoSpectra()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // a folder with capitals: the reader opens the path as given (a lowered one is not there)
                string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "elrotia-tests", "Spectra")).FullName, "two.spc");
                File.WriteAllBytes(path, Spc());
                IMatrix m = LoadMatrix(app, path);
                Assert.Equal(2, m.GetSize(0));
                Assert.Equal(4, m.GetSize(1));
                // The second spectrum takes its row name from the file name "two" with the suffix
                // "_2".
                Assert.Equal("two_2", m.GetHeader(0, 0, 1).ToString());
                // The variable names are the X positions as text; the second one is expected to be
                // 1100.
                Assert.Equal("1100", m.GetHeader(1, 0, 1).ToString());
                Assert.Equal(3.5, At(m, 0, 3));
                // Second spectrum, third point: 3 * 65536 scaled by 2^-16 gives 3.0.
                Assert.Equal(3.0, At(m, 1, 2));
            }
            finally { app.Close(); }
        }

        [Fact]
        public void NetCdfMatrixWithSampleNamesFromSecondVariable()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                string path = Data("two.nc");
                App.OnDialog("frmNetCDF", f =>
                {
                    ComboBox data = App.Find<ComboBox>(f, "cboData");
                    // Items are found by the start of their text, so the order of the variables in
                    // the file does not matter; if no item matches, FindIndex gives -1 and the box
                    // is left with nothing selected.
                    data.SelectedIndex = data.Items.Cast<object>().ToList().FindIndex(o => o.ToString().StartsWith("spectra"));
                    ComboBox samples = App.Find<ComboBox>(f, "cboSample");
                    samples.SelectedIndex = samples.Items.Cast<object>().ToList().FindIndex(o => o.ToString().StartsWith("names"));
                    App.Find<Button>(f, "btnOk").PerformClick();
                });
                IMatrix m = LoadMatrix(app, path);
                Assert.Equal(3, m.GetSize(0));
                Assert.Equal(4, m.GetSize(1));
                // Row names come from the "names" variable picked in cboSample, so the third
                // sample is "gamma".
                Assert.Equal("gamma", m.GetHeader(0, 0, 2).ToString());
                Assert.Equal(12.5, At(m, 2, 3));
                Assert.True(double.IsNaN(At(m, 1, 1)));
            }
            finally { app.Close(); }
        }

        [Fact]
        public void LegacyDataAndModelFiles()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // Layout described at the top of native/UnscReader/src/unscreader.c
                string data = Write("fruit.00D", "UNSC\t1\t9\t0\nCREATOR\ttests\nMATRIX\t0\t3\t3\n" +
                    "ROWNAMES\tapple\tpear\tplum\nCOLNAMES\tweight\tsugar\tcolour\nLEVELS\t2\tred\tgreen\n" +
                    "120\t10.5\t0\n150\tm\t1\n90\t8\t0\nSAMPLESET\tsweet\t2\t1-2\n");
                // In the second value line, "m" stands where the sugar value would be, and it must
                // come back as NaN at (1, 1).
                IMatrix raw = LoadMatrix(app, data);
                Assert.Equal(3, raw.GetSize(0));
                Assert.Equal("pear", raw.GetHeader(0, 0, 1).ToString());
                Assert.Equal("sugar", raw.GetHeader(1, 0, 1).ToString());
                Assert.Equal(150.0, At(raw, 1, 0));
                Assert.True(double.IsNaN(At(raw, 1, 1)));
                // The colour column has a LEVELS line, so it is read as text and not as a number.
                Assert.Equal(DataType.String, raw.GetColumnDataType(2));
                // The SAMPLESET line becomes a row range named "sweet" on the matrix.
                Assert.Contains("sweet", raw.GetRowRanges().Select(r => r.Name));

                string model = Write("fruit.10M", "UNSC\t1\t9\t1011\nPCS\t2\t1\n" +
                    "MATRIX\t30\t2\t3\nROWNAMES\tPC1\tPC2\n1\t2\t3\n4\t5\t6\n" +
                    "MATRIX\t1\t3\t2\nROWNAMES\ta\tb\tc\nCOLNAMES\tx1\tx2\n1\t2\n3\t4\n5\t6\n");
                // A model file adds a result, not a matrix, so the result count is compared
                // instead.
                IResult result = LoadResult(app, model);
                Assert.Equal("2", result.GetMetadata("totalpcs"));
                IMatrix[] matrices = result.GetRootNode().Children.Select(n => (IMatrix)n.Item).ToArray();
                Assert.Equal(new[] { "X", "Scores" }, matrices.Select(x => x.GetName()).ToArray());
                IMatrix scores = matrices[1];
                // The first MATRIX block is 2 x 3 with one row per PC; shown transposed, it has 3
                // samples by 2 PCs, so PC2's third value, 6, is at (2, 1).
                Assert.Equal(3, scores.GetSize(0));     // stored by PC, shown transposed: samples by PCs
                Assert.Equal(6.0, At(scores, 2, 1));
            }
            finally { app.Close(); }
        }

        [Fact]
        public void LegacyRangeMetadataFromOnlyASampleSet()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // The legacy reader's PretreatmentInfo given the sets of a file with a sample set of 3 rows and no
                // variable set, once without and once with a pretreatment read from the file.
                var asm = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ELROTIA.Plugins.Input.UnscFileReader.dll"));
                // The reader's types are not referenced at compile time, so they are loaded from
                // the plugin assembly beside the tests and reached through reflection.
                Type tset = asm.GetType("ELROTIA.Plugins.Input.TSet"), tvar = asm.GetType("ELROTIA.Plugins.Input.TVarProps");
                object set = Activator.CreateInstance(tset);
                tset.GetField("Interval").SetValue(set, "1-3");
                Array sets = Array.CreateInstance(tset, 1);
                sets.SetValue(set, 0);
                // Builds a List of TSet arrays at run time and puts in the single array holding
                // the "1-3" set; the variable-property list stays empty, so there is no variable
                // set.
                var lstTSet = (System.Collections.IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(tset.MakeArrayType()));
                lstTSet.Add(sets);
                object lstVarProps = Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(tvar.MakeArrayType()));
                foreach (bool pretreated in new[] { false, true })
                {
                    Result result = new Result("Model");
                    // A new Result is used on each pass, so the metadata checked below comes only
                    // from this pass's calls.
                    object info = Activator.CreateInstance(asm.GetType("ELROTIA.Plugins.Input.PretreatmentInfo"), 1011L, result, app);
                    if (pretreated)
                        info.GetType().GetMethod("SetPretreatmentInfo").Invoke(info, new object[] { new[] { "<transformation><action>SNV</action>" +
                            string.Concat(new[] { "", "", "", "3", "1-3", "", "4", "1-4" }.Select(v => "<param>" + v + "</param>")) + "</transformation>" } });
                    info.GetType().GetMethod("SetRangeMetaDataInfo").Invoke(info, new object[] { lstTSet, lstVarProps, null, null, null });
                    // The same strings are expected on both passes: with or without the
                    // pretreatment, the 3-row sample set gives ROWS=3 and ROWRANGE=1-3, and every
                    // X and Y field stays empty or 0.
                    Assert.Equal("ROWS=3;ROWRANGE=1-3;ROWKO=;X=0;XRANGE=;XKO=;Y=;YRANGE=;YKO=;", result.GetMetadata("originalrange"));
                    Assert.Equal("ROWS=3;ROWRANGE=1-3;ROWKO=;X=0;XRANGE=;XKO=;Y=;YRANGE=;YKO=;", result.GetMetadata("mappedrange"));
                }
            }
            finally { app.Close(); }
        }

        [Fact]
        public void WrongKindFilesAreNotImported()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // Each name carries an extension that an import plugin might claim, except the
                // last, which has none that any plugin knows; the content fits none of them.
                foreach (string name in new[] { "text.spc", "text.nc", "text.00D", "text.10M", "data.unknown" })
                {
                    Assert.False(app.LoadFile(Write(name, "not the kind of file its name says\n")));
                    // Checked after every file, so an import of any single file, matrix or result,
                    // fails at that file.
                    Assert.Equal(0, app.GetProject().GetMatrixCount() + app.GetProject().GetResultCount());
                }
            }
            finally { app.Close(); }
        }
    }
}
