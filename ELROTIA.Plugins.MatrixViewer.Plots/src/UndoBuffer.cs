using System;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Undo history of the shapes: a doubly linked list of buffObj records behind an empty head.
    /// current is the last record done; Undo steps back over it and Redo steps forward again.
    /// Adding a record drops the undone ones, and the oldest record goes past BuffSize records.
    /// </summary>
    public class UndoBuffer
    {
        private buffObj head = new buffObj(null);
        private buffObj current;
        private int depth;
        private int buffSize;

        public UndoBuffer(int size)
        {
            buffSize = size;
            current = head;
        }

        public int BuffSize
        {
            get { return buffSize; }
            set { buffSize = value; Trim(); }
        }

        public void add2Buff(object o)
        {
            buffObj node = new buffObj(o);
            current.Next = node;
            node.Prec = current;
            current = node;
            depth++;
            Trim();
        }

        public bool unDoable()
        {
            return current != head;
        }

        public bool unRedoable()
        {
            return current.Next != null;
        }

        public object Undo()
        {
            if (current == head)
                return null;
            object o = current.elem;
            current = current.Prec;
            depth--;
            return o;
        }

        public object Redo()
        {
            if (current.Next == null)
                return null;
            current = current.Next;
            depth++;
            return current.elem;
        }

        private void Trim()
        {
            while (depth > buffSize && head.Next != null)
            {
                head.Next = head.Next.Next;
                if (head.Next != null)
                    head.Next.Prec = head;
                depth--;
            }
        }
    }
}
