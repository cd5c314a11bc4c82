/*
 * Lets the user build an ordered list of unique level names for a category column, with buttons to
 * add, remove and reorder, and in-place editing. Double-clicking an item lays a hidden text box
 * over that item's rectangle; Return or losing focus writes the text back if it is not already in
 * the list, and Escape restores the old text. GetLevelList turns the final order into categories
 * whose values are their positions. The file also defines GridColumn, a small value type pairing a
 * column's data array with its index and settable type information.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
	public partial class ucManualCategoryGenerator : UserControl
	{
		/// <summary>
		/// Item text captured when an in-place edit starts; Escape writes it back.
		/// </summary>
		private string beforeEdit = string.Empty;
		private string index = string.Empty;
		/// <summary>
		/// Upper bound on the number of levels btnAdd will put in the list.
		/// </summary>
		private int maxcategorynumber;
		public ucManualCategoryGenerator(int maxcategorynumber)
		{
			InitializeComponent();
			this.maxcategorynumber = maxcategorynumber;
			// The editor box is a child of the list box, so item rectangles from GetItemRectangle
			// place it directly over the edited item.
			txt = new TextBox();
			txt.AcceptsReturn = true;
			txt.MaxLength = 256;
			txt.Validating += new CancelEventHandler(txt_Validating);
			txt.KeyPress +=new KeyPressEventHandler(txt_KeyPress);
			txt.KeyDown += new KeyEventHandler(txt_KeyDown);
			txt.PreviewKeyDown += new PreviewKeyDownEventHandler(txt_PreviewKeyDown);
			btnRemove.Enabled = false;
			btnMoveUp.Enabled = false;
			btnMoveDown.Enabled = false;
			lstCategoryLevel.Controls.Add(txt);
			txt.Hide();
		}

		/// <summary>
		/// Marking Return and Escape as input keys lets them reach the text box's KeyPress handler
		/// instead of being handled elsewhere as dialog keys.
		/// </summary>
		void txt_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if ((e.KeyCode == Keys.Return && e.Modifiers == Keys.None)||
				(e.KeyCode == Keys.Escape && e.Modifiers == Keys.None))
			{
				e.IsInputKey = true;
			}
		}

		void txt_KeyDown(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Commits the edit when focus leaves; text equal to any current item, including the
		/// unchanged original, leaves the item as it was.
		/// </summary>
		void txt_Validating(object sender, CancelEventArgs e)
		{
			int i = lstCategoryLevel.SelectedIndex;
			if (i >= 0)
			{
				if (this.IsValidName(txt.Text))
				{
					lstCategoryLevel.Items.RemoveAt(i);
					lstCategoryLevel.Items.Insert(i, txt.Text);
				}
				lstCategoryLevel.Focus();
				txt.Hide();
			}
		}

		void txt_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Return)
			{
				int i = lstCategoryLevel.SelectedIndex;
				if (this.IsValidName(txt.Text))
				{
					lstCategoryLevel.Items.RemoveAt(i);
					lstCategoryLevel.Items.Insert(i, txt.Text);
				}
				lstCategoryLevel.Focus();
				txt.Hide();
			}
			else if(e.KeyChar == (char)Keys.Escape)
			{
				int i = lstCategoryLevel.SelectedIndex;
				lstCategoryLevel.Focus();
				// The item is replaced by the text saved when editing began.
				lstCategoryLevel.Items.RemoveAt(i);
				lstCategoryLevel.Items.Insert(i, beforeEdit);
			}
		}

		/// <summary>
		/// Values follow list order: items ["Low", "High"] give Low = 0 and High = 1.
		/// </summary>
		public List<Category> GetLevelList()
		{
			List<Category> CategoryLevel = new List<Category>();
			for (int i = 0; i < lstCategoryLevel.Items.Count; i++)
			{
				Category c = new Category();
				c.Label = lstCategoryLevel.Items[i].ToString();
				c.Value = i;
				CategoryLevel.Add(c);
			}
			return CategoryLevel;
		}

		public bool HasData
		{
			get
			{
				if (this.lstCategoryLevel.Items.Count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		private void lstCategoryLevel_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (lstCategoryLevel.SelectedIndex != -1)
			{
				Rectangle rect = lstCategoryLevel.GetItemRectangle(lstCategoryLevel.SelectedIndex);
				txt.Bounds = rect;
				txt.Text = lstCategoryLevel.SelectedItem as string;
				beforeEdit = txt.Text;
				txt.Show();
				txt.Focus();
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// An empty box proposes "Level1"; any taken name falls back to Level2, Level3 and so
			// on, so with Level1 and Level2 present the result is Level3.
			string level = txtLevelName.Text == string.Empty?"Level1":txtLevelName.Text;
			string prefixtext = "Level";
			string candidate = level;
			int suffix = 2;
			while (!this.IsValidName(candidate))
			{
				candidate = string.Format("{0}{1}",prefixtext,suffix);
				suffix++;
			}
			level = candidate;
			// Below the cap the name is appended; either way the last item is then selected and
			// Remove enabled.
			if (this.maxcategorynumber > this.lstCategoryLevel.Items.Count)
			{
				lstCategoryLevel.Items.Add(level);
			}
			lstCategoryLevel.SelectedIndex = lstCategoryLevel.Items.Count -1;
			btnRemove.Enabled = true;
		}

		/// <summary>
		/// A name is valid only if no current item compares equal to it with string.CompareTo.
		/// </summary>
		private bool IsValidName(string name)
		{
			foreach(string s in lstCategoryLevel.Items)
			{
				if (s.CompareTo(name) == 0)
				{
					return false;
				}
			}
			return true;
		}

		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			int index = lstCategoryLevel.SelectedIndex;
			if (index > 0)
			{
				string item = lstCategoryLevel.SelectedItem.ToString();
				lstCategoryLevel.Items.RemoveAt(index);
				lstCategoryLevel.Items.Insert(index - 1,item);
				lstCategoryLevel.SelectedIndex = index -1;
				if (lstCategoryLevel.SelectedIndex == 0)
				{
					btnMoveUp.Enabled = false;
				}
			}
			// After a move up the item is never last, so Move Down can always be enabled.
			btnMoveDown.Enabled = true;
		}

		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			int index = lstCategoryLevel.SelectedIndex;
			if (index < lstCategoryLevel.Items.Count - 1)
			{
				string item = lstCategoryLevel.SelectedItem.ToString();
				lstCategoryLevel.Items.RemoveAt(index);
				lstCategoryLevel.Items.Insert(index + 1, item);
				lstCategoryLevel.SelectedIndex = index+1;
				if (lstCategoryLevel.SelectedIndex == lstCategoryLevel.Items.Count -1)
				{
					btnMoveDown.Enabled = false ;
				}
				btnMoveUp.Enabled = true;
			}
		}

		/// <summary>
		/// Keeps Move Up and Move Down in step with the selected position, and disables both when
		/// nothing is selected.
		/// </summary>
		private void lstCategoryLevel_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstCategoryLevel.SelectedIndex == - 1)
			{
				this.btnMoveUp.Enabled = false;
				this.btnMoveDown.Enabled = false;
				return ;
			}
			if (lstCategoryLevel.SelectedIndex == 0)
			{
				btnMoveUp.Enabled = false;
			}
			else
			{
				btnMoveUp.Enabled = true;
			}
			if (lstCategoryLevel.SelectedIndex == lstCategoryLevel.Items.Count - 1)
			{
				btnMoveDown.Enabled = false ;
			}
			else
			{
				btnMoveDown.Enabled = true;
			}
			
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			int index = this.lstCategoryLevel.SelectedIndex;
			if (index > -1 && index < lstCategoryLevel.Items.Count)
			{
				lstCategoryLevel.Items.RemoveAt(index);
				// Removing the last item selects the new last one; the index becomes -1 once the
				// list is empty.
				if (index > lstCategoryLevel.Items.Count - 1)
				{
					this.lstCategoryLevel.SelectedIndex = index - 1;
				}
				else
				{
					this.lstCategoryLevel.SelectedIndex = index;
				}
				if ( index == 0&&lstCategoryLevel.Items.Count == 0)
				{
					this.btnRemove.Enabled = false;
				}
			}
		}
	}
	/// <summary>
	/// Value type holding a column's data array and index; copies share the same array but have
	/// their own type fields.
	/// </summary>
	public struct GridColumn
	{
		private DataTypeHandler typeHandler;
		private Type dataType;
		private object[] data;
		private int index;
		public GridColumn(object[] data,int index)
		{
			this.data = data;
			this.index = index;
			dataType = null;
			typeHandler = default(DataTypeHandler);
		}

		public DataTypeHandler TypeHandler
		{
			get
			{
				return typeHandler;
			}
			set
			{
				typeHandler = value;
			}
		}

		public Type DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}

		public object[] Data
		{
			get
			{
				return data;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
		}
	}
}
