/*
 * Lets the user set a weight for each column of an input matrix and turns those settings into a
 * weights matrix. List row i pairs with values[i, 0] (A or the constant), values[i, 1] (B) and
 * wgtCode[i], where code 0 is a constant, 1 is A/(SDev+B) and 2 is downweighted; lstPassify lists
 * the rows with code 2. InitializeMatrix or SetWeightValues must size those arrays before
 * btnUpdate_Click, GetWeightValues or Compute run, and appRef is set only by InitializeApp. Edits
 * come from the Select tab's radio buttons and boxes or from one row of a data matrix on the
 * Advanced tab. Compute then builds a one-row weight matrix, directly for all-constant weights or
 * through WeightWrapper otherwise, and tags it with passify and IsConstant metadata.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using ELROTIA.Interfaces;
using System.Collections.Generic;
using TooltipControl;

namespace ELROTIA.Components
{
	public class WeightCtrl : UserControl
	{
		/// <summary>
		/// Reference of the matrix to which weights has to be applied.
		/// </summary>
		IMatrix inputMatrix;
		/// <summary>
		/// 2D array to store A and B values
		/// </summary>
		float[,] values;
		/// <summary>
		/// Integer Array to store Weight codes
		/// </summary>
		int[] wgtCode;
		/// <summary>
		/// Reference to Weights matrix.
		/// </summary>
		IMatrix wgtsMatrix;
		/// <summary>
		/// stores B Value
		/// </summary>
		float strB;
		/// <summary>
		/// stores A Value
		/// </summary>
		float strA = 1;
		/// <summary>
		/// Stores Constant Value
		/// </summary>
		float strConst = 1;
        /// <summary>
        /// to indicate if Weight type is All Constant
        /// </summary>
		int isAllConstant = 1;   
		/// <summary>
		/// Reference of IApplication 
		/// </summary>
		IApplication appRef;
		/// <summary>
		/// Reference of Matrix from UnscDataSelector
		/// </summary>
		IMatrix dataMatrix;
		/// <summary>
		/// A list to store list of passify variables indices.
		/// </summary>
		List<int> lstPassify = new List<int>();
		/// <summary>
		/// string array to store variable's indices
		/// </summary>
		string[] varValues;
		/// <summary>
		/// variable to record whether mouse is pressed or not
		/// </summary>
		bool isMouseDown = false;
		/// <summary>
		/// index of the last list item under the mouse
		/// </summary>
		int index = -1;
		/// <summary>
		/// variable to specify whether SPACE key is allowed in a range or not.
		/// </summary>
        bool allowSpace = false;
        /// <summary>
        /// Shows the error balloons for bad numbers, for downweighting every row and for selected
        /// rows with missing values.
        /// </summary>
        TooltipCtrl unscTooltip = new TooltipCtrl();
		//declaration of controls
		private GroupBox grpVariables;
		private TextBox txtConstant;
		private RadioButton rbtPassify;
		private RadioButton rbtConstant;
		private RadioButton rbtMatrix;
		private Button btnUpdate;
        private Label lblB;
		private Label lblA;
		private TextBox txtDevB;
		private TextBox txtDevA;
		private RadioButton rbtSDev;
		private Button btnAll;
		private Button btnSelect;
		/// <summary>
		/// Row i shows number, variable name and weight text for values[i, *] and wgtCode[i];
		/// IsPassify, GetWeightsInfo and SetIsAllConstant read the weight text column, not the
		/// arrays.
		/// </summary>
		private ListView lstWeights;
		private ColumnHeader colNumber;
		private ColumnHeader colVariable;
		private ColumnHeader colWeight;
		private RangeParserControl rangeSamples;
        private TabControl tabVariables;
        private TabPage tabPage1;
        private TabPage tabAdvanced;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Reference to DataSelector
		/// </summary>
		protected internal UnscDataSelector udsMatrix;
        private Button btnAdvUpdate;
        /// <summary>
        /// Working state for GetWeightsInfo: 0 all constant, 1 every row showing the same text, -1
        /// mixed. Being a field, it keeps the previous call's value when wgtCode is empty.
        /// </summary>
        int dType = -1;

		//declaration of events
		public event EventHandler WeightsUpdated;

		public WeightCtrl()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Resets every column of inputMatrix to constant 1 with B 0 and code 0; values and wgtCode
		/// must already hold at least inputMatrix.GetSize(1) entries, as InitializeMatrix ensures
		/// before calling it.
		/// </summary>
		private void AddValues()
		{
			for (int i = 0; i < inputMatrix.GetSize(1); i++)
			{
				values[i, 0] = 1;
				values[i, 1] = 0;
				wgtCode[i] = 0;
			}
		}
		
		/// <summary>
		/// Reads code, A and B from columns 0, 1 and 2 of each row, the layout GetWeightValues
		/// writes. Convert.ToInt16 rounds the stored code to the nearest integer and throws for
		/// values outside the Int16 range.
		/// </summary>
		private void AddValues(IMatrix weightValues)
		{
			for (int i = 0; i < weightValues.GetSize(0); i++)
			{
				wgtCode[i] = Convert.ToInt16(weightValues.GetElement(new long[] { i, 0 }));
				values[i, 0] = (float)weightValues.GetElement(new long[] { i, 1 });
				values[i, 1] = (float)weightValues.GetElement(new long[] { i, 2 });
			}
		}
		
		/// <summary>
		/// Packs A and B into an n-by-2 matrix, n being the column count of inputMatrix, for
		/// WeightWrapper in Compute; the result is also kept in wgtsMatrix.
		/// </summary>
		IMatrix GetWgtConstMatrix()
		{
			wgtsMatrix = new Matrix("WeightsConstant", DataType.REAL, inputMatrix.GetSize(1), 2);
			for (int i = 0; i < inputMatrix.GetSize(1); i++)
			{
				for (int j = 0; j < 2; j++)
					wgtsMatrix.SetElement(values[i, j], new long[] { i, j });
			}
			return wgtsMatrix;
		}
		
		/// <summary>
		/// This method is used to set values for A,B variables in a weight matrix
		/// </summary>
		/// <returns></returns>
		public IMatrix GetWeightValues()
		{
			IMatrix wgtValues;
			
			// One row per input column: code in column 0, A in column 1, B in column 2, the layout
			// SetWeightValues reads back. Row headers come from the list's name column, so the
			// list needs at least as many rows as inputMatrix has columns.
			wgtValues = new Matrix("WeightValues", DataType.REAL, inputMatrix.GetSize(1), 3);
			
			wgtValues.SetHeaderCount(0, 1);
			for (int i = 0; i < inputMatrix.GetSize(1); i++)
			{
				wgtValues.SetElement(wgtCode[i], new long[] { i, 0 });
				for (int j = 0; j < 2; j++)
					wgtValues.SetElement(values[i, j], new long[] { i, j + 1 });
				wgtValues.SetHeader(0, 0, i, lstWeights.Items[i].SubItems[1].Text);
			}
			return wgtValues;
		}
		
		/// <summary>
		/// To set matrix name and reference in control 
		/// </summary>
		/// <param name="weightValues"></param>
		/// <param name="inputMat"></param>
		public void SetWeightValues(IMatrix weightValues, IMatrix inputMat)
		{
			// Rows and lstPassify are rebuilt only from weightValues, so earlier edits are dropped
			// even when the control is disabled and nothing is added back.
			lstWeights.Items.Clear();
			lstPassify.Clear();
			
			if (weightValues != null)
			{
				if (this.Enabled == true)
				{
					// Row headers give the names; a null or empty one falls back to "C" plus the
					// 1-based row number, e.g. row 3 becomes C3. Without headers the row count
					// comes from GetSize(0) instead.
					object[] headers = null;
					if (weightValues.GetHeaderCount(0) > 0)
						headers = weightValues.GetHeaders(0, 0);
					string strHeaders = string.Empty;
					int wgtcode;
					object firstVal, secVal;
					string disStr;
					
					if (headers != null)
					{
						for (int i = 0; i < headers.Length; i++)
						{
							lstWeights.Items.Add(Convert.ToString(i + 1));
							if (headers[i] != null && !headers[i].Equals(string.Empty))
								strHeaders = headers[i].ToString();
							else
								strHeaders = "C" + Convert.ToString(i + 1);
							lstWeights.Items[i].SubItems.Add(strHeaders);
							wgtcode = Convert.ToInt16(weightValues.GetElement(new long[]{i,0}));
							firstVal = weightValues.GetElement(new long[] { i, 1 });
							secVal = weightValues.GetElement(new long[] { i, 2 });
							disStr = GetDisplayString(wgtcode, firstVal, secVal);
							lstWeights.Items[i].SubItems.Add(disStr);
							if (wgtcode == 2)		// passify
							{
								lstPassify.Add(i);
							}
						}
					}
					else
					{
						for (int i = 0; i < weightValues.GetSize(0); i++)
						{
							lstWeights.Items.Add(Convert.ToString(i + 1));
							strHeaders = "C" + Convert.ToString(i + 1);
							lstWeights.Items[i].SubItems.Add(strHeaders);
							wgtcode = Convert.ToInt16(weightValues.GetElement(new long[]{i,0}));
							firstVal = weightValues.GetElement(new long[] { i, 1 });
							secVal = weightValues.GetElement(new long[] { i, 2 });
							disStr = GetDisplayString(wgtcode, firstVal, secVal);
							lstWeights.Items[i].SubItems.Add(disStr);
							if (wgtcode == 2)		// passify
							{
								lstPassify.Add(i);
							}
						}
					}
					
					
					// inputMatrix becomes the input columns minus the keep-out columns: for a
					// five-column matrix the range "1-5" is reduced by GetKeepOut(1), so weight
					// rows line up with the remaining columns rather than with inputMat itself.
					string strKeepOut = inputMat.GetKeepOut(1);
					string rng = string.Format("1-{0}", inputMat.GetSize(1));
					string subRangeStr = RangeParserControl.GetSubtractedRange(rng, strKeepOut);
					MatrixColumnRange range = new MatrixColumnRange();
					range.Range = subRangeStr;
					range.Matrix = inputMat;
					inputMatrix = range.GetAsMatrix();

					// Array sizes follow the stored row count, not inputMatrix, so both must agree
					// for Compute and GetWeightValues to stay within bounds.
					values = new float[weightValues.GetSize(0), 2];
					wgtCode = new int[weightValues.GetSize(0)];
					
					AddValues(weightValues);
					rangeSamples.MinValue = 1;
					rangeSamples.MaxValue = (int)weightValues.GetSize(0);
					// The advanced Update button is enabled only when the selected data matrix has
					// one column per input column and exactly one row range is selected; with no
					// matrix in the selector it keeps its state.
					if (udsMatrix.GetMatrix() != null)
					{
						int rangeCount = 0;
						if (udsMatrix.SelectedRowRange != null)
							rangeCount = udsMatrix.SelectedRowRange.Count;
						if (inputMatrix.GetSize(1) != udsMatrix.GetMatrix().GetSize(1) || rangeCount != 1)
							btnAdvUpdate.Enabled = false;
						else
							btnAdvUpdate.Enabled = true;
					}
					btnSelect.Enabled = true;
					btnUpdate.Enabled = true;
					btnAll.Enabled = true;
				}
				else
				{
					// Disabled control: the list was cleared above, while the arrays and
					// inputMatrix keep their old contents.
					btnSelect.Enabled = false;
					btnUpdate.Enabled = false;
					btnAll.Enabled = false;
				}
			}
			else
			{
				btnSelect.Enabled = false;
				btnUpdate.Enabled = false;
				btnAll.Enabled = false;
			}
		}
		
		/// <summary>
		/// To get display string as per the weight code
		/// </summary>
		/// <param name="code"></param>
		/// <param name="firstVal"></param>
		/// <param name="secondVal"></param>
		/// <returns></returns>
		private string GetDisplayString(int code, object firstVal, object secondVal)
		{
			// Code 0 gives A in the culture's "f" format (1 shows as 1.00 where two decimal digits
			// are the default), code 1 gives e.g. 2.00/(SDev+0.50), code 2 gives Downweighted, and
			// any other code an empty string. IsPassify and GetWeightsInfo compare against these
			// texts.
			string strConstant = string.Empty;
			switch (code)
			{
				case 0: strConstant = string.Format(CultureInfo.CurrentCulture, "{0:f}", firstVal);
					break;
				case 1: strConstant = string.Format(CultureInfo.CurrentCulture, "{0:f}", firstVal)+"/"+"(SDev+"+string.Format(CultureInfo.CurrentCulture, "{0:f}", secondVal)+")";
					break;
				case 2: strConstant = "Downweighted";
					break;

			}
			return strConstant;
		}
		
		/// <summary>
		/// To take action depending on the radio button selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Both the A/(SDev+B) and Constant radio buttons raise this handler, so one switch can
			// run it twice; each run sets both panes from the current Checked states. strA, strB
			// and strConst keep the last typed values, which are put back when a pane is selected
			// again.
			if (rbtSDev.Checked)
			{
				txtDevA.Text = strA.ToString("0.00", CultureInfo.CurrentCulture);
				txtDevB.Text = strB.ToString("0.00", CultureInfo.CurrentCulture);
				txtDevA.Enabled = true;
				txtDevB.Enabled = true;
			}
			else
			{
				// to store previously entered text
				if (txtDevA.Text != "" || txtDevB.Text != "")
				{
					// Text that fails to parse is ignored and the stored value kept; e.g. "2,5" in
					// a culture with comma decimals stores 2.5 in strA.
					double parsedDev;
					if (txtDevA.Text != "" && double.TryParse(txtDevA.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsedDev))
						strA = (float)parsedDev;
					if (txtDevB.Text != "" && double.TryParse(txtDevB.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsedDev))
						strB = (float)parsedDev;
				}
				txtDevA.Enabled = false;
				txtDevB.Enabled = false;
				// Emptying the boxes lets a second run of this handler skip the parse, since empty
				// text is never read.
				txtDevA.Text = null;
				txtDevB.Text = null;
			}
			if (rbtConstant.Checked)
			{
				txtConstant.Text = strConst.ToString("0.00", CultureInfo.CurrentCulture);
				txtConstant.Enabled = true;
				
			}
			else
			{
				// strConst is kept the same way as strA and strB, and it is also the text
				// InitializeMatrix shows for every new row.
				double parsedConst;
				if (txtConstant.Text != "" && double.TryParse(txtConstant.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsedConst))
					strConst = (float)parsedConst;
				txtConstant.Text = null;
				txtConstant.Enabled = false;
			}
		}

		private void btnUpdate_Click(object sender, EventArgs e)
		{
			string strCaption = string.Empty;
			float firstVal = 0;
			float secondVal = 0;
			int wgtcode = 0;
			bool isOkay = false;
			
			// The arrays change only when at least one row is selected, but WeightsUpdated is
			// still raised below.
			if (lstWeights.SelectedItems.Count > 0)
			{
				if (rbtSDev.Checked)
				{
					#region A / Sdev + B
					if (txtDevA.Text != string.Empty)
					{
						try
						{
							firstVal = (float)Convert.ToDouble(txtDevA.Text);
						}
						catch
						{
							unscTooltip.Show(txtDevA, 1, "Illegal number specified", "Error", ToolTipIcon.Error);
							return;
						}
					}
					else
					{
						unscTooltip.Show(txtDevA, 1, "No number specified", "Error", ToolTipIcon.Error);
						return;
					}
					if (txtDevB.Text != string.Empty)
					{
						try
						{
							secondVal = (float)Convert.ToDouble(txtDevB.Text);
						}
						catch
						{
							unscTooltip.Show(txtDevB, 1, "Illegal number specified", "Error", ToolTipIcon.Error);
							return;
						}
					}
					else
					{
						unscTooltip.Show(txtDevB, 1, "No number specified", "Error", ToolTipIcon.Error);
						return;
					}
					
					// Boxes and caption show two decimals while values keeps the unrounded float;
					// e.g. A 1.234 shows as 1.23 but 1.234 is stored.
					string value = firstVal.ToString("0.00", CultureInfo.CurrentCulture);
					txtDevA.Text = value;
					value = secondVal.ToString("0.00", CultureInfo.CurrentCulture);
					txtDevB.Text = value;
					strCaption = txtDevA.Text + "/(SDev+" + txtDevB.Text + ")";
					wgtcode = 1;
					#endregion
				}
				else if (rbtConstant.Checked)
				{
					try
					{
						firstVal = (float)Convert.ToDouble(txtConstant.Text);
					}
					catch
					{
						unscTooltip.Show(txtConstant, 1, "Illegal number specified", "Error", ToolTipIcon.Error);
						return;
					}

					strCaption = firstVal.ToString("0.00", CultureInfo.CurrentCulture);
					secondVal = 0;
					wgtcode = 0;
					txtConstant.Text = strCaption.ToString(CultureInfo.CurrentCulture);
				}
				else if (rbtPassify.Checked)
				{
					strCaption = "Downweighted";
					firstVal = 0;
					secondVal = 0;
					wgtcode = 2;
				}
				// SetIsAllConstant recomputes this flag inside Compute.
				isAllConstant = 1;
				
				#region MyRegion
				  
				// Both downweight checks run on the first pass, before any row is written, so a
				// rejection leaves every row unchanged; isOkay keeps IsPassify from being asked
				// again for later rows.
				for (int i = 0; i < lstWeights.SelectedItems.Count; i++)
				{
					// if all variables are selected and the user
					// is trying to downweight them, prevent it.
					if (lstWeights.Items.Count == lstWeights.SelectedItems.Count)
					{
						if (strCaption == "Downweighted")
						{
							unscTooltip.Show(rbtPassify, 1, "It's not possible to downweight all variables", "Error", ToolTipIcon.Error);
							return;
						}
					}
					else if (strCaption == "Downweighted" && !isOkay)//check for down weighting all variables
					{
						if (!IsPassify())
						{
							unscTooltip.Show(rbtPassify, 1, "It's not possible to downweight all variables", "Error", ToolTipIcon.Error);
							return;
						}
						isOkay = true;
					}
					int index = lstWeights.SelectedIndices[i];
					lstWeights.SelectedItems[i].SubItems[2].Text = strCaption.ToString(CultureInfo.CurrentCulture);
					
					values[index, 0] = firstVal;
					values[index, 1] = secondVal;
					wgtCode[index] = wgtcode;
					// lstPassify may gain duplicates here and still list rows moved away from code
					// 2; RebuildPassifyList below makes it match wgtCode again.
					if (wgtcode == 2)
					{
						lstPassify.Add(index);
					}

				}
				#endregion
			}
			if (rbtMatrix.Checked)
			{
				strCaption = strA.ToString(CultureInfo.CurrentCulture);
				firstVal = 1;
				secondVal = 0;
				wgtcode = 0;
			}

			// Rebuilt from wgtCode so IsAllDownweighted and GetPassifyList see one entry per
			// downweighted row before WeightsUpdated listeners run.
			RebuildPassifyList();
			if (WeightsUpdated != null)
				WeightsUpdated(this, EventArgs.Empty);
		}

		/// <summary>
		/// Makes the passify list exactly the rows whose code is 2 (downweighted).
		/// </summary>
		private void RebuildPassifyList()
		{
			lstPassify.Clear();
			for (int i = 0; i < wgtCode.Length; i++)
			{
				if (wgtCode[i] == 2)
				{
					lstPassify.Add(i);
				}
			}
		}
		
		/// <summary>
		/// Returns a summary of the weights for the status bar
		/// </summary>
		/// <returns></returns>
		public string GetWeightsInfo()
		{
            // A disabled control reports the default all-ones text, and no input matrix gives an
            // empty string.
            if (!this.Enabled)
                return "All 1.0";
			if (inputMatrix == null)
				return string.Empty;

			// With no code 2, dType ends at 0 or 1 from the last row's code; the first
			// downweighted row sets -1 and stops.
			for (int i = 0; i < wgtCode.Length; i++)
			{
				if (wgtCode[i] == 0)
					dType = 0;
				else if (wgtCode[i] == 1)
					dType = 1;
				else
				{
					dType = -1;
					break;
				}
			}
			// Both passes test whether every row shows row 0's weight text: if so dType is 1 and
			// the result is "All " plus that text, e.g. "All 1.00"; one differing row, such as
			// 1.00 beside 2.00, gives "Set Individually".
			if (dType == 0 && lstWeights.Items.Count > 0)
			{
				string firstItem = lstWeights.Items[0].SubItems[2].Text;
				for (int i = 0; i < wgtCode.Length; i++)
				{
					if (firstItem == lstWeights.Items[i].SubItems[2].Text)
						dType = 1;
					else
					{
						dType = -1;
						break;
					}
				}
			}
			if (dType == 1)
			{
				string firstItem = lstWeights.Items[0].SubItems[2].Text;
				for (int i = 0; i < wgtCode.Length; i++)
				{
					if (firstItem == lstWeights.Items[i].SubItems[2].Text)
						dType = 1;
					else
					{
						dType = -1;
						break;
					}
				}
			}
			// dType can still be 0 here only when the list has no rows, and then the constant box
			// text is used.
			if (dType == 0)
			{
				return "All " + txtConstant.Text;
			}
			else if (dType == 1)
				return "All " + lstWeights.Items[0].SubItems[2].Text;
			else if (dType == -1)
				return "Set Individually";
			else
				return null;
		}
		
		/// <summary>
		/// function to check if passify action is valid or not
		/// </summary>
		/// <returns></returns>
		bool IsPassify()
		{
            // Counts rows already showing Downweighted plus selected rows that do not, and returns
            // false when the total equals the row count. E.g. 4 rows, 1 downweighted, 2 others
            // selected: 3 is not 4, so true; selecting the other 3 gives 4 and false.
            List<int> lstDownWeighted = new List<int>();
			int count = 0;

			for (int i = 0; i < lstWeights.Items.Count; i++)
			{
				if (lstWeights.Items[i].SubItems[2].Text == "Downweighted")
				{
					lstDownWeighted.Add(i);
					count = count + 1;
				}
			}
			
			for (int i = 0; i < lstWeights.SelectedItems.Count; i++)
			{
				int index = lstWeights.SelectedIndices[i];
				if (!lstDownWeighted.Contains(index))
				{
					count = count + 1;
				}
			}

			if (count == lstWeights.Items.Count)
				return false;
			else
				return true;
		}
		
		/// <summary>
		/// to select all variables in the list and text box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAll_Click(object sender, EventArgs e)
		{
			// Selects every row and writes the matching range text, e.g. "1-5" for five rows.
			for (int i = 0; i < lstWeights.Items.Count; i++)
				lstWeights.Items[i].Selected = true;
			lstWeights.Focus();
			lstWeights.HideSelection = false;
			rangeSamples.Text = "1-"+lstWeights.Items.Count.ToString();
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			// The current range goes to the range editor as slot 1 of a two-slot array, slot 0
			// staying null; empty range text passes no preselection.
			rangeSamples.AnalyzeSelection();
			//select from the range dlg box
			List<int>[] curRange = new List<int>[2];
			if (rangeSamples.Text.CompareTo(string.Empty) != 0)
			{
				curRange[1] = new List<int>();
				List<int> inputRange = rangeSamples.GetRangeList();
				for (int i = 0; i < inputRange.Count; i++)
					curRange[1].Add(inputRange[i]);
			}
			// Needs appRef from InitializeApp. A null or empty result leaves selection and range
			// text untouched; otherwise only the first returned range is applied.
			List<MatrixRangeAbstract> mtxRange = appRef.ShowRangeEditor(inputMatrix, curRange, null, 3, false, false, true, "Define Range");
			
			if (mtxRange == null || mtxRange.Count == 0)
				return;
			
			rangeSamples.MinValue = 1;
			rangeSamples.MaxValue = (int)inputMatrix.GetSize(1);
			rangeSamples.Text = mtxRange[0].Range;
			UpdateListView(mtxRange[0].GetList());

		}

		private void UpdateListView(List<int> range)
		{
			// range holds zero-based item indices: item i is selected when i is in it, and every
			// other row ends up unselected.
			lstWeights.SelectedItems.Clear();
			for (int i = 0; i < lstWeights.Items.Count; i++)
			{
				if (range.Contains(i))
					lstWeights.Items[i].Selected = true;
			}
			lstWeights.Focus();
			lstWeights.HideSelection = false;
		}

		private void lstWeights_MouseDown(object sender, MouseEventArgs e)
		{
			isMouseDown = true;
			// Remembering the pressed item keeps lstWeights_MouseMove from toggling it again at
			// the start of a drag.
			ListViewItem listViewItem = lstWeights.GetItemAt(e.X, e.Y);
			if (listViewItem != null)
				index = listViewItem.Index;
		}

		private void lstWeights_MouseUp(object sender, MouseEventArgs e)
		{
			// After a click or drag the selected indices go through ConvertToStringRange and are
			// joined with commas into the range box; with no selection the box is emptied.
			isMouseDown = false;
			List<int> lstRange = new List<int>();
			if (lstWeights.SelectedItems.Count > 0)
			{
				for (int i = 0; i < lstWeights.SelectedItems.Count; i++)
					lstRange.Add(lstWeights.SelectedIndices[i]);
				varValues = RangeParserControl.ConvertToStringRange(lstRange);
				string s = string.Empty;
				for (int i = 0; i < varValues.Length; i++)
				{
					if (i == 0)
						s = varValues[i];
					else
						s = s + "," + varValues[i];
				}
				rangeSamples.Text = s;
			}
			else
				rangeSamples.Text = string.Empty;
		}

		private string GetPassifyList()
		{
			// Same comma-joined range text for the downweighted rows, or null when there are none,
			// in which case Compute writes no passify metadata.
			List<int> lstRange = new List<int>();
			if (lstPassify.Count > 0)
			{
				for (int i = 0; i < lstPassify.Count; i++)
					lstRange.Add(lstPassify[i]);
				varValues = RangeParserControl.ConvertToStringRange(lstRange);
				string s = string.Empty;
				for (int i = 0; i < varValues.Length; i++)
				{
					if (i == 0)
						s = varValues[i];
					else
						s = s + "," + varValues[i];
				}
				return s;
			}
			else
				return null;
		}

		private void lstWeights_MouseMove(object sender, MouseEventArgs e)
		{
			// While the button is held, each move onto a different item flips that item's
			// selection, so dragging back over rows unselects them; staying on one item does not
			// flip it repeatedly.
			if (isMouseDown)
			{
				ListViewItem listViewItem = lstWeights.GetItemAt(e.X, e.Y);
				if (listViewItem != null && index != listViewItem.Index)
				{
					index = listViewItem.Index;
					listViewItem.Selected = !listViewItem.Selected;
				}
			}
		}
		
		private void rangeSamples_Leave(object sender, EventArgs e)
		{
			// Runs only for a non-empty input matrix. The parsed range is used directly as
			// zero-based item indices, replacing the previous selection.
			if (inputMatrix != null && inputMatrix.GetSize(0) > 0 && inputMatrix.GetSize(1) > 0 && rangeSamples.Text != null)
			{
				rangeSamples.Text = rangeSamples.Text;
				rangeSamples.AnalyzeSelection();
				rangeSamples.Text = rangeSamples.Text;
				List<int> selRange = rangeSamples.GetRangeList();
				lstWeights.SelectedItems.Clear();
				for (int i = 0; i < selRange.Count; i++)
					lstWeights.Items[selRange[i]].Selected = true;
			}
		}
		
		/// <summary>
		/// Stores the application reference and initializes the data selector
		/// </summary>
		/// <param name="app"></param>
		public void InitializeApp(IApplication app)
		{
			// btnSelect_Click needs appRef; the data selector is set not to create matrix ranges.
			appRef = app;
			udsMatrix.Initialize(appRef);
			udsMatrix.ShouldCreateMatrixRange = false;
		}
		
		/// <summary>
		/// To set matrix in control variables
		/// </summary>
		/// <param name="input"></param>
		public void InitializeMatrix(IMatrix input)
		{
			// inputMatrix is stored even while the control is disabled, so
			// WeightCtrl_EnabledChanged can rebuild from it. Unlike SetWeightValues, no keep-out
			// columns are removed.
			inputMatrix = input;
			if (inputMatrix != null)
			{
				if (this.Enabled == true)
				{
					lstWeights.Items.Clear();
					string strHeaders = string.Empty;
					if (inputMatrix != null)
					{
						object[] headers = null;
						// Rows are named from the column headers (dimension 1), using "C" plus the
						// 1-based number for missing or empty names, and each row shows strConst.
						if (inputMatrix.GetHeaderCount(1) > 0)
							headers = inputMatrix.GetHeaders(1, 0);
						if (headers != null)
						{
							for (int i = 0; i < headers.Length; i++)
							{
								lstWeights.Items.Add(Convert.ToString(i + 1));
								if (headers[i] != null && !headers[i].Equals(string.Empty))
									strHeaders = headers[i].ToString();
								else
									strHeaders = "C" + Convert.ToString(i + 1);
								lstWeights.Items[i].SubItems.Add(strHeaders);
								lstWeights.Items[i].SubItems.Add(strConst.ToString("0.00", CultureInfo.CurrentCulture));
							}
						}
						else
						{
							for (int i = 0; i < inputMatrix.GetSize(1); i++)
							{
								lstWeights.Items.Add(Convert.ToString(i + 1));
								strHeaders = "C" + Convert.ToString(i + 1);
								lstWeights.Items[i].SubItems.Add(strHeaders);
								lstWeights.Items[i].SubItems.Add(strConst.ToString("0.00", CultureInfo.CurrentCulture));
							}
						}
					}
					// AddValues then resets every column to constant 1, discarding earlier
					// weights.
					values = new float[input.GetSize(1), 2];
					wgtCode = new int[input.GetSize(1)];
					rangeSamples.MinValue = 1;
					rangeSamples.MaxValue = (int)inputMatrix.GetSize(1);
					AddValues();
					if (udsMatrix.GetMatrix() != null)
					{
						int rangeCount = 0;
						if (udsMatrix.SelectedRowRange != null)
							rangeCount = udsMatrix.SelectedRowRange.Count;
						if (inputMatrix.GetSize(1) != udsMatrix.GetMatrix().GetSize(1) || rangeCount != 1)
							btnAdvUpdate.Enabled = false;
						else
							btnAdvUpdate.Enabled = true;
					}
					btnSelect.Enabled = true;
					btnUpdate.Enabled = true;
					btnAll.Enabled = true;
				}
			}
			else
			{
				// With no input matrix every action button, the advanced Update included, is
				// disabled.
				btnAdvUpdate.Enabled = false;
				btnSelect.Enabled = false;
				btnUpdate.Enabled = false;
				btnAll.Enabled = false;
			}
		}
		
		/// <summary>
		/// to set a flag if weight type is constant
		/// </summary>
		private void SetIsAllConstant()
		{
			// isAllConstant ends 1 only when every code is 0 and every weight text parses in the
			// current culture to exactly 1, e.g. all rows 1.00; a 2.00 row or any code 1 or 2
			// gives 0. With no rows the previous value stays.
			for (int i = 0; i < wgtCode.Length; i++)
			{
				if (wgtCode[i] == 0)
				{
					float constVal = (float)Convert.ToDouble(lstWeights.Items[i].SubItems[2].Text,CultureInfo.CurrentCulture);
					if (constVal != 1)
					{
						isAllConstant = 0;
						break;
					}
					else
						isAllConstant = 1;
				}
				else
				{
					isAllConstant = 0;
					break;
				}
			}
		}
		
		/// <summary>
		/// A function to do the actual computation of weighting
		/// </summary>
		public IMatrix Compute()
		{
			// Any code other than 0 sends the input data, the A/B pairs and the codes to
			// WeightWrapper.ComputeWeight, which fills a 1-by-n output; otherwise GetWgtMatrix
			// copies the constants into a 1-by-n matrix.
			WeightWrapper wrapper = new WeightWrapper();
			bool breaks = false;
			for (int i = 0; i < wgtCode.Length; i++)
			{
				if (!wgtCode[i].Equals(0))
				{
					breaks = true;
                    break;
				}
			}
			IMatrix wgtMatrix = null;
			
			// call appropriate wrapper code.
			if (breaks)
			{
				TMatrix inMatrixT = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
				TMatrix wgtMatrixT = Matrix.ConvertIMatrixToTMatrix(GetWgtConstMatrix());
				TMatrix outWgt = Matrix.AllocateTMatrix(1, inputMatrix.GetSize(1));
				wrapper.ComputeWeight(inMatrixT, wgtMatrixT, wgtCode, outWgt);
				wgtMatrix = Matrix.ConvertTMatrixToIMatrix(outWgt);
				Matrix.FreeTMatrix(wgtMatrixT);
				Matrix.FreeTMatrix(inMatrixT);
			}
			else
			{
				wgtMatrix = GetWgtMatrix();
			}
			// The result is named after the input, e.g. Data becomes Data_Weights, and tagged with
			// the downweighted range when one exists and with IsConstant as "1" or "0".
			wgtMatrix.SetName(inputMatrix.GetName() + "_Weights", inputMatrix.GetName() + "_Weights");
			string neighbourHood = string.Empty;
			neighbourHood = this.GetPassifyList();
			if (neighbourHood != null)
			{
				wgtMatrix.SetMetadata("passify", neighbourHood);
			}
			SetIsAllConstant();
			wgtMatrix.SetMetadata("IsConstant", isAllConstant.ToString());
			return wgtMatrix;
		}

		IMatrix GetWgtMatrix()
		{
			IMatrix wgtMatrix;
			// One row with one column per input variable holding values[i, 0]; e.g. constants 1
			// and 2 give [1 2]. B is not used.
			wgtMatrix = new Matrix("WeightsConstant", DataType.REAL, 1, inputMatrix.GetSize(1));
			wgtMatrix.SetHeaderCount(0, 1);
			wgtMatrix.SetHeaderCount(1, 1);
			for (int i = 0; i < inputMatrix.GetSize(1); i++)
				wgtMatrix.SetElement(values[i, 0], new long[] { 0, i });
			return wgtMatrix;
		}
		
		private void WeightCtrl_EnabledChanged(object sender, EventArgs e)
		{
			// Disabling clears the list and range text; enabling rebuilds from inputMatrix through
			// InitializeMatrix, which resets every weight to constant 1.
			if (!this.Enabled)
			{
				lstWeights.Items.Clear();
				rangeSamples.Text = null;
			}
			else
			{
				rangeSamples.Enabled = true;
				udsMatrix.Enabled = true;
				InitializeMatrix(inputMatrix);
			}
		}
		
		private void lstWeights_EnabledChanged(object sender, EventArgs e)
		{
			if (!lstWeights.Enabled)
				lstWeights.Items.Clear();
		}
		
		private void rbtMatrix_CheckedChanged(object sender, EventArgs e)
		{
			if (rbtMatrix.Checked)
			{
				// The data selector is usable only while Select from matrix is checked.
				udsMatrix.Enabled = true;
			}
			else
				udsMatrix.Enabled = false;
		}
		
		private void selector_OnMatrixSelected(IMatrix matrix)
		{
			dataMatrix = matrix;
		}
		
		private void udsMatrix_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			// update current matrix and range based on events
			int rangeCount = 0;
			// btnAdvUpdate is enabled only when HasMissing(0, 0) reports no missing value, the
			// matrix has one column per list row and exactly one row range is selected. The
			// missing-value tooltip shows only when the button was enabled, so it is not repeated
			// on each change.
			if (rbtMatrix.Checked)
			{
				dataMatrix = udsMatrix.GetSelectedMatrix();
				if (dataMatrix != null && !dataMatrix.HasMissing(0, 0))
				{
					if (udsMatrix.SelectedRowRange != null)
						rangeCount = udsMatrix.SelectedRowRange.Count;
					if (dataMatrix.GetSize(1) != lstWeights.Items.Count || rangeCount != 1)
						btnAdvUpdate.Enabled = false;
					else
						btnAdvUpdate.Enabled = true;
				}
				else
				{
					if (btnAdvUpdate.Enabled)
					{
						btnAdvUpdate.Enabled = false;
						unscTooltip.Show(udsMatrix, 1, "Selected row has missing values", "Error", ToolTipIcon.Error);
					}
				}
			}
			else
			{
				// A null dataMatrix makes btnAdvUpdate_Click do nothing.
				dataMatrix = null;
			}
		}
		
		private void WeightCtrl_Load(object sender, EventArgs e)
		{
			// Constant is the radio button checked by the designer, but its box starts disabled
			// there, so it is enabled and filled here.
			txtConstant.Enabled = true;
			txtConstant.Text = strConst.ToString("0.00", CultureInfo.CurrentCulture);
		}

		private void btnAdvUpdate_Click(object sender, EventArgs e)
		{
			// The cast needs the concrete Matrix type for getRowData. Row 0 gives one constant per
			// variable, e.g. 0.5 and 2 set the two rows to 0.5 and 2 with B 0 and code 0, and all
			// downweighting is cleared. The local values hides the field, hence this.values.
			Matrix matrix = (Matrix)dataMatrix;
			if (matrix != null)
			{
				object[] values = matrix.getRowData(0);

				for (int i = 0; i < lstWeights.Items.Count; i++)
				{
					// The text is the raw value's ToString, not the 0.00 form used elsewhere, and
					// SetIsAllConstant parses it back with the current culture.
					lstWeights.Items[i].SubItems[2].Text = values[i].ToString();
					this.values[i, 0] = (float)Convert.ToDouble(values[i], CultureInfo.CurrentCulture);
					this.values[i, 1] = 0;
					wgtCode[i] = 0;
				}
				lstPassify.Clear();
			}
		}
		
		public void SetWgtConstMatrix(int[] types, float[,] vals)
		{
			// Type 1 maps to A/(SDev+B), 2 and 4 to constants with B cleared, 3 to downweighted
			// with A and B cleared; other types keep the previous code but take the new A and B.
			// E.g. types {1, 3} with vals {{2, 0.5}, {7, 7}} show 2.00/(SDev+0.50) and
			// Downweighted. values and wgtCode need at least types.Length rows.
			for (int i = 0; i < types.Length; i++)
			{
				values[i, 0] = vals[i, 0];
				values[i, 1] = vals[i, 1];
				if (types[i].Equals(1))
				{
					wgtCode[i] = 1;
				}
				else if (types[i].Equals(2) || types[i].Equals(4))
				{
					wgtCode[i] = 0;
					values[i, 1] = 0;
				}
				else if (types[i].Equals(3))
				{
					wgtCode[i] = 2;
					values[i, 0] = 0;
					values[i, 1] = 0;
				}
				// List text changes only for existing rows, while the arrays are written for every
				// entry.
				if (i < lstWeights.Items.Count)
					lstWeights.Items[i].SubItems[2].Text = GetDisplayString(wgtCode[i], values[i, 0], values[i, 1]);
			}
			RebuildPassifyList();
		}
		
		private void txtDevA_Leave(object sender, EventArgs e)
		{
			try
			{
				Convert.ToDouble(txtDevA.Text);
			}
			catch
			{
				unscTooltip.Show(txtDevA, 1, "Illegal number specified", "Error", ToolTipIcon.Error);
			}
		}
		
		private void txtDevB_Leave(object sender, EventArgs e)
		{
			// Same warning-only check as txtDevA_Leave.
			try
			{
				Convert.ToDouble(txtDevB.Text);
			}
			catch
			{
				unscTooltip.Show(txtDevB, 1, "Illegal number specified", "Error", ToolTipIcon.Error);
			}
		}
		
		private void txtConstant_Leave(object sender, EventArgs e)
		{
			// Same warning-only check as txtDevA_Leave.
			try
			{
				Convert.ToDouble(txtConstant.Text);
			}
			catch
			{
				unscTooltip.Show(txtConstant, 1, "Illegal number specified", "Error", ToolTipIcon.Error);
			}
		}

        private void ValidateKeypress(KeyPressEventArgs e)
        {
            // Lets through digits, the current culture's decimal and group separators, its
            // negative sign and backspace, plus space when allowSpace is set. A separator longer
            // than one character can never match a single key, and pasted text raises no KeyPress,
            // so the parsers elsewhere still check the result.
            System.Globalization.NumberFormatInfo numInfo = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            String dec = numInfo.NumberDecimalSeparator;
            String group = numInfo.NumberGroupSeparator;
            String neg = numInfo.NegativeSign;

            String keyInput = e.KeyChar.ToString();

            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (keyInput.Equals(dec))
            {
                //decimal separator is OK.
            }
            else if (keyInput.Equals(group))
            {
                //group separator is OK
            }
            else if (keyInput.Equals(neg))
            {
                // Negative sign is OK
            }
            else if (e.KeyChar == '\b')
            {
                // Backspace key is OK
            }
            else if (this.allowSpace && e.KeyChar == ' ')
            {
                // Space is allowed
            }
            else
            {
                // Consume this invalid key
                e.Handled = true;
            }
            
        }

		private void txtDevA_KeyPress(object sender, KeyPressEventArgs e)
		{
			ValidateKeypress(e);
		}
		
		private void txtDevB_KeyPress(object sender, KeyPressEventArgs e)
		{
			ValidateKeypress(e);
		}
		
		private void txtConstant_KeyPress(object sender, KeyPressEventArgs e)
		{
			ValidateKeypress(e);
		}
		
		/// <summary>
		/// check if all variables are downweighted.
		/// </summary>
		/// <returns></returns>
		public bool IsAllDownweighted()
		{
			// Compares counts, so it relies on lstPassify holding one entry per downweighted row;
			// with no rows it returns true, as 0 equals 0.
			if (lstPassify.Count == lstWeights.Items.Count)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Count of downweighted variables.
		/// </summary>
		/// <returns></returns>
		public int GetDownWeightedCount()
		{
			return lstPassify.Count;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is released only on an explicit Dispose call, not during finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		// InitializeComponent
		private void InitializeComponent()
		{
            this.grpVariables = new System.Windows.Forms.GroupBox();
            this.tabVariables = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.lblB = new System.Windows.Forms.Label();
            this.rbtSDev = new System.Windows.Forms.RadioButton();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.txtConstant = new System.Windows.Forms.TextBox();
            this.txtDevA = new System.Windows.Forms.TextBox();
            this.rbtPassify = new System.Windows.Forms.RadioButton();
            this.txtDevB = new System.Windows.Forms.TextBox();
            this.rbtConstant = new System.Windows.Forms.RadioButton();
            this.lblA = new System.Windows.Forms.Label();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.btnAdvUpdate = new System.Windows.Forms.Button();
            this.udsMatrix = new ELROTIA.Components.UnscDataSelector();
            this.rbtMatrix = new System.Windows.Forms.RadioButton();
            this.btnAll = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.lstWeights = new System.Windows.Forms.ListView();
            this.colNumber = new System.Windows.Forms.ColumnHeader();
            this.colVariable = new System.Windows.Forms.ColumnHeader();
            this.colWeight = new System.Windows.Forms.ColumnHeader();
            this.rangeSamples = new ELROTIA.Interfaces.RangeParserControl();
            this.grpVariables.SuspendLayout();
            this.tabVariables.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpVariables
            // 
            this.grpVariables.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grpVariables.Controls.Add(this.tabVariables);
            this.grpVariables.Controls.Add(this.rbtMatrix);
            this.grpVariables.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpVariables.Location = new System.Drawing.Point(1, 185);
            this.grpVariables.Name = "grpVariables";
            this.grpVariables.Size = new System.Drawing.Size(282, 160);
            this.grpVariables.TabIndex = 4;
            this.grpVariables.TabStop = false;
            this.grpVariables.Text = "Change selected variable(s)";
            // 
            // tabVariables
            // 
            this.tabVariables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabVariables.Controls.Add(this.tabPage1);
            this.tabVariables.Controls.Add(this.tabAdvanced);
            this.tabVariables.Location = new System.Drawing.Point(6, 17);
            this.tabVariables.Name = "tabVariables";
            this.tabVariables.SelectedIndex = 0;
            this.tabVariables.Size = new System.Drawing.Size(271, 139);
            this.tabVariables.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lblB);
            this.tabPage1.Controls.Add(this.rbtSDev);
            this.tabPage1.Controls.Add(this.btnUpdate);
            this.tabPage1.Controls.Add(this.txtConstant);
            this.tabPage1.Controls.Add(this.txtDevA);
            this.tabPage1.Controls.Add(this.rbtPassify);
            this.tabPage1.Controls.Add(this.txtDevB);
            this.tabPage1.Controls.Add(this.rbtConstant);
            this.tabPage1.Controls.Add(this.lblA);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(263, 113);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Select";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // lblB
            // 
            this.lblB.AutoSize = true;
            this.lblB.Location = new System.Drawing.Point(183, 13);
            this.lblB.Name = "lblB";
            this.lblB.Size = new System.Drawing.Size(17, 13);
            this.lblB.TabIndex = 3;
            this.lblB.Text = "&B:";
            // 
            // rbtSDev
            // 
            this.rbtSDev.AutoSize = true;
            this.rbtSDev.Location = new System.Drawing.Point(6, 10);
            this.rbtSDev.Name = "rbtSDev";
            this.rbtSDev.Size = new System.Drawing.Size(98, 17);
            this.rbtSDev.TabIndex = 0;
            this.rbtSDev.Text = "A / (SDe&v + B )";
            this.rbtSDev.UseVisualStyleBackColor = true;
            this.rbtSDev.CheckedChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnUpdate.Location = new System.Drawing.Point(182, 86);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 8;
            this.btnUpdate.Text = "&Update";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // txtConstant
            // 
            this.txtConstant.Enabled = false;
            this.txtConstant.Location = new System.Drawing.Point(76, 43);
            this.txtConstant.Name = "txtConstant";
            this.txtConstant.Size = new System.Drawing.Size(58, 20);
            this.txtConstant.TabIndex = 6;
            this.txtConstant.Leave += new System.EventHandler(this.txtConstant_Leave);
            this.txtConstant.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtConstant_KeyPress);
            // 
            // txtDevA
            // 
            this.txtDevA.Enabled = false;
            this.txtDevA.Location = new System.Drawing.Point(123, 10);
            this.txtDevA.Name = "txtDevA";
            this.txtDevA.Size = new System.Drawing.Size(55, 20);
            this.txtDevA.TabIndex = 2;
            this.txtDevA.Leave += new System.EventHandler(this.txtDevA_Leave);
            this.txtDevA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDevA_KeyPress);
            // 
            // rbtPassify
            // 
            this.rbtPassify.AutoSize = true;
            this.rbtPassify.Location = new System.Drawing.Point(6, 76);
            this.rbtPassify.Name = "rbtPassify";
            this.rbtPassify.Size = new System.Drawing.Size(84, 17);
            this.rbtPassify.TabIndex = 7;
            this.rbtPassify.Text = "&Downweight";
            this.rbtPassify.UseVisualStyleBackColor = true;
            // 
            // txtDevB
            // 
            this.txtDevB.Enabled = false;
            this.txtDevB.Location = new System.Drawing.Point(202, 10);
            this.txtDevB.Name = "txtDevB";
            this.txtDevB.Size = new System.Drawing.Size(55, 20);
            this.txtDevB.TabIndex = 4;
            this.txtDevB.Leave += new System.EventHandler(this.txtDevB_Leave);
            this.txtDevB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDevB_KeyPress);
            // 
            // rbtConstant
            // 
            this.rbtConstant.Checked = true;
            this.rbtConstant.Location = new System.Drawing.Point(6, 43);
            this.rbtConstant.Name = "rbtConstant";
            this.rbtConstant.Size = new System.Drawing.Size(74, 17);
            this.rbtConstant.TabIndex = 5;
            this.rbtConstant.TabStop = true;
            this.rbtConstant.Text = "&Constant:";
            this.rbtConstant.UseVisualStyleBackColor = true;
            this.rbtConstant.CheckedChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // lblA
            // 
            this.lblA.AutoSize = true;
            this.lblA.Location = new System.Drawing.Point(106, 13);
            this.lblA.Name = "lblA";
            this.lblA.Size = new System.Drawing.Size(17, 13);
            this.lblA.TabIndex = 1;
            this.lblA.Text = "&A:";
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.btnAdvUpdate);
            this.tabAdvanced.Controls.Add(this.udsMatrix);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(263, 113);
            this.tabAdvanced.TabIndex = 1;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // btnAdvUpdate
            // 
            this.btnAdvUpdate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnAdvUpdate.Enabled = false;
            this.btnAdvUpdate.Location = new System.Drawing.Point(182, 86);
            this.btnAdvUpdate.Name = "btnAdvUpdate";
            this.btnAdvUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnAdvUpdate.TabIndex = 0;
            this.btnAdvUpdate.Text = "&Update";
            this.btnAdvUpdate.UseVisualStyleBackColor = true;
            this.btnAdvUpdate.Click += new System.EventHandler(this.btnAdvUpdate_Click);
            // 
            // udsMatrix
            // 
            this.udsMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.udsMatrix.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.udsMatrix.EnableColumnRange = false;
            this.udsMatrix.EnableMatrix = true;
            this.udsMatrix.EnableRowRange = true;
            this.udsMatrix.GroupText = "Data";
            this.udsMatrix.IsExpertMode = true;
            this.udsMatrix.Location = new System.Drawing.Point(3, 3);
            this.udsMatrix.Name = "udsMatrix";
            this.udsMatrix.RowSelectionType = (int)ELROTIA.Interfaces.SelectionType.MULTIPLE;
            this.udsMatrix.SelectedColumnRange = null;
            this.udsMatrix.SelectedRowRange = null;
            this.udsMatrix.Size = new System.Drawing.Size(254, 78);
            this.udsMatrix.TabIndex = 1;
            this.udsMatrix.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(this.udsMatrix_RangeSelectionChanged);
            // 
            // rbtMatrix
            // 
            this.rbtMatrix.AutoSize = true;
            this.rbtMatrix.Checked = true;
            this.rbtMatrix.Location = new System.Drawing.Point(10, 98);
            this.rbtMatrix.Name = "rbtMatrix";
            this.rbtMatrix.Size = new System.Drawing.Size(114, 17);
            this.rbtMatrix.TabIndex = 0;
            this.rbtMatrix.TabStop = true;
            this.rbtMatrix.Text = "Select from matrix :";
            this.rbtMatrix.UseVisualStyleBackColor = true;
            this.rbtMatrix.CheckedChanged += new System.EventHandler(this.rbtMatrix_CheckedChanged);
            // 
            // btnAll
            // 
            this.btnAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnAll.Location = new System.Drawing.Point(231, 159);
            this.btnAll.Name = "btnAll";
            this.btnAll.Size = new System.Drawing.Size(52, 23);
            this.btnAll.TabIndex = 3;
            this.btnAll.Text = "A&ll";
            this.btnAll.UseVisualStyleBackColor = true;
            this.btnAll.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelect.Location = new System.Drawing.Point(146, 159);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(79, 23);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "&Select...";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // lstWeights
            // 
            this.lstWeights.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lstWeights.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colNumber,
            this.colVariable,
            this.colWeight});
            this.lstWeights.FullRowSelect = true;
            this.lstWeights.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstWeights.HideSelection = false;
            this.lstWeights.Location = new System.Drawing.Point(1, 0);
            this.lstWeights.Name = "lstWeights";
            this.lstWeights.Size = new System.Drawing.Size(283, 154);
            this.lstWeights.TabIndex = 0;
            this.lstWeights.UseCompatibleStateImageBehavior = false;
            this.lstWeights.View = System.Windows.Forms.View.Details;
            this.lstWeights.EnabledChanged += new System.EventHandler(this.lstWeights_EnabledChanged);
            this.lstWeights.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstWeights_MouseUp);
            this.lstWeights.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstWeights_MouseMove);
            this.lstWeights.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstWeights_MouseDown);
            // 
            // colNumber
            // 
            this.colNumber.Text = "No";
            this.colNumber.Width = 37;
            // 
            // colVariable
            // 
            this.colVariable.Text = "Variable Name";
            this.colVariable.Width = 161;
            // 
            // colWeight
            // 
            this.colWeight.Text = "Weight";
            // 
            // rangeSamples
            // 
            this.rangeSamples.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.rangeSamples.IsSingleSelection = false;
            this.rangeSamples.Location = new System.Drawing.Point(1, 161);
            this.rangeSamples.MaxValue = 0;
            this.rangeSamples.MinValue = 0;
            this.rangeSamples.Name = "rangeSamples";
            this.rangeSamples.Size = new System.Drawing.Size(139, 20);
            this.rangeSamples.TabIndex = 1;
            this.rangeSamples.Leave += new System.EventHandler(this.rangeSamples_Leave);
            // 
            // WeightCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rangeSamples);
            this.Controls.Add(this.grpVariables);
            this.Controls.Add(this.btnAll);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.lstWeights);
            this.Name = "WeightCtrl";
            this.Size = new System.Drawing.Size(286, 352);
            this.Load += new System.EventHandler(this.WeightCtrl_Load);
            this.EnabledChanged += new System.EventHandler(this.WeightCtrl_EnabledChanged);
            this.grpVariables.ResumeLayout(false);
            this.grpVariables.PerformLayout();
            this.tabVariables.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabAdvanced.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
