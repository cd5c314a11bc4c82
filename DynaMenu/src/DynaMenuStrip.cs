/*
 * Builds the menu strip from the XML file at XmlPath. LoadDynamicMenu clears the strip and passes
 * each child of the root element to CreateItem, which recurses into nested elements to build
 * submenus. A handler attribute is bound by reflection to a method on MainApp, so MainApp must be
 * set before loading or clicks stay unbound. GetMenuItemFromName searches the finished tree at
 * every depth.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ELROTIA.Interfaces;

namespace ELROTIA.Components
{
    /// <summary>
    /// The main menu, built from menu.xml. Each &lt;item&gt; gives name, text and optionally image (a DynaMenuResources
    /// key), handler (X binds the click to MainApp's MenuItemOnClick_X), shortcut (Keys names, e.g. "Control, S"),
    /// checkonclick and checked; nested items make submenus and &lt;separator/&gt; a separator.
    /// </summary>
    public class DynaMenuStrip : MenuStrip, IMenuStrip
    {
        public Form MainApp { get; set; }

        public string XmlPath { get; set; }

        public void LoadDynamicMenu()
        {
            // Clearing first means a second load replaces the menu instead of adding to it.
            Items.Clear();
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlPath);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                ToolStripItem item = CreateItem(node);
                if (item != null)
                    Items.Add(item);
            }
        }

        private ToolStripItem CreateItem(XmlNode node)
        {
            // Text, whitespace and comment nodes give null, which both callers skip.
            if (node.NodeType != XmlNodeType.Element)
                return null;
            // Any other element name becomes a menu item, not only "item".
            if (node.Name == "separator")
                return new ToolStripSeparator();

            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = Attr(node, "name");
            item.Text = Attr(node, "text");
            string image = Attr(node, "image");
            if (image != null)
            {
                object obj = DynaMenu.DynaMenuResources.ResourceManager.GetObject(image);
                // Icon resources are converted to bitmaps; an object that is neither Icon nor
                // Image leaves the item with no image.
                item.Image = obj is Icon ? ((Icon)obj).ToBitmap() : obj as Image;
            }
            string shortcut = Attr(node, "shortcut");
            if (shortcut != null)
                item.ShortcutKeys = (Keys)Enum.Parse(typeof(Keys), shortcut);
            // Only the exact lowercase "true" turns these on; a missing attribute gives null and
            // so false.
            item.CheckOnClick = Attr(node, "checkonclick") == "true";
            item.Checked = Attr(node, "checked") == "true";
            string handler = Attr(node, "handler");
            if (handler != null && MainApp != null)
            {
                // handler="Save" looks up MenuItemOnClick_Save, public or private; it must take
                // (object, EventArgs) to form an EventHandler.
                MethodInfo method = MainApp.GetType().GetMethod("MenuItemOnClick_" + handler,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                item.Click += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), MainApp, method);
            }
            // Child elements become drop-down items, so any item with nested elements becomes a
            // submenu.
            foreach (XmlNode child in node.ChildNodes)
            {
                ToolStripItem childItem = CreateItem(child);
                if (childItem != null)
                    item.DropDownItems.Add(childItem);
            }
            return item;
        }

        private static string Attr(XmlNode node, string name)
        {
            // A missing attribute gives null rather than an empty string, and callers test for
            // null.
            XmlAttribute att = node.Attributes[name];
            return att == null ? null : att.Value;
        }

        /// <summary>Every item of that name at any depth; an empty array when there is none.</summary>
        public ToolStripItem[] GetMenuItemFromName(string name)
        {
            System.Collections.Generic.List<ToolStripItem> found = new System.Collections.Generic.List<ToolStripItem>();
            Find(Items, name, found);
            return found.ToArray();
        }

        private static void Find(ToolStripItemCollection items, string name, System.Collections.Generic.List<ToolStripItem> found)
        {
            // Matches on Name are case-sensitive, and each match is listed before the matches
            // inside it; only menu items are searched into, separators are not.
            foreach (ToolStripItem item in items)
            {
                if (item.Name == name)
                    found.Add(item);
                if (item is ToolStripMenuItem)
                    Find(((ToolStripMenuItem)item).DropDownItems, name, found);
            }
        }
    }
}
