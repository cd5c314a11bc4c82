using System.Drawing;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Images of the plots' menus and toolbars, as blank placeholders (16x16, 24x24 for the _24
    /// names), and the plot cursors, which have no data here: ChartBase then keeps the default cursor.
    /// </summary>
    internal static class FlexPlotResources
    {
        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        internal static byte[] zoomin { get { return new byte[0]; } }
        internal static byte[] zoomout { get { return new byte[0]; } }
        internal static byte[] drag { get { return new byte[0]; } }
        internal static byte[] over { get { return new byte[0]; } }
        internal static Bitmap ArrowDown_24 { get { return Blank(24); } }
        internal static Bitmap ArrowLeft_24 { get { return Blank(24); } }
        internal static Bitmap ArrowRight_24 { get { return Blank(24); } }
        internal static Bitmap ArrowUp_24 { get { return Blank(24); } }
        internal static Bitmap CopyHS { get { return Blank(16); } }
        internal static Bitmap EvenlyDistributed_16 { get { return Blank(16); } }
        internal static Bitmap EvenlyDistributed_24 { get { return Blank(24); } }
        internal static Bitmap FrameSelect { get { return Blank(16); } }
        internal static Bitmap Graphical_16 { get { return Blank(16); } }
        internal static Bitmap Graphical_24 { get { return Blank(24); } }
        internal static Bitmap Lasso_24 { get { return Blank(24); } }
        internal static Bitmap LegendTool { get { return Blank(16); } }
        internal static Bitmap OneSelect { get { return Blank(16); } }
        internal static Bitmap RectSelect { get { return Blank(16); } }
        internal static Bitmap Redo_16 { get { return Blank(16); } }
        internal static Bitmap Redo_24 { get { return Blank(24); } }
        internal static Bitmap ReverseMark { get { return Blank(16); } }
        internal static Bitmap Undo_16 { get { return Blank(16); } }
        internal static Bitmap Undo_24 { get { return Blank(24); } }
        internal static Bitmap Unmark { get { return Blank(16); } }
        internal static Bitmap ZoomIn_16 { get { return Blank(16); } }
        internal static Bitmap ZoomIn_24 { get { return Blank(24); } }
        internal static Bitmap ZoomOut_16 { get { return Blank(16); } }
        internal static Bitmap ZoomOut_24 { get { return Blank(24); } }
        internal static Bitmap _3d_scatter_plot_16 { get { return Blank(16); } }
        internal static Bitmap arrow_16 { get { return Blank(16); } }
        internal static Bitmap arrow_24 { get { return Blank(24); } }
        internal static Bitmap auto_scale_16 { get { return Blank(16); } }
        internal static Bitmap auto_scale_24 { get { return Blank(24); } }
        internal static Bitmap bar_plot_16 { get { return Blank(16); } }
        internal static Bitmap cursor { get { return Blank(16); } }
        internal static Bitmap elipse_16 { get { return Blank(16); } }
        internal static Bitmap elipse_24 { get { return Blank(24); } }
        internal static Bitmap full_screen_16 { get { return Blank(16); } }
        internal static Bitmap full_screen_24 { get { return Blank(24); } }
        internal static Bitmap histogram_16 { get { return Blank(16); } }
        internal static Bitmap line_16 { get { return Blank(16); } }
        internal static Bitmap line_24 { get { return Blank(24); } }
        internal static Bitmap line_plot_16 { get { return Blank(16); } }
        internal static Bitmap line_plot_24 { get { return Blank(24); } }
        internal static Icon markSig { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        internal static Icon markoutlier { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        internal static Bitmap matrix_16 { get { return Blank(16); } }
        internal static Bitmap multi_bar_24 { get { return Blank(24); } }
        internal static Bitmap normal_probability_plot_16 { get { return Blank(16); } }
        internal static Bitmap numerical_16 { get { return Blank(16); } }
        internal static Bitmap numerical_24 { get { return Blank(24); } }
        internal static Bitmap properties_16 { get { return Blank(16); } }
        internal static Bitmap properties_24 { get { return Blank(24); } }
        internal static Bitmap rectangle_16 { get { return Blank(16); } }
        internal static Bitmap rectangle_24 { get { return Blank(24); } }
        internal static Bitmap sampGroup { get { return Blank(16); } }
        internal static Bitmap scatter_plot_16 { get { return Blank(16); } }
        internal static Bitmap stacked_bar_24 { get { return Blank(24); } }
        internal static Icon statTable { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        internal static Bitmap text { get { return Blank(16); } }
        internal static Bitmap trellis { get { return Blank(16); } }
    }
}
