/*
 * Fills a Design with runs for full or fractional factorial, Plackett-Burman, Box-Behnken, central
 * composite and axial, lattice or centroid mixture experiments, and can also replicate and shuffle
 * those runs. generateRuns is the entry point. It sizes the run count in initializeRuns,
 * dispatches on the design type to one generator that adds Run objects to the design, then
 * replicates them, appends center points, renumbers every run and optionally adds reference
 * samples. Each generator writes either coded levels (such as -1, 0, 1 or mixture fractions) or
 * real variable values, depending on the design's display mode. Most generators pair the variable
 * at index i with run column count - i - 1. The constructor registers the generator on its Design,
 * so each object refers to the other.
 */
using System;
using System.Collections;

namespace XPeriment {
    /// <summary>
    /// Generador de diseños de experimentos.
    /// </summary>
    public class Generator {
        /// <summary>
        /// Design whose settings drive every generator and into which all runs are added, deleted
        /// and reordered.
        /// </summary>
        private Design design;
        /// <summary>
        /// Set by initializeRuns to initial runs times replications plus center and reference
        /// samples, then overwritten by generateFractionalFactorial with the number of runs that
        /// survive. Several methods declare a local of the same name that hides this field.
        /// </summary>
        private Int32 runCount;
        /// <summary>
        /// Reset to true at the start of generateRuns and set to false when a fractional factorial
        /// is built.
        /// </summary>
        private Boolean useLevelValues = true;

        /// <summary>
        /// Constructor por defecto.
        /// </summary>
        /// <param name="design">Diseño de experimentos asociado.</param>
        public Generator(Design design) {
            this.design = design;
            // Registers this generator on the design, so the design and the generator reference
            // each other.
            design.setGenerator(this);
        }

        /// <summary>
        /// Genera las muestras de referencia necesarias para el diseño.
        /// </summary>
        internal void generateReferencePoints() {
            // Earlier reference runs are removed first, so calling this again replaces them
            // instead of adding a second set.
            design.removeRefRuns();
            for (Int32 i = 0; i < design.getReferenceSampleCount(); i++) {
                Run refRun = new Run(design);
                refRun.setType(RunType.reference);
                refRun.setCode(design.getRefName(i), true);
                // The index is based on the design's current run count, offset by i, so reference
                // samples are numbered after the existing runs.
                refRun.setIndex(design.getRunCount() + i);
                for (Int32 j = 0; j < design.countVariables(VariableType.design); j++) {
                    // Every design variable is set to NaN, so a reference run carries no factor
                    // settings.
                    refRun[j] = System.Double.NaN;
                }
                design.add(refRun);
            }
        }

        /// <summary>
        /// Genera las muestras y repeticiones de los puntos centrales necesarios.
        /// </summary>
        internal void generateCenterPoints() {
            // Center points are built only when there are at least two design variables. With one
            // or none, nothing is removed or added.
            if (design.countVariables(VariableType.design) > 1) {
                // The requested count is read before removeCenterPoints runs, so a user-set count
                // survives the removal.
                Int32 cpCount = design.getCenterPointCount();
                design.removeCenterPoints();

                Int32 varCount = design.countVariables(VariableType.design);
                Int32 catVarCount = design.countVariables(VariableType.design, LevelType.category);
                Int32 runCount = design.getRunCount();
                // Default when zero center points are not allowed: 3 if no variable is
                // categorical, 4 if continuous and categorical variables are mixed, and 0 if all
                // are categorical. Example: 3 variables with 1 categorical gives 4. If zero center
                // points are allowed, the default is 0.
                Int32 centerCount =
                    (design.allowZeroCenterpoints() == false) ?
                    ((catVarCount == 0) ? 3 : (varCount > catVarCount) ? 4 : 0) :
                    0;

                // An explicit request overrides the default count.
                if (cpCount > 0) centerCount = cpCount;

                // The chosen count is written back to the design, so later reads agree with the
                // runs created here.
                design.setCenterPointCount(centerCount, false);

                if (centerCount > 0) {
                    // Center runs are appended after the existing runCount runs, with 1-based
                    // index runCount+cp+1 and 0-based order runCount+cp.
                    for (Int32 cp = 0; cp < centerCount; cp++) {
                        Run crun = new Run(design);
                        crun.setType(RunType.center);
                        crun.setIndex(runCount + cp + 1);
                        crun.setOrder(runCount + cp);
                        // Codes are "cp" plus a two-digit number: cp = 0 gives "cp01" and cp = 11
                        // gives "cp12".
                        crun.setCode("cp" + ((cp + 1).ToString() as String).PadLeft(2, '0'), true);
                        design.add(crun);
                    }

                    for (Int32 i = 0; i < varCount; i++) {
                        Variable var = design.getVariable(VariableType.design, i);

                        for (Int32 j = 0; j < centerCount; j++) {
                            // Variable i is written to the mirrored column, matching how the other
                            // generators lay out columns.
                            Int32 pos = varCount - i - 1;
                            // Reads back the j-th center run created above. This relies on center
                            // runs sitting at positions runCount onward.
                            Run crun = design.getRun(j + runCount);
                            if (design.getType() == DesignType.mixture) {
                                Double max = 1;
                                Double min = 0;
                                // In a mixture, each component first gets an equal share 1/n, for
                                // example 0.25 with four components. That share is then rescaled
                                // by Variable.convert from 0..1 into the component's min..max.
                                Double level = 1.0 / (Double)design.countVariables(VariableType.design);

                                if (design.mixture.max != null && design.mixture.max.Length > i && design.mixture.min != null && design.mixture.min.Length > i) {
                                    max = design.mixture.max[i];
                                    min = design.mixture.min[i];
                                    // In percent display the mixture limits are stored as
                                    // percentages, so they are divided by 100 before rescaling.
                                    if (design.getDisplayMode() == DisplayMode.percent) {
                                        max /= 100;
                                        min /= 100;
                                    }
                                }

                                level = XPeriment.Variable.convert(level, 0, 1, min, max);
                                crun[pos] = level;
                            }
                            else {
                                if (var.getLeveltype() == LevelType.continuous) {
                                    Double c = 0;
                                    // A continuous variable centers at coded 0. In values mode it
                                    // centers at the midpoint of its range instead: a range of
                                    // 10..30 gives 20. Percent mode also yields 0.
                                    if (this.design.getDisplayMode() == DisplayMode.values) {
                                        c = 0.5 * (var.getRangeMin() + var.getRangeMax());
                                    }
                                    crun[pos] = c;
                                }
                                else {
                                    Double c = 0;
                                    // With an even number of categories there is no single middle
                                    // level. Center runs therefore alternate between the middle
                                    // categories at offsets -1 and 0, by the parity of j. An odd
                                    // count uses offset 0 for every center run.
                                    if (var.getLevelCount() % 2 == 0) {
                                        if (j % 2 == 0) {
                                            c = var.getMiddleCategory(design.getDisplayMode(), -1);
                                        }
                                        else {
                                            c = var.getMiddleCategory(design.getDisplayMode(), 0);
                                        }
                                    }
                                    else {
                                        c = var.getMiddleCategory(design.getDisplayMode(), 0);
                                    }
                                    crun[pos] = c;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Genera una matriz de pruebas Plackett-Burman para el diseño.
        /// </summary>
        private void generatePlackettBurman() {
            // varCount is rounded up to the next supported matrix width (3, 7, 11, 15, 19, 23 or
            // 35), and diff records how many padding columns that needs. Example: 5 variables
            // becomes 7 with diff 2. Widths that already match keep diff 0. Any other count
            // reaches the default case and no runs are generated.
            Int32 varCount = design.countVariables(VariableType.design);
            Char[] generator = null;
            Boolean exactDesign = true;
            Int32 diff = 0;

            if (varCount == 3) {
                diff = 0;
            }
            else {
                if (varCount < 7) {
                    diff = 7 - varCount;
                    varCount = 7;
                }
                else if (varCount > 7 && varCount < 11) {
                    diff = 11 - varCount;
                    varCount = 11;
                }
                else if (varCount > 11 && varCount < 15) {
                    diff = 15 - varCount;
                    varCount = 15;
                }
                else if (varCount > 15 && varCount < 19) {
                    diff = 19 - varCount;
                    varCount = 19;
                }
                else if (varCount > 19 && varCount < 23) {
                    diff = 23 - varCount;
                    varCount = 23;
                }
                else if (varCount > 23 && varCount < 35) {
                    diff = 35 - varCount;
                    varCount = 35;
                }
            }

            // Each case holds the first row of a cyclic Plackett-Burman matrix of that width.
            // Later rows are rotations of it.
            switch (varCount) {
                case 3:
                    generator = new Char[] { '+', '-', '+' };
                    break;
                case 7:
                    generator = new Char[] { '+', '-', '-', '+', '-', '+', '+' };
                    break;
                case 11:
                    generator = new Char[] { '+', '+', '-', '+', '+', '+', '-', '-', '-', '+', '-' };
                    break;
                case 15:
                    generator = new Char[] { '+', '+', '+', '+', '-', '+', '-', '+', '+', '-', '-', '+', '-', '-', '-' };
                    break;
                case 19:
                    generator = new Char[] { '+', '+', '-', '-', '+', '+', '+', '+', '-', '+', '-', '+', '-', '-', '-', '-', '+', '+', '-' };
                    break;
                case 23:
                    generator = new Char[] { '+', '+', '+', '+', '+', '-', '+', '-', '+', '+', '-', '-', '+', '+', '-', '-', '+', '-', '+', '-', '-', '-', '-' };
                    break;
                case 35:
                    generator = new Char[] { '-', '+', '-', '+', '+', '+', '-', '-', '-', '+', '+', '+', '+', '+', '-', '+', '+', '+', '-', '-', '+', '-', '-', '-', '-', '+', '-', '+', '-', '+', '+', '-', '-', '+', '-' };
                    break;
                default:
                    exactDesign = false;
                    break;
            }

            // When the width is unsupported, the method returns without adding runs.
            if (exactDesign && generator != null) {
                if (diff > 0) {
                    // Dummy variables with range -1..1 pad the design to the matrix width. They
                    // are removed again once the runs are laid out.
                    design.addDummyVariables("pb_dummy", VariableType.design, diff, -1, 1, false);
                }

                // Row i is the generator rotated by i+1. Column j takes generator[(j+i+1) %
                // varCount] and writes it to variable varCount-j-1. Example for width 7, row 0,
                // column 0: pos 1 is '-', so variable 6 is set low.
                for (Int32 i = 0; i < varCount; i++) {
                    Run xrun = new Run(design);
                    xrun.setIndex(i + 1);
                    for (Int32 j = 0; j < varCount; j++) {
                        Int32 pos = (j + i + 1) % varCount;
                        Int32 var = varCount - j - 1;
                        // Values mode uses the variable's real low or high setting. Other modes
                        // write coded -1 or +1.
                        if (design.getDisplayMode() == DisplayMode.values) {
                            if (generator[pos] == '-')
                                xrun.setLow(var);
                            else
                                xrun.setHigh(var);
                        }
                        else {
                            if (generator[pos] == '-')
                                xrun.set(var, -1);
                            else
                                xrun.set(var, 1);
                        }
                    }
                    design.add(xrun);
                }
                // The closing all-low run brings the total to varCount+1 runs, for example 8 runs
                // for width 7.
                Run finalRun = new Run(design);
                finalRun.setIndex(varCount + 1);
                for (Int32 j = 0; j < varCount; j++) {
                    if (design.getDisplayMode() == DisplayMode.values) {
                        finalRun.setLow(j);
                    }
                    else {
                        finalRun.set(j, -1);
                    }
                }
                design.add(finalRun);

                // Every run's columns are then mirrored in place by swapping j with varCount-j-1
                // for the first varCount/2 columns. With an odd width the middle column stays
                // where it is.
                for (Int32 i = 0; i < design.getRunCount(); i++) {
                    Run xrun = design.getRun(i);
                    for (Int32 j = 0; j < varCount / 2; j++) {
                        Double val = xrun.get(j);
                        xrun.set(j, xrun.get(varCount - j - 1));
                        xrun.set(varCount - j - 1, val);
                    }
                }
                design.removeDummyVariables(VariableType.design, false);
            }
        }

        /// <summary>
        /// Genera corridas a partir de un diseño fraccionario factorial.
        /// </summary>
        private void generateFractionalFactorial() {
            useLevelValues = false;
            // The initial run count is passed as generateFullFactorial's limit argument. That
            // method also caps the number of runs at this count.
            Int32 initialRuns = design.getInitialRunCount();

            /* Genera el diseño base full */
            generateFullFactorial(initialRuns, 0);

            Int32 varCount = design.countVariables(VariableType.design);
            // The alias and generator data are processed only when loadAliasRelationships returns
            // true. Otherwise the full factorial built above stays as it is.
            if (design.loadAliasRelationships()) {
                String[] generators = design.fractional.generators;
                // Target size 2^(k-p). Example: k = 5 variables with p = 2 gives 8 runs.
                Int32 totalRuns = (Int32)Math.Pow(2, (varCount - design.fractional.p));
                for (Int32 g = 0; g < generators.Length; g++) {
                    // Generator g belongs to one of the last generators.Length variables, and
                    // indexVar is that variable's mirrored column.
                    Int32 varPosition = varCount - generators.Length + g;
                    // Despite its name, the compared value is -1, or the range minimum in values
                    // mode. Runs at that level are the ones deleted.
                    Double highLevel = -1;
                    if (design.getDisplayMode() == DisplayMode.values) {
                        Variable fractionalVariable = design.getVariable(VariableType.design, varPosition);
                        highLevel = fractionalVariable.getRangeMin();
                    }
                    Int32 indexRun = 0;
                    Boolean found = false;
                    Int32 indexVar = varCount - varPosition - 1;
                    // indexRun advances only when nothing is deleted, because a deletion shifts
                    // the following runs down into the same position. The scan stops once the run
                    // count reaches totalRuns or the index reaches the end.
                    while (!found) {
                        Run xrun = design.getRun(indexRun);
                        if (xrun != null && xrun.get(indexVar) == highLevel) {
                            design.deleteRun(xrun);
                        }
                        else {
                            indexRun++;
                        }
                        found = design.getRunCount() == totalRuns || indexRun == design.getRunCount();
                    }
                }

                runCount = design.getRunCount();
                Int32 len = generators.Length;
                // Per-generator totals of the values written below, used to compute each column's
                // mean.
                Double[] sums = new Double[len];
                for (Int32 i = 0; i < runCount; i++) {
                    Run xrun = design.getRun(i);
                    // A copy of the run's levels is passed to confoundedLevel, so its input is not
                    // affected by the column writes made in this loop.
                    Double[] levels = Toolkit.copyOf(xrun.getCombination());
                    for (Int32 g = 0; g < len; g++) {
                        Int32 varPosition = design.countVariables(VariableType.design) - g - 1;
                        Variable fractionalVariable = design.getVariable(VariableType.design, varPosition);
                        // Generators are read from the end: g = 0 uses the last generator string
                        // for the last variable, which sits in column 0.
                        Char[] chars = generators[len - g - 1].ToCharArray();
                        Double val = 1;
                        // The confounded level becomes a level position. In percent mode, position
                        // 0 becomes -1 and any other position is written as is. Otherwise the
                        // variable's level value at that position is written.
                        Int32 pos = (Int32)design.confoundedLevel(levels, chars);
                        if (design.getDisplayMode() == DisplayMode.percent) {
                            if (pos == 0)
                                val = -1;
                            else
                                val = pos;
                        }
                        else {
                            val = Toolkit.toDouble(fractionalVariable.getLevel(pos));
                        }
                        xrun.set(g, val);
                        sums[g] += val;
                    }
                }
                if (design.getType() == DesignType.fractional) {
                    for (Int32 g = 0; g < sums.Length; g++) {
                        Int32 varPosition = design.countVariables(VariableType.design) - g - 1;
                        Variable fractionalVariable = design.getVariable(VariableType.design, varPosition);
                        // For fractional designs, each generated variable's fixed center becomes
                        // the mean of its column. Example: four runs with -1, 1, 1, -1 give 0.
                        fractionalVariable.setFixedCenter(sums[g] / runCount);
                    }
                }
            }

            // Design runs are unlocked and re-coded so that their codes reflect the overwritten
            // levels.
            for (Int32 i = 0; i < design.getRunCount(); i++) {
                Run xrun = design.getRun(i);
                if (xrun.getType() == RunType.design) {
                    xrun.unlockCode();
                    xrun.setCode(xrun.code(), true);
                }
            }
        }

        /// <summary>
        /// Genera una matriz de pruebas Box-Behnken para el diseño.
        /// </summary>
        private void generateBoxBehnken() {
            // Rows of the resource matrix are runs and columns are variables, holding coded -1, 0
            // or 1. A null or empty matrix adds no runs.
            Int32[,] matrix = design.getDesignMatrixFromResource();
            if (matrix != null && matrix.GetLength(0) > 0 && matrix.GetLength(1) > 0) {
                Int32 conditions = matrix.GetLength(1);
                Int32 runs = matrix.GetLength(0);

                for (Int32 i = 0; i < runs; i++) {
                    Run xrun = new Run(design);
                    xrun.setIndex(i + 1);
                    for (Int32 j = 0; j < conditions; j++) {
                        Double level = matrix[i, j];
                        // In values mode, a negative entry maps to the range minimum, a positive
                        // one to the maximum and zero to the midpoint. Example: a range of 2..8
                        // gives 2, 8 or 5. The variable is looked up through the mirrored index,
                        // but the value is written to column j.
                        if (this.design.getDisplayMode() == DisplayMode.values) {
                            Int32 off = (Int32)level;
                            Int32 pos = conditions - j - 1;
                            Variable var = design.getVariable(VariableType.design, pos);
                            if (off < 0)
                                level = var.getRangeMin();
                            else if (off > 0)
                                level = var.getRangeMax();
                            else
                                level = var.getRangeMin() + (var.getRangeMax() - var.getRangeMin()) / 2;
                        }
                        xrun.set(j, level);
                    }
                    design.add(xrun);
                }
            }
        }

        /// <summary>
        /// Genera una matriz Central Composite para el diseño.
        /// </summary>
        private void generateCentralComposite() {
            // The cube portion is a full two-level factorial of 2^k runs, for example 8 for k = 3.
            // Those runs are coded Cube 1..8.
            Int32 half = (Int32)Math.Pow(2, (double)design.countVariables(VariableType.design));

            /* Genera un diseño factorial completo */
            generateFullFactorial(half, 0);
            for (Int32 i = 0; i < half && i < design.getRunCount(); i++) {
                design.getRun(i).setCode("Cube", i + 1, true);
            }

            Double star = design.getStarPointDistance();
            Int32 desvars = design.countVariables(VariableType.design);

            // Equal to half. Axial run i is also placed at position 2^k + i through setRun.
            Int32 quarter = (Int32)Math.Pow(2, (double)desvars);
            Int32 x = design.getRunCount();

            // The design gets 2k axial runs. i/2 picks the column and i%2 picks the side: odd i
            // gives 1, and even i gives 0, which becomes -1 when the maximum level count is 2. The
            // value is multiplied by the star distance unless the design is face-centered. Example
            // for k = 3: i = 4 gives column 2 at -star.
            for (Int32 i = 0; i < 2 * desvars; i++) {
                Int32 w = i / 2;
                Double val = i % 2;
                if (val == 0 && design.getMaxLevelCount() == 2) {
                    val = -1;
                }
                if (design.responseSurface.type != ResponseSurfaceType.faceCentered) {
                    val *= star;
                }
                Run cell = new Run(design);
                cell.setIndex(i + x + 1);
                cell.set(w, val);
                cell.setType(RunType.cc);
                // The first column holding val names the variable in the code, for example
                // "Axial_" + id + "(low)". If no column matches, the id part is empty.
                Int32 firstIndex = cell.firstIndexOf(val);

                String varName = "";
                if (firstIndex >= 0)
                    varName = design.getVariable(VariableType.design, firstIndex).getId();
                String code = "Axial_" + varName;
                if (val < 0)
                    code += "(low)";
                else
                    code += "(high)";
                cell.setCode(code, true);
                design.setRun(quarter + i, cell);
                design.add(cell);
            }

            // For the inscribed variant, every cube coordinate is divided by the star distance.
            // Example: with star 1.682, ±1 becomes about ±0.595.
            if (design.responseSurface.type == ResponseSurfaceType.icc) {
                Int32 cubeCount = design.getInitialRunCount();
                for (Int32 k = 0; k < cubeCount; k++) {
                    Run cell = design.getRun(k);
                    for (Int32 w = 0; w < desvars; w++) {
                        Double val = cell.get(w);
                        val /= star;
                        cell.set(w, val);
                    }
                    design.setRun(k, cell);
                }
            }
            // In values mode, runs from position 2^k onward are mapped from coded to real values
            // with vmin + 0.5·(vmax−vmin)·(value+1). Example: range 10..20 and value -1.682 gives
            // about 6.59. Only variables with at least two levels are converted. The cube runs
            // already hold real values from generateFullFactorial.
            if (design.getDisplayMode() == DisplayMode.values) {
                Int32 iRuns = design.getRunCount();
                Int32 fractional = (Int32)Math.Pow(2, (double)desvars);
                for (Int32 i = fractional; i < iRuns; i++) {
                    Run sr = design.getRun(i);
                    Double[] levels = sr.getCombination();
                    for (Int32 w = 0; w < levels.Length; w++) {
                        Variable var = design.getVariable(VariableType.design, w);
                        ArrayList varLevels = var.getLevels();
                        if (varLevels != null && varLevels.Count >= 2) {
                            Int32 pos = levels.Length - w - 1;
                            Double value = sr.get(pos);
                            Double vmax = var.getRangeMax();
                            Double vmin = var.getRangeMin();
                            Double vst = (vmax - vmin);
                            Double vflp = vmin + 0.5 * vst * (value + 1);
                            sr.set(pos, vflp);
                        }
                    }
                }

            }
            // Runs are sorted by code and renumbered from 1.
            this.arrangeRunsByCode();
        }

        /// <summary>
        /// Uses the design's initial run count as the limit and keeps only runs whose level values
        /// sum to targetSum.
        /// </summary>
        private void generateFullFactorial(Double targetSum) {
            generateFullFactorial(design.getInitialRunCount(), targetSum);
        }

        /// <summary>
        /// Builds the plain full factorial, limited by the initial run count, with no sum filter.
        /// </summary>
        private void generateFullFactorial() {
            generateFullFactorial(design.getInitialRunCount(), 0);
        }

        /// <summary>
        /// Genera un diseño de experimentos factorial completo para el diseño.
        /// </summary>
        private void generateFullFactorial(Int32 limit, Double targetSum) {
            // At most limit variables are enumerated.
            Int32 desvars = Math.Min(limit, design.countVariables(VariableType.design));
            // maxlevel becomes the enumeration base. It is the largest level count among those
            // variables, counting a continuous or levelless variable as 2.
            Int32 maxlevel = 0;
            ArrayList varlist = design.getVariables(VariableType.design);
            for (Int32 j = 0; j < desvars; j++) {
                Variable var = (Variable)varlist[j];
                Int32 levels = var.getLevelCount();
                if (var.getLeveltype() == LevelType.continuous || var.getLevels().Count == 0) {
                    levels = 2;
                }
                maxlevel = Math.Max(maxlevel, levels);
            }
            // The candidate count is maxlevel^desvars, capped at the initial run count. Example:
            // two 3-level variables give 9.
            Int64 totalcells = (Int64)Math.Pow(maxlevel, desvars);
            totalcells = Math.Min(totalcells, design.getInitialRunCount());

            Int64 index = 0;
            Int32 iter = 0;
            // Each attempt encodes iter in base maxlevel with desvars digits, reversed, and each
            // digit is one variable's level index. A digit beyond a variable's own level count
            // marks the combination invalid, and it is skipped. Example with base 3: a 2-level
            // variable rejects digit 2. index counts added runs, while iter counts attempts.
            while (index < totalcells) {
                Int32[] knl = Toolkit.reverse(Toolkit.toNumericBase(iter, maxlevel, desvars));
                Boolean valid = true;
                Run xrun = new Run(design);
                xrun.setIndex(index + 1);
                xrun.setOrder(index);
                xrun.setType(RunType.design);
                Double sum = 0;
                for (Int32 i = 0; i < Math.Min(knl.Length, varlist.Count); i++) {
                    Variable var = (Variable)varlist[i];
                    Int32 level = knl[i];
                    ArrayList levels = var.getLevels();
                    Int32 vcount = var.getLevelCount();
                    valid = valid && knl[i] < vcount && !(knl[i] < 0);
                    if (valid) {
                        // Variable i goes to the mirrored column, the same as in the other
                        // generators.
                        Int32 pos = Math.Min(knl.Length, varlist.Count) - i - 1;
                        // The real level value is summed for the targetSum filter even when coded
                        // values are written.
                        Double val = Convert.ToDouble(levels[level]);
                        sum += val;
                        if (design.getDisplayMode() == DisplayMode.values) {
                            xrun.set(pos, val);
                        }
                        else {
                            // A two-level variable codes index 0 as -1 and index 1 as 1.
                            if (vcount == 2) {
                                if (level == 0) {
                                    xrun.set(pos, -1);
                                }
                                else {
                                    xrun.set(pos, level);
                                }
                            }
                            else {
                                // With a restricted coded range, levels are spread evenly over
                                // -1..1: 3 levels give -1, 0, 1, and index 1 of 5 levels gives
                                // -0.5. Otherwise the code is the index minus 1 when the design's
                                // maximum level count is 2, else the raw index.
                                if (design.hasRestrictedCodedRange()) {
                                    Double v = vcount - 1;
                                    Double k = 2 * level / v - 1;
                                    xrun.set(pos, k);
                                }
                                else {
                                    if (design.getMaxLevelCount() == 2) {
                                        xrun.set(pos, level - 1);
                                    }
                                    else {
                                        xrun.set(pos, level);
                                    }
                                }
                            }
                        }
                    }
                }
                // When targetSum is positive, this sum test replaces the validity flag computed
                // above, with a tolerance of 1e-5.
                if (targetSum > 0) {
                    valid = Math.Abs(sum - targetSum) < 0.00001;
                }
                if (valid == true) {
                    // The code is taken only after the run has been added, then locked back in.
                    design.add(xrun);
                    String code = xrun.code();
                    xrun.setCode(code, true);
                    index++;
                }
                iter++;
            }
        }

        private void generateMixtureAxial() {
            Int32 desvars = design.countVariables(VariableType.design);
            Int32 iRun = 0;
            Double end = Double.NaN;

            //Vertices
            for (Int32 i = 0; i < desvars; i++) {
                Run xrun = new Run(design);
                xrun.set(i, 1);
                iRun++;
                xrun.setIndex(iRun);
                design.add(xrun);
                xrun.setCode("Vertice", i + 1, true);
            }

            //End points
            if (design.mixture.useEndPoints) {
                // End points: component i is 0 and each other component is 1/(n-1). Example for n
                // = 3: 0.5, 0.5, 0.
                end = 1.0 / (desvars - 1.0);
                for (Int32 i = 0; i < desvars; i++) {
                    Run xrun = new Run(design);
                    for (Int32 j = 0; j < xrun.getCombination().Length; j++) {
                        if (j == i) {
                            xrun.set(j, 0);
                        }
                        else {
                            xrun.set(j, end);
                        }
                    }
                    iRun++;
                    xrun.setIndex(iRun);
                    xrun.setCode("End", i + 1, true);
                    design.add(xrun);
                }
            }

            //Axial Blends;
            Double center = (1.0 / (2.0 * desvars));
            Double special = (1.0 - ((desvars - 1.0) * center));
            for (int i = 0; i < desvars; i++) {
                Run xrun = new Run(design);
                for (Int32 j = 0; j < xrun.getCombination().Length; j++) {
                    if (i == j) {
                        xrun.set(j, special);
                    }
                    else {
                        xrun.set(j, center);
                    }
                }
                iRun++;
                xrun.setIndex(iRun);
                xrun.setCode("Axial", i + 1, true);
                design.add(xrun);
            }
        }

        private void generateMixtureLattice() {
            DisplayMode currentDisplay = design.getDisplayMode();
            // The display is switched to design mode for generation. It is restored afterwards
            // only if it was values mode; any other mode stays in design mode.
            Boolean refresh = (currentDisplay == DisplayMode.values);
            design.setDisplayMode(DisplayMode.design, false);

            ArrayList levels = new ArrayList();
            // Lattice levels are 0, 1/m, ..., 1 for degree m. Example: m = 3 gives 0, 1/3, 2/3, 1.
            for (Int32 i = 0; i <= design.mixture.latticeDegree; i++) {
                levels.Add(((Double)i) / design.mixture.latticeDegree);
            }

            Int32 desvars = design.countVariables(VariableType.design);
            for (Int32 i = 0; i < desvars; i++) {
                Variable var = design.getVariable(VariableType.design, i);
                var.setLeveltype(LevelType.category);
                var.setLevels(levels);
            }

            // With target sum 1, only combinations whose fractions add up to 1 are kept.
            generateFullFactorial(1);

            desvars = design.countVariables(VariableType.design);
            Int32 countEdges = 0;
            Int32 countVertices = 0;

            for (Int32 i = 0; i < design.getRunCount(); i++) {
                Run xrun = design.getRun(i);
                // Zeros are counted on the values written by generateFullFactorial, before they
                // are replaced below.
                Int32 zeroValues = xrun.count(0);
                for (Int32 j = 0; j < desvars; j++) {
                    // Each stored entry is used as a level index and replaced by the corresponding
                    // fraction.
                    Int32 index = (Int32)xrun[j];
                    xrun[j] = Convert.ToDouble(levels[index]);
                }

                // Exactly one non-zero component makes a run a vertex, and no zeros makes it
                // "Complete". Everything else is a numbered edge.
                if (zeroValues == desvars - 1) {
                    countVertices++;
                    xrun.setCode("Vertice", countVertices, true);
                }
                else if (zeroValues == 0) {
                    xrun.setCode("Complete", true);
                }
                else {
                    countEdges++;
                    xrun.setCode("Edge", countEdges, true);
                }
            }

            if (refresh) {
                design.setDisplayMode(currentDisplay, false);
            }

            // Variables return to continuous, ranged by the mixture min and max of the same index.
            for (Int32 i = 0; i < desvars; i++) {
                Variable var = design.getVariable(VariableType.design, i);
                var.setLeveltype(LevelType.continuous);
                var.setLevelRange(design.mixture.min[i], design.mixture.max[i]);
            }
        }

        private void generateMixtureCentroid() {
            Int32 variables = design.countVariables(VariableType.design);
            // Two levels, -1 and 1, make the full factorial enumerate every absent/present pattern
            // of the n components.
            ArrayList levels = new ArrayList();
            levels.Add(-1.0);
            levels.Add(1.0);
            for (Int32 i = 0; i < variables; i++) {
                Variable var = design.getVariable(VariableType.design, i);
                var.setLeveltype(LevelType.category);
                var.setLevels(levels);
            }

            DisplayMode currentDisplay = design.getDisplayMode();
            design.setDisplayMode(DisplayMode.design, false);
            generateFullFactorial();
            design.setDisplayMode(currentDisplay, false);

            // The first factorial run has every digit at index 0, so it is all -1 with no
            // component present, and it is removed.
            design.deleteRun(design.getRun(0));
            Int32 totalRuns = design.getRunCount();

            Int32 countBlends = 0;
            Int32 countVertices = 0;

            for (Int32 i = 0; i < design.getRunCount(); i++) {
                Run xrun = design.getRun(i);
                if (xrun != null) {
                    xrun.setIndex(i + 1);
                    // -1 marks an absent component. Each present component gets 1/(number
                    // present). Example for n = 3 with one absent: 0.5, 0.5, 0.
                    Int32 treatedLevelCount = xrun.count(-1);
                    Double factor = 1.0 / (variables - treatedLevelCount);
                    for (Int32 j = 0; j < variables; j++) {
                        if (xrun[j] == -1) {
                            xrun[j] = 0;
                        }
                        else {
                            xrun[j] = factor;
                        }
                    }
                    // The all-present run is deleted here because the centroid is appended
                    // separately at the end. A run with a single present component is coded Pure,
                    // and the others are coded Blend.
                    if (treatedLevelCount == 0) {
                        design.deleteRun(xrun);
                    }
                    else {
                        if (treatedLevelCount == variables - 1) {
                            countVertices++;
                            xrun.setCode("Pure", countVertices, true);
                        }
                        else {
                            countBlends++;
                            xrun.setCode("Blend", countBlends, true);
                        }
                    }
                }
            }

            if (design.mixture.useInteriorPoints) {
                totalRuns = variables;
                if (totalRuns > 0) {
                    // Interior points use the axial-blend formula: 1/(2n) for the other components
                    // and 1-(n-1)/(2n) for component i.
                    Double factor = 1.0 / (2.0 * totalRuns);
                    Double sn = 1 - (totalRuns - 1.0) * factor;
                    for (Int32 i = 0; i < totalRuns; i++) {
                        Run xrun = new Run(design);
                        xrun.setIndex(design.getRunCount() + 1);
                        for (Int32 j = 0; j < xrun.getCombination().Length; j++) {
                            if (i == j) {
                                xrun.set(j, sn);
                            }
                            else {
                                xrun.set(j, factor);
                            }
                        }
                        xrun.setIndex(design.getRunCount() + 1);
                        xrun.setOrder(design.getRunCount() + 1);
                        xrun.setCode("Axial", i + 1, true);
                        design.add(xrun);
                    }
                }
            }

            for (Int32 i = 0; i < variables; i++) {
                Variable var = design.getVariable(VariableType.design, i);
                var.setLeveltype(LevelType.continuous);
                var.setLevelRange(design.mixture.min[i], design.mixture.max[i]);
            }

            // The centroid gives every component 1/n and is added after all other runs.
            Run c = new Run(design);
            for (Int32 i = 0; i < c.getCombination().Length; i++) {
                c.set(i, 1.0 / variables);
            }
            c.setIndex(design.getRunCount() + 1);
            c.setOrder(design.getRunCount() + 1);
            c.setCode("Centroid", true);
            design.add(c);
        }

        private void generateMixture() {
            Int32 desvars = design.countVariables(VariableType.design);

            // In percent mode, the runs present before generation are rescaled from 0..1 using the
            // percentage limits of the mirrored variable.
            if (design.getDisplayMode() == DisplayMode.percent) {
                for (Int32 i = 0; i < design.getRunCount(); i++) {
                    Run xrun = design.getRun(i);
                    for (Int32 j = 0; j < desvars; j++) {
                        Double val = xrun.get(j);
                        Double max = design.mixture.max[desvars - j - 1] / 100;
                        Double min = design.mixture.min[desvars - j - 1] / 100;
                        val = XPeriment.Variable.convert(val, 0, 1, min, max);
                        xrun.set(j, val);
                    }
                }
            }

            // restricted stays true only if every variable's range maximum exceeds 1. In that case
            // the mixture target is the sum of the maxima; otherwise it is 1.
            Boolean restricted = true;
            Double lcSum = 0;
            for (Int32 i = 0; i < desvars; i++) {
                Variable var = design.getVariable(VariableType.design, i);
                restricted = restricted && var.getRangeMax() > 1;
                lcSum += var.getRangeMax();
            }

            if (restricted) {
                design.mixture.target = lcSum;
            }
            else {
                design.mixture.target = 1;
            }

            // The min and max arrays are rebuilt from the variable ranges when they are missing or
            // do not match the variable count.
            if (design.mixture.max == null || design.mixture.min == null || design.mixture.max.Length != desvars) {
                design.mixture.max = new Double[desvars];
                design.mixture.min = new Double[desvars];

                for (Int32 i = 0; i < desvars; i++) {
                    design.mixture.max[i] = design.getVariable(VariableType.design, i).getRangeMax();
                    design.mixture.min[i] = design.getVariable(VariableType.design, i).getRangeMin();
                }
            }

            switch (design.mixture.type) {
                case MixtureType.axial:
                    generateMixtureAxial();
                    break;
                case MixtureType.lattice:
                    generateMixtureLattice();
                    break;
                case MixtureType.centroid:
                    generateMixtureCentroid();
                    break;
            }

            // After sorting, every component is mapped from 0..1 into its min..max, with the
            // limits divided by 100 in percent mode.
            this.arrangeRunsByCode();
            Int32 runCount = design.getRunCount();
            for (Int32 i = 0; i < runCount; i++) {
                Run xrun = design.getRun(i);
                for (Int32 j = 0; j < desvars; j++) {
                    Double val = xrun.get(j);
                    Double max = design.mixture.max[desvars - j - 1];
                    Double min = design.mixture.min[desvars - j - 1];
                    if (design.getDisplayMode() == DisplayMode.percent) {
                        max /= 100;
                        min /= 100;
                    }
                    val = XPeriment.Variable.convert(val, 0, 1, min, max);
                    xrun.set(j, val);
                }
            }

            design.forceRegeneration(false);
        }

        /// <summary>
        /// Sorts the runs by code and gives them consecutive 1-based indexes.
        /// </summary>
        private void arrangeRunsByCode() {
            design.sortRuns(new StandardRunOrder(RunSortOrder.code));
            for (Int32 i = 0; i < design.getRunCount(); i++) {
                design.getRun(i).setIndex(i + 1);
            }
        }

        private void initializeRuns() {
            // Planned size: initial runs times replications, plus center points and reference
            // samples.
            runCount = design.getInitialRunCount() * design.getReplicationCount();

            if (design.getType() == DesignType.responseSurface && design.responseSurface.type == ResponseSurfaceType.boxBehnken) {
                // The Box-Behnken center count is read from a resource keyed by variable count,
                // for example "box_behnken_3_center_count". Convert.ToInt16 returns 0 for a null
                // string and throws on non-numeric text.
                String resource = "box_behnken_" + design.countVariables(VariableType.design) + "_center_count";
                String res = ResourceReader.getResourceString(resource, typeof(XPeriment.Resources.BoxBehnken));
                design.setCenterPointCount(Convert.ToInt16(res));
            }

            Int32 sum = design.getCenterPointCount() + design.getReferenceSampleCount();
            runCount += sum;

            // Runs are cleared only when regeneration is required, but center points are always
            // cleared.
            if (design.mustRegenerate()) {
                this.design.clearRuns();
            }
            this.design.clearCenterPoints();
        }

        /// <summary>
        /// Requires at least two design variables; with fewer, nothing happens. Replication runs
        /// before center points are added, so center points are not replicated. Reference samples
        /// come last, so they follow all numbered runs. When reference regeneration is disallowed,
        /// it is skipped once and re-enabled for the next call.
        /// </summary>
        public void generateRuns() {
            if (design.countVariables(VariableType.design) >= 2) {
                design.setRandomized(false);
                useLevelValues = true;

                this.initializeRuns();

                switch (design.getType()) {
                    case DesignType.fullFactorial:
                        this.generateFullFactorial();
                        break;
                    case DesignType.fractional:
                        this.generateFractionalFactorial();
                        break;
                    case DesignType.plackettBurman:
                        this.generatePlackettBurman();
                        break;
                    case DesignType.responseSurface:
                        if (this.design.responseSurface.type == ResponseSurfaceType.boxBehnken) {
                            this.generateBoxBehnken();
                        }
                        else {
                            this.generateCentralComposite();
                        }
                        break;
                    case DesignType.mixture:
                        this.generateMixture();
                        break;
                }
                if (design.getReplicationCount() > 1) {
                    this.replicate();
                }
                if (design.getCenterPointCount() > 0) {
                    this.generateCenterPoints();
                }
                this.setIndexes();
                if (design.allowsRefSampleRegeneration()) {
                    this.generateReferencePoints();
                }
                else {
                    this.design.allowRefSampleRegeneration(true);
                }
                design.forceRegeneration(false);
            }
        }

        /// <summary>
        /// Renumbers every run with a 1-based index and sets its random index to its 0-based
        /// position, so the unrandomized order counts as the random order.
        /// </summary>
        private void setIndexes() {
            for (Int32 i = 0; i < design.getRunCount(); i++) {
                design.getRun(i).setIndex(i + 1);
                design.getRun(i).setRandomIndex(i);
            }
        }

        /// <summary>
        /// Copy i (for i from 1 to replications-1) duplicates the first runCount runs with index
        /// offset i·runCount. Example: 8 runs and 3 replications produce copies at offsets 8 and
        /// 16. Only the first runCount runs are copied, so copies are never copied again.
        /// </summary>
        public void replicate(Int32 runCount) {
            if (design.getReplicationCount() > 1) {
                for (Int32 i = 1; i < design.getReplicationCount(); i++) {
                    for (Int32 j = 0; j < runCount; j++) {
                        Run xrun = design.getRun(j);
                        Int64 oidx = xrun.getIndex() + i * runCount;
                        Run replica = xrun.replicate(oidx, i);
                        design.add(replica);
                    }
                }
            }
        }

        /// <summary>
        /// Replicates all runs currently in the design.
        /// </summary>
        public void replicate() {
            Int32 totalRuns = design.getRunCount();
            this.replicate(totalRuns);
        }

        public Boolean shuffle() {
            // The seed is the current millisecond, which ranges from 0 to 999.
            Random r = new Random(DateTime.Now.Millisecond);
            Int32 runCount = design.getRunCount();

            // Performs runCount swaps of random pairs of positions, each chosen by Next() %
            // runCount. Runs are swapped as copies made by replicate(). With no runs, no swap
            // happens.
            for (Int64 i = 0; i < runCount; i++) {
                int x = r.Next() % runCount;
                int y = r.Next() % runCount;
                Run temp = this.design.getRun(x).replicate();
                this.design.setRun(x, this.design.getRun(y).replicate());
                this.design.setRun(y, temp.replicate());
            }

            // Runs are sorted by the post-random order, marked randomized and given random indexes
            // equal to their new positions. The method always returns true.
            this.design.sortRuns(new StandardRunOrder(RunSortOrder.postRandom));
            design.setRandomized(true);
            for (Int32 i = 0; i < design.getRunCount(); i++) {
                design.getRun(i).setRandomIndex(i);
            }
            return true;
        }
    }
}
