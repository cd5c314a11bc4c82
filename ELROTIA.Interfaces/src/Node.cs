/*
 * A tree node that pairs a display name with an arbitrary payload, usually a matrix or result
 * whose name is copied in at construction. Children are added through AddChildNode, which creates
 * the list lazily and sets the back-link.
 */
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    // Generic container for attributes and storage
    public class Node
    {
        private Node parent;
        /// <summary>
        /// Null until the first AddChildNode call, so code reading Children must handle null for a
        /// leaf.
        /// </summary>
        private List<Node> children;

        private string name;          // Displayed name
        private object item;          // Associated item, result, object or graphics

        ~Node()
        {
            item = null;
            name = null;
            children = null;
        }

        public Node(IMatrix matrix)
        {
            item = matrix;
            name = matrix.GetName();
            children = null;
        }
        public Node(IResult result)
        {
            item = result;
            name = result.GetName();
            children = null;
        }

        public Node(string node)
        {
            item = null;
            name = node;
            children = null;
        }

        public Node()
        {
        }

        public Node Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        public List<Node> Children
        {
            get { return children; }
            set { children = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public object Item
        {
            get { return item; }
            set { item = value; }
        }

        public void AddChildNode(Node child)
        {
            if (children == null)
                children = new List<Node>();

            // Nothing checks for an existing parent or a duplicate, so re-adding a node re-points
            // Parent without removing it from its old list.
            child.parent = this;
            this.children.Add(child);
        }
    }
}//ns
