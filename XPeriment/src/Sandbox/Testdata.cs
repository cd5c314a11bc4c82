/*
 * Builds preset designs for trying the program by hand: each preset fills a Design with variables,
 * a type, a name and settings, and some also store response values in the static sampleData array.
 * applyTestdata later copies those stored values into a response column, but only when there are
 * enough of them for the design's runs. The remaining methods run ad hoc checks: sort and
 * display-mode changes, XML round trips, matrix routines, and ANOVA on fixed response sets, with
 * output sent to the console or to files. The addVar and addVariables helpers are how most presets
 * create variables. bug and tutorial clear the design first, while the other presets add to
 * whatever it already holds.
 */
using System;
using XPeriment.Analyzis;

namespace XPeriment.Sandbox {
    /// <summary>
    /// Static presets and checks that act on a Design passed in by the caller; scrap is the only
    /// instance member.
    /// </summary>
    class Testdata
    {
        /// <summary>
        /// Response values left by the last preset that assigned them. The array is shared by every
        /// method and kept across calls, so a preset that does not assign it leaves the earlier
        /// values in place; it is null until some preset sets it.
        /// </summary>
        private static double[] sampleData;

        /// <summary>
        /// This is a big bad (temporary) placeholder for sweet odium-type code
        /// </summary>
        public static void loadTestData (Design design) {
        }

        /// <summary>
        /// Loads sampleData only when it exists and holds at least as many values as the design has
        /// runs: 11 stored values fill an 8-run design, but 6 values leave a 9-run design
        /// untouched. The whole array is passed on, so it must be called after the preset that
        /// filled sampleData.
        /// </summary>
        public static void applyTestdata (Design design, int responseIndex)
        {
            if (sampleData != null && sampleData.Length >= design.getRunCount())
            {
                design.loadResponses(responseIndex, sampleData);
            }
        }

        /// <summary>
        /// Prints the runs, sorts them by index in both display modes and prints them again, then
        /// makes 50 random sort and display-mode changes and prints the final runs for comparison
        /// with the second dump.
        /// </summary>
        public static void ordertest (Design design) {
            Console.WriteLine("Before:\n" + design.dumpRuns() + "\n");
            // buf and buf2 record one digit per step for the sort choice and the mode choice, so
            // the random sequence can be read back from the console.
            String buf = "", buf2 = "";

            design.sortRunsByIndex();
            design.setDisplayMode(DisplayMode.values);
            design.sortRunsByIndex();
            design.setDisplayMode(DisplayMode.design);

            Console.WriteLine("Now:\n" + design.dumpRuns() + "\n");

            Random rand;
            int x1;
            // Seeded from the current millisecond, which is 0 to 999, so runs started in the same
            // millisecond repeat the same sequence.
            rand = new Random(DateTime.Now.Millisecond);
            for (int i = 0; i<50; i++) {
                // Next(0, 2) excludes its upper bound, so idx is 0 (sort by index) or 1 (sort by
                // order).
                int idx = rand.Next(0, 2);
                buf += idx.ToString();
                switch (idx) {
                    case 0:
                        design.sortRunsByIndex();
                        break;
                    case 1:
                        design.sortRunsByOrder();
                        break;
                }

                // A second, independent draw: 0 selects value display and 1 selects design
                // display.
                x1 = rand.Next(0, 2);
                buf2 += x1.ToString();
                switch (x1) {
                    case 0:
                        design.setDisplayMode(DisplayMode.values);
                        break;
                    case 1:
                        design.setDisplayMode(DisplayMode.design);
                        break;
                }
            }
            Console.WriteLine("After change:\n" + design.dumpRuns() + "\n\n");
            Console.WriteLine("[" + buf + "]\n[" + buf2 + "]");
        }

        /// <summary>
        /// Prints each column group's names on one line, then quits the design's wizard; if
        /// getWizard returns null, the final call throws NullReferenceException.
        /// </summary>
        public static void runTest (Design design) {
            int count = design.getColumnGroupCount();
            for (int i = 0; i < count; i++) {
                String[] a = design.getColumnGroup(i);
                Console.WriteLine("Group " + i + ":\t" + Toolkit.ToString(a,false));
            }
            design.getWizard().quit();
        }

        /// <summary>
        /// Serialises the wizard's current design to XML and parses it into a second Design,
        /// exercising the round trip without comparing the two.
        /// </summary>
        public static void runTest (Wizard wiz) {
            Design current = wiz.getDesign();
            string xml = current.ToXml();
            Design test = new Design(xml, "Someone");
        }

        /// <summary>
        /// Reads XML from filename into a new Design, builds its full matrix and shows it in a
        /// modal wizard. The new Design is assigned only to the parameter variable, so the caller's
        /// reference still points at the design it passed.
        /// </summary>
        internal static void loadFromFileTest (Design design, String filename) {
            String xml = Toolkit.fromFile(filename);

            design = new Design(xml,"From xml");
            object[] M = design.getFullMatrix();

            Wizard wiz = new Wizard("From xml",design);
            wiz.ShowDialog();
        }
        #region Design var

        /// <summary>
        /// Range-only shortcut: it forwards null levels, so the variable always becomes continuous
        /// from rangeMin to rangeMax.
        /// </summary>
        private static void addVar(Design d, VariableType type, String name, double rangeMin, double rangeMax)
        {
            addVar(d, type, name, rangeMin, rangeMax, null);
        }

        /// <summary>
        /// Core helper: makes a named variable of the given type and adds it under that type. A
        /// non-empty levels array makes a category variable with those numbers in order; null or
        /// empty falls back to a continuous range. For example, levels {1,2,3} ignore the range
        /// arguments, while null with 0 and 100 gives a continuous 0 to 100 variable.
        /// </summary>
        private static void addVar(
        Design d,
            VariableType type,
            String name,
            double rangeMin,
            double rangeMax,
            double[] levels
        ) {
            Variable var = new Variable();
            var.setName(name);
            var.setVariableType(type);

            if (levels != null && levels.Length > 0) {
                // Levels are boxed into an ArrayList for setLevels, unlike the double[] overload
                // further down, which passes the array itself.
                System.Collections.ArrayList v = new System.Collections.ArrayList();
                for (int i = 0; i < levels.Length; i++) {
                    v.Add(levels[i]);
                }

                var.setLevels(v);
                var.setLeveltype(LevelType.category);
            } else {
                var.setLevelRange(rangeMin,rangeMax);
                var.setLeveltype(LevelType.continuous);
            }

            d.add(type,var);
        }

        /// <summary>
        /// Sets only the name and type, with no levels, range or level type, so the Variable keeps
        /// whatever its constructor leaves; mostly used for responses.
        /// </summary>
        private static void addVar(Design d, VariableType type, String name)
        {
            Variable var = new Variable();
            var.setName(name);
            var.setVariableType(type);

            d.add(type,var);
        }

        /// <summary>
        /// Category variable with text level names; with null names it is added like the name-only
        /// overload, with no level type set.
        /// </summary>
        private static void addVar(
        Design d,
                                   VariableType type,
                                   String name,
                                   String[] levels)
        {
            Variable var = new Variable();
            var.setName(name);
            var.setVariableType(type);
            
            if (levels != null) {
                var.setLeveltype(LevelType.category);
                var.setLevelNames(levels);
            }            
            
            d.add(type,var);
        }

        /// <summary>
        /// Numeric category levels are passed as the array itself; unlike the six-argument
        /// overload, an empty non-null array still makes the variable a category.
        /// </summary>
        private static void addVar (Design d, VariableType type, String name, double[] levels) {
            Variable var = new Variable();
            var.setName(name);
            var.setVariableType(type);
            if (levels != null) {
                var.setLeveltype(LevelType.category);
                var.setLevels (levels);
            }
            d.add(type,var);
        }

        #endregion

        /// <summary>
        /// D-optimal preset: one response, three continuous design variables from -1 to 1 and two
        /// category variables with four text levels. The design uses 7 points from a 3-level full
        /// factorial start, interactions without squares, and no center points.
        /// </summary>
        public static void dOptimal (Design design) {
            addVar (design, VariableType.response, "response");
            // Both addVariables calls number from Var1, so Var1 and Var2 each occur twice before
            // useIdAsNames is called.
            addVariables (design, 3, -1d, 1d);
            addVariables (design, 2, new String[] { "L1", "L2", "L3", "L4" });
            design.useIdAsNames ();
            // Constraints are given as an empty ArrayList rather than null.
            System.Collections.ArrayList constraints = new System.Collections.ArrayList();

            design.setDisplayMode(DisplayMode.design);
            design.setConstraints( constraints );
            design.setName("d-optimal test");
            design.setType(DesignType.doptimal);

            design.dOptimal.designPoints = 7;
            design.dOptimal.levelCount = 3;
            design.dOptimal.processInteractions = true;
            design.dOptimal.processSquares = false;
            design.dOptimal.initialDesignType = DesignType.fullFactorial;
            design.forceCenterPointCount(0);
        }
        /// <summary>
        /// Box-Behnken preset with three continuous design variables: A from -2 to 8, B from -3 to
        /// 6 and C from -4 to 5. The local v gets a new Variable before each add, so each add
        /// receives its own object.
        /// </summary>
        public static void boxBehnken (Design design) {
            Variable v;

            v = new Variable();
            v.setVariableType(VariableType.design);
            v.setName("A");
            v.setLevelRange(-2,8);

            design.add(VariableType.design,v);

            v = new Variable();
            v.setVariableType(VariableType.design);
            v.setName("B");
            v.setLevelRange(-3,6);

            design.add(VariableType.design,v);

            v = new Variable();
            v.setVariableType(VariableType.design);
            v.setName("C");
            v.setLevelRange(-4,5);


            design.add(VariableType.design,v);

            // Response surface with the Box-Behnken subtype and no resolution; this preset adds no
            // response variable.
            design.setType(DesignType.responseSurface);
            design.responseSurface.type = ResponseSurfaceType.boxBehnken;
            design.setResolution(Resolution.none);
            design.setName("Test data: Box-Behnken");
        }

        /// <summary>
        /// Plackett-Burman preset: 26 continuous design variables, Var1 to Var26, each from 0 to
        /// 100, plus one response named Yield.
        /// </summary>
        public static void plackettBurman (Design design) {
            addVariables(design,VariableType.design,26,0,100);

            Variable v = new Variable();
            v.setVariableType(VariableType.response);
            v.setName("Yield");
            design.add(VariableType.response,v);

            design.setType(DesignType.plackettBurman);
            design.setResolution(Resolution.plackettBurman);
            design.setName("Plackett-Burman");
        }

        /// <summary>
        /// Three-level full factorial preset with two replicates: three design variables with three
        /// numeric category levels each, plus a response named Loss.
        /// </summary>
        public static void fullFactorial3k (Design design) {
            // The levels arrays are non-empty, so the range arguments -1 and -2 are not used for
            // these three variables.
            addVar(design,VariableType.design,"Nozzle" ,-1d,-2d, new double[] { 1d, 2d, 3d });
            addVar(design,VariableType.design,"Speed"  ,-1d,-2d, new double[] { 100d, 120d, 140d });
            addVar(design,VariableType.design,"Pressure",-1d,-2d, new double[] { 10d, 15d, 20d });
            // Null levels send the response through the continuous branch with the same two range
            // arguments.
            addVar(design,VariableType.response,"Loss",-1d,-2d, null );

            design.setType(DesignType.fullFactorial);
            design.setResolution(Resolution.fullFactorial);
            design.setReplicationCount(2);
            design.setName("Test data: Full factorial 3-level");
            design.setDescription("Example 9-1 in Montgomery");
        }

        /// <summary>
        /// Mixed full factorial preset: A with levels 10 and 20, B with three text levels, C with
        /// 1000 and 2000, and one continuous response from 0 to 100. It uses one replicate and no
        /// center points.
        /// </summary>
        public static void fullFactorial (Design design) {
            addVar(design,VariableType.design,"A", -1d, 1d, new double[] { 10d, 20d });
            addVar(design,VariableType.design,"B", new String[] { "beer", "whisky", "wine" });
            addVar(design,VariableType.design,"C", -1d, 1d, new double[] { 1000d, 2000d });
            // addVariables with a VariableType also numbers from 1, so this response is named
            // Var1.
            addVariables(design,VariableType.response,1,0d,100d);

            design.setReplicationCount(1);
            design.forceCenterPointCount(0);
            design.setType(DesignType.fullFactorial);
            design.setResolution(Resolution.fullFactorial);
            design.setAdditionalsRandomized(false, false);
            design.setName("Test data: Full factorial");
        }
        /// <summary>
        /// Sets only the type, the axial subtype, the name and zero center points; it adds no
        /// variables, so it works on whatever variables the design already has.
        /// </summary>
        public static void mixtureLattice (Design design) {
            design.setType(DesignType.mixture);
            design.mixture.type = MixtureType.axial;
            design.setName("mixtureLattice");
            design.setCenterPointCount(0);
        }

        /*
         *  Contains tests to reproduce reported bugs.
         */
        public static void bug (Design design, int bug) {
                // Every case starts from an empty variable set. After the switch, a response named
                // response is added for every case number, including numbers with no case, which
                // end up holding only that response. Cases that do not assign sampleData keep the
                // values of an earlier preset.
                design.clearAllVariables ();
                switch (bug) {
                    case -1:
                    {
                                    // Three variables from 0 to 100 in a full factorial with three
                                    // center points. The 11 stored values are loaded by
                                    // applyTestdata only if the design has at most 11 runs.
                                    int varCount = 3;
                        addVariables (design,varCount,0,100);
                                    design.setType (DesignType.fullFactorial);
                                    design.setCenterPointCount (3);
                                    design.setName ("Bug");

                                    // 0,0,0
                                    //100,0,0
                                    //  0,100,0
                                    //  0,   0,100

                                    sampleData = new double[] { 74.3, 70.1, 87.9, 96.7, 72.8, 69.7, 88.7, 97.1, 96.4, 96.8, 96.9 };        
                    }
                    break;
                    case 2215:
                    {
                                    // Add three mixture variables
                                    int varCount = 3;
                        addVariables (design, varCount, 0, 100);
                                    // Each of the three variables gets the mixture constraint
                                    // turned on and the linear one turned off before the type
                                    // becomes mixture; twelve sampleData values follow.
                                    for (int i = 0; i < varCount; i++) {
                                        Variable v = design.getVariable (VariableType.design,i);
                                        v.setConstraints (ConstraintsType.mixture, true);
                                        v.setConstraints (ConstraintsType.linear,  false);
                                    }
                                    design.setType (DesignType.mixture);
                                    design.setCenterPointCount (3);
                                    design.setName ("Bug2215");

                                    // 0,0,0
                                    //100,0,0
                                    //  0,100,0
                                    //  0,   0,100

                                    sampleData = new double[] { 4.3, 1.8, 8.5, 5.0, 7.6, 5.9, 1.0, 2.0, 3.8333, 4.8333, 5.8333, 6.8333 };
                    }
                    break;
                    case 2491:
                    {
                        // One variable of each level kind: A with text levels A, B and C, B with
                        // numeric levels 100, 2 and 3 in that order, and C continuous from -1 to
                        // 1.
                        addVar(design,VariableType.design,"A", new String[] { "A", "B", "C" });
                        addVar(design,VariableType.design,"B", new double[] { 100d, 2d, 3d });
                        addVar(design,VariableType.design,"C", -1,1);

                        // A   B   C
                        // 15  3   -1
                        // 30  6   -1
                        // 45  9   -1
                        //115 23   -1
                        //135 27   -1
                        //150 30   -1
                        //300 60   -1
                        //320 64   -1
                        //340 68   -1
                        // 15  3    1
                        // 30  6    1
                        // 45  9    1
                        //115 23    1
                        //135 27    1
                        //150 30    1
                        //300 60    1
                        //320 64    1
                        //340 68    1

                        sampleData =   new double[] { 15, 30, 45, 115, 135, 150, 300, 320,340 , 3,6,9,23,27,30,60,64,68 };
                        design.setType (DesignType.fullFactorial);
                        // The 18 stored values are loaded only into a design of at most 18 runs.
                        design.allowZeroCenterpoints (true);
                        design.setCenterPointCount (0);
                        design.setName ("Bug 2491");
                    }
                    break;
                    case 2532:
                                    {
                        // Cases 2532 and 2533 build the same design, three variables in a ccc
                        // response surface with three center points, and differ only in the name.
                        addVariables (design, 3, 0, 100);
                                    design.setType (DesignType.responseSurface);
                        design.responseSurface.type = ResponseSurfaceType.ccc;
                        design.setCenterPointCount (3);
                                    design.setName ("Bug 2532");
                    }
                    break;
                    case 2533:
                                    {
                        addVariables (design, 3, 0, 100);
                                    design.setType (DesignType.responseSurface);
                        design.responseSurface.type = ResponseSurfaceType.ccc;
                        design.setCenterPointCount (3);
                                    design.setName ("Bug 2533");
                    }
                    break;
                    case 2534:
                                    {
                        // Three variables in a d-optimal design built from 5 levels, with
                        // interactions, 16 design points and no center points.
                        addVariables (design,3,0, 100);
                                    design.setType (DesignType.doptimal);
                        design.setCenterPointCount (0);
                        design.dOptimal.processInteractions = true;
                        design.dOptimal.levelCount = 5;
                        design.dOptimal.designPoints = 16;
                                    design.setName ("Bug 2534");
                    }
                    break;
                    case 2730:
                    {
                        // Three design variables, a response R1 and one reference sample; after
                        // the switch a second response named response is added as well.
                        addVariables(design,3,0,100);
                        design.setName("Bug 2730");
                        addVar(design, VariableType.response, "R1");
                        design.setReferenceSampleCount(1);

                        design.setType(DesignType.fullFactorial);
                        design.sortRunsByIndex();
                    }
                    break;
                    case 2727:
                    {
                        // Only six design variables are added and no type is set, so the design
                        // keeps whatever type it already had.
                        addVariables(design,6,0,100);
                        design.setName("Bug 2727");

                        design.sortRunsByIndex();
                    }
                    break;
                    // Case 2535 falls through to the 2795 block, so both build a two-variable full
                    // factorial with three replicates named Bug2795. The 11 values are loaded only
                    // if the design has at most 11 runs.
                    case 2535:
                    case 2795:
                    {
                        addVariables(design, 2, -1, 1);
                        design.setType(DesignType.fullFactorial);
                        design.setReplicationCount(3);
                        design.setCenterPointCount(0);
                        design.setName("Bug2795");
                        sampleData = new double[] { 28,36,18,25,32,19,30,27,32,23,29 };
                    }
                    break;
                    case 2803:
                    {
                                    int varCount = 6;
                        addVariables (design, varCount, 0, 100);
                                    // Of the six variables, Var1 to Var4 get both the mixture and
                                    // the linear constraint, Var5 (index 4) gets only mixture, and
                                    // Var6 (index 5) gets only linear.
                                    for (int i = 0; i < varCount - 2; i++) {
                                        Variable v = design.getVariable (VariableType.design,i);
                                        v.setConstraints (ConstraintsType.mixture, true);
                                        v.setConstraints (ConstraintsType.linear,  true);
                                    }
                                    Variable v1 = design.getVariable(VariableType.design, 4);
                                    v1.setConstraints(ConstraintsType.mixture, true);
                                    v1.setConstraints(ConstraintsType.linear, false);
                                    v1 = design.getVariable(VariableType.design,5);
                                    v1.setConstraints(ConstraintsType.mixture, false);
                                    v1.setConstraints(ConstraintsType.linear, true);

                                    // D-optimal with a mixture start design, squares processed, 5
                                    // levels and 33 design points. applyTestdata loads the 12
                                    // stored values only if the run count is at most 12.
                                    design.setType (DesignType.doptimal);
                                    design.dOptimal.initialDesignType = DesignType.mixture;
                                    design.dOptimal.processSquares = true;
                                    design.dOptimal.levelCount = 5;
                                    design.dOptimal.designPoints = 33;
                                    design.setName ("Bug2803");

                                    sampleData = new double [] {4.3, 1.8, 8.5, 5.0, 7.6, 5.9, 1.0, 2.0, 3.8333, 4.8333, 5.8333, 6.8333 };
                    }
                    break;
                    case 2737:
                    {
                                    int varCount = 5;
                        addVariables (design, varCount, 0, 100);
                        // The loop starts at 3, so only Var4 and Var5 of the five variables get
                        // the mixture constraint.
                        for (int i = 3; i < varCount; i++) {
                                        Variable v = design.getVariable (VariableType.design,i);
                                        v.setConstraints (ConstraintsType.mixture, true);
                        }
                        design.setName ("Bug 2737");
                        design.setType (DesignType.fullFactorial);
                        design.sortRunsByIndex ();
                    }
                    break;
                    case 2746:
                    {
                        // A is continuous from 11 to 111, and B is a numeric category with levels
                        // 22 and 33.
                        addVar (design,VariableType.design,"A", 11.0,111.0);
                        addVar (design,VariableType.design,"B", new double[] { 22.0,33.0 });
                        design.setName ("Bug 2746");
                        design.setCenterPointCount (3);
                        design.setType (DesignType.fullFactorial);
                    }
                    break;
                    case 2600:
                    {
                                    // Add three mixture variables
                                    int varCount = 3;
                        addVariables (design, varCount, 0, 100);
                                    // All three variables are mixture-constrained for a centroid
                                    // mixture with three center points; nine values are stored.
                                    for (int i = 0; i < varCount; i++) {
                                        Variable v = design.getVariable (VariableType.design,i);
                                        v.setConstraints (ConstraintsType.mixture, true);
                                    }
                                    design.setType (DesignType.mixture);
                        design.mixture.type = MixtureType.centroid;
                                    design.setCenterPointCount (3);
                                    design.setName ("Bug 2600");
                                    sampleData = new double[] { 74.3, 70.1, 87.9, 96.7, 72.8, 69.7, 88.7, 97.1, 96.4 };
                    }
                    break;
                    case 2826:
                                    {
                        // Three continuous variables with differing ranges (18 to 81, 7.2 to 57.6
                        // and 1.8 to 12.6) in a Box-Behnken response surface with three center
                        // points.
                        addVar(design,VariableType.design,"A", 18,81);
                        addVar(design,VariableType.design,"B", 7.2, 57.6);
                        addVar(design,VariableType.design,"C", 1.8, 12.6);
                        design.setName ("Bug 2826");
                        design.setCenterPointCount (3);
                        design.setType (DesignType.responseSurface);
                        design.responseSurface.type = ResponseSurfaceType.boxBehnken;
                    }
                    break;
                    case 2944:
                                    {
                        addVariables(design, 4, 0, 100);
                        // The loop runs only for i = 3, so only Var4 of the four variables is
                        // mixture-constrained before the degree-3 lattice mixture is set.
                        for (int i = 3; i < 4; i++) {
                                        Variable v = design.getVariable (VariableType.design,i);
                                        v.setConstraints (ConstraintsType.mixture, true);
                        }
                        design.setName ("Bug 2944");
                        design.setType (DesignType.mixture);
                        design.mixture.type = MixtureType.lattice;
                        design.mixture.latticeDegree = 3;
                        design.sortRunsByIndex ();
                    }
                    break;
                    case 2949:
                    {
                        // Four variables from -1 to 1 in a fractional design; no resolution or
                        // fraction is set here.
                        addVariables (design,4,-1,1);
                        design.setType (DesignType.fractional);
                        design.setName ("Bug2949");
                    }
                    break;
                    case 2967:
                                    {
                        // Three variables with no constraints set here, placed in a degree-3
                        // lattice mixture.
                        addVariables(design, 3, 0, 100);
                        design.setName ("Bug 2967");
                        design.setType (DesignType.mixture);
                        design.mixture.type = MixtureType.lattice;
                        design.mixture.latticeDegree = 3;
                        design.sortRunsByIndex ();
                    }
                    break;
                }
                // Runs for every case number, so each preset ends with a response named response,
                // added after any response the case itself created.
                addVar (design, VariableType.response, "response");
        }

        /**
         * Utility method. Creates a multi-level full factorial test-desgin.
         */
        public static void fullFactorialMultiLevel (Design design) {
            // Does not clear the design first. Adds a text-level LIGHT, a continuous SPEED from 50
            // to 80 and a response TICKET, and sets three center points but no type. The six
            // stored values load only into a design of at most six runs.
            addVar(design,VariableType.design,"LIGHT", new String[] { "red", "yellow", "green" });
            addVar(design,VariableType.design,"SPEED", 50,80);
            addVar(design,VariableType.response,"TICKET");
            design.setCenterPointCount (3);
            design.setName ("fullFactorialMultiLevel");

            // Red   50
            // Red   70
            // Red   90
            //Orange 50
            //Orange 70
            //Orange 90
            //Green  50
            //Green  70
            //Green  90
            //    0 15 30
            //    3  6  9
            sampleData = new double[] { 3, 6, 9, 23, 27, 30 };
        }
        /// <summary>
        /// Seven mixture-constrained variables from 0 to 100 plus a response yield, in a centroid
        /// mixture without end points; the mixture subtype is assigned before the design type.
        /// </summary>
        public static void mixtureCentroid (Design design) {
                    int varCount = 7;
            addVariables (design, VariableType.design, varCount, 0, 100);
                    for (int i = 0; i < varCount; i++) {
                        Variable v = design.getVariable (VariableType.design,i);
                        v.setConstraints (ConstraintsType.mixture, true);
                    }
                    addVar (design, VariableType.response, "yield");
            design.mixture.type = MixtureType.centroid;

            design.setType (DesignType.mixture);
            design.mixture.useEndPoints = false;
            design.setName ("Test data: Mixture Centroid");
        }

        /// <summary>
        /// The same pattern with three variables in an axial mixture, with no end points and no
        /// center points.
        /// </summary>
        public static void mixtureAxial (Design design) {
        int varCount = 3;
            addVariables (design, VariableType.design, varCount, 0, 100);
        for (int i = 0; i < varCount; i++) {
            Variable v = design.getVariable (VariableType.design,i);
            v.setConstraints (ConstraintsType.mixture, true);
        }
            addVar (design, VariableType.response, "yield");

        design.setType (DesignType.mixture);
        design.mixture.type = MixtureType.axial;
        design.mixture.useEndPoints = false;
        design.setCenterPointCount (0);
        design.setName ("Test data: Mixture Axial");
    }

        /// <summary>
        /// Seven continuous design variables from 0 to 100 in a fractional design; resolution and
        /// fraction are left to Design.
        /// </summary>
        public static void fractionalFactorial (Design design) {
            addVariables (design, VariableType.design, 7, 0, 100);
            design.setType (DesignType.fractional);
            design.setName("Test data: Fractional factorial");
        }

        /**
         * More tests to identify problems
         */
        public static void fractionalFactorial_x (Design design) {
            // The same ArrayList instance, holding the strings "-1" and "1", is handed to
            // setLevels for all five variables.
            System.Collections.ArrayList lvl          = new System.Collections.ArrayList ();
            lvl.Add ("-1"); lvl.Add ("1");

            Variable var1 = new Variable();
            var1.setVariableType(VariableType.design);
            var1.setName ("Variable1");
            var1.setLevels (lvl);
            design.add(VariableType.design,var1);

            Variable var2 = new Variable();
            var2.setVariableType(VariableType.design);
            var2.setName("Variable2");
            var2.setLevels (lvl);
            design.add(VariableType.design,var2);

            Variable var3 = new Variable();
            var3.setVariableType(VariableType.design);
            var3.setName("Variable3");
            var3.setLevels (lvl);
            design.add(VariableType.design,var3);

            Variable var4 = new Variable();
            var4.setVariableType(VariableType.design);
            var4.setName("Variable4");
            var4.setLevels (lvl);
            design.add(VariableType.design,var4);

            Variable var5 = new Variable();
            var5.setVariableType(VariableType.design);
            var5.setName("Variable5");
            var5.setLevels (lvl);
            design.add(VariableType.design,var5);

            // Five two-level variables with resolution III and fractional.p set to 2.
            design.setType(DesignType.fractional);
            design.setResolution (Resolution.iii);
            design.fractional.p = 2;
            design.setName("Test data: Fractional factorial");
        }

        /// <summary>
        /// Two continuous design variables, TiCl4 from 0.6 to 0.9 and Morpholine from 3.7 to 7.3,
        /// plus a response Yield. The two-entry level list goes to the response, not to the design
        /// variables. The design is a ccc response surface aimed at optimization, with five center
        /// points.
        /// </summary>
        public static void centralComposite (Design design) {
            System.Collections.ArrayList lvl = new System.Collections.ArrayList();
            lvl.Add("-1");lvl.Add("1");
            Variable var1 = new Variable();
            var1.setVariableType(VariableType.design);
            var1.setName("TiCl4");
            var1.setLevelRange(0.6,0.9);
            design.add(VariableType.design,var1);
            Variable var2 = new Variable();
            var2.setVariableType(VariableType.design);
            var2.setName("Morpholine");
            var2.setLevelRange(3.7,7.3);
            design.add(VariableType.design,var2);

            Variable var3 = new Variable();
            var3.setVariableType(VariableType.response);
            var3.setName("Yield");
            var3.setLevels (lvl);
            design.add(VariableType.response,var3);

            design.setType (DesignType.responseSurface);
            design.setCentralCompositeType (ResponseSurfaceType.ccc);
            design.setGoal (DesignGoal.optimization);
            design.setResolution(Resolution.none);
            design.setCenterPointCount(5);
            design.setName("Test data: Central composite");
        }

        /// <summary>
        /// Adds Var1 to VarN as design variables. A non-empty levels array makes each one a numeric
        /// category; null or empty gives each a continuous range from 0 to 0.
        /// </summary>
        public static void addVariables (Design design,int varCount, double[] levels) {
            for (int i = 0; i < varCount; i++) {
                addVar(design,VariableType.design,"Var" + (i + 1), 0, 0, levels);
            }
        }

        /// <summary>
        /// Adds Var1 to VarN as design variables with the same text level names; null names leave
        /// them with no level type.
        /// </summary>
        public static void addVariables (Design design, int varCount, String[] levels) {
            for (int i = 0; i < varCount; i++) {
                addVar(design,VariableType.design,"Var" + (i + 1),levels);
            }
        }

        /**
         * Creates a series of variables.
         */
        public static void addVariables (Design design, int varCount, double low, double high) {
            // Design-variable form of the overload below.
            addVariables (design, VariableType.design, varCount, low, high);
        }

        /**
         * Creates a series of variables. VariableType is explicitly
         * given as the first parameter.
         */
        public static void addVariables (Design design, VariableType varType, int varCount, double low, double high) {
            // Adds Var1 to VarN of the given type, each continuous from low to high. Numbering
            // restarts at Var1 on every call, so tutorial case g, which calls this three times
            // with a count of 1, gets three variables all named Var1.
            for (int i = 0; i < varCount; i++) {
                addVar(design,varType,"Var" + (i + 1), low, high, null);
            }
        }

        //// TEST FUNCTIONS WHICH CAN BE USED FROM THE MENU

        /**
         * TEST -- ignore
         */
        public static void textLevelsTest (Design design) {
            // Needs at least three design variables, because indices 1 and 2 are used. It turns
            // the second and third into categories named b/B and c/C, then regenerates
            // unrandomized in value display.
            Variable var = design.getVariable (VariableType.design, 1);
            var.setLeveltype (LevelType.category);
            var.setLevelNames (new String[] { "b", "B" });
            var = design.getVariable(VariableType.design, 2);
            var.setLeveltype (LevelType.category);
            var.setLevelNames (new String[] { "c", "C" });

            design.setRandomized (false);
            design.setDisplayMode (DisplayMode.values);
            design.regenerate ();
            design.countVariables (VariableType.design);
        }


        /* Two-level MLR-test to validate residual effects in fractional factorial
         * See: http://www.runeberg.org/statistik/0157.html
         *
         * Fractional factorial (2 ^ (5 - 1) (res V)
         * 1:  45
         * 2: 100
         * 3:  45
         * 4:  75
         * 5:  96
         * 6:  65
         * 7:  60
         * 8:  80
         *
         * Effect D    5.75
         * Effect AB   4.25
         *
         * reference samples
         * r1: 20
         * r2: 27
         * r3: 13
         */
        public static XPeriment.Analyzis.Anova mlrFract (Design design) {
            // Eleven responses: per the comment above, the first eight belong to the eight runs
            // and the last three to the reference samples, written row by row into response column
            // 0.
            double[] res = new double[] { 45, 100, 45, 75, 96, 65, 60, 80, 20,27,13 };

            // Regenerates before writing the design XML to a fixed dump path, so the file reflects
            // the regenerated design.
            design.regenerate ();
            string design_data = design.ToXml ();
            Toolkit.toFile("E:\\Oblevex\\XPeriment\\dump\\design.xml",design_data);
            // Sorting by index before filling makes setResponse(i, ...) follow index order rather
            // than the randomized run order.
            design.sortRunsByIndex ();

            int i;
            for (i = 0; i < res.Length; i++) {
                design.setResponse (i, 0, res[i]);
            }

            // ANOVA on response column 0; its dump is written to a file and the object is
            // returned, which is how testRSMatrix gets its model.
            Anova     anova = new Anova (design, 0);
            anova.run ();
            Toolkit.toFile("E:\\Oblevex\\XPeriment\\dump\\mlrFract.txt",anova.dump());
            return anova;
        }

        /* Three-level MLR-test to validate residual effects in fractional factorial
         * See http://www.runeberg.org/statistik/0181.html
          */
        public static void mlrFract3Level (Design design) {
            // Fifty-four responses, filled in the order left by the steps below: regenerate, drop
            // the center points, sort by index, then turn randomization off.
            double[] res = new double[] { -35, 17, -39, -45, -65, -55, -40, 20, 15, 110, 55, 90, -10, -55, -28, 80, 110, 110, 4, -23, -30, -40, -64, -61, 31, -20, 54, -25, 24, -35, -60, -58, -67, 15, 4, -30, 75, 120, 113, 30, -44, -26, 54, 44, 135, 5, -5, -55, -30, -62, -52, 36, -31, 4 };

            design.setDisplayMode (DisplayMode.design);
            design.regenerate ();
            design.removeCenterPoints ();
            design.sortRuns (new StandardRunOrder (RunSortOrder.index));
            design.setRandomized (false);

            int     i;
            for (i = 0; i < res.Length; i++) {
                design.setResponse (i, 0, res[i]);
            }

            // Runs the ANOVA on response 0, writes its dump to a file and also displays it.
            Anova anova = new Anova (design, 0);
            anova.run ();
            Toolkit.toFile("E:\\Oblevex\\XPeriment\\dump\\mlrFract3Level.txt",anova.dump ());
            anova.display();
            Console.WriteLine ("Done!");
        }


        /* CCD example: Box, Hunter & Hunter (pp 513) */
        public static void rsmCC (Design design) {
            // Thirteen responses. The center point count is set to 5 after regenerate, and the
            // runs are sorted by index before rows 0 to 12 are filled.
            double[] res = new double[] { 76.8000031,84.9000015,56.5999985,81.3000031,73.4000015,
                69.6999969,88.6999969,98.6999969,96.4000015,96.8000031,87.5,96.0999985,90.5 };
            design.setDisplayMode (DisplayMode.design);
            design.regenerate ();
            design.setCenterPointCount (5);
            design.sortRuns (new StandardRunOrder (RunSortOrder.index));
            design.setRandomized (false);

            int     i;
            for (i = 0; i < res.Length; i++) {
                design.setResponse (i, 0, res[i]);
            }

            Anova anova = new Anova (design, 0);

            anova.run ();
            Toolkit.toFile("E:\\Oblevex\\XPeriment\\dump\\rsmCC.txt",anova.dump());
        }





        /**
         * Testing xml polynomial storing.
         */
        public static void xmltest (Design design) {
            // Serialises the design, parses it into a second Design, regenerates that one in value
            // display and serialises it again; the second XML is not kept.
            string Xml = design.ToXml();
            Design d = new Design(Xml , "Someone else");
            d.setDisplayMode(DisplayMode.values);
            d.regenerate();
            d.ToXml();
        }

        /// <summary>
        /// Runs an SVD on a fixed 4 by 2 matrix whose last two rows are zero, then prints S, U and
        /// V.
        /// </summary>
        public static void svd (Design design) {
            Matrix A = new XPeriment.Analyzis.Matrix (4, 2);
            A[0, 0] = 2; A[0, 1] = 4;
            A[1, 0] = 1; A[1, 1] = 3;
            A[2, 0] = 0; A[2, 1] = 0;
            A[3, 0] = 0; A[3, 1] = 0;
            SVD svd = new SVD (A);
            svd.run ();
            Console.WriteLine ("S:\n" + svd.getS ());
            Console.WriteLine ("U:\n" + svd.getU ());
            Console.WriteLine ("V:\n" + svd.getV ());
        }

        public static void testRSMatrix (Design design) {
            XPeriment.Analyzis.Anova anova = mlrFract (design);
            // Builds the model expression from the ANOVA that mlrFract returns, replaces each
            // design variable's id in the text with a fixed number, and evaluates the result with
            // Toolkit.eval.
            String str = design.modelExpression (null, anova.getModel (), design.getEffectNames (true), null, true);
            Console.WriteLine (str);
            // Only seven values are held, so a design with more than seven design variables makes
            // vals[i] throw IndexOutOfRangeException.
            double[] vals = new double[] { 11, 22, 33, 44, 55, 66, 77 };
            int varCount = design.countVariables (VariableType.design);
            for (int i = 0; i < varCount; i++) {
                String name = design.getVariable (VariableType.design, i).getId ();
                // String.Replace changes every occurrence of the id text, including occurrences
                // inside longer names.
                str = str.Replace (name, vals[i].ToString ());
            }

            Console.WriteLine (str);
            double res = Toolkit.eval (str);
            Console.WriteLine (res);
        }

        /// <summary>
        /// Computes the determinant and inverse of a fixed 5 by 5 matrix and discards both, so the
        /// method only checks that the calls complete.
        /// </summary>
        private static void luTest () {
            Matrix A = new Matrix (new double[,] {
            {0.814723686393179,0.0975404049994095,0.157613081677548,0.141886338627215,0.655740699156587},
              {0.905791937075619,0.278498218867048,0.970592781760616,0.421761282626275,0.0357116785741896},
              {0.126986816293506,0.546881519204984,0.957166948242946,0.915735525189067,0.849129305868777},
              {0.913375856139019,0.957506835434298,0.485375648722841,0.792207329559554,0.933993247757551},
              {0.63235924622541,0.964888535199277,0.8002804688888,0.959492426392903,0.678735154857774} });
            A.det ();
            A.inv ();
        }

        /// <summary>
        /// Writes the design's XML to a fixed path.
        /// </summary>
        internal static void testSort (Design design) {
            String outputstring = design.ToXml ();
            Toolkit.toFile ("e:\\oblevex\\xperiment\\test\\output.xml", outputstring);
        }

        /// <summary>
        /// Reads the "Memory" performance counter category and prints each of its counters under
        /// the "Memory" category.
        /// </summary>
        internal static void testMem() {
            // Reads all counters of the Memory category in one snapshot, copies out their names,
            // then opens each counter by name and prints its index, name and NextValue.
            System.Diagnostics.PerformanceCounterCategory[] cat = System.Diagnostics.PerformanceCounterCategory.GetCategories();
            System.Diagnostics.PerformanceCounterCategory c = new System.Diagnostics.PerformanceCounterCategory("Memory");
            System.Diagnostics.InstanceDataCollectionCollection data = c.ReadCategory();
            string [] keys = new string[data.Keys.Count];
            data.Keys.CopyTo(keys,0);
            for (int i=0;i<keys.Length;i++ ) {
                System.Diagnostics.PerformanceCounter pc =
                    new System.Diagnostics.PerformanceCounter("Memory",keys[i]);
                // NextValue on a newly created counter returns 0 for counters that need two
                // samples, so rate counters print 0 here.
                Console.WriteLine("\t" + i + "\t" + keys[i] + "\t" + pc.NextValue());
            }
            
        }

        private void scrap() {
        }

        /*
         *
         * Tutorial tests ...
         *
         */
        internal static void tutorial (Design design, char tut) {
            // Clears all variables first; only 'g' builds anything, so any other character leaves
            // the design with no variables.
            design.clearAllVariables ();
            switch (tut) {
                case 'g':
                {
                    int varCount = 3;
                    design.setGoal (DesignGoal.optimization);

                    // Three single calls give three variables all named Var1, with ranges 30 to
                    // 100, 0 to 70 and 0 to 70; the loop then makes them mixture variables without
                    // linear constraints.
                    addVariables (design, 1, 30, 100);
                    addVariables (design, 1, 0, 70);
                    addVariables (design, 1, 0, 70);
                    for (int i = 0; i < varCount; i++) {
                                    Variable v = design.getVariable (VariableType.design,i);
                                    v.setConstraints (ConstraintsType.mixture, true);
                                    v.setConstraints (ConstraintsType.linear,  false);
                    }
                    // Adds the response Acceptance, then sets a centroid mixture with interior
                    // points and three center points, and stores 12 values for applyTestdata.
                    addVar(design,VariableType.response,"Acceptance");
                    design.setType (DesignType.mixture);
                    design.mixture.type = MixtureType.centroid;
                                    design.mixture.useInteriorPoints = true;
                                    design.setCenterPointCount (3);
                                    design.setName ("Tutorial_g");

                                    // 0,0,0
                                    //100,0,0
                                    //  0,100,0
                                    //  0,   0,100

                                    sampleData = new double[] { 4.3, 1.8, 8.5, 5.0, 7.6, 5.9, 1.0, 2.0, 3.8333, 4.8333, 5.8333, 6.8333 };
                }
                break;
            }
        }

        /// <summary>
        /// Loads responses 1, 2, …, n into column 0 for an n-run design (4 runs get 1.0 to 4.0),
        /// prints each category level name with its index, then prints the cube plot data for AB on
        /// response 0.
        /// </summary>
        private static void testCubePlot (Design design) {
            double[] responses = new double[design.getRunCount ()];
            for (int i = 0; i<responses.Length; i++) {
                responses[i] = 1.0 * (i + 1);
            }

            design.loadResponses (0,responses);

            // Print out design information
            for (int i = 0; i < design.countVariables (VariableType.design); i++) {
                Variable var = design.getVariable (i);
                String[] names = var.getLevelNames ();
                if (names != null) {
                    for (int j = 0; j < names.Length; j++) {
                        Console.WriteLine (names[j] + "\t" + var.getLevelIndex (names[j]));
                    }
                }
            }

            Anova anova = new Anova (design, 0);

            Object[,] data = design.getCubePlotData ("AB", 0);

            Console.WriteLine (Toolkit.ToString(data));
        }
    }
}
