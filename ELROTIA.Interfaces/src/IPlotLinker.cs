/*
 * Holds IMatrixViewer plots, added and removed by reference and read back by index; IApplication
 * returns it from GetPlotLinker.
 */
namespace ELROTIA.Interfaces
{
    public interface IPlotLinker
    {
        void AddControl(IMatrixViewer plot);

        void RemoveControl(IMatrixViewer plot);

        int GetPlotCount();

        IMatrixViewer GetPlotControl(int index);
    }
}
