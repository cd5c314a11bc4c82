/*
 * Builds a modal question dialog with four answer buttons and returns the answer picked. Each
 * button's handler stores its value and closes the form.
 */
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>A question with Yes / Yes to All / No / No to All answers.</summary>
    public static class CMessageBox
    {
        public static CMessageBoxOutput Show(string text, string caption)
        {
            using (Form dlg = new Form())
            {
                dlg.Text = caption;
                dlg.ClientSize = new Size(420, 110);
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.MaximizeBox = dlg.MinimizeBox = false;
                dlg.ShowInTaskbar = false;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.Controls.Add(new Label { Text = text, Left = 12, Top = 12, Width = 396, Height = 50 });
                // Closing the dialog without pressing a button leaves this value as the answer.
                CMessageBoxOutput answer = CMessageBoxOutput.NO;
                string[] texts = { "Yes", "Yes to All", "No", "No to All" };
                CMessageBoxOutput[] values = { CMessageBoxOutput.OK, CMessageBoxOutput.All, CMessageBoxOutput.No, CMessageBoxOutput.NoToAll };
                for (int i = 0; i < texts.Length; i++)
                {
                    // A copy made inside the loop, so each handler captures its own value and not
                    // the shared loop index.
                    CMessageBoxOutput value = values[i];
                    // Left edges are 90, 172, 254 and 336; the last button ends at 412, inside the
                    // 420-pixel client width.
                    Button b = new Button { Text = texts[i], Left = 90 + 82 * i, Top = 75, Width = 76 };
                    b.Click += (s, e) => { answer = value; dlg.DialogResult = DialogResult.OK; };
                    dlg.Controls.Add(b);
                }
                dlg.ShowDialog();
                return answer;
            }
        }
    }
}
