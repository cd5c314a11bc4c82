using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ELROTIA.Interfaces;

namespace ELROTIA.Components
{
    /// <summary>
    /// Drop-down tree of the project's results, opened by the data selector's button: each
    /// result with the matrices in its node tree, and under each matrix its row and column
    /// ranges. A click on a matrix or a range reports it and closes the tree; so does leaving it.
    /// Matrices with other than two dimensions are listed only when Show3DMatrix is set.
    /// </summary>
    public class frmResultTree : Form
    {
        public delegate void MatrixNodeSelection(IMatrix matrix);
        public delegate void RangeNodeSelection(MatrixRangeAbstract range);

        public event MatrixNodeSelection OnMatrixSelection;
        public event RangeNodeSelection OnRangeSelection;

        private readonly IProject project;
        private readonly TreeView tree;
        private IMatrix selectedMatrix;
        private TreeNode selectedNode;

        public bool Show3DMatrix { get; set; }

        public frmResultTree(IProject project)
        {
            this.project = project;
            tree = new TreeView();
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(tree_NodeMouseClick);
            tree.KeyDown += new KeyEventHandler(tree_KeyDown);
            Controls.Add(tree);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(200, 250);
        }

        /// <summary>
        /// The matrix whose node is selected and shown when the tree opens.
        /// </summary>
        public void SetSelectedMatrix(IMatrix matrix)
        {
            selectedMatrix = matrix;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            tree.BeginUpdate();
            for (int i = 0; i < project.GetResultCount(); i++)
            {
                IResult result = project.GetResult(i);
                TreeNode resultNode = new TreeNode(result.GetName());
                Node root = result.GetRootNode();
                if (root != null && root.Children != null)
                {
                    foreach (Node child in root.Children)
                        AddNode(resultNode.Nodes, child);
                }
                if (resultNode.Nodes.Count > 0)
                    tree.Nodes.Add(resultNode);
            }
            tree.EndUpdate();
            if (selectedNode != null)
                tree.SelectedNode = selectedNode;
        }

        /// <summary>
        /// Adds a matrix with its ranges, or a folder holding at least one matrix; anything else
        /// (plot options, information) is left out.
        /// </summary>
        private void AddNode(TreeNodeCollection parent, Node node)
        {
            IMatrix matrix = node.Item as IMatrix;
            if (matrix != null)
            {
                if (matrix.GetDimensionCount() != 2 && !Show3DMatrix)
                    return;
                TreeNode matrixNode = new TreeNode(matrix.GetName());
                matrixNode.Tag = matrix;
                AddRanges(matrixNode, "Row", matrix.GetRowRanges());
                AddRanges(matrixNode, "Column", matrix.GetColumnRanges());
                parent.Add(matrixNode);
                if (matrix == selectedMatrix)
                    selectedNode = matrixNode;
                return;
            }
            if (node.Children == null)
                return;
            TreeNode folder = new TreeNode(node.Name);
            foreach (Node child in node.Children)
                AddNode(folder.Nodes, child);
            if (folder.Nodes.Count > 0)
                parent.Add(folder);
        }

        private static void AddRanges<T>(TreeNode matrixNode, string groupName, List<T> ranges) where T : MatrixRangeAbstract
        {
            if (ranges == null || ranges.Count == 0)
                return;
            TreeNode group = matrixNode.Nodes.Add(groupName);
            foreach (T range in ranges)
                group.Nodes.Add(new TreeNode(range.Name) { Tag = range });
        }

        private void Pick(TreeNode node)
        {
            if (node == null)
                return;
            if (node.Tag is IMatrix)
            {
                if (OnMatrixSelection != null)
                    OnMatrixSelection((IMatrix)node.Tag);
                Close();
            }
            else if (node.Tag is MatrixRangeAbstract)
            {
                if (OnRangeSelection != null)
                    OnRangeSelection((MatrixRangeAbstract)node.Tag);
                Close();
            }
        }

        private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A click on the expand sign only opens or closes the node.
            if (e.Button == MouseButtons.Left && tree.HitTest(e.Location).Location != TreeViewHitTestLocations.PlusMinus)
                Pick(e.Node);
        }

        private void tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                Pick(tree.SelectedNode);
            else if (e.KeyCode == Keys.Escape)
                Close();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            Close();
        }
    }
}
