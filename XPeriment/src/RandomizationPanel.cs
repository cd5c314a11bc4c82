using System;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// Wizard step for the run order: shows the runs with their standard and random indexes,
	/// randomizes them on request and opens the RandomizationDialog for the per-variable choices.
	/// </summary>
	public class RandomizationPanel : WizardPanel
	{
		private ListView runsLsv;
		private Button randomizeBtn;
		private Button detailsBtn;
		private Label infoLbl;

		public RandomizationPanel(Design design) : base(design)
		{
			InitializeComponent();
			validateDesign();
		}

		public RandomizationPanel()
		{
		}

		private void InitializeComponent()
		{
			this.runsLsv = new ListView();
			this.randomizeBtn = new Button();
			this.detailsBtn = new Button();
			this.infoLbl = new Label();
			this.SuspendLayout();

			this.infoLbl.Location = new Point(8, 8);
			this.infoLbl.Size = new Size(600, 20);
			this.infoLbl.Text = "Randomize the run order to protect the experiment against trends in time.";

			this.runsLsv.Location = new Point(8, 32);
			this.runsLsv.Size = new Size(740, 300);
			this.runsLsv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.runsLsv.View = View.Details;
			this.runsLsv.FullRowSelect = true;
			this.runsLsv.GridLines = true;

			this.randomizeBtn.Location = new Point(8, 340);
			this.randomizeBtn.Size = new Size(120, 23);
			this.randomizeBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.randomizeBtn.Text = "&Randomize";
			this.randomizeBtn.Click += new EventHandler(this.randomize);

			this.detailsBtn.Location = new Point(136, 340);
			this.detailsBtn.Size = new Size(120, 23);
			this.detailsBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.detailsBtn.Text = "&Details...";
			this.detailsBtn.Click += new EventHandler(this.openDetails);

			this.Controls.Add(this.infoLbl);
			this.Controls.Add(this.runsLsv);
			this.Controls.Add(this.randomizeBtn);
			this.Controls.Add(this.detailsBtn);
			this.Name = "RandomizationPanel";
			this.Size = new Size(764, 377);
			this.ResumeLayout(false);
		}

		protected override void displayDesign()
		{
			if (design.getRunCount() == 0)
				design.regenerate();
			design.setRunHeaders(runsLsv, true, true);
			design.presentRuns(runsLsv, RunType.any, true, true);
		}

		protected override bool validateThis()
		{
			return true;
		}

		private void randomize(object sender, EventArgs e)
		{
			design.randomize();
			displayDesign();
		}

		private void openDetails(object sender, EventArgs e)
		{
			RandomizationDialog dialog = new RandomizationDialog(design);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				design.randomize();
				displayDesign();
			}
		}
	}
}
