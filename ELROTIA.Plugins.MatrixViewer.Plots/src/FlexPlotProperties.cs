/*
 * Holds a chart's appearance settings as public fields: header text and visibility, fonts, pens,
 * fill colours and flags, size, location, line pattern, symbol shape and sizes.
 */
using System.Drawing;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.MatrixViewer
{
   public class FlexPlotProperties
   {
      public string header;
      public Font fntAnnotation;
      public Font fntHeader;
      public string chartType;

      public bool headerVisible = true;
      public bool propChanged;
      public bool rectFillVisible;
      public bool ellFillVisible;
      public bool rectOpacity;
      public bool ellOpacity;
      public bool showCNDGrid = true;

      /// <summary>
      /// Five slots, each null until assigned.
      /// </summary>
      public Pen[] drawPen = new Pen[5];
      public Pen headerPen = new Pen(Color.Black);

      /// <summary>
      /// Starts at 0×0.
      /// </summary>
      public Size chartSize = new System.Drawing.Size();
      public Point chartLocation = new Point();
      public Color rectFillColor = Color.Black;
      public Color ellFillColor = Color.Black;
      
      public LinePatternEnum linePattern = LinePatternEnum.Solid;
      public SymbolShapeEnum symbolPattern;
      public int lineThickness = 1;
      public int symbolSize = 1;

   }

}
