using System.Windows.Forms;

namespace Oblevex
{
    /// <summary>Shows an unhandled error; Abort ends the application (Program), Ignore goes on.</summary>
    public static class ErrorMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
        }
    }
}
