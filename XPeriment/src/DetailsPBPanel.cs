using System;

namespace XPeriment
{
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary> Gui to tune the parameter of Plackett_Burman designs.
	/// </summary>
	public class DetailsPBPanel : DetailsFactorialPanel
	{
		#region Generated code
		private System.ComponentModel.IContainer components;

		protected override void Dispose(System.Boolean disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DetailsPBPanel
			// 
			this.Name = "DetailsPBPanel";
			this.Size = new System.Drawing.Size(764, 377);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

	

		#region Main initialisation and construction

		/// <summary> Instantiate a panel to tune design details.
		/// </summary>
		public DetailsPBPanel(Design design) : base(design)
		{
			// The base constructor has already run with the design, so the name and the 764 x 377
			// size set here override its values.
			InitializeComponent();
		           this.Size = this.Size;
                       this.ResumeLayout(false);
                      this. PerformLayout();

// from base class
validateDesign();
		}
		#endregion
		/// <summary>
		/// Only the base class's parameterless constructor runs, and InitializeComponent is not
		/// called.
		/// </summary>
		public DetailsPBPanel()
		{
		}
	}
}
