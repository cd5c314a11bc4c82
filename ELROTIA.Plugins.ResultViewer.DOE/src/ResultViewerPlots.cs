// DOEViewer.cs has "using ResultViewerPlots;" but uses no type from it and no file defines it: the namespace only.
namespace ResultViewerPlots { }
