/*
 * Base class for a named, coloured selection of indices within an IMatrix. Derived classes supply
 * the name, count, matrix, colour, range text and the extraction done by GetAsMatrix. The
 * selection is kept as text of comma-separated 1-based numbers and dash runs, such as 1-3,7.
 * GetList parses that text into 0-based indices, while SetList turns a list back into compact text
 * through CreateRanges and ReturnRangeString and then refreshes the cached count that ToString
 * reads. An optional string dictionary carries per-range metadata.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Interface for graphical/drawable range declarations
    /// </summary>
    public abstract class MatrixRangeAbstract
    {
        protected IMatrix matrix;
        protected string name;
        /// <summary>
        /// Cached number of indices in range; SetList refreshes it through GetCount, and ToString
        /// reads it.
        /// </summary>
        protected int count;
        /// <summary>
        /// Stays -1 until a value is assigned.
        /// </summary>
        protected int layerIndex = -1;
        protected bool namewithRange = true;
        protected string range = string.Empty;
        /// <summary>
        /// Created only on the first AddMetadata call, so readers check for null.
        /// </summary>
        private Dictionary<string, string> metadata;
        protected Color color;

        #region properties
        /// <summary>
        /// Name of the range
        /// </summary>
        public abstract string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Calculated number of points in the ranges
        /// </summary>
        public abstract int Count
        {
            get;
        }

        /// <summary>
        /// Matrix target
        /// </summary>
        public abstract IMatrix Matrix
        {
            get;
            set;
        }

        /// <summary>
        /// Color to use in plotting range
        /// </summary>
        public abstract Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// Return list of ranges
        /// </summary>
        public abstract string Range
        {
            get; set;
        }

        /// <summary>
        /// Axis index for plotting
        /// </summary>
        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        /// <summary>
        /// Enables the toString method of the range return its name followed by the range in parenthesis
        /// as long as the range is defined.
        /// </summary>
        public bool NamewithRange
        {
            get { return namewithRange; }
            set { namewithRange = value; }
        }

        #endregion

        /// <summary>
        /// Return corresponding range in matrix,
        /// withKeepOut indicates wether keepouts should be included
        /// </summary>
        /// <param name="withKeepOut">If true, keepouts are also included in the matrix</param>
        /// <returns>IMatrix containing ranaged values</returns>
        public abstract IMatrix GetAsMatrix(bool withKeepOut);

        /// <summary>
        /// Return corresponding range in matrix
        /// </summary>
        /// <returns>IMatrix containing ranaged values</returns>
        public abstract IMatrix GetAsMatrix();

        /// <summary>
        /// Returns a caption for explorer etc.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // With a null range, a zero count or NamewithRange off, the caption is just the name.
            if (range == null || count == 0 || !namewithRange)
            {
                return name;
            }
            // For name A and count 6 this yields "A    {6}".
            return name + "    " + '{' + count + '}';
        }

        #region list manipulation
        /// <summary>
        /// Expands the range text into 0-based indices in text order, keeping duplicates. For
        /// example, "1-3,7" gives 0, 1, 2, 6, and a reversed run "5-3" is swapped and gives 2, 3,
        /// 4.
        /// </summary>
        public List<int> GetList()
        {
            string[] rangesStr1;
            List<int> values = new List<int>();
            string[] ranges;
            string[] separator = { "," };
            string[] separator2 = { "-" };

            //list manipulation is done 0-based
            int low, high, tmp;

            ranges = range.Split(separator, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].Contains("-"))
                {
                    rangesStr1 = ranges[i].Split(separator2, StringSplitOptions.RemoveEmptyEntries);
                    // A dash piece that doesn't split into exactly two numbers, such as "-3" or
                    // "1-2-3", adds nothing, so negative numbers can't be written.
                    if (rangesStr1.Length == 2)
                    {
                        // int.Parse throws FormatException on non-numeric text; surrounding
                        // spaces, as in "1, 3", are accepted.
                        low = int.Parse(rangesStr1[0]);
                        high = int.Parse(rangesStr1[1]);
                        if (low > high)
                        {
                            tmp = low;
                            low = high;
                            high = tmp;
                        }
                        for (int j = low; j <= high; j++)
                        {
                            values.Add(j-1);
                        }
                    }
                }
                else
                {
                    int val = int.Parse(ranges[i]);
                    values.Add(val-1);
                }
            }
            return values;
        }

        /// <summary>
        /// List values go into the text unchanged and are not shifted by one, so [0,1,2,5] becomes
        /// "0-2,5". Runs merge only when each next value is one more than the last, so unsorted or
        /// repeated input stays split: [3,1,2] becomes "3,1-2". An empty list gives an empty range
        /// and count 0.
        /// </summary>
        public void SetList(List<int> rangeList)
        {
            List<Range> rangeslist = CreateRanges(rangeList);
            string[] ranges = ReturnRangeString(rangeslist);
            // ReturnRangeString yields null for an empty list.
            if (ranges == null)
            {
                ranges = new string[0];
            }
            StringBuilder formedRange = new StringBuilder();
            for (int i = 0; i < ranges.Length; i++)
            {
                if (i == ranges.Length - 1)
                {
                    formedRange.Append(ranges[i]);
                }
                else
                {
                    formedRange.Append(ranges[i] + ",");
                }
            }
            range = formedRange.ToString();
            // Recounted from the new text so the ToString caption matches it.
            count = GetCount();
        }

        
        #endregion

        /// <summary>
        /// Counts the indices GetList would return without building the list. Each plain piece
        /// counts one without being parsed, each well-formed run counts high minus low plus one,
        /// and malformed dash pieces count nothing. The local count hides the field; SetList
        /// assigns the result to it.
        /// </summary>
        protected int GetCount()
        {
            string[] rangesStr1;
            int count = 0;
            string[] ranges;
            string[] separator = { "," };
            string[] separator2 = { "-" };

            int low, high, tmp;

            ranges = range.Split(separator, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].Contains("-"))
                {
                    rangesStr1 = ranges[i].Split(separator2, StringSplitOptions.RemoveEmptyEntries);
                    if (rangesStr1.Length == 2)
                    {
                        low = int.Parse(rangesStr1[0]);
                        high = int.Parse(rangesStr1[1]);
                        if (low > high)
                        {
                            tmp = low;
                            low = high;
                            high = tmp;
                        }
                        for (int j = low; j <= high; j++)
                        {
                            count++;
                        }
                    }
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        #region Helper methods

        /// <summary>
        /// Set a value for a given metadata key
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public virtual void AddMetadata(string key, string value)
        {
            if (metadata == null)
            {
                metadata = new Dictionary<string, string>();
            }
            // A null value is stored as an empty string, a null or empty key is ignored, and an
            // existing key is overwritten.
            if ( value == null ) {
                value = string.Empty;
            }
            if (key != null && key != string.Empty)
            {
                if (metadata.ContainsKey(key))
                {
                    metadata[key] = value;
                }
                else
                {
                    metadata.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Removes the metadata value for a given key.
        /// </summary>
        /// <param name="key">Index key</param>
        public virtual void RemoveMetadata(string key)
        {
            // Removing a key that isn't present, or calling this before any metadata exists, does
            // nothing.
            if (metadata != null && key != null && key != string.Empty)
            {
                if (metadata.ContainsKey(key))
                {
                    metadata.Remove(key);
                }
            }
        }

        /// <summary>
        /// Reads the range metadata for the string given
        /// </summary>
        /// <param name="key">Index key</param>
        /// <returns>Metadata value</returns>
        public virtual string GetMetadata(string key)
        {
            // Returns an empty string for an unknown key, so an absent key and an empty value look
            // the same.
            if (metadata != null && key != null && key != string.Empty)
            {
                if (metadata.ContainsKey(key))
                {
                    return metadata[key];
                }
            }
            return string.Empty;
        }

        #endregion

        #region Helper functions
        /// <summary>
        /// Groups the list into runs of consecutive values, closing a run whenever the next value
        /// isn't the current one plus one. For example, [0,1,2,5,6] gives (0,2) and (5,6). Returns
        /// null for an empty list.
        /// </summary>
        private List<Range> CreateRanges(List<int> list)
        {
            List<Range> ranges = null;
            if (list.Count != 0)
            {
                ranges = new List<Range>();
                int start = list[0];
                int end;
                for (int i = 0; i < list.Count; i++)
                {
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
                    else
                    {//last element;
                        // The last element always closes the open run.
                        end = list[i];
                        Range r = new Range(start, end);
                        ranges.Add(r);
                    }
                }
            }
            return ranges;
        }
        private string[] ReturnRangeString(List<Range> ranges)
        {
            string rangeStr = string.Empty;
            if (ranges != null)
            {
                string[] s = new string[ranges.Count];
                for (int i = 0; i < ranges.Count; i++)
                {
                    Range range = ranges[i];
                    // A single-value run is written alone, as "5", and a longer one as start-end,
                    // as "0-2".
                    if (range.Start == range.End)
                    {
                        rangeStr = "" + (int)range.Start;
                    }
                    else
                    {
                        rangeStr = "" + (int)range.Start + "-" + (int)range.End;
                    }
                    s[i] = rangeStr;
                }
                return s;
            }
            return null;
        }
        #endregion
    }
}
