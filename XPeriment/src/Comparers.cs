/*
 * Comparison rules for ArrayList-style sorting through the non-generic IComparer interface. Each
 * Compare returns 0 when an argument is not of the expected type, so mixed collections keep those
 * pairs unordered. StandardRunOrder holds a RunSortOrder chosen at construction and hands each
 * pair of runs to the matching static method of compare; with RunSortOrder.unknown it picks the
 * rule from the design type of the first argument.
 */
using System;
using System.Collections;

namespace XPeriment {
    public class EffectInteractionComparer : IComparer {
        /// <summary>
        /// True when the Pattern built from the string reports a size of 1.
        /// </summary>
        private bool onlySameEffect(string s) {
            Pattern p = new Pattern(s);
            return p.size() == 1;
        }

        /**
	        * Compares structures of type <code>string</code>.
	        * returns 0 if equals/
	        * +1 if greater
	        * -1 if smaller 
	        **/
        public int Compare(object x, object y) {
            int result = 0;

            // Both strings are upper-cased and compared with culture-sensitive CompareTo, so "ab"
            // and "AB" compare equal.
            if ((x is string) && (y is string)) {
                string s1 = ((string)x).ToUpper();
                string s2 = ((string)y).ToUpper();
                result = s1.CompareTo(s2);

                if (result != 0) {
                    bool b1 = onlySameEffect(s1);
                    bool b2 = onlySameEffect(s1);

                    if (!b1 || !b2) {
                        result = s1.CompareTo(s2);
                    }
                }
            }

            return result;
        }
    }

    public class MixtureConstraintComparer : IComparer {
        /**
	        * Compares structures of type <code>Constraint</code> by weight.
            *
	        * returns 0 if equals.
	        * +1 if greater.
	        * -1 if smaller.
	        **/
        public int Compare(object x, object y) {
            int result = 0;

            if ((x is Constraint) && (y is Constraint)) {
                Constraint c1 = (Constraint)x;
                Constraint c2 = (Constraint)y;

                // Orders by ascending weight; equal weights give 0 and keep their relative place
                // only if the sort algorithm is stable.
                if (c1.weight() < c2.weight()) result = -1;
                else if (c1.weight() > c2.weight()) result = +1;
            }

            return result;
        }
    }

    public class ContrastComparer : IComparer {
        /**
	        * Compares structures of type <code>string</code> by first comparing length, then alpabetical.
            *
	        * returns 0 if equals.
	        * +1 if greater.
	        * -1 if smaller.
	        **/
        public int Compare(object x, object y) {
            int result = 0;

            if ((x is string) && (y is string)) {
                string s1 = (string)x;
                string s2 = (string)y;
                // Shorter strings sort first whatever their letters, so "Z" precedes "AB"; equal
                // lengths fall back to an upper-cased comparison, which makes "ab" and "AB" equal.
                if (s1.Length < s2.Length) result = -1;
                else if (s1.Length == s2.Length) result = s1.ToUpper().CompareTo(s2.ToUpper());
                else result = +1;
            }

            return result;
        }
    }

    public class DoubleComparer : IComparer {
        public int Compare(object x, object y) {
            int result = 0;

            // The test matches boxed doubles only: a boxed int fails it and yields 0. A NaN fails
            // both comparisons below, so it compares equal to every value.
            if ((x is double) && (y is double)) {
                double d1 = (double)x;
                double d2 = (double)y;
                if (d1 < d2) result = -1;
                else if (d1 > d2) result = 1;
            }

            return result;
        }
    }

    public class StringLengthComparer : IComparer {
        /**
	        * Compares structures of type <code>string</code> by first comparing length, then alpabetical.
            *
	        * returns 0 if equals.
	        * +1 if greater.
	        * -1 if smaller.
	        **/
        public int Compare(object x, object y) {
            int result = 0;

            if ((x is string) && (y is string)) {
                string s1 = (string)x;
                string s2 = (string)y;
                // Same length rule as ContrastComparer, but the tie break here is case-sensitive.
                if (s1.Length < s2.Length) result = -1;
                else if (s1.Length > s2.Length) result = +1;
                else result = s1.CompareTo(s2);
            }

            return result;
        }
    }

    public class StandardRunOrder : IComparer {
        /// <summary>
        /// Selects the rule used by Compare; the parameterless constructor leaves it at the enum's
        /// default value.
        /// </summary>
        private RunSortOrder order;

        public StandardRunOrder(RunSortOrder order) {
            this.order = order;
        }

        public StandardRunOrder() {
        }

        public RunSortOrder getOrder() {
            return order;
        }

        public int Compare(object x, object y) {
            int result = 0;
            // Only x decides the design type; when x is not a Run, d stays unknown and the unknown
            // case falls through to compare.standard.
            DesignType d = DesignType.unknown;
            if (x is Run) {
                d = ((Run)x).getDesign().getType();
            }
            // Each explicit order delegates directly to compare; order values not listed here
            // leave the result at 0.
            switch (order) {
                case RunSortOrder.index:
                    result = compare.index(x, y);
                    break;
                case RunSortOrder.mixture:
                    result = compare.mixture(x, y);
                    break;
                case RunSortOrder.code:
                    result = compare.code(x, y);
                    break;
                case RunSortOrder.postRandom:
                    result = compare.postRandom(x, y);
                    break;
                case RunSortOrder.random:
                    result = compare.random(x, y);
                    break;
                case RunSortOrder.unknown:
                    switch (d) {
                        case DesignType.mixture:
                            result = compare.mixture(x, y);
                            break;
                        case DesignType.doptimal:
                            result = compare.index(x, y);
                            break;
                        default:
                            result = compare.standard(x, y);
                            break;
                    }
                    break;
            }
            return result;
        }
    }
}
