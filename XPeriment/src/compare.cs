/*
 * Static comparison functions that put experimental runs in display order; StandardRunOrder
 * selects among them. Each public method returns 0 unless both arguments are Run instances. The
 * private helpers carry the shared sub-rules: centre runs sort after the others, the smallest
 * level index of a run's non-zero factors, and a string key built from the combination with
 * randomizable factors blanked. min and compareByPolicy both map array position i to the variable
 * at index Length - i - 1.
 */
using System;

namespace XPeriment {
    class compare {
        /**
	     Sorting on 'mixture' pages greatest greatest first, than by min, than appearance in subset
	     */

        static double min(Run r) {
            // Stays Double.MaxValue when every combination entry is 0.
            double min = Double.MaxValue;
            double[] combination = r.getCombination();
            for (int i = 0; i < combination.Length; i++) {
                if (combination[i] != 0) {
                    // Position i reads the variable counted from the end. For a combination of
                    // length 3, entry 1 uses variable 1 and entry 2 uses variable 0.
                    double value = r.getDesign().getVariable(combination.Length - i - 1).getLevelIndex(combination[i]);
                    if (value < min) min = value;
                }
            }
            return min;
        }

        static bool areRuns(object a, object b) {
            return a is Run && b is Run;
        }

        static int compareByCenter(Run r1, Run r2) {
            int result = 0;
            // Centre runs sort after non-centre runs; two centre runs sort by index; two
            // non-centre runs tie at 0.
            if (r1.internalType() == RunType.center && r2.internalType() != RunType.center) result = +1;
            else if (r1.internalType() != RunType.center && r2.internalType() == RunType.center) result = -1;
            else if (r1.internalType() == RunType.center && r2.internalType() == RunType.center) result = r1.getIndex().CompareTo(r2.getIndex());
            return result;
        }

        static int compareByPolicy(Run r1, Run r2) {
            int result = 0;
            double[] c1 = Toolkit.copyOf(r1.getCombination());
            double[] c2 = Toolkit.copyOf(r2.getCombination());
            Design d = r1.getDesign();
            int n = d.countVariables(VariableType.design);
            for (int i = 0; i < n; i++) {
                // Zeroing entries for randomizable variables removes them from the key, so runs
                // differing only in those factors compare equal.
                if (d.getVariable(VariableType.design, n - i - 1).isRandomizable()) {
                    c1[i] = 0;
                    c2[i] = 0;
                }
            }
            String c1String = Toolkit.ToString(c1, ";");
            String c2String = Toolkit.ToString(c2, ";");
            // The joined keys are compared as text, not as numbers, so a key starting with "10"
            // sorts before one starting with "9".
            result = c1String.CompareTo(c2String);
            return result;
        }

        public static int mixture(object a, object b) {
            int result = 0;
            if (areRuns(a, b)) {
                Run r1 = (Run)a;
                Run r2 = (Run)b;
                // Lower repetition indexes come first. Within a repetition, centre runs go last,
                // then the run with the larger smallest level index (held in max1 and max2) goes
                // first: a min of 2 against 1 gives -1. Runs still tied are ordered by code
                // string.
                if (r1.getRepititionIndex() > r2.getRepititionIndex()) result = +1;
                else if (r1.getRepititionIndex() < r2.getRepititionIndex()) result = -1;
                else {

                    double max1 = min(r1);
                    double max2 = min(r2);

                    result = compareByCenter(r1, r2);
                    if (result == 0) {
                        if (max1 < max2) result = +1;
                        else if (max1 > max2) result = -1;
                        else result = r1.code().CompareTo(r2.code());
                    }
                }
            }

            return result;
        }

        public static int random(object a, object b) {
            int result = 0;
            if (areRuns(a, b)) {
                Run r1 = (Run)a;
                Run r2 = (Run)b;
                result = r1.getRandomIndex().CompareTo(r2.getRandomIndex());
            }
            return result;
        }

        public static int standard(object a, object b) {
            int result = 0;
            if (areRuns(a, b)) {
                Run r1 = (Run)a;
                Run r2 = (Run)b;


                // Centre runs go last, ordered among themselves by index; all other runs are
                // ordered by repetition index.
                if (r1.internalType() == RunType.center && r2.internalType() != RunType.center) result = +1;
                else if (r1.internalType() != RunType.center && r2.internalType() == RunType.center) result = -1;
                else {
                    if (r1.internalType() == RunType.center && r2.internalType() == RunType.center) result = r1.getIndex().CompareTo(r2.getIndex());
                    else {

                        if (r1.getRepititionIndex() < r2.getRepititionIndex()) result = -1;
                        else if (r1.getRepititionIndex() > r2.getRepititionIndex()) result = +1;
                        else {
                            // Within a repetition, the combinatorial sum decides the order; it is
                            // requested in coded form only when the design is displayed in design
                            // mode.
                            bool coded = (r1.getDesign().getDisplayMode() == DisplayMode.design);

                            int s1 = r1.combinatorialSum(coded);
                            int s2 = r2.combinatorialSum(coded);

                            result = s1.CompareTo(s2);
                        }
                    }
                }
            }
            return result;
        }

        public static int index(object a, object b) {
            int result = 0;
            if (areRuns(a, b)) {
                Run r1 = (Run)a;
                Run r2 = (Run)b;
                result = r1.getIndex().CompareTo(r2.getIndex());
            }
            return result;
        }

        public static int code(object a, object b) {
            int result = 0;
            if (areRuns(a, b)) {
                Run r1 = (Run)a;
                Run r2 = (Run)b;

                RunType type1 = r1.internalType();
                RunType type2 = r2.internalType();
                // Design runs precede centre and reference runs; every other pairing, including
                // centre against reference, is ordered by code string.
                if (type1 == RunType.design
                    && (type2 == RunType.center || type2 == RunType.reference)) result = -1;
                else if (type2 == RunType.design
                    && (type1 == RunType.center || type1 == RunType.reference)) result = +1;
                else result = r1.code().CompareTo(r2.code());
            }
            return result;
        }

        public static int postRandom(object a, object b) {
            int result = 0;
            if (areRuns(a, b)) {
                Run r1 = (Run)a;
                Run r2 = (Run)b;
                // A run compared with itself yields 0 without consulting the design.
                if (r1 != r2) {
                    Design d = r1.getDesign();
                    int n = d.countVariables(VariableType.design);
                    // If centre samples are not randomized, any pair involving a centre run is
                    // decided by compareByCenter, which puts centres last. Otherwise centre runs
                    // are ordered by the policy key like all other runs.
                    if (!d.wantCenterSamplesRandomized()) {
                        if (r1.internalType() == RunType.center
                            || r2.internalType() == RunType.center) result = compareByCenter(r1, r2);
                        else result = compareByPolicy(r1, r2);
                    } else result = compareByPolicy(r1, r2);
                }
            }
            return result;
        }
    }
}
