/*
 * Imports an Excel workbook as a matrix result for the host application. ReadData takes the file
 * from an open-file dialog or from a "filename" parameter with an .xls or .xlsx extension. It then
 * hands the file to ExcelReader, which does all loading and conversion in its constructor and
 * returns the outcome through GetResult. When "preview" is "true", the reader shows an interactive
 * sheet preview through the host's "grideditor" plugin. Otherwise the sheet, header counts and row
 * and column ranges come from the parameters. Initialize must run first, because both paths pass
 * the stored application object on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
	public class ExcelPlugin : IPlugin, IInput
	{
		private IApplication app;
		private IMatrixViewer grd;

		#region IInput Members

		/// <summary>
		/// Returns null when no file can be chosen: the dialog is cancelled, the filename has no
		/// Excel extension, or neither "showdialog" nor "filename" is present.
		/// </summary>
		public IResult ReadData(Dictionary<string, string> parameter)
		{

			string filename = string.Empty;

			if (parameter.ContainsKey("showdialog") && parameter["showdialog"] != null)
			{
				if (parameter["showdialog"] == "true")
				{
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.Filter = "Microsoft Excel Files (*.xls, *.xlsx)|*.xls;*.xlsx";
					if (openFileDialog.ShowDialog() != DialogResult.OK)
					{
						return null;
					}
					filename = openFileDialog.FileName;
				}
				else if (parameter.ContainsKey("filename") && parameter["filename"] != null)
				{
					if (IsValid(parameter["filename"].ToLower()))
					{
						filename = parameter["filename"];
					}
					else
					{
						return null;
					}
				}
				else
					return null;
			}
			else if (parameter.ContainsKey("filename") && parameter["filename"] != null)
			{
				if (IsValid(parameter["filename"].ToLower()))
				{
					filename = parameter["filename"];
				}
				else
				{
					return null;
				}
			}
			else
				return null;

			// Preview mode ignores the sheet, header and range parameters read below.
			if (parameter.ContainsKey("preview") && parameter["preview"] != null && parameter["preview"] == "true")
			{
				// app is set only by Initialize, and the grid editor must be registered under the
				// nickname "grideditor"; if either is missing, there is no result.
				if (app == null)
					return null;
				IPlugin gip = app.GetPluginManager().GetPluginByNickName("grideditor");
				if (gip == null)
					return null;
				grd = (IMatrixViewer)gip;
				if (grd == null)
					return null;
				ExcelReader excelReader = new ExcelReader(app, grd, filename);

				return excelReader.GetResult();
			}
			// Defaults are the first sheet, one header row, one header column and empty ranges,
			// which ExcelReader treats as the whole sheet. A sheet name takes precedence over the
			// number when the workbook contains that name.
			int sheetnumber = 0;
			string sheetname = string.Empty;
			int rowheader = 1;
			int columnheader = 1;
			string rowselecionrange = string.Empty;
			string columnselectionrange = string.Empty;

			// Convert.ToInt32 throws FormatException for non-numeric text, so a bad number
			// surfaces as an exception rather than as null.
			if (parameter.ContainsKey("sheetnumber") && parameter["sheetnumber"] != null)
			{
				sheetnumber = Convert.ToInt32(parameter["sheetnumber"]);
			}
			if (parameter.ContainsKey("sheetname") && parameter["sheetname"] != null)
			{
				sheetname = Convert.ToString(parameter["sheetname"]);
			}
			if (parameter.ContainsKey("rowheader") && parameter["rowheader"] != null)
			{
				rowheader = Convert.ToInt32(parameter["rowheader"]);
			}
			if (parameter.ContainsKey("columnheader") && parameter["columnheader"] != null)
			{
				columnheader = Convert.ToInt32(parameter["columnheader"]);
			}
			if (parameter.ContainsKey("rowselectionrange") && parameter["rowselectionrange"] != null)
			{
				rowselecionrange = Convert.ToString(parameter["rowselectionrange"]);
			}
			if (parameter.ContainsKey("columnselectionrange") && parameter["columnselectionrange"] != null)
			{
				columnselectionrange = Convert.ToString(parameter["columnselectionrange"]);
			}

			ExcelReader reader = new ExcelReader(app, filename, sheetname, sheetnumber, rowheader, columnheader, rowselecionrange, columnselectionrange, parameter);

			return reader.GetResult();
			
		}

		/// <summary>
		/// Only the extension is compared, ignoring case, so "DATA.XLSX" passes; the file itself is
		/// not opened here.
		/// </summary>
		public bool IsValid(string filename)
		{
			if (string.Equals(Path.GetExtension(filename), ".xls", StringComparison.CurrentCultureIgnoreCase)||string.Equals(Path.GetExtension(filename), ".xlsx", StringComparison.CurrentCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		#endregion

		#region IPlugin Members

		public string GetDescription()
		{
			return "Imports data from Excel";
		}

		public string GetMenuText()
		{
			return "&Excel...";
		}

		public string GetShortName()
		{
			return "Excel import";
		}

		public string GetHintText()
		{
			return "Imports Excel files";
		}

		public bool Initialize(IApplication app)
		{
			this.app=app;
			return true;
		}

		public void Refresh(Dictionary<string, string> type)
		{
		}

		/// <summary>
		/// Drops the grid viewer cached by the last preview; the application reference is kept.
		/// </summary>
		public void Terminate()
		{
			grd = null;
		}
        public string GetVersion()
        {
            return "1.0.0.0";
        }

		public Image GetIcon()
		{
			return ExcelResource.excel_logo;
		}

		public bool Activate(Dictionary<string, string> parameter)
		{
			return true;
		}
		#endregion
	}
}
