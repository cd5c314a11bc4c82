using System;
using System.Collections;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Docking container that holds toolbar controls.
    /// </summary>
    public interface IToolBarContainer
    {
        /// <summary>
        /// Gets list of controls attached to this container object
        /// </summary>
        /// <returns>ArrayList of controls. Empty if no control</returns>
        ArrayList GetControls();

        /// <param name="c"></param>
        /// <returns></returns>
        Boolean ContainsControl(Control c);

        /// <summary>
        /// for the help of implementing GetControls
        /// </summary>
        /// <param name="c"></param>
        /// <param name="show"></param>
        void ShowControl(Control c, Boolean show);

        /// <summary>
        /// Adds a control to containter
        /// </summary>
        /// <param name="c"></param>
        /// <param name="site"></param>
        /// <param name="show"></param>
        Control AddControl(Control c, DockStyle site);

        /// <summary>
        /// sets the position of the control
        /// </summary>
        /// <param name="xPosition"></param>
        /// <param name="yPosition"></param>
        void SetPosition(Control c, int xPosition, int yPosition);

        /// <summary>
        /// Adds the control using the container's default placement.
        /// </summary>
        Control AddControl(Control c);

        /// <summary>
        /// Docks the control at site relative to refControl, which sits on refSite.
        /// </summary>
        Control AddControl(Control c, DockStyle site, Control refControl,
               DockStyle refSite);

        /// <summary>
        /// Removes control
        /// </summary>
        /// <param name="c"></param>
        void RemoveControl(Control c);

        /// <summary>
        /// Removes the control that has this title.
        /// </summary>
        void RemoveControl(String title);

        /// <summary>
        /// Sets the title text of the container.
        /// </summary>
        void AddTitle(String title);
    }
}
