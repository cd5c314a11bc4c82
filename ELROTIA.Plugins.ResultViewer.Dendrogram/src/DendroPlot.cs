/*
 * Draws a dendrogram as line series from a Tree matrix of rows [child a, child b, height] and a
 * Seriation column giving the leaf order. PreInit needs dendrogram and iorder assigned first. It
 * fills the order and joint arrays and adds one series per joint, resolving each child to
 * coordinates through GetX and GetY. A negative child index -k refers to the joint in row k-1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ELROTIA.Plugins.ResultViewer
{
    using ELROTIA.Interfaces;
    using ELROTIA.Plugins.MatrixViewer;
    using C1.Win.C1Chart;

    public class DendroPlot : FlexLinePlot
    {
        private System.ComponentModel.IContainer components;

        public ColorMap colormap = new ColorMap();

        public IMatrix dendrogram;
        public IMatrix iorder;
        public IMatrix classified;

        public float margin;
        public float hscale = 1.0f;
        public float vscale = 1.0f;

        /// <summary>
        /// Leaf indices in display order; a leaf's Y is its position here.
        /// </summary>
        private int[] order;
        /// <summary>
        /// One entry per Tree row: child a, child b and height, then the joint's Y computed in
        /// PreInit.
        /// </summary>
        private float[,] joint;

        public DendroPlot(IApplication app)
        {
            InitializeComponent();
            base.Initialize(app);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // DendroPlot
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DendroPlot";
            this.Size = new System.Drawing.Size(851, 674);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Disables the numerical, marking, view, sample-group and range entries before the base
        /// class shows the menu.
        /// </summary>
        public override void ShowContextMenu(Point location)
        {
            this.mnuNumerical.Enabled = false;
            this.mnuMark.Enabled = false;
            this.strpNumerical.Enabled = false;
            this.mnuContView.Enabled = false;
            this.mnuContMark.Enabled = false;
            this.mnuContSampleGroup.Enabled = false;
            this.mnuContCreateRange.Enabled = false;
            this.strpMarkLasso.Enabled = false;
            this.strpMarkRectangle.Enabled = false;
            base.ShowContextMenu(location);
        }

        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> ToolBars = base.GetToolBars(); 
            ToolBars.Remove(this.strpType);   
            return ToolBars;
        }

        #region Dendrogram
        /// <summary>
        /// Reads the leaf order from the Seriation column and the joint rows [a, b, height] from the
        /// Tree matrix; a joint's Y is the middle of its children's Y. Each joint is drawn as one
        /// series: from child a's X to the joint's height at a's Y, down to b's Y, and back to b's X.
        /// </summary>
        public void PreInit()
        {
            CreateMenuAndToolbars();
            flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Values;
            order = new int[iorder.GetSize(0)];
            for (int i = 0; i < order.Length; i++)
                order[i] = Convert.ToInt32(iorder.GetElement(new long[] { i, 0 }));
            // Column 3 holds each joint's derived Y; only three Tree columns are read.
            joint = new float[dendrogram.GetSize(0), 4];
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            for (long i = 0; i < joint.GetLength(0); i++)
            {
                for (int j = 0; j < 3; j++)
                    joint[i, j] = Convert.ToSingle(dendrogram.GetElement(new long[] { i, j }));
                long a = (long)joint[i, 0], b = (long)joint[i, 1];
                // Rows are filled in order, so a child that is a joint must come from an earlier
                // row; a later row still reads 0. Example: order [2, 0, 1] and row [0, 1, 0.5]
                // give Y (1 + 2) / 2 = 1.5.
                joint[i, 3] = (GetY(a) + GetY(b)) / 2;
                ChartDataSeries serie = flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                serie.SymbolStyle.Shape = SymbolShapeEnum.None;
                serie.LineStyle.Color = Color.Black;
                // For that row the series runs X {0, 0.5, 0.5, 0} against Y {1, 1, 2, 2}, a
                // bracket opening at the joint's height.
                serie.X.CopyDataIn(new float[] { GetX(a), joint[i, 2], joint[i, 2], GetX(b) });
                serie.Y.CopyDataIn(new float[] { GetY(a), GetY(a), GetY(b), GetY(b) });
            }
        }

        /// <summary>
        /// Leaves (index 0 or above) lie at X 0; a joint index -k yields the height in row k-1.
        /// </summary>
        private float GetX(long index)
        {
            long Size = joint.GetLength(0);

            if (index >= 0)
            {
                return 0;
            }

            for (long i = 0; i < Size; i++)
            {
                if (-index - 1 == i)
                {
                    return joint[i, 2];
                }
            }
            return 0;
        }

        /// <summary>
        /// A joint index -k yields the Y stored in row k-1; a leaf yields its position in order, so
        /// leaf order[0] lies at Y 0.
        /// </summary>
        private float GetY(long index)
        {
            long Size = joint.GetLength(0);

            if (index < 0)
            {
                for (long i = 0; i < Size; i++)
                {
                    if (-index - 1 == i)
                    {
                        return joint[i, 3];
                    }
                }
            }
            else
            {
                for (long i = 0; i <= Size; i++)
                {
                    if (order[i] == index)
                    {
                        return i;
                    }
                }
            }
            return 100;
        }
        #endregion
    }
}
