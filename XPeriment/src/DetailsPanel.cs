/*
 * Wizard page over a Design that renders a symbol of base value, superscript and subscript into a
 * picture box. The constructor lays out the page, then validates it.
 */
namespace XPeriment
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class DetailsPanel : XPeriment.WizardPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			// DetailsPanel
			// 
			this.Name = "DetailsPanel";
			this.Size = new System.Drawing.Size(764, 377);
			this.ResumeLayout(false);

		}
		#endregion

		public DetailsPanel( Design design):base(design)
		{
			InitializeComponent();
			this.Size = this.Size;
			this.ResumeLayout(false);
			this.PerformLayout();

			// Validation runs once the panel is built and laid out.
			validateDesign();
		}

		public DetailsPanel()
		{

		}

		protected override void displayDesign()
		{

		}

		/// <summary>
		/// Reports the page as not valid, since nothing here sets the flag.
		/// </summary>
		protected override bool validateThis()
		{

			bool valid = false;


			return valid;
			
		} 

		protected void showSymbol( PictureBox designPbx, string baseValue, string super, string sub, DesignSymbolFrame frame)
		{
			Font designFont = new Font("Times New Roman", 36, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));

			DesignSymbol designSymbol = new DesignSymbol();

			designSymbol.setFont(designFont);

			designSymbol.setCode(baseValue, super, sub);

			int width = designPbx.Width;
			int height = designPbx.Height;
	
			// The image is drawn at the box's current width and height, so after a resize this
			// method must run again for the symbol to fit.
			designPbx.Image= (designSymbol.getDesignSymbol(	width,height, frame));
			designPbx.Invalidate();
		}

	}

}
