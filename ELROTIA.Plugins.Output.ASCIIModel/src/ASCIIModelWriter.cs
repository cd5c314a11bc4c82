/*
 * Builds a text model file from an analysis result (PCA, PCR or PLS) and writes it to disk.
 * WriteData shows a selection dialog and then a save dialog, copies the chosen variant, component
 * count and maximum component count into fields, and calls ExportAsciiModel. ExportAsciiModel
 * fills the shared buffer field in a fixed order: key=value header lines, one line per recognised
 * pretreatment, the list of matrix names, and then one text block per matrix. The pretreatment
 * lines come from ParsePretreatmentString, GetParameterValue and AddPretreatTypeWithParams, and
 * the matrix blocks mostly come from AddMatrixToBuffer. The text is written to the file in one
 * call and then recorded through the application's audit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;
using System.IO;
using ELROTIA.Plugins.Output.Properties;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// This is an output plugin class to export asii model file
    /// </summary>
    public class ASCIIModelWriter : IPlugin, IOutput
    {
        /// <summary>
        /// Initialize assigns this field. The export passes it to the selection dialog and later
        /// calls Audit on it after a successful write.
        /// </summary>
        private IApplication app = null; // this is a instance of the IApplication interface

        /// <summary>
        /// WriteData sets this to "Full" or "Mini" from the dialog. It feeds the TYPE= header and
        /// the MATRICES= count, and it decides whether the PLS branch writes the extended matrix
        /// set or only B and B0.
        /// </summary>
        private string type = string.Empty;

        /// <summary>
        /// Each ExportAsciiModel call creates this buffer and sets it back to null after writing.
        /// AddStringToBuffer and AddMatrixToBuffer append to it, so they can only be used while an
        /// export is running.
        /// </summary>
        private StringBuilder buffer;

        /// <summary>
        /// pcs is the component count chosen in the dialog. It is written as COMPONENTS= and is the
        /// row count for most of the matrix blocks. maxpc holds the dialog's maximum component
        /// count.
        /// </summary>
        private long pcs, maxpc;

        /// <summary>
        /// This is a native routine that works on TMatrix copies converted from IMatrix. Callers
        /// pass 1 with an output of one column per input row, and 0 with an output of one row by
        /// the input's column count. The result is converted back to IMatrix for writing.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int stddev(ELROTIA.Interfaces.TMatrix data, uint type, ELROTIA.Interfaces.TMatrix output);

        /// <summary>
        /// This function exports the ASCII model file
        /// <para>Excute when the menu item of the plugin is selected</para>
        /// </summary>
        /// <param name="parameter">Parameter that defines the action</param>
        /// <returns>true if action is successful, false otherwise</returns>
        public bool WriteData(Dictionary<string, string> parameter)
        {
            // The method returns false unless the selection dialog ends with OK. If the
            // "showdialog" key is missing or its value is not exactly "true", nothing is shown and
            // false is returned.
            bool result = false;
            // The comparison is case-sensitive and ordinal, so values such as "True" or "1" skip
            // the dialog entirely.
            if (parameter.ContainsKey("showdialog") && parameter["showdialog"] != null && parameter["showdialog"] == "true")
            {
                // The form is disposed when the using block ends. Its Result, type, usedPc and
                // maxPc are read inside the block, before disposal.
                using (frmASCIIModelWriter f = new frmASCIIModelWriter(app))
                {
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        System.Windows.Forms.SaveFileDialog sd = new System.Windows.Forms.SaveFileDialog();
                        sd.Title = "Export";
                        sd.Filter = "AMO files (*.AMO)|*.AMO|All files (*.*)|*.*";
                        // The proposed file name is the result's name with ".AMO" appended. For
                        // example, a result named "Model1" proposes "Model1.AMO".
                        sd.FileName = f.Result.GetName() + ".AMO";
                        if (sd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                            // Any dialog value other than exactly "Full" becomes "Mini", so after
                            // a confirmed dialog the field holds only one of these two strings.
                            if (f.type != "Full")
                                type = "Mini";
                            else
                                type = "Full";
                            // These fields have to be assigned before ExportAsciiModel runs,
                            // because the export reads them from the object rather than taking
                            // them as parameters.
                            pcs = f.usedPc;
                            maxpc = f.maxPc;
                            ExportAsciiModel(f.Result, sd.FileName);
                        }

                        // True is returned once the selection dialog is confirmed, whether or not
                        // a file was chosen in the save dialog.
                        result = true;
                    }
                    else
                        result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends s to the shared buffer and, when newline is true, adds Environment.NewLine after
        /// it. It relies on buffer having been created by ExportAsciiModel.
        /// </summary>
        private void AddStringToBuffer(string s,Boolean newline)
        {
            buffer.Append(s);
            if(newline){buffer.Append(Environment.NewLine);}
        }
        /// <summary>
        /// Writes one matrix block: a header line with "%" and the name padded to a fixed width,
        /// then the row and column counts, then the values. Rows and columns come from the caller
        /// rather than from the matrix, so callers can write only the first pcs or pcs+1 rows.
        /// Layout 1 pads the header to 24 characters, puts seven spaces between the counts and
        /// writes values like " 0.1234000E+03 ". Any other layout value pads the header to 17
        /// characters, puts a tab between the counts and writes values like "1.2340000E+002"
        /// followed by a tab.
        /// </summary>
        private void AddMatrixToBuffer(IMatrix matrix, string matrixNameToDisplay, long rows, long cols, int type)
        {
            string Temp = string.Empty;

            // The block starts with a newline and ends without one. That way each block follows
            // the previous block's last value on a fresh line.
            AddStringToBuffer(Environment.NewLine + "%" + matrixNameToDisplay, false);
            int z;
            if (type == 1)
            {
                // Example: the name "xCent" gives "%xCent" (6 characters) plus 18 spaces, for a
                // width of 24. A name of 24 or more characters makes z zero or negative, so the
                // loop adds no padding.
                z = 24-(matrixNameToDisplay.Length + 1);
                for (int i = 0; i < z; i++)
                    AddStringToBuffer(" ", false);
                AddStringToBuffer(rows.ToString() + "       " + cols.ToString(), false);
            }
            else
            {
                // Example: "xCent" gives 16 - 5 = 11 spaces after "%xCent", so the counts start at
                // column 18.
                z = 16-matrixNameToDisplay.Length;
                for (int i = 0; i < z; i++)
                    AddStringToBuffer(" ", false);
                AddStringToBuffer(rows.ToString() + "	" + cols.ToString(), false);
            }
            
            // Each matrix row starts on a new line. Inside a row, a line break comes before every
            // fifth column after the first, so a 12-column row is spread over lines of 5, 5 and 2
            // values.
            for (int i = 0; i < rows; i++)
            {
                buffer.Append(Environment.NewLine);
                for (int j = 0; j < cols; j++)
                {
                    // A missing element is replaced by the marker "m". The marker is written as
                    // thirteen spaces, "m" and a tab instead of a number.
                    Temp = matrix.IsNAN(i, j) == false ? matrix.GetElement(i, j).ToString() : "m";

                    if (j > 0 && j % 5 == 0)
                        buffer.Append(Environment.NewLine);

                    if (Temp == "m")
                        AddStringToBuffer("             m\t", false);
                    else
                    {
                        // The element's text is parsed back into a float using the current
                        // culture, which is the same culture ToString used. If parsing fails, x
                        // keeps the 0 that TryParse assigns.
                        float x;
                        float.TryParse(Temp, out x);
                        // The format ".0000000E+00" has no integer digit, so 123.4 becomes
                        // ".1234000E+03". A positive value gets the prefix " 0", giving "
                        // 0.1234000E+03 ". Zero and negative values get only a space, for example
                        // " -.1234000E+03 ".
                        if (type == 1)
                        {
                            if (x > 0)
                                AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", false);
                            else
                                AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", false);
                        }
                        else
                            AddStringToBuffer(x.ToString("0.0000000E+000") + "\t", false);
                    }
                }
            }
        }
        /// <summary>
        /// Splits a stored pretreatment description on ';' and drops empty pieces. For example,
        /// "TRANS=SNV;;ROWS=10;" becomes ["TRANS=SNV", "ROWS=10"]. A null input gives null, which
        /// GetParameterValue treats as having no parameters.
        /// </summary>
        private string[] ParsePretreatmentString(string preatmentString)
        {
            if (preatmentString != null)
            {
                string[] parameterArray = preatmentString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return parameterArray;
            }
            else
                return null;
        }
        /// <summary>
        /// Returns the text after "name=" in the first entry whose trimmed form starts with that
        /// prefix, ignoring case. For example, "TYPE" applied to ["TRANS=Normalize", "type=3"]
        /// returns "3". Because "=" is part of the prefix, "ROWS" does not match "ROWRANGE=1-10".
        /// The method returns null for a null name, a null or empty array, or when no entry
        /// matches.
        /// </summary>
        private string GetParameterValue(string parameter, string[] paramArray)
        {
            string result;
            if (parameter != null && paramArray != null && paramArray.Length > 0)
            {
                foreach (string str in paramArray)
                {
                    if (str.Trim().StartsWith(parameter + "=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The returned value is not trimmed, so any spaces after "=" are kept in
                        // the output line.
                        result = str.Substring(parameter.Length + 1);
                        return result;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Turns one pretreatment's parameters into a code string that begins with "TRA:" followed
        /// by its settings. The TRANS value is compared case-sensitively. An unknown or missing
        /// TRANS gives null, which the caller skips and does not count. A missing sub-parameter is
        /// concatenated as empty text, so MovingAverage without SEGSIZE gives "TRA:SMA SEGSIZE=; ".
        /// </summary>
        private string AddPretreatTypeWithParams(string[] parameters)
        {
            string pretreatType = GetParameterValue("TRANS", parameters);
            string result = string.Empty;
            // Normalize picks one of six codes by its TYPE value. Any other TYPE gives an empty
            // string rather than null, so the caller still counts it and writes a line for it.
            if (pretreatType == "Normalize")
            {
                string normType = GetParameterValue("TYPE", parameters);
                if (normType == "1")//Area
                    result = "TRA:ANO; ";
                else if (normType == "2")//Unit Length
                    result = "TRA:UNO; ";
                else if (normType == "3")//Min Max Auto
                    result = "TRA:NOR; ";
                else if (normType == "4")//Min Max Manual
                    result = "TRA:MNO; ";
                else if (normType == "5")//Range
                    result = "TRA:RNO; ";
                else if (normType == "6")//Peak
                    result = "TRA:PNO; ";
                else
                    result = string.Empty;
            }
            else if(pretreatType == "MovingAverage")
                result = "TRA:SMA SEGSIZE=" + GetParameterValue("SEGSIZE", parameters) + "; ";
            else if(pretreatType == "GaussianFilter")
                result = "TRA:SGF SEGSIZE=" + GetParameterValue("SEGSIZE", parameters) + "; ";
            else if(pretreatType == "MedianFilter")
                result = "TRA:SMF SEGSIZE=" + GetParameterValue("SEGSIZE", parameters) + "; ";
            else if(pretreatType == "SmoothingSGolay")
            {
                // Example: LEFT=3, RIGHT=3 and POLORDER=2 give "TRA:SSG NL=3, NR=3, ORDER=2; ".
                result = "TRA:SSG NL=" + GetParameterValue("LEFT", parameters) + ", ";
                result += "NR=" + GetParameterValue("RIGHT", parameters) + ", ";
                result += "ORDER=" + GetParameterValue("POLORDER", parameters) + "; ";
            }
            else if (pretreatType == "Spectroscopic")
            {
                // Spectroscopic selects among three codes by TYPE. An unknown TYPE gives an empty
                // string, which is still counted as a transform.
                string sctype = GetParameterValue("TYPE", parameters);
                if (sctype == "1")
                    result = "TRA:ATR; ";
                else if (sctype == "2")
                    result = "TRA:RTA; ";
                else if (sctype == "3")
                    result = "TRA:RTK ";
                else
                    result = string.Empty;
            }
            else if (pretreatType == "Noise")
            {
                // The stored PROPNOISE and ADDNOISE values are written under the output keys PROPN
                // and SDEVADDN.
                result = "TRA:NOI PROPN=" + GetParameterValue("PROPNOISE", parameters) + ", ";
                result += "SDEVADDN=" + GetParameterValue("ADDNOISE", parameters) + "; ";
            }
            else if (pretreatType == "NorrisGap")
            {
                // NorrisGap writes the derivative order under ORDER=, while DerivativeSGolay
                // writes the same stored DERIVORDER under TYPE=.
                result = "TRA:DNG ORDER=" + GetParameterValue("DERIVORDER", parameters) + ", ";
                result += "GAPSIZE=" + GetParameterValue("GAPSIZE", parameters) + "; ";
            }
            else if (pretreatType == "GapSegment")
            {
                result = "TRA:DGS GAPSIZE=" + GetParameterValue("GAPSIZE", parameters) + ", ";
                result += "SEGSIZE=" + GetParameterValue("SEGSIZE", parameters) + "; ";
            }
            else if(pretreatType == "DerivativeSGolay")
            {
                // Example: DERIVORDER=1, LEFT=5, RIGHT=5 and POLORDER=2 give "TRA:DSG TYPE=1,
                // NL=5, NR=5, ORDER=2; ".
                result = "TRA:DSG TYPE=" + GetParameterValue("DERIVORDER", parameters) + ", ";
                result += "NL=" + GetParameterValue("LEFT", parameters) + ", ";
                result += "NR=" + GetParameterValue("RIGHT", parameters) + ", ";
                result += "ORDER=" + GetParameterValue("POLORDER", parameters) + "; ";
            }
            else if(pretreatType == "Baseline")
            {
                // The Baseline TYPE value is copied through unchanged. It is not mapped to a code
                // as it is for Normalize and Spectroscopic.
                string basType =  GetParameterValue("TYPE", parameters);
                result = "TRA:BAS ";
                result += "TYPE=" + basType + ", ";
                result += "FIRSTVAR=" + GetParameterValue("FIRSTVAR", parameters) + ", ";
                result += "SECONDVAR=" + GetParameterValue("SECONDVAR", parameters) + "; ";
            }
            else if(pretreatType == "SNV")
            {
                result = "TRA:SNV ";
            }
            else if(pretreatType == "Detrend")
            {
                result = "TRA:DTR POLYORDER=" + GetParameterValue("POLORDER", parameters) + "; ";
            }
            else
                result = null;
            return result;
        }
        /// <summary>
        /// This function exports the model file to a ascii file 
        /// </summary>
        /// <param name="result">parameter that defines which model you want to export</param>
        /// <param name="filename">Full filename of the file</param>
        private void ExportAsciiModel(IResult result,string filename)
        {
            // When the result holds at least one matrix, writes the header lines, the transform
            // lines, the MATRICES= list and the matrix blocks into a fresh buffer, then saves the
            // file and audits. The code calls GetSize on GetMatrix("x") without a null check, so
            // the result has to contain an x matrix. Every call to GetMetadata that falls back to
            // a default treats a missing key as empty or "0".
            string nl = Environment.NewLine;
            // With no matrices, no file is written, no audit entry is made and the buffer field is
            // left as it was.
            if (result.GetMatrixCount() > 0)
            {
                buffer = new StringBuilder();

                AddStringToBuffer("TYPE=" ,false);
                // The stored variant is upper-cased here, giving TYPE=FULL or TYPE=MINI.
                AddStringToBuffer(type.ToUpper(),true);
                AddStringToBuffer("VERSION=",false);
                string str = "1";
                AddStringToBuffer(str,true);
                AddStringToBuffer("MODELNAME=",false);
                // MODELNAME receives the raw "modeltype" metadata, such as "pls", rather than the
                // mapped METHOD value.
                str = result.GetMetadata("modeltype") == null ? string.Empty : result.GetMetadata("modeltype");
                AddStringToBuffer(str,true);
                AddStringToBuffer("MODELDATE=",false);
                str = result.GetMetadata("created") == null ? string.Empty : result.GetMetadata("created");
                AddStringToBuffer(str,true);
                AddStringToBuffer("CREATOR=",false);
                str = result.GetMetadata("creator") == null ? string.Empty : result.GetMetadata("creator");
                AddStringToBuffer(str,true);
                string METHOD = string.Empty;
                AddStringToBuffer("METHOD=",false);
                // The method name comes from "modeltype": "pca" gives PCA and "pcr" gives PCR.
                // "pls" with exactly one y column gives PLS1. Anything else, including a missing
                // model type, "pls" with several y columns, or no y matrix, gives PLS2.
                str = result.GetMetadata("modeltype") == null ? string.Empty : result.GetMetadata("modeltype");
                if (str == "pca")
                    str = "PCA";
                else if (str == "pcr")
                    str = "PCR";
                else
                {
                    // The y column count is kept as text and is empty when there is no y matrix.
                    // Example: "pls" with y of size 40 x 1 gives y = "1", so METHOD becomes PLS1.
                    string y = result.GetMatrix("y") != null ? result.GetMatrix("y").GetSize(1).ToString() : string.Empty;
                    if (str == "pls" && y == "1")
                    {
                        str = "PLS1";
                        METHOD = str;
                    }
                    else
                        str = "PLS2";
                }
                // METHOD decides whether the PLS1-only header lines are written. In the PLS branch
                // it also selects layout 2 for PLS1 and layout 1 for everything else.
                METHOD = str;
                AddStringToBuffer(str,true);
                AddStringToBuffer("CALDATA=",false);
                str = result.GetMetadata("caldata") == null ? string.Empty : result.GetMetadata("caldata");
                AddStringToBuffer(str,true);
                AddStringToBuffer("SAMPLES=",false);
                // SAMPLES and, further down, CALSAMPLES both take the row count of x. XVARS takes
                // its column count.
                str = result.GetMatrix("x").GetSize(0).ToString();
                AddStringToBuffer(str,true);
                AddStringToBuffer("XVARS=",false);
                str = result.GetMatrix("x").GetSize(1).ToString();
                AddStringToBuffer(str,true);
                // PLS1 adds more header lines. XTOTVARS repeats the XVARS count still held in str,
                // XKEEPOUTS is the quoted metadata value, and SELECTEDXVARS is a quoted range such
                // as "1-700" for an x with 700 columns.
                if (METHOD == "PLS1")
                {
                    AddStringToBuffer("XTOTVARS=",false);
                    AddStringToBuffer(str,true);
                    AddStringToBuffer("XKEEPOUTS=",false);
                    // A missing "xkeepouts" entry is concatenated as empty text, which produces ""
                    // (two quotes with nothing between them).
                    str = "\"" + result.GetMetadata("xkeepouts") + "\"";
                    AddStringToBuffer(str,true);
                    AddStringToBuffer("SELECTEDXVARS=",false);
                    str = "\"1-" + result.GetMatrix("x").GetSize(1).ToString() + "\"";
                    AddStringToBuffer(str,true);
                }
                AddStringToBuffer("YVARS=",false);
                // YVARS is "0" when the result has no y matrix.
                str = result.GetMatrix("y") != null ? result.GetMatrix("y").GetSize(1).ToString() : "0";
                AddStringToBuffer(str,true);
                AddStringToBuffer("VALIDATION=",false);
                str = result.GetMetadata("validation") == null ? string.Empty : result.GetMetadata("validation");
                // Validation "0" maps to LEVCORR and "1" maps to CROSS. Every other value,
                // including a missing entry, maps to TESTSET.
                if (str == "0")
                    str = "LEVCORR";
                else if (str == "1")
                    str = "CROSS";
                else
                    str = "TESTSET";
                AddStringToBuffer(str,true);
                AddStringToBuffer("COMPONENTS=",false);
                // COMPONENTS comes from the dialog's component count, not from the result's
                // metadata. SUGGESTED, on the next lines, carries the stored "optPC" value.
                str = pcs.ToString();
                AddStringToBuffer(str,true);
                AddStringToBuffer("SUGGESTED=",false);
                str = result.GetMetadata("optPC") == null ? string.Empty : result.GetMetadata("optPC");
                AddStringToBuffer(str,true);
                AddStringToBuffer("CENTERING=",false);
                str = result.GetMetadata("center") == null ? string.Empty : result.GetMetadata("center");
                // Only a "center" value of exactly "1" gives YES. Missing or other values give NO.
                if (str == "1")
                    str = "YES";
                else
                    str = "NO";
                AddStringToBuffer(str,true);
                AddStringToBuffer("CALSAMPLES=", false);
                str = result.GetMatrix("x").GetSize(0).ToString();
                AddStringToBuffer(str,true);
                AddStringToBuffer("TESTSAMPLES=", false);
                // TESTSAMPLES and NUMCVS default to "0" when the metadata key is absent.
                str = result.GetMetadata("testsamples") == null ? "0" : result.GetMetadata("testsamples");
                AddStringToBuffer(str, true);
                AddStringToBuffer("NUMCVS=",false);
                str = result.GetMetadata("numcvs") == null ? "0" : result.GetMetadata("numcvs");
                AddStringToBuffer(str,true);
                if (METHOD == "PLS1")
                {
                    AddStringToBuffer("NUMPRETREATVARS=",false);
                    str = result.GetMatrix("x").GetSize(1).ToString();
                    AddStringToBuffer(str,true);
                }
                AddStringToBuffer("NUMTRANS=",false);
                // "numpretreat" gives the number of pretreatment entries, stored under the keys
                // "pretreatment1" to "pretreatmentN". A value that is not an integer is treated as
                // zero entries.
                string pre_treat = result.GetMetadata("numpretreat") == null ? "0" : result.GetMetadata("numpretreat");
                string transforms = string.Empty;
                int transCount = 0,
                    pre_treatL;
                string dataProcesses = string.Empty;
                if (pre_treat != "0")
                    pre_treatL = int.TryParse(pre_treat, out pre_treatL) == true ? pre_treatL : 0;
                else
                    pre_treatL = 0;
                // Each recognised pretreatment adds one line to transforms. The line holds its
                // code and settings, then SAMS, NUMSAMS, SAMSINT, XVARS, NUMXVARS and XVARINT
                // taken from the entry's ROWRANGE, ROWS, COLRANGE and COLS, then DATE, TIME,
                // USERNAME and USERINITIALS.
                for (int i = 1; i <= pre_treatL; i++)
                {
                    string Key = "pretreatment" + i.ToString();
                    string pretreatment = result.GetMetadata(Key);
                    string[] param = ParsePretreatmentString(pretreatment);
                    // dataProcesses is overwritten on every pass, so once the loop ends it holds
                    // only the result for the last entry. The block that writes transforms relies
                    // on this.
                    dataProcesses = AddPretreatTypeWithParams(param);
                    if (dataProcesses != null)
                    {
                        transCount++;
                        // The quoted ROWRANGE is used for both SAMS and SAMSINT. The quoted
                        // COLRANGE is likewise used for both XVARS and XVARINT.
                        string samsInt = GetParameterValue("ROWRANGE",param);
                        samsInt = "\"" + samsInt + "\"";
                        transforms = transforms + dataProcesses + "SAMS=" ;
                        transforms = transforms + samsInt + ", ";
                        transforms = transforms + "NUMSAMS=";
                        pretreatment = GetParameterValue("ROWS", param);
                        transforms = transforms + pretreatment + ", ";
                        transforms = transforms + "SAMSINT=" + samsInt + ", ";
                        string xvarInt = GetParameterValue("COLRANGE", param);
                        transforms = transforms + "XVARS=\"" + xvarInt + "\", ";
                        transforms = transforms + "NUMXVARS=";
                        pretreatment = GetParameterValue("COLS", param);
                        transforms = transforms + pretreatment + ", ";
                        transforms = transforms + "XVARINT=\"" + xvarInt + "\"; ";
                        // The result's "created" value is split on spaces. For "A B", DATE=A and
                        // TIME=B. With no space TIME is empty, and an empty value still yields one
                        // empty piece, so sp[0] exists.
                        pretreatment = result.GetMetadata("created") == null ? string.Empty : result.GetMetadata("created");
                        string[] sp = pretreatment.Split(new char[] { ' ' });
                        transforms = transforms + "DATE=" + sp[0] + ", ";
                        transforms = transforms + "TIME=" + (sp.Length > 1 ? sp[1] : string.Empty) + ", ";
                        pretreatment = result.GetMetadata("creator") == null ? string.Empty : result.GetMetadata("creator");
                        transforms = transforms + "USERNAME=" + pretreatment + ", ";
                        // The initials are the creator's first two characters, so "abc" gives
                        // "ab". A creator of two or fewer characters is written whole.
                        transforms = transforms + "USERINITIALS=" + (pretreatment.Length > 2 ? pretreatment.Substring(0, 2) : pretreatment);
                        // A line break separates transform lines but is not added after the entry
                        // whose index is the last one.
                        if (i != pre_treatL)
                            transforms += nl;
                    }
                }
                // NUMTRANS counts only entries that AddPretreatTypeWithParams recognised, so it
                // can be smaller than "numpretreat".
                str = transCount.ToString();
                AddStringToBuffer(str,true);
                if (transforms != string.Empty)
                {
                    // If the last entry was recognised, transforms has no trailing line break, so
                    // one is added here. If the last entry was skipped, the last recognised line
                    // already got a break because its index was not the final one, so none is
                    // added.
                    if (dataProcesses != null)
                        AddStringToBuffer(transforms,true);
                    else
                        AddStringToBuffer(transforms,false);
                }
                // NUMINSTRPAR is written as the constant 0.
                AddStringToBuffer("NUMINSTRPAR=",false);
                str = "0";
                AddStringToBuffer(str,true);
                AddStringToBuffer("MATRICES=",false);
                string modelType = result.GetMetadata("modeltype");
                // The count matches the names listed below. The PCA branch lists 14 names whatever
                // the variant. PLS Full lists B, B0 and 24 more names, for 26. Mini lists only B
                // and B0, for 2.
                str = modelType == "pca" ? "14" : type == "Full" ? "26" : "2";
                AddStringToBuffer(str,true);
                #region
                // PCA branch: writes the 14 quoted names, the x variable names, and then each
                // block in the same order. A block is written only when its matrix is present,
                // except the standard-deviation block.
                if (result.GetMetadata("modeltype") == "pca")
                {
                    str = "\"xWeight\"";
                    AddStringToBuffer(str,true);
                    str = "\"xCent\"";
                    AddStringToBuffer(str,true);
                    str = "\"ResXValTot\"";
                    AddStringToBuffer(str,true);
                    str = "\"ResXCalVar\"";
                    AddStringToBuffer(str,true);
                    str = "\"ResXValVar\"";
                    AddStringToBuffer(str,true);
                    str = "\"ResXCalSamp\"";
                    AddStringToBuffer(str,true);
                    str = "\"Pax\"";
                    AddStringToBuffer(str,true);
                    str = "\"Wax\"";
                    AddStringToBuffer(str,true);
                    str = "\"SquSum\"";
                    AddStringToBuffer(str,true);
                    str = "\"TaiCalSDev\"";
                    AddStringToBuffer(str,true);
                    str = "\"xCalMean\"";
                    AddStringToBuffer(str,true);
                    str = "\"xCalSDev\"";
                    AddStringToBuffer(str,true);
                    str = "\"xCal\"";
                    AddStringToBuffer(str,true);
                    str = "\"Tai\"";
                    AddStringToBuffer(str,true);
                    AddStringToBuffer("%XvarNames",true);
                    //XvarNames
                    IMatrix ma = result.GetMatrix(0);
                    long columns = ma.GetSize(1);
                    for (int i = 0; i < columns; i++)
                    {
                        str = ma.GetHeader(1, 0, i) != null ? ma.GetHeader(1, 0, i).ToString() : "*";
                        str = "\"" + str + "\"";
                        // A line break before every fourth name after the first gives four names
                        // per line. Each quoted name is padded with spaces to 20 characters, so
                        // "\"Wave1\"" (7 characters) is followed by 13 spaces. Names of 20 or more
                        // characters get no padding.
                        if (i > 0 && i % 4 == 0)
                        {
                            buffer.Append(nl);
                            AddStringToBuffer(str, false);
                        }
                        else
                            AddStringToBuffer(str, false);

                        long rm = 20 - str.Length;
                        for (int j = 0; j < rm; j++)
                            AddStringToBuffer(" ", false);
                    }

                    //Write xWeight data
                    ma = result.GetMatrix("xweights");
                    if (ma != null)
                        AddMatrixToBuffer(ma,"xWeight",ma.GetSize(0),ma.GetSize(1),1);
                    
                    // Write xCent data
                    ma = result.GetMatrix("xmeans");
                    if (ma != null)
                        AddMatrixToBuffer(ma, "xCent", ma.GetSize(0), ma.GetSize(1),1);

                    //Write ResXValTot
                    ma = result.GetMatrix("resxtot");
                    if (ma != null)
                    {
                        buffer.Append(nl);
                        str = "%ResXValTot";
                        AddStringToBuffer(str,false);
                        // This header is built by hand. "%ResXValTot" (11 characters) plus 15
                        // spaces comes to 26 characters, followed by pcs+1 rows and 1 column.
                        long rm = 25 - "ResXValTot".Length;
                        for (int j = 0; j < rm; j++)
                            AddStringToBuffer(" ", false);
                        AddStringToBuffer((pcs + 1).ToString() + "       " + 1, true);

                        // One value is written per line, from column 1 of rows 0 through pcs. The
                        // last value has no line break, so the next block's leading break starts
                        // it on its own line.
                        for (int i = 0; i < pcs+1; i++)
                        {
                            str = ma.IsNAN(i, 1) == false ? ma.GetElement(i, 1).ToString() : "m";
                            float x;
                            float.TryParse(str, out x);
                            if (i == pcs)
                            {
                                
                                if(x > 0)
                                    AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", false);
                                else
                                    AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", false);
                            }
                            else
                            {
                                if (x > 0)
                                    AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", true);
                                else
                                    AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", true);
                            }
                        }
                    }

                   //Write ResXCalVar data
                    ma = result.GetMatrix("resxcalvar");
                    // Rows 0 through pcs are written, so a pcs of 3 gives a block of 4 rows. Any
                    // further rows in the matrix are left out.
                    if (ma != null)
                        AddMatrixToBuffer(ma, "ResXCalVar", pcs+1, ma.GetSize(1),1);

                    ////Write ResXValVar data
                    ma = result.GetMatrix("resxvalvar");
                    if (ma != null)
                        AddMatrixToBuffer(ma,"ResXValVar",pcs+1,ma.GetSize(1),1);

                    //Write ResXCalSamp data
                    ma = result.GetMatrix("resxcalsamp");
                    if(ma != null)
                    {
                        // The matrix is transposed first, so the first pcs+1 rows written come
                        // from the original matrix's first pcs+1 columns.
                        ma = ELROTIA.Interfaces.Matrix.Transpose(ma);
                        AddMatrixToBuffer(ma, "ResXCalSamp", pcs+1, ma.GetSize(1),1);
                    }

                    //Write Pax data
                    ma = result.GetMatrix("xloadings");
                    // Only the first pcs rows of the loadings are written, across all of their
                    // columns.
                    if (ma != null)
                        AddMatrixToBuffer(ma,"Pax",pcs,ma.GetSize(1),1);

                    //Write Wax data
                    ma = result.GetMatrix("xloadings");
                    if (ma != null)
                        AddMatrixToBuffer(ma, "Wax", pcs, ma.GetSize(1),1);

                    // Write SquSum
                    ma = result.GetMatrix("squsum");
                    // SquSum keeps all of its rows but only the first pcs columns.
                    if (ma != null)
                        AddMatrixToBuffer(ma, "SquSum", ma.GetSize(0), pcs,1);

                    //Write TaiCalsDev
                    ma = result.GetMatrix("scores");
                    // The scores are transposed and converted to a TMatrix. stddev fills a column
                    // with one entry per transposed row, and the first pcs entries are written as
                    // a pcs x 1 block. This path has no null check, so the result must contain
                    // scores.
                    ma = ELROTIA.Interfaces.Matrix.Transpose(ma);
                    ELROTIA.Interfaces.TMatrix tempMat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(ma);
                    ELROTIA.Interfaces.TMatrix ret = ELROTIA.Interfaces.Matrix.AllocateTMatrix(ma.GetSize(0), 1);
                    stddev(tempMat, 1, ret);
                    ma = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(ret);
                    AddMatrixToBuffer(ma, "TaiCalsDev", pcs, ma.GetSize(1),1);

                    //Write xCalMean
                    ma = result.GetMatrix("xmeans");
                    if(ma != null)
                        AddMatrixToBuffer(ma, "xCalMean", ma.GetSize(0), ma.GetSize(1),1);

                    //Write xCalSDev
                    ma = result.GetMatrix("x");
                    if (ma != null)
                    {
                        // stddev with 0 fills a 1 x n row for an x with n columns. That row is
                        // written as a single-row block.
                        tempMat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(ma);
                        ret = ELROTIA.Interfaces.Matrix.AllocateTMatrix(1, ma.GetSize(1));
                        stddev(tempMat, 0, ret);
                        ma = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(ret);
                        AddMatrixToBuffer(ma, "xCalSDev", ma.GetSize(0), ma.GetSize(1),1);
                    }

                    //Write xCal
                    ma = result.GetMatrix("x");
                    if(ma != null)
                        AddMatrixToBuffer(ma, "XCal", ma.GetSize(0), ma.GetSize(1),1);

                    //Write Tai
                    ma = result.GetMatrix("scores");
                    if (ma != null)
                    {
                        // The transposed scores are written with pcs rows, one row per component,
                        // across every column of the transposed matrix.
                        ma = ELROTIA.Interfaces.Matrix.Transpose(ma);
                        AddMatrixToBuffer(ma, "Tai", pcs, ma.GetSize(1),1);
                    }

                }
                else//PLS model
                {
                    // PLS and PCR branch: B and B0 are listed for both variants. Full adds 24 more
                    // names in the same order as the blocks written further down.
                    str = "\"B\"";
                    AddStringToBuffer(str,true);
                    str = "\"B0\"";
                    AddStringToBuffer(str,true);

                    if (type == "Full")
                    {
                        str = "\"xWeight\"";
                        AddStringToBuffer(str,true);
                        str = "\"yWeight\"";
                        AddStringToBuffer(str,true);
                        str = "\"xCent\"";
                        AddStringToBuffer(str,true);
                        str = "\"yCent\"";
                        AddStringToBuffer(str,true);
                        str = "\"ResXValTot\"";
                        AddStringToBuffer(str,true);
                        str = "\"ResXCalVar\"";
                        AddStringToBuffer(str,true);
                        str = "\"ResXValVar\"";
                        AddStringToBuffer(str,true);
                        str = "\"ResYValVar\"";
                        AddStringToBuffer(str,true);
                        str = "\"ResXCalSamp\"";
                        AddStringToBuffer(str,true);
                        str = "\"Pax\"";
                        AddStringToBuffer(str,true);
                        str = "\"Wax\"";
                        AddStringToBuffer(str,true);
                        str = "\"Qay\"";
                        AddStringToBuffer(str,true);
                        str = "\"SquSum\"";
                        AddStringToBuffer(str,true);
                        str = "\"HiCalMean\"";
                        AddStringToBuffer(str,true);
                        str = "\"ExtraVal\"";
                        AddStringToBuffer(str,true);
                        str = "\"RMSECal\"";
                        AddStringToBuffer(str,true);
                        str = "\"TaiCalSDev\"";
                        AddStringToBuffer(str,true);
                        str = "\"xCalMean\"";
                        AddStringToBuffer(str,true);
                        str = "\"xCalSDev\"";
                        AddStringToBuffer(str,true);
                        str = "\"xCal\"";
                        AddStringToBuffer(str,true);
                        str = "\"yCalMean\"";
                        AddStringToBuffer(str,true);
                        str = "\"yCalSDev\"";
                        AddStringToBuffer(str,true);
                        str = "\"yCal\"";
                        AddStringToBuffer(str,true);
                        str = "\"Tai\"";
                        AddStringToBuffer(str,true);
                    }

                    // y variable names come from the y column headers. This code has no null check
                    // on y, so this branch needs a y matrix. For PLS1, names are separated by five
                    // spaces, or by a tab when a name starts a new line. Otherwise each name is
                    // padded to 20 characters as in the PCA list.
                    AddStringToBuffer("%YvarNames",true);
                    IMatrix yData = result.GetMatrix("y");
                    long yDataColumns = yData.GetSize(1);
                    for (int i = 0; i < yDataColumns; i++)
                    {
                        str = yData.GetHeader(1, 0, i) != null ? yData.GetHeader(1, 0, i).ToString() : "*";
                        str = "\"" + str + "\"";
                        if (METHOD == "PLS1")
                        {
                            if (i > 0 && i % 4 == 0)
                            {
                                buffer.Append(nl);
                                AddStringToBuffer(str, false);
                                AddStringToBuffer("	", false);
                            }
                            else
                            {
                                AddStringToBuffer(str, false);
                                AddStringToBuffer("     ", false);
                            }
                        }
                        else
                        {
                            if (i > 0 && i % 4 == 0)
                            {
                                buffer.Append(nl);
                                AddStringToBuffer(str, false);
                            }
                            else
                                AddStringToBuffer(str, false);
                            int left = 20 - str.Length;
                            for (int j = 0; j < left; j++)
                                AddStringToBuffer(" ", false);
                        }
                    }

                     // This line break ends the last line of y names before the x name list
                     // starts.
                     buffer.Append(nl);
                    AddStringToBuffer("%XvarNames", true);
                    yData = result.GetMatrix("x");
                    yDataColumns = yData.GetSize(1);
                    for (int i = 0; i < yDataColumns; i++)
                    {
                        str = yData.GetHeader(1, 0, i) != null ? yData.GetHeader(1, 0, i).ToString() : "*";
                        // Trailing whitespace is removed from x names before quoting. The y names
                        // above are quoted without trimming.
                        str = str.TrimEnd();
                        str = "\"" + str + "\"";
                        if (METHOD == "PLS1")
                        {
                            if (i > 0 && i % 4 == 0)
                            {
                                buffer.Append(nl);
                                AddStringToBuffer(str, false);
                                AddStringToBuffer("	", false);
                            }
                            else
                            {
                                AddStringToBuffer(str, false);
                                AddStringToBuffer("     ", false);
                            }
                        }
                        else
                        {
                            if (i > 0 && i % 4 == 0)
                            {
                                buffer.Append(nl);
                                AddStringToBuffer(str, false);
                            }
                            else
                                AddStringToBuffer(str, false);
                            int left = 20 - str.Length;
                            for (int j = 0; j < left; j++)
                                AddStringToBuffer(" ", false);
                        }
                        
                    }

                    buffer.Append(nl);
                    //Write Beta
                    float XVals = 0,
                            YVals = 0;
                    long maxPC;
                    int maxInt = 0;
                    // beta is indexed as (row, y column, component). Row 0 holds the intercept,
                    // and rows 1 and up hold the coefficients. The B block writes one line group
                    // per component using only y column 0, so its header gives pcs rows and one
                    // less than beta's row count as columns.
                    IMatrix beta = result.GetMatrix("beta");
                    if (beta != null)
                    {
                        YVals = result.GetMatrix("y").GetSize(1);
                        XVals = result.GetMatrix("y").GetSize(1);
                        maxPC = result.GetMatrix("x").GetSize(1);
                        maxInt = int.TryParse(result.GetMetadata("maxpcs"),out maxInt) == true ? maxInt : 0;
                        str = "%B";
                        AddStringToBuffer(str,false);
                        // For PLS1 the header is "%B" plus 15 spaces, then pcs, a tab and the
                        // coefficient count. Example: pcs 3 with 701 beta rows gives "3", a tab,
                        // and "700". For other methods the header is padded to 24 characters and
                        // the counts are separated by seven spaces.
                        if (METHOD == "PLS1")
                        {
                            int left = 16 - "B".Length;
                            for (int j = 0; j < left; j++)
                                AddStringToBuffer(" ", false);
                            AddStringToBuffer(pcs.ToString() + "	" + (beta.GetSize(0) - 1), true);
                        }
                        else
                        {
                            int left = 24 - ("B".Length + 1);
                            for (int j = 0; j < left; j++)
                                AddStringToBuffer(" ", false);
                            AddStringToBuffer(pcs.ToString() + "       " + (beta.GetSize(0) - 1), true);
                        }
                        
                        for (int i = 0; i < pcs; i++)
                        {
                            for (int j = 1; j < beta.GetSize(0); j++)
                            {
                                str = beta.IsNAN(j, 0, i) == false ? beta.GetElement(j, 0, i).ToString() : "m";
                                // Coefficients start at row 1, so (j - 1) % 5 puts a line break
                                // before the 6th, 11th and later coefficients of each component.
                                if (j > 1 && (j - 1) % 5 == 0)
                                    buffer.Append(nl);

                                if (str == "m")
                                    AddStringToBuffer("             m" + "	", false);
                                else
                                {
                                    float x;
                                    float.TryParse(str, out x);
                                    if (METHOD == "PLS1")
                                        AddStringToBuffer(x.ToString("0.0000000E+000") + "	", false);
                                    else
                                    {
                                        if (x > 0)
                                            AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", false);
                                        else
                                            AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", false);
                                    }
                                }
                            }
                            // Each component's coefficients end with a line break, so the B block
                            // ends on a new line. The "%B0" header therefore follows without a
                            // leading break.
                            buffer.Append(nl);
                        }
                    }

                    //Write B0
                    beta = result.GetMatrix("beta");
                    if (beta != null)
                    {
                        YVals = result.GetMatrix("y").GetSize(1);
                        XVals = result.GetMatrix("y").GetSize(1);
                        maxInt = int.TryParse(result.GetMetadata("maxpcs"),out maxInt) == true ? maxInt : 0;
                        // B0 writes the intercept, row 0 of y column 0, once per component. The
                        // header has pcs rows and 1 column, and each value starts on a new line.
                        str = "%B0";
                        AddStringToBuffer(str,false);
                        if (METHOD == "PLS1")
                        {
                            int left = 16 - "B0".Length;
                            for (int j = 0; j < left; j++)
                                AddStringToBuffer(" ", false);
                            AddStringToBuffer(pcs.ToString() + "	" + 1, false);
                        }
                        else
                        {
                            int left = 24 - ("B0".Length + 1);
                            for (int j = 0; j < left; j++)
                                AddStringToBuffer(" ", false);
                            AddStringToBuffer(pcs.ToString() + "       " + 1, false);
                        }
                        for (int i = 0; i < pcs; i++)
                        {
                           buffer.Append(nl);//Write data
                            str = beta.IsNAN(0, 0, i) == false ? beta.GetElement(0, 0, i).ToString() : "m";
                            if (str == "m")
                                AddStringToBuffer("             m" + "	", false);
                            else
                            {
                                float x;
                                float.TryParse(str, out x);
                                if (METHOD == "PLS1")
                                    AddStringToBuffer(x.ToString("0.0000000E+000") + "	", false);
                                else
                                {
                                    if (x > 0)
                                        AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", false);
                                    else
                                        AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", false);
                                }
                            }
                        }
                    }

                    // The Full variant writes the remaining 24 blocks in the order listed above.
                    // PLS1 uses layout 2, a tab with a three-digit exponent, and the other methods
                    // use layout 1.
                    if (type == "Full")
                    {
                        //Write xWeight
                        beta = result.GetMatrix("xweights");
                        if (beta != null)
                        {
                            YVals = result.GetMatrix("y").GetSize(1);
                            maxInt = 1;
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta,"xWeight",beta.GetSize(0),beta.GetSize(1),2);
                            else
                                AddMatrixToBuffer(beta,"xWeight",beta.GetSize(0),beta.GetSize(1),1);
                        }

                        //Write yWeight
                        beta = result.GetMatrix("yweights");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta,"yWeight",beta.GetSize(0),beta.GetSize(1),2);
                            else
                                AddMatrixToBuffer(beta, "yWeight", beta.GetSize(0), beta.GetSize(1),1);
                        }

                        //Write xCent
                        beta = result.GetMatrix("xmeans");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "xCent", beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "xCent", beta.GetSize(0), beta.GetSize(1), 1);
                        }

                        //Write yCent
                        beta = result.GetMatrix("ymeans");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "yCent", beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "yCent", beta.GetSize(0), beta.GetSize(1), 1);
                        }
                        
                        //Write ResXValTot data
                        beta = result.GetMatrix("resxtot");
                        if (beta != null)
                        {
                            // This header is built by hand. For PLS1, "%ResXValTot" plus 6 spaces
                            // is followed by a tab separating pcs+1 from 1. Otherwise it is padded
                            // to 24 characters with seven spaces between the counts.
                            buffer.Append(nl);
                            str = "ResXValTot";
                            AddStringToBuffer("%" + str,false);
                            if (METHOD == "PLS1")
                            {
                                int left = 16 - str.Length;
                                for (int j = 0; j < left; j++)
                                    AddStringToBuffer(" ", false);
                                AddStringToBuffer((pcs + 1) + "	" + 1, true);
                            }
                            else
                            {
                                int left = 24 - (str.Length + 1);
                                for (int j = 0; j < left; j++)
                                    AddStringToBuffer(" ", false);
                                AddStringToBuffer((pcs + 1) + "       " + 1, true);
                            }

                            // Column 1 of rows 0 through pcs is written one value per line. Only
                            // the final value, at i == pcs, has no line break after it.
                            for (int i = 0; i < pcs+1; i++)
                            {
                                str = beta.IsNAN(i, 1) == false ? beta.GetElement(i, 1).ToString() : "m";
                                float x;
                                float.TryParse(str, out x);
                                if (i < pcs)
                                {
                                    if (METHOD == "PLS1")
                                        AddStringToBuffer(x.ToString("0.0000000E+000") + "	", true);
                                    else
                                    {
                                        if (x > 0)
                                            AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", true);
                                        else
                                            AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", true);
                                    }
                                }
                                else
                                {
                                    if (METHOD == "PLS1")
                                        AddStringToBuffer(x.ToString("0.0000000E+000") + "	", false);
                                    else
                                    {
                                        if (x > 0)
                                            AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", false);
                                        else
                                            AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", false);
                                    }
                                }
                            }
                        }

                       //Write ResXCalVar data
                        beta = result.GetMatrix("resxcalvar");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "ResXCalVar", pcs+1, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "ResXCalVar", pcs+1, beta.GetSize(1), 1);

                        }

                        //Write ResXValVar data
                        beta = result.GetMatrix("resxvalvar");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "ResXValVar", pcs+1, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "ResXValVar", pcs+1, beta.GetSize(1), 1);
                        }

                        //Write ResYValVar data
                        beta = result.GetMatrix("resyvalvar");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "ResYValVar", pcs+1, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "ResYValVar", pcs+1, beta.GetSize(1), 1);
                        }
                        //ResXCalSamp
                        beta = result.GetMatrix("resxcalsamp");
                        if (beta != null)
                        {
                            beta = ELROTIA.Interfaces.Matrix.Transpose(beta);
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "ResXCalSamp", pcs+1, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "ResXCalSamp", pcs+1, beta.GetSize(1), 1);
                        }

                        //Write Pax data
                        beta = result.GetMatrix("xloadings");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "Pax", pcs, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "Pax", pcs, beta.GetSize(1), 1);
                        }

                       //Write Wax data
                        beta = result.GetMatrix("loadingweights");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "Wax", pcs, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "Wax", pcs, beta.GetSize(1), 1);
                        }

                       //Write Qay data
                        beta = result.GetMatrix("yloadings");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "Qay", pcs, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "Qay", pcs, beta.GetSize(1), 1);
                        }
                        
                        //Write SquSum
                        beta = result.GetMatrix("squsum");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "SquSum", beta.GetSize(0), pcs, 2);
                            else
                                AddMatrixToBuffer(beta, "SquSum", beta.GetSize(0), pcs, 1);
                        }

                        //Write HiCalMean
                        beta = result.GetMatrix("sampleleverage");
                        if (beta != null)
                        {
                            buffer.Append(nl);
                            str = "HiCalMean";
                            AddStringToBuffer("%" + str,false);
                            if (METHOD == "PLS1")
                            {
                                int left = 16 - str.Length;
                                for (int j = 0; j < left; j++)
                                    AddStringToBuffer(" ", false);
                                AddStringToBuffer(pcs.ToString() + "	" + 1, true);
                            }
                            else
                            {
                                int left = 24 - (str.Length + 1);
                                for (int j = 0; j < left; j++)
                                    AddStringToBuffer(" ", false);
                                AddStringToBuffer(pcs.ToString() + "       " + 1, true);
                            }
                            // For each of the first pcs columns of the leverage matrix, x is the
                            // column sum divided by the row count. Missing entries add 0 but still
                            // count as rows. Example: 0.1, missing and 0.3 give (0.1 + 0 + 0.3) /
                            // 3 ≈ 0.1333.
                            float x = 0;
                            for (int i = 0; i < pcs; i++)
                            {
                                x = 0;
                                for (int j = 0; j < beta.GetSize(0); j++)
                                {
                                    float y = beta.IsNAN(j, i) == false ? (float)beta.GetElement(j, i) : 0;
                                    x += y;
                                }
                                x = x / beta.GetSize(0);
                                if (METHOD == "PLS1")
                                    str = x.ToString("0.0000000E+000");
                                else
                                {
                                    if(x > 0)
                                        str = " 0" + x.ToString(".0000000E+00");
                                    else 
                                        str = " " + x.ToString(".0000000E+00");
                                }
                                // Line breaks separate the averages, and the last one has none.
                                // This matches the convention that each block ends without a
                                // trailing break.
                                if (i < pcs - 1)
                                    AddStringToBuffer(str,true);
                                else
                                    AddStringToBuffer(str,false);
                            }
                        }

                        //Write ExtraVal data
                        beta = result.GetMatrix("extraval");
                        if (beta != null)
                        {
                            buffer.Append(nl);
                            str = "%ExtraVal";
                            AddStringToBuffer(str,false);
                            if (METHOD == "PLS1")
                            {
                                int left = 16 - "ExtraVal".Length;
                                for (int j = 0; j < left; j++)
                                    AddStringToBuffer(" ", false);
                                AddStringToBuffer(pcs.ToString() + "	" + beta.GetSize(1), false);
                            }
                            else
                            {
                                int left = 24 - ("ExtraVal".Length + 1);
                                for (int j = 0; j < left; j++)
                                    AddStringToBuffer(" ", false);
                                AddStringToBuffer(pcs.ToString() + "       " + beta.GetSize(1), false);
                            }

                            // ExtraVal is three-dimensional. For each index k of the third
                            // dimension, pcs rows are written, each starting on a new line with
                            // five values per line. The header gives pcs and the column count but
                            // not the size of the third dimension, so the groups for each k follow
                            // each other under one header.
                            for (int k = 0; k < beta.GetSize(2); k++)
                            {
                                for (int i = 0; i < pcs; i++)
                                {
                                    buffer.Append(nl);
                                    for (int j = 0; j < beta.GetSize(1); j++)
                                    {
                                        //Write data
                                        str = beta.IsNAN(i, j, k) == false ? beta.GetElement(i, j, k).ToString() : "m";
                                        if (j > 0 && j % 5 == 0)
                                            buffer.Append(nl);

                                        if (str == "m")
                                            AddStringToBuffer("             m" + "	", false);
                                        else
                                        {
                                            float x;
                                            float.TryParse(str, out x);
                                            if (METHOD == "PLS1")
                                                AddStringToBuffer(x.ToString("0.0000000E+000") + "	", false);
                                            else
                                            {
                                                if (x > 0)
                                                    AddStringToBuffer(" 0" + x.ToString(".0000000E+00") + " ", false);
                                                else
                                                    AddStringToBuffer(" " + x.ToString(".0000000E+00") + " ", false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //Write RMSECal
                        beta = result.GetMatrix("rmsecal");
                        if (beta != null)
                        {
                            // The RMSECal matrix is wrapped in MatrixTransWrapper with a range
                            // string of "2-" plus its row count, for example "2-11" for 11 rows.
                            // The block uses pcs rows and the wrapper's column count.
                            IMatrix transposedmatrix = new MatrixTransWrapper(beta, "2-" + beta.GetSize(0), null);
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(transposedmatrix, "RMSECal", pcs, transposedmatrix.GetSize(1),2);
                            else
                                AddMatrixToBuffer(transposedmatrix, "RMSECal", pcs, transposedmatrix.GetSize(1),1);
                            
                        }

                       //Write TaiCalSDev
                        beta = result.GetMatrix("scores");
                        // As in the PCA branch, the scores are used without a null check, so a PLS
                        // Full export needs them. The first pcs standard deviations are written as
                        // a pcs x 1 block.
                        beta = ELROTIA.Interfaces.Matrix.Transpose(beta);
                        ELROTIA.Interfaces.TMatrix tempMat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(beta);
                        ELROTIA.Interfaces.TMatrix ret1 = ELROTIA.Interfaces.Matrix.AllocateTMatrix(beta.GetSize(0),1);
                        stddev(tempMat,1,ret1);
                        beta = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(ret1);
                        if (METHOD == "PLS1")
                            AddMatrixToBuffer(beta, "TaiCalsDev", pcs, beta.GetSize(1),2);
                        else
                            AddMatrixToBuffer(beta, "TaiCalsDev", pcs, beta.GetSize(1),1);

                       //Write xCalMean
                        beta = result.GetMatrix("xmeans");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "xCalMean", beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "xCalMean", beta.GetSize(0), beta.GetSize(1), 1);
                        }

                       //Write xCalSDev
                        beta = result.GetMatrix("x");
                        if (beta != null)
                        {
                            tempMat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(beta);
                            ret1 = ELROTIA.Interfaces.Matrix.AllocateTMatrix(1, beta.GetSize(1));
                            stddev(tempMat, 0, ret1);
                            beta = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(ret1);
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "xCalSDev", beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "xCalSDev", beta.GetSize(0), beta.GetSize(1), 1);
                        }

                        //Write xCal
                        beta = result.GetMatrix("x");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "xCal",beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "xCal", beta.GetSize(0), beta.GetSize(1), 1);
                        }

                        //Write yCalMean
                        beta = result.GetMatrix("ymeans");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "yCalMean",beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "yCalMean",beta.GetSize(0), beta.GetSize(1), 1);
                        }

                       //Write yCalSDev
                        beta = result.GetMatrix("y");
                        if (beta != null)
                        {
                            // yCalSDev reduces y with stddev mode 0 into a 1 x column-count row,
                            // the same way xCalSDev is built from x.
                            tempMat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(beta);
                            ret1 = ELROTIA.Interfaces.Matrix.AllocateTMatrix(1, beta.GetSize(1));
                            stddev(tempMat, 0, ret1);
                            beta = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(ret1);
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "yCalSDev", beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "yCalSDev", beta.GetSize(0), beta.GetSize(1), 1);
                        }

                       //Write yCal
                        beta = result.GetMatrix("y");
                        if (beta != null)
                        {
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "yCal", beta.GetSize(0), beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "yCal", beta.GetSize(0), beta.GetSize(1), 1);
                        }

                        //Write Tai
                        beta = result.GetMatrix("scores");
                        if (beta != null)
                        {
                            beta = ELROTIA.Interfaces.Matrix.Transpose(beta);
                            if (METHOD == "PLS1")
                                AddMatrixToBuffer(beta, "Tai", pcs, beta.GetSize(1), 2);
                            else
                                AddMatrixToBuffer(beta, "Tai", pcs, beta.GetSize(1), 1);
                        }
                    }
                }
                #endregion
                // File.WriteAllText creates or overwrites the file with the whole buffer in UTF-8.
                // An I/O exception propagates to the caller before the audit runs, and the buffer
                // is then left assigned until the next export replaces it.
                System.IO.File.WriteAllText(filename, buffer.ToString());

                string actionDescription = string.Empty;
                // Example audit text: variant "Full", model type "pls" and pcs 3 give: Exported a
                // full "pls" model with 3 pc as ASCII model file to the chosen path.
                string dataType = result.GetMetadata("modeltype") == null ? string.Empty : result.GetMetadata("modeltype");
                if(dataType != null)
                {
                    actionDescription = actionDescription + "Exported a " + type.ToLower() + " \"" + dataType +
                                    "\" model with " + pcs + " pc as ASCII model file to " + filename;
                    app.Audit(actionDescription);
                }
                // The buffer is released after a successful write, so the string builder does not
                // outlive the export.
                buffer = null;
            }
        }

        /// <summary>
        /// This function returns the short name of the plugin
        /// <para>Excute when you need a short name of the plugin</para>
        /// </summary>
        /// <returns>Return the short name of the plugin</returns>
        public string GetShortName()
        {
            // A fixed short name. No state is read.
            return "ASCII model file writer";
        }
        /// <summary>
        /// This function returns the description of the plugin
        /// <para>Excute when you need a description of the plugin</para>
        /// </summary>
        /// <returns>Return the description of the plugin</returns>
        public string GetDescription()
        {
            // A fixed description naming the *.AMO extension, which matches the save dialog's
            // filter.
            return "Writes ASCII model files(*.AMO)";
        }
        /// <summary>
        /// This function returns the menu text of the plugin
        /// <para>Excute when you need the menu text of the plugin</para>
        /// </summary>
        /// <returns>Return the menu text of the plugin</returns>
        public string GetMenuText()
        {
            // In Windows Forms menu text, the ampersand marks the following character, "A", as the
            // access key and is not shown.
            return "&ASCII-MOD...";
        }
        /// <summary>
        /// This function returns the hint text of the plugin
        /// <para>Excute when you need the hint text of the plugin</para>
        /// </summary>
        /// <returns>Return the hint text of the plugin</returns>
        public string GetHintText()
        {
            // A fixed hint text. No state is read.
            return "Exports ASCII model files";
        }

        /// <summary>
        /// This function is called when the plugin is initialized
        /// <para>Excute when the plugin is been initialized</para>
        /// </summary>
        /// <param name="app">An instance of the IApplication interface</param>
        /// <returns>Return true if the initialize is successful, false otherwise</returns>
        public bool Initialize(IApplication app)
        {
            // This is the only place app is assigned. WriteData and ExportAsciiModel use it, so
            // Initialize has to run before the export is triggered.
            this.app = app;
            return true;
        }
        /// <summary>
        /// This function not used!
        /// </summary>
        /// <param name="type"></param>
        public void Refresh(Dictionary<string, string> type)
        {

        }
        /// <summary>
        /// This function is called when the plugin is been terminated
        /// <para>Excute when the plugin is been terminated</para>
        /// </summary>
        public void Terminate()
        {
        }

        /// <summary>
        /// This function get the version of the plugin
        /// <para>Excute when need to get the version of the plugin</para>
        /// </summary>
        /// <returns>Return the version of the plugin</returns>
        public string GetVersion()
        {
            // A fixed version string. No state is read.
            return "1.0";
        }
        /// <summary>
        /// This function gets the plugin icon
        /// <para>Excute when need to get the plugin icon</para>
        /// </summary>
        /// <returns>An instance of the icon</returns>
        public System.Drawing.Image GetIcon()
        {
            // Returns the 16-pixel icon image from the project's resources.
            return Resources.ascii_mode_16;
        }
        /// <summary>
        /// Active the plugin
        /// </summary>
        /// <param name="parameter">Parameter that defines the action</param>
        /// <returns>Return true if the action is sucessful, false otherwise</returns>
        public bool Activate(Dictionary<string, string> parameter)
        {
            // Returns true without doing anything. The export itself happens only in WriteData.
            return true;
        }
    }
}
