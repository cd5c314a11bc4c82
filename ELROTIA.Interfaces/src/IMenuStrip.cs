using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Gives plugins access to items of the main menu.
    /// </summary>
    public interface IMenuStrip
    {
        /// <summary>
        /// Returns top level menu item by given name
        /// in one go
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        ToolStripItem[] GetMenuItemFromName(string name);
    }
}
