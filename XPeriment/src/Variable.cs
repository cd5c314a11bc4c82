using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
namespace XPeriment {
    /// <summary>
    /// Represents a variable
    /// </summary>
    public class Variable {

        private string id;
        /// <summary>
        /// The unique id of the variable in the current design
        /// </summary>
        public string getId() { return id; }

        private string name;
        /// <summary>
        /// The name of the variable
        /// </summary>
        public string getName() { return this.name; }
        public void setName(string name) { this.name = name; }

        private LevelType levelType;  //continuous or categorical
        /// <summary>
        /// The levels, can be continuous or discrete
        /// </summary>
        public LevelType getLeveltype() { return this.levelType; }
        public void setLeveltype(LevelType levelType) { this.levelType = levelType; }

        private VariableType type;
        /// <summary>
        /// The type of variable: design (input), response (output), controllable (non-designed input)
        /// </summary>
        public VariableType getVariableType() { return type; }
        public void setVariableType(VariableType type) { this.type = type; }

        private Hashtable constraints = new Hashtable();

        private ArrayList levels = new ArrayList();
        /// <summary>
        /// The discrete list of levels
        /// Levels can only be double or integer
        /// </summary>
        public ArrayList getLevels() { return this.levels; }

        private ArrayList levelNames = new ArrayList();

        private double levelMin;
        private double levelMax;

        private double fixedCenter = double.NaN;
        /// <summary>
        /// The pivot point around which screening levels emanate
        /// </summary>
        public double getFixedCenter() {
            return fixedCenter;
        }
        public void setFixedCenter(double mp) {
            fixedCenter = mp;
        }
        
        private bool randomizable = true;
        /// <summary>
        /// True if the system randomizes this variable during screening
        /// False if this variable is dependant of some external source 
        /// or some other variable
        /// </summary>
        public bool isRandomizable() { return randomizable && !isBlocked(); }
        public void setRandomizable(bool flag){ randomizable = flag; } 

        private bool dummy = false;
        /// <summary>
        /// True if this variable is a synthetic/dummy variable
        /// i.e. i is not a real variable of the system/process/formula
        /// </summary>
        public bool isDummy() { return this.dummy; }
        public void setDummy(bool flag) { dummy = flag; }
        
        private Design design;

        //these variable need to reference another variable
        //in that sense they are dependant variable
        private int refLevelIndex = -1;
        private Variable reference = null;


        public Variable() {
            //By default design
            this.type = VariableType.design;
            constraints[ConstraintsType.blocked] = false;
            constraints[ConstraintsType.linear] = false;
            constraints[ConstraintsType.mixture] = false;
        }

        internal void setDesign(Design d) {
            design = d;
        }

        internal void autoName(){
            name = id;
        }

        public void setId(String id) {
            this.id = id;
            if (name == null || name.Length == 0) {
                name = id;
            }
        }

        internal void setReference(Variable v, int level) {
            reference = v;
            refLevelIndex = level;
        }
        internal Variable getRefVar() { return reference; }
        internal int getRefLevel() { return refLevelIndex; }

        //constraint methods

        public bool isBlocked() {
            return hasConstraint(ConstraintsType.blocked);
        }

        public bool isLinear() {
            return hasConstraint(ConstraintsType.linear);
        }

        public bool isMixture() {
            return hasConstraint(ConstraintsType.mixture);
        }

        public bool hasConstraint(ConstraintsType constraint) {
            return (Boolean)constraints[constraint]; 
        }

        public bool hasConstraints() {
            return (Boolean)constraints[ConstraintsType.blocked] || (Boolean)constraints[ConstraintsType.linear] || (Boolean)constraints[ConstraintsType.mixture];
        }

        public void setConstraints(ConstraintsType constraint, bool on) {
            constraints[constraint] = on;
            if (constraint == ConstraintsType.mixture) {
                if (on) {
                    levelType = LevelType.continuous;
                }
            }
        }

        public ArrayList getConstraints() {
            ArrayList list = new ArrayList();
            if (isLinear()) {
                list.Add(ConstraintsType.linear);
            }
            if (isMixture()) {
                list.Add(ConstraintsType.mixture);
            }
            if (isBlocked()) {
                list.Add(ConstraintsType.blocked);
            }
            return list;
        }

        //level methods
        public void setLevels(ListBox.ObjectCollection newLevels) {
            levels.Clear();
            levelNames.Clear();

            //determine if there are level names
            bool hasnames = false;
            // A level counts as a name if any entry fails to convert to double; one such entry
            // turns every level into a named level.
            for (int i = 0; i < newLevels.Count; i++) {
                Object o = newLevels[i];
                bool isnum = false;
                try {
                    Convert.ToDouble(o);
                    isnum = true;
                } catch {
                    isnum = false;
                }
                hasnames |= !isnum;
            }

            // Named levels store their position as the value: 3 names give 0, 1, 2, and exactly 2
            // names give -1 and 1.
            for (int i = 0; i < newLevels.Count; i++) {
                Object o = newLevels[i];
                double index = i; //working with indexes for now
                if (hasnames) {
                    levelNames.Add(o.ToString()); //keep the name
                    if (i == 0 && newLevels.Count == 2) {
                        index = -1; //special case for 2 levels: -1 and 1
                    }
                } else {
                    // Only boxed doubles keep their own value; numeric strings such as "2.5" still
                    // fall back to their position.
                    if (o is Double) {
                        index = Convert.ToDouble(o);
                    } else {
                        index = i;
                        if (i == 0 && newLevels.Count == 2) {
                            index = -1; //special case for 2 levels: -1 and 1
                        }
                    }
                }
                levels.Add(index);
            }
        }

        /// <summary>
        /// Gets the number of levels of this variable
        /// </summary>
        public int getLevelCount() {
            int size = levels.Count;
            // A continuous variable always reports 2 levels, the range ends, even if more discrete
            // levels are stored. A variable with no levels and min different from max also reports
            // 2.
            if (levels.Count == 0 && levelMin != levelMax || levelType == LevelType.continuous) {
                size = 2; //use range (min and max)
            }
            return size;
        }

        /// <summary>
        /// Gets the level index for this level value
        /// </summary>
        public int getLevelIndex(String v) {
            int index = -1;
            if (hasLevelNames()) {
                // With level names, lookup is by name, so a numeric string matches only if it is
                // itself a name.
                index = levelNames.IndexOf(v);
            } else {
                try {
                    double n = Convert.ToDouble(v);
                    index = getLevelIndex(n);                    
                } catch (Exception e) {
                    Console.Error.WriteLine(e);
                    index = -1;
                }
            }
            return index;
        }

        public int getLevelIndex(double v) {
            int index = -1;
            if (!double.IsNaN(v)) {
                // Levels may hold boxed doubles or strings, so a miss on the double is retried
                // with its string form. NaN never matches.
                index = levels.IndexOf(v);
                if (index == -1) {
                    index = levels.IndexOf(v.ToString());
                }
            }
            return index;
        }

        /// <summary>
        /// Gets the level at this index, null if index out of bounds
        /// The level can be continuous or categorical
        /// </summary>
        public Object getLevel(int index) {
            Object level = null;
            // Out-of-range indexes return null rather than throwing.
            if (index >= 0 && index < levels.Count) {
                level = levels[index];
            }
            return level;
        }

        /// <summary>
        /// Sets the lower and upper limit of the level range
        /// </summary>
        public void setLevelRange(double min, double max) {
            //Remove custom levels
            levels.Clear();
            levelNames = new ArrayList();
            levelMin = min;
            levelMax = max;
            //Special: make the limits valid usable levels
            levels.Add(levelMin);
            levels.Add(levelMax);
        }

        public double getRangeMin() {
            double m = levelMin;

            // For categorical variables the range comes from the first stored level, not levelMin;
            // a level that is not numeric gives 0.
            if (getLeveltype() == LevelType.category) {
                try {
                    m = Convert.ToDouble(levels[0]);
                } catch (Exception e) {
                    m = 0;
                }
            }
            return m;
        }

        /// <summary>
        /// Gets the upper limit of the level range
        /// </summary>
        public double getRangeMax() {
            double m = levelMax;

            // For categorical variables the range comes from the last stored level; a level that
            // is not numeric gives the last index, e.g. 4 for 5 levels.
            if (getLeveltype() == LevelType.category) {
                try {
                    m = Convert.ToDouble(levels[levels.Count - 1]);
                } catch (Exception e) {
                    m = levels.Count - 1; ;
                }
            }
            return m;
        }
        public void setLevels(double[] levels) {
            // Arrays shorter than 2 are ignored entirely, so levels and range stay unchanged.
            if (levels.Length >= 2) {
                this.levels = new ArrayList();
                this.levelNames = new ArrayList();
                for (int i = 0; i < levels.Length; i++) {
                    this.levels.Add(levels[i]);
                }
                levelMin = Convert.ToDouble(levels[0]);
                levelMax = Convert.ToDouble(levels[levels.Length - 1]);
            }
        }
        
        public void setLevels(ArrayList levels) {
            // The list is stored by reference, so later changes by the caller show up here. With
            // fewer than 2 entries the old min and max are kept.
            this.levels = levels;
            if (levels.Count >= 2) {
                levelMin = Convert.ToDouble(levels[0]);
                levelMax = Convert.ToDouble(levels[levels.Count - 1]);
            }
        }


        public ListViewItem getViewItem(VariableType varType) {
            return getViewItem(varType, ListViewType.editor);
        }

        /// <summary>
        /// The row has 7 columns: id, name, type or randomizable flag, constraints, level count,
        /// level type, levels. Columns left unset stay null.
        /// </summary>
        public ListViewItem getViewItem(VariableType varType, ListViewType viewType) {
            Color c = SystemColors.Window;
            String[] arr = new String[7];            
            arr[0] = getId();
            arr[1] = getName();


            if (viewType == ListViewType.randomizer) {
                // The randomizer view shows the raw flag, ignoring the blocked constraint that
                // isRandomizable applies.
                if (randomizable) {
                    arr[2] = "Yes";
                } else {
                    arr[2] = "No";
                }
            } else {
                
                switch (varType) {

                    case VariableType.design: arr[2] = "Design"; break;
                    case VariableType.response: arr[2] = "Response"; break;
                    case VariableType.unControllable: arr[2] = "Non-controllable"; break;
                    default: arr[2] = "--"; break;
                }
                if (varType == VariableType.response) {
                    arr[3] = "--";
                    arr[4] = "--";
                    if (viewType == ListViewType.editor) {
                        arr[5] = "--";
                        arr[6] = "--";
                    }
                } else {
                       ArrayList constraints = getConstraints();
                    if (constraints.Count == 0) {
                        arr[3] = "--";
                    } else {
                        arr[3] = "";
                        if (isLinear()) {
                            arr[3] += "linear,";
                        }
                        if (isMixture()) {
                            arr[3] += "mixture,";
                        }
                        if (isBlocked()) {
                            arr[3] += "blocked,";
                        }
                        // Builds e.g. "linear,mixture," into "Linear,mixture": the first letter is
                        // capitalised and the trailing comma dropped.
                        String firstChar = arr[3].Substring(0, 1).ToUpper();
                        arr[3] = arr[3].Substring(1, arr[3].Length - 2); //eliminate the , at the end
                        arr[3] = firstChar + arr[3];
                    }
                    
                    if (viewType == ListViewType.editor || viewType == ListViewType.viewer) {
                        switch (levelType) {
                            case LevelType.category: arr[5] = "Category"; break;
                            case LevelType.continuous: arr[5] = "Continuous"; break;
                            default: arr[3] = "--"; break;
                        }

                        arr[6] = "";

                        if (levelType == LevelType.category) {
                            arr[4] = this.levels.Count.ToString();
                            for (int i = 0; i < levels.Count; i++) {
                                if (hasLevelNames()) {
                                    arr[6] += levelNames[i];
                                } else {
                                    arr[6] += levels[i];
                                }
                                if (i < levels.Count - 1) {
                                    arr[6] += "; ";
                                }
                            }
                        } else {
                            arr[4] = "--";
                            // Continuous levels show as the range, e.g. "0 ... 10", regardless of
                            // stored discrete levels.
                            arr[6] = levelMin + " ... " + levelMax;
                        }
                    }
                }
                c = Color.White;
                if (varType == VariableType.response) {
                    c = Color.LightGray;
                } else if (varType == VariableType.unControllable) {
                    c = Color.Gray;
                }
            }

            // The tag holds the id so handlers can find the variable from the selected row.
            ListViewItem lvi = new ListViewItem(arr, -1, Color.Empty, c, null);
            lvi.Tag = getId();
            return lvi;
        }

        public bool hasLevelNames() {
            return this.levelNames != null && this.levelNames.Count > 0;
        }

        public String[] getLevelNames() {
            String[] names = null;
            if (hasLevelNames()) {
                // Returns null, not an empty array, when there are no names.
                names = (String[])levelNames.ToArray(typeof(String));
            }
            return names;
        }

        /// <summary>
        /// Gets the middle category value, using the index as the reference
        /// takes into account the offset and the number of valid values.
        /// if the number of valid values is odd i.e. 3 or 5, then the
        /// middle value will be the second or the third respectively
        /// if the number of valid values is even i.e. 6 or 8, then the
        /// middle value will be the fourth or the fifth respectively.
        /// </summary>
        public double getMiddleCategory(DisplayMode mode, int offset) {
            double middle = 0 + offset;
            // Index is Count/2 truncated plus offset: 5 levels with offset 0 give index 2, the
            // third level; 6 levels give index 3, the fourth.
            int index = ((int)(this.levels.Count / 2.0)) + offset;

            middle = Toolkit.toDouble(getLevel(index));
            return middle;
        }

        public double getFirstCategory(DisplayMode mode) {
            // In any mode other than values this returns -1.
            double first = -1;
            if (mode == DisplayMode.values) {
                first = Toolkit.toDouble(getLevel(0));
            } 
            return first;
        }

        public double getLastCategory(DisplayMode mode) {
            // In any mode other than values this returns the last index, e.g. 3 for 4 levels.
            double last = (levels.Count - 1);

            if (mode == DisplayMode.values) {
                last = Toolkit.toDouble(getLevel((int)last));
            }
            return last;
        }


        public void setLevelNames(System.Collections.ArrayList names) {
            // Only names are replaced; levels are left as they are, so the two lists can differ in
            // length.
            this.levelNames = names;
        }

        public void setLevelNames(String[] names) {
            this.levelNames = new ArrayList();
            this.levels = new ArrayList();
            if (names != null) {                
                for (int i = 0; i < names.Length; i++) {
                    levelNames.Add(names[i]);
                    // Same numbering as setLevels: 2 names give -1 and 1, otherwise 0, 1, 2 and so
                    // on.
                    if (i == 0 && names.Length == 2) {
                        levels.Add(-1.0);
                    } else {
                        levels.Add((double)i);
                    }
                }
            }
        }


        public static ArrayList steppedLevels(double min, double max, int count) {
            ArrayList list = new ArrayList();
            // A count of 2 or less always yields just min and max.
            if (count <= 2) {
                list.Add(min);
                list.Add(max);
            } else {
                // Example: min 0, max 10, count 5 gives step 2.5 and levels 0, 2.5, 5, 7.5, 10.
                // Repeated addition can leave small rounding error in later values.
                double step = (max - min) / (count - 1);
                double val = min;
                for (int i = 0; i < count; i++) {
                    list.Add(val);
                    val += step;
                }
            }
            return list;
        }


        /// <summary>
        /// Transform a value, using 2 ranges
        /// </summary>
        public static double convert(double value, double low1, double high1, double low2, double high2) {
            //NewValue = (((OldValue - OldMin) * (NewMax - NewMin)) / (OldMax - OldMin)) + NewMin
            //OldRange = (OldMax - OldMin)  
            //NewRange = (NewMax - NewMin)  
            //NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin
            double oldRange = high1 - low1;
            double newRange = high2 - low2;
            // Example: 5 in 0..10 mapped onto -1..1 gives 0.5 * 2 - 1 = 0. An equal low1 and high1
            // divide by zero.
            double normalizedValue = (value - low1) / oldRange;
            double newValue = newRange * normalizedValue + low2;
            return newValue;
        }


        /// <summary>
        /// Returns the string used to store this variable
        /// </summary>
        public override string ToString() {
            string result = this.id + "\t" + this.name;
            // Only design variables write constraints and levels; the others store id and name
            // alone.
            if (this.type == VariableType.design) {
                result += "\t" + Toolkit.ToString(this.getConstraints(), false);
                result += "\t" + Toolkit.ToString(this.levels, false);
            }
            result += "\n";
            return result;
        }
    }
}
