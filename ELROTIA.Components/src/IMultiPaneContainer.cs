/*
 * Declares the contract for a container that hosts controls in numbered panels and tracks the
 * active one, plus the layout and orientation values whose integer forms GetView and
 * GetOrientation report.
 */
using System.Windows.Forms;


namespace ELROTIA.Components
{
    public enum MultiPaneOrientation
    {
        Horizontal = 1,
        Vertical = 2
    }
    /// <summary>
    /// Each layout's value equals its pane count.
    /// </summary>
    public enum MultiPaneLayout
    {
        One = 1,
        Two = 2,
        Four = 4
    }
	public interface IMultiPaneContainer
	{
		void AddControl(int panelIndex, Control control);
		Control[] GetAllControls();
		Control GetActiveControl();
		void RefreshControls();
		Control GetControlAt(int panelIndex);
		int GetPanelIndexOf(Control control);
		void RemoveControl(Control control);
		void RemoveAllControls();
		int GetActivePanelIndex();
        int GetView();
        int GetOrientation();
        void SetOrientation(int orient);
	}
}
