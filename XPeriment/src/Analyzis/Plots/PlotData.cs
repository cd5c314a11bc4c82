/*
 * Turns a fitted design and its model into tables for plotting: averaged responses at the corners
 * of a factor cube, predicted values over a three-component mixture triangle, response-surface
 * grids over two factors, and the stationary point of a quadratic model. The cube data groups the
 * runs of a reduced copy of the design by factor combination. The mixture and surface methods
 * build a model expression through design.modelExpression, put each design variable's value as
 * text in place of its id, and evaluate the string with Toolkit.eval. getMixtureSurfaceGrid
 * rasterizes the point list of getMixtureSurfaceMatrix, and the short getRSMatrix overload fills
 * in variable ranges for the long one.
 */
namespace XPeriment.Analyzis.Plots
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Holds only static helpers and keeps nothing between calls, but getRSMatrix writes into the
    /// cutPlane array its caller passes in.
    /// </summary>
    public class PlotData
    {
        /// <summary>
        /// Splits a string of one-character effect ids into one id per character, so "AB" becomes
        /// {"A", "B"}, then hands over to the array overload.
        /// </summary>
        public static object[,] getCubePlotData(Design design, string effects, int responseIdx)
        {
            string[] names = new string[effects.Length];
            for (int i = 0; i < effects.Length; i++)
            {
                names[i] = effects[i].ToString();
            }
            return getCubePlotData(design, names, responseIdx);
        }

        /// <summary>
        /// Returns one row per distinct factor combination. The first k columns hold the coded
        /// coordinates, the next k the matching level names or levels, and the last the mean
        /// response at responseIdx, so three effects give 7 columns. Runs that share a combination
        /// are averaged: responses 4 and 6 at the same corner give 5.
        /// </summary>
        public static object[,] getCubePlotData(Design design, string[] effects, int responseIdx)
        {
            design.applyOldResponses();
            Variable[] variables = new Variable[effects.Length];
            for (int i = 0; i < effects.Length; i++)
            {
                variables[i] = design.getVariable(effects[i]);
            }
            int designCount = design.countVariables(VariableType.design);
            object[,] result = null;
            string[] mainEffects = design.getMainEffects();
            bool hasInteraction = false;
            // Any requested effect not found among the main effects, such as an interaction "AB",
            // sets hasInteraction, and that blocks the cube.
            for (int j = 0; j < effects.Length; j++)
            {
                bool isMain = Array.IndexOf<string>(mainEffects, effects[j]) >= 0;
                hasInteraction = hasInteraction || !isMain;
            }
            // A table is built only for two or more main effects, no more than the design has
            // factors; in every other case result stays null.
            if (((effects != null) && (effects.Length > 1)) && ((effects.Length <= designCount) && !hasInteraction))
            {
                // Works on a copy, so the caller's design keeps all its variables and run
                // combinations.
                Design reduced = design.copy();
                designCount = reduced.countVariables(VariableType.design);
                int position = 0;
                // Deletes each design variable that is not one of the effects until only the
                // effects remain. position advances only past kept variables; after a delete the
                // next variable moves into the same slot, so position is used again.
                while (designCount > effects.Length)
                {
                    Variable variable = reduced.getVariable(position);
                    bool isEffect = false;
                    for (int k = 0; k < effects.Length; k++)
                    {
                        isEffect = isEffect || (variable.getId() == effects[k]);
                    }
                    if (isEffect)
                    {
                        position++;
                    }
                    else
                    {
                        reduced.deleteVariable(VariableType.design, variable);
                        for (int m = 0; m < reduced.getRunCount(); m++)
                        {
                            Run run = reduced[m];
                            // The entry at position is dropped from each run's combination as
                            // indexed after Toolkit.reverse, and a second reverse is applied
                            // before the combination is stored back.
                            ArrayList list = Toolkit.toArrayList(Toolkit.reverse(run.getCombination()));
                            list.RemoveAt(position);
                            double[] combination = (double[])list.ToArray(typeof(double));
                            run.setCombination(Toolkit.reverse(combination));
                        }
                    }
                    designCount = reduced.countVariables(VariableType.design);
                }
                // Both tables are keyed by getCombinationString(false), which is later split on
                // ':' into coordinates. sums collects response totals and counts the number of
                // runs per key.
                Hashtable sums = new Hashtable();
                Hashtable counts = new Hashtable();
                for (int n = 0; n < reduced.getRunCount(); n++)
                {
                    Run current = reduced[n];
                    string key = current.getCombinationString(false);
                    if (sums.ContainsKey(key))
                    {
                        double sum = ((double)sums[key]) + current.getResponse(responseIdx);
                        sums[key] = sum;
                        counts[key] = ((int)counts[key]) + 1;
                    }
                    else
                    {
                        sums[key] = current.getResponse(responseIdx);
                        counts[key] = 1;
                    }
                }
                int rowCount = sums.Count;
                int columnCount = (2 * effects.Length) + 1;
                result = new object[rowCount, columnCount];
                int row = 0;
                // Iterating counts.Keys rather than sums lets each total be replaced by its mean
                // without changing the collection being enumerated. Hashtable keeps no key order,
                // so the rows come out unsorted.
                foreach (string combinationKey in counts.Keys)
                {
                    sums[combinationKey] = ((double)sums[combinationKey]) / ((int)counts[combinationKey]);
                    double[] coordinates = Toolkit.toDoubleArray(combinationKey, ':');
                    for (int col = 0; col < coordinates.Length; col++)
                    {
                        result[row, col] = coordinates[col];
                        // The coordinate becomes a level index, with negative values clamped to 0:
                        // coded -1 reads level 0 and +1 reads level 1.
                        int idx = (int)coordinates[col];
                        if (idx < 0)
                        {
                            idx = 0;
                        }
                        object level = null;
                        if (variables[col].hasLevelNames())
                        {
                            string[] levelNames = variables[col].getLevelNames();
                            // When the index lies past the end of the level-name list, the label
                            // cell stays null.
                            if (idx < levelNames.Length)
                            {
                                level = variables[col].getLevelNames()[idx];
                            }
                        }
                        else
                        {
                            level = variables[col].getLevel(idx);
                        }
                        result[row, col + coordinates.Length] = level;
                    }
                    // The last column receives the mean computed above, not the raw total.
                    result[row, columnCount - 1] = sums[combinationKey];
                    row++;
                }
            }
            return result;
        }

        /// <summary>
        /// Rasterizes the mixture points onto a grid of 2·size+1 rows and size+1 columns, with NaN
        /// where no point lands. px scaled by 2·size gives the row, and py divided by √3/2 and
        /// scaled by size gives the column. With size 10, the pure third-component vertex (px 0.5,
        /// py √3/2) lands at row 10, column 10, and the pure first-component vertex (px 1, py 0) at
        /// row 20, column 0.
        /// </summary>
        public static double[,] getMixtureSurfaceGrid(Design design, DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, double[] model, string[] effects, double tolerance)
        {
            double[,] result = null;
            double[,] points = getMixtureSurfaceMatrix(design, valueMode, size, mixtureSum, components, levels, model, effects, tolerance);
            if (points != null)
            {
                int doubled = 2 * size;
                int rows = doubled + 1;
                int columns = size + 1;
                Matrix matrix = new Matrix(rows, columns, double.NaN);
                for (int i = 0; i < points.GetLength(0); i++)
                {
                    double x = points[i, 3];
                    double y = points[i, 4];
                    double value = points[i, 5];
                    double scaledX = (rows - 1) * x;
                    double scaledY = ((columns - 1) * y) / (Math.Sqrt(3.0) / 2.0);
                    int row = (int)Math.Round(scaledX, 0);
                    int col = (int)Math.Round(scaledY, 0);
                    matrix[row, col] = value;
                }
                // Points in one column sit two rows apart, because a full step in x2 moves px by a
                // full step, which is two rows. Each NaN cell whose upper and lower neighbours are
                // both set therefore gets their average. The first and last rows are skipped
                // because each lacks one neighbour.
                for (int j = 1; j < (rows - 1); j++)
                {
                    for (int m = 0; m < columns; m++)
                    {
                        if ((double.IsNaN(matrix[j, m]) && !double.IsNaN(matrix[j - 1, m])) && !double.IsNaN(matrix[j + 1, m]))
                        {
                            matrix[j, m] = 0.5 * (matrix[j - 1, m] + matrix[j + 1, m]);
                        }
                    }
                }
                // The array returned is the grid after flipY and then transpose, converted by
                // Toolkit.convert.
                result = Toolkit.convert(matrix.flipY().transpose());
                matrix.deleteRow(1);
                matrix = matrix.flipX();
            }
            return result;
        }

        /// <summary>
        /// Same as the full overload, with a tolerance of 1E-05 on the sum of the three fractions.
        /// </summary>
        public static double[,] getMixtureSurfaceMatrix(Design design, DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, double[] model, string[] effects)
        {
            return getMixtureSurfaceMatrix(design, valueMode, size, mixtureSum, components, levels, model, effects, 1E-05);
        }

        /// <summary>
        /// Samples the three-component simplex on a lattice with step 1/size and returns one row
        /// per admissible point. Columns 0–2 hold x1, x2 and x3, columns 3–4 the position in the
        /// triangle, and column 5 the model prediction. Returns null unless model has at least 3
        /// entries and no fewer than levels, and components names at least three variables, one
        /// character each.
        /// </summary>
        public static double[,] getMixtureSurfaceMatrix(Design design, DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, double[] model, string[] effects, double tolerance)
        {
            double[,] result = null;
            if (((model.Length >= levels.Length) && (model.Length >= 3)) && (components.Length >= 3))
            {
                string[] factors = new string[effects.Length];
                for (int i = 0; i < factors.Length; i++)
                {
                    factors[i] = Anova.getEffectFromFactor(effects[i]);
                }
                string first = components[0].ToString();
                double firstMin = design.getVariable(first).getRangeMin();
                double firstMax = design.getVariable(first).getRangeMax();
                int firstIndex = design.indexOf(VariableType.design, first);
                string second = components[1].ToString();
                double secondMin = design.getVariable(second).getRangeMin();
                double secondMax = design.getVariable(second).getRangeMax();
                int secondIndex = design.indexOf(VariableType.design, second);
                string third = components[2].ToString();
                double thirdMin = design.getVariable(third).getRangeMin();
                double thirdMax = design.getVariable(third).getRangeMax();
                int thirdIndex = design.indexOf(VariableType.design, third);
                // In values display mode the component ranges are divided by 100, so a range of 20
                // to 60 becomes 0.2 to 0.6, on the same scale as the fractions the loops produce.
                if (design.getDisplayMode() == DisplayMode.values)
                {
                    firstMin /= 100.0;
                    firstMax /= 100.0;
                    secondMin /= 100.0;
                    secondMax /= 100.0;
                    thirdMin /= 100.0;
                    thirdMax /= 100.0;
                }
                int designCount = design.countVariables(VariableType.design);
                ArrayList points = new ArrayList();
                double[] values = Toolkit.copyOf(levels);
                // In values mode, mixtureSum and the levels of the other factors are mapped onto
                // 0..1 with Variable.convert. Each level uses the range of the design variable at
                // the same position, through design.getVariable(j).
                if (valueMode == DisplayMode.values)
                {
                    mixtureSum = Variable.convert(mixtureSum, 0.0, 100.0, 0.0, 1.0);
                    for (int j = 0; j < levels.Length; j++)
                    {
                        if (values[j] != double.NaN)
                        {
                            Variable variable = design.getVariable(j);
                            values[j] = Variable.convert(values[j], variable.getRangeMin(), variable.getRangeMax(), 0.0, 1.0);
                        }
                    }
                }
                // If any component is not a design variable, the loops are skipped and an empty
                // 0×6 array is returned, not null.
                if (((firstIndex >= 0) && (secondIndex >= 0)) && (thirdIndex >= 0))
                {
                    double step = 1.0 / ((double)size);
                    // Whatever mixtureSum held before, the loops run each fraction from 0 up to 1.
                    mixtureSum = 1.0;
                    for (double x1 = 0.0; x1 <= mixtureSum; x1 += step)
                    {
                        values[firstIndex] = x1;
                        for (double x2 = 0.0; x2 <= mixtureSum; x2 += step)
                        {
                            values[secondIndex] = x2;
                            for (double x3 = 0.0; x3 <= mixtureSum; x3 += step)
                            {
                                values[thirdIndex] = x3;
                                bool inRange = ((((firstMin <= x1) && (x1 <= firstMax)) && (secondMin <= x2)) && (x2 <= secondMax)) && ((thirdMin <= x3) && (x3 <= thirdMax));
                                // Only lattice points whose fractions add up to 1 within tolerance
                                // are kept; the tolerance absorbs the rounding that builds up from
                                // adding step over and over. With size 4, (0.25, 0.25, 0.5) is
                                // kept and (0.5, 0.5, 0.25) is not.
                                if (Math.Abs(((x1 + x2) + x3) - 1.0) < tolerance)
                                {
                                    if (inRange)
                                    {
                                        // The other factors keep their values from levels; only
                                        // the three component slots change from point to point.
                                        string expression = design.modelExpression(values, model, factors, null, false);
                                        for (int v = 0; v < designCount; v++)
                                        {
                                            Variable designVariable = design.getVariable(VariableType.design, v);
                                            // Each design variable id in the expression is
                                            // replaced by that variable's current value as text
                                            // before the string is evaluated.
                                            expression = expression.Replace(designVariable.getId(), values[v].ToString());
                                        }
                                        double value = Toolkit.eval(expression);
                                        // Maps the fractions to the triangle: component 2 alone
                                        // sits at (0, 0), component 1 alone at (1, 0), and
                                        // component 3 alone at (0.5, √3/2).
                                        double px = 1.0 - (x2 + (x3 / 2.0));
                                        double py = (x3 * Math.Sqrt(3.0)) / 2.0;
                                        double[] item = new double[6];
                                        item[0] = x1;
                                        item[1] = x2;
                                        item[2] = x3;
                                        item[3] = px;
                                        item[4] = py;
                                        item[5] = value;
                                        points.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
                result = new double[points.Count, 6];
                for (int row = 0; row < points.Count; row++)
                {
                    double[] point = (double[])points[row];
                    for (int col = 0; col < 6; col++)
                    {
                        result[row, col] = point[col];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Takes each variable's full range as the bounds, and returns null if either name is not
        /// found in the design.
        /// </summary>
        public static double[,] getRSMatrix(Design design, DisplayMode valueMode, int size, string x1name, string x2name, double[] cutPlane, double[] model, double[] means, string[] effects)
        {
            double[,] result = null;
            Variable x1Variable = design.find(x1name);
            Variable x2Variable = design.find(x2name);
            if ((x1Variable != null) && (x2Variable != null))
            {
                double x1Min = x1Variable.getRangeMin();
                double x1Max = x1Variable.getRangeMax();
                double x2Min = x2Variable.getRangeMin();
                double x2Max = x2Variable.getRangeMax();
                result = getRSMatrix(design, valueMode, size, x1name, x1Min, x1Max, x2name, x2Min, x2Max, cutPlane, model, means, effects);
            }
            return result;
        }

        /// <summary>
        /// Fills a size×size grid of model predictions over two factors, holding every other design
        /// factor at its cutPlane value. cutPlane is the caller's array and is changed in place.
        /// The two plotted slots, the coded conversion in values mode and the two-level category
        /// rewrite below all remain after the call.
        /// </summary>
        public static double[,] getRSMatrix(Design design, DisplayMode valueMode, int size, string x1name, double x1from, double x1to, string x2name, double x2from, double x2to, double[] cutPlane, double[] model, double[] means, string[] effects)
        {
            double epsilon = 1E-06;
            bool valid = false;
            double[,] result = null;
            int designCount = design.countVariables(VariableType.design);
            Variable x1Variable = design.find(x1name);
            Variable x2Variable = design.find(x2name);
            int x1Index = design.indexOf(x1Variable);
            int x2Index = design.indexOf(x2Variable);
            // The two factors are ordered by their position in the design so that x1 is always the
            // earlier one; this decides which axis each factor ends up on.
            if (x1Index > x2Index)
            {
                string swap = x1name;
                x1name = x2name;
                x2name = swap;
                x1Variable = design.find(x1name);
                x2Variable = design.find(x2name);
                x1Index = design.indexOf(x1Variable);
                x2Index = design.indexOf(x2Variable);
            }
            valid = (x1Variable != null) && (x2Variable != null);
            double x1Min = x1from;
            double x1Max = x1to;
            double x2Min = x2from;
            double x2Max = x2to;
            // A NaN bound falls back to the variable's own range limit, and reversed bounds are
            // then swapped into ascending order.
            if (double.IsNaN(x1from) || (x1from < x1Min))
            {
                x1Min = x1Variable.getRangeMin();
            }
            if (double.IsNaN(x1to) || (x1to > x1Max))
            {
                x1Max = x1Variable.getRangeMax();
            }
            if (x1Min > x1Max)
            {
                double temp = x1Max;
                x1Max = x1Min;
                x1Min = temp;
            }
            if (double.IsNaN(x2from) || (x2from < x2Min))
            {
                x2Min = x2Variable.getRangeMin();
            }
            if (double.IsNaN(x2to) || (x2to > x2Max))
            {
                x2Max = x2Variable.getRangeMax();
            }
            if (x2Min > x2Max)
            {
                double temp = x2Max;
                x2Max = x2Min;
                x2Min = temp;
            }
            // The grid needs both spans to be wider than 1E-06 and cutPlane to be present with one
            // entry per design variable; otherwise null is returned.
            valid = (valid && ((x1Max - x1Min) > epsilon)) && ((x2Max - x2Min) > epsilon);
            if (cutPlane == null)
            {
                valid = false;
            }
            else
            {
                valid = valid && (cutPlane.Length == designCount);
                for (int i = 0; i < cutPlane.Length; i++)
                {
                    valid = valid && ((cutPlane[i] != double.NaN) || (((i == design.indexOf(x1Variable)) || (i == design.indexOf(x2Variable)))));
                }
            }
            if (valid)
            {
                double upper;
                double lower;
                // In values mode, the bounds and the cut-plane entries of single-character effects
                // are mapped from each variable's range onto the coded scale. That scale is -1..1,
                // or 0..1 for mixture designs, including D-optimal designs started from a mixture.
                if (valueMode == DisplayMode.values)
                {
                    upper = 1.0;
                    lower = -1.0;
                    if ((design.getType() == DesignType.mixture) || ((design.getType() == DesignType.doptimal) && (design.dOptimal.initialDesignType == DesignType.mixture)))
                    {
                        lower = 0.0;
                    }
                    // Only numeric factors are rescaled; category factors keep their bounds as
                    // given.
                    if (x1Variable.getLeveltype() == LevelType.numeric)
                    {
                        x1Min = Variable.convert(x1Min, x1Variable.getRangeMin(), x1Variable.getRangeMax(), lower, upper);
                        x1Max = Variable.convert(x1Max, x1Variable.getRangeMin(), x1Variable.getRangeMax(), lower, upper);
                    }
                    if (x2Variable.getLeveltype() == LevelType.numeric)
                    {
                        x2Min = Variable.convert(x2Min, x2Variable.getRangeMin(), x2Variable.getRangeMax(), lower, upper);
                        x2Max = Variable.convert(x2Max, x2Variable.getRangeMin(), x2Variable.getRangeMax(), lower, upper);
                    }
                    for (int j = 0; j < effects.Length; j++)
                    {
                        if (effects[j].Length == 1)
                        {
                            Variable effectVariable = design.find(effects[j]);
                            int effectIndex = design.indexOf(effectVariable);
                            cutPlane[effectIndex] = Variable.convert(cutPlane[effectIndex], effectVariable.getRangeMin(), effectVariable.getRangeMax(), lower, upper);
                        }
                    }
                }
                // Dividing by size-1 puts both bounds on the grid: size 3 over -1..1 gives a step
                // of 1 and the values -1, 0 and 1.
                double x1Step = (x1Max - x1Min) / (((double)size) - 1.0);
                double x2Step = (x2Max - x2Min) / (((double)size) - 1.0);
                result = new double[size, size];
                for (int y = 0; y < size; y++)
                {
                    double x1Value = x1Min + (x1Step * y);
                    for (int x = 0; x < size; x++)
                    {
                        double x2Value = x2Min + (x2Step * x);
                        cutPlane[x1Index] = x1Value;
                        cutPlane[x2Index] = x2Value;
                        string expression = design.modelExpression(cutPlane, model, effects, means, true);
                        for (int k = 0; k < cutPlane.Length; k++)
                        {
                            Variable designVariable = design.getVariable(VariableType.design, k);
                            // A two-level category factor set to 0 is written as -1 before the
                            // value is put into the expression, and the -1 stays in cutPlane for
                            // later cells.
                            if (((designVariable.getLeveltype() == LevelType.category) && (designVariable.getLevelCount() == 2)) && (cutPlane[k] == 0.0))
                            {
                                cutPlane[k] = -1.0;
                            }
                            expression = expression.Replace(designVariable.getId(), cutPlane[k].ToString());
                        }
                        double value;
                        // An expression that fails to evaluate leaves NaN in that cell instead of
                        // stopping the whole grid.
                        try
                        {
                            value = Toolkit.eval(expression);
                        }
                        catch (Exception)
                        {
                            value = double.NaN;
                        }
                        // Rows are filled from the bottom up, so x1Min lands in the last row and
                        // x1 grows toward row 0, while x2 grows from left to right.
                        result[(size - y) - 1, x] = value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the linear-term vector b and the second-order matrix B from the model. Computes
        /// xs = -0.5 * B^-1 * b, classifies xs by the eigenvalues of B, and predicts y at xs.
        /// Results are written to the console, and xs is returned.
        /// </summary>
        public static double[] stationaryPoint(Design design, Anova analysis)
        {
            double[] result = null;
            Console.WriteLine("Calc stat. point");
            double[] model = analysis.getModel();
            Console.WriteLine(Toolkit.ToString(model, true));
            Console.WriteLine("--------------------------");
            int size = 0;
            string[] effects = analysis.getEffects();
            ArrayList list = new ArrayList();
            int offset = 0;
            // With MLR the model starts with the intercept, so effect i's coefficient is model[i +
            // 1]; otherwise it is model[i].
            if (analysis.useMLR())
            {
                offset = 1;
            }
            Dictionary<string, double> coefficients = new Dictionary<string, double>();
            for (int i = 0; i < effects.Length; i++)
            {
                coefficients[effects[i]] = model[i + offset];
                // Single-character effects are the linear terms, and they fix the size and order
                // of gradient and hessian.
                if (effects[i].Length == 1)
                {
                    list.Add(effects[i]);
                    size++;
                }
            }
            Matrix gradient = new Matrix(size, 1, 0.0);
            Matrix hessian = new Matrix(size, size, 0.0);
            // The diagonal takes the squared term, such as "AA". An interaction spelled "AB" or
            // "BA" is split in half over the two symmetric off-diagonal cells; if both spellings
            // exist, the one in list order wins. Terms absent from the model stay 0.
            for (int j = 0; j < list.Count; j++)
            {
                string item = (string)list[j];
                if (coefficients.ContainsKey(item))
                {
                    gradient[j, 0] = coefficients[item];
                }
                if (coefficients.ContainsKey(item + item))
                {
                    hessian[j, j] = coefficients[item + item];
                }
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > j)
                    {
                        string other = (string)list[k];
                        if (coefficients.ContainsKey(item + other))
                        {
                            hessian[j, k] = coefficients[item + other] / 2.0;
                            hessian[k, j] = coefficients[item + other] / 2.0;
                            continue;
                        }
                        if (coefficients.ContainsKey(other + item))
                        {
                            hessian[j, k] = coefficients[other + item] / 2.0;
                            hessian[k, j] = coefficients[other + item] / 2.0;
                        }
                    }
                }
            }
            Console.WriteLine(gradient);
            Console.WriteLine("--------------------------");
            Console.WriteLine(hessian);
            // Worked case: y = 2 + 3A + 4B - A² - 2B² + AB gives gradient (3, 4) and hessian [[-1,
            // 0.5], [0.5, -2]]. Then xs = -0.5·B⁻¹·b ≈ (2.286, 1.571). Both eigenvalues are
            // negative, so "maximum" is printed, and y ≈ 2 + 0.5·(xs·b) ≈ 8.571.
            Matrix point = (hessian.inv() * gradient) * (-0.5);
            result = point.getColumn(0);
            Console.WriteLine("--------------------------");
            Console.WriteLine(point);
            double[] eigenValues = hessian.eigenValues();
            Console.WriteLine("--------------------------");
            Console.WriteLine(Toolkit.ToString(eigenValues, false));
            // Zero eigenvalues count toward a minimum because the test is >= 0; mixed signs are
            // reported as a saddle.
            bool isMinimum = true;
            bool isMaximum = true;
            for (int m = 0; m < eigenValues.Length; m++)
            {
                isMinimum = isMinimum && (eigenValues[m] >= 0.0);
                isMaximum = isMaximum && (eigenValues[m] < 0.0);
            }
            if (isMinimum)
            {
                Console.WriteLine("=> minimum");
            }
            else if (isMaximum)
            {
                Console.WriteLine("=> maximum");
            }
            else if (!isMinimum && !isMaximum)
            {
                Console.WriteLine("=> saddle");
            }
            double response = 0.0;
            // At the stationary point the quadratic model reduces to 0.5·xsᵀ·b, and the intercept
            // is added only when the model has one.
            response = 0.5 * (point.transpose() * gradient)[0, 0];
            if (analysis.useMLR())
            {
                response += model[0];
            }
            Console.WriteLine("=> y = " + response);
            return result;
        }
    }
}
