/*
 * Groups several undo/redo actions so they are undone or redone as one step. Each child is pushed
 * onto an undo stack. Undo drains that stack onto a redo stack in reverse order, and Redo moves
 * the actions back, restoring the order they had before.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class BatchUndo : IUndoRedo
    {
        Stack<IUndoRedo> batchUndo;
        Stack<IUndoRedo> batchRedo;
        private bool _isExtendable;

        public BatchUndo()
        {
            batchUndo = new Stack<IUndoRedo>();
            batchRedo = new Stack<IUndoRedo>();
        }

        #region IUndoRedo Members

        /// <summary>
        /// Adding a new action clears the redo stack, so actions undone earlier can no longer be
        /// redone through this batch.
        /// </summary>
        public void AddUndoRedo(IUndoRedo UnRd)
        {
            batchUndo.Push(UnRd);
            batchRedo.Clear();
        }

        /// <summary>
        /// Counts only the actions on the undo stack, so it drops to zero once Undo has run.
        /// </summary>
        public int Count
        {
            get
            {
                return batchUndo.Count;
            }
        }

        public void Undo()
        {
            // The most recently added action is undone first. For actions A then B, B is undone
            // before A, leaving A on top of the redo stack.
            while (batchUndo.Count > 0)
            {
                try
                {
                    IUndoRedo td = batchUndo.Pop();
                    td.Undo();
                    batchRedo.Push(td);
                }
                catch
                {

                }
            }
        }

        public void Redo()
        {
            // Continuing that example, A is popped first, so A then B are pushed back onto the
            // undo stack in their earlier order.
            while (batchRedo.Count > 0)
            {
                IUndoRedo td = batchRedo.Pop();
                td.Redo();
                batchUndo.Push(td);
            }
        }

        public System.Windows.Forms.Control AssignControl
        {
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public ActionType Type
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// The value is only stored here; nothing in this class reads it.
        /// </summary>
        public bool isExtendable
        {
            get
            {
                return _isExtendable;
            }
            set
            {
                _isExtendable = value;
            }
        }

        #endregion
    }
}
