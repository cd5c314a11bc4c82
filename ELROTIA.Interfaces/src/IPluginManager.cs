/*
 * Registers IPlugin objects, which can be found by full name, by nickname or by category, each
 * with an enabled flag; the plugin set is read from and written to a configuration file path.
 */
using System;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Same (name, enable) shape as IApplication.EnableMenu.
    /// </summary>
    public delegate void OnChangeMenu(String name, bool isEnable);
    public interface IPluginManager
    {
        void AddPlugin(IPlugin plugin);

        bool RemovePlugin(string pluginName);
        bool RemovePlugin(IPlugin plugin);

        void Enable(string pluginName, bool status);

        bool IsEnabled(string pluginName);

        bool IsEnabled(IPlugin plugin);

        IPlugin GetPluginByName(string pluginName);

        IPlugin GetPluginByNickName(string nickName);

        String GetFullNameFromNickName(String nickName);

        IPlugin[] GetPluginByCategory(String category);

        IPlugin[] GetAllPlugins();

        void LoadPlugins(String configFile);

        void WriteConfigFile(String configFile);

        void Terminate();
    }
}
