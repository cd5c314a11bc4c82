/*
 * Implements a toolbar combo box in which the user types a 1-based selection such as "1-3,7",
 * along with helpers that convert between such text and lists of 0-based indices. OnKeyPress
 * filters keystrokes and clamps numbers to MaxValue as they are typed. On validation in the Simple
 * style, AnalyzeSelection rewrites the text into normalized, clamped form, and AfterEdit reports
 * whether the selection is usable. Parsing subtracts 1 from every typed number, CreateRanges
 * collapses sorted indices into runs, and ReturnRangeString adds 1 back when formatting. The
 * static methods do union, difference and intersection on range strings through the same list
 * conversions.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class RangeParserToolBox : ToolStripComboBox
    {
        /// <summary>
        /// isValidSelection is true after an accepted edit and false after a rejected key or an
        /// invalid selection.
        /// </summary>
        public delegate void AfterEditHandler(bool isValidSelection);
        /// <summary>
        /// Raised from OnKeyPress for each accepted or rejected key, and from OnValidated with the
        /// result of the selection check.
        /// </summary>
        public event AfterEditHandler AfterEdit;

        /// <summary>
        /// Inclusive 1-based bounds used for clamping. Both start at zero until MinValue and
        /// MaxValue are set, so they should be assigned before any input is parsed.
        /// </summary>
        private int maxValue;
        private int minValue;

        public RangeParserToolBox() 
        {
        }

        public int MinValue
        {
            set
            {
                minValue = value;
            }
            get
            {
                return minValue;
            }
        }
        public int MaxValue
        {
            set
            {
                maxValue = value;
            }
            get
            {
                return maxValue;
            }
        }

        /// <summary>
        /// When true, OnKeyPress accepts only one number, built by appending digits, with no commas
        /// or dashes.
        /// </summary>
        private bool isSingleSelection;
        public bool IsSingleSelection 
        {
            set
            {
                isSingleSelection = value;
            }
            get
            {
                return isSingleSelection;
            }
        }

        /// <summary>
        /// Parses Text as comma-separated numbers and dash ranges into a list of distinct 0-based
        /// indices; empty text counts as valid. A dash segment without exactly two numbers, such as
        /// "5-" or "1-2-3", makes the result false. A non-numeric single number shows an error box
        /// and clears Text, and any other exception also yields false. Text is rewritten in
        /// normalized form only when a clamp happened; otherwise it stays as typed.
        /// </summary>
        private bool ValidateInputString()
        {
            try
            {
                if (Text == string.Empty)
                {
                    return true;
                }

                List<int> indexList = new List<int>();
                bool isLimited = false;

                // A trailing comma or dash is remembered so that a rewritten Text still ends with
                // it and the user can go on typing the next number.
                string endsWithChar = Text;
                string lastchr = string.Empty;
                if (endsWithChar.EndsWith(",") || endsWithChar.EndsWith("-"))
                {
                    lastchr = endsWithChar.Substring(endsWithChar.Length - 1, 1);
                }

                string[] inputStrList = Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < inputStrList.Length; i++)
                {
                    if (inputStrList[i].Contains("-"))
                    {
                        string[] stratendrange = inputStrList[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (stratendrange.Length == 2)
                        {
                            int start = Convert.ToInt32(stratendrange[0]);
                            int end = Convert.ToInt32(stratendrange[1]);
                            // Reversed ranges are accepted: "7-3" is treated as 3-7.
                            if (start > end)
                            {
                                int swap = start;
                                start = end;
                                end = swap;
                            }

                            Range r = new Range(start, end);
                            // CheckLimit may move r.Start or r.End to a bound, and it reports
                            // whether it did.
                            isLimited = CheckLimit(ref r);

                            for (int j = r.Start; j <= r.End; j++)
                            {
                                // Typed numbers are 1-based but stored 0-based. The Contains check
                                // keeps each index only once when segments overlap, as in "1-4,3".
                                if (!indexList.Contains(j - 1))
                                {
                                    indexList.Add(j - 1);
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        try
                        {
                            int index = Convert.ToInt32(inputStrList[i]);
                            Range r = new Range(index, index);
                            isLimited = CheckLimit(ref r);

                            if (!indexList.Contains(r.Start - 1))
                            {
                                indexList.Add(r.Start - 1);
                            }
                        }
                        catch
                        {
                            MessageBox.Show("The range you have entered is not a valid range. Please enter a valid range.",
                                "The Unscrambler X", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Text = string.Empty;
                            return false;
                        }
                    }
                }

                // When nothing was collected, for example with Text ",,", the result is false and
                // Text is left untouched.
                if (indexList.Count == 0)
                {
                    return false;
                }

                // Rewrites Text from the sorted indices. Example with MinValue 1 and MaxValue 10:
                // "1-3,8-12," gives indices 0, 1, 2 and 7, 8, 9 after 12 is clamped to 10.
                // CreateRanges turns these into runs 0-2 and 7-9, and Text becomes "1-3,8-10,"
                // with the saved trailing comma.
                if (isLimited)
                {
                    indexList.Sort();
                    List<Range> ranges = CreateRanges(indexList);
                    string[] rangeStr = ReturnRangeString(ranges);
                    Text = string.Empty;
                    for (int j = 0; j < rangeStr.Length; j++)
                    {
                        if (j == rangeStr.Length - 1)
                        {
                            Text = Text + rangeStr[j];
                        }
                        else
                        {
                            Text = Text + rangeStr[j] + ",";
                        }
                    }
                    Text = Text + lastchr;
                    return true;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Turns Text into 0-based indices, clamping each number to MinValue..MaxValue, without
        /// sorting or removing duplicates. int.Parse throws on a non-numeric segment, and dash
        /// segments without two numbers are skipped. Example with MinValue 1 and MaxValue 10:
        /// "2-4,12" gives 1, 2, 3 and 9.
        /// </summary>
        public List<int> GetRangeList()
        {
            string str = Text;
            string[] inputStrList = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> inputList = new List<int>();
            for (int i = 0; i < inputStrList.Length; i++)
            {

                if (inputStrList[i].Contains("-"))
                {
                    string[] stratendrange = inputStrList[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (stratendrange.Length == 2)
                    {
                        int start = int.Parse(stratendrange[0]);
                        int end = int.Parse(stratendrange[1]);
                        // A range lying wholly above maxValue ends parsing here, so later segments
                        // add nothing. With MaxValue 10, "1,20-30,3" returns only index 0.
                        if (start > maxValue && end > maxValue) return inputList;
                        if (start > end)
                        {
                            int swap = start;
                            start = end;
                            end = swap;
                        }
                        if (start > maxValue) start = maxValue;
                        if (start < minValue) start = minValue;
                        if (end > maxValue) end = maxValue;
                        if (end < minValue) end = minValue;
                        for (int j = start; j <= end; j++)
                            inputList.Add(j - 1);
                    }
                }
                else
                {
                    int index = int.Parse(inputStrList[i]);
                    if (index > maxValue) index = maxValue;
                    if (index < minValue) index = minValue;
                    inputList.Add(index - 1);
                }
            }
            return inputList;
        }


        /// <summary>
        /// Checks End against MaxValue, then End against MinValue, then Start against MaxValue,
        /// then Start against MinValue. It moves the first bound found out of range to that limit
        /// and returns true at once, so at most one bound changes per call. Example with MinValue 1
        /// and MaxValue 10: 4-15 becomes 4-10.
        /// </summary>
        private bool CheckLimit(ref Range r)
        {
            if (r.End > MaxValue)
            {
                r.End = MaxValue;
                return true;
            }

            if (r.End < MinValue)
            {
                r.End = MinValue;
                return true;
            }

            if (r.Start > MaxValue)
            {
                r.Start = MaxValue;
                return true;
            }

            if (r.Start < MinValue)
            {
                r.Start = MinValue;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Collapses an ascending list into runs of consecutive values, so 0, 1, 2, 4 becomes (0,2)
        /// and (4,4). A run closes wherever the next value is not exactly one more, so the list
        /// must be sorted, and a repeated value also starts a new run. An empty list returns null,
        /// not an empty list.
        /// </summary>
        private static List<Range> CreateRanges(List<int> list)
        {
            List<Range> ranges = null;
            if (list.Count != 0)
            {
                ranges = new List<Range>();
                int start = list[0];
                int end;
                for (int i = 0; i < list.Count; i++)
                {
                    if ((i + 1) != list.Count)
                    {
                        if ((list[i] + 1) != (list[(i + 1)]))
                        {
                            end = list[i];
                            Range r = new Range(start, end);
                            ranges.Add(r);
                            start = list[(i + 1)];
                        }
                    }
                    else
                    {
                        end = list[i];
                        Range r = new Range(start, end);
                        ranges.Add(r);
                    }
                }
            }
            return ranges;
        }

        #region public methods
        //called by user when text is changed
        public bool UpdateSelection()
        {
            if (ValidateInputString())
            {
                BackColor = Color.White;
                return true;
            }
            return false;
        }


        //called before every plot to fix bad ranges like leading/trailing ','/'-'
        //or a more intelligent range analysis
        //The analysis logic is same as the one above for UpdateSelection 
        //function except little bit extra adjusting.
        public bool AnalyzeSelection()
        {
            if (Text == string.Empty)
            {
                return true;
            }

            List<int> indexList = new List<int>();
            string inputStr = Text;

            string[] inputStrList = inputStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < inputStrList.Length; i++)
            {
                if (inputStrList[i].Contains("-"))
                {
                    string[] stratendrange = inputStrList[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (stratendrange.Length == 2)
                    {
                        int start, end;
                        if (!int.TryParse(stratendrange[0], out start) || !int.TryParse(stratendrange[1], out end))
                        {
                            Text = string.Empty;
                            return false;
                        }
                        if (start > end)
                        {
                            int swap = start;
                            start = end;
                            end = swap;
                        }

                        Range r = new Range(start, end);
                        CheckLimit(ref r);

                        for (int j = r.Start; j <= r.End; j++)
                        {
                            if (!indexList.Contains(j - 1))
                            {
                                BackColor = Color.White;
                                indexList.Add(j - 1);
                            }
                        }
                    }
                    else
                    {
                        // A dash segment without exactly two numbers, such as "7-", keeps only its
                        // first number, and only when that number lies inside MinValue..MaxValue.
                        // Out-of-range values here are dropped rather than clamped.
                        int index;
                        if (!int.TryParse(stratendrange[0], out index))
                        {
                            Text = string.Empty;
                            return false;
                        }
                        if ((index >= minValue) && (index <= maxValue) && !indexList.Contains(index - 1))
                        {
                            indexList.Add(index - 1);
                        }
                    }
                }
                else
                {
                    try
                    {
                        int index = Convert.ToInt32(inputStrList[i]);
                        Range r = new Range(index, index);
                        CheckLimit(ref r);

                        if (!indexList.Contains(r.Start - 1))
                        {
                            indexList.Add(r.Start - 1);
                        }
                    }
                    catch
                    {
                        Text = string.Empty;
                        return false;
                    }
                }

            }

            // If nothing was parsed, for example when Text holds only commas, the method returns
            // false and leaves Text as it was.
            if (indexList.Count == 0)
            {
                return false;
            }

            indexList.Sort();
            List<Range> ranges = CreateRanges(indexList);
            string[] rangeStr = ReturnRangeString(ranges);
            Text = string.Empty;
            for (int j = 0; j < rangeStr.Length; j++)
            {
                if (j == rangeStr.Length - 1)
                {
                    Text = Text + rangeStr[j];
                }
                else
                {
                    Text = Text + rangeStr[j] + ",";
                }
            }
            return true;


        }
        #endregion

        #region [keydown event]
        /// <summary>
        /// Filters each typed character before the control sees it. In single-selection mode,
        /// digits are appended only while the resulting number stays within maxValue, Return and
        /// Backspace pass through, and every other key is blocked. Otherwise only digits, comma,
        /// dash, Return and Backspace are allowed, and accepted or refused keys raise AfterEdit
        /// with true or false. Any exception, such as a number too large for Int32, is swallowed,
        /// and base.OnKeyPress is then not called.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            /*A typed number greater than the max number is changed to the max number.
             */
            // if we are using a combo box and the typed key is a numeric key accept the entry and add to list
            try
            {
                if (isSingleSelection)
                {
                    if (Char.IsNumber(e.KeyChar))
                    {
                        e.Handled = true;
                        // The digit is appended at the end whatever the caret position, and the
                        // caret then moves to the end. Setting e.Handled stops the control from
                        // inserting the key a second time.
                        string selectionStr = string.Format("{0}{1}", this.Text, e.KeyChar);
                        int selectionStrInt = Convert.ToInt32(selectionStr);
                        if (this.maxValue >= selectionStrInt)
                        {
                            this.Text = selectionStr;
                        }
                        this.SelectionStart = Text.Length;
                        if (this.AfterEdit != null)
                        {
                            this.AfterEdit(true);
                        }
                    }
                    else
                    {
                        if ((e.KeyChar == (char)Keys.Return) || (e.KeyChar == (char)Keys.Back))
                        {
                            if (this.AfterEdit != null)
                            {
                                this.AfterEdit(true);
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            if (this.AfterEdit != null)
                            {
                                this.AfterEdit(false);
                            }
                        }
                    }
                }
                else if (Char.IsNumber(e.KeyChar) || e.KeyChar == ',' || e.KeyChar == '-' || e.KeyChar == (char)Keys.Return || e.KeyChar == (char)Keys.Back)
                {
                    if (this.SelectionStart > 0)
                    {
                        string currentCharacter = Text.Substring(this.SelectionStart - 1, 1);
                        string nextCharacter = e.KeyChar + "";
                        // Two separators in a row, such as "1,-" or "3--", are refused.
                        if ((currentCharacter.CompareTo(",") == 0 || currentCharacter.CompareTo("-") == 0) &&
                        (nextCharacter.CompareTo(",") == 0 || nextCharacter.CompareTo("-") == 0))
                        {
                            e.Handled = true;
                            if (this.AfterEdit != null)
                            {
                                this.AfterEdit(false);
                            }
                        }
                        else if (nextCharacter.CompareTo("-") == 0)
                        {
                            // Walks left from the caret to the nearest separator. If that
                            // separator is a dash, the number already belongs to a range, so a
                            // second dash, as in "1-3-", is refused. Index 0 is not examined, and
                            // when no separator is found the dash is allowed.
                            for (int i = (this.SelectionStart - 1); i > 0; i--)
                            {
                                string iterativeCharacter = Text.Substring((int)i, 1);
                                if (iterativeCharacter.CompareTo(",") == 0 || iterativeCharacter.CompareTo("-") == 0)
                                {
                                    if (iterativeCharacter.CompareTo("-") == 0)
                                    {
                                        e.Handled = true;
                                        if (this.AfterEdit != null)
                                        {
                                            this.AfterEdit(false);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        else if (Char.IsNumber(e.KeyChar) == true)
                        {
                            // The digit is inserted into a copy of Text at the caret. The number
                            // around it is then located and clamped to maxValue before Text is
                            // replaced.
                            int startIndex = this.SelectionStart;

                            StringBuilder text = new StringBuilder();
                            text.Append(Text);
                            text.Insert((int)startIndex, nextCharacter);

                            char[] chArray = new char[text.Length];
                            text.CopyTo(0, chArray, 0, text.Length);

                            // Moves left from the caret to just after the nearest comma or dash,
                            // or to index 0 when there is none.
                            do
                            {
                                startIndex--;
                                if (chArray[startIndex].CompareTo(',') == 0 || chArray[startIndex].CompareTo('-') == 0)
                                {
                                    startIndex++;
                                    break;
                                }
                            }
                            while (startIndex != 0);
                            // Moves right to just before the next comma or dash, or to the last
                            // character.
                            int endIndex = startIndex;
                            while (true)
                            {
                                if (chArray[endIndex].CompareTo(',') == 0 || chArray[endIndex].CompareTo('-') == 0)
                                {
                                    endIndex--;
                                    break;
                                }
                                if (endIndex == chArray.Length - 1)
                                {
                                    break;
                                }
                                endIndex++;
                            }
                            // Example with maxValue 40: Text "1-4", caret 3 and key '7' give the
                            // copy "1-47", with startIndex 2 and endIndex 3. The number "47"
                            // exceeds 40, so it is replaced by "40"; with maxValue 50 it would
                            // stay "47". In the other branch Convert.ToString drops leading zeros,
                            // so typing '5' after "0" yields "5".
                            string replace = text.ToString().Substring(startIndex, endIndex - startIndex + 1);
                            if (replace != string.Empty)
                            {
                                int num = Convert.ToInt32(replace);
                                if (num > this.maxValue)
                                {
                                    StringBuilder builder2;
                                    builder2 = text.Remove(startIndex, endIndex - startIndex + 1);
                                    builder2.Insert(startIndex, maxValue.ToString());
                                    this.Text = text.ToString();
                                    //progress after the current index till the next , or '-' so the for the  next 
                                    //loop the value will be tested for limit and changed
                                    this.SelectionStart = endIndex + 1;
                                    e.Handled = true;
                                }
                                else
                                {
                                    StringBuilder internalText = text.Remove(startIndex, endIndex - startIndex + 1);
                                    replace = Convert.ToString(num);
                                    internalText.Insert(startIndex, replace);
                                    this.Text = text.ToString();
                                    this.SelectionStart = endIndex + 1;
                                    e.Handled = true;
                                }
                                if (this.AfterEdit != null)
                                {
                                    this.AfterEdit(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // At the start of the text, a leading comma or dash is refused. Digits,
                        // Return and Backspace pass through unchanged, without the maxValue clamp.
                        if (e.KeyChar.ToString().CompareTo(",") == 0 || e.KeyChar.ToString().CompareTo("-") == 0)
                        {
                            e.Handled = true;
                            if (this.AfterEdit != null)
                            {
                                this.AfterEdit(false);
                            }
                        }
                    }
                }
                else
                {
                    e.Handled = true;
                }
                base.OnKeyPress(e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the Simple drop-down style runs AnalyzeSelection; in any other style AfterEdit
        /// receives false. AfterEdit is raised before base.OnValidated, so its handlers run before
        /// the Validated event fires.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            bool isValidSelection = false;
            if (this.DropDownStyle == ComboBoxStyle.Simple)
            {
                isValidSelection = AnalyzeSelection();
            }

            if (this.AfterEdit != null)
            {
                this.AfterEdit(isValidSelection);
            }

            base.OnValidated(e);
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Sorts the caller's list in place, then formats its runs as 1-based text joined by
        /// commas, so 4, 0, 1, 2 becomes "1-3,5". A null or empty list gives an empty string.
        /// Duplicates are not removed, so 0, 0, 1 gives "1,1-2".
        /// </summary>
        public static string GetRangeString(List<int> indexList)
        {
            string rangeString = string.Empty;
            if (indexList != null && indexList.Count > 0)
            {
                indexList.Sort();
                List<Range> ranges = CreateRanges(indexList);
                string[] rangeStrings = ReturnRangeString(ranges);
                foreach (string range in rangeStrings)
                {
                    rangeString += range + ",";
                }
                if (rangeString.EndsWith(","))
                {
                    rangeString = rangeString.Substring(0, rangeString.Length - 1);
                }
            }
            return rangeString;
        }

        /// <summary>
        /// Adds 1 to each bound when formatting, so stored index 0 prints as 1, and a run of one
        /// value prints as a single number. A null list returns null.
        /// </summary>
        private static string[] ReturnRangeString(List<Range> ranges)
        {
            string rangeStr = string.Empty;
            if (ranges != null)
            {
                string[] ret = new string[ranges.Count];
                for (int i = 0; i < ranges.Count; i++)
                {
                    Range range = (Range)ranges[i];
                    if (range.Start == range.End)
                    {
                        rangeStr = string.Format("{0}", range.Start + 1);
                    }
                    else
                    {
                        rangeStr = string.Format("{0}-{1}", range.Start + 1, range.End + 1);
                    }
                    ret[i] = rangeStr;
                }
                return ret;
            }
            return null;
        }

        //Range string to List of indexes
        public static List<int> GetList(string range)
        {
            // Converts 1-based text to sorted 0-based indices, without clamping or removing
            // duplicates, so "3-1,2" gives 0, 1, 1, 2. int.Parse throws on a non-numeric entry,
            // dash segments without two numbers are skipped, and a null string gives an empty
            // list.
            List<int> indexList = new List<int>();
            if (range != null)
            {
                string[] inputStrList = range.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < inputStrList.Length; i++)
                {
                    if (inputStrList[i].Contains("-"))
                    {
                        string[] stratendrange = inputStrList[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (stratendrange.Length == 2)
                        {
                            int start = int.Parse(stratendrange[0]);
                            int end = int.Parse(stratendrange[1]);
                            if (start > end)
                            {
                                int swap = start;
                                start = end;
                                end = swap;
                            }
                            for (int j = start; j <= end; j++)
                            {
                                indexList.Add(j - 1);
                            }
                        }
                    }
                    else
                    {
                        int index = int.Parse(inputStrList[i]);
                        indexList.Add(index - 1);
                    }
                }
                indexList.Sort();
            }
            return indexList;
        }

        /// <summary>
        /// Re-expresses a keep-out range relative to a selection. Both strings go through
        /// RangeParserControl.GetList, and every value in both lists is shifted by one, which does
        /// not change which values match. Each keep-out value found in the selection is replaced by
        /// its position in the selection list. Example: selection values 3, 5, 8 and keep-out
        /// values 5, 8 give positions 1 and 2, which RangeParserControl.GetRangeString then
        /// formats. Keep-out values outside the selection are dropped.
        /// </summary>
        public static string GetMappedKeepOutRange(string selectedRange, string oldKeepOutRange)
        {
            List<int> oldSelectedIndList = RangeParserControl.GetList(selectedRange);
            for (int i = 0; i < oldSelectedIndList.Count; ++i)
            {
                ++oldSelectedIndList[i];
            }

            List<int> oldKeepOutIndList = RangeParserControl.GetList(oldKeepOutRange);
            for (int i = 0; i < oldKeepOutIndList.Count; ++i)
            {
                ++oldKeepOutIndList[i];
            }

            List<int> newKeepOutIndList = new List<int>();
            foreach (int index in oldKeepOutIndList)
            {
                if (oldSelectedIndList.Contains(index))
                    newKeepOutIndList.Add(oldSelectedIndList.IndexOf(index));
            }

            return RangeParserControl.GetRangeString(newKeepOutIndList);
        }

        /// <summary>
        /// Expects a sorted list, since CreateRanges merges only consecutive ascending values. An
        /// empty list yields null rather than an empty array.
        /// </summary>
        public static string[] ConvertToStringRange(List<int> list)
        {
            List<Range> ranges = CreateRanges(list);
            return ReturnRangeString(ranges);
        }

        /// <summary>
        /// Removes from the first range every index in the second, so "1-5" minus "2-3" gives
        /// indices 0, 3, 4 and the string "1,4-5". List.Remove deletes one occurrence per match.
        /// </summary>
        public static string GetSubtractedRange(string range1, string range2)
        {
            List<int> list1 = GetList(range1);
            List<int> list2 = GetList(range2);
            for (int i = 0; i < list2.Count; ++i)
            {
                if (list1.Contains(list2[i]))
                    list1.Remove(list2[i]);
            }

            return GetRangeString(list1);
        }

        /// <summary>
        /// Union of the two ranges. GetRangeString sorts the appended indices, so "1-2" plus "4,2"
        /// gives "1-2,4".
        /// </summary>
        public static string GetAddedRange(string range1, string range2)
        {
            List<int> list1 = GetList(range1);
            List<int> list2 = GetList(range2);
            for (int i = 0; i < list2.Count; ++i)
            {
                if (!list1.Contains(list2[i]))
                    list1.Add(list2[i]);
            }

            return GetRangeString(list1);
        }

        /// <summary>
        /// Keeps the indices of the second range that also occur in the first, so "1-5" with "4-8"
        /// gives "4-5".
        /// </summary>
        public static string GetInterSectRange(string range1, string range2)
        {
            List<int> list1 = GetList(range1);
            List<int> list2 = GetList(range2);
            List<int> list3 = new List<int>();
            for (int i = 0; i < list2.Count; ++i)
            {
                if (list1.Contains(list2[i]))
                    list3.Add(list2[i]);
            }

            return GetRangeString(list3);
        }

        #endregion
    }
}
