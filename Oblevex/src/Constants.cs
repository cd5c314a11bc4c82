namespace Oblevex
{
    public static class Constants
    {
        /// <summary>
        /// Row 0: the plugin interfaces PluginManager loads; row 1: the menu (by Name) each kind's items go under.
        /// IDesign items always go to mnuInsert; viewers without menu text get no item.
        /// </summary>
        public static readonly string[,] PLUGINTYPES = new string[,]
        {
            { "IInput", "IOutput", "ITransform", "IAnalysis", "IPredict", "IDesign", "IMatrixViewer", "IResultViewer" },
            { "mnuImport", "mnuExport", "mnuTransform", "mnuAnalyze", "mnuPredict", "mnuInsert", "mnuPlot", "mnuPlot" }
        };
    }
}
