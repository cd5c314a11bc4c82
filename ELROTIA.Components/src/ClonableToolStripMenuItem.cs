using System.Reflection;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Menu item that can be copied into another menu (a ToolStripItem has one owner). The copy
    /// keeps Name, Text, Tag, image and state, the Click handlers attached so far, and copies of
    /// its DropDownItems, so clicking it does what clicking the original does. Namespace
    /// ELROTIA.Interfaces as its callers (ProjectNavigator, Oblevex, ELROTIA.Plugins.MatrixViewer.Grid) expect.
    /// </summary>
    public class ClonableToolStripMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Key of the Click event in Component.Events: EventClick on .NET, ClickEvent on Mono.
        /// </summary>
        private static readonly object ClickEventKey =
            (typeof(ToolStripItem).GetField("EventClick", BindingFlags.NonPublic | BindingFlags.Static)
             ?? typeof(ToolStripItem).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static)).GetValue(null);

        public ToolStripMenuItem Clone()
        {
            ClonableToolStripMenuItem clone = new ClonableToolStripMenuItem();
            InitializeCloneData(this, clone);
            clone.Click += (System.EventHandler)Events[ClickEventKey];
            foreach (ToolStripItem item in DropDownItems)
            {
                if (item is ClonableToolStripMenuItem)
                {
                    clone.DropDownItems.Add(((ClonableToolStripMenuItem)item).Clone());
                }
                else if (item is ToolStripSeparator)
                {
                    clone.DropDownItems.Add(new ToolStripSeparator());
                }
                else if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem copy = new ToolStripMenuItem();
                    InitializeCloneData((ToolStripMenuItem)item, copy);
                    clone.DropDownItems.Add(copy);
                }
            }
            return clone;
        }

        /// <summary>
        /// Copies what a menu item shows and carries from source to target; no event handlers and
        /// no sub-items.
        /// </summary>
        public static void InitializeCloneData(ToolStripMenuItem source, ToolStripMenuItem target)
        {
            target.Name = source.Name;
            target.Text = source.Text;
            target.Tag = source.Tag;
            target.Image = source.Image;
            target.ImageScaling = source.ImageScaling;
            target.ToolTipText = source.ToolTipText;
            target.ShortcutKeys = source.ShortcutKeys;
            target.ShortcutKeyDisplayString = source.ShortcutKeyDisplayString;
            target.CheckOnClick = source.CheckOnClick;
            target.Checked = source.Checked;
            target.Enabled = source.Enabled;
            target.Available = source.Available;
        }
    }
}
