using System.Threading;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>
    /// Opens the help window (HelpSearch) on its own thread: contents (mode 0), search (mode 1) or one topic
    /// "section\topic" (mode 3). A new request replaces the open window; KillThreads ends it on exit.
    /// </summary>
    public class HelpIndexer
    {
        private IApplication app;
        private Thread helpThread;

        public void SetApplication(IApplication app)
        {
            this.app = app;
        }

        public void ShowHelp(string section, string topic)
        {
            Show(3, section + "\\" + topic);
        }

        public void ShowHelp(int mode)
        {
            Show(mode, string.Empty);
        }

        private void Show(int mode, string file)
        {
            KillThreads();
            helpThread = new Thread(() =>
            {
                HelpSearch window = new HelpSearch();
                window.app = app;
                window.mode = mode;
                window.file = file;
                Application.Run(window);
            });
            helpThread.SetApartmentState(ApartmentState.STA);
            helpThread.IsBackground = true;
            helpThread.Start();
        }

        public void KillThreads()
        {
            if (helpThread != null && helpThread.IsAlive)
                helpThread.Abort();
            helpThread = null;
        }
    }
}
