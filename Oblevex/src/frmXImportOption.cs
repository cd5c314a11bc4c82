/*
 * Reads a project folder's Project.xml and lists every data element that has a target attribute,
 * all checked by default. On Import it loads the first matrix element of each checked target file
 * into a new result and adds that result to the application. The files list and the check list are
 * filled together, so index i in either refers to the same target.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>
    /// Import of another project (already extracted to a folder): lists its data matrices (Project.xml "data"
    /// targets) and adds the checked ones to the open project.
    /// </summary>
    public class frmXImportOption : Form
    {
        private IApplication app;
        private CheckedListBox lstMatrices;
        private List<string> files = new List<string>();

        public frmXImportOption(IApplication app, string folder)
        {
            this.app = app;
            Text = "Import project";
            ClientSize = new Size(400, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lstMatrices = new CheckedListBox { Left = 8, Top = 8, Width = 384, Height = 250, CheckOnClick = true, IntegralHeight = false };
            Button ok = new Button { Text = "Import", Left = 236, Top = 266, Width = 75 };
            Button cancel = new Button { Text = "Cancel", Left = 317, Top = 266, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lstMatrices, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // The import runs before the dialog closes with OK; Cancel adds nothing.
            ok.Click += (s, e) => { ImportChecked(); DialogResult = DialogResult.OK; };

            XmlDocument doc = new XmlDocument();
            // With no resolver set, loading does not fetch external entities or DTDs that the
            // document refers to.
            doc.XmlResolver = null;
            doc.Load(Path.Combine(folder, "Project.xml"));
            foreach (XmlNode data in doc.GetElementsByTagName("data"))
            {
                XmlAttribute target = data.Attributes["target"];
                if (target == null)
                    continue;
                // Targets are relative to the project folder: target "data/A.xml" is combined with
                // the folder path and listed as "A".
                files.Add(Path.Combine(folder, target.Value));
                lstMatrices.Items.Add(Path.GetFileNameWithoutExtension(target.Value), true);
            }
        }

        private void ImportChecked()
        {
            foreach (int i in lstMatrices.CheckedIndices)
            {
                using (XmlTextReader reader = new XmlTextReader(files[i]))
                {
                    reader.XmlResolver = null;
                    // A file with no matrix element is skipped without a message.
                    if (!reader.ReadToFollowing("matrix"))
                        continue;
                    IMatrix matrix = new Matrix(reader, null, null, null);
                    IResult result = new Result();
                    result.AddRootNode(new Node(matrix));
                    app.AddResult(result, false);
                }
            }
        }
    }
}
