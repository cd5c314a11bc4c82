/*
 * Selects a D-optimal set of runs for a Design and writes them back into it. run() first picks the
 * model effects. It then builds a fixed block of runs from the design's initial type (full) and a
 * pool of candidate points (candidates), and turns both into the model matrices mf and mc. It
 * searches for the subset of candidate rows that, stacked under mf, gives the largest determinant
 * score. The search starts from the best of many random subsets, then swaps each chosen point for
 * unselected candidates and tries fresh random subsets on every pass, keeping the best in D and
 * bestDesignCombos. finalizeDesign must follow run() to replace the design's runs with the result,
 * and the optional progress controls are updated and polled for cancellation throughout.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace XPeriment.Analyzis
{
    class DOptimizer
    {
        /// <summary>
        /// The design being optimized; createFull and createCandidates change its type, center
        /// points and display mode, and finalizeDesign replaces its runs.
        /// </summary>
        private Design						design;
	    /// <summary>
	    /// Runs of the initial design type that also exist in design; stays null when designPoints
	    /// cannot hold one whole copy of that design, and then every chosen point comes from
	    /// candidates.
	    /// </summary>
	    private Design						full;
        /// <summary>
        /// Pool of points the search can pick from, held in coded levels once createCandidates
        /// ends; the search refers to them by run index, which is also the row index in mc.
        /// </summary>
        private Design						candidates;
        /// <summary>
        /// Rows of mc for the current best subset, rebuilt on each improvement; finalizeDesign
        /// reads the first variableCount columns of each row as run levels.
        /// </summary>
        private System.Collections.ArrayList bestDesignCombos;
	    private System.Collections.ArrayList	effects;
	    /// <summary>
	    /// Model matrix of full over effects; its rows always come first in every matrix that is
	    /// scored.
	    /// </summary>
	    private Matrix						mf;
        private Matrix						mc;
        /// <summary>
        /// Scratch matrix allocated on the first scoring call of a run() and overwritten by each
        /// later call.
        /// </summary>
        private Matrix						test;
        /// <summary>
        /// Matrix of the best subset, built when run() reaches its end and read only by
        /// getConditionNumber.
        /// </summary>
        private Matrix                          final;
        private int							maxIterations	=	1;
        private int							replications;
        /// <summary>
        /// Subsets already scored, keyed by a sorted copy of the candidate index array.
        /// </summary>
        private System.Collections.Hashtable	tested			=	new System.Collections.Hashtable();
	    private System.Collections.ArrayList	valueLevels		=	new System.Collections.ArrayList();
	    private System.Collections.ArrayList	designLevels	=	new System.Collections.ArrayList();
	    private System.Collections.ArrayList	rejectedRuns	=	new System.Collections.ArrayList();
        private Random						rand			=	new Random();
        /// <summary>
        /// Best score so far; starting at MinValue lets the first scored subset replace it.
        /// </summary>
        private double						D				=	double.MinValue;
        private double						minD            =   double.MaxValue;
        /// <summary>
        /// Number of recent best scores kept in history, and the step size under which isConverging
        /// treats them as settled.
        /// </summary>
        private int							convergenceTestSize =	10;
	    private System.Collections.ArrayList	history			=	new System.Collections.ArrayList();
        private double						limit			=	0.001;
        /// <summary>
        /// Divisor for the random draws per pass, set by run() from the effect types: fewer draws
        /// per pass for richer models.
        /// </summary>
        private int							randomFactor = 1;
        private ProgressBar pBar;
        private Label statusLbl;
        private Label phaseLbl;
        /// <summary>
        /// Set when the progress bar's Tag holds false; run() stops its pass loop and returns
        /// false.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Runs in one copy of the initial design without center points; finalizeDesign divides by
        /// it to number repetitions.
        /// </summary>
        private int fullSize = 1;
        /// <summary>
        /// True only during the opening random search, when getRandom reports progress and
        /// estimated time.
        /// </summary>
        private bool initializing = true;

	    /// <summary>
	    /// maxIterations is scaled in run() by a factor depending on squares and interactions, so
	    /// the real pass count is lower than given.
	    /// </summary>
	    public DOptimizer(Design design, int maxIterations)
	    {
		    this.design			=	design;
		    this.maxIterations	=	maxIterations; 
	    }

        internal void setStatusControls(ProgressBar pb, Label statusLbl, Label phaseLbl)
        {
            this.pBar = pb;
            this.statusLbl = statusLbl;
            this.phaseLbl = phaseLbl;
        }

        /// <summary>
        /// Set the number of times the algorithm is to try to achieve the
        /// original D-Optimality.
        /// </summary>
        public void setMaximumIterations(int maxIterations)
	    {
		    this.maxIterations = maxIterations;
	    }

        /// <summary>
        /// Get the current number of iterations.
        /// </summary>
        public int getMaximumIterations()
	    {
		    return maxIterations;
	    }

	    /// <summary>
	    /// Keeps single-character effect names always; a two-character name is kept when Pattern
	    /// reports size 1 and squares are enabled, or size 2 and interactions are enabled; longer
	    /// names are never kept.
	    /// </summary>
	    private void setEffects()
	    {
            String[]	parms = design.getEffectNames(true, DesignType.doptimal);
            effects = new ArrayList();

            for (int i = 0; i < parms.Length; i++)
		    {
			    bool	use = false;
			    if(parms[i].Length == 1)
			    {
				    use	=	true;
			    }
			    else if(parms[i].Length == 2)
			    {
				    Pattern	p	=	new	Pattern(parms[i]);

				    if(p.size()	==	1 && design.dOptimal.processSquares)
				    {
					    use	=	true;
				    }
				    else if(p.size() == 2 && design.dOptimal.processInteractions)
				    {
					    use	=	true;
				    }
			    }

			    if(use)
			    {
				    effects.Add(parms[i]);
			    }
		    }
	    }

	    private void createFull()
	    {
            design.setType(design.dOptimal.initialDesignType, false);
		    int	cpCount	=	design.getCenterPointCount();
            design.setForceConstraints(true);
            design.setCenterPointCount(0);
            design.regenerate();
            fullSize = design.getRunCount() - design.getCenterPointCount();

            if (fullSize > 0)
            {
                // Integer division: with 20 design points and fullSize 8, replications is 2; with
                // 6 points it is 0, and full stays null.
                replications = design.dOptimal.designPoints / fullSize;
            }

            if (replications > 0)
            {
                full = new Design();
                full.setName("doptimization_full");
                full.setGenerator(new Generator(full));
                full.setForceConstraints(true);
                full.setCenterPointCount(0);
                full.allowZeroCenterpoints(true);
                int varCount = design.countVariables(VariableType.design);
                for (int i = 0; i < varCount; i++)
                {
                    full.add(design.getVariable(i));
                }
                full.regenerate();
                full.removeCenterPoints();
                int index = 0;
                design.setDisplayMode(DisplayMode.design);
                full.setDisplayMode(DisplayMode.design);
                // Drops runs of the unconstrained full design that the constrained design does not
                // hold, recording them so removeFullFromCandidates also excludes them; index only
                // advances when nothing was deleted.
                while (index < full.getRunCount())
                {
                    Run fullRun = full[index];
                    int designIndex = design.findRun(fullRun.getCombination());

                    if (designIndex < 0)
                    {
                        rejectedRuns.Add(fullRun.getCombinationString());
                        full.deleteRun(index);
                    }
                    else
                    {
                        index++;
                    }
                }
                full.setDisplayMode(DisplayMode.design, false);
            }
            design.setType(DesignType.doptimal, false);
	    }

        /// <summary>
        /// Builds a grid of candidate points, removes those already in full, maps the rest to
        /// actual values, copies the design's constraints onto it, then maps the points to coded
        /// levels for the model matrix.
        /// </summary>
        private void createCandidates()
        {
            int variableCount = design.countVariables(VariableType.design);
            candidates = new Design();
            candidates.setName("doptimization_candidates");
            candidates.setGenerator(new Generator(candidates));
            for (int varIndex = 0; varIndex < variableCount; varIndex++)
            {
                Variable v = design.getVariable(varIndex);
                Variable candidateVariable = new Variable();
                // Each candidate variable gets a 0 to 100 range, and its levels are made
                // categorical below, so regenerate yields one run per combination of listed
                // levels.
                candidateVariable.setName("C_" + (varIndex + 1));
                candidateVariable.setLevelRange(0, 100);
                if (v.getLeveltype() == LevelType.category)
                {
                    candidateVariable.setLevels(v.getLevels());
                }
                else
                {
                    ArrayList levels = new ArrayList();
                    // Full factorial candidates use levelCount evenly stepped values of the real
                    // range; mixture candidates take only the candidate's own range ends and set
                    // the lattice degree on the design's mixture settings.
                    switch (design.dOptimal.initialDesignType)
                    {
                        case DesignType.fullFactorial:							
                            levels = Variable.steppedLevels(v.getRangeMin(), v.getRangeMax(), design.dOptimal.levelCount);
                            break;
                        case DesignType.mixture:
                            design.mixture.latticeDegree = design.dOptimal.levelCount;
                            levels.Add(candidateVariable.getRangeMin());
                            levels.Add(candidateVariable.getRangeMax());
                            break;
                    }
                    candidateVariable.setLevels(levels);

                }
                candidateVariable.setLeveltype(LevelType.category);
                candidates.add(candidateVariable);
            }

            candidates.setCodedRangeRestricted(true);
            candidates.setDisplayMode(DisplayMode.design);
            candidates.setForceConstraints(true);
            candidates.setType(design.dOptimal.initialDesignType);
            // No center points, replicates or randomization, so the candidate runs are exactly the
            // level combinations in generated order.
            candidates.forceCenterPointCount(0);
            candidates.setReplicationCount(0);
            candidates.setRandomized(false, false);
            candidates.regenerate();
            int count = candidates.getRunCount();
            for (int i = 0; i < count; i++)
            {
                valueLevels.Add(candidates[i].getCombination());
            }

            removeFullFromCandidates();		//If a design point also exists on full, then eliminate it.

            // Constraints are written on real values, so candidates must be in values while they
            // are attached and are converted to coded levels only afterwards.
            convertCandidatesToValues();

            applyConstraintsToCandidates();

            convertCandidatesToDesignLevels();
        }

        /// <summary>
        /// Clones each design constraint onto candidates while candidates display values, so the
        /// constraint terms read actual levels.
        /// </summary>
        internal void applyConstraintsToCandidates()
        {
            candidates.setDisplayMode(DisplayMode.values, false);
            for (int i = 0; i < design.getConstraintCount(); i++)
            {
                Constraint c = new Constraint(candidates, design.getConstraint(i));
                candidates.add(c);
            }
        }

        /// <summary>
        /// Turns each coded candidate entry into one of the variable's stepped real levels;
        /// variable i lives in column variableCount - i - 1, so columns are in reverse variable
        /// order.
        /// </summary>
        internal void convertCandidatesToValues()
        {
            int variableCount = design.countVariables(VariableType.design);
            int levelCount = design.dOptimal.levelCount;
            for (int varIndex = 0; varIndex < variableCount; varIndex++)
            {
                Variable v1 = design.getVariable(varIndex);
                ArrayList levels = Variable.steppedLevels(v1.getRangeMin(), v1.getRangeMax(), design.dOptimal.levelCount);
                for (int runIndex = 0; runIndex < candidates.getRunCount(); runIndex++)
                {
                    Run r = candidates[runIndex];
				    //Store Value in Candidate Set
				    int colIndex	= variableCount - varIndex - 1;
				    double val		= r[colIndex];
                    // Maps a coded value in -1..1 to a level slot: with levelCount 3, -1 gives 0,
                    // 0 gives 1 and 1 gives 2.
                    int levelIndex = (int)(((levelCount - 1) * (val + 1.0)) / 2.0);
				    val = (double) levels[levelIndex];
                    r[colIndex] = val;
                }
            }
        }

	    /// <summary>
	    /// Rescales each real value back to -1..1 using the variable's range, with the same
	    /// reversed column order as convertCandidatesToValues.
	    /// </summary>
	    internal void convertCandidatesToDesignLevels()
	    {
            int variableCount = design.countVariables(VariableType.design);
            int levelCount = design.dOptimal.levelCount;
            for (int varIndex = 0; varIndex < variableCount; varIndex++)
		    {
                Variable v1 = design.getVariable(varIndex);
                ArrayList levels = Variable.steppedLevels(v1.getRangeMin(), v1.getRangeMax(), design.dOptimal.levelCount);
			
                for (int runIndex = 0; runIndex < candidates.getRunCount(); runIndex++)
			    {
                    Run r = candidates[runIndex];
				    //Store Design Level in Candidate Set
				    int	colIndex	= variableCount - varIndex - 1;
				    double val		= r[colIndex];
                    double minLevel = v1.getRangeMin();
				    double rangeVal = v1.getRangeMax() - v1.getRangeMin();
                    int levelIndex = (int)(((levelCount - 1) * (val + 1.0)) / 2.0);
				    // With a range of 10 to 20, a value of 15 becomes 2 * 5 / 10 - 1 = 0, and 20
				    // becomes 1.
				    val = 2.0 * (val - minLevel) / rangeVal - 1.0;
				    r[colIndex] = val;
			    }
		    }
	    }

	    /// <summary>
	    /// Deletes candidates that full already holds or that createFull rejected, so the search
	    /// only adds points not already in the fixed block; index only advances on a kept run.
	    /// </summary>
	    internal void removeFullFromCandidates()
	    {
		    if(full != null)
		    {
			    for (int i	=	0; 
				    i			<	candidates.getRunCount(); )
			    {
                    Run r = candidates[i];
				    double[]	combo		=	r.getCombination();
				    bool		rejected	=	rejectedRuns.Contains(r.getCombinationString());
				    bool		selected	=	full.findRun(combo)	>= 0;

				    if (rejected || selected)
				    {
					    candidates.deleteRun(i);
				    }
				    else
				    {
					    i++;
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Upper bound on the design size: runs in full plus remaining candidates, capped at
	    /// designPoints; it rebuilds full and candidates as a side effect.
	    /// </summary>
	    internal int getMaxPossible()
	    {
		    int count = 0;
		    createFull();
		    if(full != null)
		    {
			    count	+=	full.getRunCount();
		    }

		    createCandidates();
            if (candidates != null)
            {
                count += candidates.getRunCount();
            }

            count = Math.Min(count, design.dOptimal.designPoints);
		    return	count;
	    }

        /// <summary>
        /// Scores iterations random subsets and returns the best; each subset has designPoints
        /// minus the full run count entries, indexed into candidates.
        /// </summary>
        private int[] getRandom(int iterations)
        {
            double max = double.MinValue;
            int[] selectedCandidates = null;
            int candsToUse = design.dOptimal.designPoints;
            if (full != null)
            {
                candsToUse -= full.getRunCount();
            }
            int candidateCount = candidates.getRunCount();
            DateTime start = DateTime.Now;
            long ticks = 0;
            long estMS = 0;
            bool report = false;
            int bigSteps = 0;
            if (pBar != null)
            {
                // Progress bar steps: with 1000 iterations and a bar span of 100, the bar moves on
                // every tenth iteration; Max keeps the step at least 1.
                bigSteps = Math.Max(1, iterations / (pBar.Maximum - pBar.Minimum));
            }
            if (phaseLbl != null && initializing)
            {
                phaseLbl.Text = "Initializing";
            }
            for (int i = 0; i < iterations; i++)
            {
                int[] tmp = null;
                if (initializing)
                {
                    DateTime now = DateTime.Now;
                    long elapsed = now.Ticks - start.Ticks;
                    // Elapsed is in 100 ns ticks, so dividing by 10000 gives milliseconds; the
                    // remaining time is projected linearly from the iterations done so far.
                    long totalEst = (iterations * elapsed) / (i + 1);
                    ticks = (totalEst - elapsed) / 10000;
                    // The label updates only when the projected total grows and exceeds ten
                    // seconds.
                    report = (totalEst / 10000) > estMS;
                    estMS = totalEst / 10000;
                    if (estMS > 10000)
                    {
                        if (report && statusLbl != null)
                        {
                            statusLbl.Text = "Estimated completion for this phase at " + start.AddMilliseconds(ticks).ToString("t");
                        }
                    }
                    if (pBar != null)
                    {
                        if (i % bigSteps == 0)
                        {
                            if (pBar.Value < pBar.Maximum)
                            {
                                pBar.Value += 1;
                            }
                        }
                    }
                    Application.DoEvents();
                }
                while (tmp == null)
                {
                    ArrayList nums = Toolkit.arrayRange(0, candidateCount);

                    // the following code deals with candidate pools smaller than desired design size by duplicating the existing candidates.
                    while (candsToUse > nums.Count)
                    {
                        // Doubling continues until the pool is large enough: 3 candidates for 7
                        // slots become 6, then 12 entries, so one candidate can appear in a subset
                        // more than once.
                        nums.AddRange(nums);
                    }

                    tmp = new int[candsToUse];

                    for (int j = 0; j < candsToUse; j++)
                    {
                        // Next(n) returns a value below n, so every entry of nums can be
                        // drawn; with one entry left it always yields index 0.
                        int random = rand.Next(nums.Count);
                        int num = (int)nums[random];
                        tmp[j] = num;
                        // Remove deletes the first matching entry, so a drawn index can still be
                        // drawn again only through a duplicate made above.
                        nums.Remove(num);
                    }

                    // Subsets already held in tested are redrawn.
                    if (isTested(tmp))
                    {
                        tmp = null;
                    }
                }
                double val = d(tmp);
                // The running maximum starts at MinValue, so the first subset always becomes the
                // initial choice.
                if (improved(val, max))
                {
                    max = val;
                    selectedCandidates = copy(tmp);
                }
            }
            return selectedCandidates;
        }

	    private int[] copy(int[] a)
	    {
		    int[] b	=	new int[a.Length];

		    Array.Copy(a, b, a.Length);

		    return b;
	    }
	
	    /// <summary>
	    /// Sorts a copy so the caller's array keeps its order and position mapping.
	    /// </summary>
	    private bool isTested(int[] r)
	    {
		    int[] a	=	copy(r);
		    Array.Sort(a);
		    return tested.ContainsKey(a);
	    }

	    private void setTested(int[] r)
	    {
		    int[] a				=	copy(r);
		    Array.Sort(a);
		    tested[a]				=	true;
	    }

	    /// <summary>
	    /// Builds a fresh matrix of the mf rows followed by the mc rows named in a, in that order;
	    /// run() uses it for the final matrix.
	    /// </summary>
	    private Matrix makeMatrix(int[] a)	
	    {
		    int	startRow = 0;
		    if(mf != null)
		    {
			    startRow		=	mf.getRowCount();
		    }
		    Matrix	result		=	new	Matrix(a.Length + startRow, mc.getColumnCount());
		    int		start		=	0;
		    if(mf != null)
		    {
			    for (int i	=	0; i < mf.getRowCount(); i++)
			    {
				    for (int k = 0; k < mf.getColumnCount(); k++)
				    {
					    result[i, k] = mf[i, k];
				    }
			    }

			    start			=	mf.getRowCount();
		    }

		    for (int j	=	0; j < a.Length; j++)
		    {
			    for (int k = 0; k < mc.getColumnCount(); k++)
			    {
				    result[j + start, k] = mc[a[j], k];
			    }
		    }
		
		    return result;
	    }

	    private void setTestMatrix(int[] a)
	    {
		    setTestMatrix(a, mc.getColumnCount());
	    }

        private void setTestMatrix(int[] a, int columnCount)
        {
            int startRow = 0;

            if (mf != null)
            {
                startRow = mf.getRowCount();
            }

            // Sized only on first use; a later call with a longer a or a larger mf would need test
            // reset to null, which run() does at its start.
            if (test == null)
            {
                test = new Matrix(a.Length + startRow, columnCount);
            }

            int start = 0;
            if (mf != null)
            {
                for (int i = 0; i < mf.getRowCount(); i++)
                {
                    for (int k = 0; k < columnCount; k++)
                    {
                        test[i, k] = mf[i, k];
                    }
                }

                start = mf.getRowCount();
            }

            for (int j = 0; j < a.Length; j++)
            {
                for (int k = 0; k < columnCount; k++)
                {
                    test[j + start, k] = mc[a[j], k];
                }
            }
        }

        /// <summary>
        /// Scores a subset by the determinant of the matrix that transposeMultiply returns for the
        /// stacked test matrix; larger scores win in improved.
        /// </summary>
        private double d(int[] a)
        {
            setTestMatrix(a);
            double val = test.transposeMultiply().det();
            return val;
        }

	    private bool improved(double d)
	    {
		    return improved(d, D);
	    }

	    private bool improved(double d1, double d2)
	    {
		    return d1 > d2;
	    }

        /// <summary>
        /// Accepts a new best: stores its score in D, keeps only the last convergenceTestSize
        /// scores in history, and returns a copy so later swaps cannot alter the kept subset.
        /// </summary>
        private int[] replace(int[] p, double d)
        {
            D = d;
            if (history.Count >= convergenceTestSize)
            {
                history.RemoveAt(0);
            }

            history.Add(d);
            return copy(p);
        }

	    /// <summary>
	    /// True only with a full window and every consecutive pair closer than limit: ten scores
	    /// each 0.0005 apart pass, while one gap of 0.002 fails.
	    /// </summary>
	    private bool isConverging()
	    {
		    bool	converging	=	history.Count >= convergenceTestSize;

		    for (int i	=	1; i < history.Count; i++)
		    {
			    double	d1		=	Convert.ToDouble(history[i - 1]);
			    double	d2		=	Convert.ToDouble(history[i]);

			    converging = converging && Math.Abs(d1 - d2) < limit;
		    }

		    return converging;
	    }

        private void scaleMC()
        {
        }

	    /// <summary>
	    /// Runs the whole search and returns true when a design of designPoints was possible and
	    /// the user did not cancel.
	    /// </summary>
	    public bool run()
	    {	
            // delete center points if any, because algorithm is trying to establish their existence anyway
            design.clearCenterPoints();
            design.setCenterPointCount(0, false);
            test = null;
		    bool success		=	false;

		    setEffects();

            // With maxIterations 200 and squares on, the pass count is 100 and each pass draws
            // Math.Max(10, 200 / 15) = 13 random subsets.
            double factor = 1.0;
            if (design.dOptimal.processSquares)
            {
                randomFactor = 15;
                factor = 0.5;
            } else if (design.dOptimal.processInteractions)
            {
                randomFactor = 10;
                factor = 0.75;
            } else
            {
                randomFactor = 5;
                factor = 1;
            }
            int iter = (int)(maxIterations * factor);
            int expectedCount = 0;

		    createFull();

            if(full != null)
		    {
			    mf							=	full.getMatrix(effects);
			    expectedCount				+=	mf.getRowCount();
                scaleMC();
            }

            createCandidates();

		    mc							=	candidates.getMatrix(effects);
		    expectedCount				+=	mc.getRowCount();

		    // The search runs only when full and candidates together hold at least designPoints
		    // rows; otherwise it returns false with the design already stripped of center points.
		    if(expectedCount >= design.dOptimal.designPoints)
		    {
                if (pBar != null)
                {
                    pBar.Visible = true;
                    pBar.Value = pBar.Minimum;
                }
                if (statusLbl != null) statusLbl.Visible = true;
                if (phaseLbl != null) phaseLbl.Visible = true;
                initializing = true;
                // A hundred random subsets give the starting point; its score becomes D before the
                // swap passes begin.
                int[] selectedRand			=	getRandom(100);
			
			    int[]	selectedBest 	=	copy(selectedRand);	

			    setTested(selectedBest);
			    D								=	d(selectedBest);
		
			    int	bakIndex					=	1;
			    bool	earlyExit					=	false;
                int iterStepSize            =   0;
                if (pBar != null)
                {
                    pBar.Value = pBar.Minimum;
                    iterStepSize = Math.Max(1, iter / (pBar.Maximum - pBar.Minimum));
                }
                DateTime start = DateTime.Now;
                long ticks = 0;
                long estMS = 0;
                bool report = false;
                storeCurrentCombinations(selectedBest);
                initializing = false;

                if (phaseLbl != null)
                {
                    phaseLbl.Text = "Generating optimal design:";
                }
                // Passes start at 1, so at most iter - 1 passes run.
                while (bakIndex < iter && !earlyExit && !cancelled)
			    {
                    if (pBar != null)
                    {
                        if (bakIndex % iterStepSize == 0)
                        {
                            if (pBar.Value < pBar.Maximum)
                            {
                                pBar.Value += 1;
                            }
                            Application.DoEvents();
                        }
                        // Outside code signals a stop by putting false in the bar's Tag; it is
                        // read once per pass, so a pass in progress finishes.
                        if (pBar.Tag is bool)
                        {
                            cancelled = !(bool)pBar.Tag;
                        }
                    }
                    if (estMS > 10000)
                    {
                        if (report && statusLbl != null)
                        {
                            statusLbl.Text = "Estimated completion at " + start.AddMilliseconds(ticks).ToString("t");
                        }
                    }

				    int[] selectedPts	=	copy(selectedBest);
                    // For each position, keeps replacing its point with a random unselected
                    // candidate as long as each replacement beats D.
                    for (int pairIndex = 0; pairIndex < selectedPts.Length; pairIndex++)
				    {
					    bool	isImproved	=	false;
					    do
					    {
						    int	cand				=	selectedPts[pairIndex];
						    ArrayList avail	=	new	ArrayList();

						    // Candidates not in the current subset; when all are selected the
						    // point stays as it was.
						    for (int i	=	0; i < candidates.getRunCount(); i++)
						    {
							    bool	found	=	false;

							    for (int j = 0; j < selectedPts.Length; j++)
							    {
								    if(selectedPts[j] == i)
								    {
									    found = true;
								    }
							    }

							    if(!found)
							    {
								    avail.Add(i);
							    }
						    }

						    int	nextCand;
						    if(avail.Count == 1)
						    {
							    nextCand			=	(int) avail[0];
						    }
						    else
						    {
							    // Next returns a position within avail, and the candidate number
							    // stored there is used, so nextCand is an unselected point.
							    nextCand			=	avail.Count > 0 ? (int) avail[rand.Next(0, avail.Count)] : cand;
						    }

						    selectedPts[pairIndex]	=	nextCand;

						    // A scored swap that does not beat D is undone, so selectedPts then
						    // matches the best subset again.
						    if(!isTested(selectedPts))
						    {
							    double	val				=	d(selectedPts);
                                minD = Math.Min(minD, val);

							    isImproved				=	improved(val);

							    if(isImproved)
							    {
								    selectedBest			=	replace(selectedPts, val);
                                    storeCurrentCombinations(selectedBest);
							    }
							    else
							    {
								    selectedPts[pairIndex]	= cand;
							    }
						    }
					    }while(isImproved);

				    }

				    //Random	an	iteration

				    int	randomIterations	=	Math.Max(10, maxIterations / randomFactor);

				    // Besides the swaps, each pass also tries a fresh random subset, which can
				    // replace the best when it scores higher.
				    selectedRand		=	getRandom(randomIterations);

				    double	val1			=	d(selectedRand);
                    minD = Math.Min(minD, val1);
				    if (improved(val1))
				    {
					    selectedBest	=	replace(selectedRand, val1);
                        storeCurrentCombinations(selectedBest);
				    }

				    bakIndex++;

                    earlyExit = false;

                    DateTime now = DateTime.Now;
                    long elapsed = now.Ticks - start.Ticks;
                    // Total time is projected from passes done so far, then thirty seconds are
                    // added before the label shows it.
                    long totalEst = (iter * elapsed) / bakIndex;
                    ticks = (totalEst - elapsed) / 10000;
                    ticks += 30000; // erring on the side of taking longer.
                    report = (totalEst / 10000) > estMS;
                    estMS = totalEst / 10000;
                }

			    design.setDisplayMode(DisplayMode.values);
			
			    final			=	makeMatrix(selectedBest);

			    success			=	!cancelled;
		    }

		    return success;
	    }

        /// <summary>
        /// Copies the full mc rows of the chosen candidates, replacing any earlier list; at most
        /// mc's row count rows are copied.
        /// </summary>
        private void storeCurrentCombinations(int[] selectedPts)
        {
            if (bestDesignCombos == null) bestDesignCombos = new ArrayList();
            else bestDesignCombos.Clear();
            int rowIndex = 0;
            for (int i = Math.Min(mc.getRowCount(), selectedPts.Length); rowIndex < i; rowIndex++)
            {
                double[] comboValues = new double[mc.getColumnCount()];
                for (int columnIndex = 0; columnIndex < mc.getColumnCount(); columnIndex++)
                {
                    comboValues[columnIndex] = mc[selectedPts[rowIndex], columnIndex];
                }
                bestDesignCombos.Add(comboValues);
            }
        }

        /// <summary>
        /// after running the algorithm this method should be called to add the design points to the actual design, thus
        /// the design is modified or created by the d-optimality process.
        /// </summary>
        public void finalizeDesign()
        {
            if (bestDesignCombos != null)
            {
                design.clearRuns();
                design.setIgnoreConstraints(true);
                design.setDisplayMode(DisplayMode.values);
                int variableCount = design.countVariables(VariableType.design);
                // The fixed block goes in first; a coded entry of exactly 1 is replaced by the
                // variable's level count minus 1, so a three-level variable gets 2.
                if (mf != null)
                {
                    double[] levelCounts = new double[variableCount];
                    for (int i = 0; i < variableCount; i++)
                    {
                        levelCounts[i] = design.getVariable(variableCount - i - 1).getLevelCount() - 1;
                    }
                    for (int runIndex = 0; runIndex < full.getRunCount(); runIndex++)
                    {
                        double[] combo = full[runIndex].getCombination();
                        double[] runLevels = new double[variableCount];
                        for (int variableIndex = 0; variableIndex < variableCount; variableIndex++)
                        {
                            runLevels[variableIndex] = combo[variableIndex];
                            if (runLevels[variableIndex] == 1)
                            {
                                runLevels[variableIndex] = levelCounts[variableIndex];
                            }
                        }
                        Run r = new Run(design);
                        int newIndex = design.getRunCount() + 1;
                        r.setIndex(newIndex);
                        r.setRandomIndex(runIndex);
                        // Repetition number from position: with fullSize 8, run index 9 gives 9 /
                        // 8 + 1 = 2, which also marks the run replicated.
                        int j = runIndex / fullSize + 1;
                        r.setRepititionIndex(j);
                        r.setReplicated(j > 1);
                        r.setType(RunType.design);
                        r.setCombination(runLevels);
                        design.add(r);
                        r.switchToValues();
                    }
                }
                // Chosen candidates follow the fixed block, each as a first repetition with the
                // first variableCount columns of its model row as levels.
                for (int comboIndex = 0; comboIndex < bestDesignCombos.Count; comboIndex++)
                {
                    double[] comboValues = (double[])bestDesignCombos[comboIndex];
                    double[] runValues = new double[variableCount];
                    for (int k = 0; k < variableCount; k++)
                    {
                        runValues[k] = comboValues[k];
                    }
                    Run r = new Run(design);
                    r.setIndex(design.getRunCount() + 1);
                    r.setRandomIndex(comboIndex);
                    r.setRepititionIndex(1L);
                    r.setReplicated(false);
                    r.setType(RunType.design);
                    r.setCombination(runValues);
                    design.add(r);
                    r.switchToValues();
                }
                // Center points are generated after all design runs, then runs are sorted by index
                // and coded in that order.
                design.getGenerator().generateCenterPoints();
                design.sortRuns(new StandardRunOrder(RunSortOrder.index));
                int sampleNumber = 1;
                int centerNumber = 1;
                // Center runs are numbered Center_01, Center_02 and other runs Sample_01 upward,
                // with the random index reset to the final position.
                for (int index = 0; index < design.getRunCount(); index++)
                {
                    Run r = design[index];
                    string code = "";
                    if (r.getType() == RunType.center)
                    {
                        code = "Center_" + centerNumber.ToString().PadLeft(2, '0');
                        centerNumber++;
                    }
                    else
                    {
                        code = "Sample_" + sampleNumber.ToString().PadLeft(2, '0');
                        sampleNumber++;
                    }
                    r.setRandomIndex(index);
                    r.setCode(code, true);
                }
                design.setRandomized(false);
                design.setIgnoreConstraints(false);
            }
        }

        public bool isCancelled()
        {
            return cancelled;
        }

	    /// <summary>
	    ///  Return the Determinant for the resultant design.
	    /// </summary>
	    public double getD()
	    {
		    return D;

	    }

	    /// <summary>
	    ///  Return the condition number for the resultant design.
	    /// </summary>
	    public double getConditionNumber()
	    {
		    // NaN until run() has completed and built the final matrix.
		    double	result = double.NaN;

		    if(final != null)
		    {
			    result				=	final.conditionNumber();
		    }

		    return result;
	    }

        /// <summary>
        /// Switch the design runs between coded and actual levels
        /// </summary>
        private void switchLevels(bool actual)
        {
            if (design != null)
            {
                int variableCount = design.countVariables(VariableType.design);
                for (int runIndex = 0; runIndex < design.getRunCount(); runIndex++)
                {
                    Run r = design.getRun(runIndex);
                    for (int varIndex = 0; varIndex < variableCount; varIndex++)
                    {
                        double val = 0.0;
                        Variable v = design.getVariable(VariableType.design, variableCount - varIndex - 1);
			
                        double flipFactor = 0.0;
                        // Two-level categorical variables use a coded span of -1 to 1, others 0 to
                        // 1; the span and the variable's range swap places in convert by
                        // direction.
                        if (v.getLeveltype() == LevelType.category && v.getLevelCount() == 2)
                        {
                            flipFactor = -1.0;
                        }
                        if (actual)
                        {
                            val = Variable.convert(r[varIndex], flipFactor, 1.0, v.getRangeMin(), v.getRangeMax());
                        }
                        else
                        {
                            val = Variable.convert(r[varIndex], v.getRangeMin(), v.getRangeMax(), flipFactor, 1.0);
                        }
						
                        r[varIndex] = val;
                    }
                }
            }
        }

        public void switchToDesignLevels()
        {
            switchLevels(false);
        }

        public void switchToActualLevels()
        {
            switchLevels(true);
        }
    }
}
