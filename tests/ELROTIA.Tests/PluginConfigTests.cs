/*
 * Starts the application for each test and checks plugin loading. Every plugin element under
 * /plugins/plugin in pluginconfig.xml, read from the application's path, must be found by its name
 * attribute. A loaded plugin that is removed and added again must still have exactly one menu
 * item. Each test closes the application in finally, so a failed assertion does not leave it
 * running.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace ELROTIA.Tests
{
    public class PluginConfigTests
    {
        [Fact]
        public void EveryPluginListedInPluginConfigLoadsAtStart()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                XmlDocument config = new XmlDocument();
                config.Load(Path.Combine(app.GetPath(), "pluginconfig.xml"));
                XmlNodeList plugins = config.SelectNodes("/plugins/plugin");
                // An empty node list would let the loop pass with nothing checked, so at least one
                // plugin entry is required.
                Assert.NotEmpty(plugins);
                foreach (XmlElement plugin in plugins)
                {
                    string name = plugin.GetAttribute("name");
                    Assert.True(app.GetPluginManager().GetPluginByName(name) != null, name + " did not load");
                }
            }
            finally
            {
                app.Close();
            }
        }

        [Fact]
        public void PluginRemovedAndAddedAgainHasOneMenuItem()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                const string name = "ELROTIA.Plugins.Transform.Detrend";
                ELROTIA.Interfaces.IPluginManager plugins = app.GetPluginManager();
                ELROTIA.Interfaces.IPlugin detrend = plugins.GetPluginByName(name);
                plugins.AddPlugin(detrend);   // already loaded: nothing is added
                Assert.Single(app.GetMenu().GetMenuItemFromName(name));

                // RemovePlugin must report success. Adding the plugin again must then return the
                // same instance by name and must not duplicate its menu item.
                Assert.True(plugins.RemovePlugin(detrend));
                plugins.AddPlugin(detrend);
                Assert.Same(detrend, plugins.GetPluginByName(name));
                Assert.Single(app.GetMenu().GetMenuItemFromName(name));
            }
            finally
            {
                app.Close();
            }
        }
    }
}
