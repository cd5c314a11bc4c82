/*
 * Reads one sheet of an Excel workbook through the C1Excel library and turns a selection of its
 * cells into a matrix wrapped in a result tree. Each constructor does the whole job and stores the
 * result, which GetResult returns afterwards. The preview constructor shows frmExcelPreview and
 * rebuilds the matrix whenever the user switches sheet. The parameter constructor validates range
 * strings, picks a sheet by name or number, and reads it directly. Both feed the same chain:
 * ParseSelection or a direct loop fills rowlist and collist, the three get methods copy headers
 * and data for those indices, and CreateMatrix assembles them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;
using C1.C1Excel;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
	internal class ExcelReader
	{
		private string fileName = string.Empty;
		private IResult result;
		/// <summary>
		/// These hold 1-based indices of the selected columns and rows, counted after the header
		/// columns and rows; the get methods sort them in place.
		/// </summary>
		private List<int> collist = new List<int>();
		private List<int> rowlist = new List<int>();
		/// <summary>
		/// Number of leading header columns on the left; each supplies one row-header line per
		/// selected row and shifts data column indices right.
		/// </summary>
		private int rowHeader;
		/// <summary>
		/// Number of leading header rows at the top; each supplies one column-header line per
		/// selected column and shifts data row indices down.
		/// </summary>
		private int colHeader;
		C1XLBook book;
		int sheetCount;
		int rowCount;
		int colCount;
		string[] sheets;
		IApplication app;
		private frmExcelPreview preview;
		/// <summary>
		/// Element type of every matrix built by CreateMatrix; it stays Single unless the preview
		/// constructor switches it to Mixed.
		/// </summary>
		private DataType dataType = DataType.Single;

		/// <summary>
		/// rowHeader and colHeader are never set here, so they stay 0 and the preview matrix covers
		/// the sheet from cell [0,0] with no headers.
		/// </summary>
		public ExcelReader(IApplication app, IMatrixViewer grd, string filePath)
		{
			this.app = app;
			fileName = Path.GetFileNameWithoutExtension(filePath);
			// The preview's matrix keeps every cell as read (names as text), for the preview grid to take as headers.
			dataType = DataType.Mixed;
			LoadFile(filePath);
            string strlog = string.Empty;
			// A failed load leaves sheetCount at 0, so no dialog is shown and GetResult returns
			// null.
			if (sheetCount <= 0)
				return;

			IMatrix matrix = UpdateMatrix(0);

			this.preview = new frmExcelPreview(grd, matrix, sheets, rowHeader, colHeader, app);

			// Subscribing before ShowDialog lets every sheet switch inside the modal dialog
			// rebuild the matrix for that sheet.
			this.preview.OnSheetChange += new SheetChangedHandler(this.preview_OnSheetChange);
            preview.Owner = app.GetMainWindow();
			if (preview.ShowDialog() == DialogResult.OK)
			{
                matrix = preview.GetMatrix();

                matrix.SetMetadata("filename", filePath);
                matrix.SetMetadata("plugin", this.GetType().FullName);
                matrix.SetMetadata("version", Assembly.GetAssembly(this.GetType()).GetName().Version.ToString());
                matrix.SetMetadata("time", DateTime.Now.ToLongTimeString());

                result = CreateResult(matrix);

                strlog = strlog + "Data imported from Excel file " + filePath + " " + preview.sheetName + " of size " + matrix.GetSize(0).ToString() + "x" + matrix.GetSize(1).ToString();
			}

			// The audit call also runs when the dialog is cancelled, and then it logs an empty
			// message.
			this.app.Audit(strlog);
			this.preview.Dispose();
		}

		/// <summary>
		/// Rebuilds the matrix from the chosen sheet with the same zero header counts and loads it
		/// into the form that raised the event.
		/// </summary>
		private void preview_OnSheetChange(object sender, int sheetNumber)
		{
			IMatrix matrix = UpdateMatrix(sheetNumber);
			(sender as frmExcelPreview).LoadMatrix(matrix);
		}


		/// <summary>
		/// On any load failure, book is set to null instead of an exception propagating, and
		/// callers check book or sheetCount. DoEvents lets the status text paint before the
		/// blocking load.
		/// </summary>
		public void LoadFile(string fileName)
		{
			book = new C1XLBook();
			
				try
				{
					app.SetStatusBarText("Please wait", 0);
					Application.DoEvents();
					book.Load(fileName);
					sheetCount = book.Sheets.Count;

					sheets = new string[sheetCount];
					for (int i = 0; i < sheetCount;i++ )
						sheets[i] = book.Sheets[i].Name;
					this.app.SetStatusBarText("Ready", 0);
				}
				catch
				{
					book = null;
					this.app.SetStatusBarText("Invalid file",0);
				}

		}

		public IMatrix UpdateMatrix(string sheetName)
		{
			XLSheet xlSheet = book.Sheets[sheetName];

			CreateMatrix(xlSheet);

			return null;
		}

		private IMatrix UpdateMatrix(int sheetNumber)
		{
			XLSheet xlSheet = book.Sheets[sheetNumber];

			return CreateMatrix(xlSheet);
		}

		private IMatrix CreateMatrix(XLSheet sheet)
		{
			// The counts exclude header rows and columns. A sheet that is empty or holds only
			// headers yields a 1x1 placeholder marked hasdata=false.
			rowCount = sheet.Rows.Count - colHeader;
			colCount = sheet.Columns.Count - rowHeader;
			if ((colCount <= 0) || (rowCount <= 0))
			{
				IMatrix noData = new Matrix("nodata", DataType.Single, new long[] { 1, 1 });
				noData.SetMetadata("hasdata", "false");
				noData.SetElement("No data", new long[] { 0,0 });
				return noData;
			}

			// Empty ranges select every data row and column; for example, with no headers a
			// 10-row, 4-column sheet gives rowlist 1..10 and collist 1..4.
			ParseSelection(sheet, string.Empty, string.Empty);
			object[,] columnHeaders = this.getColumnHeader(sheet, collist);
			object[,] rowHeaders = this.getRowHeader(sheet, rowlist);
			object[,] datas = this.getSelectedData(sheet, collist, rowlist);

			IMatrix matrix = CreateMatrix(columnHeaders, rowHeaders, datas);
			return matrix;
		}

		/// <summary>
		/// Ranges are validated before the file is loaded, so a bad range string throws without the
		/// workbook being opened.
		/// </summary>
		public ExcelReader(IApplication app, string filePath, string sheetName, int sheetNumber, int rowHeader, int colHeader, string rowSelecionRange, string colSelectionRange, Dictionary<string, string> parameters)
		{
			this.app = app;
			fileName = Path.GetFileNameWithoutExtension(filePath);
			this.rowHeader = rowHeader;
			this.colHeader = colHeader;

			if (!IsValidRange(rowSelecionRange))
			{
				throw new ArgumentException("Row range is not correct.");
			}
			if (!IsValidRange(colSelectionRange))
			{
				throw new ArgumentException("Column range is not correct.");
			}

			LoadFile(filePath);
			XLSheet xlSheet = null;
			// If the load failed, book is null and the result stays null without an exception.
			if (book != null)
			{
				if (book.Sheets.Contains(sheetName))
				{
					xlSheet = book.Sheets[sheetName];
				}
				else if (sheetNumber < book.Sheets.Count)
				{
					xlSheet = book.Sheets[sheetNumber];
				}
				else
				{
					throw new ArgumentException("Sheet does not contain.");
				}
				this.rowCount = xlSheet.Rows.Count - colHeader;
				this.colCount = xlSheet.Columns.Count - rowHeader;
				// This returns early only when there are neither data rows nor data columns; other
				// empty cases continue to the range handling.
				if (colCount == 0 && rowCount == 0)
					return;

				// With no ranges given, every data row and column is listed directly, bypassing
				// ParseSelection and its bound checks.
				if ((rowSelecionRange == null || rowSelecionRange == string.Empty) && (colSelectionRange == null || colSelectionRange == string.Empty))
				{
					this.collist.Clear();
					this.rowlist.Clear();
					int rindex;
					int cindex;
					for (rindex = 1; rindex <= rowCount; rindex++)
						this.rowlist.Add(rindex);
					for (cindex = 1; cindex <= colCount; cindex++)
						this.collist.Add(cindex);

					object[,] columnHeader = this.getColumnHeader(xlSheet, this.collist);
					object[,] rowHeaderCells = this.getRowHeader(xlSheet, this.rowlist);
					object[,] datas = this.getSelectedData(xlSheet, this.collist, this.rowlist);

					IMatrix matrix = CreateMatrix(columnHeader, rowHeaderCells, datas);
					// The rename must happen before CreateResult, because the result takes its
					// name from the matrix.
					if (parameters.ContainsKey("nameas"))
						matrix.SetName(parameters["nameas"]);
					this.result = CreateResult(matrix);
					return;
				}
				this.ParseSelection(xlSheet, rowSelecionRange, colSelectionRange);

				object[,] columnHeaders = this.getColumnHeader(xlSheet, this.collist);
				object[,] rowHeaders = this.getRowHeader(xlSheet, this.rowlist);
				object[,] data = this.getSelectedData(xlSheet, this.collist, this.rowlist);

				IMatrix mat = CreateMatrix(columnHeaders, rowHeaders, data);

				if (parameters.ContainsKey("nameas"))
					mat.SetName(parameters["nameas"]);
				this.result = CreateResult(mat);
			}
		}

		/// <summary>
		/// Wraps the matrix in a result named after it, with a single root node, and stamps
		/// annotation metadata on the matrix.
		/// </summary>
		private IResult CreateResult(IMatrix matrix)
		{
			if (matrix == null)
				return null;
			IResult result = new Result(matrix.GetName());
			matrix.SetMetadata("annotation", "Data import by ExcelReader 1.0");
			Node node = new Node(matrix);
			result.AddRootNode(node);
			return result;
		}

		private IMatrix CreateMatrix(object[,] columnHeaders, object[,] rowHeaders, object[,] datas)
		{
			// Dimension 0 holds rows and dimension 1 holds columns; for example, rowHeader 2 gives
			// two row-header lines, each holding one value per selected row.
			Matrix outputmatrix = new Matrix(fileName, dataType, new long[] { rowlist.Count, (long)collist.Count });
			outputmatrix.SetHeaderCount(0, rowHeader);
			outputmatrix.SetHeaderCount(1, colHeader);
			int ccount;
			for (ccount = 0; ccount < columnHeaders.GetLength(0); ccount++)
			{
				outputmatrix.SetHeaderType(1, ccount, DataType.String);
				int rcount;
				for (rcount = 0; rcount < columnHeaders.GetLength(1); rcount++)
				{
					outputmatrix.SetHeader(1, ccount, rcount, columnHeaders[ccount, rcount]);
				}
			}
			int crcount;
			for (crcount = 0; crcount < rowHeaders.GetLength(0); crcount++)
			{
				outputmatrix.SetHeaderType(0, crcount, DataType.String);
				int c;
				for (c = 0; c < rowHeaders.GetLength(1); c++)
				{
					outputmatrix.SetHeader(0, crcount, c, rowHeaders[crcount, c]);
				}
			}
			int i;
			for (i = 0; i < datas.GetLength(0); i++)
			{
				int j;
				for (j = 0; j < datas.GetLength(1); j++)
				{
					outputmatrix.SetElement(datas[i, j], new long[] { i, j });
				}
			}
			return outputmatrix;
		}

		/// <summary>
		/// Maps a 1-based selected index to a zero-based sheet cell by adding the header count and
		/// subtracting one. For example, with colHeader 1 and rowHeader 2, selected row 1, column 1
		/// reads cell [1, 2], just past the header row and both header columns.
		/// </summary>
		private object[,] getSelectedData(XLSheet xlSheet, List<int> collist, List<int> rowlist)
		{
			// Sorting the shared field lists in place keeps data order identical to header order,
			// whatever order the selection was built in.
			rowlist.Sort();
			collist.Sort();
			object[,] datas = new object[rowlist.Count, collist.Count];
			int rcounter;
			for (rcounter = 0; rcounter < rowlist.Count; rcounter++)
			{
				int ccounter;
				for (ccounter = 0; ccounter < collist.Count; ccounter++)
					datas[rcounter, ccounter] = xlSheet[(rowlist[rcounter]) + colHeader - 1, (collist[ccounter] + rowHeader) - 1].Value;
			}
			return datas;
		}

		private object[,] getRowHeader(XLSheet xlSheet, List<int> rowlist)
		{
			rowlist.Sort();
			// There is one header line for each leading header column (rowHeader), filled with
			// those columns' values for each selected row.
			object[,] rowHeader = new object[this.rowHeader, rowlist.Count];
			int counter;
			for (counter = 0; counter < this.rowHeader; counter++)
			{
				int rcounter;
				for (rcounter = 0; rcounter < rowlist.Count; rcounter++)
					rowHeader[counter, rcounter] = xlSheet[(rowlist[rcounter] + colHeader) - 1, counter].Value;
			}
			return rowHeader;
		}

		private object[,] getColumnHeader(XLSheet xlSheet, List<int> collist)
		{
			collist.Sort();
			// There is one header line for each leading header row (colHeader), filled with those
			// rows' values for each selected column.
			object[,] colHeader = new object[this.colHeader, collist.Count];
			int counter;
			for (counter = 0; counter < this.colHeader; counter++)
			{
				int ccounter;
				for (ccounter = 0; ccounter < collist.Count; ccounter++)
					colHeader[counter, ccounter] = xlSheet[counter, (collist[ccounter] + rowHeader) - 1].Value;
			}
			return colHeader;
		}

		/// <summary>
		/// Turns comma-separated entries such as "5,2-3" into index lists, here 5, 2, 3, which the
		/// get methods later sort to 2, 3, 5. Reversed spans such as "3-1" are swapped and repeated
		/// indices are added once. A span beyond rowCount or colCount throws ArgumentException,
		/// while single numbers are added as given.
		/// </summary>
		private void ParseSelection(XLSheet xlSheet, string rowRange, string colRange)
		{
			// An empty range means all data rows or columns, counted without the headers.
			if (rowRange == string.Empty)
				rowRange = string.Format("{0}-{1}", 1, xlSheet.Rows.Count - colHeader);
			if (colRange == string.Empty)
				colRange = string.Format("{0}-{1}", 1, xlSheet.Columns.Count - rowHeader);
			rowlist.Clear();
			string[] ranges = rowRange.Split(new char[] { ',' });
			int counter;
			for (counter = 0; counter < ranges.Length; ++counter)
			{
				if (ranges[counter].Contains("-"))
				{
					string[] values = ranges[counter].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
					int start = int.Parse(values[0]);
					int end = int.Parse(values[1]);
					if ((start > rowCount) || (end > rowCount))
					{
						throw new ArgumentException("row range enter is more then row exist.");
					}
					if (start > end)
					{
						int temp = start;
						start = end;
						end = temp;
					}
					int val;
					for (val = start; val <= end; val++)
						if (!rowlist.Contains(val))
							rowlist.Add(val);
				}
				else
				{
					if (!rowlist.Contains(Convert.ToInt32(ranges[counter])))
						rowlist.Add(Convert.ToInt32(ranges[counter]));
				}

			}
			collist.Clear();
			ranges = colRange.Split(new char[] { ',' });
			for (counter = 0; counter < ranges.Length; ++counter)
			{
				if (ranges[counter].Contains("-"))
				{
					string[] values = ranges[counter].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
					int start = int.Parse(values[0]);
					int end = int.Parse(values[1]);
					if (start > colCount || end > colCount)
					{
						throw new ArgumentException("column range enter is more then column exist.");
					}
					if (start > end)
					{
						int temp = start;
						start = end;
						end = temp;
					}
					int val;
					for (val = start; val <= end; val++)
						if (!collist.Contains(val))
							collist.Add(val);
				}
				else if (!collist.Contains(Convert.ToInt32(ranges[counter])))
					collist.Add(Convert.ToInt32(ranges[counter]));
			}
		}

		/// <summary>
		/// Returns null when nothing was imported: a failed load, a cancelled preview, or a sheet
		/// with no data rows and no data columns in the parameter path.
		/// </summary>
		public IResult GetResult()
		{
			return result;
		}

		/// <summary>
		/// Returns true if any character is not numeric, a hyphen or a comma, so a space anywhere
		/// makes the range invalid.
		/// </summary>
		private bool HasSpecialCharacter(string rangeValue)
		{
			CharEnumerator enumerator = rangeValue.GetEnumerator();
			while (enumerator.MoveNext())
			{
				char c = enumerator.Current;
				if (!(char.IsNumber(c) || (c == '-') || (c == ',')))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An empty string counts as valid, since there are no characters to reject and no entries
		/// to match; the constructor then reads it as the whole sheet.
		/// </summary>
		private bool IsValidRange(string rangeValue)
		{
			if (HasSpecialCharacter(rangeValue))
			{
				return false;
			}
			string[] array = rangeValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (!IsValidPattern(array))
			{
				return false;
			}
			return true;
		}

		private bool IsValidPattern(string[] val)
		{
			// The pattern is unanchored, so an entry passes if it contains a digit anywhere;
			// HasSpecialCharacter has already limited it to digits and hyphens.
			Regex regex = new Regex("([0-9]+-[0-9]+)|([0-9]+)");
			for (int i = 0; i < val.Length; i++)
			{
				if (!regex.IsMatch(val[i]))
				{
					return false;
				}
			}
			return true;
		}

	}
}
