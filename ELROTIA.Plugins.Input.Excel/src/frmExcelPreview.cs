/*
 * Shows a dialog that previews a sheet's matrix in a pluggable matrix viewer. The user picks a
 * sheet, sets how many header rows and columns there are, can select row and column ranges, and
 * can ask for everything to be imported as text. The constructor binds the sheet list and keeps
 * the spinners' designer maxima. InitializeControl then wires the viewer's events and calls
 * LoadMatrix. LoadMatrix pushes the matrix into the viewer, sets hasPreview, and resets the header
 * spinners and range limits. GetMatrix returns the viewer's matrix when a preview exists;
 * otherwise it rebuilds one from the stored matrix, splitting off headers and inferring column
 * types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Data;

using C1.C1Excel;

using ELROTIA.MatrixViewer;
using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.Input
{	
	public class frmExcelPreview : System.Windows.Forms.Form
	{	

		#region Win32 Import SendMessage Constants
		private const int HTCAPTION = 0x2;
		private const int MF_BYCOMMAND = 0x0;    
		private const int MF_ENABLED = 0x0; 
		private const int MF_GRAYED = 0x1;
		private const int MF_DISABLED = 0x2; 
		private const int SC_MOVE = 0xF010; 
		private const int WM_NCLBUTTONDOWN = 0xA1;   
		private const int WM_SYSCOMMAND = 0x112; 
		private const int WM_INITMENUPOPUP = 0x0117;
		private const int WM_NCLBUTTONDBLCLK = 0x00A3; 
		private const int HTHELP = 0x15;
		#endregion

		/// <summary>
		/// Used in WndProc to gray or re-enable the Move item of the window menu.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]   
		private static extern int EnableMenuItem(IntPtr hMenu, int
			uIDEnableItem, int uEnable);    

		#region Private Variables

		private ELROTIA.Interfaces.IMatrixViewer grdControl;
		private ELROTIA.Interfaces.RangeParserControl txtRowRange;
		private ELROTIA.Interfaces.RangeParserControl txtColumnRange; 
		/// <summary>
		/// Sizes of the loaded matrix along dimension 0 and dimension 1, set in LoadMatrix.
		/// </summary>
		private int rowCount = 0;
		private int columnCount = 0;
        /// <summary>
        /// Index last reported through OnSheetChange; starts at 0, matching the first sheet bound
        /// in the constructor.
        /// </summary>
        private int oldSheetIndex = 0;
        private IMatrix matrix;
        /// <summary>
        /// Designer maxima of the two header spinners, read before LoadMatrix lowers Maximum; they
        /// cap every later recomputation.
        /// </summary>
        private readonly int MaxRowHeader;
        private readonly int MaxColumnHeader;
      
        private SheetChangedHandler sheetChanged;
		private IApplication app;
		public string sheetName = string.Empty;
		/// <summary>
		/// Toggled by a title-bar double-click in WndProc; restoreRect keeps the bounds to return
		/// to.
		/// </summary>
		private bool isMaximized = false;
		/// <summary>
		/// False when the viewer has no usable preview; header handlers then skip the viewer, and
		/// GetMatrix builds its result from the stored matrix.
		/// </summary>
		private bool hasPreview = true;
		private Rectangle restoreRect = Rectangle.Empty;

		#endregion
        
		
		/// <summary>
		/// Subscribers receive this form and the newly selected sheet index.
		/// </summary>
		public event SheetChangedHandler OnSheetChange
		{
			add{sheetChanged += value;}
			remove{sheetChanged -= value;}
		}

		#region Windows Form designer variables

		private System.Windows.Forms.Panel pnlControlHolder;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ComboBox CmbSheets;
		private System.Windows.Forms.Label lblColumnHeader;
		private System.Windows.Forms.Label lblRowHeader;
		private System.Windows.Forms.Label lblSheets;
		private System.Windows.Forms.Panel pnlGrid;
		private C1XLBook xlsBook;
		private System.Windows.Forms.StatusStrip statExcelPreview;
        private System.Windows.Forms.ToolStripStatusLabel statusBarText;
		private System.Windows.Forms.Label lblColumns;
		private System.Windows.Forms.Label lblRows;
		private System.Windows.Forms.GroupBox grpSelection;
		private System.Windows.Forms.GroupBox grpHeader;
		private System.Windows.Forms.GroupBox grpSheet;
		private System.Windows.Forms.Panel pnlColumnRangeHolder;
		private System.Windows.Forms.Panel pnlRowRangeHolder;
		private NumericControl nupdnColumnHeader;
		private NumericControl nupdnRowHeader;
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkStringDatatype;
		#endregion
		
		#region Windows Form Designer generated code
		
		/// <summary>
		/// sheets must not be empty, since SelectedItem is dereferenced right after binding. The
		/// selection handler is detached while DataSource is assigned, so binding does not run it.
		/// The maxima must be read before InitializeControl, whose LoadMatrix overwrites them.
		/// </summary>
		public frmExcelPreview(ELROTIA.Interfaces.IMatrixViewer grd, IMatrix matrix, string[] sheets, int rowHeader, int colHeader,IApplication pApp)
		{
			InitializeComponent();
			this.app = pApp;
			this.matrix = matrix;
            this.CmbSheets.SelectedIndexChanged -= new System.EventHandler(this.CmbSheets_SelectedIndexChanged);
            this.CmbSheets.DataSource = sheets;
            this.CmbSheets.SelectedIndexChanged += new System.EventHandler(this.CmbSheets_SelectedIndexChanged);
            this.MaxColumnHeader = (int)nupdnColumnHeader.Maximum;
            this.MaxRowHeader = (int)nupdnRowHeader.Maximum;
			sheetName = CmbSheets.SelectedItem.ToString();
			this.InitializeControl(grd);

		}

		/// <summary>
		/// With a preview, returns the viewer's matrix, switched to String when the text box is
		/// ticked. Otherwise the first rowHeader positions along dimension 1 become dimension-0
		/// headers, the first colHeader positions along dimension 0 become dimension-1 headers, and
		/// the rest becomes data.
		/// </summary>
		public IMatrix GetMatrix()
		{
			IMatrix matrix;
			if (hasPreview)
			{
				matrix= grdControl.GetMatrix();
				if(chkStringDatatype.Checked)
				{
					matrix.SetDataType(DataType.String);
				}

				return matrix;
			}
            
			else
			{
				// Starts as String or Matrix by the checkbox; the type inference below may change
				// it to Mixed.
				DataType matrixDatatype = DataType.Mixed;
					if(chkStringDatatype.Checked)
					{
						matrixDatatype = DataType.String;
					}
					else
					{
						matrixDatatype= DataType.Matrix;
					}
					string name=this.matrix.GetName();
				
					Matrix matrixNew;  
			
			// Size drops the header counts: a 4 x 3 source with one header column and one header
			// row gives a 3 x 2 matrix.
			IMatrix tempMatrix = new Matrix(name,matrixDatatype,new long[2]{this.matrix.GetSize(0) - (int)nupdnColumnHeader.Value,this.matrix.GetSize(1) - (int)nupdnRowHeader.Value});
			tempMatrix.SetHeaderCount(0,(int)nupdnRowHeader.Value);
			tempMatrix.SetHeaderCount(1,(int)nupdnColumnHeader.Value);
			matrixNew=tempMatrix as Matrix;

			// Each header line skips the first colHeader positions along dimension 0; a float NaN
			// is stored as null.
			int countRowNew=0;
			for (int i= 0 ;i<(int)nupdnRowHeader.Value;i++)
			{	
				int countColumn = (int)nupdnColumnHeader.Value;
				int countColumnNew = 0;
				while(countColumn < this.matrix.GetSize(0))
				{
					object value =this.matrix.GetElement(countColumn,i);
					
					if(value!=null && value.GetType() == typeof(float))
					{
						float f =(float)Convert.ToDouble(value);
						// float.CompareTo treats NaN as equal to NaN, so this matches NaN where ==
						// would not.
						if(f.CompareTo(float.NaN)==0)
						{
							matrixNew.SetHeader(0,countRowNew,countColumnNew,null);
						}
						else
						{
							matrixNew.SetHeader(0,countRowNew,countColumnNew,value);
						}
					}
					else
					{
						matrixNew.SetHeader(0,countRowNew,countColumnNew,value);
					}
					countColumn++;
					countColumnNew++;
				}
				countRowNew++;
			}
			// Dimension-1 headers come from the first colHeader positions along dimension 0; here
			// a non-NaN float is stored as its text.
			int rowheader = (int)nupdnRowHeader.Value;
			int tempRow = 0;

			while(rowheader < this.matrix.GetSize(1))
			{
				
				int temp = 0;
				int tempColumn = 0;
				while(temp < (int)nupdnColumnHeader.Value)
				{

					object item=this.matrix.GetElement(temp,rowheader);

					if(item!=null && item.GetType() == typeof(float))
					{
						float f =(float)Convert.ToDouble(item);
						if(f.CompareTo(float.NaN)==0)
						{
							matrixNew.SetHeader(1,tempColumn,tempRow,null);
						}
						else
						{
							matrixNew.SetHeader(1,tempColumn,tempRow,item.ToString());
						}
					}
					else
					{
						matrixNew.SetHeader(1,tempColumn,tempRow,item);
					}
					temp=temp+1;
					tempColumn = tempColumn+1;
					

				}
				rowheader = rowheader +1;
				tempRow = tempRow+1;
			}

			// Source (columnCount, row) lands at (columnCount - colHeader, row - rowHeader).
			int columnCount = (int)nupdnColumnHeader.Value;
			int rowCountNew = 0;
			while(columnCount < this.matrix.GetSize(0))
			{
				int row = (int)nupdnRowHeader.Value;
				int countColumnNew2=0;
				while (row < this.matrix.GetSize(1))
				{
					object value = this.matrix.GetElement(columnCount,row);

					string strvalue=value==null?string.Empty:value.ToString();
				
					// A String source matrix, or a ticked import-as-text box, copies every cell as
					// text and skips type inference.
					if(this.matrix.GetDataType()==DataType.String || chkStringDatatype.Checked)
					{
						matrixNew.SetElement(strvalue,rowCountNew,countColumnNew2);
					}
					else
					{
						if(rowCountNew==0)
						{   
							if(value==null)
							{
								matrixNew.SetColumnDataType(countColumnNew2,DataType.String);
								matrixNew.SetDataType(DataType.Mixed);
							}
							else
							{
								if((value!=null && value.GetType() == typeof(double))||(value!=null && value.GetType() == typeof(float)))
								{
                                        matrixNew.SetColumnDataType(countColumnNew2, DataType.Matrix);
								}
								else
								{
									try
									{
										Convert.ToDouble(value);
										matrixNew.SetColumnDataType(countColumnNew2,DataType.Matrix);
									}
									catch
									{
										matrixNew.SetColumnDataType(countColumnNew2,DataType.String);
										matrixNew.SetDataType(DataType.Mixed);
									}
								}
							}
						}

						// A float is kept as is in a Matrix column and as text elsewhere. Other
						// values in a Matrix column go through float.TryParse, so a double 2.5
						// becomes 2.5f. Unparsable text stays text.
						if(value!=null && value.GetType()==typeof(float))
						{
							if(matrixNew.GetColumnDataType(countColumnNew2)==DataType.Matrix)
							{
								matrixNew.SetElement(value,rowCountNew,countColumnNew2);
							}
							else
							{
								matrixNew.SetElement(strvalue,rowCountNew,countColumnNew2);
							}
						}
						else if(matrixNew.GetColumnDataType(countColumnNew2)==DataType.Matrix)
						{
							float result;
							if(float.TryParse(strvalue,out result))
							{
								matrixNew.SetElement(result,rowCountNew,countColumnNew2);
							}
							else
							{
								matrixNew.SetElement(strvalue,rowCountNew,countColumnNew2);
							}
							
						}
						else
						{
							matrixNew.SetElement(strvalue,rowCountNew,countColumnNew2);
						}
					}
					row = row +1;
					countColumnNew2 = countColumnNew2 + 1;
				}
				columnCount = columnCount +1;
				rowCountNew = rowCountNew+1;

			}

			return matrixNew;
		    

			}
		}

		/// <summary>
		/// The data type is reset from the checkbox unless the "hasdata" metadata is exactly the
		/// lowercase text "false".
		/// </summary>
		public void LoadMatrix(IMatrix matrix)
		{
			if(matrix.GetMetadata("hasdata")==null||matrix.GetMetadata("hasdata").CompareTo("false")!=0)
			{
				if(chkStringDatatype.Checked)
				{
					matrix.SetDataType(DataType.String);
				}
				else
				{
					matrix.SetDataType(DataType.Mixed);
				}
			}

			this.matrix = matrix;
			// Viewer properties are reached by reflection throughout; a viewer type lacking a
			// named property fails here at run time.
			this.grdControl.GetType().GetProperty("IsRedraw").SetValue(grdControl,false,null);
			this.grdControl.SetMatrix(matrix);
			this.grdControl.GetType().GetProperty("IsRedraw").SetValue(grdControl,true,null);
			bool isWarning=Convert.ToBoolean(this.grdControl.GetType().GetProperty("IsWarningMatrix").GetValue(grdControl,null));
			
			bool hasdata;

			// Missing metadata counts as having data; otherwise Convert.ToBoolean parses it in any
			// letter case.
			if(matrix.GetMetadata("hasdata")==null || Convert.ToBoolean(matrix.GetMetadata("hasdata"))==true)
			{
				hasdata = true;
			}
			else
			{
				hasdata = false;
			}
			// With no data, editing and OK are turned off and the method returns before the
			// spinners and ranges are touched.
			if (hasdata==false)
			{
				
				grpHeader.Enabled = false;
				grpSelection.Enabled = false;
				pnlGrid.Enabled = false;
				btnOK.Enabled = false;
				hasPreview = false;
				statusBarText.Text =string.Format("{0} X {1}",this.matrix.GetSize(0), this.matrix.GetSize(1));
				return;
			}
			
			// A warning matrix keeps header editing and OK but turns off selection and the grid,
			// so GetMatrix builds the result itself.
			if (isWarning)
			{
				grpSheet.Enabled = true;
				grpHeader.Enabled = true;
				grpSelection.Enabled = false;
				pnlGrid.Enabled = false;
				btnOK.Enabled = true;
				hasPreview = false;
			}
			else
			{
				grpSheet.Enabled = true;
				grpHeader.Enabled = true;
				grpSelection.Enabled = true;
				pnlGrid.Enabled = true;
				btnOK.Enabled = true;
				hasPreview = true;
			}


			this.rowCount = (int)matrix.GetSize(0);
			this.columnCount = (int)matrix.GetSize(1);
			int rowheader = matrix.GetHeaderCount(0);
			int colHeader = matrix.GetHeaderCount(1); 
			// Range parsers take 1-based positions up to each dimension's size.
			this.ChangeRangeParserMaxMinValue(rowCount,1,columnCount,1);
            // Both handlers are detached while the maxima and values change, then run once by hand
            // and reattached, so each runs once on the final values.
            nupdnRowHeader.ValueChanged -= new System.EventHandler(this.nupdnRowHeader_ValueChanged);
            nupdnColumnHeader.ValueChanged -= new System.EventHandler(this.nupdnColumnHeader_ValueChanged);

			// The maximum is the size along dimension 1 plus the header count minus one, capped:
			// size 3 with no headers gives 2; size 10 gives the cap of 5.
			if ((columnCount+rowheader-1) < MaxRowHeader)
			{
				this.nupdnRowHeader.Maximum = columnCount+rowheader-1;
			}
			else
			{
				this.nupdnRowHeader.Maximum = MaxRowHeader;
			}
			if ((rowCount+colHeader-1) < MaxColumnHeader)
			{
				this.nupdnColumnHeader.Maximum = rowCount+colHeader-1;
			}
			else
			{
				this.nupdnColumnHeader.Maximum = MaxColumnHeader;
			}
            
			// Defaults to one header, or zero when the matrix has no room for one.
			if (this.nupdnRowHeader.Maximum >= 1)
			{
				this.nupdnRowHeader.Value = 1;
			}
			else
			{
				this.nupdnRowHeader.Value =0;
			}

			if (this.nupdnColumnHeader.Maximum >= 1)
			{
				this.nupdnColumnHeader.Value = 1;
			}
			else
			{
				this.nupdnColumnHeader.Value =0;
			}

			nupdnRowHeader_ValueChanged(this.nupdnRowHeader, null);
			this.nupdnColumnHeader_ValueChanged(this.nupdnColumnHeader,null);
            nupdnRowHeader.ValueChanged += new System.EventHandler(this.nupdnRowHeader_ValueChanged);
            nupdnColumnHeader.ValueChanged += new System.EventHandler(this.nupdnColumnHeader_ValueChanged);

			// Only a warning matrix writes its size to the status bar here.
			if (isWarning)
			{
				statusBarText.Text =string.Format("{0} X {1}",rowCount, columnCount);
			}

		}

        private void LoadIcon()
        {
            this.Icon = ELROTIA.Plugins.Input.ExcelResource.Excel;
        }
		/// <summary>
		/// The viewer must derive from Control, because it is cast and docked in the grid panel.
		/// Its events are bound by method name, so renaming the handler methods breaks them at run
		/// time.
		/// </summary>
		private void InitializeControl(ELROTIA.Interfaces.IMatrixViewer grdviewer)
		{
			grdControl = grdviewer;
			Control grdControlControl = grdControl as Control;
			grdControlControl.Dock = DockStyle.Fill;
			PropertyInfo mode = grdControl.GetType().GetProperty("Mode");
			mode.SetValue(grdControl,MatrixMode.EditSelect,null);

			EventInfo eventInfo = grdControl.GetType().GetEvent("UpdateRange");
			Delegate delegateEvent; 
			delegateEvent = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, "UpdatedRangeHandler");
			eventInfo.AddEventHandler(grdControl, delegateEvent);
	
			EventInfo deleteHandler =grdControl.GetType().GetEvent("RowOrColumnDeleted");
			Delegate deleteDelegate;
			deleteDelegate = Delegate.CreateDelegate(deleteHandler.EventHandlerType, this, "RowOrColumnDeletedHandler");
			deleteHandler.AddEventHandler(grdControl,deleteDelegate);

			EventInfo selectHandler = grdControl.GetType().GetEvent("SelectedMatrixDimensionChanged");
			Delegate selectDelegate;
			selectDelegate = Delegate.CreateDelegate(selectHandler.EventHandlerType,this,"SelectedMatrixDimensionChangeHandler");
			selectHandler.AddEventHandler(grdControl,selectDelegate);
			

			this.pnlGrid.Controls.Add(grdControlControl);

			// Both range boxes send AfterEdit to OnAfterEdit, which reads the two texts together.
			this.txtRowRange = new ELROTIA.Interfaces.RangeParserControl();
			Control c = this.txtRowRange;
			c.Dock = DockStyle.Fill;

			EventInfo afterEditInfo  = c.GetType().GetEvent("AfterEdit");
			Delegate afterEditDelegate = Delegate.CreateDelegate(afterEditInfo.EventHandlerType,this,"OnAfterEdit");
			afterEditInfo.AddEventHandler(c,afterEditDelegate);

			this.pnlRowRangeHolder.Controls.Add(c);

			this.txtColumnRange  = new ELROTIA.Interfaces.RangeParserControl();
			Control p = this.txtColumnRange;
			p.Dock = DockStyle.Fill;

			EventInfo afterEditInfo1  = p.GetType().GetEvent("AfterEdit");
			Delegate afterEditDelegate1 = Delegate.CreateDelegate(afterEditInfo1.EventHandlerType,this,"OnAfterEdit");
			afterEditInfo1.AddEventHandler(p,afterEditDelegate1);


			this.pnlColumnRangeHolder.Controls.Add(p);

			// LoadMatrix runs last because it sets limits on the range parsers created above.
			LoadMatrix(this.matrix);
			
		}
		
		private void ChangeRangeParserMaxMinValue(int rowmax, int rowmin, int colmax, int colmin)
		{
			txtRowRange.MaxValue = rowmax;
			txtColumnRange.MaxValue = colmax;
			
			
			txtRowRange.MinValue = rowmin;
			txtColumnRange.MinValue = colmin;
		}

		
		private void frmExcelPreview_Load(object sender, System.EventArgs e)
		{
			LoadIcon();
		}

		
		/// <summary>
		/// Type 0 updates the row-side limits and type 1 the column-side ones; maxNumber is the new
		/// count. The other count is read back from the "rows X columns" status text.
		/// Convert.ToInt32 ignores the spaces, so "4 X 3" gives 4 and 3. That text must already
		/// have been written.
		/// </summary>
		private void RowOrColumnDeletedHandler(int type, int maxNumber)
		{
			string[] countString = this.statusBarText.Text.Split(new string[]{"X"},StringSplitOptions.RemoveEmptyEntries);
			int rowCount = Convert.ToInt32(countString[0]);
			int columnCount = Convert.ToInt32(countString[1]);
				
			if(type==0)
			{
				// Detached while the maximum changes, so nothing raised meanwhile reaches
				// nupdnColumnHeader_ValueChanged and clears the range boxes.
				this.nupdnColumnHeader.ValueChanged -= new System.EventHandler(this.nupdnColumnHeader_ValueChanged);
				
				this.txtRowRange.MaxValue = maxNumber;
				int rowHeader = Convert.ToInt32(this.grdControl.GetType().GetProperty("ColumnHeader").GetValue(this.grdControl,null));
				// The maximum is lowered only while maxNumber plus the viewer's ColumnHeader stays
				// below MaxRowHeader; otherwise it is left unchanged.
				if ((maxNumber+rowHeader) < MaxRowHeader)
				{
					this.nupdnColumnHeader.Maximum = maxNumber+rowHeader-1;
				}
				statusBarText.Text = string.Format("{0} X {1}",maxNumber,columnCount);
				this.nupdnColumnHeader.ValueChanged += new System.EventHandler(this.nupdnColumnHeader_ValueChanged);
			}
			else if(type == 1)
			{
				this.nupdnRowHeader.ValueChanged -= new System.EventHandler(this.nupdnRowHeader_ValueChanged);
				this.txtColumnRange.MaxValue = maxNumber;
				int columnHeader = Convert.ToInt32(this.grdControl.GetType().GetProperty("RowHeader").GetValue(this.grdControl,null));
				if ((maxNumber+columnHeader) < MaxColumnHeader)
				{
					this.nupdnRowHeader.Maximum = maxNumber+columnHeader-1;
				}
				statusBarText.Text = string.Format("{0} X {1}",rowCount,maxNumber);
				this.nupdnRowHeader.ValueChanged += new System.EventHandler(this.nupdnRowHeader_ValueChanged);

			}

		}
        
		/// <summary>
		/// Invalid input changes nothing. Two empty boxes clear the highlight. Otherwise both lists
		/// go to the viewer as one array, rows first.
		/// </summary>
		private void OnAfterEdit(bool isValid)
		{
			if(isValid)
			{
				string rowString = this.txtRowRange.Text;
				string clmString = this.txtColumnRange.Text;
				if (rowString == string.Empty && clmString == string.Empty)
				{
					this.grdControl.GetType().GetProperty("IsHighlight").SetValue(this.grdControl,false,null);
					return;
				}
				List<int> rowList = txtRowRange.GetRangeList();
				List<int> clmList = txtColumnRange.GetRangeList();
				List<int>[] ranges = new List<int>[2]{rowList,clmList};
				this.grdControl.SetSelection(ranges);

			}
		}

		
		/// <summary>
		/// Shows the selection size when both counts are positive; otherwise falls back to the
		/// viewer's totals.
		/// </summary>
		private void SelectedMatrixDimensionChangeHandler(int rowCount, int columnCount)
		{
			if (rowCount > 0 && columnCount > 0)
			{
				statusBarText.Text = string.Format("{0} X {1}",rowCount,columnCount);
				return;
			}
			int totalRows = Convert.ToInt32(this.grdControl.GetType().GetProperty("TotalRowCount").GetValue(this.grdControl,null));
			int totalColumns = Convert.ToInt32(this.grdControl.GetType().GetProperty("TotalColumnCount").GetValue(this.grdControl,null));
			
			statusBarText.Text = string.Format("{0} X {1}",totalRows,totalColumns); 
		}

		
		/// <summary>
		/// Joins each array with commas into its box, so {"1", "4"} becomes "1,4". A null array
		/// leaves that box unchanged; an empty one empties it.
		/// </summary>
		private void UpdatedRangeHandler(string[] rowString,string[] columnStirng)
		{
			string range = string.Empty;
			if (rowString!=null)
			{
				for (int i= 0; i<rowString.Length; i++)
				{
					if (i != rowString.Length - 1)
					{
						range = range + rowString[i]+",";
					}
					else
					{
						range =range + rowString[i];
					}
				}
				this.txtRowRange.GetType().GetProperty("Text").SetValue(this.txtRowRange,range,null);
				range = string.Empty;
			}
			if (columnStirng!=null)
			{
				for (int i = 0 ; i<columnStirng.Length; i++)
				{
					if (i != columnStirng.Length-1)
					{
						range = range + columnStirng[i]+",";
					}
					else
					{
						range = range+columnStirng[i];
					}
				}
				this.txtColumnRange.GetType().GetProperty("Text").SetValue(this.txtColumnRange,range,null);
			}

		}

		
		/// <summary>
		/// Pushes the header count into the viewer, reads back ColumnCount as the column range
		/// limit, and clears both range boxes.
		/// </summary>
		private void nupdnRowHeader_ValueChanged(object sender, System.EventArgs e)
		{
			if(hasPreview)
			{
				this.grdControl.GetType().GetProperty("RowHeader").SetValue(this.grdControl,(int)nupdnRowHeader.Value,null);
				int columncount = (int)this.grdControl.GetType().GetProperty("ColumnCount").GetValue(this.grdControl,null);
				this.txtColumnRange.GetType().GetProperty("MaxValue").SetValue(this.txtColumnRange,columncount,null);
				this.txtRowRange.Text = string.Empty;
				this.txtColumnRange.Text = string.Empty;
			}

		}

		/// <summary>
		/// Mirrors the row handler: ColumnHeader goes in and RowCount bounds the row range.
		/// </summary>
		private void nupdnColumnHeader_ValueChanged(object sender, System.EventArgs e)
		{
			if(hasPreview)
			{
				this.grdControl.GetType().GetProperty("ColumnHeader").SetValue(this.grdControl,(int)nupdnColumnHeader.Value,null);
				int rowcount =(int)this.grdControl.GetType().GetProperty("RowCount").GetValue(this.grdControl,null);
				this.txtRowRange.GetType().GetProperty("MaxValue").SetValue(this.txtRowRange,rowcount,null);
				this.txtRowRange.Text = string.Empty;
				this.txtColumnRange.Text = string.Empty;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Raises OnSheetChange only when the index differs from the last one reported; sheetName
		/// is refreshed either way.
		/// </summary>
		private void CmbSheets_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (this.sheetChanged != null && oldSheetIndex!=CmbSheets.SelectedIndex)
			{
				this.sheetChanged(this,CmbSheets.SelectedIndex);
				oldSheetIndex  = CmbSheets.SelectedIndex;
			}
			sheetName = CmbSheets.SelectedItem.ToString();
		}

        private void ShowHelp()
        {

            app.ShowHelp("Import\\Excel","importdlg.htm");
        }

        /// <summary>
        /// KeyPreview is on, so F1 reaches here from any focused control.
        /// </summary>
        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==System.Windows.Forms.Keys.F1)
				ShowHelp();	
		}

		/// <summary>
		/// Messages handled in the branches below are not passed to base.WndProc. A help-button
		/// click shows help. A title-bar double-click switches between the primary screen's working
		/// area and the saved bounds, with a fixed border while expanded.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			#region Form Move
			if( m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
			{
				//user has clicked on help button,
				ShowHelp();
			}
			else if (m.Msg == WM_NCLBUTTONDBLCLK)
			{
				
				
				if(!isMaximized)
				{
					restoreRect = this.Bounds;
					this.Bounds = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
					this.FormBorderStyle = FormBorderStyle.FixedDialog;
					
					this.SizeGripStyle = SizeGripStyle.Hide;
				}
				else
				{
					this.Bounds = restoreRect;
					this.FormBorderStyle = FormBorderStyle.Sizable;
					this.SizeGripStyle = SizeGripStyle.Auto;
				}
				isMaximized = ! isMaximized;

			}
			else if (m.Msg == WM_INITMENUPOPUP)
			{	
				IntPtr LParam=m.LParam;

				int bindFlags;

				// A nonzero high word of lParam marks the window menu, whose Move item is then
				// set.
				if( LParam.ToInt32() >> 16 != 0 )
				{
					bindFlags = MF_ENABLED;
					if(isMaximized)
					{
						bindFlags = MF_GRAYED | MF_DISABLED;
					}
					EnableMenuItem( m.WParam, SC_MOVE, bindFlags); 

				}
			}
			else if( isMaximized && m.Msg == WM_SYSCOMMAND && (m.WParam.ToInt32() & 0xfff0) == SC_MOVE )
			{
				// While expanded, the move command is dropped; the low four bits of wParam are
				// masked off in the test because Windows uses them internally.
				return;
			}
			else
				base.WndProc(ref m);
			#endregion
		}

		/// <summary>
		/// Only a live preview is reloaded; without one, GetMatrix reads the checkbox directly.
		/// </summary>
		private void chkStringDatatype_CheckedChanged(object sender, System.EventArgs e)
		{
			if( hasPreview)
			{
				LoadMatrix(matrix);
			}
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExcelPreview));
			this.pnlControlHolder = new System.Windows.Forms.Panel();
			this.grpSelection = new System.Windows.Forms.GroupBox();
			this.pnlColumnRangeHolder = new System.Windows.Forms.Panel();
			this.pnlRowRangeHolder = new System.Windows.Forms.Panel();
			this.lblRows = new System.Windows.Forms.Label();
			this.lblColumns = new System.Windows.Forms.Label();
			this.grpHeader = new System.Windows.Forms.GroupBox();
			this.nupdnColumnHeader = new ELROTIA.Interfaces.NumericControl();
			this.nupdnRowHeader = new ELROTIA.Interfaces.NumericControl();
			this.lblRowHeader = new System.Windows.Forms.Label();
			this.lblColumnHeader = new System.Windows.Forms.Label();
			this.grpSheet = new System.Windows.Forms.GroupBox();
            this.chkStringDatatype = new System.Windows.Forms.CheckBox();
			this.CmbSheets = new System.Windows.Forms.ComboBox();
			this.lblSheets = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.pnlGrid = new System.Windows.Forms.Panel();
			this.xlsBook = new C1.C1Excel.C1XLBook();
			this.statExcelPreview = new System.Windows.Forms.StatusStrip();
			this.statusBarText = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnlControlHolder.SuspendLayout();
			this.grpSelection.SuspendLayout();
			this.grpHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnColumnHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRowHeader)).BeginInit();
			this.grpSheet.SuspendLayout();
			this.statExcelPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlControlHolder
			// 
			this.pnlControlHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlControlHolder.Controls.Add(this.grpSelection);
			this.pnlControlHolder.Controls.Add(this.grpHeader);
			this.pnlControlHolder.Controls.Add(this.grpSheet);
			this.pnlControlHolder.Location = new System.Drawing.Point(8, 6);
			this.pnlControlHolder.Name = "pnlControlHolder";
			this.pnlControlHolder.Size = new System.Drawing.Size(535, 138);
			this.pnlControlHolder.TabIndex = 0;
			// 
			// grpSelection
			// 
			this.grpSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpSelection.Controls.Add(this.pnlColumnRangeHolder);
			this.grpSelection.Controls.Add(this.pnlRowRangeHolder);
			this.grpSelection.Controls.Add(this.lblRows);
			this.grpSelection.Controls.Add(this.lblColumns);
			this.grpSelection.Location = new System.Drawing.Point(346, 3);
			this.grpSelection.Name = "grpSelection";
			this.grpSelection.Size = new System.Drawing.Size(176, 128);
			this.grpSelection.TabIndex = 2;
			this.grpSelection.TabStop = false;
			this.grpSelection.Text = "Selection";
			// 
			// pnlColumnRangeHolder
			// 
			this.pnlColumnRangeHolder.Location = new System.Drawing.Point(19, 81);
			this.pnlColumnRangeHolder.Name = "pnlColumnRangeHolder";
			this.pnlColumnRangeHolder.Size = new System.Drawing.Size(139, 21);
			this.pnlColumnRangeHolder.TabIndex = 3;
			// 
			// pnlRowRangeHolder
			// 
			this.pnlRowRangeHolder.Location = new System.Drawing.Point(19, 38);
			this.pnlRowRangeHolder.Name = "pnlRowRangeHolder";
			this.pnlRowRangeHolder.Size = new System.Drawing.Size(139, 21);
			this.pnlRowRangeHolder.TabIndex = 1;
			// 
			// lblRows
			// 
			this.lblRows.AutoSize = true;
			this.lblRows.Location = new System.Drawing.Point(6, 22);
			this.lblRows.Name = "lblRows";
			this.lblRows.Size = new System.Drawing.Size(34, 13);
			this.lblRows.TabIndex = 0;
			this.lblRows.Text = "Rows";
			// 
			// lblColumns
			// 
			this.lblColumns.AutoSize = true;
			this.lblColumns.Location = new System.Drawing.Point(6, 65);
			this.lblColumns.Name = "lblColumns";
			this.lblColumns.Size = new System.Drawing.Size(47, 13);
			this.lblColumns.TabIndex = 2;
			this.lblColumns.Text = "Columns";
			// 
			// grpHeader
			// 
			this.grpHeader.Controls.Add(this.nupdnColumnHeader);
			this.grpHeader.Controls.Add(this.nupdnRowHeader);
			this.grpHeader.Controls.Add(this.lblRowHeader);
			this.grpHeader.Controls.Add(this.lblColumnHeader);
			this.grpHeader.Location = new System.Drawing.Point(220, 3);
			this.grpHeader.Name = "grpHeader";
			this.grpHeader.Size = new System.Drawing.Size(120, 128);
			this.grpHeader.TabIndex = 1;
			this.grpHeader.TabStop = false;
			this.grpHeader.Text = "Header";
			// 
			// nupdnColumnHeader
			// 
			this.nupdnColumnHeader.Location = new System.Drawing.Point(58, 67);
			nupdnColumnHeader.Maximum = new decimal(5);
			this.nupdnColumnHeader.Name = "nupdnColumnHeader";
			this.nupdnColumnHeader.Size = new System.Drawing.Size(45, 20);
			this.nupdnColumnHeader.TabIndex = 5;
			this.nupdnColumnHeader.ValueChanged +=new EventHandler(nupdnColumnHeader_ValueChanged);
			// 
			// nupdnRowHeader
			// 
			this.nupdnRowHeader.Location = new System.Drawing.Point(58, 38);
			nupdnRowHeader.Maximum = new decimal(5);
			this.nupdnRowHeader.Name = "nupdnRowHeader";
			this.nupdnRowHeader.Size = new System.Drawing.Size(45, 20);
			this.nupdnRowHeader.TabIndex = 4;
			this.nupdnRowHeader.ValueChanged +=new EventHandler(nupdnRowHeader_ValueChanged);
			// 
			// lblRowHeader
			// 
			this.lblRowHeader.AutoSize = true;
			this.lblRowHeader.Location = new System.Drawing.Point(9, 40);
			this.lblRowHeader.Name = "lblRowHeader";
			this.lblRowHeader.Size = new System.Drawing.Size(37, 13);
			this.lblRowHeader.TabIndex = 0;
			this.lblRowHeader.Text = " Rows";
			// 
			// lblColumnHeader
			// 
			this.lblColumnHeader.AutoSize = true;
			this.lblColumnHeader.Location = new System.Drawing.Point(9, 73);
			this.lblColumnHeader.Name = "lblColumnHeader";
			this.lblColumnHeader.Size = new System.Drawing.Size(47, 13);
			this.lblColumnHeader.TabIndex = 2;
			this.lblColumnHeader.Text = "Columns";
			// 
			// grpSheet
			// 
			this.grpSheet.Controls.Add(this.chkStringDatatype);
			this.grpSheet.Controls.Add(this.CmbSheets);
			this.grpSheet.Controls.Add(this.lblSheets);
			this.grpSheet.Location = new System.Drawing.Point(0, 3);
			this.grpSheet.Name = "grpSheet";
			this.grpSheet.Size = new System.Drawing.Size(214, 128);
			this.grpSheet.TabIndex = 0;
			this.grpSheet.TabStop = false;
			this.grpSheet.Text = "Sheet";
			// 
            // chkStringDatatype
            // 
            this.chkStringDatatype.AutoSize = true;
            this.chkStringDatatype.Location = new System.Drawing.Point(15, 85);
            this.chkStringDatatype.Name = "chkStringDatatype";
            this.chkStringDatatype.Size = new System.Drawing.Size(89, 17);
            this.chkStringDatatype.TabIndex = 2;
            this.chkStringDatatype.Text = "Import as text";
            this.chkStringDatatype.UseVisualStyleBackColor = true;
            this.chkStringDatatype.CheckedChanged += new System.EventHandler(this.chkStringDatatype_CheckedChanged);
            //
			// CmbSheets
			// 
			this.CmbSheets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CmbSheets.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CmbSheets.FormattingEnabled = true;
			this.CmbSheets.Location = new System.Drawing.Point(15, 56);
			this.CmbSheets.Name = "CmbSheets";
			this.CmbSheets.Size = new System.Drawing.Size(181, 21);
			this.CmbSheets.TabIndex = 1;
			this.CmbSheets.SelectedIndexChanged += new System.EventHandler(this.CmbSheets_SelectedIndexChanged);
			// 
			// lblSheets
			// 
			this.lblSheets.AutoSize = true;
			this.lblSheets.Location = new System.Drawing.Point(12, 31);
			this.lblSheets.Name = "lblSheets";
			this.lblSheets.Size = new System.Drawing.Size(143, 13);
			this.lblSheets.TabIndex = 0;
			this.lblSheets.Text = "Select sheet or named range";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(606, 43);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(68, 25);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(606, 12);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(68, 25);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// pnlGrid
			// 
			this.pnlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlGrid.Location = new System.Drawing.Point(8, 144);
			this.pnlGrid.Name = "pnlGrid";
			this.pnlGrid.Size = new System.Drawing.Size(662, 239);
			this.pnlGrid.TabIndex = 0;
			// 
			// statExcelPreview
			// 
			this.statExcelPreview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.statusBarText});      
			this.statExcelPreview.Location = new System.Drawing.Point(0, 398);
			this.statExcelPreview.Name = "statExcelPreview";
			this.statExcelPreview.Size = new System.Drawing.Size(678, 22);
			this.statExcelPreview.TabIndex = 3;
			this.statExcelPreview.Text = "statusStrip1";
			// 
            // statusBarText
            // 
            this.statusBarText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.statusBarText.Name = "statusBarText";
			this.statusBarText.Size = new System.Drawing.Size(0, 17);
			// 
			// frmExcelPreview
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(678, 420);
			this.Controls.Add(this.pnlGrid);
			this.Controls.Add(this.pnlControlHolder);
			this.Controls.Add(this.statExcelPreview);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnOK);
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(686, 447);
			this.Name = "frmExcelPreview";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Excel Preview";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.Load += new System.EventHandler(this.frmExcelPreview_Load);
			this.pnlControlHolder.ResumeLayout(false);
			this.grpSelection.ResumeLayout(false);
			this.grpSelection.PerformLayout();
			this.grpHeader.ResumeLayout(false);
			this.grpHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnColumnHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRowHeader)).EndInit();
			this.grpSheet.ResumeLayout(false);
			this.grpSheet.PerformLayout();
			this.statExcelPreview.ResumeLayout(false);
			this.statExcelPreview.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
