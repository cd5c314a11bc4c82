/*
 * Collects option pages in a dialog, with a page list on the left and the selected page on the
 * right. Pages are added with AddControl before the dialog is shown. OK saves and closes, Apply
 * saves and stays open, and Cancel closes without a further save. Each IOption page turns Apply on
 * or off through its ApplyEnable event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>The options dialog: one page per option control (IOption pages by their name), OK/Apply save every page.</summary>
    public class frmOptions : Form
    {
        private MainApplication app;
        private ListBox lstPages;
        private Panel pnlPage;
        private Button btnOK, btnCancel, btnApply;
        /// <summary>
        /// Kept in the same order as lstPages.Items, so the list index selects the page.
        /// </summary>
        private List<Control> pages = new List<Control>();

        public frmOptions(MainApplication app)
        {
            this.app = app;
            Text = "Options";
            ClientSize = new Size(640, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lstPages = new ListBox { Left = 8, Top = 8, Width = 140, Height = 370, IntegralHeight = false };
            pnlPage = new Panel { Left = 156, Top = 8, Width = 476, Height = 370, AutoScroll = true };
            btnOK = new Button { Text = "OK", Left = 392, Top = 388, Width = 75 };
            btnCancel = new Button { Text = "Cancel", Left = 474, Top = 388, Width = 75, DialogResult = DialogResult.Cancel };
            btnApply = new Button { Text = "Apply", Left = 556, Top = 388, Width = 75, Enabled = false };
            Controls.AddRange(new Control[] { lstPages, pnlPage, btnOK, btnCancel, btnApply });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            lstPages.SelectedIndexChanged += (s, e) => ShowPage(lstPages.SelectedIndex);
            btnOK.Click += (s, e) => { SaveAll(); DialogResult = DialogResult.OK; };
            btnApply.Click += (s, e) => SaveAll();
            // Selects the first page on opening if none is selected yet; with no pages the panel
            // stays empty.
            Shown += (s, e) => { if (lstPages.Items.Count > 0 && lstPages.SelectedIndex < 0) lstPages.SelectedIndex = 0; };
        }

        public void AddControl(Control c)
        {
            IOption option = c as IOption;
            if (option != null)
            {
                // The ID is taken before pages.Add, so it equals the page's index: the first page
                // gets 0.
                option.SetID(pages.Count);
                option.ApplyEnable += (sender, isEnable) => btnApply.Enabled = isEnable;
            }
            pages.Add(c);
            // Controls without IOption are listed by their Text and shown, but never saved.
            lstPages.Items.Add(option != null ? option.GetName() : c.Text);
        }

        private void ShowPage(int index)
        {
            // Clear only detaches the previous page, which stays in pages and keeps its edits.
            pnlPage.Controls.Clear();
            if (index >= 0)
                pnlPage.Controls.Add(pages[index]);
        }

        private void SaveAll()
        {
            foreach (Control c in pages)
                if (c is IOption)
                    ((IOption)c).Save();
            btnApply.Enabled = false;
        }
    }
}
