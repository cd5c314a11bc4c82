/*
 * Imports a delimited text file as a matrix result for the host application. Initialize must run
 * first to keep the application handle, which the preview path needs to find the grid editor
 * plugin. ReadData gets a file name from an open dialog or from the parameters and checks its
 * extension with IsValid. It then passes the work to CSVReader, which either shows an interactive
 * preview form or parses the file directly using header counts, selection ranges and delimiter
 * options read from the parameter dictionary. ReadData returns null when the dialog is cancelled,
 * the name is rejected or the preview cannot start.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System;
using System.Drawing;
using ELROTIA.Plugins.Input.Properties;

namespace ELROTIA.Plugins.Input
{
    public class ASCIIReader : IPlugin, IInput
    {

        /// <summary>
        /// Host handle kept by Initialize. It stays null until then, and while it is null the
        /// preview path of ReadData returns null.
        /// </summary>
        private IApplication app = null;
        /// <summary>
        /// Grid editor plugin fetched on each preview request and handed to the preview form.
        /// Terminate drops the reference.
        /// </summary>
        private IMatrixViewer previewGrid = null;

        #region IPlugin Members

        public string GetShortName()
        {
            return "ASCII file reader";
        }

        public string GetDescription()
        {
            return "Reads ASCII files(*.csv, *.txt)";
        }

        public string GetMenuText()
        {
            return "&ASCII...";
        }

        public string GetHintText()
        {
            return "Imports ASCII files";
        }

        /// <summary>
        /// Only stores the handle, and it always reports success.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;

            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {

        }
        #region IPlugin Members

        public void Terminate()
        {
            previewGrid = null;
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return Resources.ascii_16;
        }

        public bool Activate(System.Collections.Generic.Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion 
        #endregion

        #region IInput Members 

        /// <summary>
        /// Returns the CSVReader's result, or null when no usable file name is obtained. Parameter
        /// values are compared as exact, case-sensitive strings, so only "true" switches a flag on.
        /// For example, "True" counts as false.
        /// </summary>
        public IResult ReadData(Dictionary<string, string> parameter)
        {
            #region Get and Validate Filename
            string fileName = string.Empty;
            // A dialog is shown only when showdialog is exactly "true". Any other value, or no key
            // at all, takes the name from the filename entry and requires a .csv or .txt
            // extension.
            if (parameter.ContainsKey("showdialog") && parameter["showdialog"] != null)
            {
                if (parameter["showdialog"] == "true")
                {
                    OpenFileDialog openFileDlg = new OpenFileDialog();

                    openFileDlg.Filter = "Text Files (*.csv;*.txt)|*.csv;*.txt|All Files (*.*)|*.*";
                    // Cancel returns null. A name picked in the dialog is not run through IsValid,
                    // so a file chosen under All Files goes on to parsing.
                    if (openFileDlg.ShowDialog() == DialogResult.Cancel)
                    {
                        return null;
                    }
                    fileName = openFileDlg.FileName;
                }
                else
                {
                    fileName = parameter["filename"].ToString();
                    if (!this.IsValid(fileName))
                    {
                        return null;
                    }
                }

            }
            else
            {
                fileName = parameter["filename"].ToString();
                if (!this.IsValid(fileName))
                {
                    return null;
                }
            }
            #endregion
            IPlugin plugin;
            CSVReader reader;
            // Preview hands the file to an interactive form through the grid editor plugin. None
            // of the option parameters read below apply in this mode.
            if (parameter.ContainsKey("preview") && parameter["preview"] == "true")
            {
                if (app == null) return null;
                plugin = app.GetPluginManager().GetPluginByNickName("grideditor");
                if (plugin == null)
                {
                    return null;
                }
                else
                {
                    previewGrid = (IMatrixViewer)plugin;
                    if (previewGrid == null)
                    { return null; }
                }

                reader = new CSVReader(previewGrid, fileName, app);
                return reader.GetResult();
            }

            // Defaults used when a key is absent or null: one header row, one header column, empty
            // ranges (meaning every data row and column), consecutive separators collapsed, quotes
            // processed, and a comma delimiter.
            int rowHeader = 1;
            int colHeader = 1;
            string rowRange = string.Empty;
            string colRange = string.Empty;
            bool tresatConsecSepAsOne = true;
            bool proDoubleQuotes = true;
            string delimiters = ",";

            if (parameter.ContainsKey("rowheader") && parameter["rowheader"] != null)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, and nothing in this
                // method catches it.
                rowHeader = Convert.ToInt32(parameter["rowheader"]);
            }
            if (parameter.ContainsKey("columnheader") && parameter["columnheader"] != null)
            {
                colHeader = Convert.ToInt32(parameter["columnheader"]);
            }
            if (parameter.ContainsKey("rowselectionrange") && parameter["rowselectionrange"] != null)
            {
                rowRange = Convert.ToString(parameter["rowselectionrange"]);
            }
            if (parameter.ContainsKey("columnselectionrange") && parameter["columnselectionrange"] != null)
            {
                colRange = Convert.ToString(parameter["columnselectionrange"]);
            }

            if (parameter.ContainsKey("treat_consecutive_separators_as_one") && parameter["treat_consecutive_separators_as_one"] != null)
            {
                if (parameter["treat_consecutive_separators_as_one"] == "true")
                {
                    tresatConsecSepAsOne = true;
                }
                else
                {
                    tresatConsecSepAsOne = false;
                }
            }
            if (parameter.ContainsKey("process_doublequotes") && parameter["process_doublequotes"] != null)
            {
                if (parameter["process_doublequotes"] == "true")
                {
                    proDoubleQuotes = true;
                }
                else
                {
                    proDoubleQuotes = false;
                }
            }

            // The whole value becomes one separator string, not a set of characters. For example,
            // ";," splits only where that two-character sequence appears.
            if (parameter.ContainsKey("ascii_delimiters") && parameter["ascii_delimiters"] != null)
            {
                delimiters = Convert.ToString(parameter["ascii_delimiters"]);
            }


            // A range containing characters other than digits, '-' and ',' throws
            // ArgumentException from this constructor. A failed load leaves the result null.
            reader = new CSVReader(fileName, rowHeader, colHeader, rowRange, colRange, delimiters ,tresatConsecSepAsOne, proDoubleQuotes, parameter);
            return reader.GetResult();
        }
        #endregion

        /// <summary>
        /// Checks the extension only, compared case-insensitively. "DATA.CSV" passes, while
        /// "data.tsv" and a name with no extension fail. Whether the file exists is not checked.
        /// </summary>
        public bool IsValid(string filename)
        {
            if (string.Equals(Path.GetExtension(filename), ".csv", StringComparison.CurrentCultureIgnoreCase) || string.Equals(System.IO.Path.GetExtension(filename), ".txt", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }
    }
}
