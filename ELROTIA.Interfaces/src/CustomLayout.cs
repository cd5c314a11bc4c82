/*
 * Holds a set of matrix viewers together with the layout type that arranges them, as plain
 * settable properties with no checks.
 */
namespace ELROTIA.Interfaces
{
    public class CustomLayout
    {
        private IMatrixViewer[] viewers;
        private CustomLayoutType layoutType;

        public IMatrixViewer[] Viewers
        {
            set
            {
                // The caller's array is stored as is.
                viewers = value;
            }
            get
            {
                return viewers;
            }
        }

        public CustomLayoutType LayoutType
        {
            set
            {
                layoutType = value;
            }
            get
            {
                return layoutType;
            }
        }
    }
}
