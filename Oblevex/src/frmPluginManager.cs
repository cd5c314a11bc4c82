/*
 * Edits plugin enabled flags. Assigning PluginCollection fills the check list from copies of the
 * given entries, and the user toggles the checks. Reading PluginCollection writes each check state
 * into the matching copy before returning the list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Oblevex
{
    /// <summary>
    /// Lists the loaded plugins with a check box each for enabled. It edits copies of the PluginInfo entries, so
    /// PluginManager.SaveChanges can compare them with its own and then clear the list it gets back.
    /// </summary>
    public class frmPluginManager : Form
    {
        private CheckedListBox lstPlugins;
        /// <summary>
        /// Kept in the same order as lstPlugins.Items, so check index i belongs to plugins[i].
        /// </summary>
        private List<PluginInfo> plugins = new List<PluginInfo>();

        public int PluginOrder { get; set; }

        public List<PluginInfo> PluginCollection
        {
            get
            {
                // Every read overwrites enabled from the current checks, so the returned list
                // reflects the list box as the user left it.
                for (int i = 0; i < plugins.Count; i++)
                    plugins[i].enabled = lstPlugins.GetItemChecked(i);
                return plugins;
            }
            set
            {
                // A new list on each assignment: entries from an earlier assignment are dropped
                // along with the old list items.
                plugins = new List<PluginInfo>();
                lstPlugins.Items.Clear();
                foreach (PluginInfo p in value)
                {
                    PluginInfo copy = new PluginInfo();
                    copy.name = p.name; copy.shortname = p.shortname; copy.description = p.description;
                    copy.tooltiptext = p.tooltiptext; copy.menutext = p.menutext; copy.path = p.path;
                    copy.enabled = p.enabled; copy.order = p.order; copy.pluginType = p.pluginType;
                    copy.plugin = p.plugin; copy.type = p.type; copy.icon = p.icon; copy.version = p.version;
                    plugins.Add(copy);
                    // The item text shows name, plugin type and version, e.g. "Viewer (Tool,
                    // 1.0)"; the check starts at the entry's enabled value.
                    lstPlugins.Items.Add(string.Format("{0} ({1}, {2})", p.name, p.pluginType, p.version), p.enabled);
                }
            }
        }

        public frmPluginManager()
        {
            Text = "Plugin Manager";
            ClientSize = new Size(520, 380);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lstPlugins = new CheckedListBox { Left = 8, Top = 8, Width = 504, Height = 330, CheckOnClick = true, IntegralHeight = false };
            Button ok = new Button { Text = "OK", Left = 356, Top = 346, Width = 75, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 437, Top = 346, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lstPlugins, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
