using System;
using System.Collections.Generic;
using System.Globalization;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Parses an arithmetic formula over named variables (such as V3 or S12) once and evaluates it
    /// for many sets of variable values. Numbers use "." as decimal separator and "," separates
    /// function arguments. Operators: + - * / ^ (power), unary minus, parentheses. Functions:
    /// abs, sqrt, exp, ln, log (base 10), sin, cos, tan, pow(a,b), min(a,b), max(a,b).
    /// Names are not case-sensitive.
    /// </summary>
    public class MathExpressionBuilder
    {
        /// <summary>
        /// Expression tree built once by CreateExpression and evaluated again for each set of
        /// values.
        /// </summary>
        private abstract class Node
        {
            public abstract double Eval(Dictionary<string, double> values);
        }

        private class Number : Node
        {
            public double Value;
            public override double Eval(Dictionary<string, double> values) { return Value; }
        }

        private class Variable : Node
        {
            public string Name;
            /// <summary>
            /// Names are stored upper-cased, and GetResult upper-cases its keys the same way. A
            /// name accepted at parse time but absent from the values throws KeyNotFoundException.
            /// </summary>
            public override double Eval(Dictionary<string, double> values) { return values[Name]; }
        }

        private class Call : Node
        {
            public string Name;
            public List<Node> Args = new List<Node>();

            public override double Eval(Dictionary<string, double> values)
            {
                // Every Call has at least one argument. b is 0 for one-argument functions and is
                // not used by them.
                double a = Args[0].Eval(values);
                double b = Args.Count > 1 ? Args[1].Eval(values) : 0;
                switch (Name)
                {
                    case "+": return a + b;
                    case "-": return a - b;
                    case "*": return a * b;
                    case "/": return a / b;
                    case "^":
                    case "POW": return Math.Pow(a, b);
                    case "NEG": return -a;
                    case "ABS": return Math.Abs(a);
                    case "SQRT": return Math.Sqrt(a);
                    case "EXP": return Math.Exp(a);
                    case "LN": return Math.Log(a);
                    case "LOG": return Math.Log10(a);
                    case "SIN": return Math.Sin(a);
                    case "COS": return Math.Cos(a);
                    case "TAN": return Math.Tan(a);
                    case "MIN": return Math.Min(a, b);
                    // Only MAX reaches this branch, since names come from the functions table,
                    // Binary or NEG.
                    default: return Math.Max(a, b);
                }
            }
        }

        /// <summary>
        /// The arity sets how many comma-separated arguments ParsePrimary reads, e.g. pow needs
        /// exactly two.
        /// </summary>
        private static readonly Dictionary<string, int> functions = new Dictionary<string, int>
        {
            { "ABS", 1 }, { "SQRT", 1 }, { "EXP", 1 }, { "LN", 1 }, { "LOG", 1 }, { "SIN", 1 },
            { "COS", 1 }, { "TAN", 1 }, { "POW", 2 }, { "MIN", 2 }, { "MAX", 2 }
        };

        private readonly List<string> errors = new List<string>();
        private Node root;
        private string text;
        private int pos;
        private Dictionary<string, string> known;

        /// <summary>
        /// Messages of the last CreateExpression; empty when the formula parsed.
        /// </summary>
        public List<string> Errors
        {
            get { return errors; }
        }

        /// <summary>
        /// Parses the formula; every name in it must be a key of variables (case-insensitive).
        /// </summary>
        public void CreateExpression(string expression, Dictionary<string, string> variables)
        {
            errors.Clear();
            root = null;
            text = expression ?? string.Empty;
            pos = 0;
            known = new Dictionary<string, string>();
            // Keys are upper-cased so "v3" in the formula matches "V3". If two keys differ only in
            // case, the later one wins.
            foreach (string key in variables.Keys) known[key.ToUpperInvariant()] = key;
            try
            {
                Node node = ParseSum();
                SkipBlanks();
                // A complete sum followed by more text, e.g. "V1 V2", is rejected rather than cut
                // short.
                if (pos < text.Length) throw new FormatException("Unexpected '" + text[pos] + "'");
                // root is set only when the whole text parsed, so GetResult returns "" after any
                // error.
                root = node;
            }
            catch (FormatException ex)
            {
                errors.Add(ex.Message);
            }
        }

        /// <summary>
        /// Evaluates the parsed formula with the given values (texts in the current culture). An
        /// empty or non-numeric value, or a result that is not a finite number, gives "".
        /// </summary>
        public string GetResult(Dictionary<string, string> values)
        {
            if (root == null) return string.Empty;
            Dictionary<string, double> numbers = new Dictionary<string, double>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                double v;
                // An empty or unparsable value becomes NaN, which usually carries through the
                // arithmetic and makes the result "".
                if (!double.TryParse(pair.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out v)) v = double.NaN;
                numbers[pair.Key.ToUpperInvariant()] = v;
            }
            double result = root.Eval(numbers);
            // "R" gives text that parses back to the same double in the current culture.
            return double.IsNaN(result) || double.IsInfinity(result) ? string.Empty : result.ToString("R", CultureInfo.CurrentCulture);
        }

        private void SkipBlanks()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        private bool Accept(char c)
        {
            SkipBlanks();
            if (pos < text.Length && text[pos] == c) { pos++; return true; }
            return false;
        }

        private Node Binary(string op, Node a, Node b)
        {
            Call call = new Call { Name = op };
            call.Args.Add(a);
            call.Args.Add(b);
            return call;
        }

        private Node ParseSum()
        {
            Node node = ParseProduct();
            while (true)
            {
                // Operators are folded from the left, so 8-3-2 gives 3.
                if (Accept('+')) node = Binary("+", node, ParseProduct());
                else if (Accept('-')) node = Binary("-", node, ParseProduct());
                else return node;
            }
        }

        private Node ParseProduct()
        {
            Node node = ParseUnary();
            while (true)
            {
                if (Accept('*')) node = Binary("*", node, ParseUnary());
                else if (Accept('/')) node = Binary("/", node, ParseUnary());
                else return node;
            }
        }

        private Node ParseUnary()
        {
            if (Accept('-'))
            {
                Call neg = new Call { Name = "NEG" };
                // Recursion allows repeated signs such as "--V1", which gives V1.
                neg.Args.Add(ParseUnary());
                return neg;
            }
            if (Accept('+')) return ParseUnary();
            // The exponent is read by ParseUnary, so 2^3^2 gives 2^9 = 512, 2^-1 gives 0.5, and
            // -2^2 gives -4.
            Node node = ParsePrimary();
            // Power binds tighter than unary minus and is right-associative.
            return Accept('^') ? Binary("^", node, ParseUnary()) : node;
        }

        private Node ParsePrimary()
        {
            SkipBlanks();
            // An empty formula or a trailing operator, e.g. "V1+", ends here.
            if (pos >= text.Length) throw new FormatException("Incomplete expression");
            if (Accept('('))
            {
                Node inner = ParseSum();
                if (!Accept(')')) throw new FormatException("Missing ')'");
                return inner;
            }
            int start = pos;
            // Digits and dots are scanned together, so ".5" is accepted and "1.2.3" is rejected by
            // TryParse.
            if (char.IsDigit(text[pos]) || text[pos] == '.')
            {
                while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
                // The exponent is taken only when a digit follows "e" or its sign. "1.5e-3" is one
                // number (0.0015), while "2e" leaves "e" as an unexpected character.
                if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E') && pos + 1 < text.Length
                    && (char.IsDigit(text[pos + 1]) || ((text[pos + 1] == '-' || text[pos + 1] == '+') && pos + 2 < text.Length && char.IsDigit(text[pos + 2]))))
                {
                    // Skips the "e" together with the sign or first digit after it.
                    pos += 2;
                    while (pos < text.Length && char.IsDigit(text[pos])) pos++;
                }
                double value;
                // Invariant culture makes "." the separator in formulas whatever the user culture,
                // unlike values in GetResult.
                if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    throw new FormatException("Invalid number '" + text.Substring(start, pos - start) + "'");
                return new Number { Value = value };
            }
            if (char.IsLetter(text[pos]))
            {
                while (pos < text.Length && char.IsLetterOrDigit(text[pos])) pos++;
                // Function names are checked before variables, so a variable whose name matches a
                // function cannot be referenced.
                string name = text.Substring(start, pos - start).ToUpperInvariant();
                int arity;
                if (functions.TryGetValue(name, out arity))
                {
                    if (!Accept('(')) throw new FormatException("Missing '(' after " + name);
                    Call call = new Call { Name = name };
                    call.Args.Add(ParseSum());
                    for (int i = 1; i < arity; i++)
                    {
                        if (!Accept(',')) throw new FormatException(name + " needs " + arity + " arguments");
                        call.Args.Add(ParseSum());
                    }
                    if (!Accept(')')) throw new FormatException("Missing ')'");
                    return call;
                }
                if (known.ContainsKey(name)) return new Variable { Name = name };
                throw new FormatException("Undefined variable " + name);
            }
            throw new FormatException("Unexpected '" + text[pos] + "'");
        }
    }
}
