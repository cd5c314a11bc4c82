/*
 * Keeps an application handle and shows a modal frmSelect centered over that application's main
 * window, handing the form the same handle.
 */
using ELROTIA.Interfaces;
using System.Windows.Forms;

namespace ELROTIA.Reports
{
    public class Reporter
    {
        IApplication app;

        public bool SetApplication(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Call SetApplication first, because app is used here without a check.
        /// </summary>
        public void ShowDialog() {
            frmSelect f = new frmSelect();
            f.Owner = app.GetMainWindow();
            f.StartPosition = FormStartPosition.CenterParent;
            f.app = app;
            f.ShowDialog();
        }
    }
}
