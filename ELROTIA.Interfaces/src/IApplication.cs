using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Contract the main program offers to every plugin. Through it a plugin reaches the workspace,
    /// the project, menus, toolbars, the status bar and per-plugin configuration, so a change to
    /// any signature here breaks every add-in built against it.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Set splash screen so that the progress from is shown
        /// </summary>
        /// <param name="text">Text to be shown. If null, no change is made</param>
        /// <param name="value">Value to be set to progressbar. Negative values are ignored.</param>
        void SetSplashInfo(string text, float value);

        /// <summary>
        /// Adds new result to workspace and project
        /// Old result with the same name is replaced/upated with new result
        /// If you wish to append a result with a new name, instances of result are created. Use this function to append results.
        /// </summary>
        /// <param name="result"></param>
        void AddResult(IResult result);
        
        /// <summary>
        /// Adds new result to workspace and project
        /// Older result with the same name is replaced/upated with new result
        /// </summary>
        /// <param name="result"></param>
        /// <param name="isActive"></param>
        void AddResult(IResult result, bool isActive);

        /// <summary>
        /// Shows range editor and returns ranges to calling program.
        /// If the editor gets cancelled, returns null.
        /// Ranges to be input as array
        /// </summary>
        /// <param name="matrix">Input Matrix</param>
        /// <param name="selection">Selection list (0=row, 1=column)</param>
        /// <param name="ranges">Ranges</param>
        /// <param name="selectionType">
        ///     Matrix.SelectionType.Row | Column | Range | All
        /// </param>
        /// <param name="canSave">If true, user can save the range in project</param>
        /// <param name="keepoutVisible">If false, hide keepouts</param>
        /// <returns></returns>
        List<MatrixRangeAbstract> ShowRangeEditor(IMatrix matrix, List<int>[] selection,
            MatrixRangeAbstract[] ranges, int selectionType,
            bool canSave, bool canAdd, bool keepoutVisible, string headerName);

        /// <summary>
        /// Shows range editor and returns ranges to calling program.
        /// If the editor gets cancelled, returns null.
        /// Ranges to be input as array
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="selection"></param>
        /// <param name="ranges"></param>
        /// <param name="selectionType"></param>
        /// <param name="canSave"></param>
        /// <param name="keepoutVisible"></param>
        /// <param name="headerName"></param>
        /// <returns></returns>
        List<MatrixRangeAbstract> ShowRangeEditor(IMatrix matrix, List<int>[] selection,
            MatrixRangeAbstract[] ranges, int selectionType,
            bool canSave, bool keepoutVisible, string headerName, ref int selectedRowIndex, ref int selectedColIndex);



        /// <summary>
        /// Re-show all matrices
        /// </summary>
        void Refresh();
        /// <summary>
        /// Refresh a node, which can be either a matrix or a model
        /// </summary>
        /// <param name="nodeText"></param>
        void RefreshNode(TreeNode node);

        /// <summary>
        /// Refresh Matrix. If the matrix is added to project / workspace, visual object is updated.
        /// </summary>
        /// <param name="nodeText"></param>
        void RefreshDataMatrix(IMatrix mat);

        /// <param name="nodeText"></param>
        void RefreshResult(IResult res);

        /// <summary>
        /// Add a range to application
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        MatrixRange AddMatrixRange(string rangeName, List<int>[] selection, IMatrix parentMatrix);

        /// <summary>
        /// Adds a range that already exists instead of building one from a selection. The bool
        /// reports whether the range was added.
        /// </summary>
        bool AddMatrixRange(MatrixRangeAbstract rowRange);

        /// <summary>
        /// Run plugin
        /// </summary>
        /// <param name="pluginName"></param>
        void PluginMenuHandler(object sender, EventArgs e);

        /// <summary>
        /// Enables or disables the menu entry of the plugin with this name.
        /// </summary>
        void EnableMenu(string pluginName, bool enable);

        /// <summary>
        /// Get a menu strip
        /// </summary>
        /// <returns></returns>
        IMenuStrip GetMenu();

        /// <summary>
        /// Restore menu
        /// </summary>
        /// <param name="name"></param>
        void RestoreMenu(string name);

        /// <summary>
        /// Get status bar text
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        string GetStatusBarText(int panel);

        /// <summary>
        /// Set status bar text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="panel"></param>
        void SetStatusBarText(string text, int panel = 0); // panel 0 when left out (several dialogs pass the text only)

        /// <summary>
        /// Same as SetStatusBarText, but the text blinks to draw attention. The panel index follows
        /// the same numbering as in SetStatusBarText.
        /// </summary>
        void SetStatusBarTextBlink(string text, int panel = 0); // panel 0 when left out, as for SetStatusBarText

        /// <summary>
        /// Set a progress bar at the status bar as progress for e.g. training
        /// </summary>
        /// <param name="value"></param>
        void SetStatusProgress(float value);

        /// <summary>
        /// returns value of status bar's progress bar (if not visible, returns 0)
        /// </summary>
        float GetStatusProgress();

        /// <summary>
        /// Returns a string of application version
        /// </summary>
        /// <returns></returns>
        String GetAppVersion();
        /// <summary>
        /// Returns a string of file schema
        /// </summary>
        /// <returns></returns>
        String GetFileSchema();
        /// <summary>
        /// Get username
        /// </summary>
        /// <returns></returns>
        String GetUserName();

        /// <summary>
        /// Get current workspace object
        /// </summary>
        /// <returns>Actual workspace</returns>
        IWorkspace GetWorkspace();

        /// <summary>
        /// Returns current studyobject
        /// </summary>
        /// <returns>Actual project</returns>
        IProject GetProject();

        /// <summary>
        /// Application forms will be initialized
        /// </summary>
        bool Initialize();

        /// <summary>
        /// Clear whole workspace and project
        /// </summary>
        void CloseProject();

        /// <summary>
        /// Save project. Create new if none exists
        /// returns 0 on succeed, 1 on overwrite on another file with same name, -1 on failure
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        int SaveProject(String filePath, String projectName);

        /// <summary>
        /// Export selected nodes
        /// Called from project navigator
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        int SaveAsItem(TreeNode[] nodes);

        /// <summary>
        /// Open and read project file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="errorMessage"></param>
        int OpenProject(String filePath);

        /// <summary>
        /// Add ToolStrip Menus to Toolbar
        /// </summary>
        /// <param name="list"></param>
        void AddToolbar(List<ToolStrip> toolstrip);

        /// <summary>
        /// Add single ToolStrip menu to Toolbar
        /// </summary>
        /// <param name="strp"></param>
        void AddToolbar(ToolStrip strp);

        /// <summary>
        /// Restore the default toolbars in the docked order from the user
        /// </summary>
        void RestoreDefaultToolbars();
        /// <summary>
        /// Removes ToolStrip Menus from Toolbar
        /// </summary>
        /// <param name="list"></param>
        void RemoveToolbar(List<ToolStrip> toolstrip);

        /// <summary>
        /// Removes single ToolStrip menu from Toolbar
        /// </summary>
        /// <param name="strp"></param>
        void RemoveToolbar(ToolStrip strp);

        /// <summary>
        /// Function to return reference to Project navigator from plugins
        /// </summary>
        /// <returns></returns>
        IProjectNavigator GetProjectNavigator();

        /// <summary>
        /// Function to return reference to Plugin Manager from plugins
        /// </summary>
        /// <returns></returns>
        IPluginManager GetPluginManager();

        /// <summary>
        /// Function to return reference to PlotLinker from plugins
        /// </summary>
        /// <returns></returns>
        IPlotLinker GetPlotLinker();

        /// <summary>
        /// Returns thee current working directory.
        /// </summary>
        /// <returns></returns>
        String GetPath();

        /// <summary>
        /// This function prints the 2 "active" graphic
        /// </summary>
        /// <param name="img1"></param>
        /// <param name="img2"></param>
        void Print(Image img1, Image img2);

        /// <summary>
        /// Opens the print frame
        /// </summary>
        /// <param name="document"></param>
        void Print(PrintDocument document);

        /// <summary>
        /// Returns the reference to the MessageFilter object for ESC key
        /// </summary>
        /// <returns></returns>
        KeyMessageFilter GetEscKeyFilter();

        /// <summary>
        /// Releases the current MessageFilter object for ESC key
        /// </summary>
        void ReleaseEscKeyFilter();

        /// <summary>
        /// Can read filename(s). which can be MN file, PeakList file(s), or Project File (*.cas).
        /// </summary>
        /// <param name="File"></param>
        /// <returns></returns>
        Boolean IsValidFile(String File);

        /// <summary>
        /// Loads a single file by name. Use IsValidFile first to check that the file type is one
        /// the application can read.
        /// </summary>
        Boolean LoadFile(String filename);

        /// <summary>
        /// Loads data described by info, with extra settings passed as key/value pairs in
        /// parameters. The bool reports whether the load succeeded.
        /// </summary>
        bool LoadFile(string info, Dictionary<string, string> parameters);

        /// <summary>
        /// Queues a warning message for the user rather than stopping the current operation.
        /// </summary>
        void AddWarning(string warning);

        /// <summary>
        /// Returns a configuration dictionary specific for "name" plugin
        /// </summary>
        /// <param name="name_"></param>
        /// <returns></returns>
        Dictionary<string, string> GetConfiguration(string name);

        /// <summary>
        /// Saves a configuration dictionary specific for "name" plugin
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="configDic"></param>
        void SaveConfiguration(string Name, Dictionary<string, string> configDic);

        /// <summary>
        /// Returns the last selected file browser directory
        /// </summary>
        /// <returns></returns>
        string GetLastSelectedPath();

        /// <summary>
        /// Sets the last selected file browser directory
        /// </summary>
        /// <param name="path"></param>
        void SetLastSelectedPath(string path);

        /// <summary>
        /// Shows help document section a page/topic
        /// </summary>
        /// <param name="section">Section No</param>
        /// <param name="topic">Topic No</param>
        void ShowHelp(string section, string topic);

        /// <summary>
        /// Adds a custom control into option dialog
        /// </summary>
        /// <param name="c"></param>
        void AddOptionControl(Control c);

        /// <summary>
        /// Returns the reference of main window if currently is active, null if doesnt
        /// </summary>
        /// <returns></returns>
        Form GetMainWindow();

        /// <summary>
        /// Return a unique string for a temp file in tempfolder.
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        string GetTempFile(string baseName);

        /// <summary>
        /// Folder that GetTempFile builds its unique file names in.
        /// </summary>
        string GetTempFolder();

        /// <summary>
        /// Writes a message to the application log at the given severity level.
        /// </summary>
        void Log(string log, LogLevel level);

        /// <summary>
        /// Writes an audit entry, kept separate from the ordinary log and carrying no severity
        /// level.
        /// </summary>
        void Audit(string log);

        /// <summary>
        /// Imports a file in the Unsx format. The bool reports whether the import succeeded.
        /// </summary>
        bool ImportUnsxFile(string filePath);

        /// <summary>
        /// Returns the company and user name through out parameters. Both are always assigned, as
        /// C# requires for out parameters.
        /// </summary>
        void GetUserInfo(out string company, out string name);
    }
}
