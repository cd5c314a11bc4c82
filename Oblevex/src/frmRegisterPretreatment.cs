/*
 * Builds a checked list of a result's pretreatments from its metadata and reports the checked ones
 * back as a range string. Zero-based list entry i is pretreatment i+1, which is why the stored
 * indices are compared with i - 1.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>
    /// Chooses which of a model's pretreatments (metadata pretreatment1..numpretreat) are registered with it;
    /// RegisteredPretreatments gives their zero-based indices as a range string.
    /// </summary>
    public class frmRegisterPretreatment : Form
    {
        private CheckedListBox lstPretreatments;

        public frmRegisterPretreatment(IResult result, IApplication app)
        {
            Text = "Register Pretreatment";
            ClientSize = new Size(400, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lstPretreatments = new CheckedListBox { Left = 8, Top = 8, Width = 384, Height = 210, CheckOnClick = true, IntegralHeight = false };
            Button ok = new Button { Text = "OK", Left = 236, Top = 226, Width = 75, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 317, Top = 226, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lstPretreatments, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;

            int count;
            // A missing or non-numeric count leaves count at 0, so the list stays empty.
            int.TryParse(result.GetMetadata("numpretreat"), out count);
            List<int> registered = RangeParserControl.GetList(result.GetMetadata("pretreatregistered"));
            for (int i = 1; i <= count; i++)
                lstPretreatments.Items.Add(result.GetMetadata("pretreatment" + i) ?? ("Pretreatment " + i), registered.Contains(i - 1));
        }

        public string RegisteredPretreatments
        {
            get
            {
                List<int> indices = new List<int>();
                // CheckedIndices are list positions, which match the zero-based indices read in
                // the constructor.
                foreach (int i in lstPretreatments.CheckedIndices)
                    indices.Add(i);
                return RangeParserControl.GetRangeString(indices);
            }
        }
    }
}
