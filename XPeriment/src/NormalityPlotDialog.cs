/*
 * Charts a two-row array in which row 0 holds the x values and row 1 holds the y values, scaled by
 * 100, as series 0, with series 1 as a straight line over the same x values. The constructor
 * stores the data and calls setChart before loadValues, which reads the chart back through
 * getChart.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// Dialog showing a normality plot of the given data.
	/// </summary>
	public class NormalityPlotDialog : PlotDialog
	{
        private double[,] data = null;
		private System.ComponentModel.IContainer components = null;
        private C1.Win.C1Chart.C1Chart normalPlotChart;

        public NormalityPlotDialog(double[,] data)
		{
			this.data = data;
			InitializeComponent();
			setChart(normalPlotChart);
			loadValues();
		}

		private void loadValues() {
			C1.Win.C1Chart.ChartDataArray xValues = getChart().ChartGroups[0].ChartData.SeriesList[0].X;
			C1.Win.C1Chart.ChartDataArray yValues = getChart().ChartGroups[0].ChartData.SeriesList[0].Y;
			C1.Win.C1Chart.ChartDataArray xLineValues = getChart().ChartGroups[0].ChartData.SeriesList[1].X;
			C1.Win.C1Chart.ChartDataArray yLineValues = getChart().ChartGroups[0].ChartData.SeriesList[1].Y;

			// Each column is one point, so both series get one entry per column.
			int vectorLength = data.GetLength(1);
			xValues.Length = vectorLength;
			yValues.Length = vectorLength;
			xLineValues.Length = vectorLength;
			yLineValues.Length= vectorLength;

			// find median of y data
			double median = 0;
			if( Toolkit.isEven( vectorLength ) ) {
				// With four columns, indexes 1 and 2 are averaged; with five, index 2 is used.
				median = (data[1, vectorLength / 2 - 1 ] + data[1, vectorLength / 2]) / 2;
			} else {
				median = data[1, vectorLength / 2];
			}

			// calc range in data
			double xRange = data[0, vectorLength - 1] - data[0, 0];
			double yRange = data[1, vectorLength - 1] - data[1, 0];
			// The slope runs from the first to the last column; equal end x values make xRange
			// zero.
			double slope = yRange / xRange;

			for(int i=0;i <vectorLength;i++) {
				xValues[i] = data[0, i];				
				yValues[i] = 100 * data[1, i];

				xLineValues[i] = data[0, i];
				// The line passes through the median at x = 0, scaled by 100 like the points.
				yLineValues[i] = 100 * (data[0, i] * slope + median);
			}

			// Fix the x axis origin at 0
			C1.Win.C1Chart.Axis xAxis = getChart().ChartArea.AxisX;
			xAxis.AutoOrigin = false;
			xAxis.Origin = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormalityPlotDialog));
            this.normalPlotChart = new C1.Win.C1Chart.C1Chart();
            ((System.ComponentModel.ISupportInitialize)(this.normalPlotChart)).BeginInit();
            this.SuspendLayout();
            // 
            // normalPlotChart
            // 
            this.normalPlotChart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.normalPlotChart.Location = new System.Drawing.Point(2, 6);
            this.normalPlotChart.Name = "normalPlotChart";
            this.normalPlotChart.PropBag = resources.GetString("normalPlotChart.PropBag");
            this.normalPlotChart.Size = new System.Drawing.Size(632, 362);
            this.normalPlotChart.TabIndex = 9;
            // 
            // NormalityPlotDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 403);
            this.Controls.Add(this.normalPlotChart);
            this.Name = "NormalityPlotDialog";
            this.Text = "Normality plot";
            this.Controls.SetChildIndex(this.normalPlotChart, 0);
            ((System.ComponentModel.ISupportInitialize)(this.normalPlotChart)).EndInit();
            this.ResumeLayout(false);

        }
	}
}
