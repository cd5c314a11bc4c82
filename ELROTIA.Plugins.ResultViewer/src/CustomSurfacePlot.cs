using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart3D;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Surface plot of the result viewers: sample-by-variable residuals with a toolbar choosing
    /// the residual matrix, and response surfaces (PLS/PCR/MLR from frmResponseSurface, DOE and
    /// mixture surfaces from ResponseSurfaceCtrl) drawn over the real ranges of their factors.
    /// </summary>
    public class CustomSurfacePlot : FlexSurfacePlot
    {
        private ToolStrip resToolbar;
        private string[] varNames;
        private bool responseLabels;
        private bool mixtureType;
        private string mixtureName;
        private XPeriment.Design des;
        private Chart3DLabel[] vertexLabels;

        /// <summary>PLS/PCR: X residuals, Y residuals or studentized Y residuals, one layer per factor.</summary>
        public void SetSampleAndVariableResiduals(IMatrix xRes, IMatrix yRes, IMatrix studtRes)
        {
            CreateResidualToolbar(new IMatrix[] { xRes, yRes, studtRes },
                new Image[] { FlexPlotResources.X_16.ToBitmap(), FlexPlotResources.yr_24, FlexPlotResources.sr_24 },
                new string[] { "X-Residuals", "Y-Residuals", "Studentized Residuals" });
        }

        /// <summary>MLR: Y residuals or studentized residuals, samples by Y variables.</summary>
        public void SetMLRSampleAndVariableResiduals(IMatrix yRes, IMatrix studtRes)
        {
            CreateResidualToolbar(new IMatrix[] { yRes, studtRes },
                new Image[] { FlexPlotResources.yr_24, FlexPlotResources.sr_24 },
                new string[] { "Y-Residuals", "Studentized Residuals" });
        }

        /// <summary>One button per matrix; the first one is shown, navigable by factor.</summary>
        private void CreateResidualToolbar(IMatrix[] mats, Image[] images, string[] tips)
        {
            resToolbar = new ToolStrip();
            resToolbar.GripStyle = ToolStripGripStyle.Hidden;
            for (int i = 0; i < mats.Length; i++)
            {
                ToolStripButton btn = new ToolStripButton(null, images[i], new EventHandler(resStrip_Click));
                btn.ToolTipText = tips[i];
                btn.Tag = mats[i];
                btn.Checked = (i == 0);
                resToolbar.Items.Add(btn);
            }
            AllowNavigation(true);
            SetMatrix(mats[0]);
        }

        /// <summary>Shows the clicked button's matrix at the same factor, when it has that factor.</summary>
        private void resStrip_Click(object sender, EventArgs e)
        {
            object factor = (cmbNavigate != null) ? cmbNavigate.SelectedItem : null;
            foreach (ToolStripItem item in resToolbar.Items)
            {
                ((ToolStripButton)item).Checked = (item == sender);
            }
            SetMatrix((IMatrix)((ToolStripItem)sender).Tag);
            if (factor != null && cmbNavigate.Items.IndexOf(factor) >= 0)
            {
                cmbNavigate.SelectedIndex = cmbNavigate.Items.IndexOf(factor);
            }
        }

        public override System.Collections.Generic.List<ToolStrip> GetToolBars()
        {
            System.Collections.Generic.List<ToolStrip> toolbars = base.GetToolBars();
            if (resToolbar != null)
            {
                resToolbar.Text = "Residuals";
                toolbars.Add(resToolbar);
            }
            return toolbars;
        }

        /// <summary>
        /// Response computed by frmResponseSurface: rows follow X-variable ix1 and columns ix2
        /// from their minimum to their maximum in x. names holds X1, X2 and response names.
        /// </summary>
        public void SetPLSResponseMatrix(IMatrix response, IMatrix x, int ix1, int ix2, string[] names)
        {
            if (!SetMatrix(response))
                return;
            double lo1, hi1, lo2, hi2;
            frmResponseSurface.ColumnRange(x, ix1, out lo1, out hi1);
            frmResponseSurface.ColumnRange(x, ix2, out lo2, out hi2);
            varNames = names;
            responseLabels = true;
            SetGridRange(lo1, hi1, lo2, hi2, false);
        }

        /// <summary>
        /// DOE response set by ResponseSurfaceCtrl after SetMatrix: the surface spans the two axis
        /// factors from their first to their second level. names holds X1, X2 and response names.
        /// </summary>
        public void SetDOEResponseValues(double x1Low, double x1High, double x2Low, double x2High, string[] names)
        {
            varNames = names;
            SetGridRange(x1Low, x1High, x2Low, x2High, true);
        }

        /// <summary>
        /// Places the plotted matrix on the given ranges: row i at x1Low + i * step, column j at
        /// x2Low + j * step (with reversed, row i is read from the end, as Design.getRSMatrix puts
        /// the first factor's high end in row 0).
        /// </summary>
        private void SetGridRange(double x1Low, double x1High, double x2Low, double x2High, bool reversed)
        {
            int rows = (int)matrixData.GetSize(0), cols = (int)matrixData.GetSize(1);
            double[,] z = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    z[i, j] = Convert.ToDouble(matrixData.GetElement(reversed ? rows - 1 - i : i, j));
                }
            }
            flexChart.ChartGroups[0].ChartData.SetGrid = new Chart3DDataSetGrid(x1Low, x2Low,
                (x1High - x1Low) / Math.Max(1, rows - 1), (x2High - x2Low) / Math.Max(1, cols - 1), z);
            // The axes show the factor values instead of the matrix headers.
            flexChart.ChartArea.AxisX.ValueLabels.Clear();
            flexChart.ChartArea.AxisY.ValueLabels.Clear();
            flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Values;
            flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;
            SetZAxisText(varNames[2]);
        }

        public void SetPlotDOEResponse(bool doeResponse)
        {
            responseLabels = doeResponse;
        }

        public void SetDesign(XPeriment.Design design)
        {
            des = design;
        }

        /// <summary>Mixture: name joins the component names, names holds the three components.</summary>
        public void SetVariableName(string name, string ids, string[] names)
        {
            mixtureName = name;
            varNames = names;
        }

        /// <summary>
        /// A mixture surface is the triangle that Design.getMixtureSurfaceGrid rasterises, as
        /// SetMatrix lays it out: row i runs from pure first to pure second component, column j from
        /// pure third component (j = 0) to none. Its corners are labelled with the components.
        /// </summary>
        public void SetPlotMixtureType(bool mixture)
        {
            mixtureType = mixture;
            if (vertexLabels == null && mixture)
            {
                vertexLabels = new Chart3DLabel[3];
                for (int k = 0; k < 3; k++)
                {
                    vertexLabels[k] = flexChart.ChartLabels.AddNewLabel();
                    vertexLabels[k].AttachMethod = AttachMethodEnum.DataIndex;
                    vertexLabels[k].Style.Font = new Font("Arial", 9, FontStyle.Bold);
                }
            }
            if (vertexLabels == null)
                return;
            int rows = (int)matrixData.GetSize(0), cols = (int)matrixData.GetSize(1);
            int[,] corners = new int[3, 2] { { 0, cols - 1 }, { rows - 1, cols - 1 }, { (rows - 1) / 2, 0 } };
            for (int k = 0; k < 3; k++)
            {
                vertexLabels[k].AttachMethodData.Column = corners[k, 0];
                vertexLabels[k].AttachMethodData.Row = corners[k, 1];
                vertexLabels[k].Text = mixture ? varNames[k] : string.Empty;
                vertexLabels[k].Visible = mixture;
            }
        }

        /// <summary>Response surfaces name their factors in the hover label; mixtures give the shares.</summary>
        public override void ShowLabels(MouseEventArgs e)
        {
            base.ShowLabels(e);
            if (!flexChart.ChartLabels[0].Visible || varNames == null)
                return;
            if (mixtureType && des != null)
            {
                // Grid coordinates start at 1; getMixtureABCcoordinates takes the point in a
                // triangle of side 100 whose origin is the pure first component.
                int rows = (int)matrixData.GetSize(0), cols = (int)matrixData.GetSize(1);
                double[] shares = des.getMixtureABCcoordinates(100.0 * (x - 1) / (rows - 1),
                    100.0 * (1 - (y - 1) / (cols - 1)) * Math.Sqrt(3.0) / 2.0);
                flexChart.ChartLabels[0].Text = mixtureName + "\n" + varNames[0] + ": " + shares[0].ToString("F1") + "%\n" +
                    varNames[1] + ": " + shares[1].ToString("F1") + "%\n" + varNames[2] + ": " + shares[2].ToString("F1") + "%\nResponse: " + z;
            }
            else if (responseLabels)
            {
                flexChart.ChartLabels[0].Text = varNames[0] + ": " + x + "\n" + varNames[1] + ": " + y + "\n" + varNames[2] + ": " + z;
            }
        }
    }
}
