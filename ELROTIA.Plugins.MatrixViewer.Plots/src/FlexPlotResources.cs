/*
 * Provides the images that the plot menus and toolbars ask for by name. Each Bitmap property
 * builds a new blank square, 24 pixels wide for the large toolbar images and 16 for the rest, so
 * every read returns a separate object. The Icon properties wrap a blank 16-pixel bitmap, and the
 * four cursor properties return byte arrays with no data.
 */
using System.Drawing;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Images of the plots' menus and toolbars, as blank placeholders (16x16, 24x24 for the _24
    /// names), and the plot cursors, which have no data here: ChartBase then keeps the default cursor.
    /// </summary>
    public static class FlexPlotResources
    {
        /// <summary>
        /// Allocates a new bitmap on every call, so a caller can draw on or dispose the image it
        /// got without affecting any other caller.
        /// </summary>
        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        /// <summary>
        /// Each read returns a new zero-length array, so loading a cursor from these properties has
        /// no bytes to work with.
        /// </summary>
        public static byte[] zoomin { get { return new byte[0]; } }
        public static byte[] zoomout { get { return new byte[0]; } }
        public static byte[] drag { get { return new byte[0]; } }
        public static byte[] over { get { return new byte[0]; } }
        /// <summary>
        /// The four arrow images are the ones FlexScatterPlot uses for the X and Y Previous and
        /// Next buttons of its navigation toolbar.
        /// </summary>
        public static Bitmap ArrowDown_24 { get { return Blank(24); } }
        public static Bitmap ArrowLeft_24 { get { return Blank(24); } }
        public static Bitmap ArrowRight_24 { get { return Blank(24); } }
        public static Bitmap ArrowUp_24 { get { return Blank(24); } }
        /// <summary>
        /// The 16-pixel images are for menus and small buttons. scatter_plot_16 is the image
        /// FlexScatterPlot.GetIcon returns.
        /// </summary>
        public static Bitmap CopyHS { get { return Blank(16); } }
        public static Bitmap EvenlyDistributed_16 { get { return Blank(16); } }
        public static Bitmap EvenlyDistributed_24 { get { return Blank(24); } }
        public static Bitmap FrameSelect { get { return Blank(16); } }
        public static Bitmap Graphical_16 { get { return Blank(16); } }
        public static Bitmap Graphical_24 { get { return Blank(24); } }
        public static Bitmap Lasso_24 { get { return Blank(24); } }
        public static Bitmap LegendTool { get { return Blank(16); } }
        public static Bitmap OneSelect { get { return Blank(16); } }
        public static Bitmap RectSelect { get { return Blank(16); } }
        public static Bitmap Redo_16 { get { return Blank(16); } }
        public static Bitmap Redo_24 { get { return Blank(24); } }
        public static Bitmap ReverseMark { get { return Blank(16); } }
        public static Bitmap Undo_16 { get { return Blank(16); } }
        public static Bitmap Undo_24 { get { return Blank(24); } }
        public static Bitmap Unmark { get { return Blank(16); } }
        public static Bitmap ZoomIn_16 { get { return Blank(16); } }
        public static Bitmap ZoomIn_24 { get { return Blank(24); } }
        public static Bitmap ZoomOut_16 { get { return Blank(16); } }
        public static Bitmap ZoomOut_24 { get { return Blank(24); } }
        public static Bitmap _3d_scatter_plot_16 { get { return Blank(16); } }
        public static Bitmap arrow_16 { get { return Blank(16); } }
        public static Bitmap arrow_24 { get { return Blank(24); } }
        public static Bitmap auto_scale_16 { get { return Blank(16); } }
        public static Bitmap auto_scale_24 { get { return Blank(24); } }
        public static Bitmap bar_plot_16 { get { return Blank(16); } }
        public static Bitmap cursor { get { return Blank(16); } }
        public static Bitmap elipse_16 { get { return Blank(16); } }
        public static Bitmap elipse_24 { get { return Blank(24); } }
        public static Bitmap full_screen_16 { get { return Blank(16); } }
        public static Bitmap full_screen_24 { get { return Blank(24); } }
        public static Bitmap histogram_16 { get { return Blank(16); } }
        public static Bitmap line_16 { get { return Blank(16); } }
        public static Bitmap line_24 { get { return Blank(24); } }
        public static Bitmap line_plot_16 { get { return Blank(16); } }
        public static Bitmap line_plot_24 { get { return Blank(24); } }
        /// <summary>
        /// GetHicon turns a new 16-pixel bitmap into an icon handle, and Icon.FromHandle wraps that
        /// handle. statTable is turned back into a bitmap with ToBitmap for the scatter plot's
        /// statistics button.
        /// </summary>
        public static Icon markSig { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Icon markoutlier { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Bitmap matrix_16 { get { return Blank(16); } }
        public static Bitmap multi_bar_24 { get { return Blank(24); } }
        public static Bitmap normal_probability_plot_16 { get { return Blank(16); } }
        public static Bitmap numerical_16 { get { return Blank(16); } }
        public static Bitmap numerical_24 { get { return Blank(24); } }
        public static Bitmap properties_16 { get { return Blank(16); } }
        public static Bitmap properties_24 { get { return Blank(24); } }
        public static Bitmap rectangle_16 { get { return Blank(16); } }
        public static Bitmap rectangle_24 { get { return Blank(24); } }
        public static Bitmap sampGroup { get { return Blank(16); } }
        public static Bitmap scatter_plot_16 { get { return Blank(16); } }
        public static Bitmap stacked_bar_24 { get { return Blank(24); } }
        public static Icon statTable { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Bitmap text { get { return Blank(16); } }
        public static Bitmap trellis { get { return Blank(16); } }
        // Images of the result plots (ELROTIA.Plugins.ResultViewer)
        public static Bitmap HotT2Ellipse { get { return Blank(24); } }
        /// <summary>
        /// The result-plot images are 24 pixels wide, and so is HotT2Ellipse, even though its name
        /// has no _24 suffix.
        /// </summary>
        public static Bitmap LabelON_24 { get { return Blank(24); } }
        public static Bitmap correlation_loadings_24 { get { return Blank(24); } }
        public static Bitmap sr_24 { get { return Blank(24); } }
        public static Bitmap stability_plot_24 { get { return Blank(24); } }
        public static Bitmap suggested_pc_24 { get { return Blank(24); } }
        public static Bitmap yr_24 { get { return Blank(24); } }
        /// <summary>
        /// These icons are built the same way as markSig: a blank 16-pixel bitmap's icon handle
        /// wrapped in an Icon.
        /// </summary>
        public static Icon E_16 { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Icon R_16 { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Icon X_16 { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Icon Y_16 { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Icon cal { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
        public static Icon val { get { return Icon.FromHandle(Blank(16).GetHicon()); } }
    }
}
