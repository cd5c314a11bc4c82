/*
 * These tests drive the main window the way a user would: through its menu items, the dialogs
 * those items open, and the project navigator tree. Each test starts the application with
 * App.Start, works through the UI, checks the project, navigator, workspace or configuration
 * state, and closes the window in a finally block. A dialog handler or canned answer is always
 * registered before the click that opens its dialog. The helpers at the end insert and fill
 * matrices, make temporary project files, and select or rename navigator nodes by calling
 * protected Control methods through reflection. Tests that write a file delete it again in their
 * finally block.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    public class MainApplicationTests
    {
        [Fact]
        public void StartShowsMenusNavigatorAndWorkspace()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                Assert.NotNull(App.Menu(app, "mnuFile"));
                Assert.NotNull(App.Menu(app, "mnuPlot"));
                Assert.NotNull(app.GetProjectNavigator());
                Assert.NotNull(app.GetWorkspace());
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(app.GetPath(), "pluginconfig.xml")));
                Assert.NotNull(app.GetProject());
            }
            finally
            {
                // The window is closed directly here rather than through the Close helper, which
                // also answers No to a save question; this test inserts no matrix before closing.
                app.Close();
            }
        }

        [Fact]
        public void NewProjectInsertMatrixRenameAndDelete()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // The cast reaches the navigator's tree, whose first root node is the project and
                // whose children are that project's matrices.
                var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
                App.Menu(app, "mnuNew").PerformClick();
                Rename(nav, "Trial");                     // File | New starts renaming the new project
                Assert.Equal("Trial", app.GetProject().GetName());
                // The window title is the project name followed by " - " and the application name,
                // so the rename has to reach the title as well as the project.
                Assert.Equal("Trial - " + Oblevex.Configuration.APPNAME, app.Text);

                // The helper fills the Insert dialog, so the 3 and 4 below come back as GetSize(0)
                // for rows and GetSize(1) for columns.
                AddMatrix(app, "Spectra", 3, 4);
                IProject project = app.GetProject();
                Assert.Equal(1, project.GetMatrixCount());
                IMatrix matrix = project.GetMatrix("Spectra");
                Assert.Equal(3, matrix.GetSize(0));
                Assert.Equal(4, matrix.GetSize(1));
                Assert.Equal("Spectra", nav.tvwNavigator.Nodes[0].Nodes[0].Text);

                // Rename and Delete act on the node selected in the navigator, so the matrix node
                // is clicked first.
                Click(nav, nav.tvwNavigator.Nodes[0].Nodes[0]);
                App.Menu(app, "mnuRename").PerformClick();
                Rename(nav, "Raw");
                // The rename changes the name of the same matrix object fetched before it, and a
                // lookup by the new name finds that matrix.
                Assert.Equal("Raw", matrix.GetName());
                Assert.NotNull(project.GetMatrix("Raw"));

                // The Yes answers the delete confirmation; the using block keeps that answer from
                // applying to any later message.
                using (App.Answer("Yes"))
                    App.Menu(app, "mnuDelete").PerformClick();
                // Deleting has to empty both the project and the navigator, otherwise the tree
                // would keep a node for a matrix that is gone.
                Assert.Equal(0, project.GetMatrixCount());
                Assert.Equal(0, nav.tvwNavigator.Nodes[0].Nodes.Count);
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void InsertedMatrixWithATakenNameIsNumbered()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                AddMatrix(app, "Spectra", 2, 2);
                AddMatrix(app, "Spectra", 3, 3);
                // The first matrix keeps its name and its 2 rows; the second one, inserted under
                // the same name, gets the suffix "(1)" and keeps its 3 rows.
                Assert.Equal(2, app.GetProject().GetMatrix("Spectra").GetSize(0));
                Assert.Equal(3, app.GetProject().GetMatrix("Spectra(1)").GetSize(0));
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void SaveOpenRecentAndClose()
        {
            // TempFile removes any file left from an earlier run, so the Exists check after saving
            // can only pass if this save wrote the file.
            string file = TempFile("saved.unsb");
            Oblevex.MainApplication app = App.Start();
            try
            {
                AddMatrix(app, "Spectra", 2, 3);
                IMatrix made = app.GetProject().GetMatrix("Spectra");
                // The values are 10i + j + 0.5, that is 0.5 1.5 2.5 / 10.5 11.5 12.5, and
                // AssertSpectra expects exactly these after a reload.
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 3; j++)
                        made.SetElement(10.0 * i + j + 0.5, i, j);

                App.ChooseFile(file);
                App.Menu(app, "mnuSave").PerformClick();   // first save asks for the file
                Assert.True(System.IO.File.Exists(file));
                // The title takes the file name without its extension: saved.unsb gives "saved".
                Assert.Equal("saved - " + Oblevex.Configuration.APPNAME, app.Text);

                App.Menu(app, "mnuClose").PerformClick();
                // Closing leaves the window with no project at all, not with an empty one.
                Assert.Null(app.GetProject());

                App.ChooseFile(file);
                App.Menu(app, "mnuOpen").PerformClick();
                AssertSpectra(app.GetProject());

                App.Menu(app, "mnuClose").PerformClick();
                // The Recent helper finds the menu item whose Tag is the full path, so the saved
                // file has to appear in the list under the same path that was used to save it.
                Recent(app, file).PerformClick();
                AssertSpectra(app.GetProject());
                App.Menu(app, "mnuClose").PerformClick();
            }
            finally
            {
                Close(app);
                // The file is deleted only after the window has been closed.
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void RecentProjectThatIsGoneIsDroppedFromTheList()
        {
            string file = TempFile("gone.unsb");
            Oblevex.MainApplication app = App.Start();
            try
            {
                AddMatrix(app, "Spectra", 2, 3);
                App.ChooseFile(file);
                App.Menu(app, "mnuSave").PerformClick();
                App.Menu(app, "mnuClose").PerformClick();
                // The file is deleted while it is still listed under Recent, so the next click on
                // its Recent item meets a missing file.
                System.IO.File.Delete(file);

                // The OK answers the not-found message that the click brings up.
                using (App.Answer("OK"))                   // "File ... not found"
                    Recent(app, file).PerformClick();
                // After that failed open, the entry is no longer in the Recent list and no project
                // has been loaded.
                Assert.Null(Recent(app, file));
                Assert.Null(app.GetProject());
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void ProtectWithPasswordAndOpenWithAndWithout()
        {
            string file = TempFile("protected.unsb");
            Oblevex.MainApplication app = App.Start();
            try
            {
                SaveProtected(app, file, "s3cret");
                // The same menu item switches between Protect and Unprotect; the ampersand in its
                // text marks the access key.
                Assert.Equal("Un&Protect...", App.Menu(app, "mnuProtect").Text);

                // Opening a protected file asks for its password, so the answer is registered
                // before Open is clicked.
                Password("s3cret");
                App.ChooseFile(file);
                App.Menu(app, "mnuOpen").PerformClick();
                Assert.Equal(1, app.GetProject().GetMatrixCount());
                Assert.Equal(3, app.GetProject().GetMatrix("Spectra").GetSize(1));

                Password("s3cret");                       // Unprotect asks for the password
                App.Menu(app, "mnuProtect").PerformClick();
                // Once unprotected, the item reads "&Protect..." again.
                Assert.Equal("&Protect...", App.Menu(app, "mnuProtect").Text);
                App.Menu(app, "mnuClose").PerformClick();

                int asked = 0;
                // This handler counts prompts and cancels them; asked must stay 0, because the
                // file was saved unprotected. The using block ends the handler's scope once Open
                // returns.
                using (App.OnDialog("frmPasswordProtection", f => { asked++; ((Button)f.CancelButton).PerformClick(); }))
                {
                    App.ChooseFile(file);
                    App.Menu(app, "mnuOpen").PerformClick();
                }
                Assert.Equal(0, asked);
                Assert.Equal(1, app.GetProject().GetMatrixCount());
                App.Menu(app, "mnuClose").PerformClick();
            }
            finally
            {
                Close(app);
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndAskedAgain()
        {
            string file = TempFile("refused.unsb");
            Oblevex.MainApplication app = App.Start();
            try
            {
                SaveProtected(app, file, "s3cret");
                // The outer handler types a wrong password; from inside it, a second handler is
                // registered for the prompt that follows, so it is in place before the Accept
                // click leads to that prompt.
                int asked = 0;
                App.OnDialog("frmPasswordProtection", f =>
                {
                    asked++;
                    App.OnDialog("frmPasswordProtection", g => { asked++; ((Button)g.CancelButton).PerformClick(); });
                    f.Controls.OfType<TextBox>().First().Text = "wrong";
                    ((Button)f.AcceptButton).PerformClick();
                });
                App.ChooseFile(file);
                App.Menu(app, "mnuOpen").PerformClick();
                // Exactly two prompts appear: the refused one and the repeat, which is cancelled.
                // Cancelling leaves no project open.
                Assert.Equal(2, asked);
                Assert.Null(app.GetProject());
            }
            finally
            {
                Close(app);
                System.IO.File.Delete(file);
            }
        }

        /// <summary>Saves a project holding a 2 x 3 matrix "Spectra" to file, protects it and closes it.</summary>
        static void SaveProtected(Oblevex.MainApplication app, string file, string password)
        {
            // The order matters: the project is saved to a file first, the password answer is
            // registered before Protect is clicked, and closing at the end leaves the protected
            // file on disk for the test to reopen.
            AddMatrix(app, "Spectra", 2, 3);
            App.ChooseFile(file);
            App.Menu(app, "mnuSave").PerformClick();
            Password(password);
            App.Menu(app, "mnuProtect").PerformClick();
            App.Menu(app, "mnuClose").PerformClick();
        }

        /// <summary>
        /// The handler types the password into the first text box of the dialog and accepts it; it
        /// applies to the next password dialog only.
        /// </summary>
        static void Password(string password)
        {
            App.OnDialog("frmPasswordProtection", f =>
            {
                f.Controls.OfType<TextBox>().First().Text = password;
                ((Button)f.AcceptButton).PerformClick();
            });
        }

        [Fact]
        public void MatrixCalculatorMultipliesTwoMatrices()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IMatrix a = Made(app, "A", 2, 3, (i, j) => i * 3 + j + 1);      // 1 2 3 / 4 5 6
                IMatrix b = Made(app, "B", 3, 2, (i, j) => i == j ? 1 : 2);      // 1 2 / 2 1 / 2 2
                App.OnDialog("frmMatrixCalculator", f =>
                {
                    // Each data selector holds its own cmbMatrices combo, so the matrices are
                    // chosen inside the selector controls rather than on the form itself.
                    App.Find<ComboBox>(App.Find<Control>(f, "dataSelectorX"), "cmbMatrices").SelectedItem = a;
                    // The binary check box brings in the second operand, Y; the matrix for Y is
                    // selected only after it is checked.
                    App.Find<CheckBox>(f, "chkBinary").Checked = true;
                    App.Find<ComboBox>(App.Find<Control>(f, "dataSelectorY"), "cmbMatrices").SelectedItem = b;
                    Assert.True(App.Find<GroupBox>(f, "grpReshape").Enabled);   // X is valid: Reshape stays usable
                    // The XY button multiplies X by Y into "A x B". For example, row 1 of A, which
                    // is 1 2 3, times the columns 1 2 2 and 2 1 2 gives 11 and 10; row 2, which is
                    // 4 5 6, gives 26 and 25.
                    App.Find<Button>(f, "btnXY").PerformClick();
                    App.Find<Button>(f, "btnClose").PerformClick();
                });
                App.Menu(app, "mnuMatCalc").PerformClick();

                IMatrix c = app.GetProject().GetMatrix("A x B");
                Assert.Equal(2, c.GetSize(0));
                Assert.Equal(2, c.GetSize(1));
                Assert.Equal(new double[] { 11, 10, 26, 25 },
                    new[] { c.GetElement(0, 0), c.GetElement(0, 1), c.GetElement(1, 0), c.GetElement(1, 1) }.Select(Convert.ToDouble));
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void DuplicateMatrixMakesAnIndependentCopy()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // The values are 10i + j, so element (3, 1) is 31, and that value has to reappear
                // in the copy.
                IMatrix a = Made(app, "A", 4, 2, (i, j) => 10 * i + j);
                a.SetMetadata("resultmatrix", "y");   // as an analysis marks the matrices of its result
                // The copy is named with the numbered-name rule, so it becomes "A(1)".
                App.OnDialog("frmDuplicateMatrix", f => App.Find<Button>(f, "btnOK").PerformClick());
                App.Menu(app, "mnuDuplicate").PerformClick();

                IMatrix copy = app.GetProject().GetMatrix("A(1)");
                Assert.Equal(4, copy.GetSize(0));
                Assert.Equal(2, copy.GetSize(1));
                Assert.Equal(31.0, Convert.ToDouble(copy.GetElement(3, 1)));
                // A write to the copy must leave A's own (0, 0) at 0, which shows that the copy
                // does not share A's storage.
                copy.SetElement(-1.0, 0, 0);
                Assert.Equal(0.0, Convert.ToDouble(a.GetElement(0, 0)));
                Assert.Equal("y", a.GetMetadata("resultmatrix"));   // the source keeps its marks
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void RangeEditorDefinesARowSetThatIsDuplicated()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                Made(app, "B", 2, 3, (i, j) => -1);    // listed before A in the data selector
                IMatrix a = Made(app, "A", 4, 3, (i, j) => 10 * i + j);
                App.OnDialog("frmDuplicateMatrix", f =>
                {
                    App.OnDialog("frmRangeEditor", r =>
                    {
                        TextBox rows = App.Find<TextBox>(r, "rngRowRange");
                        rows.Text = "2-3";   // samples 2 and 3, 1-based
                        // OnValidated is protected, so it is called through reflection to act as
                        // though the user had left the field.
                        typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Invoke(rows, new object[] { EventArgs.Empty });   // leaving the field selects them in the grid
                        App.Find<Button>(r, "btnOK").PerformClick();
                    });
                    App.Find<Button>(f, "btnDefineRange").PerformClick();   // Define Range of the data selector
                    App.Find<Button>(f, "btnOK").PerformClick();
                });
                App.Menu(app, "mnuDuplicate").PerformClick();

                // The range typed as "2-3" (1-based) is stored under the name "Rowset" as the
                // 0-based rows 1 and 2.
                MatrixRowRange set = a.GetRowRanges().Single();
                Assert.Equal("Rowset", set.Name);
                Assert.Equal(new[] { 1, 2 }, set.GetList());
                // The duplicate is the matrix added last, so it is fetched by index; its name is
                // not known in advance.
                IMatrix copy = app.GetProject().GetMatrix(app.GetProject().GetMatrixCount() - 1);
                Assert.NotSame(a, copy);
                Assert.Equal(2, copy.GetSize(0));
                Assert.Equal(3, copy.GetSize(1));
                // Row i of the copy is row i + 1 of A. For example, copy (0, 2) = 10 * 1 + 2 = 12.
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 3; j++)
                        Assert.Equal(10.0 * (i + 1) + j, Convert.ToDouble(copy.GetElement(i, j)));

                // A range made from a plot selection sits under its matrix; a click on it while the project node is
                // selected shows that matrix in the properties pane.
                var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
                MatrixRange made = app.AddMatrixRange("new range", new System.Collections.Generic.List<int>[] {
                    new System.Collections.Generic.List<int> { 0, 1 }, new System.Collections.Generic.List<int> { 0, 2 } }, a);
                // The project node is selected first, so the click that follows changes the
                // selection to the range node.
                nav.tvwNavigator.SelectedNode = nav.tvwNavigator.Nodes[0];
                Application.DoEvents();
                // Several nodes may carry the range's name, so the search keeps only the node
                // whose TabNodeAssociation tag holds this very range.
                Click(nav, nav.tvwNavigator.Nodes.Find(made.Name, true).Single(n => ((TabNodeAssociation)n.Tag).Item == made));
                Assert.Contains("Matrix : A", ((TextBox)nav.Controls.Find("txtLog", true).Single()).Text);
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void WorkspaceLayoutsOneTwoFour()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                IWorkspace workspace = app.GetWorkspace();
                // AddTab makes the new tab the active one, and its index is read once so that
                // every layout check below looks at that same tab.
                workspace.AddTab("Layout");                 // an empty view, as a viewer plugin opens one
                int tab = workspace.GetActiveTabIndex();
                Assert.Equal(TabLayout.One, workspace.GetTabLayout(tab));

                // The view menu items change the layout of the active tab from one pane to two,
                // and later to four and back to one; Vertical and Horizontal set the orientation
                // of the two-pane view.
                App.Menu(app, "mnuSetView2").PerformClick();
                Assert.Equal(TabLayout.Two, workspace.GetTabLayout(tab));
                App.Menu(app, "mnuVertical").PerformClick();
                Assert.Equal(TabOrientation.Vertical, workspace.GetTabOrientation(tab));
                App.Menu(app, "mnuHorizontal").PerformClick();
                Assert.Equal(TabOrientation.Horizontal, workspace.GetTabOrientation(tab));

                App.Menu(app, "mnuSetView4").PerformClick();
                Assert.Equal(TabLayout.Four, workspace.GetTabLayout(tab));
                App.Menu(app, "mnuSetView1").PerformClick();
                Assert.Equal(TabLayout.One, workspace.GetTabLayout(tab));
                // Saved while the selected view belongs to no node: the project file is written.
                string file = TempFile("layout.unsb");
                App.ChooseFile(file);
                App.Menu(app, "mnuSave").PerformClick();
                Assert.True(System.IO.File.Exists(file));

                Made(app, "A", 2, 2, (i, j) => i);
                Made(app, "B", 3, 3, (i, j) => j);
                App.OnDialog("frmCustomLayout", f => ((Button)f.AcceptButton).PerformClick());   // views 1 and 2: A and B
                App.Menu(app, "mnuTwoHorLayout").PerformClick();   // View > Custom Layout > Two-Horizontal
                // The custom layout opens a tab of its own, so the active tab index is read again.
                tab = workspace.GetActiveTabIndex();
                Assert.Equal(TabOrientation.Horizontal, workspace.GetTabOrientation(tab));
                // Pane 1 of the two-pane view shows B, so pane 0, the top one, is A.
                Assert.Equal("B", ((IMatrixViewer)workspace.GetControl(tab, 1)).GetMatrix().GetName());
                // both panes lie within the two-pane view, A's on top with a fair share of the height
                Control top = ((Control)workspace.GetControl(tab, 0)).Parent, bottom = ((Control)workspace.GetControl(tab, 1)).Parent;
                // With the two panes stacked in the same parent, the top pane gets at least a
                // third of the parent's height, and the bottom pane starts below the top one and
                // ends inside the parent.
                Assert.True(top.Height >= top.Parent.ClientSize.Height / 3, "top pane " + top.Bounds);
                Assert.True(bottom.Top >= top.Bottom && bottom.Bottom <= top.Parent.ClientSize.Height, "bottom pane " + bottom.Bounds);
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void OptionsGeneralPageSetsAntiAliasingForThePlots()
        {
            Oblevex.MainApplication app = App.Start();
            // before stays null unless the dialog handler ran, so the finally block restores the
            // setting only when it was actually changed.
            bool? before = null;
            try
            {
                App.OnDialog("frmOptions", f =>
                {
                    // The options dialog picks its page from the list box, and the anti-alias
                    // check box belongs to the General page.
                    f.Controls.OfType<ListBox>().First().SelectedItem = "General";
                    CheckBox antiAlias = App.Find<CheckBox>(f, "chkAntiAlias");
                    before = antiAlias.Checked;
                    antiAlias.Checked = !antiAlias.Checked;
                    ((Button)f.AcceptButton).PerformClick();
                });
                App.Menu(app, "mnuOptions").PerformClick();
                // The plots read this section and draw without anti-aliasing when a value is "False".
                Assert.Equal((!before.Value).ToString(), app.GetConfiguration("antialias").Values.Single());
            }
            finally
            {
                // The check box is set back to the value read before the test, so the setting is
                // not left flipped in the stored configuration.
                if (before != null)
                {
                    App.OnDialog("frmOptions", f =>
                    {
                        f.Controls.OfType<ListBox>().First().SelectedItem = "General";
                        App.Find<CheckBox>(f, "chkAntiAlias").Checked = before.Value;
                        ((Button)f.AcceptButton).PerformClick();
                    });
                    App.Menu(app, "mnuOptions").PerformClick();
                }
                Close(app);
            }
        }

        [Fact]
        public void HelpContentsAndSearchReadTheShippedPages()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                App.Menu(app, "mnuSearch").PerformClick();   // the help window runs on a thread of its own
                Form window = null;
                // The window is polled for up to 100 rounds of 100 ms, about 10 seconds, and only
                // counts as found once its handle exists, because BeginInvoke needs that handle.
                for (int i = 0; i < 100 && window == null; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();               // the help window reports its progress in the status bar
                    window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "HelpSearch" && f.IsHandleCreated);
                }
                Assert.NotNull(window);
                // The help window's controls belong to its own thread, so they are read and driven
                // through BeginInvoke rather than from the test thread.
                IAsyncResult contents = window.BeginInvoke(new Func<string[]>(() =>
                {
                    // Tab index 1 is the Contents tab.
                    Assert.Equal(1, App.Find<TabControl>(window, "tabHelp").SelectedIndex);
                    TreeView tree = App.Find<TreeView>(window, "treeViewFull");
                    // The selected tree node gets the suffix " (open)", so the assertion also
                    // checks which page the window opened at start.
                    string[] nodes = tree.Nodes.Cast<TreeNode>().Select(n => n.Text + (n == tree.SelectedNode ? " (open)" : "")).ToArray();
                    App.Find<TextBox>(window, "tbKeyword").Text = "calculator";
                    App.Find<Button>(window, "btnSearch").PerformClick();
                    return nodes.Concat(App.Find<TreeView>(window, "treeViewResults").Nodes.Cast<TreeNode>().Select(n => n.Text)).ToArray();
                }));
                // This thread keeps pumping its messages while it waits, instead of blocking on
                // EndInvoke, so any call the help thread makes into the main window can still run.
                while (!contents.IsCompleted)
                    Application.DoEvents();
                string[] found = (string[])window.EndInvoke(contents);
                // Help/index.htm opened as the start page, the folder Help/01_Menus, and its page found by Search
                Assert.Equal(new[] { "Start (open)", "Menus", "[Menus] Menus of the main window" }, found);
            }
            finally
            {
                Close(app);
            }
        }

        [Fact]
        public void MatricesOfOneResultAreFoundByTheirOwnInternalNames()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                // The result is built by hand with two matrices under its root node, then added to
                // the application, which names both within the same millisecond.
                IResult result = new Result("Model");
                IMatrix a = new Matrix("A", DataType.Double, 2, 2), b = new Matrix("B", DataType.Double, 2, 2);
                result.AddChildNode(result.GetRootNode(), new Node(a));
                result.AddChildNode(result.GetRootNode(), new Node(b));
                app.AddResult(result);   // both are named within the same millisecond
                foreach (IMatrix m in new[] { a, b })
                {
                    string id = m.GetInternalName();
                    // The part of the internal name after the last underscore is the key GetMatrix
                    // takes, and it must lead back to the same matrix for each of the two, even
                    // though both were named at once.
                    Assert.Same(m, result.GetMatrix(id.Substring(id.LastIndexOf('_') + 1)));
                }
            }
            finally
            {
                Close(app);
            }
        }

        /// <summary>Inserts a matrix by Insert | Data Matrix and fills it from value(i, j).</summary>
        static IMatrix Made(Oblevex.MainApplication app, string name, int rows, int columns, Func<int, int, double> value)
        {
            // The matrix is inserted through the Insert dialog and filled afterwards; SetElement
            // takes the value first and then the row and column.
            AddMatrix(app, name, rows, columns);
            IMatrix m = app.GetProject().GetMatrix(name);
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < columns; j++)
                    m.SetElement(value(i, j), i, j);
            return m;
        }

        [Fact]
        public void ExportToUnsxAndImportIt()
        {
            string file = TempFile("exported.unsx");
            Oblevex.MainApplication app = App.Start();
            try
            {
                var nav = (ELROTIA.Components.ProjectNavigator)app.GetProjectNavigator();
                // The values are 10i + j + 0.5, so element (1, 2) is 12.5, which the import has to
                // bring back.
                Made(app, "Spectra", 2, 3, (i, j) => 10 * i + j + 0.5);
                // Export writes the matrix selected in the navigator, so the matrix node is
                // clicked first.
                Click(nav, nav.tvwNavigator.Nodes[0].Nodes[0]);
                App.ChooseFile(file);
                App.Menu(app, "mnuUnsExport").PerformClick();   // File | Export | project file of the selected matrix
                Assert.True(System.IO.File.Exists(file));

                // The No answers the save question for the current project before File | New
                // replaces it.
                using (App.Answer("No"))
                    App.Menu(app, "mnuNew").PerformClick();
                Rename(nav, "Target");
                Assert.Equal(0, app.GetProject().GetMatrixCount());
                App.ChooseFile(file);
                // The import options dialog is accepted as it is, and the project file is then
                // taken from the first item of the Import menu.
                App.OnDialog("frmXImportOption", f => ((Button)f.AcceptButton).PerformClick());
                ((ToolStripMenuItem)App.Menu(app, "mnuImport")).DropDownItems[0].PerformClick();   // Import Data | project file

                IProject project = app.GetProject();
                // The import adds the matrix to the current project, which keeps the name "Target"
                // rather than the exported project's name.
                Assert.Equal("Target", project.GetName());
                IMatrix m = project.GetMatrix("Spectra");
                Assert.Equal(2, m.GetSize(0));
                Assert.Equal(3, m.GetSize(1));
                Assert.Equal(12.5, Convert.ToDouble(m.GetElement(1, 2)));
            }
            finally
            {
                Close(app);
                System.IO.File.Delete(file);
            }
        }

        static void AssertSpectra(IProject project)
        {
            // The project name "saved" comes from the file name saved.unsb, and the values are
            // those written by SaveOpenRecentAndClose.
            Assert.Equal("saved", project.GetName());
            Assert.Equal(1, project.GetMatrixCount());
            IMatrix m = project.GetMatrix("Spectra");
            Assert.Equal(2, m.GetSize(0));
            Assert.Equal(3, m.GetSize(1));
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(10.0 * i + j + 0.5, Convert.ToDouble(m.GetElement(i, j)));
        }

        static ToolStripItem Recent(Oblevex.MainApplication app, string file)
        {
            // The item is found by its Tag, which holds the full path. FirstOrDefault returns null
            // when no item has that path, and the test for a missing file relies on that null.
            return ((ToolStripMenuItem)App.Menu(app, "mnuRecent")).DropDownItems.Cast<ToolStripItem>().FirstOrDefault(i => (string)i.Tag == file);
        }

        static string TempFile(string name)
        {
            // Files go in a fixed folder under the user's temp path, created if it is not there
            // yet.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elrotia-tests", "projects");
            System.IO.Directory.CreateDirectory(folder);
            string file = System.IO.Path.Combine(folder, name);
            // Any file left from an earlier run is deleted, so each test starts with no file at
            // that path; File.Delete does nothing when the file does not exist.
            System.IO.File.Delete(file);
            return file;
        }

        /// <summary>Types a name into the label the navigator is editing and ends the edit.</summary>
        static void Rename(ELROTIA.Components.ProjectNavigator nav, string name)
        {
            // The node is taken before the text is typed. The edit box is a TextBox inside the
            // tree control, and EndEdit(false) commits the text rather than cancelling it.
            TreeNode node = nav.tvwNavigator.SelectedNode;
            nav.tvwNavigator.Controls.OfType<TextBox>().First().Text = name;
            node.EndEdit(false);
            // The events are pumped so the label-edit handling runs before the caller checks the
            // new name.
            Application.DoEvents();
        }

        /// <summary>Clicks the node's label in the navigator, as a user selects it before a menu command.</summary>
        static void Click(ELROTIA.Components.ProjectNavigator nav, TreeNode node)
        {
            // The click lands in the middle of the node's label. OnMouseDown is protected, so it
            // is called through reflection on the focused tree, with one left click.
            System.Drawing.Rectangle r = node.Bounds;
            nav.tvwNavigator.Focus();
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(nav.tvwNavigator, new object[] { new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0) });
            Application.DoEvents();
        }

        /// <summary>
        /// The name goes into the dialog's first text box, the rows into its first NumericUpDown
        /// and the columns into its last, which relies on the order of the dialog's controls.
        /// </summary>
        static void AddMatrix(Oblevex.MainApplication app, string name, int rows, int columns)
        {
            App.OnDialog("AddMatrix", f =>
            {
                f.Controls.OfType<TextBox>().First().Text = name;
                f.Controls.OfType<NumericUpDown>().First().Value = rows;
                f.Controls.OfType<NumericUpDown>().Last().Value = columns;
                ((Button)f.AcceptButton).PerformClick();
            });
            App.Menu(app, "mnuAddMatrix").PerformClick();
            Application.DoEvents();
        }

        /// <summary>Closes the window, answering No to "Save changes?".</summary>
        static void Close(Oblevex.MainApplication app)
        {
            // The No answers the "Save changes?" question that closing a changed project may bring
            // up, and the using block ends that answer right after.
            using (App.Answer("No"))
                app.Close();
        }
    }
}
