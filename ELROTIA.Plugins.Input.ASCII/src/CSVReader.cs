/*
 * Parses a delimited text file into a matrix wrapped in a result tree. One constructor shows a
 * preview form, wires its LoadGrid event to LoadMatrix, and keeps whatever matrix the form holds
 * after OK. The other constructor validates the range strings, fills empty ranges with full spans,
 * and calls LoadMatrix directly. LoadMatrix splits each line with String.Split or the quote-aware
 * SplitLine, turns range text into sorted index lists through the UpdateSelected methods, and
 * copies the selected fields and headers into csvMatrix. CreateResult stamps metadata and wraps
 * the matrix, and GetResult returns that result, which is null when nothing was loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
    internal class CSVReader
    {
        /// <summary>
        /// Set only by a constructor through CreateResult. It stays null on cancel or load failure.
        /// </summary>
        private IResult result;
        /// <summary>
        /// Written by LoadMatrix as the number of lines in the file, and used for its bounds
        /// checks.
        /// </summary>
        private int rowCount;
        /// <summary>
        /// Field count of the widest line, computed by the selection branch of LoadMatrix.
        /// </summary>
        private int columnCount;
        private int rowHeader;
        private int colHeader;
        /// <summary>
        /// Sorted, duplicate-free, 1-based indexes of data columns parsed from range text. The
        /// row-header count is added to them when a field is picked from a line.
        /// </summary>
        private List<int> selectedColumnList = new List<int>();
        private List<int> selectedRowList = new List<int>();
        /// <summary>
        /// Matrix built by the selection branch of LoadMatrix. When the file or the matrix cannot
        /// be created, it is a one-cell text placeholder instead.
        /// </summary>
        private IMatrix csvMatrix = null;
        /// <summary>
        /// Only the preview constructor sets this. SplitLine logs through it.
        /// </summary>
        private IApplication app = null;

        /// <summary>
        /// Blocks until the modal preview form closes. The result is built only on OK with a
        /// non-null matrix on the form; otherwise it stays null. The application handle must be
        /// non-null because the owner window comes from it.
        /// </summary>
        public CSVReader(IMatrixViewer previewGridControl, string filename, IApplication pApp)
        {
            this.app = pApp;
            frmCSVPreview frmPreview = new frmCSVPreview(filename, previewGridControl, app);
            //show input dialog
            frmCSVPreview.LoadGridHandler frmLoadGrid = new frmCSVPreview.LoadGridHandler(LoadMatrix);
            // Subscribing LoadMatrix lets the form run this class's parser through its LoadGrid
            // event, which writes into this instance's fields.
            frmPreview.LoadGrid += frmLoadGrid;
            frmPreview.Owner = app.GetMainWindow();
            if (frmPreview.ShowDialog() == DialogResult.OK)
                if (frmPreview.csvMatrix != null)
                {
                    IMatrix matrix = frmPreview.csvMatrix;
                    // The file name is stamped before CreateResult runs, because CreateResult
                    // reads it back.
                    matrix.SetMetadata("filename", filename);
                    result = CreateResult(matrix);
                }
        }

        /// <summary>
        /// Range text is 1-based over data rows and columns, counted after the header lines and
        /// header fields are skipped. Either range throws ArgumentException if it contains
        /// characters other than digits, '-' and ',', or a comma-separated piece with no digit.
        /// </summary>
        public CSVReader(string filename, int rowHeader, int colHeader, string rowSelectionRange, string colSelectionRange, string delimiters, bool treatConsecutiveSeparatorsAsOne, bool processDoubleQuotes, Dictionary<string, string> parameters)
        {
            this.rowHeader = rowHeader;
            this.colHeader = colHeader;
            
            if (!this.IsValidRange(rowSelectionRange))
            {
                throw new ArgumentException("Row range is not correct.");
            }
            if (!this.IsValidRange(colSelectionRange))
            {
                throw new ArgumentException("Column range is not correct.");
            }
            object[][] resultLines;   
            // an empty range means every data row or column, as in the preview
            if (rowSelectionRange == string.Empty) rowSelectionRange = string.Format("1-{0}", GetRowCount(filename) - colHeader);
            // Both spans are measured from the file. Rows: 11 lines with one column-header line
            // give "1-10". Columns use only the first line: 5 fields with one row-header column
            // give "1-4".
            if (colSelectionRange == string.Empty) colSelectionRange = string.Format("1-{0}", GetColumnCount(filename, new string[] { delimiters }, treatConsecutiveSeparatorsAsOne, processDoubleQuotes) - rowHeader);
         
            // Non-empty ranges send LoadMatrix down its selection branch, which builds csvMatrix,
            // so the out array is not used here. A non-zero return leaves the result null. The
            // bounds exceptions LoadMatrix throws are not caught and escape this constructor.
            int returnVal = LoadMatrix(filename, new string[] { delimiters }, treatConsecutiveSeparatorsAsOne, processDoubleQuotes, rowHeader, colHeader, rowSelectionRange, colSelectionRange, false, out resultLines);
            if (returnVal != 0)
                return;

            // These repeat the values LoadMatrix already stored, with the ranges holding the
            // filled-in spans.
            csvMatrix.SetMetadata("filename", filename);
            csvMatrix.SetMetadata("rowheaders", Convert.ToString(rowHeader));
            csvMatrix.SetMetadata("columnheaders", Convert.ToString(colHeader));
            csvMatrix.SetMetadata("rowsel", rowSelectionRange);
            csvMatrix.SetMetadata("colsel", colSelectionRange); 

            // The optional nameas parameter replaces the default name, which is the file name
            // without its extension.
            if (parameters.ContainsKey("nameas"))
                csvMatrix.SetName(parameters["nameas"]);

            result = CreateResult(csvMatrix);
        }

        /// <summary>
        /// Returns null for a null matrix. Otherwise it adds the plugin type, assembly version and
        /// local time of day to the matrix metadata, and returns a result named after the matrix
        /// with the matrix as its single root node.
        /// </summary>
        private IResult CreateResult(IMatrix matrix)
        {
            if (matrix == null)
                return null;
            
            IResult pluginResult = new Result(matrix.GetName());
      
            matrix.SetMetadata("plugin", this.GetType().FullName);
            matrix.SetMetadata("version", System.Reflection.Assembly.GetAssembly(this.GetType()).GetName().Version.ToString());
            matrix.SetMetadata("time", DateTime.Now.ToLongTimeString());
            matrix.SetMetadata("filename", matrix.GetMetadata("filename"));
            
            Node node = new Node(matrix);
            pluginResult.AddRootNode(node);

            return pluginResult;            
        }

        public IResult GetResult()
        {
            return result;
        }

        /// <summary>
        /// Counts the fields on the first line only, using the same splitting rules as LoadMatrix.
        /// Any failure gives 0, including an unreadable file or an empty one, where ReadLine
        /// returns null.
        /// </summary>
        private int GetColumnCount(string fileName, string[] delimeters, bool treatConsecutiveSeparatorsAsOne, bool processDoubleQuotes)
        {
            int result;
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(fileName);
                //read first line
                string str = sr.ReadLine();
                string[] lines = null;

                try
                {
                    // Without quotes, collapsing separators drops empty fields: "a,,b" gives 2
                    // fields when collapsed and 3 otherwise. A line containing a quote, with quote
                    // processing on, always goes to SplitLine, which keeps empty fields whichever
                    // way this flag is set.
                    if (treatConsecutiveSeparatorsAsOne)
                    {                       
                        if (str.Contains('\"'.ToString()))
                        {
                            if (processDoubleQuotes)
                            {
                                List<string> splitResult = SplitLine(str, delimeters[0]);
                                lines = new string[splitResult.Count];
                                splitResult.CopyTo(lines);
                            }
                            else
                            {
                                // Without quote processing, quote characters stay inside the
                                // fields, and a delimiter between quotes still splits.
                                lines = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
                            }
                        }
                        else
                        {
                            lines = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                    else
                    {                        
                        if (str.Contains('\"'.ToString()))
                        {
                            if (processDoubleQuotes)
                            {
                                List<string> splitResult = SplitLine(str, delimeters[0]);
                                lines = new string[splitResult.Count];
                                splitResult.CopyTo(lines);
                            }
                            else
                            {
                                lines = str.Split(delimeters, StringSplitOptions.None);
                            }
                        }
                        else
                        {
                            lines = str.Split(delimeters, StringSplitOptions.None);
                        }                        
                    }
                }
                catch { return 0; }

                sr.Close();

                result = lines.Length;
            }
            catch 
            {
                return 0;
            }

            return result;
        }

        //reads rows in the csv file and returns row count
        private int GetRowCount(string fileName)
        {
            // Counts lines as ReadLine sees them, so a final line break adds no empty row:
            // "a\nb\n" gives 2. An empty file gives 0, and any read failure gives -1, which
            // LoadMatrix reports as access denied.
            int rowCount = 0;

            try
            {
                //read csv file            
                StreamReader sr = new StreamReader(fileName);

                while (!sr.EndOfStream)
                {
                    sr.ReadLine();
                    rowCount++;
                }
                sr.Close();
            }
            catch 
            {
                rowCount = -1;
            }

            return rowCount;
        }

        /// <summary>
        /// Returns 0 on success and 1 on failure. With both ranges empty it reads every line into
        /// the jagged data array and leaves csvMatrix alone. With any range given it builds
        /// csvMatrix instead, and data carries nothing. On failure, the first branch puts a single
        /// message cell in data, and the second puts it in a one-cell text matrix.
        /// </summary>
        private int LoadMatrix(string fileName, string[] delimeters, bool treatConsecutiveSeparatorsAsOne, bool processDoubleQuotes, int rowHeaderCount, int columnHeaderCount, string rowSelecionRange, string colSelectionRange, bool isStringtype, out object[][] data)
        {
            //load whole matrix without any selection range
            if (rowSelecionRange == string.Empty &&  colSelectionRange == string.Empty)
            {
                // The lines are counted first so data can be sized, and then the file is opened
                // again to read them.
                rowCount = GetRowCount(fileName);
                if (rowCount == -1)
                {
                    data = new object[1][];
                    data[0] = new object[1];
                    data[0][0] = "Access denied";
                    return 1;
                }
                else if (rowCount == 0)
                {
                    data = new object[1][];
                    data[0] = new object[1];
                    data[0][0] = "No data";
                    return 1;
                }

                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(fileName);                    
                }
                catch { 
                    data = new object[1][];
                    data[0] = new object[1];
                    data[0][0] = "Access denied";
                    return 1;
                }

                // Each row gets its own length, so lines with different field counts give rows of
                // different widths.
                data = new object[rowCount][];

                //read data from csv file
                try
                {
                    for (int i = 0; i < rowCount; i++)
                    {
                        string str = sr.ReadLine();

                        string[] lines = null;
                        
                        if (treatConsecutiveSeparatorsAsOne)
                        {                           
                            if (str.Contains('\"'.ToString()))
                            {
                                if (processDoubleQuotes)
                                {
                                    List<string> splitResult = SplitLine(str, delimeters[0]);
                                    lines = new string[splitResult.Count];
                                    splitResult.CopyTo(lines);
                                }
                                else
                                {
                                    lines = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
                                }
                            }
                            else
                            {
                                lines = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
                            }
                        }
                        else
                        {                           
                            if (str.Contains('\"'.ToString()))
                            {
                                if (processDoubleQuotes)
                                {
                                    List<string> splitResult = SplitLine(str, delimeters[0]);
                                    lines = new string[splitResult.Count];
                                    splitResult.CopyTo(lines);
                                }
                                else
                                {
                                    lines = str.Split(delimeters, StringSplitOptions.None);
                                }
                            }
                            else
                            {
                                lines = str.Split(delimeters, StringSplitOptions.None);
                            }
                        }

                        data[i] = new object[lines.Length];
                        for (int j = 0; j < lines.Length; j++)
                        {
                            try
                            {
                                float cellVal;
                                // float.TryParse uses the current culture, so "1.5" becomes a
                                // float under a dot-decimal culture but stays a string where comma
                                // is the decimal separator. Text that is not a number, including
                                // an empty field, stays a string.
                                if (float.TryParse(lines[j], out cellVal))
                                {
                                    data[i][j] = cellVal;
                                }
                                else
                                {
                                    data[i][j] = lines[j];
                                }
                            }
                            catch
                            {
                                data[i][j] = lines[j];
                            }
                        }
                    } 
                }
                catch (InsufficientMemoryException)
                {
                    // Each failure replaces data with a single cell holding a message, so the
                    // caller gets a 1x1 array together with the return value 1.
                    data = new object[1][];
                    data[0] = new object[1];
                    data[0][0] = "Insufficient memory";
                    return 1;
                }
                catch (Exception)
                {
                    data = new object[1][];
                    data[0] = new object[1];
                    data[0][0] = "Unable to read file";
                    return 1;
                }
                finally
                {
                    sr.Close();
                }

                return 0;
            }
            else
            {
                // The out parameter must be assigned. In this branch it is a one-row array with no
                // contents, and the real output is csvMatrix.
                data = new object[1][];

                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(fileName);
                }
                catch
                {
                    // Failure to open the file leaves a 1x1 text matrix marked hasdata=false,
                    // rather than null, and returns 1.
                    csvMatrix = new Matrix("nodata", DataType.text, new long[] { 1, 1 });
                    csvMatrix.SetMetadata("hasdata", "false");
                    csvMatrix.SetElement("Access denied", new long[] { 0, 0 });
                    return 1;
                }

                rowCount = 0;
                columnCount = 0;
                // Every line is split and kept in memory, because headers and cells are later
                // picked by index from any line.
                List<string[]> fileLineList = new List<string[]>();

                while (!sr.EndOfStream)
                {
                    string str = sr.ReadLine();

                    string[] lines = null;

                    if (treatConsecutiveSeparatorsAsOne)
                    {                        
                        if (str.Contains('\"'.ToString()))
                        {
                            if (processDoubleQuotes)
                            {
                                List<string> splitResult = SplitLine(str, delimeters[0]);
                                lines = new string[splitResult.Count];
                                splitResult.CopyTo(lines);
                            }
                            else
                            {
                                lines = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
                            }
                        }
                        else
                        {
                            lines = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                    else
                    {                        
                        if (str.Contains('\"'.ToString()))
                        {
                            if (processDoubleQuotes)
                            {
                                List<string> splitResult = SplitLine(str, delimeters[0]);
                                lines = new string[splitResult.Count];
                                splitResult.CopyTo(lines);
                            }
                            else
                            {
                                lines = str.Split(delimeters, StringSplitOptions.None);
                            }
                        }
                        else
                        {
                            lines = str.Split(delimeters, StringSplitOptions.None);
                        }
                    }

                    fileLineList.Add(lines);

                    // columnCount is the widest line, not the width of the first line. Shorter
                    // lines read missing fields as empty strings further down.
                    if (columnCount < lines.Length)
                        columnCount = lines.Length;
                    rowCount++;
                }
                sr.Close();

                // Default matrix name: "data/sales.csv" gives "sales".
                string matrixName = System.IO.Path.GetFileNameWithoutExtension(fileName);

                // Range text becomes sorted, unique, 1-based indexes here. Convert.ToInt32 inside
                // these calls throws on a piece that is not a number.
                this.UpdateSelectedRowList(rowSelecionRange);
                this.UpdateSelectedColumnList(colSelectionRange);

                // The selection indexes, with header offsets added, are checked against the physical
                // line count and the widest line.
                foreach (int rowRange in selectedRowList)
                {
                    // With 11 lines and one column-header line, row 10 maps to the last line and
                    // passes, while row 11 throws. None of these exceptions are caught in this
                    // method.
                    if (rowRange + columnHeaderCount > rowCount)
                    {
                        throw new Exception("Invalid row selection range.");
                    }
                }

                foreach (int colRage in selectedColumnList)
                {
                    // With 5 fields in the widest line and one row-header column, column 4 is the
                    // last that passes. A shorter line can still lack that field; it is read as
                    // empty below.
                    if (colRage + rowHeaderCount > columnCount)
                    {
                        throw new Exception("Invalid column selection range.");
                    }
                }

                int selectedRowCount = selectedRowList.Count;
                int selectedColumnCount = selectedColumnList.Count;

                if (selectedRowCount + columnHeaderCount > rowCount) //total rows is not enough to accomodate row selection range and column headers
                {
                    throw new Exception("Invalid row selection range or invalid column header.");
                }
                if (selectedColumnCount + rowHeaderCount > columnCount) //total columns is not enough to accomodate column selection range and row headers
                {
                    throw new Exception("Invalid column selection or invalid row header");
                }

                try
                {
                    // Dimension 0 is rows and dimension 1 is columns. Each is sized by the number
                    // of selected indexes, not by the range bounds, so "2,7" gives two rows.
                    csvMatrix = new Matrix(matrixName, DataType.numeric, new long[] { selectedRowCount, selectedColumnCount });
                }
                catch
                {
                    // A failed allocation gets the same placeholder matrix and return value as an
                    // unreadable file.
                    csvMatrix = new Matrix("nodata", DataType.text, new long[] { 1, 1 });
                    csvMatrix.SetMetadata("hasdata", "false");
                    csvMatrix.SetElement("Access denied", new long[] { 0, 0 });
                    return 1;
                }

                // Dimension 0 carries rowHeaderCount labels for each row, and dimension 1 carries
                // columnHeaderCount labels for each column.
                csvMatrix.SetHeaderCount(0, rowHeaderCount);
                csvMatrix.SetHeaderCount(1, columnHeaderCount);

                //set row headers
                int countRow = 0;
                foreach (int rowRange in selectedRowList)
                {
                    // Data row r lives on line r + columnHeaderCount - 1 (0-based), past the
                    // header lines; with one header line, row 1 is line index 1. The first
                    // rowHeaderCount fields of that line label the output row, and a short line
                    // gives empty labels.
                    string[] temp = fileLineList[rowRange + columnHeaderCount - 1];
                    for (int k = 0; k < rowHeaderCount; k++)
                    {
                        object strRowHeader = k < temp.Length ? temp[k] : string.Empty;
                        csvMatrix.SetHeader(0, k, countRow, strRowHeader);
                    }

                    countRow++;
                }

                //set column headers
                for (int i = 0; i < columnHeaderCount; i++)
                {
                    // Column headers come from the first columnHeaderCount lines. For selected
                    // column c the header is the field at c + rowHeaderCount - 1, so column 1 with
                    // one row-header column reads field index 1.
                    string[] temp = fileLineList[i];
                    int countCol = 0;
                    foreach (int colRange in selectedColumnList)
                    {
                        object strColHeader = colRange + rowHeaderCount - 1 < temp.Length ? temp[colRange + rowHeaderCount - 1] : string.Empty;
                        csvMatrix.SetHeader(1, i, countCol, strColHeader);
                        countCol++;
                    }
                }

                //fill the matrix if selection range is correct
                countRow = 0;
                // countRow and countCol pack the selected indexes densely: selecting rows 2 and 7
                // fills output rows 0 and 1.
                foreach (int rowRange in selectedRowList)
                {
                    string[] temp = fileLineList[rowRange + columnHeaderCount - 1];
                    int countCol = 0;
                    foreach (int colRange in selectedColumnList)
                    {
                        // Cells get the raw field text using the same offsets as the headers, and
                        // a field past the end of a short line becomes an empty string. Unlike the
                        // branch with no selection, nothing is parsed to float here. Example: with
                        // one header row and one header column, row 2 and column 3 read line index
                        // 2, field index 3.
                        object strData = colRange + rowHeaderCount - 1 < temp.Length ? temp[colRange + rowHeaderCount - 1] : string.Empty;
                        csvMatrix.SetElement(strData, new long[] { countRow, countCol });
                        countCol++;
                    }
                    countRow++;
                }

                // The range metadata records the text as passed in, not the parsed lists.
                csvMatrix.SetMetadata("filename", fileName);
                csvMatrix.SetMetadata("rowheaders", Convert.ToString(rowHeaderCount));
                csvMatrix.SetMetadata("columnheaders", Convert.ToString(columnHeaderCount));
                csvMatrix.SetMetadata("rowsel", rowSelecionRange);
                csvMatrix.SetMetadata("colsel", colSelectionRange); 
            }

            return 0;
        }

        /// <summary>
        /// Turns text such as "5,2-3,3" into 2, 3, 5. The text is split into pieces on ',' and each
        /// piece on '-'; duplicates are skipped and the result is sorted ascending. A reversed span
        /// such as "7-4" gives 4 through 7. A piece that splits into anything other than one or two
        /// numbers, such as "1-2-3" or a lone "-", ends parsing early and skips the sort, keeping
        /// only what was added before it.
        /// </summary>
        private void UpdateSelectedRowList(string selectedRowRange)
        {
            string[] rowDelimeter = new string[] { "," };
            string[] rowRahgeDelimeter = new string[] { "-" };

            //populate selectedrowlist
            selectedRowList.Clear();
            string[] rowRanges = selectedRowRange.Split(rowDelimeter, StringSplitOptions.RemoveEmptyEntries);
            foreach (string rowRange in rowRanges)
            {
                string[] temp = rowRange.Split(rowRahgeDelimeter, StringSplitOptions.RemoveEmptyEntries);
                // The '-' split drops empty entries, so "-3" and "3-" each read as the single
                // index 3.
                if (temp.Length == 2) //i.e. x-y
                {
                    // Convert.ToInt32 throws FormatException, or OverflowException for a value
                    // such as "99999999999", and nothing here catches either.
                    int start = Convert.ToInt32(temp[0]);
                    int end = Convert.ToInt32(temp[1]);
                    if (start <= end)
                    {
                        for (int j = start; j <= end; j++)
                        {
                            // The Contains check keeps the list free of duplicates when spans
                            // overlap: "1-3,2-4" yields 1, 2, 3, 4.
                            if (!selectedRowList.Contains(j))
                                selectedRowList.Add(j);
                        }
                    }
                    else
                    {
                        //actually start is end and end is start
                        for (int j = end; j <= start; j++)
                        {
                            if (!selectedRowList.Contains(j))
                                selectedRowList.Add(j);
                        }
                    }
                }
                else if (temp.Length == 1) //i.e. x
                {
                    int val = Convert.ToInt32(temp[0]);
                    if (!selectedRowList.Contains(val))
                        selectedRowList.Add(val);
                }
                else
                {
                    return;
                }
            }

            //sort the row list
            selectedRowList.Sort();
        }

        /// <summary>
        /// Applies the same parsing rules as UpdateSelectedRowList, but to selectedColumnList.
        /// </summary>
        private void UpdateSelectedColumnList(string selectedColumnRange)
        {
            string[] delimeter = new string[] { "," };
            string[] rangeDelimeter = new string[] { "-" };

            selectedColumnList.Clear();
            string[] colRanges = selectedColumnRange.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
            foreach (string colRange in colRanges)
            {
                string[] temp = colRange.Split(rangeDelimeter, StringSplitOptions.RemoveEmptyEntries);
                if (temp.Length == 2) //i.e. x-y
                {
                    int start = Convert.ToInt32(temp[0]);
                    int end = Convert.ToInt32(temp[1]);
                    if (start <= end)
                    {
                        for (int j = start; j <= end; j++)
                        {
                            if (!selectedColumnList.Contains(j))
                                selectedColumnList.Add(j);
                        }
                    }
                    else
                    {
                        for (int j = end; j <= start; j++)
                        {
                            if (!selectedColumnList.Contains(j))
                                selectedColumnList.Add(j);
                        }
                    }
                }
                else if (temp.Length == 1) //i.e. x
                {
                    int val = Convert.ToInt32(temp[0]);
                    if (!selectedColumnList.Contains(val))
                        selectedColumnList.Add(val);
                }
                else
                {
                    return;
                }
            }

            //sort the col list
            selectedColumnList.Sort();
        }

        /// <summary>
        /// Splits the given line where delimiter as the input seperator.
        /// </summary>
        /// <param name="line">string to split</param>
        /// <param name="delimiter">seperator</param>
        /// <returns>List of items after splitting</returns>
        private List<string> SplitLine(string line, string delimiter)
        {
            // The quote state flips at every '"' character, so a doubled quote inside a field
            // toggles twice and leaves the state unchanged. Quote characters are kept in the item,
            // and only one enclosing pair is removed when the item is closed: "x""y" in quotes
            // becomes x""y.
            bool isInQuote = false;

            List<string> resultList = new List<string>();
            string item = string.Empty;
            int len = delimiter.Length;

            try
            {
                Char[] chars = line.ToCharArray();

                for (int i = 0; i < line.Length; i++)
                {
                    string substr = line.Substring(i, len);

                    // checks if character is a qualifier.
                    char option = chars[i];
                    if (option.Equals('\"'))
                    {
                        if (isInQuote)
                        {
                            isInQuote = false;
                        }
                        else
                        {
                            isInQuote = true;
                        }
                    }

                    if (substr.Equals(delimiter))
                    {

                        // Outside quotes, a delimiter closes the field, so a,"b,c",d yields a, b,c
                        // and d. Inside quotes, the delimiter is kept as text.
                        if (!isInQuote)
                        {
                            // splits at everycomma.
                            if (item.StartsWith("\"") && item.EndsWith("\""))
                            {
                                // removes enclosing quotes.
                                item = item.Substring(1, item.Length - 2);
                            }

                            resultList.Add(item);

                            item = string.Empty;
                        }
                        else
                        {
                            // appends line if within a qouted string.
                            item += line.Substring(i, 1);
                        }
                    }
                    else
                    {
                        // appends character if not a separator.
                        item += line.Substring(i, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the scan is logged with its stack trace and ends the loop.
                // The item gathered so far still becomes the last field.
                app.Log(ex.StackTrace, LogLevel.error);
            }

            // The final field has no trailing delimiter, so it is closed here. Every call
            // therefore returns at least one item, and "a," gives "a" and an empty string.
            if (item.StartsWith("\"") && item.EndsWith("\""))
            {
                // removes enclosing quotes from the last item.
                item = item.Substring(1, item.Length - 2);
            }
            resultList.Add(item);

            // returns string array containing items.
            return resultList;
        }

        /// <summary>
        /// Empty text is valid because splitting yields no pieces, and the constructor then treats
        /// it as the full span.
        /// </summary>
        private bool IsValidRange(string rangeValue)
        {
            if (this.HasSpecialCharacter(rangeValue))
            {
                return false;
            }

            string[] delimeter = new string[] { "," };

            // Empty pieces from doubled or edge commas are dropped, so ",1,,2," is read as 1 and
            // 2.
            string[] classRanges = rangeValue.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);

            if (!this.IsValidPattrn(classRanges))
            {
                return false;
            }
          
            return true;
        }

        private bool IsValidPattrn(string[] val)
        {
            // IsMatch looks for the pattern anywhere in the piece, and HasSpecialCharacter has
            // already limited the characters. A piece therefore passes when it holds at least one
            // digit: "3", "1-4" and "1-" pass, while a lone "-" fails.
            Regex rgx = new Regex("([0-9]+-[0-9]+)|([0-9]+)");
            for (int i = 0; i < val.Length; i++)
            {
                if (!rgx.IsMatch(val[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when any character is neither numeric by Char.IsNumber nor '-' or ','. A
        /// space therefore makes "1, 2" invalid.
        /// </summary>
        private bool HasSpecialCharacter(string rangeValue)
        {
            CharEnumerator ce = rangeValue.GetEnumerator();
            while (ce.MoveNext())
            {
                if (!Char.IsNumber(ce.Current))
                {
                    if (ce.Current != '-' && ce.Current != ',')
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
