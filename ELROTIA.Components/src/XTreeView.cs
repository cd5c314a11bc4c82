using System.Windows.Forms;

namespace ELROTIA.Components
{
    /// <summary>
    /// The project navigator's tree. Callers use only TreeView members; it draws double-buffered
    /// so rebuilding the project tree does not flicker.
    /// </summary>
    public class XTreeView : TreeView
    {
        public XTreeView()
        {
            DoubleBuffered = true;
        }
    }
}
