/*
 * Builds an HTML report of project items the user picks. OnLoad lists every matrix and result of
 * the open project and proposes a file name. btnOK_Click walks the checked entries, writing a
 * matrix as one table and a result as its metadata table followed by one table per matrix, then
 * saves the page as UTF-8. The app field must be set before the form loads, because OnLoad reads
 * the project from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Reports
{
    /// <summary>
    /// Tools | Report: the user checks matrices and results of the open project and names a file; OK writes an
    /// HTML report of them there (metadata, then the values of every matrix).
    /// </summary>
    public class frmSelect : Form
    {
        public IApplication app;
        private CheckedListBox lstItems;
        private TextBox txtFile;
        /// <summary>
        /// Holds the matrix or result behind each list entry, in the same order as lstItems.Items,
        /// so a checked index finds its object here.
        /// </summary>
        private List<object> items = new List<object>();

        public frmSelect()
        {
            Text = "Report";
            ClientSize = new Size(420, 330);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            lstItems = new CheckedListBox { Name = "lstItems", Left = 8, Top = 8, Width = 404, Height = 250, CheckOnClick = true, IntegralHeight = false };
            txtFile = new TextBox { Name = "txtFile", Left = 60, Top = 268, Width = 318 };
            Button browse = new Button { Name = "btnBrowse", Text = "...", Left = 384, Top = 267, Width = 28 };
            Button ok = new Button { Name = "btnOK", Text = "OK", Left = 256, Top = 298, Width = 75 };
            Button cancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 337, Top = 298, Width = 75, DialogResult = DialogResult.Cancel };
            browse.Click += btnBrowse_Click;
            ok.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lstItems, new Label { Text = "File:", Left = 8, Top = 271, Width = 50 }, txtFile, browse, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IProject project = app.GetProject();
            // With no open project the list stays empty and no file name is proposed.
            if (project == null)
                return;
            for (int i = 0; i < project.GetMatrixCount(); i++)
                Add(project.GetMatrix(i), "Matrix: " + project.GetMatrix(i).GetName());
            for (int i = 0; i < project.GetResultCount(); i++)
                Add(project.GetResult(i), "Result: " + project.GetResult(i).GetName());
            string folder = app.GetLastSelectedPath();
            // The default folder is the last used one if it still exists, otherwise the user's
            // documents folder; a project named Trial gives "Trial Report.html" in that folder.
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            txtFile.Text = Path.Combine(folder, project.GetName() + " Report.html");
        }

        private void Add(object item, string text)
        {
            // Null items are dropped before either list grows, which keeps items and lstItems
            // aligned.
            if (item == null)
                return;
            items.Add(item);
            lstItems.Items.Add(text);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "HTML files (*.html)|*.html", FileName = txtFile.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    txtFile.Text = dlg.FileName;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Needs at least one checked item and a file name that is not blank; otherwise it
            // explains and leaves the dialog open.
            if (lstItems.CheckedIndices.Count == 0 || txtFile.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Select the items to report and a file to write.", Text);
                return;
            }
            StringBuilder html = new StringBuilder();
            IProject project = app.GetProject();
            html.Append("<html><head><title>").Append(Encode(project.GetName())).Append("</title></head><body>\n");
            html.Append("<h1>").Append(Encode(project.GetName())).Append("</h1>\n<p>").Append(Encode(app.GetUserName()))
                .Append(", ").Append(Encode(DateTime.Now.ToString())).Append("</p>\n");
            foreach (int index in lstItems.CheckedIndices)
            {
                // The heading reuses the list text, e.g. "Matrix: X" or "Result: PCA".
                html.Append("<h2>").Append(Encode((string)lstItems.Items[index])).Append("</h2>\n");
                IMatrix matrix = items[index] as IMatrix;
                IResult result = items[index] as IResult;
                if (matrix != null)
                {
                    WriteMatrix(html, matrix);
                    continue;
                }
                // Only matrices and results are added to items, so an entry that is not a matrix
                // is read as a result here.
                WriteMetadata(html, result.GetAllMetadata());
                for (int i = 0; i < result.GetMatrixCount(); i++)
                {
                    IMatrix m = result.GetMatrix(i);
                    html.Append("<h3>").Append(Encode(m.GetName())).Append("</h3>\n");
                    WriteMatrix(html, m);
                }
            }
            html.Append("</body></html>\n");
            try
            {
                // Encoding.UTF8 writes a byte order mark ahead of the text, and an existing file
                // is replaced.
                File.WriteAllText(txtFile.Text, html.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // Any write error is shown and the dialog stays open, so the user can pick another
                // path.
                MessageBox.Show(this, "The report could not be written: " + ex.Message, Text);
                return;
            }
            // Only a successful write updates the remembered folder that the next OnLoad starts
            // from.
            app.SetLastSelectedPath(Path.GetDirectoryName(Path.GetFullPath(txtFile.Text)));
            app.SetStatusBarText("Report written to " + txtFile.Text, 0);
            DialogResult = DialogResult.OK;
        }

        private static void WriteMetadata(StringBuilder html, Dictionary<string, string> metadata)
        {
            html.Append("<table border=\"1\">\n");
            foreach (KeyValuePair<string, string> pair in metadata)
                html.Append("<tr><td>").Append(Encode(pair.Key)).Append("</td><td>").Append(Encode(pair.Value)).Append("</td></tr>\n");
            html.Append("</table>\n");
        }

        /// <summary>The first headers label the rows and columns; a matrix of more planes shows its first one.</summary>
        private static void WriteMatrix(StringBuilder html, IMatrix m)
        {
            // A one-dimensional matrix is shown as a single column: a vector of 4 gives a 4 x 1
            // table.
            long rows = m.GetSize(0), cols = m.GetDimensionCount() > 1 ? m.GetSize(1) : 1;
            html.Append("<p>").Append(rows).Append(" x ").Append(cols).Append("</p>\n<table border=\"1\">\n<tr><th></th>");
            for (int c = 0; c < cols; c++)
                html.Append("<th>").Append(Header(m, 1, c)).Append("</th>");
            html.Append("</tr>\n");
            for (int r = 0; r < rows; r++)
            {
                html.Append("<tr><th>").Append(Header(m, 0, r)).Append("</th>");
                for (int c = 0; c < cols; c++)
                {
                    // Indices past the second stay 0, so a 2×3×4 matrix is read at {r, c, 0} for
                    // each cell.
                    long[] at = new long[m.GetDimensionCount()];
                    at[0] = r;
                    if (at.Length > 1) at[1] = c;
                    html.Append("<td>").Append(Encode(Convert.ToString(m.GetElement(at)))).Append("</td>");
                }
                html.Append("</tr>\n");
            }
            html.Append("</table>\n");
        }

        private static string Header(IMatrix m, int dim, int index)
        {
            // Falls back to 1-based numbers when the dimension is absent or has no headers, so
            // index 0 is labelled 1.
            if (m.GetDimensionCount() <= dim || m.GetHeaderCount(dim) == 0)
                return (index + 1).ToString();
            return Encode(Convert.ToString(m.GetHeader(dim, 0, index)));
        }

        private static string Encode(string text)
        {
            // Null becomes empty text, and HtmlEncode escapes characters such as < and &, so names
            // and values cannot break the markup.
            return WebUtility.HtmlEncode(text ?? "");
        }
    }
}
