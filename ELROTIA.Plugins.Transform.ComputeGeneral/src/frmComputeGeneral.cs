/*
 * Computes new values for rows, columns or header entries of a matrix from a typed arithmetic
 * expression, and returns a modified copy. The data selector supplies the source matrix and
 * optional row and column ranges. The selection-type radio buttons fix the prefix used in targets
 * and operands (S for rows, V for columns, X for every column, RH and CH for header entries), and
 * SampleCheckChange fills the target list to match. On OK the target and expression are joined as
 * "target=expression" and EvaluateExpression turns them into a list of ResultValue cells. Only
 * when none of them carries an error is the source cloned, given metadata, written with the
 * results and exposed through OutputMatrix. Applied expressions are kept in a ten-entry recent
 * list stored in the application configuration and offered in the expression box when the form
 * next loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmComputeGeneral : Form
    {
        /// <summary>
        /// Prefixes for targets and operands: S names a row (sample), V a column (variable), X
        /// stands for each column in turn, and RH and CH name row-header and column-header entries.
        /// EvaluateExpression rewrites RH to V and CH to S, so header expressions reuse the row and
        /// column parsing.
        /// </summary>
        public const string ROWSTRING = "S";
        public const string COLUMNSTRING = "V";
        public const string ALLSTRING = "X";
        public const string ROWHEADERSTRING = "RH";
        public const string COLUMNHEADRSTRING = "CH"; 
        /// <summary>
        /// Transformation name written into the output metadata, the origin text and the audit
        /// message.
        /// </summary>
        private string transformation = "ComputeGeneral";
        private string creator = string.Empty;
        private string version = string.Empty;
        private string[] operatorArr;
        private IApplication app;
        /// <summary>
        /// Stays null until OK applies a result list without errors; it then holds a clone of
        /// parentMatrix carrying the computed values.
        /// </summary>
        private IMatrix outputMatrix;
        /// <summary>
        /// Source matrix, set only when the data selector raises MatrixSelectionChanged; it is null
        /// until then.
        /// </summary>
        private IMatrix parentMatrix;
        private List<int> rowRange;
        private List<int> columnRange;
        private TooltipCtrl unscToolTipControl;

        /// <summary>
        /// Recently applied full "target=expression" strings, oldest first. Their order becomes the
        /// item0, item1, ... configuration keys.
        /// </summary>
        Queue<string> MRUlist = new Queue<string>();
        /// <summary>
        /// Capacity of MRUlist; SaveRecentFile drops the oldest entries beyond it.
        /// </summary>
        const int MRUnumber = 10;
        /// <summary>
        /// Win32 hit-test code for the title-bar help button, checked in WndProc.
        /// </summary>
        const int HTHELP = 0x15;
        /// <summary>
        /// Win32 message for a mouse press on the window's non-client area, such as the title bar.
        /// </summary>
        const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Returns the same matrix reference chosen in the data selector.
        /// </summary>
        public IMatrix InputMatrix
        {
            get
            {
                return this.parentMatrix;
            }
        }
        /// <summary>
        /// Both ranges come straight from the selector. Null means no range was chosen, which the
        /// computations treat as the whole dimension.
        /// </summary>
        public MatrixColumnRange SelectedcolumnRange
        {
            get
            {
                return this.unscDataSelector.SelectedColumnRange;
            }
        }

        public MatrixRowRange SelectedrowRange
        {
            get
            {
                return this.unscDataSelector.SelectedRowRange;
            }
        }

        /// <summary>
        /// Read by the caller after the dialog returns OK.
        /// </summary>
        public IMatrix OutputMatrix
        {
            get
            {
                return outputMatrix;
            }
        }

        /// <summary>
        /// Parser shared across evaluations. CreateExpression prepares the right-hand side with its
        /// operand names, then GetResult is called once per row or column with the operand values
        /// filled in.
        /// </summary>
        MathExpressionBuilder mExpression;

        /// <summary>
        /// Only stores its arguments. The selector, tooltip control and expression parser are set
        /// up in Form1_Load, so members that use them need the form to have loaded.
        /// </summary>
        public frmComputeGeneral(IApplication app, string Creator, string Version)
        {
            InitializeComponent();
            this.creator = Creator;
            this.version = Version;
            this.app = app;
            this.operatorArr = new string[] { "+", "-", "*", "/", "(", ")" };
        }

        /// <summary>
        /// Fills the expression combo with the right-hand sides of stored entries and rebuilds
        /// MRUlist from the full strings. Each value is split on "=" with empty pieces dropped, so
        /// "V4=V1*2" shows as "V1*2". Any exception ends loading without a message, for example a
        /// value with no "=" that leaves no second piece. Entries added before the failure stay.
        /// </summary>
        private void LoadRecentList()
        {
            this.MRUlist.Clear();
            try
            {
                Dictionary<string,string> mruConfigs = this.app.GetConfiguration("ELROTIA.Plugins.Transform.ComputeGeneral");
                foreach( KeyValuePair<string, string> item in mruConfigs)
                {
                    string[] expression = item.Value.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    this.cmbExpression.Items.Add(expression[1]);
                    this.MRUlist.Enqueue(item.Value);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds exp unless it is already present, so a repeated expression keeps its old position.
        /// It then trims from the oldest end down to MRUnumber and saves the list under keys item0
        /// upward. With eleven entries the first is dequeued and the other ten are saved as item0
        /// to item9. The combo items are cleared here and are refilled only by LoadRecentList on
        /// the next load.
        /// </summary>
        private void SaveRecentFile(string exp)
        {
            this.cmbExpression.Items.Clear();
            if (!this.MRUlist.Contains(exp))
                this.MRUlist.Enqueue(exp);
            while (this.MRUlist.Count > MRUnumber)
                this.MRUlist.Dequeue();
            int index = 0;
            Dictionary<string, string> newMRUconfigs = new Dictionary<string, string>();
            foreach (string item in this.MRUlist)
            {
                newMRUconfigs.Add(string.Format("item{0}",index++), item);
            }
            if (newMRUconfigs.Count > 0)
            {
                this.app.SaveConfiguration("ELROTIA.Plugins.Transform.ComputeGeneral", newMRUconfigs);
            }
        }

        /// <summary>
        /// Form load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Created here, so tooltips are shown only once the form has loaded.
            this.unscToolTipControl = new TooltipCtrl();
            // Without an open project the selector is not initialised and every input is disabled,
            // which leaves only Cancel usable.
            if (this.app.GetProject() != null)
            {
                this.unscDataSelector.Initialize(this.app);
            }
            else
            {
                unscDataSelector.Enabled = false;
                this.btnOK.Enabled = false;
                this.grpExpression.Enabled = false;
                this.grpSelectionType.Enabled = false;
            }
            // OK always starts disabled. It is enabled later by typing an expression, or by
            // Validatedata once numeric data is selected.
            if (this.btnOK.Enabled)
                this.btnOK.Enabled = false;
            this.mExpression = new MathExpressionBuilder();

            LoadRecentList();
        }

        /// <summary>
        /// expression build event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExpressionBuilder_Click(object sender, EventArgs e)
        {
            // Nothing is offered until a matrix has been chosen in the selector.
            if (this.parentMatrix == null)
                return;
            // elementType tells the builder which kind of target to offer: 0 rows, 1 columns, 2
            // all, 3 row headers, 4 column headers. listRange is filled only for rows and columns
            // and stays null for the others.
            int elementType = -1;
            List<int> listRange = null;

            if (this.rbtnSample.Checked)
            {
                if (this.unscDataSelector.SelectedRowRange != null)
                {
                    listRange = this.unscDataSelector.SelectedRowRange.GetList();
                }
                else
                {
                    // With no selected range, every row is listed through a "1-n" range string;
                    // for 5 rows the string is "1-5".
                    listRange = RangeParserControl.GetList(string.Format("1-{0}",this.parentMatrix.GetSize(0)));
                }
                elementType = 0;
            }
            else if (this.rbtnVariable.Checked)
            {
                if (this.unscDataSelector.SelectedColumnRange != null)
                {
                    listRange = this.unscDataSelector.SelectedColumnRange.GetList();
                }
                else
                {
                    // Same fallback for columns, using the column count.
                    listRange = RangeParserControl.GetList(string.Format("1-{0}",this.parentMatrix.GetSize(1)));
                }
                elementType = 1;
            }
            else if (this.rbtnAllType.Checked)
            {
                elementType = 2;
            }
            else if (this.rbtnRowHeader.Checked)
            {
                elementType = 3;
            }
            else if (this.rbtnColumnHeader.Checked)
            {
                elementType = 4;
            }
            // The builder returns one full "target=expression" line. It is applied only when
            // splitting on "=" gives exactly two parts, so "V4=V1*2" puts "V4" in the target box
            // and "V1*2" in the expression box.
            using (frmExpressionBuilder frm = new frmExpressionBuilder(this.app, this.parentMatrix, elementType, listRange))
            {

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    string expression = frm.ExpressionText; // S6=S3+S4;
                    string[] arr = expression.Split(new string[] { "=" }, StringSplitOptions.None);
                    if (arr.Length == 2)
                    {
                        arr[0] = arr[0].Trim();
                        this.cmbSelection.Text = arr[0];
                        this.cmbExpression.Text = arr[1].Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Evaluate expression
        /// </summary>
        /// <param name="text"></param>
        /// <param name="type">Column or Row</param>
        /// <returns></returns>
        private List<ResultValue> EvaluateExpression(string text, string type)
        {
            // Returns one ResultValue per computed cell, or a single entry with hasError set and a
            // message. When the target is blank the list comes back empty. Any exception during
            // parsing or evaluation is caught at the end and reported as "Undefined variable".
            List<ResultValue> results = new List<ResultValue>();

            try
            {
                // The culture's decimal separator is rewritten to "." first and its list separator
                // to "," second. For a culture using "," for
                // decimals and ";" for lists, "S1*1,5;2" becomes "S1*1.5,2". If the order were
                // swapped, the commas produced from ";" would then be turned into dots.
                string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                string listSeparator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
                text = text.Replace(decimalSeparator, ".");
                text = text.Replace(listSeparator, ",");


                bool isExpressionValid = true;
                bool isAllType = false;
                bool rowHeaderType = false;
                bool columnHeaderType = false;
                List<int> types = null;
                int numberofVariable = 0;
                // Right-hand side: everything after the first "=". In "V3 = V1+V2" it is "V1+V2".
                string expressionText = text.Substring(text.IndexOf("=") + 1, text.Length - text.IndexOf("=") - 1).Trim();
                // types lists the positions each result is computed for, and numberofVariable is
                // the largest operand number accepted. For S, types are the selected or all
                // columns and operand numbers go up to the row count. For V, X and RH, types are
                // rows and operand numbers are checked against the column count. CH mirrors S.
                if (string.Compare(type, ROWSTRING, true) == 0)
                {
                    if (this.unscDataSelector.SelectedColumnRange != null)
                    {
                        types = this.unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else
                    {
                        types = RangeParserControl.GetList(string.Format("1-{0}", this.parentMatrix.GetSize(1)));
                    }
                    numberofVariable = (int)this.parentMatrix.GetSize(0);
                }
                else if (string.Compare(type, COLUMNSTRING, true) == 0)
                {
                    if (this.unscDataSelector.SelectedRowRange != null)
                    {
                        types = this.unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        types = RangeParserControl.GetList(string.Format("1-{0}", this.parentMatrix.GetSize(0)));
                    }
                    numberofVariable = (int)this.parentMatrix.GetSize(1);
                }
                else if (string.Compare(type, ALLSTRING, true) == 0)
                {
                    if (this.unscDataSelector.SelectedRowRange != null)
                    {
                        types = this.unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        types = RangeParserControl.GetList(string.Format("1-{0}", this.parentMatrix.GetSize(0)));
                    }
                    numberofVariable = (int)this.parentMatrix.GetSize(1);
                    isAllType = true;
                }
                else if (string.Compare(type, ROWHEADERSTRING, true) == 0)
                {
                    if (this.unscDataSelector.SelectedRowRange != null)
                    {
                        types = this.unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        types = RangeParserControl.GetList(string.Format("1-{0}", this.parentMatrix.GetSize(0)));
                    }
                    // Row-header operands are rewritten into column form, so "RH1+RH2" becomes
                    // "V1+V2", and type becomes V so the shared scanner accepts them.
                    // rowHeaderType later switches the lookup from cells to header entries.
                    numberofVariable = (int)this.parentMatrix.GetSize(1);
                    rowHeaderType = true;
                    type = COLUMNSTRING;
                    expressionText = Regex.Replace(expressionText, ROWHEADERSTRING, COLUMNSTRING, RegexOptions.IgnoreCase);                    
                }
                else if (string.Compare(type, COLUMNHEADRSTRING, true) == 0)
                {
                    if (this.unscDataSelector.SelectedColumnRange != null)
                    {
                        types = this.unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else
                    {
                        types = RangeParserControl.GetList(string.Format("1-{0}", this.parentMatrix.GetSize(1)));
                    }
                    numberofVariable = (int)this.parentMatrix.GetSize(0);
                    // Mirror of the row-header case: "CH" becomes "S" and columnHeaderType makes
                    // the lookup read column-header entries.
                    columnHeaderType = true;
                    type = ROWSTRING;
                    expressionText = Regex.Replace(expressionText, COLUMNHEADRSTRING, ROWSTRING, RegexOptions.IgnoreCase);   
                }

                // Target before "=". A one-character target such as X applies to every selected
                // column, or to all columns when none is selected. A longer target yields a single
                // zero-based position taken from its digits.
                string targetText = text.Substring(0, text.IndexOf("=")).Trim();
                List<int> selections = new List<int>();
                if (targetText.Length == 1)
                {
                    if (this.unscDataSelector.SelectedColumnRange != null)
                    {
                        selections = this.unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else
                    {
                        for (int i = 0; i < this.parentMatrix.GetSize(1); i++)
                        {
                            selections.Add(i);
                        }
                    }

                }
                else if (targetText.Length > 1)
                {
                    // Digits are collected wherever they appear, so "V12" and "RH12" both give 11.
                    // A target without digits makes Convert.ToInt32 throw on the empty string, and
                    // the catch turns that into an error result.
                    char[] arr = new char[targetText.Length];
                    targetText.CopyTo(0, arr, 0, arr.Length);
                    StringBuilder sb = new StringBuilder(string.Empty);
                    for (int j = 0; j < arr.Length; j++)
                    {
                        if (Char.IsNumber(arr[j]))
                        {
                            sb.Append(arr[j]);
                        }
                    }
                    int position = Convert.ToInt32(sb.ToString()) - 1;
                    selections.Add(position);
                }              
                // dic maps each operand name found (such as "V1") to its value as text. It is
                // created once for all targets, so names found for earlier targets remain in it.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int t = 0; t < selections.Count; t++)
                {
                    string expression = expressionText;
                    // For X, each X in the expression is replaced by the current column. With
                    // selections[t] = 2 the text "X*2" becomes "V3*2", which is then parsed as a
                    // column expression.
                    if (isAllType == true)
                    {
                        expression = Regex.Replace(expression, ALLSTRING, string.Format("V{0}", (selections[t] + 1)), RegexOptions.IgnoreCase);
                        type = COLUMNSTRING;
                    }
                    // Scans one character at a time. The type letter starts an operand and the
                    // digits that follow build its number. The next non-blank character, or the
                    // end of the text, closes the operand and adds its name to dic. With type V,
                    // "V1+V2*2" yields V1 and V2; the literal 2 is not an operand because no V
                    // precedes it.
                    StringReader sr = new StringReader(expression);
                    int s = -1;
                    bool isVariable = false;
                    string variableName = string.Empty;

                    string variableSample = string.Empty;
                    int index = 0;
                    while ((s = sr.Read()) != -1)
                    {
                        index++;
                        char c = (char)s;
                        if (Char.IsLetter(c) && string.Compare(type, c.ToString(), true) == 0)
                        {
                            isVariable = true;
                            variableName = string.Empty;
                        }
                        else if (Char.IsDigit(c) && isVariable == true)
                        {
                            variableName = variableName + c.ToString();
                            // A digit that is the last character closes the operand here, since no
                            // later character will.
                            if (index == expression.Length)
                            {
                                string key = string.Format("{0}{1}", type, variableName);
                                if (!dic.ContainsKey(key))
                                {
                                    dic.Add(key, "");                                   
                                }
                                else
                                {
                                    dic[key] = "";  
                                }
                            }
                            // Checked on every digit. With 4 columns, "V5" fails as soon as the 5
                            // is read, and "V12" fails on its second digit.
                            if (variableName.CompareTo(string.Empty) != 0 && Convert.ToInt32(variableName) > numberofVariable)
                            {
                                isExpressionValid = false;
                                break;
                            }
                        }
                        else if (!Char.IsSeparator(c)  && !Char.IsWhiteSpace(c))
                        { 
                            // Reached for operators, other letters, or digits with no prefix. A
                            // pending operand is closed; anything else is collected into
                            // variableSample.
                            if (string.Compare(variableName, string.Empty, true) != 0)
                            {
                                string key = string.Format("{0}{1}", type, variableName);
                                if (!dic.ContainsKey(key))
                                {
                                    dic.Add(key, "");
                                }
                                else
                                {
                                    dic[key] = "";
                                }
                                if (variableName.CompareTo(string.Empty) != 0 && Convert.ToInt32(variableName) > numberofVariable)
                                {
                                    isExpressionValid = false;
                                    break;
                                }
                            }
                            else
                            {
                                variableSample = variableSample + c.ToString();
                            }
                            isVariable = false;
                            variableName = string.Empty;
                        }
                    }
                    // An out-of-range operand makes the whole evaluation fail with one error
                    // entry, discarding results from earlier targets.
                    if (isExpressionValid == false)
                    {
                        results.Clear();
                        ResultValue value = new ResultValue();
                        value.hasError = true;
                        value.value = "Undefined variable";
                        results.Add(value);
                        return results;
                    }
                    else
                    {
                        // If CreateExpression reports errors, the first one is returned as the
                        // only result.
                        this.mExpression.CreateExpression(expression, dic);
                        if (this.mExpression.Errors.Count > 0)
                        {
                            results.Clear();
                            ResultValue value = new ResultValue();
                            value.hasError = true;
                            value.value = this.mExpression.Errors[0];
                            results.Add(value);
                            return results;
                        }
                        else
                        {
                            // One result per entry of types. Each operand's number is taken from
                            // its key (key "V12" gives 12), its value is looked up for that row or
                            // column and stored in dic as text, and GetResult evaluates the
                            // expression with those values.
                            for (int i = 0; i < types.Count; i++)
                            {
                                string[] keys = new string[dic.Count];
                                dic.Keys.CopyTo(keys, 0);
                                for (int index1 = 0; index1 < keys.Length; index1++)
                                {
                                    int temp = Convert.ToInt32(keys[index1].Replace(type, string.Empty));
                                    object evaluatedvalue = null;
                                    // Column operands read the cell at row types[i] and column
                                    // n-1, or, for RH, row-header entry n-1 at row types[i]. Row
                                    // operands read row n-1 at column types[i], or, for CH,
                                    // column-header entry n-1. If n exceeds the checked size, the
                                    // value stays empty.
                                    if (string.Compare(type, COLUMNSTRING, true) == 0)
                                    {
                                        if (rowHeaderType)
                                        {
                                            if (this.parentMatrix.GetSize(0) >= temp)
                                            {
                                                evaluatedvalue = this.parentMatrix.GetHeader(0, Convert.ToInt32(temp) - 1, types[i]);
                                            }
                                        }
                                        else
                                        {
                                            if (this.parentMatrix.GetSize(1) >= temp)
                                            {
                                                evaluatedvalue = this.parentMatrix.GetElement(types[i], Convert.ToInt32(temp) - 1);
                                            }
                                        }
                                    }
                                    else if (string.Compare(type, ROWSTRING, true) == 0)
                                    {
                                        if (columnHeaderType)
                                        {
                                            if (this.parentMatrix.GetSize(1) >= temp)
                                            {
                                                evaluatedvalue = this.parentMatrix.GetHeader(1, Convert.ToInt32(temp) - 1, types[i]);
                                            }
                                        }
                                        else
                                        {
                                            if (this.parentMatrix.GetSize(0) >= temp)
                                            {
                                                evaluatedvalue = this.parentMatrix.GetElement(Convert.ToInt32(temp) - 1, types[i]);
                                            }
                                        }
                                    }
                                    string value = evaluatedvalue == null ? string.Empty : evaluatedvalue.ToString();
                                    dic[keys[index1]] = value;
                                }
                                string result = this.mExpression.GetResult(dic);
                                ResultValue rv = new ResultValue();
                                // Positions are zero-based. For S, the target row pairs with
                                // column types[i]. For V, including X once it has been rewritten
                                // to V, the target column pairs with row types[i]. Header modes
                                // arrive here as V or S, and btnOK maps row and column onto header
                                // arguments.
                                if (string.Compare(type, ROWSTRING, true) == 0)
                                {
                                    rv.hasError = false;
                                    rv.column = types[i];
                                    rv.row = selections[t];
                                    rv.value = result;
                                }
                                else if (string.Compare(type, COLUMNSTRING, true) == 0)
                                {
                                    rv.hasError = false;
                                    rv.column = selections[t];
                                    rv.row = types[i];
                                    rv.value = result;
                                }
                                else if (string.Compare(type, ALLSTRING, true) == 0)
                                {
                                    rv.hasError = false;
                                    rv.column = selections[t];
                                    rv.row = types[i];
                                    rv.value = result;
                                }
                                results.Add(rv);
                            }
                        }
                    }
                }
                return results;
            }
            catch
            {
                // Any exception, such as an unparsable number or a failure thrown while
                // evaluating, becomes a single "Undefined variable" error.
                results.Clear();
                ResultValue value = new ResultValue();
                value.hasError = true;
                value.value = "Undefined variable";
                results.Add(value);
                return results;
            }
        }

        /// <summary>
        /// OK button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Rebuilds the full string; target "V3" and expression "V1+V2" give "V3=V1+V2". It is
            // then evaluated with the prefix of the checked selection type.
            string expression = this.cmbSelection.Text + "=" + this.cmbExpression.Text;
            List<ResultValue> results = null;
            if (this.rbtnSample.Checked)
            {
                results = EvaluateExpression(expression, ROWSTRING);
            }
            else if (this.rbtnVariable.Checked)
            {
                results = EvaluateExpression(expression, COLUMNSTRING);
            }
            else if (this.rbtnAllType.Checked)
            {
                results = EvaluateExpression(expression, ALLSTRING);
            }
            else if (this.rbtnRowHeader.Checked)
            {
                results = EvaluateExpression(expression, ROWHEADERSTRING);
            }
            else if (this.rbtnColumnHeader.Checked)
            {
                results = EvaluateExpression(expression, COLUMNHEADRSTRING);
            }
            // results stays null only when no selection-type button is checked.
            if (results != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                // Any error result stops here with a tooltip. The form stays open and OutputMatrix
                // is not replaced.
                foreach (ResultValue result in results)
                {
                    if (result.hasError == true)
                    {
                        unscToolTipControl.Show(cmbExpression, 1, "Wrong expression", "Error", ToolTipIcon.Error);
                        return;
                    }
                }
                // The source is cloned so that only computed cells change. Headers are copied onto
                // the clone and the name gets a suffix, so "Data" becomes "Data_ComputeGeneral".
                this.outputMatrix = this.parentMatrix.Clone();
                if (outputMatrix != null)
                {
                    Matrix.CopyColumnHeaders(this.parentMatrix, this.outputMatrix);
                    Matrix.CopyRowHeaders(this.parentMatrix, this.outputMatrix);
                    outputMatrix.SetName(parentMatrix.GetName() + "_ComputeGeneral");
                    SetAllMetadata();
                }
                // Row-header results go to header dimension 0 and column-header results to
                // dimension 1, in both cases with the header number first. All other results are
                // cell writes at row and column.
                foreach (ResultValue result in results)
                {
                    if (result.hasError == true)
                    {
                       return;
                    }
                    else
                    {
                        if (this.rbtnRowHeader.Checked)
                        {
                            this.outputMatrix.SetHeader(0, result.column, result.row, result.value);
                        }
                        else if (this.rbtnColumnHeader.Checked) 
                        {
                            this.outputMatrix.SetHeader(1, result.row, result.column, result.value);
                        }
                        else
                            this.outputMatrix.SetElement(result.value, result.row, result.column);
                    }
                }

                // Only an expression that was fully applied enters the recent list, and it is
                // stored in its full "target=expression" form.
                SaveRecentFile(expression);

                Cursor.Current = Cursors.Default;
                // Records the transformation and ranges through the application's audit log.
                this.app.Audit(GetUserLogString());

                // Setting DialogResult closes the modally shown form; the caller then reads
                // OutputMatrix.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// cancel button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// rbtnSample_CheckedChanged event           
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnSample_CheckedChanged(object sender, EventArgs e)
        {
            // Also wired to the Variable button, so both buttons rebuild the target list through
            // this handler.
            SampleCheckChange();
        }

        /// <summary>
        /// Refills the target list for the checked type and selects the first item. Rows and
        /// columns are listed as one-based names from the selected range or the full size, so a
        /// column range [0, 2] gives V1 and V3. Headers are listed up to their header count, and
        /// All offers only X. The All button's own handler is empty; the list still changes because
        /// the button being cleared raises CheckedChanged, and by then All is already checked.
        /// </summary>
        private void SampleCheckChange()
        {
            this.cmbSelection.Items.Clear();
            if (this.rbtnSample.Checked)
            {
                if (this.unscDataSelector.SelectedRowRange != null)
                {
                    List<int> rowRangeList = this.unscDataSelector.SelectedRowRange.GetList();
                    for (int i = 0; i < rowRangeList.Count; i++)
                    {
                        this.cmbSelection.Items.Add(string.Format("S{0}", (rowRangeList[i] + 1)));
                    }
                }
                else
                {
                    for (int i = 0; i < this.parentMatrix.GetSize(0); i++)
                    {
                        this.cmbSelection.Items.Add(string.Format("S{0}", (i + 1)));
                    }
                }
            }
            else if (this.rbtnVariable.Checked)
            {
                if (this.unscDataSelector.SelectedColumnRange != null)
                {
                    List<int> columnRangeList = this.unscDataSelector.SelectedColumnRange.GetList();
                    for (int i = 0; i < columnRangeList.Count; i++)
                    {
                        this.cmbSelection.Items.Add(string.Format("V{0}", (columnRangeList[i] + 1)));
                    }
                }
                else
                {
                    for (int i = 0; i < this.parentMatrix.GetSize(1); i++)
                    {
                        this.cmbSelection.Items.Add(string.Format("V{0}", (i + 1)));
                    }
                }
            }
            else if (this.rbtnAllType.Checked)
            {
                this.cmbSelection.Items.Add("X");
            }
            else if(this.rbtnRowHeader.Checked)
            {
                for (int i = 0; i < this.parentMatrix.GetHeaderCount(0); i++)
                {
                    this.cmbSelection.Items.Add(string.Format("{0}{1}", ROWHEADERSTRING, (i + 1)));
                }
            }
            else if (this.rbtnColumnHeader.Checked)
            {
                for (int i = 0; i < this.parentMatrix.GetHeaderCount(1); i++)
                {
                    this.cmbSelection.Items.Add(string.Format("{0}{1}", COLUMNHEADRSTRING, (i + 1)));
                }
            }
            if (this.cmbSelection.Items.Count > 0)
                this.cmbSelection.SelectedIndex = 0;
        }

        /// <summary>
        /// cmbExpression_Validated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbExpression_Validated(object sender, EventArgs e)
        {
            // Runs when focus leaves the expression box. An empty expression disables OK.
            if (this.cmbExpression.Text.CompareTo(string.Empty) == 0)
            {
                this.btnOK.Enabled = false;
                return;
            }

            // The expression is rejected if it contains, ignoring case, the prefix of any other
            // selection type; with Sample checked, "S1+V2" fails on V. Matching is on substrings,
            // so a V anywhere in the text counts.
            bool isValid = true;
            if (rbtnSample.Checked)
            {
                if (this.cmbExpression.Text.IndexOf(COLUMNSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ALLSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWHEADERSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(COLUMNHEADRSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
            }
            else if (rbtnVariable.Checked)
            {
                if (this.cmbExpression.Text.IndexOf(ROWSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ALLSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWHEADERSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(COLUMNHEADRSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
            }
            else if (rbtnAllType.Checked)
            {
                if (this.cmbExpression.Text.IndexOf(COLUMNSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWHEADERSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(COLUMNHEADRSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
            }
            else if (rbtnRowHeader.Checked)
            {
                if (this.cmbExpression.Text.IndexOf(COLUMNSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ALLSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(COLUMNHEADRSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
            }
            else if (rbtnColumnHeader.Checked)
            {
                if (this.cmbExpression.Text.IndexOf(COLUMNSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ALLSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWHEADERSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
                else if (this.cmbExpression.Text.IndexOf(ROWSTRING, 0, this.cmbExpression.Text.Length, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isValid = false;
                }
            }
            // A rejected expression is shaded and blocks OK. The next text change restores both;
            // see cmbExpression_TextChanged.
            if (isValid == false)
            {
                this.cmbExpression.BackColor = SystemColors.InactiveCaption;
                this.btnOK.Enabled = false;
            }
            else
            {
                this.cmbExpression.BackColor = SystemColors.Window;
                this.btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// unscDataSelector_RangeSelectionChanged event
        /// </summary>
        /// <param name="selectedRange"></param>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Checks the newly selected data. If it is numeric, the target list is rebuilt for the
            // new range; otherwise the inputs stay disabled and a tooltip explains why.
            IMatrix matrix = unscDataSelector.GetSelectedMatrix(false);
            if (Validatedata(matrix))
            {
                SampleCheckChange();
            }
            else
            {
                string tooltiptext = "The selection has non-numeric data.\nCompute General transformation cannot be\napplied on this data.";
                 
                unscToolTipControl.Show(unscDataSelector, 1, tooltiptext, "Error", ToolTipIcon.Error);
            }
        }

        /// <summary>
        /// Validates data
        /// </summary>
        /// <param name="selectedMatrix"></param>
        /// <returns></returns>
        private bool Validatedata(IMatrix selectedMatrix)
        {
            // Data qualifies only when a matrix is returned and Matrix.IsDouble accepts it. The
            // groups are then enabled, and OK is enabled only if an expression is present.
            // Otherwise OK and both groups are disabled.
            if ((selectedMatrix != null) && Matrix.IsDouble(selectedMatrix))
            {
                if (cmbExpression.Text.CompareTo(string.Empty) == 0)
                {
                    this.btnOK.Enabled = false;
                }
                else
                {
                    this.btnOK.Enabled = true;
                }
                this.grpExpression.Enabled = true;
                this.grpSelectionType.Enabled = true;
                return true;
            }
            else
            {
                this.btnOK.Enabled = false;
                this.grpExpression.Enabled = false;
                this.grpSelectionType.Enabled = false;
                return false;
            }
        }

        /// <summary>
        /// sets new metadata
        /// </summary>
        private void SetAllMetadata()
        {
            // Records the source's internal name, then appends a pretreatment entry that describes
            // this step.
            this.outputMatrix.SetMetadata("source", this.parentMatrix.GetInternalName());
            int rows = (int)this.parentMatrix.GetSize(0);
            int columns = (int)this.parentMatrix.GetSize(1);
            string xrange = string.Empty;
            string yrange = string.Empty;

            // Ranges fall back to the full "1-n" span, such as "1-20" for 20 rows, matching the
            // fallback EvaluateExpression uses.
            if (this.unscDataSelector.SelectedRowRange == null)
                xrange = "1-" + rows.ToString();
            else
                xrange = this.unscDataSelector.SelectedRowRange.Range;

            if (this.unscDataSelector.SelectedColumnRange == null)
                yrange = "1-" + columns.ToString();
            else
                yrange = this.unscDataSelector.SelectedColumnRange.Range;

            // The count is read from the output matrix after cloning, so whatever numpretreat the
            // clone carries is continued: "2" becomes 3 and the entry is stored under
            // "pretreatment3". With no metadata or no numpretreat key, number stays 1. If the key
            // exists but does not parse, TryParse sets number to 0 and 0 is written.
            Dictionary<string, string> metadata = this.outputMatrix.GetAllMetadata();
            int number = 1;
            if ((metadata != null) && (metadata.ContainsKey("numpretreat") == true) && int.TryParse(metadata["numpretreat"], out number))
            {
                number += 1;
            }

            this.outputMatrix.SetMetadata("numpretreat", number.ToString());
            string key = "pretreatment" + number.ToString();

            // Semicolon-separated KEY=value pairs. With no ranges selected on a 20 by 5 matrix,
            // the text includes ROWRANGE=1-20;COLRANGE=1-5;ROWS=20;COLS=5;.
            string value = "TRANS=" + this.transformation +
                ";CREATOR=" + this.creator +
                ";VERSION=" + this.version +
                ";ROWRANGE=" + xrange +
                ";COLRANGE=" + yrange +
                ";ROWS=" + rows.ToString() +
                ";COLS=" + columns.ToString() + ";";

            this.outputMatrix.SetMetadata(key, value);

            // Human-readable summary with the output name, its size, the local creation time and
            // the transformation name.
            string originvalue = "Name : " + this.outputMatrix.GetName() + Environment.NewLine +
                "Size : " + this.outputMatrix.GetSize(0) + " X " + this.outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                "Applied Transformation : " + this.transformation + Environment.NewLine;

            this.outputMatrix.SetMetadata("origin", originvalue);
        }

        /// <summary>
        /// Gets user log string
        /// </summary>
        /// <returns></returns>
        private string GetUserLogString()
        {
            // For a 20 by 5 matrix named "Data" with no ranges selected, the result is: Applied
            // ComputeGeneral transformation on "Data";Row range : 1-20;Column range : 1-5.
            if (this.parentMatrix == null)
                return string.Empty;

            string msg = string.Empty;

            msg += "Applied " + this.transformation + " transformation on \"" + this.parentMatrix.GetName() + "\"";
            msg += ";Row range : " +
                ((this.unscDataSelector.SelectedRowRange == null) ?
                "1-" + this.parentMatrix.GetSize(0) : this.unscDataSelector.SelectedRowRange.Range);
            msg += ";Column range : " +
                ((this.unscDataSelector.SelectedColumnRange == null) ?
                "1-" + this.parentMatrix.GetSize(1) : this.unscDataSelector.SelectedColumnRange.Range);

            return msg;
        }

        /// <summary>
        /// F1 reaches this handler even while a child control has focus, because the form sets
        /// KeyPreview.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                this.ShowHelp();
            }
        }

        private void ShowHelp()
        {
            // Opens the help page for this dialog through the host application.
            this.app.ShowHelp("Transform\\Compute General", "transformationdlg.htm");
        }

        /// <summary>
        /// Intercepts a click on the title-bar help button, which the form shows because HelpButton
        /// is set, and opens the help page. Not passing the message to the base class skips the
        /// default help-cursor mode.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if ((m.Msg == WM_NCLBUTTONDOWN) && ((int)m.WParam == HTHELP))
            {
                ShowHelp();
                //cancel the message
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// cmbExpression_TextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbExpression_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty text clears the shading left by cmbExpression_Validated and re-enables
            // OK, so the prefix check applies again only when focus next leaves the box.
            if (cmbExpression.Text.CompareTo(string.Empty) == 0)
            {
                this.btnOK.Enabled = false;
            }
            else
            {
                this.cmbExpression.BackColor = SystemColors.Window;
                this.btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// rbtnAllType_CheckedChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnAllType_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void rbtnRowHeader_CheckedChanged(object sender, EventArgs e)
        {
            SampleCheckChange();
        }

        private void rbtnColumnHeader_CheckedChanged(object sender, EventArgs e)
        {
            SampleCheckChange();
        }

        private void unscDataSelector_MatrixSelectionChanged(IMatrix mat)
        {
            // The only place parentMatrix is set. The target list is rebuilt on range changes and
            // type switches, not here.
            this.parentMatrix = mat;
        }

        /// <summary>
        /// One computed cell, or an error. row and column are zero-based, and in header modes one
        /// of them is the header index. When hasError is set, value holds the message instead of a
        /// result.
        /// </summary>
        public struct ResultValue
        {
            public string value;
            public int row;
            public int column;
            public bool hasError;
        }
    }
}
