/*
 * Static helpers with no shared state, grouped by job: numeric utilities (min and max over boxed
 * doubles, factorials, combinations, parity), conversions (Roman numerals, digits in any base,
 * letter names and back), and many ToString overloads that dump arrays, lists, tables and
 * hashtables as tab- or separator-joined text. It also has small array, string and file helpers
 * and lenient culture-tolerant number parsing. A few methods build on others: selections uses
 * dfact, toTextName uses toNumericBase, toIndex(string) uses toIndex(char), and fromFile(filename,
 * line) uses fromFile(filename). Every other method stands alone, so no call order is needed.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using XPeriment.Analyzis;
namespace XPeriment {
	public class Toolkit {
        /// <summary>
        /// Boxes each double into a new ArrayList, the form that getMax and getMin expect.
        /// </summary>
        public static ArrayList toArrayList(double[] v) {
            ArrayList a = new ArrayList();

            for (int i = 0; i < v.Length; i++) {
                a.Add(v[i]);
            }

            return a;
        }


        public static double getMax (ArrayList a) {
            double currentMax = double.MinValue;
            for (int i = 0; i < a.Count; i++) {
                object n = a[i];
                // Only boxed doubles count, so boxed ints such as those from arrayRange are
                // skipped. An empty list, or one with no doubles, returns double.MinValue.
                if (n is double) {
                    currentMax = Math.Max(currentMax, (double)n);
                }
            }
            return currentMax;
        }

        public static double getMin(ArrayList a) {
            double currentMin = double.MaxValue;
            for (int i = 0; i < a.Count; i++) {
                object n = a[i];
                // Same filter as getMax; with no doubles the result stays double.MaxValue.
                if (n is double) {
                    currentMin = Math.Min(currentMin, (double)n);
                }
            }
            return currentMin;
        }

        /// <summary>
        /// Recursive, with one stack frame per step; 0 and 1 both give 1. The result is exact up to
        /// x = 20, since 21! exceeds the ulong range.
        /// </summary>
        public static ulong factorial(ulong x) {
            ulong v = 1;

            if (x > 1) {
                v = x * factorial(x-1);
            }

            return v;
        }

        /// <summary>
        /// Reinterprets the signed value as ulong and delegates to the recursive overload.
        /// </summary>
        public static ulong factorial(long x) {
            return factorial((ulong)x);
        }


        /// <summary>
        /// Half-open range: arrayRange(2, 5) holds boxed ints 2, 3, 4. It is empty when finish
        /// &lt;= start.
        /// </summary>
        internal static ArrayList arrayRange(int start, int finish) {
            ArrayList a = new ArrayList();
            for (int i = start ; i < finish; i++) {
                a.Add(i);
            }
            return a;
        }


        /// <summary>
        /// Iterative factorial in double precision, so it trades exactness for range; x = 0 gives
        /// 1, and past 170 the product becomes positive infinity.
        /// </summary>
        public static double dfact(ulong x) {
            double v = 1;
            for (ulong i = 1; i <= x; i++) {
                v *= i;
            }

            return v;
        }


        /// <summary>
        /// For even v the halved value has no fraction, so the difference is 0. For odd v it is
        /// ±0.5, and 0.5 &lt; 0.5 is false. For example, 7 gives 3.5 - 3 = 0.5, which is odd, and
        /// -7 gives -3.5 - (-3) = -0.5, whose absolute value is 0.5, also odd.
        /// </summary>
        public static bool isEven(long v) {
            bool res = false;
            double tmp = v / 2.0;
            if (Math.Abs(tmp - (long)tmp) < 0.5) {
                res = true;
            }
            return res;
        }


        /// <summary>
        /// Casts both counts to ulong and uses the unsigned overload.
        /// </summary>
        public static ulong selections(long total, long size) {
            return selections((ulong)total, (ulong)size);
        }

        /// <summary>
        /// Counts the ways to pick size items out of total, with size == total and size == 1
        /// handled without factorials. Example: total 5, size 2 gives 120 / (6 * 2) = 10. When size
        /// is larger than total no branch matches and result stays NaN before the cast.
        /// </summary>
        public static ulong selections(ulong total, ulong size) {
            double result = Double.NaN;
            if (size == total) {
                //
                // The group is of the same size as the whole set.
                //
                result = 1;
            } else if (size == 1) {
                //
                // Multiple groups with sizes of 1, only total order matters.
                //
                result = total;
            } else if (size < total) {
                // Computed with dfact in doubles so large totals don't overflow the integer
                // factorial; the cast below truncates any fractional part toward zero.
                result = dfact(total) / (dfact(total - size) * dfact(size));
            }

            return (ulong)result;
        }


        /// <summary>
        /// Table lookup for 1 through 50 only; zero, negatives and anything above 50 give an empty
        /// string.
        /// </summary>
        public static string toRoman(int i) {
            string s = "";
            switch (i) {
                case 1: s = "I"; break;
                case 2: s = "II"; break;
                case 3: s = "III"; break;
                case 4: s = "IV"; break;
                case 5: s = "V"; break;
                case 6: s = "VI"; break;
                case 7: s = "VII"; break;
                case 8: s = "VIII"; break;
                case 9: s = "IX"; break;
                case 10: s = "X"; break;
                case 11: s = "XI"; break;
                case 12: s = "XII"; break;
                case 13: s = "XIII"; break;
                case 14: s = "XIV"; break;
                case 15: s = "XV"; break;
                case 16: s = "XVI"; break;
                case 17: s = "XVII"; break;
                case 18: s = "XVIII"; break;
                case 19: s = "XIX"; break;
                case 20: s = "XX"; break;
                case 21: s = "XXI"; break;
                case 22: s = "XXII"; break;
                case 23: s = "XXIII"; break;
                case 24: s = "XXIV"; break;
                case 25: s = "XXV"; break;
                case 26: s = "XXVI"; break;
                case 27: s = "XXVII"; break;
                case 28: s = "XXVIII"; break;
                case 29: s = "XXIX"; break;
                case 30: s = "XXX"; break;
                case 31: s = "XXXI"; break;
                case 32: s = "XXXII"; break;
                case 33: s = "XXXIII"; break;
                case 34: s = "XXXIV"; break;
                case 35: s = "XXXV"; break;
                case 36: s = "XXXVI"; break;
                case 37: s = "XXXVII"; break;
                case 38: s = "XXXVIII"; break;
                case 39: s = "XXXIX"; break;
                case 40: s = "XL"; break;
                case 41: s = "XLI"; break;
                case 42: s = "XLII"; break;
                case 43: s = "XLIII"; break;
                case 44: s = "XLIV"; break;
                case 45: s = "XLV"; break;
                case 46: s = "XLVI"; break;
                case 47: s = "XLVII"; break;
                case 48: s = "XLVIII"; break;
                case 49: s = "XLIX"; break;
                case 50: s = "L"; break;
                default: s = ""; break;

            }
            return s;
        }

        /// <summary>
        /// A padding of 1 makes zero come back as the single digit {0} rather than an empty array.
        /// </summary>
        public static int[] toNumericBase(int v, int numBase) {
            return toNumericBase((long)v, numBase, 1);
        }

        /// <summary>
        /// Returns the digits of v in base numBase, most significant first, padded on the left with
        /// zeros to at least paddingSize entries. numBase must be at least 2, or the division loops
        /// never end or divide by zero. A negative v skips both digit loops and yields paddingSize
        /// zeros.
        /// </summary>
        public static int[] toNumericBase(long v, int numBase, int paddingSize) {
            int[] res;
            int size = 0;
            if (v == 0) {
                size = paddingSize;
                res = new int[size];
                for (int i = 0; i < size; i++) {
                    res[i] = 0;
                }
            } else {
                // The first pass only counts digits so the array can be sized before the second
                // pass fills it.
                for (long n = v; n > 0; n = n / numBase) { //digit count
                    size++;
                }
                if (size < paddingSize) {
                    size = paddingSize;
                }
                res = new int[size];
                for (int i = 0; i < size; i++) {
                    res[i] = 0;
                }

                // Digits come out least significant first, so they are written from the end
                // backwards. Example: v = 10, base 2, padding 6 gives a size of 4 raised to 6, and
                // j runs 5, 4, 3, 2, writing 0, 1, 0, 1, which yields {0,0,1,0,1,0}.
                int j = size - 1;
                for (long n = v; n > 0; n = n / numBase) {
                    res[j] = (int)(n % numBase);
                    j--;
                }
            }
            return res;
        }

        public static string toTextName(int i) {
            return toTextName(i, 26);
        }

        /// <summary>
        /// Turns a zero-based number into letters in the style of column names. 0 is "A" and 25 is
        /// "Z". 26 gives digits {1,0}, and the leading 1 is lowered to 0, so the name is "AA". 52
        /// gives {2,0}, which becomes "BA". Only the leading digit is lowered, so 676 gives
        /// {1,0,0}, which becomes "AAA".
        /// </summary>
        public static string toTextName(int i, short alphabetSize) {
            string s = "";
            int[] v = toNumericBase(i, alphabetSize);
            for (int j = 0; j < v.Length; j++) {
                int n = v[j];
                // Lowering the first digit is what lets two-letter names start at "AA" instead of
                // "BA".
                if (v.Length > 1 && j == 0) {
                    n--;
                }
                char c = (char)('A' + n);

                s += c;
            }
            return s;
        }

        public static int toIndex(string name) {
            return toIndex(name, 26);
        }

        /// <summary>
        /// Zero-based offset from 'A', so letters are assumed uppercase: 'A' is 0 and 'Z' is 25.
        /// </summary>
        public static int toIndex(char c) {
            return c - 'A';
        }

        /// <summary>
        /// Reads the name as a base-alphabetSize number whose letters count from 1. "A" is 1, "Z"
        /// is 26 and "AA" is 1*26 + 1 = 27. For one- and two-letter names, toIndex(toTextName(i))
        /// therefore equals i + 1.
        /// </summary>
        public static int toIndex(string name, short alphabetSize) {
            int sum = 0;
            for (int i = 0; i < name.Length; i++) {
                char c = name[i];
                int exp = name.Length - i - 1;
                int n = toIndex(c) + 1;
                int dec = (int)Math.Pow(alphabetSize, exp);
                int v = n * dec;
                sum += v;
            }
            return sum;
        }

        #region ToString


        /// <summary>
        /// Writes one "key&lt;TAB&gt;value" line per entry, in the order the Hashtable enumerates
        /// its keys. Keys are copied to an array first so they can be indexed.
        /// </summary>
        public static string ToString (Hashtable hash) {
            string s = "";
            object[] list = new object[hash.Count];
            hash.Keys.CopyTo(list, 0);
            for (int i = 0; i < hash.Count; i++) {
                s = s + list[i].ToString() + "\t" + hash[list[i]] + "\n";
            }
            return s;
        }

        /// <summary>
        /// In vertical mode, a "Size: n" header is followed by one "index : value" line per
        /// element, and the separator is not used. Otherwise the elements are joined with the
        /// separator and have no trailing separator. A null array or null separator gives "(null)".
        /// </summary>
        public static string ToString(string[] v, string seperator, bool vertical) {
            string s = "";
            if (v != null && seperator != null) {

                if (vertical) {
                    s = s + "Size: " + v.Length + "\n";
                }

                for (int i = 0; i < v.Length; i++) {
                    if (vertical) {
                        s = s + i + " : " + v[i] + "\n";
                    } else {
                        s += v[i];
                        if (i < v.Length - 1) {
                            s += seperator;
                        }
                    }
                }
            } else {
                s = "(null)";
            }
            
            return s;
        }



        public static string ToString(string[] v, bool vertical) {
            return ToString(v, "\t", vertical);
        }


        /// <summary>
        /// Same layout as the string version with tab separation, but a null array gives "NULL".
        /// </summary>
        public static string ToString(int[] v, bool vertical) {
            string s = "";
            if (v != null) {

                if (vertical) {
                    s = s + "Size: " + v.Length + "\n";
                }

                for (int i = 0; i < v.Length; i++) {
                    if (vertical) {
                        s = s + i + " : " + v[i] + "\n";
                    } else {
                        s = s + v[i];
                        if (i < v.Length - 1) {
                            s = s + "\t";
                        }
                    }
                }
            } else {
                s = "NULL";
            }

            return s;
        }


        /// <summary>
        /// Null elements add nothing to the string but still get a separator. A null list is not
        /// checked.
        /// </summary>
        public static string ToString(ArrayList l, string sep) {
            string s = "";
            for (int i = 0; i < l.Count; i++) {
                s += l[i];
                if (i < l.Count - 1) {
                    s += sep;
                }
            }
            return s;
        }

        public static string ToString(System.Collections.Generic.List<object> l, string sep) {
            string s = "";
            for (int i = 0; i < l.Count; i++) {
                s += l[i];
                if (i < l.Count - 1) {
                    s += sep;
                }
            }
            return s;
        }

        public static string ToString(char[] v, string sep) {
            string s = "";
            for (int i = 0; i < v.Length; i++) {
                s += v[i];
                if (i < v.Length - 1) {
                    s += sep;
                }
            }

            return s;
        }


        /// <summary>
        /// A null separator falls back to a comma, and a null array gives an empty string.
        /// </summary>
        public static string ToString(object[] v, string sep) {
            string s = "";
            if (v != null) {

                for (int i = 0; i < v.Length; i++) {
                    s += v[i];
                    if (i < v.Length - 1) {
                        if (sep != null) {
                            s += sep;
                        } else {
                            s += ",";
                        }
                    }
                }
            } else {
                s = "";
            }
            return s;
        }


        public static string ToString(string[] v, string sep) {
            string s = "";
            if (v != null) {
                for (int i = 0; i < v.Length; i++) {
                    s += v[i];
                    if (i < v.Length - 1) {
                        if (sep != null) {
                            s += sep;
                        } else {
                            s += ",";
                        }
                    }
                }
            } else {
                s = "";
            }
            return s;
        }

        public static string ToString(double[] v, string sep) {
            string s = "";
            if (v != null) {
                for (int i = 0; i < v.Length; i++) {
                    s += v[i];
                    if (i < v.Length - 1) {
                        if (sep != null) {
                            s += sep;
                        } else {
                            s += ",";
                        }
                    }
                }
            }
            return s;
        }


        public static string ToString(int[] v, string sep) {
            string s = "";
            if (v != null) {
                for (int i = 0; i < v.Length; i++) {
                    s = s + v[i];
                    if (i < v.Length - 1) {
                        if (sep != null) {
                            s = s + sep;
                        } else {
                            s = s + ",";
                        }
                    }
                }
            }
            return s;
        }


        /// <summary>
        /// Each element is followed by a separator, except after indices that are positive
        /// multiples of height, which are followed by a newline. With height 3 and seven elements a
        /// to g, the output is "a,b,c,d\ne,f,g\n" when sep is ','.
        /// </summary>
        public static string ToString(object[] v, int width, int height, char sep) {
            string s = "";
            if (v != null && width > 0 && height > 0) {
                for (int i = 0; i < v.Length; i++) {
                    s += v[i];
                    if (i > 0 && i % height == 0) {
                        s += "\n";
                    } else {
                        s += sep;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Same layout as the int version, except that a null array gives an empty string.
        /// </summary>
        public static string ToString(double[] v, bool vertical) {
            string s = "";
            if (v != null) {

                if (vertical) {
                    s = s + "Size: " + v.Length + "\n";
                }

                for (int i = 0; i < v.Length; i++) {
                    if (vertical) {
                        s = s + i + " : " + v[i] + "\n";
                    } else {
                        s = s + v[i];
                        if (i < v.Length - 1) {
                            s = s + "\t";
                        }
                    }
                }
            }

            return s;
        }


        public static string ToString(long[] v, bool vertical) {
            string s = "";
            if (v != null) {

                if (vertical) {
                    s = s + "Size: " + v.Length + "\n";
                }

                for (int i = 0; i < v.Length; i++) {
                    if (vertical) {
                        s = s + i + " : " + v[i] + "\n";
                    } else {
                        s = s + v[i];
                        if (i < v.Length - 1) {
                            s = s + "\t";
                        }
                    }
                }
            }

            return s;
        }
        /// <summary>
        /// Null elements are shown as "NULL" so they still take a slot in the output.
        /// </summary>
        public static string ToString(object[] v, bool vertical) {
            string s = "";
            if (v != null) {
                if (vertical) {
                    s = s + "Size: " + v.Length + "\n";
                }

                for (int i = 0; i < v.Length; i++) {
                    string txt = "NULL";
                    if (v[i] != null) {
                        txt = v[i].ToString();
                    }

                    if (vertical) {
                        s = s + i + " : " + txt + "\n";
                    } else {
                        s = s + txt;
                        if (i < v.Length - 1) {
                            s = s + "\t";
                        }
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Each value prints as a single letter, T or F, to keep columns narrow.
        /// </summary>
        public static string ToString(bool[] v, bool vertical) {
            string s = "";
            if (v != null) {

                if (vertical) {
                    s = s + "Size: " + v.Length + "\n";
                }

                for (int i = 0; i < v.Length; i++) {
                    string txt = "F";
                    if (v[i]) { txt = "T"; }
                    if (vertical) {
                        s = s + i + " : " + txt + "\n";
                    } else {
                        s = s + txt;
                        if (i < v.Length - 1) {
                            s = s + "\t";
                        }
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Calls ToString on each element directly, so the list must contain no nulls, and the list
        /// itself must be non-null.
        /// </summary>
        public static string ToString(ArrayList v, bool vertical) {
            string s = "";
            if (vertical) {
                s = s + "Size: " + v.Count + "\n";
            }
            for (int i = 0; i < v.Count; i++) {
                if (vertical) {
                    s = s + i + " : " + v[i].ToString() + "\n";
                } else {
                    s = s + v[i].ToString();
                    if (i < v.Count - 1) {
                        s = s + "\t";
                    }
                }
            }
            return s;
        }

        public static string ToString(System.Collections.Generic.List<object> v, bool vertical) {
            string s = "";
            if (vertical) {
                s = s + "Size: " + v.Count + "\n";
            }
            for (int i = 0; i < v.Count; i++) {
                if (vertical) {
                    s = s + i + " : " + v[i].ToString() + "\n";
                } else {
                    s = s + v[i].ToString();
                    if (i < v.Count - 1) {
                        s = s + "\t";
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// The width comes from the first row, so the outer array must be non-empty. Every row must
        /// be at least that long, and longer rows are cut to it.
        /// </summary>
        public static double[,] convert(double[][] m) {

            int height = m.Length;
            int width = m[0].Length;
            double[,] res = new double[height, width];
            for (int i = 0; i < height; i++) {
                for (int j = 0; j < width; j++) {
                    res[i, j] = m[i][j];
                }
            }
            return res;
        }


        /// <summary>
        /// Copies cell by cell using the Matrix's row and column counts and its two-index indexer.
        /// </summary>
        public static double[,] convert(Matrix m) {

            int height = m.getRowCount();
            int width = m.getColumnCount();
            double[,] res = new double[height, width];
            for (int i = 0; i < height; i++) {
                for (int j = 0; j < width; j++) {
                    res[i, j] = m[i,j];
                }
            }
            return res;
        }

        /// <summary>
        /// Same shape rules as the double version: the first row sets the width.
        /// </summary>
        public static object[,] convert(object[][] m) {

            int height = m.Length;
            int width = m[0].Length;
            object[,] res = new object[height, width];
            for (int i = 0; i < height; i++) {
                for (int j = 0; j < width; j++) {
                    res[i, j] = m[i][j];
                }
            }
            return res;
        }


        /// <summary>
        /// Each row is printed at its own length, tab-separated, with a newline after every row
        /// including the last.
        /// </summary>
        public static string ToString(double[][] m) {
            string s = "";
            for (int i = 0; i < m.Length; i++) {
                for (int j = 0; j < m[i].Length; j++) {
                    s += m[i][j];
                    if (j < m[i].Length - 1) {
                        s += "\t";
                    }
                }
                s += "\n";
            }
            return s;
        }

        /// <summary>
        /// GetLength(0) is the row count and GetLength(1) the column count; a null array gives an
        /// empty string.
        /// </summary>
        public static string ToString(int[,] m) {
            string s = "";
            if (m != null) {
                int rows = m.GetLength(0);
                int cols = m.GetLength(1);
                for (int i = 0; i < rows; i++) {
                    for (int j = 0; j < cols; j++) {
                        s += m[i, j];
                        if (j < cols - 1) {
                            s += "\t";
                        }
                    }
                    s += "\n";
                }
            }
            return s;
        }


        public static string ToString(double[,] m) {
            string s = "";
            if (m != null) {
                int rows = m.GetLength(0);
                int cols = m.GetLength(1);
                for (int i = 0; i < rows; i++) {
                    for (int j = 0; j < cols; j++) {
                        s += m[i, j];
                        if (j < cols - 1) {
                            s += "\t";
                        }
                    }
                    s += "\n";
                }
            }
            return s;
        }


        /// <summary>
        /// Null cells print as "(null)" so that empty cells stay visible in the grid.
        /// </summary>
        public static string ToString(object[,] m) {
            string s = "";
            if (m != null) {
                int rows = m.GetLength(0);
                int cols = m.GetLength(1);
                for (int i = 0; i < rows; i++) {
                    for (int j = 0; j < cols; j++) {
                        if (m[i, j] == null) {
                            s += "(null)";
                        } else {
                            s += m[i, j];
                        }
                        if (j < cols - 1) {
                            s += "\t";
                        }
                    }
                    s += "\n";
                }
            }
            return s;
        }

        #endregion


        /// <summary>
        /// A linear scan that stops at the first match; an empty array gives false.
        /// </summary>
        public static bool valueIn(int v, int[] legal)
        {
            bool res = false;
            for (int i=0; !res && i<legal.Length; i++)
            {
                res = res || legal[i] == v;
            }
            return res;
        }

        /// <summary>
        /// Valid input is returned exactly as given, not even trimmed. Only when a check fails is
        /// it trimmed, stripped of spaces and cut to maxLength. Example: with maxLength 10 and
        /// spaces allowed, "  ab " returns unchanged. With spaces forbidden, "a b" returns "ab". A
        /// blank input when empty is not allowed comes back as an empty string.
        /// </summary>
        public static string validateName(string txt,
            bool allowEmpty, bool allowSpaces, int maxLength) {
            bool ok = true;
            string text = txt;
            txt = txt.Trim();
            if (!allowSpaces) {
                // Only the space character counts here; tabs and other whitespace pass.
                ok = ok && txt.IndexOf(' ') < 0;
            }
            ok = ok && txt.Length <= maxLength;
            if (!allowEmpty) {
                ok = ok && txt.Length > 0;
            }
            if (!ok) {
                text = text.Trim();
                if (!allowSpaces) {
                    text = text.Replace(" ", "");
                }
                if (text.Length > maxLength) {
                    text = text.Substring(0, maxLength);
                }
            }
            return text;
        }

        /// <summary>
        /// Builds a custom format with exactly decimals fraction digits and at least one integer
        /// digit. For example, 3.14159 with 2 uses "{0:#0.00}" and gives "3.14". The decimal mark
        /// follows the current culture.
        /// </summary>
        public static string text(double v, int decimals) {
            string txt = "{0:#0." + new string('0', decimals) + "}";
            string r = String.Format(txt, v);
            return r;
        }


        public static string paddedString(string s, int padCount) {
            return paddedString(s, ' ', padCount);
        }


        /// <summary>
        /// Prepends padCount copies of padChar; it does not pad to a total width. ("7", '0', 2)
        /// gives "007", and padCount &lt;= 0 leaves s unchanged.
        /// </summary>
        public static string paddedString(string s, char padChar, int padCount) {
            string r = "";
            for (int i = 0; i < padCount; i++) {
                r += padChar;
            }
            return r + s;
        }


        /// <summary>
        /// Overwrites every slot of the caller's array in place.
        /// </summary>
        public static void fillArray(double[] a, double v) {
            for (int i = 0; i < a.Length; i++) {
                a[i] = v;
            }
        }


        /// <summary>
        /// Copies into a new array, so changes to the result don't affect the input.
        /// </summary>
        public static double[] copyOf(double[] a) {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) {
                res[i] = a[i];
            }
            return res;
        }

        public static long[] copyOf(long[] a) {
            long[] res = new long[a.Length];
            for (int i = 0; i < a.Length; i++) {
                res[i] = a[i];
            }
            return res;
        }

        /// <summary>
        /// Returns a new reversed array and leaves the input untouched.
        /// </summary>
        public static double[] reverse(double[] a) {
            double[] r = new double[a.Length];
            for (int i = 0; i < a.Length; i++) {
                r[i] = a[a.Length - i - 1];
            }
            return r;
        }

        public static int[] reverse(int[] a) {
            int[] r = new int[a.Length];
            for (int i = 0; i < a.Length; i++) {
                r[i] = a[a.Length - i - 1];
            }
            return r;
        }

        /// <summary>
        /// Evaluates a sum of products only: it splits on '+' and then on '*', with no subtraction
        /// operator, parentheses or division. "2*3 + 4" gives 6 + 4 = 10. Empty pieces are dropped,
        /// so "2**3" gives 6 and an empty string gives 0. A token that isn't a number makes
        /// double.Parse throw, and parsing uses the current culture.
        /// </summary>
        public static double eval(string expr) {
            string[] tokens = expr.Split(new char[] { '+' },
                StringSplitOptions.RemoveEmptyEntries);
            double result = 0;
            for (int i = 0; i < tokens.Length; i++) {
                double exprRes = 1;
                string[] components = tokens[i].Trim().Split(new
                    char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < components.Length; j++) {
                    exprRes *= double.Parse(components[j].Trim());
                }
                result += exprRes;
            }
            return result;
        }


    /// <summary>
    /// Write the file to disk, replacing an older version
    /// if one with the same name exists at the destination.
    /// </summary>
    /// <param name="filename">File name including path</param>
    /// <param name="txt">Text to save on the file</param>
    public static void toFile(string filename, string txt) {
            // The old file is removed first because FileMode.CreateNew below throws if the file
            // already exists.
            if (File.Exists(filename)) {
                File.Delete(filename);
        }
            FileStream fs = new FileStream(filename,
            FileMode.CreateNew, FileAccess.Write);
            StreamWriter s = new StreamWriter(fs);
            // WriteLine appends the environment's newline after txt, so the file always ends with
            // a line break.
            s.WriteLine(txt);
            // Closing the writer also closes the underlying stream, so the later fs.Close has
            // nothing left to release.
            s.Close();
            fs.Close();
        }

        /// <summary>
        /// Reads the whole file as one string; StreamReader picks the encoding from a byte order
        /// mark and otherwise uses UTF-8.
        /// </summary>
        public static string fromFile(string filename){
            FileStream fs = new FileStream(filename,
               FileMode.Open, FileAccess.Read);
            StreamReader s = new StreamReader(fs);
            string txt = s.ReadToEnd();
            s.Close();
            fs.Close();
            return txt;
        }


        /// <summary>
        /// Lines are split on '\n' only, so with "\r\n" endings each returned line keeps its
        /// trailing '\r'. A line index outside the range returns the whole file text.
        /// </summary>
        public static string fromFile(string filename, int line) {
            string res = fromFile(filename);
            if (res != null) {
                string[] lines = res.Split('\n');
                if (line >= 0 && line < lines.Length) {
                    res = lines[line];
                }
            }
            return res;
        }

    /// <summary>
    /// Convert the given value to double floating point precision.
    /// The algorithm will attempt a standard conversion. If it fails,
    /// it will attempt to replace '.' and ',' in the input, by ',' and '.'
    /// respectively. It it still fails, it will return double.NaN.
    /// </summary>
    /// <param name="v">Value to convert.</param>
    /// <returns>The double valued conversion.</returns>
    public static double toDouble(object v)
    {
      double res = double.NaN;
      if (v != null)
      {
        string txt = v.ToString();
        try
        {
          // NumberStyles.Float allows a sign, exponent and surrounding whitespace but not group
          // separators, under the current culture. For example, "3.5" fails under a culture whose
          // decimal mark is ',', so it falls through to the swap below and parses as "3,5".
          res = double.Parse(txt, System.Globalization.NumberStyles.Float);
        }
        catch (Exception ex)
        {
          // Only one direction is swapped. Any '.' wins, and commas are swapped only when the text
          // has no '.'.
          if (txt.IndexOf('.') >= 0)
          {
            txt = txt.Replace('.', ',');
          }
          else if (txt.IndexOf(',') >= 0)
          {
            txt = txt.Replace(',', '.');
          }
          try
          {
            res = Convert.ToDouble(txt);
          }
          catch (Exception exx)
          {
            //Ignore
          }
        }
      }
      return res;
    }
  

	/// <summary>
	/// Splits on sep, drops empty pieces and converts each piece on its own, so one bad piece
	/// becomes NaN without stopping the rest. With ';', "1;x;2,5" gives 1, NaN and a value for
	/// "2,5" that depends on the culture.
	/// </summary>
	public static double[] toDoubleArray( string s, char sep ) {
		string[]  sa = s.Split( new char[] { sep }, StringSplitOptions.RemoveEmptyEntries );
		double[]  v  = new double[ sa.Length ];
		for( int i = 0; i < sa.Length; i++ ) {
			try {
				v[ i ] = Convert.ToDouble( sa[ i ] );
			} catch( Exception ex ) {
				try {
					v[ i ] = Convert.ToDouble( sa[ i ].Replace( ".", "," ) );
				} catch( Exception exx ) {
					v[ i ] = Double.NaN;
				}
			}
		}
		return v;
	}

	/// <summary>
	/// Get the value of the first argument, if it is not double.NaN.
	/// Otherwise, return the value of the second argument.
	/// </summary>
	/// <param name="value">The value to check if it is not double.NaN.</param>
	/// <param name="defValue">The default value that should be returned
	/// if the primary value is a not-a-number</param>
	/// <returns>The first argument if it is not double.NaN or the second
	/// argument if the first is double.NaN.</returns>
	public static double nvl(double value, double defValue) {
		double res = value;
		if (double.IsNaN(value)) {
			res = defValue;
		}
		return res;
	}



	/// <summary>
	/// Create a ListViewItem to hold a single string.
	/// The background color is set to the global window color.
	/// </summary>
	/// <param name="s">The sole text value to hold.</param>
	/// <param name="color">Not applied to the item.</param>
	/// <returns>The item, ready to be added to a ListView object.</returns>
	public static ListViewItem getSimpleViewItem(string s, Color color) {
		Color cc = SystemColors.Window;
		string txt = s;
		// A null string is replaced by an empty one so the item's single sub-item always holds
		// text.
		if (txt == null) {
			txt = "";
		}
		string[] its = { txt };
		// An image index of -1 means no image, Color.Empty keeps the default text color, and a
		// null font uses the ListView's font.
		ListViewItem lvi = new ListViewItem(its, -1, Color.Empty, cc, null);
		return lvi;
	}


  }
}
