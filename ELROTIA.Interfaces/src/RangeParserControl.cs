/*
 * A text box for typing selections of 1-based item numbers such as "1-5,8,10-12", which the code
 * converts to lists of 0-based indexes and back. Key presses are filtered as they arrive:
 * separators cannot repeat, a word holds at most one dash, and a digit typed after existing text
 * cannot push its number above MaxValue. When the control is validated, AnalyzeSelection rewrites
 * the text into sorted, merged form and AfterEdit reports the outcome. Parsing goes through
 * GetRangeList or GetList, and formatting goes through CreateRanges then ReturnRangeString, which
 * adds the 1 back. The static helpers combine two such strings as sets or map positions between a
 * parent selection and a child one.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    public class RangeParserControl : TextBox
    {
        /// <summary>
        /// Raised with false when a keystroke is refused, and with AnalyzeSelection's result after
        /// validation. In single-selection mode an accepted digit raises true even when the new
        /// value was refused for exceeding MaxValue.
        /// </summary>
        public delegate void AfterEditHandler(bool isValidSelection);
        public event AfterEditHandler AfterEdit;

        /// <summary>
        /// Inclusive bounds in the 1-based numbering the user types. Both start at 0, so MaxValue
        /// must be set before parsing or every number is clamped to 0.
        /// </summary>
        int maxValue;
        int minValue;
        /// <summary>
        /// When set, the box holds a single number: OnKeyPress admits digits, Enter and Backspace
        /// and swallows every other key.
        /// </summary>
        bool isSingleSelection;
        public int MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public int MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        public RangeParserControl()
            : base()
        {
        }
        public bool IsSingleSelection
        {
            get { return isSingleSelection; }
            set { isSingleSelection = value; }
        }

        /// <summary>
        /// Checks the text and rewrites it only when some number had to be clamped, keeping a
        /// trailing comma or dash so typing can continue. It returns true for empty text or when at
        /// least one index was collected. It returns false for a dash word without exactly two
        /// numbers such as "5-" or "1-2-3", for an unparsable number, or when nothing was
        /// collected. Example with MinValue 1 and MaxValue 10: "3,12-15," clamps 12-15 to 10-10,
        /// collects 0-based [2,9] and rewrites the text as "3,10,".
        /// </summary>
        private bool ValidateInputString()
        {
            try
            {
                if (this.Text == string.Empty)
                    return true;
                List<int> indexList = new List<int>();
                bool isLimitBroken = false;

                string newSel = this.Text;
                // Captured before splitting because RemoveEmptyEntries drops the empty word after
                // a trailing comma, and the rewrite would otherwise lose it.
                string keyChar = string.Empty;
                if (newSel.EndsWith(",") || newSel.EndsWith("-"))
                    keyChar = newSel.Substring(newSel.Length - 1, 1);

                string[] words = newSel.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < words.Length; i++)
                {
                    if (words[i].Contains("-"))
                    {
                        string[] indexes = words[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (indexes.Length == 2)
                        {
                            int k1 = Convert.ToInt32(indexes[0]);
                            int k2 = Convert.ToInt32(indexes[1]);

                            //Swap
                            if (k1 > k2)
                            {
                                int swp = k1;
                                k1 = k2;
                                k2 = swp;
                            }
                            Range range = new Range(k1, k2);
                            isLimitBroken = CheckLimit(ref range);

                            for (int k = range.Start; k <= range.End; k++)
                            {
                                // The list stores 0-based indexes, so a typed number k becomes k -
                                // 1, and Contains keeps each index once when words overlap.
                                if (!indexList.Contains(k - 1))
                                    indexList.Add(k - 1);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else //if single words with only commas
                    {
                        try
                        {
                            // A bad number here clears the whole text before returning false. A
                            // bad number inside a dash word instead reaches the outer catch and
                            // leaves the text as typed.
                            int index = Convert.ToInt32(words[i]);
                            Range range = new Range(index, index);
                            isLimitBroken = CheckLimit(ref range);

                            if (!indexList.Contains(range.Start - 1))
                                indexList.Add(range.Start - 1);
                        }
                        catch
                        {
                            this.Text = string.Empty;
                            return false;
                        }
                    }
                }

                if (indexList.Count == 0)
                    return false;

                // When nothing was clamped the text is left alone, so a valid entry keeps the
                // user's own order and overlaps.
                if (isLimitBroken)
                {
                    indexList.Sort();

                    // These values are 0-based, and ReturnRangeString adds 1 back, so a rewrite
                    // shows the numbers as typed.
                    List<Range> ranges = CreateRanges(indexList);
                    string[] nominalRange = ReturnRangeString(ranges);

                    this.Text = string.Empty;
                    for (int i = 0; i < nominalRange.Length; i++)
                    {
                        if (i == nominalRange.Length - 1)
                            this.AppendText(nominalRange[i]);
                        else
                            this.AppendText(nominalRange[i] + ",");
                    }
                    // Restores the trailing separator noted earlier so the next number can follow
                    // it.
                    this.AppendText(keyChar);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Parses the current text into 0-based indexes, clamping each number into [MinValue,
        /// MaxValue]. Unlike the validation paths it neither sorts nor removes duplicates. A dash
        /// word whose two ends both exceed MaxValue ends parsing and returns what was gathered so
        /// far, and dash words without exactly two numbers are skipped. Example with MinValue 1 and
        /// MaxValue 10: "0,8-12,20-30,4" gives [0,7,8,9] and never reaches "4".
        /// </summary>
        public List<int> GetRangeList()
        {
            try
            {
                string[] rangelist = new string[] { };
                string range = this.Text;

                rangelist = range.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                List<int> indexList = new List<int>();
                for (int i = 0; i < rangelist.Length; i++)
                {
                    if (rangelist[i].Contains("-"))
                    {
                        string[] ranges = rangelist[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (ranges.Length == 2)
                        {
                            int index1 = int.Parse(ranges[0]);
                            int index2 = int.Parse(ranges[1]);

                            // Checked before the swap, which makes no difference because the test
                            // treats both ends alike.
                            if (index1 > maxValue && index2 > maxValue)
                                return indexList;

                            //swap
                            if (index1 > index2)
                            {
                                int temp = index1;
                                index1 = index2;
                                index2 = temp;
                            }

                            if (index1 > maxValue)
                                index1 = maxValue;

                            if (index1 < minValue)
                                index1 = minValue;

                            if (index2 > maxValue)
                                index2 = maxValue;

                            if (index2 < minValue)
                                index2 = minValue;

                            for (int k = index1; k <= index2; k++)
                            {
                                //nominal range index starts from 0 hence one is subtracted
                                indexList.Add(k - 1);
                            }
                        }
                    }
                    else
                    {
                        int k = int.Parse(rangelist[i]);

                        if (k > maxValue)
                            k = maxValue;
                        if (k < minValue)
                            k = minValue;
                        indexList.Add(k - 1);
                    }
                }
                return indexList;
            }
            catch (Exception e)
            {
                // Any parse failure is logged and an empty list is returned, discarding the
                // indexes already gathered from earlier words.
                ELROTIA.Interfaces.Logger.Log(e.StackTrace, LogLevel.error);
            }
            return new List<int>();
        }
        /// <summary>
        /// Clamps both bounds into [MinValue, MaxValue] and reports whether anything changed. Range
        /// is a class, so the caller's object is modified directly. Each bound is compared with
        /// MaxValue before MinValue, so if MinValue exceeds MaxValue the bound ends at MinValue.
        /// </summary>
        private bool CheckLimit(ref Range r)
        {
            bool limitFlag = false;
            if (r.End > MaxValue)
            {
                r.End = MaxValue;
                limitFlag = true;
            }

            if (r.End < MinValue)
            {
                r.End = MinValue;
                limitFlag = true;
            }

            if (r.Start > MaxValue)
            {
                r.Start = MaxValue;
                limitFlag = true;
            }

            if (r.Start < MinValue)
            {
                r.Start = MinValue;
                limitFlag = true;
            }
            return limitFlag;
        }

        /// <summary>
        /// Groups a list into runs of consecutive values, one Range per run. The input must already
        /// be sorted ascending, and an empty list returns null rather than an empty list. Example:
        /// [0,1,2,5,7,8] gives (0,2), (5,5) and (7,8). A repeated value breaks a run, so [1,1,2]
        /// gives (1,1) and (1,2).
        /// </summary>
        public static List<Range> CreateRanges(List<int> list)
        {
            List<Range> ranges = null;
            if (list.Count != 0)
            {
                ranges = new List<Range>();

                int start = list[0];
                int end;
                for (int i = 0; i < list.Count; i++)
                {
                    // Before the last element, a run closes whenever the next value is not exactly
                    // one more. The last element always closes the open run, which ends the loop.
                    if (i + 1 != list.Count)
                    {
                        if (list[i] + 1 != list[i + 1])
                        {
                            end = list[i];
                            Range r = new Range(start, end);
                            ranges.Add(r);
                            start = list[i + 1];
                        }
                    }
                    else // At the last element of the list
                    {
                        end = list[i];
                        Range r = new Range(start, end);
                        ranges.Add(r);
                        break;
                    }
                }
            }
            return ranges;
        }

        /// <summary>
        /// On success the background is set to white; on failure BackColor is not touched here.
        /// </summary>
        public bool UpdateSelection()
        {
            if (ValidateInputString())
            {
                this.BackColor = Color.White;
                return true;
            }
            return false;

        }

        /// <summary>
        /// Parses the text like ValidateInputString but always rewrites it in normalized form:
        /// indexes are collected, sorted, merged into runs and written back without a trailing
        /// separator. Example with MinValue 1 and MaxValue 20: "8,3-5,4,10-9" collects
        /// [7,2,3,4,8,9] and becomes "3-5,8-10". There is no outer catch, so a bad number inside a
        /// dash word throws to the caller, and OnValidated turns that into false.
        /// </summary>
        public bool AnalyzeSelection()
        {
            if (this.Text == string.Empty)
                return true;

            List<int> indexList = new List<int>();
            string newSel = this.Text;
            if (newSel.EndsWith(",") || newSel.EndsWith("-"))
                newSel.Substring(newSel.Length - 1, 1);

            string[] words = newSel.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Contains("-"))
                {
                    string[] indexes = words[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (indexes.Length == 2)
                    {
                        int k1 = Convert.ToInt32(indexes[0]);
                        int k2 = Convert.ToInt32(indexes[1]);

                        //Swap
                        if (k1 > k2)
                        {
                            int swp = k1;
                            k1 = k2;
                            k2 = swp;
                        }
                        Range range = new Range(k1, k2);
                        CheckLimit(ref range);

                        for (int k = range.Start; k <= range.End; k++)
                        {
                            if (!indexList.Contains(k - 1))
                            {
                                // The background turns white only when a dash word adds a new
                                // index; single numbers do not change it.
                                this.BackColor = Color.White;
                                indexList.Add(k - 1);
                            }
                        }
                    }
                    else
                    {
                        // This branch is reached for words like "-5" or "5-". It adds the value
                        // in 0-based form, but only if it is within range, unlike the other
                        // branches.
                        int id = Convert.ToInt32(indexes[0]);
                        // Also reached for words with three or more numbers such as "1-2-3", where
                        // only the first number is used.
                        if (id >= minValue && id <= maxValue)
                        {
                            indexList.Add(id - 1);
                        }
                    }
                }
                else
                {
                    try
                    {
                        int index = Convert.ToInt32(words[i]);
                        Range range = new Range(index, index);
                        CheckLimit(ref range);

                        if (!indexList.Contains(range.Start - 1))
                            indexList.Add(range.Start - 1);
                    }
                    catch
                    {
                        this.Text = string.Empty;
                        return false;
                    }
                }
            }

            if (indexList.Count == 0)
                return false;

            indexList.Sort();

            List<Range> ranges = CreateRanges(indexList);
            string[] nominalRange = ReturnRangeString(ranges);

            this.Text = string.Empty;
            // Empty text returned early and an empty list returned false, so nominalRange has at
            // least one entry here.
            for (int i = 0; i < nominalRange.Length; i++)
            {
                if (i == nominalRange.Length - 1)
                    this.AppendText(nominalRange[i]);
                else
                    this.AppendText(nominalRange[i] + ",");
            }
            return true;
        }

        /// <summary>
        /// Filters each keystroke before the base TextBox sees it. Setting e.Handled suppresses the
        /// default insertion, which matters wherever the code writes Text itself.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (isSingleSelection)
            {
                if (Char.IsNumber(e.KeyChar))
                {
                    // The digit is inserted by hand, replacing any selected text, and the result
                    // is kept only if it does not exceed MaxValue; MinValue is not checked. The
                    // caret moves to the end either way.
                    e.Handled = true;
                    string tempText = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.KeyChar.ToString());
                    Int32 index = Convert.ToInt32(tempText);
                    if(maxValue>=index)
                        Text = tempText;

                    this.SelectionStart = this.Text.Length;

                    if (AfterEdit != null)
                        AfterEdit(true);
                }
                else if(e.KeyChar=='\r' || e.KeyChar==8) //On backspace or enter
                {
                    if (AfterEdit != null)
                        AfterEdit(true);
                }
                else
                {
                    e.Handled = true;
                    if (AfterEdit != null)
                        AfterEdit(false);
                }
            }

            else if (Char.IsNumber(e.KeyChar) || e.KeyChar == ',' || e.KeyChar == '-' || e.KeyChar == '\r' || e.KeyChar == 8)
            {
                // Only digits, comma, dash, Enter and Backspace get this far. With text before the
                // caret, the character there is compared with the new one. At position 0 only a
                // leading comma or dash is refused, and a digit there goes to the base TextBox
                // without the MaxValue check.
                if (this.SelectionStart > 0)
                {
                    string keyChar = this.Text.Substring(this.SelectionStart - 1, 1);
                    string newChar = e.KeyChar.ToString();

                    // Two separators in a row, such as "3,," or "3-,", are refused and AfterEdit
                    // reports false.
                    if ((keyChar.CompareTo(",") == 0 || keyChar.CompareTo("-") == 0)
                        && (newChar.CompareTo(",") == 0 || newChar.CompareTo("-") == 0))
                    {
                        e.Handled = true; //Do not add new char to the existing string.
                        if (AfterEdit != null)
                            AfterEdit(false);
                    }
                    else if (newChar.CompareTo("-") == 0) //if this is the first of or the second 
                    {
                        // Scans left to the nearest separator to see whether the current word
                        // already has a dash. With "1-4,7" the scan finds the comma and the dash
                        // is allowed; with "1-4" it finds a dash and the key is refused.
                        for (int index = this.SelectionStart - 1; index > 0; index--)
                        {
                            string tempStr = this.Text.Substring(index, 1);
                            if (tempStr.CompareTo(",") == 0 || tempStr.CompareTo("-") == 0)
                            {
                                if (tempStr.CompareTo("-") != 0)
                                {
                                }
                                else
                                {
                                    e.Handled = true; //Do not add new char to the existing string.;
                                    if (AfterEdit != null)
                                        AfterEdit(false);
                                }
                                break;
                            }
                        }
                    }
                    else if (Char.IsNumber(e.KeyChar))
                    {
                        // The digit is inserted into a copy. The number containing it is then
                        // located by scanning left to the previous separator or the start, and
                        // right to the next separator or the end. That number is replaced by
                        // MaxValue if larger, otherwise by its own integer form, which drops
                        // leading zeros. Example with MaxValue 20: text "1,2" with the caret at 3
                        // and key '5' gives "1,25"; the number spans positions 2 to 3 and the text
                        // becomes "1,20".
                        int pos = this.SelectionStart;
                        StringBuilder queryBuilder = new StringBuilder();
                        queryBuilder.Append(this.Text);

                        queryBuilder.Insert(pos, newChar);

                        char[] items = new char[queryBuilder.Length];
                        queryBuilder.CopyTo(0, items, 0, queryBuilder.Length);

                        do
                        {
                            // SelectionStart is above 0 in this branch, so the first step never
                            // goes below 0. The scan ends with pos on the first character of the
                            // number.
                            pos--;
                            if (items[pos].CompareTo(',') == 0 || items[pos].CompareTo('-') == 0)
                            {
                                pos++;
                                break;
                            }
                        }
                        while (pos != 0);

                        int pos2 = pos;
                        while (true)
                        {
                            // pos2 moves right until a separator and then steps back onto the last
                            // digit; at the end of the text it stops on the final character.
                            if (items[pos2].CompareTo(',') == 0 || items[pos2].CompareTo('-') == 0)
                            {
                                pos2--;
                                break;
                            }
                            else
                            {
                                if (pos2 == items.Length - 1)
                                    break;

                                pos2++;
                            }
                        }

                        string modifiedChar = queryBuilder.ToString().Substring(pos, pos2 - pos + 1);

                        if (modifiedChar != string.Empty)
                        {
                            int index = Convert.ToInt32(modifiedChar);
                            if (index > maxValue)
                            {
                                queryBuilder = queryBuilder.Remove(pos, pos2 - pos + 1);
                                queryBuilder.Insert(pos, maxValue.ToString());
                                Text = queryBuilder.ToString();

                                // The caret goes just after the number, measured by its length
                                // before the rewrite.
                                SelectionStart = pos2 + 1;
                                e.Handled = true;

                            }
                            else
                            {
                                queryBuilder = queryBuilder.Remove(pos, pos2 - pos + 1);
                                modifiedChar = Convert.ToString(index);
                                queryBuilder = queryBuilder.Insert(pos, modifiedChar);

                                Text = queryBuilder.ToString();
                                SelectionStart = pos2 + 1;
                                e.Handled = true;
                            }

                            if (AfterEdit != null)
                                AfterEdit(true);

                        }

                    }
                }
                else
                {
                    char c = e.KeyChar;
                    if (c.ToString().CompareTo(",") == 0 || e.KeyChar.ToString().CompareTo("-") == 0)
                    {
                        e.Handled = true;
                        if (AfterEdit != null)
                            AfterEdit(false);
                    }
                }
            }
            else
                e.Handled = true;

            // Called on every path. Subscribers to KeyPress still see the event, but a handled
            // character is not inserted.
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Normalizes the text when the control is validated and tells subscribers whether it
        /// parsed. An exception thrown while analyzing, such as a bad number in a dash word, is
        /// reported as false instead of escaping.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            bool success;
            try
            {
                success = AnalyzeSelection();
            }
            catch (Exception)
            {
                success = false;
            }
            if (AfterEdit != null)
                AfterEdit(success);

            base.OnValidated(e);
        }

        /// <summary>
        /// Formats 0-based indexes as 1-based comma-separated runs; null or empty input gives "".
        /// The caller's list is sorted in place. Example: [9,0,1,2,5] becomes "1-3,6,10".
        /// </summary>
        public static string GetRangeString(List<int> indexList)
        {
            string rangeStr = string.Empty;

            if (indexList != null && indexList.Count > 0)
            {
                indexList.Sort();
                List<Range> ranges = CreateRanges(indexList);
                string[] nominalRange = ReturnRangeString(ranges);

                foreach (string s in nominalRange)
                    rangeStr += s + ",";

                if (rangeStr.EndsWith(","))
                    rangeStr = rangeStr.Substring(0, rangeStr.Length - 1);
            }
            return rangeStr;
        }

        /// <summary>
        /// Adds 1 to each bound so 0-based runs print as typed numbers: (4,4) gives "5" and (2,6)
        /// gives "3-7". A null list, which CreateRanges returns for empty input, gives null.
        /// </summary>
        private static string[] ReturnRangeString(List<Range> ranges)
        {
            string rangeStr = string.Empty;
            if (ranges != null)
            {
                string[] nominalRange = new string[ranges.Count];
                for (int i = 0; i < ranges.Count; i++)
                {
                    Range r = ranges[i];
                    if (r.Start == r.End)
                    {
                        rangeStr = string.Format("{0}", r.Start + 1);
                    }
                    else
                    {
                        rangeStr = string.Format("{0}-{1}", r.Start + 1, r.End + 1);
                    }
                    nominalRange[i] = rangeStr;
                }
                return nominalRange;
            }
            return null;
        }

        /// <summary>
        /// Static parse of a range string into sorted 0-based indexes, with no clamping and no
        /// duplicate removal; null gives an empty list. Dash words without exactly two numbers are
        /// ignored, and int.Parse throws on any other word that is not a number. Example: "5-3,1"
        /// gives [0,2,3,4].
        /// </summary>
        public static List<int> GetList(string range)
        {
            List<int> indexList = new List<int>();
            if (range != null)
            {
                string[] rangelist = range.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < rangelist.Length; i++)
                {
                    if (rangelist[i].Contains("-"))
                    {
                        string[] ranges = rangelist[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (ranges.Length == 2)
                        {
                            int index1 = int.Parse(ranges[0]);
                            int index2 = int.Parse(ranges[1]);

                            //swap
                            if (index1 > index2)
                            {
                                int temp = index1;
                                index1 = index2;
                                index2 = temp;
                            }

                            for (int k = index1; k <= index2; k++)
                            {
                                //nominal range index starts from 0 hence one is subtracted
                                indexList.Add(k - 1);
                            }
                        }
                    }
                    else
                    {
                        int k = int.Parse(rangelist[i]);

                        indexList.Add(k - 1);
                    }
                }
                indexList.Sort();
            }
            return indexList;
        }

        /// <summary>
        /// Maps keep-out positions, which count within the child selection, back to parent indexes.
        /// For example, selection "5-9" with keep-out "2" gives "6". If there are more keep-outs
        /// than selected items, or a keep-out lies past the last selected item, it returns "".
        /// </summary>
        public static string GetParentKeepOut(string childMatSelection, string childMatKeepOutRange)
        {
            // Both lists are 0-based after GetList, so each keep-out value is directly a position
            // in selection: for "5-9" and "2", selection is [4..8], examples is [1] and
            // selection[1] is 4.
            List<int> selection = GetList(childMatSelection);
            List<int> examples = GetList(childMatKeepOutRange);

            if (examples.Count > selection.Count || (examples.Count > 0 && examples[examples.Count - 1] >= selection.Count))// the user is trying to keep out more samples than the ones selected, or one past them
            {
                return string.Empty;
            }

            List<int> keepOutList = new List<int>();
            for (int i = 0; i < examples.Count; i++)
            {
                keepOutList.Add(selection[examples[i]]);
            }
            return GetRangeString(keepOutList);
        }

        /// <summary>
        /// Does the reverse of GetParentKeepOut: keep-out numbers given in parent numbering become
        /// positions within the child selection, and values outside the selection are dropped.
        /// Example: selection "5-9" with keep-out "6,12" gives "2".
        /// </summary>
        public static string GetMappedKeepOutRange(string childMatSelection, string childMatKeepOutRange)
        {
            List<int> selection = GetList(childMatSelection);
            // Adding 1 to both lists shifts them equally, so Contains and IndexOf give the same
            // answers as they would on the 0-based values.
            for (int i = 0; i < selection.Count; i++)
            {
                selection[i] += 1;
            }

            List<int> inputTest = GetList(childMatKeepOutRange);
            for (int i = 0; i < inputTest.Count; i++)
            {
                inputTest[i] += 1;
            }

            List<int> returnValue = new List<int>();

            foreach (int t in inputTest)
            {
                if (selection.Contains(t))
                {
                    // IndexOf returns the first match, so a value repeated in the selection maps
                    // to its earliest position.
                    returnValue.Add(selection.IndexOf(t));
                }
            }

            string ret = GetRangeString(returnValue);

            return ret;
        }

        /// <summary>
        /// Unlike GetRangeString it does not sort, so the list must already be ascending, and an
        /// empty list gives null instead of an empty array.
        /// </summary>
        public static string[] ConvertToStringRange(List<int> list)
        {
            List<Range> ranges = CreateRanges(list);
            return ReturnRangeString(ranges);
        }
        /// <summary>
        /// Set difference of two range strings. List.Remove deletes only the first copy, so a
        /// number listed twice in range1 survives one subtraction. Example: "1-6" minus "2,4-5"
        /// gives "1,3,6".
        /// </summary>
        public static string GetSubtractedRange(string range1, string range2)
        {
            List<int> main = GetList(range1);
            List<int> subtract = GetList(range2);

            for (int i = 0; i < subtract.Count; i++)
            {
                if (main.Contains(subtract[i]))
                {
                    main.Remove(subtract[i]);
                }
            }
            return GetRangeString(main);
        }
        /// <summary>
        /// Removes entries by position rather than by value: indexrange gives 1-based positions
        /// within range's sorted list. Positions are removed from the highest down so earlier
        /// removals do not shift later ones, and a position past the end throws. Example: "10-14"
        /// with "1,3" removes 10 and 12, giving "11,13-14".
        /// </summary>
        public static string RemoveIndexedRanges(string range, string indexrange)
        {
            List<int> main = GetList(range);
            List<int> indexes = GetList(indexrange);

            for (int i = indexes.Count - 1; i >= 0; i--)
            {
                main.RemoveAt(indexes[i]);
            }

            return GetRangeString(main);
        }
        /// <summary>
        /// Picks entries of range by 1-based position and skips positions beyond its length.
        /// Example: "10-14" with "2,9" gives "11".
        /// </summary>
        public static string GetIndexedRanges(string range, string indexrange)
        {
            List<int> main = GetList(range);
            List<int> indexes = GetList(indexrange);
            List<int> returnValue = new List<int>();

            for (int i = 0; i < indexes.Count; i++)
            {
                if (main.Count > indexes[i])
                {
                    returnValue.Add(main[indexes[i]]);
                }
            }
            return GetRangeString(returnValue);
        }
        /// <summary>
        /// Takes each value of indexrange in sorted order and, when range also contains it, records
        /// that value's position within indexrange, not within range. Example: range "1-5" with
        /// indexrange "3,8,4" sorts to [2,3,7], matches the first two and gives "1-2".
        /// </summary>
        public static string GetIndexfromRange(string range, string indexrange)
        {
            List<int> main = GetList(range);
            List<int> indexes = GetList(indexrange);
            List<int> returnValue = new List<int>();

            for (int i = 0; i < indexes.Count; i++)
            {
                if (main.Contains(indexes[i]))
                {
                    returnValue.Add(i);
                }
            }
            return GetRangeString(returnValue);
        }

        /// <summary>
        /// Union of two range strings. Values new to range1 are appended out of order, and
        /// GetRangeString sorts them before formatting. Example: "1-3" and "2,7" give "1-3,7".
        /// </summary>
        public static string GetAddedRange(string range1, string range2)
        {
            List<int> main = GetList(range1);
            List<int> add = GetList(range2);

            for (int i = 0; i < add.Count; i++)
            {
                if (!main.Contains(add[i]))
                {
                    main.Add(add[i]);
                }
            }
            return GetRangeString(main);
        }

        /// <summary>
        /// Keeps the values of range2 that range1 also contains, in range2's sorted order; a value
        /// repeated in range2 stays repeated. Example: "1-5" and "4-8" give "4-5".
        /// </summary>
        public static string GetInterSectRange(string range1, string range2)
        {
            List<int> main = GetList(range1);
            List<int> intersect = GetList(range2);
            List<int> returnValue = new List<int>();

            for (int i = 0; i < intersect.Count; i++)
            {
                if (main.Contains(intersect[i]))
                {
                    returnValue.Add(intersect[i]);
                }
            }
            return GetRangeString(returnValue);
        }
	}
}
