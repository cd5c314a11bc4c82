/*
 * Lets the user pick a matrix, or a row/column range of one, in a data selector, then adds an
 * editable clone of it to the application as a new result. The selector must be initialized with
 * the application on Load before OK can read from it. OK stays disabled while no matrix is
 * selected, and the selection-changed event keeps that state current. On OK, the selected matrix
 * is compared with its parent to choose between a whole copy and a range copy. A whole copy
 * records its source in metadata; a range copy first inherits the parent's keep-outs on both axes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Oblevex
{
	/// <summary>
	/// Dialog that duplicates a matrix or a row/column range of a matrix.
	/// </summary>
	public class frmDuplicateMatrix : Form
	{
		/// <summary>
		/// Win32 hit-test code and message id that WndProc checks to catch a click on the caption
		/// help button.
		/// </summary>
		private const int HTHELP = 21;
		private const int WM_NCLBUTTONDOWN = 161;
		private System.ComponentModel.IContainer components;
		private ELROTIA.Components.UnscDataSelector unscDS;
		private Button btnOK;
		private Button btnCancel;
		private ELROTIA.Interfaces.IApplication  app;
		private ELROTIA.Interfaces.IMatrix outputMatrix;
		/// <summary>
		/// Parent matrix read on OK; the range branch of DuplicateMatrix uses it for its audit
		/// text, so it must be set before that call.
		/// </summary>
		private ELROTIA.Interfaces.IMatrix mat;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			unscDS = new ELROTIA.Components.UnscDataSelector();
			btnOK = new Button();
			btnCancel = new Button();
			this.SuspendLayout();
			// 
			// unscDS
			// 
			unscDS.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			unscDS.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			unscDS.EnableColumnRange = true;
			unscDS.EnableMatrix = true;
			unscDS.EnableRowRange = true;
			unscDS.GroupText = "Data";
			unscDS.IsExpertMode = false;
			unscDS.Location = new Point(12, 7);
			unscDS.Name = "unscDS";
			unscDS.SelectedColumnRange = null;
			unscDS.SelectedRowRange = null;
			unscDS.Size = new Size(408, 92);
			unscDS.TabIndex = 0;
			unscDS.MatrixSelectionChanged += new ELROTIA.Components.UnscDataSelector.MatrixSelectionChangedHandler(unscDS_MatrixSelectionChanged);
			// 
			// btnOK
			// 
			btnOK.Anchor = AnchorStyles.Bottom;
			btnOK.Location = new Point(139, 108);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(75, 25);
			btnOK.TabIndex = 1;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new EventHandler(btnOK_Click);
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Bottom;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(224, 108);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 25);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			// 
			// frmDuplicateMatrix
			// 
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(432, 141);
			this.Controls.Add(btnCancel);
			this.Controls.Add(btnOK);
			this.Controls.Add(unscDS);
			HelpButton = true;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(440, 175);
			Name = "frmDuplicateMatrix";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Show;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Duplicate Matrix";
			KeyDown += new KeyEventHandler(OnKeyDown);
			Load += new EventHandler(frmDuplicateMatrix_Load);
			this.ResumeLayout(false);
		}
		#endregion
   
		#region Public properties
		public ELROTIA.Interfaces.IMatrix OutputMatrix
		{
			get {return outputMatrix;}
		}		
		#endregion

		public frmDuplicateMatrix(ELROTIA.Interfaces.IApplication mainRef)
		{	
			app= mainRef;			
			InitializeComponent();
			// Expert mode is switched on after InitializeComponent, overriding the designer's
			// false value.
			unscDS.IsExpertMode = true;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{				
			ELROTIA.Interfaces.IMatrix temp = unscDS.GetSelectedMatrix(false);
			mat =  unscDS.GetMatrix();
			//returns the parent matrix and uses it in duplication
			// Reference check: the selector hands back the parent itself when no row or column
			// range narrows it, so that case is a whole-matrix copy.
			if(mat == temp)
			{
				DuplicateMatrix(temp, false);						
			}
			else //duplicates the range of the selected matrix
			{
				// The range matrix takes the parent's keep-outs for axes 0 and 1, and its
				// resultmatrix metadata is dropped before cloning.
				temp.AddKeepOut(mat.GetKeepOut(0), 0, false);
				temp.AddKeepOut(mat.GetKeepOut(1), 1, false);
				temp.RemoveMetadata("resultmatrix");
				DuplicateMatrix(temp, true);														
			}
			// Close runs in both branches, even when DuplicateMatrix returns early on a null
			// matrix.
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void frmDuplicateMatrix_Load(object sender, System.EventArgs e)
		{
			// Initialize must run before GetMatrix; with no matrix available, OK starts disabled.
			unscDS.Initialize(app);
			if(unscDS.GetMatrix()==null)
				btnOK.Enabled = false;
		}

		/// <summary>
		/// Null input is ignored. Both branches audit first, then clone, mark the clone editable,
		/// wrap it as the root node of a new Result named after the clone, and pass it to
		/// app.AddResult.
		/// </summary>
		private void DuplicateMatrix(ELROTIA.Interfaces.IMatrix matrix,  bool isRange)
		{
			if (matrix==null)
				return;
		
			if (!isRange)
			{
				app.Audit("Matrix duplicated from: " + matrix.GetName());
			
				ELROTIA.Interfaces.IMatrix clonematrix = matrix.Clone(false);
				if(clonematrix != null)
				{
					clonematrix.SetEditable(true);	
					clonematrix.SetMetadata("copyofext",matrix.GetName());
					clonematrix.SetMetadata("copyofint",matrix.GetInternalName());
					ELROTIA.Interfaces.Result res = new ELROTIA.Interfaces.Result(clonematrix.GetName());
					res.AddRootNode(new ELROTIA.Interfaces.Node(clonematrix));
					res.GetRootNode().Item = clonematrix;

					// The internal name joins the current local time fields as plain numbers, with
					// no separators or padding.
					string internalname = System.DateTime.Now.Year.ToString()+
						System.DateTime.Now.Month.ToString() +
						System.DateTime.Now.Day.ToString() +
						System.DateTime.Now.Hour.ToString() +
						System.DateTime.Now.Minute.ToString() +
						System.DateTime.Now.Second.ToString() +
						System.DateTime.Now.Millisecond.ToString();
					
					clonematrix.SetMetadata("internalname", internalname);

					app.AddResult(res);
				}
			}
			else
			{				
				string auditmsg = string.Empty;
				auditmsg = "Row/ColumnSet duplicated from: " + mat.GetName();

				// Range bounds come from the colrange and rowrange metadata and are appended only
				// when present and non-empty.
				if(matrix.GetMetadata("colrange") != null && matrix.GetMetadata("colrange") != string.Empty)
				{
					auditmsg = auditmsg + "; columnrange = " + matrix.GetMetadata("colrange");	
				}
				if(matrix.GetMetadata("rowrange") != null && matrix.GetMetadata("rowrange")!= string.Empty)
				{
					auditmsg = auditmsg + "; rowrange = " + matrix.GetMetadata("rowrange");	
				}
			
				app.Audit(auditmsg);

				ELROTIA.Interfaces.IMatrix clonematrix = matrix.Clone(false);
				if(clonematrix != null)
				{
					clonematrix.SetEditable(true);	
					// The range copy removes any copy-of links instead of setting them, unlike the
					// whole-matrix copy.
					clonematrix.RemoveMetadata("copyofext");
					clonematrix.RemoveMetadata("copyofint");
					ELROTIA.Interfaces.Result res = new ELROTIA.Interfaces.Result(clonematrix.GetName());
					res.AddRootNode(new ELROTIA.Interfaces.Node(clonematrix));
					res.GetRootNode().Item = clonematrix;					
					app.AddResult(res);
				}
			}
		}

		private void ShowHelp()
		{
			app.ShowHelp("Application framework\\menu4-insert","duplicate.htm");
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{			
			if(e.KeyCode == Keys.F1)
				ShowHelp();
		}

		protected override void WndProc(ref Message m)
		{
			// A click on the caption help button shows help and the message is not passed on;
			// every other message goes to the base handler.
			if (m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt32() == HTHELP) 
			{ 
				ShowHelp();				
				return;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// The parameter shadows the mat field; OK is enabled only while a matrix is selected.
		/// </summary>
		private void unscDS_MatrixSelectionChanged(ELROTIA.Interfaces.IMatrix mat)
		{
			if(mat==null)
				btnOK.Enabled = false;
			else
				btnOK.Enabled = true;
		}
	}
}
