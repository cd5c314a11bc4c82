using System;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using Oblevex;

namespace ELROTIA.Tests
{
    /// <summary>
    /// Starts the main window as Program does once the licence check has granted the start, and drives its
    /// menus and the modal dialogs they open.
    /// </summary>
    public static class App
    {
        public static MainApplication Start()
        {
            // Started from a folder of its own, as a user may: the runner's own arguments name no file there to open.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elrotia-tests");
            System.IO.Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            // As at a first start: no dialog settings that an earlier test saved, such as its choice of validation.
            string saved = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Oblevex.Configuration.APPNAME);
            if (System.IO.Directory.Exists(saved)) System.IO.Directory.Delete(saved, true);
            MainApplication app = new MainApplication();
            app.UserName = "tester";
            // An exception in a window event is reported on the console instead of a blocking error dialog.
            Application.ThreadException += (s, e) => Console.Error.WriteLine("UI exception: " + e.Exception);
            app.Show();
            Application.DoEvents();
            DeclineSaveOnClose();
            return app;
        }

        public static ToolStripItem Menu(MainApplication app, string name)
        {
            return app.GetMenu().GetMenuItemFromName(name).FirstOrDefault();
        }

        /// <summary>Clicks the plugin's menu item as a user does: the item PluginManager made for the plugin.</summary>
        public static void RunPlugin(MainApplication app, string fullName)
        {
            ToolStripItem item = FindByTag(((MenuStrip)app.GetMenu()).Items, fullName);
            if (item == null) throw new InvalidOperationException("no menu item for " + fullName);
            item.PerformClick();
            Application.DoEvents();
        }

        private static ToolStripItem FindByTag(ToolStripItemCollection items, string fullName)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Tag != null && (item.Tag as string == fullName || item.Tag.GetType().FullName == fullName))
                    return item;
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                ToolStripItem found = menu == null ? null : FindByTag(menu.DropDownItems, fullName);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Answers the next modal form whose type name is formName: act runs on it inside its message loop
        /// (set its controls, then click its OK button).
        /// </summary>
        public static Timer OnDialog(string formName, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            pending++;
            timer.Disposed += delegate { pending--; };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == formName && f.Visible);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
            return timer;
        }

        private static int pending;
        private static Timer decliner;

        /// <summary>
        /// A test that ends without saving answers No to the "Save changes to ...?" question the main window asks
        /// when it closes, unless the test itself waits for a dialog.
        /// </summary>
        private static void DeclineSaveOnClose()
        {
            if (decliner != null) return;
            decliner = new Timer { Interval = 100 };
            decliner.Tick += delegate
            {
                if (pending > 0) return;
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    if (text != null && Convert.ToString(text.GetValue(form)).StartsWith("Save changes to"))
                        form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "No").PerformClick();
                }
            };
            decliner.Start();
        }

        /// <summary>Answers the next message box by clicking the button with this text; Dispose the timer to stop waiting.</summary>
        public static Timer Answer(string button)
        {
            return OnDialog("MessageBoxForm", f => f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick());
        }

        /// <summary>Answers the next Open or Save file dialog with this path.</summary>
        public static Timer ChooseFile(string path)
        {
            return OnDialog("DialogForm", f =>
            {
                Control[] all = Descendants(f).ToArray();
                all.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
            });
        }

        public static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grand in Descendants(child))
                    yield return grand;
            }
        }

        /// <summary>Puts a matrix into the project as Insert > Matrix does: a result holding it as root.</summary>
        public static IMatrix AddMatrix(MainApplication app, string name, double[,] data)
        {
            IMatrix m = new Matrix(name, DataType.Double, data.GetLength(0), data.GetLength(1));
            for (int i = 0; i < data.GetLength(0); i++)
                for (int j = 0; j < data.GetLength(1); j++)
                    m.SetElement((float)data[i, j], i, j);
            m.SetMetadata("viewer", "grideditor");
            IResult result = new Result(name);
            result.AddRootNode(new Node(m));
            app.AddResult(result);
            return m;
        }

        /// <summary>The project's last result of this model type.</summary>
        public static IResult LastResult(MainApplication app, string modeltype)
        {
            IProject p = app.GetProject();
            for (int i = p.GetResultCount() - 1; i >= 0; i--)
                if (p.GetResult(i).GetMetadata("modeltype") == modeltype) return p.GetResult(i);
            return null;
        }

        public static double Get(IResult r, string name, params long[] at)
        {
            IMatrix m = r.GetMatrix(name);
            Xunit.Assert.True(m != null, "no matrix " + name);
            return Convert.ToDouble(m.GetElement(at));
        }

        /// <summary>Chooses the matrix in a dialog's data selector.</summary>
        public static void Select(Form f, string selector, IMatrix m)
        {
            Find<ELROTIA.Components.UnscDataSelector>(f, selector).SetMatrix(m);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }
    }
}
