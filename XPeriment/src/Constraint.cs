using System;

namespace XPeriment {
    /// <summary>
    /// Represents a constraint in a linear programming optimisation problem.
    /// </summary>
    public class Constraint {
        #region Instance variables
        private bool[] appliedCoefficients;
        private double[] coefficients;
        private int count;
        private double target;
        private Operator op;
        private bool deleted;
        private DisplayMode definedForMode;
        private Design design;

        /// <summary>
        /// The format to use when displaying constraint coefficient & target values.
        /// </summary>
        private string numFormat = "{0:#0.00}";
        #endregion  // Instance variables

        #region Constructors
        /// <summary>
        /// Initialises a new instance.
        /// </summary>
        /// <param name="design">  the design to which this constraint refers.</param>
        /// <param name="c">       an array of coefficients. There should be precisely
        ///                        as many coefficients in c as there are in the target.
        ///</param>
        /// <param name="op">      the operator. Must be one of 'less', 'greater',
        ///                        'equal', 'lessOrEqual' or 'greaterOrEqual'.</param>
        /// <param name="target">  the target value, for instance the contstraint
        ///                        may be that the result is at least 10.5:
        ///                        result >= 10.5.</param>
        public Constraint(Design design, double[] c, Operator op, double target) {
            // The coefficient array is stored by reference, not copied, so later changes by the
            // caller show up in this constraint.
            bool[] used = new bool[c.Length];
            for (int i = 0; i < c.Length; i++) {
                // A coefficient counts as used only when its magnitude exceeds 1e-06, so near-zero
                // values are treated as absent terms.
                used[i] = (Math.Abs(c[i]) > 1e-06);
            }
            setCoefficients(c, used);
            setOperator(op);
            setTarget(target);
            this.design = design;
            this.definedForMode = design.getDisplayMode();
        }   // Constraint method
        
        /// <summary>
        /// Initialises a new instance.
        /// </summary>
        /// <param name="design">  the design to which this constraint refers.</param>
        /// <param name="original"> the constraint to copy.</param>
        public Constraint(Design design, Constraint original) {
            this.design = design;
            // The copy gets its own coefficient array, so setCoefficient on either instance
            // leaves the other unchanged.
            double[] c = (double[])original.getCoefficients().Clone();
            bool[] used = new bool[c.Length];
            for (int i = 0; i < c.Length; i++) {
                used[i] = (Math.Abs(c[i]) > 1e-06);
            }
            setCoefficients(c, used);
            setOperator(original.getOperator());
            setTarget(original.getTarget());
            // The display mode is taken from the new design, not from the original constraint.
            definedForMode = design.getDisplayMode();
        }   // Constraint method
        #endregion  // Constructors
        #region comparisons

        /// <summary>
        /// Compares two instances. Returns true if all variables in this are
        /// the same as those in the "other" constraint.
        /// </summary>
        /// <param name="other"> The other constraint.</param>
        internal bool equal(Constraint other) {
            return !notEqual(other);
        }   // equal method

        /// <summary>
        /// Compares two instances. Returns true if any variables in this
        /// are not equal to those in the "other" constraint.
        /// </summary>
        /// <param name="other"> The other constraint.</param>
        internal bool notEqual(Constraint other) {
            bool result = false;
            // A null other yields false, so equal(null) returns true; the operators below handle
            // null themselves before calling this.
            if (other != null) {
                // The count is compared first; the loop below indexes the other's arrays up to
                // this count, so unequal lengths would otherwise go out of range. Short-circuiting
                // on result keeps later indexes from being evaluated once a difference is found.
                result = result || count != other.count ||
                    target != other.target || op != other.op;
                for (int i = 0; i < count; i++) {
                    result = result || appliedCoefficients[i] != other.appliedCoefficients[i] ||
                        coefficients[i] != other.coefficients[i];
                }   // for each coefficient
            }   // other not null
            return result;
        }   // notEqual method

        /// <summary>
        /// Tests two constraints for equality.
        /// </summary>
        /// <param name="c1"> the first constraint.</param>
        /// <param name="c2"> the second constraint.</param>
        public static bool operator == (Constraint c1, Constraint c2) {
            bool result;
            // The casts to object avoid calling this operator recursively during the null checks.
            if ((object)c1 != null && (object)c2 != null) 
                result = c1.equal(c2);
            else
                result = (object)c1 == null && (object)c2 == null;
            return result;
        }   // == operator

        /// <summary>
        /// Tests two constraints for inequality.
        /// </summary>
        /// <param name="c1"> the first constraint.</param>
        /// <param name="c2"> the second constraint.</param>
        public static bool operator != (Constraint c1, Constraint c2) {
            bool result = false;

            if ((object)c1 != null && (object)c2 != null) 
                result = c1.notEqual(c2);
            else
                result = (object)c1 != null || (object)c2 != null;
            return result;
        }   // != operator

        #endregion  // comparisons
        #region weights

        /// <summary>
        /// Calculates the constraint's weight.
        /// </summary>
        /// <returns> a value from zero to less than six. More restrictive constraints
        /// have heavier weights.</returns>
        public double weight() {
            double result = 0;
            switch (op) {
                case Operator.equal:
                    result = 1;
                    break;
                case Operator.greater:
                    result = 2;
                    break;
                case Operator.less:
                    result = 3;
                    break;
                case Operator.greaterOrEqual:
                    result = 4;
                    break;
                case Operator.lessOrEqual:
                    result = 5;
                    break;
                default:
                    result = 0;
                    break;
            }   // operator switch 

            // The operator sets the integer part (1 to 5, or 0 for unknown) and the share of
            // unused coefficients adds a fraction below one. With 4 coefficients of which 1 is
            // used, (4 - 1) / 5 = 0.6, so a lessOrEqual constraint weighs 5.6.
            result += (getCount() - getUsedCount()) / (getCount() + 1.0);
            return result;
        }   // weight method
        #endregion weights

        #region setters

        /// <summary>
        /// Returns the string format used by the Setter.
        /// </summary>
        public string getFormat() {
            return numFormat;
        }   // getFormat method

        internal DisplayMode getDisplayMode() {
            return definedForMode;
        }   // getDisplayMode method

        /// <summary>
        /// Assigns the number of decimal places to use when printing
        /// constraint coefficients & target values.
        /// </summary>
        /// <param name="p"> the number of decimal places. Must be between 0 and 5.</param>
        public void setDecimalPrecision(int p) {
            // Values outside 0 to 5 are ignored and the previous format is kept. For example p = 2
            // gives "{0:#0.00}" and p = 0 gives "{0:#0}".
            if (p >= 0 && p <= 5) {
                numFormat = "{0:#0";
                if (p > 0) {
                    numFormat += ".";
                    for (int i = 0; i < p; i++) {
                        numFormat += "0";
                    }   // for each decimal place
                }   // instert decimal point for p > 0
                numFormat += "}";
            }   // check p is in range
        }   // setDecimalPrecision method

        /// <summary>
        /// Defines the array of coefficients (the left-hand side
        /// of the constraint equation).
        /// </summary>
        /// <param name="c">       an array of coefficients. There should be
        ///                        stored as many coefficients in c as there are
        ///                        as there are in the target.</param>
        /// <param name="used">    an array of booleans indicating which coefficients
        ///                        have an effect on the target.</param>
        public void setCoefficients(double[] c, bool[] used) {
            coefficients = c;
            appliedCoefficients = used;
            this.count = c.Length;
        }   // setCoefficients method

        /// <summary>
        /// Redefines a single value of the array of coefficients
        /// (a value of one the left-hand side's terms).
        /// </summary>
        /// <param name="index">   the index of the coefficient.</param>
        /// <param name="value">   the new value of the coefficient.</param>
        /// <param name="used">    whether the coefficient is used in this constraint.</param>
        public void setCoefficient(int index, double value, bool used) {
            // Out-of-range indexes are ignored without error.
            if (index >= 0 && index < coefficients.Length) {
                coefficients[index] = value;
                appliedCoefficients[index] = used;
            }   // check the index
        }   // setCoefficient method

        /// <summary>
        /// Defines the constraint's target (the target of the
        /// constraint's equation).
        /// </summary>
        /// <param name="v">  the constraint target value.</param>
        public void setTarget(double v) {
            target = v;
        }   // setTarget method

        /// <summary>
        /// Defines the constraint's operator.
        /// </summary>
        /// <param name="opStr">   a string representing the constraint's operator.
        ///                        Must be one of "=", ">", "<", "<=", "=<", ">=", or
        ///                        "=>". Any other value sets op to Operator.unknown.</param>
        public void setOperator(string opStr) {
            Operator op = Operator.unknown;
            if (opStr == "=") {
                op = Operator.equal;
            } else if (opStr == "<") {
                op = Operator.less;
            } else if (opStr == ">") {
                op = Operator.greater;
            } else if (opStr == "<=" || opStr == "=<") {
                op = Operator.lessOrEqual;
            } else if (opStr == ">=" || opStr == "=>") {
                op = Operator.greaterOrEqual;
            }   // match the option string to the Operator enum
            setOperator(op);
        }   // setOperator method

        /// <summary>
        /// Defines the constraint's operator.
        /// </summary>
        /// <param name="op">      the constraint's operator.</param>
        public void setOperator(Operator op) {
            this.op = op;
        }   // setOperator method

        #endregion // setters
        #region getters

        /// <summary>
        /// Returns the array of coefficients (the constraint equation's left-hand side).
        /// </summary>
        /// <returns> An array of values.</returns>
        public double[] getCoefficients() {
            return coefficients;
        }   // getCoefficients method

        /// <summary>
        /// Returns a single coefficients (the constraint equation's left-hand side).
        /// </summary>
        /// <returns> A single value or Double.MinValue if an error occurred.</returns>
        public double getCoefficient(int index) {
            // Double.MinValue marks an out-of-range index, so callers must check for it rather
            // than rely on an exception.
            double result = Double.MinValue;
            if (index >= 0 && index < count) {
                result = coefficients[index];
            }   // check the index
            return result;
        }   // getCoefficient method

        /// <summary>
        /// Returns whether the indexed term's coefficient is used
        /// in the constraint.
        /// </summary>
        /// <returns> True if the coefficient is used, else false.</returns>
        public bool isUsed(int index) {
            bool result = false;
            if (index >= 0 && index < count) {
                result = appliedCoefficients[index];
            }   // check the index
            return result;
        }   // isUsed method

        /// <summary>
        /// Counts the coefficients in the constraint.
        /// </summary>
        /// <returns> The coefficient count.</returns>
        public int getCount() {
            return count;
        }   // getCount method

        /// <summary>
        /// Counts the coefficients in the constraint that are used in the constraint's
        /// equation.
        /// </summary>
        /// <returns> The count of applied coefficients.</returns>
        public double getUsedCount() {
            int count = 0;
            for (int i = 0; i < this.count; i++) {
                if (isUsed(i)) {
                    count++;
                }   // count the coefficient
            }   // for each coefficient
            // The count is an integer but is returned as a double, so the division in weight() is
            // floating point.
            return count;
        }   // getUsedCount

        /// <summary>
        /// Returns the constraint's target (the equation's right-hand side).
        /// </summary>
        /// <returns> the right-hand side value.</returns>
        public double getTarget() {
            return target;
        }   // getTarget method

        /// <summary>
        /// Returns the constraint's operator (the constraint's equation's operator).
        /// </summary>
        /// <returns> the constraint's operator.</returns>
        public Operator getOperator() {
            return op;
        }   // getOperator method

        /// <summary>
        /// Returns the constraint's operator.
        /// </summary>
        public string getOperatorString() {
            string result = "";
            switch (op) {
                case Operator.equal:
                    result = "=";
                    break;
                case Operator.greater:
                    result = ">";
                    break;
                case Operator.greaterOrEqual:
                    result = ">=";
                    break;
                case Operator.less:
                    result = "<";
                    break;
                case Operator.lessOrEqual:
                    result = "<=";
                    break;
                default:
                    result = "";
                    break;
            }   // operator switch

            return result;
        }   // getOperatorString method
        #endregion //getters

        #region string methods

        /// <summary>
        /// Defines the constraint's string rendering.
        /// </summary>
        public override string ToString() {
            string result = "";
            for (int i = 0; i < getCount(); i++) {
                if (appliedCoefficients[i]) {
                    result += i + ":" + coefficients[i] + "\t";
                }   // build the result
            }   // for each coefficient
            result += op + "\t";

            result += target;

            return result;
        }   // ToString method

        #endregion // method
        #region predicate methods

        /// <summary>
        /// Tests whether a run satisfies the constraint.
        /// </summary>
        /// <param name="run">     the run to compare with the constraints.</param>
        /// <returns> True if the run is consistent with the constraint.</returns>
        public bool isSatisfiedBy(Run run) {
            bool result = false;
            double coefsubtotal = 0;

            design.getDisplayMode();
            run.getDesign().getDisplayMode();
            // When the design is in design mode the run is switched to actual values for the
            // evaluation and switched back to levels afterwards, so the two switches must stay
            // paired around the sum.
            bool displaysDiffer = design.getDisplayMode() == DisplayMode.design;
            if (displaysDiffer)
                run.switchToValues();
            for (int i = 0; i < getCount(); i++) {
                if (appliedCoefficients[i]) {
                    // Coefficients are stored in reverse order relative to the run's variables:
                    // coefficient i multiplies run variable count - i - 1. With count 3,
                    // coefficient 0 applies to variable 2 and coefficient 2 to variable 0.
                    coefsubtotal += coefficients[i] * run.get(getCount() - i - 1);
                }   // include the variable value in the subtotal
            }   // for coefficient in constraint

            switch (op) {
                case Operator.equal:
                    // Equality uses a tolerance of 1e-05 because the subtotal is a floating-point
                    // sum; the other operators compare exactly.
                    result = Math.Abs(coefsubtotal - target) < 1e-05;
                    break;
                case Operator.greater:
                    result = coefsubtotal > target;
                    break;
                case Operator.greaterOrEqual:
                    result = coefsubtotal >= target;
                    break;
                case Operator.less:
                    result = coefsubtotal < target;
                    break;
                case Operator.lessOrEqual:
                    result = coefsubtotal <= target;
                    break;
                default:
                    // An unknown operator places no restriction, so every run satisfies it.
                    result = true;
                    break;
            }
            if (displaysDiffer)
                run.switchToLevels();
            return result;
        }   // isSatisfiedBy method

        #endregion  // predicate methods

        #region delete methods

        public string toRtf(string[] varNames) {
            string result = "", rtf = @"{\rtf1\ansi\fs20 \qc";
            int rtfVarCount = this.count;
            int printedRtfTermCount = 0;

            string rtfVar;
            for (int i = 0; i < rtfVarCount; i++) {
                if (appliedCoefficients[i]) {
                    // A leading negative term still gets its " - " sign; positive terms get " + "
                    // only after the first printed term. Magnitudes are printed with Math.Abs
                    // because the sign is already written.
                    if (printedRtfTermCount > 0 || coefficients[i] < 0) {
                        if (coefficients[i] < 0)
                            rtf += " - ";
                        else
                            rtf += " + ";
                    }   // stick in a separator
                    rtfVar = "V" + (i + 1);
                    // Terms beyond the supplied names fall back to V followed by the one-based
                    // index.
                    if (i < varNames.Length)
                        rtfVar = varNames[i];
                    // A coefficient within 0.0001 of 1 is shown as the bare variable name without
                    // a number.
                    if (Math.Abs(coefficients[i] - 1) < 0.0001) { 
                        rtf += @" {" + rtfVar + "}";
                    } else {
                        rtf += @" " + String.Format(numFormat, Math.Abs(coefficients[i])) +
                            @"{\b\'b7\b0}{\fs18 " + rtfVar + @"}";
                    }   // if it's a 1
                    printedRtfTermCount++;
                }   // display the coefficient
            }   // for each term
            
            string operatorSymbol = "";
            switch(op) {
                case Operator.equal:
                    operatorSymbol = "=";
                    break;
                case Operator.greater:
                    operatorSymbol = ">";
                    break;
                case Operator.less:
                    operatorSymbol = "<";
                    break;
                case Operator.greaterOrEqual:
                    operatorSymbol = @"{\ltrch\fcs0 \u8805\'3d}{\ltrch\fcs0}";
                    break;
                case Operator.lessOrEqual:
                    operatorSymbol = @"{\ltrch\fcs0 \u8804\'3d}{\ltrch\fcs0}";
                    break;
                default:
                    operatorSymbol = "?";
                    break;
            }   // operatorSymbol case

            // The closing brace here ends the RTF group opened at the start of the string.
            string targetStr = @"{\fs18 " + String.Format(numFormat, this.target) + "} }";
            result = rtf + " " + operatorSymbol + " " + targetStr;

            return result;
        }   // toRtf method

        /// <summary>
        /// Returns whether this instance is deleted.
        /// </summary>
        public bool isDeleted() {
            return deleted;
        }   // isDeleted method

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public void Delete() {
            deleted = true;
        }   // Delete method

        #endregion //delete methods
    }   // Constraint class
}   // XPeriment namespace
