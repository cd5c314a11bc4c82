using System;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// Base of the wizard step panels. Each step shows the shared Design (displayDesign) whenever
	/// it becomes visible and reports through Valid() whether its input is complete
	/// (validateThis).
	/// </summary>
	public class WizardPanel : UserControl
	{
		protected Design design;
		private bool valid = false;

		public WizardPanel()
		{
		}

		public WizardPanel(Design design)
		{
			this.design = design;
		}

		public Design getDesign()
		{
			return design;
		}

		/// <summary>Shows the current state of the design in the panel's controls.</summary>
		protected virtual void displayDesign()
		{
		}

		/// <summary>Returns true when the panel's step is complete.</summary>
		protected virtual bool validateThis()
		{
			return true;
		}

		public void validateDesign()
		{
			valid = design != null && validateThis();
		}

		public bool Valid()
		{
			validateDesign();
			return valid;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible && design != null)
			{
				displayDesign();
				validateDesign();
			}
		}
	}
}
