/*
 * Exports one matrix from the host application as a Matlab file. WriteData runs only when the
 * parameters carry a "matrix" entry. It shows frmMatlabWriter to pick the matrix and options, then
 * a save dialog seeded with a cleaned-up variable name. It converts every cell to a double,
 * optionally adds character arrays built from the column and row headers, and hands everything to
 * MatFileWriter before writing an audit entry. Initialize must run before WriteData, because both
 * the form and the audit call use the application reference it stores.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Implements both the output contract (WriteData plus fixed display strings) and the plugin
    /// lifecycle contract.
    /// </summary>
    class MatlabWriter : IOutput, IPlugin
    {
        #region Member Variables

        /// <summary>
        /// Assigned only in Initialize and remains null until then.
        /// </summary>
        private IApplication mainApplicationReference;

        #endregion

        /// <summary>
        /// Returns false only when the "matrix" key is absent or its value is null. Every other
        /// path returns true, including when the user cancels either dialog.
        /// </summary>
        public bool WriteData(Dictionary<string, string> parameter)
        {
            if (parameter.ContainsKey("matrix"))
            {
                // This value becomes both the Matlab variable name and the default file name once
                // it is cleaned up below.
                string varname = parameter["matrix"];

                if (varname != null)
                {
                    frmMatlabWriter frm = new frmMatlabWriter(mainApplicationReference);

                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        IMatrix selectedMatrix = frm.selectedMatrix;

                        using (System.Windows.Forms.SaveFileDialog oSaveFileDlg = new System.Windows.Forms.SaveFileDialog())
                        {
                            // Configure save file dialog box
                            oSaveFileDlg.Title = "Export";
                            oSaveFileDlg.Filter = "Matlab Files (*.mat)|*.mat|All files (*.*)|*.*";

                            #region Clean up variable name
                            // Keeps only ASCII letters, digits and underscores, so "my data-1"
                            // becomes "mydata1". The buffer is sized to the input because the
                            // output can never be longer. A name made only of other characters
                            // ends up empty.
                            char[] responsecopy = new char[varname.Length];
                            int pos = 0;
                            foreach (char ch in varname)
                                if ((ch >= '0' && ch <= '9') ||
                                    (ch >= 'A' && ch <= 'Z') ||
                                    (ch >= 'a' && ch <= 'z') ||
                                    (ch == '_'))
                                {
                                    responsecopy[pos] = ch;
                                    pos++;
                                }

                            varname = null;
                            varname = new string(responsecopy, 0, pos);
                            #endregion

                            // Suggests the cleaned variable name as the file name.
                            oSaveFileDlg.FileName = varname;

                            // Show save file dialog box
                            if (oSaveFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                                List<MLArray> mlList = new List<MLArray>();

                                #region Matrix
                                // Builds a jagged rows-by-columns array, where GetSize(0) is the
                                // row count and GetSize(1) the column count.
                                double[][] valarray = new double[selectedMatrix.GetSize(0)][];
                                for (long r = 0; r < selectedMatrix.GetSize(0); r++)
                                    valarray[r] = new double[selectedMatrix.GetSize(1)];

                                // These header buffers are reused and overwritten for each header
                                // level below.
                                string[] colheaders = new string[selectedMatrix.GetSize(1)];
                                string tmp = string.Empty;
                                string[] rowheaders = new string[selectedMatrix.GetSize(0)];

                                for (long r = 0; r < selectedMatrix.GetSize(0); r++)
                                    for (long c = 0; c < selectedMatrix.GetSize(1); c++)
                                    {
                                        double val = 0;

                                        // Date and Time columns become NaN. Category cells use the
                                        // category's numeric Value, or NaN when the cell is not a
                                        // Category. Any other cell is parsed from its ToString
                                        // text: "3.5" gives 3.5, while "abc", an empty string or
                                        // null gives NaN.
                                        if (selectedMatrix.GetColumnDataType((int)c) == DataType.Date ||
                                            selectedMatrix.GetColumnDataType((int)c) == DataType.Time)
                                        {
                                            val = double.NaN;
                                        }
                                        else if (selectedMatrix.GetColumnDataType((int)c) == DataType.Category)
                                        {
                                            Category cat = selectedMatrix.GetElement(r, c) as Category;
                                            // Set the numerical value
                                            val = cat != null ? cat.Value : double.NaN;
                                        }
                                        else
                                        {
                                            // Get tmp values
                                            tmp = selectedMatrix.GetElement(r, c) != null ? selectedMatrix.GetElement(r, c).ToString() : string.Empty;

                                            // Check if empty
                                            if (tmp == string.Empty)
                                                val = double.NaN;
                                            else
                                                // Convert to double
                                                if (!double.TryParse(tmp, out val))
                                                    val = double.NaN;
                                        }

                                        valarray[r][c] = val;
                                    }
                                #endregion

                                // pos is reused as the running write index into each character
                                // array.
                                pos = 0;

                                #region Variable Names
                                // Emits one character array per column header level, but only when
                                // the form's option is set.
                                if (frm.chkvarname)
                                    for (long v = 0; v < selectedMatrix.GetHeaderCount(1); v++)
                                    {
                                        int maxLength = 0;

                                        for (long n = 0; n < selectedMatrix.GetSize(1); n++)
                                        {
                                            // Null headers count as empty strings. maxLength ends
                                            // as the longest header and sets the array width.
                                            colheaders[n] = selectedMatrix.GetHeader(1, (int)v, (int)n) != null ? selectedMatrix.GetHeader(1, (int)v, (int)n).ToString() : string.Empty;
                                            if (maxLength < colheaders[n].Length)
                                                maxLength = colheaders[n].Length;
                                        }

                                        MLChar charData = null;

                                        // Format
                                        if (selectedMatrix.GetHeaderCount(1) > 1)
                                        {
                                            // With several header levels each array gets the level
                                            // index appended, e.g. VarLabels0 and VarLabels1. With
                                            // one level the name carries no suffix.
                                            charData = new MLChar("VarLabels" + v.ToString(), new int[] { colheaders.Length, maxLength }, 4, 4);
                                        }
                                        else
                                        {
                                            charData = new MLChar("VarLabels", new int[] { colheaders.Length, maxLength }, 4, 4);
                                        }

                                        pos = 0;

                                        // The outer loop walks character positions and the inner
                                        // loop walks headers, so pos = n * count + j. This is the
                                        // column-major index of row j, column n. For headers "ab"
                                        // and "c" the writes are 'a', 'c', 'b', ' '.
                                        for (long n = 0; n < maxLength; n++)
                                            for (long j = 0; j < colheaders.Length; j++)
                                            {
                                                char[] charr = colheaders[j].ToCharArray();

                                                if (n < charr.Length)
                                                {
                                                    char character = charr[n];
                                                    charData.SetChar(character, pos);
                                                }
                                                else
                                                {
                                                    // Headers shorter than maxLength are padded with
                                                    // spaces so every row has the same width.
                                                    charData.SetChar(' ', pos);
                                                }
                                                pos++;
                                            }

                                        // If every header at this level is empty, the array has
                                        // zero width and is left out.
                                        if (maxLength > 0)
                                            mlList.Add(charData);
                                    }
                                #endregion

                                #region Sample Names
                                // Same procedure as for the column headers, applied to row headers
                                // when the form's sample-name option is set, producing arrays
                                // named ObjLabels.
                                if (frm.chksamname)
                                    for (long v = 0; v < selectedMatrix.GetHeaderCount(0); v++)
                                    {
                                        int maxLength = 0;

                                        for (long o = 0; o < selectedMatrix.GetSize(0); o++)
                                        {
                                            rowheaders[o] = selectedMatrix.GetHeader(0, (int)v, (int)o) != null ? selectedMatrix.GetHeader(0, (int)v, (int)o).ToString() : string.Empty;
                                            if (maxLength < rowheaders[o].Length)
                                                maxLength = rowheaders[o].Length;
                                        }

                                        MLChar charData = null;

                                        if (selectedMatrix.GetHeaderCount(0) > 1)
                                        {
                                            charData = new MLChar("ObjLabels" + v.ToString(), new int[] { rowheaders.Length, maxLength }, 4, 4);
                                        }
                                        else
                                        {
                                            charData = new MLChar("ObjLabels", new int[] { rowheaders.Length, maxLength }, 4, 4);
                                        }

                                        pos = 0;

                                        for (long n = 0; n < maxLength; n++)
                                            for (long j = 0; j < rowheaders.Length; j++)
                                            {
                                                char[] charr = rowheaders[j].ToCharArray();

                                                if (n < charr.Length)
                                                {
                                                    char character = charr[n];
                                                    charData.SetChar(character, pos);
                                                }
                                                else
                                                {
                                                    charData.SetChar(' ', pos);
                                                }
                                                pos++;
                                            }

                                        if (maxLength > 0)
                                            mlList.Add(charData);
                                    }
                                #endregion

                                // The numeric data is added after any label arrays, under the
                                // cleaned variable name.
                                MLArray mla = new MLDouble(varname, valarray);

                                mlList.Add(mla);

                                // Passes the target path, all collected arrays and the form's
                                // compression choice to MatFileWriter. The created object is not
                                // kept.
                                new MatFileWriter(oSaveFileDlg.FileName, mlList, frm.usecompress);

                                // Audit Log
                                string alt = string.Empty;
                                // Example entry: "Exported mydata of size 3x4 as Matlab file to
                                // C:\out.mat".
                                if (selectedMatrix != null)
                                {
                                    alt += "Exported " + varname + " of size " + selectedMatrix.GetSize(0).ToString() + "x" + selectedMatrix.GetSize(1).ToString() + " as Matlab file to " + oSaveFileDlg.FileName;
                                    mainApplicationReference.Audit(alt);
                                }
                            }
                        }

                        // Reached after an export, or after the user cancels the save dialog.
                        return true;
                    }

                    // Reached when the user cancels the matrix selection form.
                    return true;
                }
            }

            // Reached only when the parameters lack a "matrix" key or its value is null.
            return false;
        }


        #region IOutput

        /// <summary>
        /// Fixed name identifying this writer.
        /// </summary>
        public string GetShortName()
        {
            return "Matlab file writer";
        }

        /// <summary>
        /// Fixed descriptive text.
        /// </summary>
        public string GetDescription()
        {
            return "Writes Matlab files";
        }

        public string GetMenuText()
        {
            // The ampersand marks M as the menu access key under the Windows Forms menu
            // convention.
            return "&Matlab...";
        }

        /// <summary>
        /// Fixed hint text.
        /// </summary>
        public string GetHintText()
        {
            return "Exports Matlab files";
        }

        #endregion

        #region IPlugIn Members

        /// <summary>
        /// Stores the host reference that WriteData needs, and always reports success.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            mainApplicationReference = app;

            return true;
        }

        /// <summary>
        /// No cached state exists here, so there is nothing to refresh.
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
            // Nothing to do
        }

        /// <summary>
        /// No resources are held, so termination has no work.
        /// </summary>
        public void Terminate()
        {
            // Nothing to do
        }

        /// <summary>
        /// Fixed version string.
        /// </summary>
        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            // Icon comes from the project's embedded resources.
            return Properties.Resources.matlab_16;
        }

        /// <summary>
        /// Always succeeds and ignores its parameters. The export work happens in WriteData
        /// instead.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion


    }
}
