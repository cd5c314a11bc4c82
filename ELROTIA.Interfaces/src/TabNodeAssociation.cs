using System.Windows;
using System.Windows.Forms;

namespace ELROTIA.Interfaces 
{
	/// <summary>
	/// Class that associates a treeview node with a docking tab. Has a few other properties not currently used
	/// </summary>
	public class TabNodeAssociation
	{
		/// <summary>
		/// Only IMatrix, IResult and IProject items end the upward lookups; any other type is
		/// walked past.
		/// </summary>
		private object item;
		private TreeNode node;
		private C1.Win.C1Command.C1DockingTabPage tab;
		private IPlugin viewerReference = null;
		private bool isModified = false;

		#region Constructors
		/// <summary>
		/// Plain constructor
		/// </summary>
		public TabNodeAssociation()
		{

		}
		/// <summary>
		/// Cleanup. Clean up controls, references, etc... here, if needed
		/// </summary>
		~TabNodeAssociation()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Could be done in a better way, but this isn't such a bad way since you're always given a matrix or a result
		/// </summary>
		public object Item
		{
			get { return item; }
			set { item = value;}
		}
		/// <summary>
		/// The treeview node that is associated with some docking tab page
		/// </summary>
		public TreeNode Node
		{
			get { return node; }
			set { node = value;}
		}
		/// <summary>
		/// A docking tab page that is associated with some treeview node
		/// </summary>
		public C1.Win.C1Command.C1DockingTabPage Tab
		{
			get { return tab; }
			set {tab = value;}
		}
		/// <summary>
		/// Reference to the plugin handling this node/docking tab page
		/// </summary>
		public IPlugin ViewerReference
		{
			get { return viewerReference; }
			set {viewerReference = value;}
		}
		/// <summary>
		/// Flag to identify the state of the node/tab - show that it's been modified somehow
		/// </summary>
		public bool IsModified
		{
			get { return isModified; }
			set {isModified = value;}
		}
		#endregion 

		#region Constructor (required fields)
		/// <summary>
		/// Takes in the required fields and sets them
		/// </summary>
		/// <param name="item">An object (currently either an IMatrix or IResult, but it could later be extended to another type)</param>
		/// <param name="node">The tree view node to be associated</param>
		/// <param name="tab">The docking tab page to be associated</param>
		public TabNodeAssociation(object item, TreeNode node, C1.Win.C1Command.C1DockingTabPage tab)
		{
			// ViewerReference stays null and IsModified false until set.
			this.item = item;
			this.node = node;
			this.tab = tab;
		}
		#endregion

		#region Return Matrix or Result(s)
		/// <summary>
		/// Determines whether or not the node is a result or matrix, and whether or not it has associated results/matrices. Views can use it to decide what they want to do.
		/// </summary>
		/// <returns>An enumeration, either Both, Matrix, Result, or None</returns>
		public SourceType GetSourceType()
		{
			//if the internal item is a result, return just result
			if(item is IResult)
				return SourceType.Result;

			//otherwise, see if we have a valid matrix or result before/at this item in the list, or nothing
			IMatrix mat = FindMatrix(this);
			// The item is not an IResult here, so this finds the nearest result on an ancestor
			// node.
			IResult result  = FindResult(this);

			// Both only arises when a matrix is met before any result and a result lies further
			// up, because FindMatrix stops at the first result while FindResult walks past
			// matrices.
			if(mat != null && result != null)
				return SourceType.Both;
			else if(mat!=null)
				return SourceType.Matrix;
			else if(result != null)
				return SourceType.Result;
			else
				return SourceType.None;
		}

		/// <summary>
		/// Finds the source matrix for this item, or null if there isn't one
		/// </summary>
		/// <returns>Returns an IMatrix, or null</returns>
		public IMatrix GetSourceMatrix()
		{
			// Precondition: every ancestor node's Tag must hold a TabNodeAssociation, and the
			// chain must reach an IMatrix, IResult or IProject item before the tree root.
			// Otherwise the walk casts a foreign Tag or reads the Parent of a root node.
			return FindMatrix(this);
		}
		/// <summary>
		/// Finds the source result for this item, or null if there isn't one
		/// </summary>
		/// <returns>Returns an IResult, or null</returns>
		public IResult GetSourceResult()
		{
			// The walk passes over matrices and any other item types, stopping at the first result
			// or at the project.
			return FindResult(this);
		}

		//search backwards for the result
		private IResult FindResult(TabNodeAssociation tnItem)
		{
			//If we've reached the top project, there's no result
			if(tnItem.item is IProject)
				return null;

			//If the object is indeed a result, we're done
			if(tnItem.item is IResult)
				return (IResult)tnItem.item;

			//Call it recursively up the list, going to the parent each time
			return FindResult((TabNodeAssociation)tnItem.node.Parent.Tag);
		}

		//search backwards for the matrix
		private IMatrix FindMatrix(TabNodeAssociation tnItem)
		{
			//If we've found it, we're done
			if(tnItem.item is IMatrix)
				return (IMatrix)tnItem.item;

			//If we've reached the top, there's no valid Matrix as a source
			if(tnItem.item is IProject)
				return null;

			//if it's a result, there's no matrix
			if(tnItem.item is IResult)
				return null;

			//Recursively call on the item and it's parent
			return FindMatrix((TabNodeAssociation)tnItem.node.Parent.Tag);

		}
		#endregion
	}
}
