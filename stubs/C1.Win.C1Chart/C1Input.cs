// Stand-in for the commercial ComponentOne input controls, C1.Win.C1Input (not available here).
// The program only imports the namespace (ELROTIA.Plugins.ResultViewer's CustomLinePlot.cs) and uses none of its types;
// this placeholder makes the namespace exist.
namespace C1.Win.C1Input
{
    internal static class NamespacePlaceholder
    {
    }
}
