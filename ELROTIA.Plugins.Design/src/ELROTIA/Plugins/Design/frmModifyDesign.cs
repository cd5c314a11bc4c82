/*
 * Lets the user choose one of the project's design matrices and, on OK, exposes its design object
 * in desObj. The constructor fills the list box and the designs list side by side, so a list index
 * is also an index into designs. btnOK_Click looks for the design held by the matrix's result, and
 * otherwise builds one from the matrix's design XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Design
{
    /// <summary>
    /// Tools | Modify Design: picks one of the project's design tables; desObj is its design (the one the project
    /// holds for the table, else the one rebuilt from the design XML stored with it).
    /// </summary>
    public class frmModifyDesign : Form
    {
        private IApplication app;
        private ListBox lstDesigns;
        private List<IMatrix> designs = new List<IMatrix>();
        public XPeriment.Design desObj;

        public frmModifyDesign(IApplication app)
        {
            this.app = app;
            Text = "Modify Design";
            ClientSize = new Size(300, 230);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lstDesigns = new ListBox { Name = "lstDesigns", Left = 8, Top = 8, Width = 284, Height = 180, IntegralHeight = false };
            Button ok = new Button { Name = "btnOK", Text = "OK", Left = 136, Top = 196, Width = 75 };
            Button cancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 217, Top = 196, Width = 75, DialogResult = DialogResult.Cancel };
            ok.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lstDesigns, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;

            IProject project = app.GetProject();
            // A missing project leaves the list empty, which btnOK_Click then reports.
            for (int i = 0; project != null && i < project.GetMatrixCount(); i++)
            {
                IMatrix mat = project.GetMatrix(i);
                if (mat.GetMetadata("isdesign") == "true")
                {
                    designs.Add(mat);
                    lstDesigns.Items.Add(mat.GetName());
                }
            }
            if (designs.Count > 0)
                lstDesigns.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Also reached when no matrix has isdesign set to "true"; the dialog stays open.
            if (lstDesigns.SelectedIndex < 0)
            {
                MessageBox.Show(this, "The project holds no design.", Text);
                return;
            }
            IMatrix mat = designs[lstDesigns.SelectedIndex];
            // The project is read again here. A null result, or one whose design is not an
            // XPeriment.Design, falls back to the XML.
            IResult result = app.GetProject().GetResultOfMatrix(mat.GetInternalName());
            desObj = result == null ? null : result.GetDesign() as XPeriment.Design;
            if (desObj == null)
                desObj = new XPeriment.Design(mat.GetDesignXML(), app.GetUserName());
            // Setting DialogResult closes the modal form. The OK button has no DialogResult of its
            // own, so an empty list never closes the form with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
