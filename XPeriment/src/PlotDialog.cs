using System;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// Base of the plot dialogs: a sizable dialog with a Close button that holds one chart, set by
	/// the derived dialog through setChart and read back through getChart.
	/// </summary>
	public class PlotDialog : Form
	{
		private C1.Win.C1Chart.C1Chart chart;
		private Button closeBtn;

		public PlotDialog()
		{
			this.closeBtn = new Button();
			this.closeBtn.Text = "&Close";
			this.closeBtn.Size = new Size(75, 23);
			this.closeBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeBtn.Location = new Point(this.ClientSize.Width - 83, this.ClientSize.Height - 31);
			this.closeBtn.DialogResult = DialogResult.OK;
			this.closeBtn.Click += new EventHandler(this.close);
			this.Controls.Add(this.closeBtn);
			this.CancelButton = this.closeBtn;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		protected void setChart(C1.Win.C1Chart.C1Chart chart)
		{
			this.chart = chart;
		}

		public C1.Win.C1Chart.C1Chart getChart()
		{
			return chart;
		}

		private void close(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
