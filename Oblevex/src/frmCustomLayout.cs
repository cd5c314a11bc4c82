/*
 * Lets the user pick one project matrix for each of two or four views and creates a "grideditor"
 * viewer showing each one. OnLoad builds one combo box per view from the project's matrix names;
 * OK closes the form only after CreateViewers fills Viewers.
 */
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>
    /// Custom layout (two or four views): one project matrix per view, each shown in its own "grideditor" viewer.
    /// </summary>
    public class frmCustomLayout : Form
    {
        /// <summary>
        /// Both must be set before the form loads, since OnLoad reads them.
        /// </summary>
        public IApplication app;
        public CustomLayoutType LayoutType;
        private ComboBox[] cboMatrices;

        public IMatrixViewer[] Viewers { get; private set; }

        public frmCustomLayout()
        {
            Text = "Custom Layout";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // Any layout other than Four gets two views.
            int count = LayoutType == CustomLayoutType.Four ? 4 : 2;
            cboMatrices = new ComboBox[count];
            IProject project = app.GetProject();
            for (int i = 0; i < count; i++)
            {
                cboMatrices[i] = new ComboBox { Left = 80, Top = 10 + 30 * i, Width = 230, DropDownStyle = ComboBoxStyle.DropDownList };
                for (int m = 0; project != null && m < project.GetMatrixCount(); m++)
                    cboMatrices[i].Items.Add(project.GetMatrix(m).GetName());
                if (cboMatrices[i].Items.Count > 0)
                    cboMatrices[i].SelectedIndex = System.Math.Min(i, cboMatrices[i].Items.Count - 1);
                Controls.Add(new Label { Text = "View " + (i + 1) + ":", Left = 10, Top = 13 + 30 * i, Width = 65 });
                Controls.Add(cboMatrices[i]);
            }
            Button ok = new Button { Text = "OK", Left = 154, Top = 16 + 30 * count, Width = 75 };
            Button cancel = new Button { Text = "Cancel", Left = 235, Top = 16 + 30 * count, Width = 75, DialogResult = DialogResult.Cancel };
            // When CreateViewers fails the dialog stays open and Viewers keeps its earlier value.
            ok.Click += (s, a) => { if (CreateViewers()) DialogResult = DialogResult.OK; };
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // The height grows by 30 per view: 110 for two views, 170 for four.
            ClientSize = new Size(320, 50 + 30 * count);
            base.OnLoad(e);
        }

        /// <summary>
        /// Returns false at the first view without a selection or without a "grideditor" viewer;
        /// viewers created earlier in the loop are dropped.
        /// </summary>
        private bool CreateViewers()
        {
            IMatrixViewer[] viewers = new IMatrixViewer[cboMatrices.Length];
            for (int i = 0; i < viewers.Length; i++)
            {
                if (cboMatrices[i].SelectedItem == null)
                    return false;
                viewers[i] = app.GetPluginManager().GetPluginByNickName("grideditor") as IMatrixViewer;
                if (viewers[i] == null)
                    return false;
                viewers[i].SetMatrix(app.GetProject().GetMatrix((string)cboMatrices[i].SelectedItem));
            }
            if (LayoutType == CustomLayoutType.TwoHor)   // its caller shows slots 0 and 2
                viewers = new IMatrixViewer[] { viewers[0], null, viewers[1] };
            Viewers = viewers;
            return true;
        }
    }
}
