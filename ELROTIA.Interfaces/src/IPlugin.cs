/*
 * Name, menu, hint, version and icon getters describe a plugin; Initialize receives the
 * IApplication, Activate runs it with string parameters, and Terminate ends it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    public interface IPlugin
    {
        String GetShortName();

        String GetDescription();

        String GetMenuText();

        String GetHintText();

        Boolean Initialize(IApplication app);

        void Refresh(Dictionary<String, String> type);

        void Terminate();

        String GetVersion();

        Image GetIcon();

        Boolean Activate(Dictionary<String, String> parameter);
    }
}
