using System;
using System.Drawing.Imaging;
using System.Windows.Forms;

using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    #region Undo Event
    //
    // Enum for possible undo/redo action
    //
    public enum ActionType
    {
        Delete = 0,
        Remove = Delete,
        Add,
        Modified,
        None
    }

    /// <summary>
    /// classes inheriting from this class can be undone/redone
    /// </summary>
    public interface IUndoRedo
    {
        void Undo();
        void Redo();

        // for the purpose of notification
        System.Windows.Forms.Control AssignControl
        {
            set;
        }

        // Action type
        ActionType Type
        {
            get;
        }
    }
    #endregion
}
