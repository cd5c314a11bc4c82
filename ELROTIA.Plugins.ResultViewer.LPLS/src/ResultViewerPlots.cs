// LPLSViewer.cs has "using ResultViewerPlots;" and "using FlexPlots;" but uses no type from them and no file defines them: the namespaces only.
namespace ResultViewerPlots { }
namespace FlexPlots { }
