/*
 * Describes the project tree of TreeNode items. Events report selection, renaming with the new
 * name, deletion, addition and closing, while methods refresh the tree and look up, select and add
 * nodes. AddNode takes an IMatrix or IResult object, and IApplication returns the navigator from
 * GetProjectNavigator.
 */
using System;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
        public delegate void NodeSelectionEventHandler(TreeNode node);

        public delegate void NodeRenameEventHandler(TreeNode node, String newName);

        public delegate void NodeDeleteEventHandler(TreeNode node);

        /// <summary>
        /// Unlike the other handlers, it carries no node argument.
        /// </summary>
        public delegate void NodeCloseEventHandler();

        public delegate void NodeAddEventHandler(TreeNode node);

    public interface IProjectNavigator
    {

        event NodeSelectionEventHandler NodeSelect;

        event NodeRenameEventHandler NodeRename;

        event NodeDeleteEventHandler NodeDelete;

        event NodeCloseEventHandler NodeClose;

        event NodeAddEventHandler NodeAdd;

        void RefreshTree();

        TreeNode GetSelectedNode();

        /// <summary>
        /// A node can be found by a path string or by the IMatrix it shows.
        /// </summary>
        TreeNode GetNode(String path);

        TreeNode GetNode(IMatrix matrix);

        void SelectNode(TreeNode node);

        /// <summary>
        /// Add IMatrix or IResult object.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        TreeNode AddNode(Object obj, Boolean tempFlag, Boolean isActive);

        TreeNode AddNode(object obj, bool tempFlag);

        void ChangeParentNodeAsModified(TreeNode node);
    }
}
