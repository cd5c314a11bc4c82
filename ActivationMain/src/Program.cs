using System;
using System.Windows.Forms;

namespace ActivationMain
{
    static class Program
    {
        /// <summary>
        /// Entry point. The form reads the arguments as Environment.GetCommandLineArgs gives them:
        /// args[0] is the program, args[1] == "Modify" when the main window's licence menu starts it.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMainActivation(Environment.GetCommandLineArgs()));
        }
    }
}
