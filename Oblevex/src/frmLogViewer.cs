/*
 * Shows the audit log in a details list: each entry from ActionLogger.GetLogInfo becomes one row,
 * with its strings filling the columns from left to right.
 */
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>File | Audit trail: the entries of the project's action log.</summary>
    public class frmLogViewer : Form
    {
        public frmLogViewer(IApplication app)
        {
            Text = "Audit Trail";
            ClientSize = new Size(640, 400);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ListView lvLog = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            foreach (string[] entry in ActionLogger.GetLogInfo())
            {
                // Columns grow to match the widest entry seen so far, untitled and 200 wide;
                // entries of 3 and then 5 fields give 5 columns.
                while (lvLog.Columns.Count < entry.Length)
                    lvLog.Columns.Add(string.Empty, 200);
                lvLog.Items.Add(new ListViewItem(entry));
            }
            Controls.Add(lvLog);
        }
    }
}
