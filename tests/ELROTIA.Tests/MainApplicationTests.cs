using System.Windows.Forms;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    public class MainApplicationTests
    {
        [Fact]
        public void StartShowsMenusNavigatorAndWorkspace()
        {
            Oblevex.MainApplication app = App.Start();
            try
            {
                Assert.NotNull(App.Menu(app, "mnuFile"));
                Assert.NotNull(App.Menu(app, "mnuPlot"));
                Assert.NotNull(app.GetProjectNavigator());
                Assert.NotNull(app.GetWorkspace());
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(app.GetPath(), "pluginconfig.xml")));
                Assert.NotNull(app.GetProject());
            }
            finally
            {
                app.Close();
            }
        }
    }
}
