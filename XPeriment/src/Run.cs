/*
 * Represents one row of an experimental design. The row holds a combination of factor settings,
 * per-response values, optional samples and estimates, and the index, order, block, repetition and
 * random positions that place it in the run list. The combination holds either coded levels or
 * real factor values, depending on the design's display mode, and switchToLevels and
 * switchToValues convert it in place. Several methods pair combination slot Length-1-i with design
 * variable i. code() builds a label from the design and run type and caches it in runCode, and a
 * locked non-empty code is reused instead. Indexers evaluate single factors, interaction products
 * and signed sums of terms, and getViewItem renders the run as a ListView row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
	public class Run
	{
		/// <summary>
		/// Position of the run in the design's run list; simpleCode, the center-point code and the
		/// reference code all derive their numbers from it.
		/// </summary>
		private long index;
		private long order;
		/// <summary>
		/// Factor settings, one slot per design variable; they are coded levels or real values
		/// depending on the design's display mode.
		/// </summary>
		private double[] combination;
		/// <summary>
		/// One value per response variable, sized by the design-bound constructor; setResponseCount
		/// resizes it and setResponses copies into it.
		/// </summary>
		private double[] responses;
		private Sample[] samples;
		private ArrayList variables;
		private string runCode;
		/// <summary>
		/// When set and runCode is non-empty, code() returns the stored runCode instead of
		/// regenerating it.
		/// </summary>
		private bool codeLocked;
		private int variableCount;
		private int blockIndex;
		private long repititionIndex;
		private int randomIndex;
		private bool errorTerm;
		/// <summary>
		/// Makes the replication suffix appear in generated codes even when repititionIndex is 0.
		/// </summary>
		private bool replicated = false;
		private RunType type;
		private Design design = null;
		/// <summary>
		/// Created on the first setEstimate call and keyed by response index.
		/// </summary>
		private Hashtable estimates = null;

		/// <summary>
		/// Builds a run with one zero-filled combination slot and no design; variables, responses
		/// and samples stay null here.
		/// </summary>
		public Run()
		{
			setVariableCount(1);
			setRepititionIndex(0);
			setBlockIndex(0);
			setRandomIndex (0);
			setIndex(-1);
			setOrder(0);
			setType(RunType.design);
			codeLocked = false;
		}

		/// <summary>
		/// Takes the design variables from d and allocates a zero-filled combination of matching
		/// length; index and randomIndex keep their default of 0.
		/// </summary>
		public Run(Design d)
		{
			this.design = d;
			this.variables = design.getVariables (VariableType.design);
			setVariableCount(variables.Count);
			responses = new double[design.countVariables(VariableType.response)];
			setRepititionIndex(0);
			setBlockIndex(0);
			setOrder(0);
			setType(RunType.design);
			codeLocked = false;
		}

		public Design getDesign()
		{
			return design;
		}

		public Run replicate()
		{
			return replicate(-1);
		}

		public Run replicate(long newIndex)
		{
			return replicate(newIndex,-1);
		}

		/// <summary>
		/// Passing -1 for either argument keeps this run's value. When a new repetition index is
		/// given, this source run is marked replicated before the flag is copied, so both runs
		/// carry it. For example, replicate(5, 2) yields index 5 and repetition 2, with both runs
		/// marked replicated.
		/// </summary>
		public Run replicate(long newIndex, long newRepititionIndex)
		{
			Run run = new Run (design);
			if (newIndex == -1) {
				run.setIndex (index);
			} else {
				run.setIndex (newIndex);
			}

			run.setVariableCount (variableCount);
			run.setBlockIndex (blockIndex);
			run.setOrder (getOrder());
			if (newRepititionIndex == -1) {
				run.setRepititionIndex (repititionIndex);
			} else {
				run.setRepititionIndex (newRepititionIndex);
				replicated = true;
			}

			run.setReplicated(replicated);
			// The raw type is copied rather than getType(), so types that getType folds into
			// design survive replication.
			run.setType (internalType());

			run.setErrorTerm (errorTerm);

			// Combination values are copied element by element, so editing the replica does not
			// change this run.
			double[] cmb = new double[combination.Length];
			for (int i = 0; i < combination.Length; i++) {
				cmb[i] = combination[i];
			}

			// The variables list is passed by reference and is shared between the two runs.
			run.setVariables(getVariables());
			run.setCombination (cmb);

			if (samples != null) {
				Sample[] vals = new Sample[samples.Length];
				for (int i = 0; i < samples.Length; i++) {
					vals[i] = samples[i].copy();
				}

				run.setSamples (vals);
			}

			// setResponses copies into the array the new run's constructor allocated, and only
			// when the lengths fit.
			run.setResponses (responses);
			run.setCode (runCode, codeLocked);

			return run;
		}

		public bool isReplicated()
		{
			return replicated;
		}

		public void setReplicated(bool r)
		{
			replicated = r;
		}

		public int size()
		{
			return 0;
		}

		public long getIndex()
		{
			return index;
		}

		public void setIndex(long idx)
		{
			this.index = idx;
		}

		/// <summary>
		/// Sets the (internal) type of the run.  By internal we designate that the method is just for use by other classes and
		/// not for normal purposes.
		/// </summary>
		/// <param name="type"></param>
		public void setType(RunType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Returns the (internal) type of this run.  By internal, we designate that the type is used by other classes and
		/// that this method is not for normal usage.
		/// </summary>
		/// <returns></returns>
		public RunType internalType()
		{
			return type;
		}

		/// <summary>
		/// Returns the type of this run.
		/// </summary>
		/// <returns></returns>
		public RunType getType()
		{
			// Any type other than center or reference is reported as design; internalType returns
			// the stored value unchanged.
			RunType t = RunType.design;
			if (type == RunType.center) {
				t = RunType.center;
			}
			if (type == RunType.reference) {
				t = RunType.reference;
			}

			return t;
		}

		internal string getCombinationString()
		{
			return getCombinationString(true);
		}

		/// <summary>
		/// Joins the values of the array Toolkit.reverse returns, each rounded to 5 decimals, with
		/// ':' and optionally wraps them in parentheses; a null combination gives "()" or "".
		/// </summary>
		internal string getCombinationString(bool useParanthesis)
		{
			string s = "";
			if (useParanthesis) {
				s += "(";
			}

			if (combination != null)
			{
				double[] c = Toolkit.reverse(combination);
				for (int i = 0; i < c.Length; i++) {
					s += Math.Round(c[i],5);
					if (i < c.Length - 1) {
						s += ":";
					}
				}
			}

			if (useParanthesis) {
				s += ")";
			}

			return s;
		}

		/// <summary>
		/// Returns the combination.
		/// </summary>
		/// <returns></returns>
		public double[] getCombination()
		{
			return combination;
		}

		public Sample[] getSamples()
		{
			return samples;
		}

		public double[] getResponses()
		{
			return responses;
		}

		/// <summary>
		/// Sets the combination.
		/// </summary>
		/// <param name="c"></param>
		public void setCombination(double[] c)
		{
			combination = c;
		}

		/// <summary>
		/// Center runs take centerPoints[i]. Otherwise a coded -1 picks lows[i] and 1 picks
		/// highs[i]. Any other coded value leaves 0 in that slot. The loop length comes from lows,
		/// so all three arrays and the combination need at least that many entries.
		/// </summary>
		public double[] getCombination(double[] lows, double[] highs, double[] centerPoints)
		{
			double[] v = new double[lows.Length];
			for (int i = 0; i < lows.Length; i++) {
				if (internalType() == RunType.center) {
					v[i] = centerPoints[i];
				}
				else if (combination[i] == -1) {
					v[i] = lows[i];
				}
				else if (combination[i] == 1) {
					v[i] = highs[i];
				}
			}

			return v;
		}

		public int getFactorCount()
		{
			return variableCount;
		}

		public ArrayList getVariables()
		{
			return variables;
		}

		public void setVariables(ArrayList variables)
		{
			this.variables = variables;
		}

		/// <summary>
		/// Reallocates the combination, so any previous settings are lost and every slot becomes 0.
		/// </summary>
		public void setVariableCount(int variableCount)
		{
			this.variableCount = variableCount;
			combination = new double[variableCount];
		}

		/// <summary>
		/// Level texts are parsed by levelValue and truncated to int, and the midpoint uses integer
		/// division. For example, levels 10..15 give lo 10 and x 5, so the slot is set to 10 + 2 =
		/// 12.
		/// </summary>
		public void setMid(int i)
		{
			Variable var = (Variable)variables[i];
			int levelCount = var.getLevelCount();
			int hi = (int)levelValue (var, levelCount - 1);
			int lo = (int)levelValue(var, 0);
			int x  = hi - lo;

			set(i, lo+x/2);
		}

		public void setLow(int i)
		{
			Variable var = (Variable)variables[i];
			set (i, var.getRangeMin());
		}

		public void setHigh(int i)
		{
			Variable var = (Variable)variables[i];
			int levelCount = var.getLevelCount();
			set(i,var.getRangeMax());
		}

		/// <summary>
		/// Indexes at or beyond variableCount are ignored; only the upper bound is checked.
		/// </summary>
		public void set(int i, double v)
		{
			if (i < variableCount)
			{
				combination[i] = v;
			}
		}

		/// <summary>
		/// Returns 0 for indexes at or beyond variableCount, which makes product() yield 0 for
		/// letters that map past the end.
		/// </summary>
		public double get(int i)
		{
			double v = 0;
			if (i < variableCount)
			{
				v = combination[i];
			}

			return v;
		}

		/// <summary>
		/// Replaces the combination with a fresh array of v's length; variableCount is not updated.
		/// </summary>
		public void copy(short[] v)
		{
			combination = new double[v.Length];
			for (int i = 0; i < v.Length; i++) {
				combination[i] = v[i];
			}
		}

		public int getBlockIndex()
		{
			return blockIndex;
		}

		public void setBlockIndex(int index)
		{
			blockIndex = index;
		}

		public long getOrder()
		{
			return order;
		}

		public void setOrder(long order)
		{
			this.order = order;
		}

		public long getRepititionIndex()
		{
			return repititionIndex;
		}

		public void setRepititionIndex(long index)
		{
			repititionIndex = index;
		}

		public int getRandomIndex()
		{
			return randomIndex;
		}

		public void setRandomIndex(int index)
		{
			randomIndex = index;
		}


		/// <summary>
		/// Multiplies the values of the factors named by the letters. Each letter's Toolkit.toIndex
		/// position is counted from the end of the combination. For example, with variableCount 3,
		/// a letter whose toIndex is 0 reads slot 2.
		/// </summary>
		public double product(char[] effects)
		{
			double v = 1;
			for (int i = 0; i < effects.Length; i++) {
				int actualIndex = variableCount - Toolkit.toIndex(effects[i]) - 1;
				v *= get(actualIndex);
			}

			return v;
		}

		public double sum()
		{
			double v = 0;
			for (int i = 0; i < combination.Length; i++) {
				v += this.get(i);
			}
			return v;
		}

		/// <summary>
		/// Builds a mixed-radix number whose base is the design's largest level count. The digit
		/// for factor i is the position j of the level equal to combination[i], and the first
		/// factor is the most significant digit. For example, with base 3, level positions 2 and 1
		/// give 2*3 + 1 = 7. A value matching no level adds nothing.
		/// </summary>
		public int key()
		{
			double key = 0;
			double sz = design.getMaxLevelCount();
			for (int i = 0; i < combination.Length; i++) {
				Variable var = (Variable)variables[i];
				for (int j = 0; j < var.getLevelCount(); j++) {
					if (combination[i] == Toolkit.toDouble(var.getLevel(j))) {
						key += j * Math.Pow (sz, combination.Length - i - 1);
					}
				}
			}
			return (int)key;
		}

		/// <summary>
		/// Scans from the last slot backwards, and the returned position is counted from the end;
		/// -1 means not found. For example, {5,7,5} searched for 7 returns 1.
		/// </summary>
		public int firstIndexOf(double value)
		{
			int v = 0;
			bool found = false;

			while (v < combination.Length && !found)
			{
				found = (combination[combination.Length - v - 1] == value);
				if (!found) {
					v++;
				}
			}

			if (!found)
			{
				v = -1;
			}

			return v;
		}

		public int count(double value)
		{
			int c = 0;
			for (int i = 0; i < combination.Length; i++)
			{
				if (value == combination[combination.Length-i-1])
				{
					c++;
				}
			}

			return c;
		}

		internal bool match(Run run)
		{
			return match(run, run.getDesign().getMainEffects());
		}

		/// <summary>
		/// Both runs need the same number of factors as effects. If the two designs display
		/// differently, the other run is temporarily switched into this design's mode and switched
		/// back afterwards, so its combination is modified during the comparison. Each effect code
		/// is evaluated through the string indexer on this run and compared with the other run's
		/// slot taken from the end.
		/// </summary>
		internal bool match(Run run, string[] effects)
		{
			double[] combo = run.getCombination();
			bool match = effects.Length == combo.Length;
			bool diffMode = (design.getDisplayMode () != run.getDesign ().getDisplayMode ());
			if (diffMode) {
				if (design.getDisplayMode () == DisplayMode.values) {
					run.switchToValues ();
				} else {
					run.switchToLevels ();
				}

				combo = run.getCombination ();
			}

			for (int i = 0; i < effects.Length; i++) {
				string code = (string)effects [i];
				string rc = effects [effects.Length - i - 1];
				int idx = effects.Length - i - 1;
				match = match && ((this[code]) == (run[idx]));
			}

			if (diffMode) {
				if (design.getDisplayMode () == DisplayMode.values) {
					run.switchToLevels ();
				} else {
					run.switchToValues ();
				}
			}
			return match;
		}

		/// <summary>
		/// The base is fixed at 2 after the first assignment. Factor variables[index] contributes
		/// 2^index times its level position, with index counted from the end. In levels mode the
		/// coded value is first mapped back through Variable.convert over the span cLo..1 and the
		/// variable's range. cLo is 0 for category variables with more than two levels and -1
		/// otherwise.
		/// </summary>
		public int combinatorialSum(bool useCodedValues)
		{
			int v = 0;
			int sz = design.getMaxLevelCount ();
			sz = 2;
			for (int i = 0; i < combination.Length; i++) {
				int index = combination.Length - i - 1;
				Variable d = (Variable)variables [index];
				double value = this [i];
				int levelIndex = d.getLevelIndex (value);

				if (design.getDisplayMode() == DisplayMode.levels) {
					double cLo = -1;
					if (d.getLeveltype() == LevelType.category
						&& d.getLevelCount() > 2)
					{
						cLo = 0;
					}

					levelIndex = d.getLevelIndex(Variable.convert(value,cLo,1,d.getRangeMin(),d.getRangeMax()));
				}

				v+= (int)(Math.Pow(sz, index) * levelIndex);
			}
			return v;
		}

		public int combinatorialSum()
		{
			return this.combinatorialSum(false);
		}

		/// <summary>
		/// Produces a binary code where factor i adds 2^(n-i-1) when cmb[i] equals its variable's
		/// second level. In levels mode that second level is replaced by its level position, with
		/// position 0 becoming -1. For example, n = 3 with the first and last factors at that level
		/// gives 4 + 1 = 5.
		/// </summary>
		public static int combinatorialSum(double[] cmb, ArrayList vars, Design design)
		{
			int value = 0;
			for (int i = 0; i < cmb.Length; i++)
			{
				Variable v = (Variable)vars[i];
				double hi = Convert.ToDouble(v.getLevels()[1]);
				if (design.getDisplayMode() == DisplayMode.levels) {
					int levelIndex = v.getLevelIndex(hi);
					if (levelIndex == 0)
					{
						levelIndex = -1;
					}

					hi = levelIndex;
				}

				if (cmb[i] == hi)
				{
					value += (int)Math.Pow(2,1*(cmb.Length-i-1));
				}
			}

			return value;
		}

		/// <summary>
		/// Returns 0 for an index outside the variables list.
		/// </summary>
		private int getLevelCount(int idx)
		{
			int c = 0;
			if (idx >= 0 && idx < variables.Count) {
				Variable v = (Variable)variables [idx];
				c = v.getLevelCount ();
			}

			return c;
		}

		/// <summary>
		/// True when every variable has as many levels as the first one; an empty list also gives
		/// true.
		/// </summary>
		public bool singleLevel()
		{
			bool single = true;
			for (int i = 0; i < variables.Count; i++) {
				single = single && (getLevelCount(i) == getLevelCount(0));
			}

			return single;
		}

		/// <summary>
		/// Designs where every variable has two levels get letter notation: the Toolkit.toTextName
		/// name of each factor at its high setting, or "(1)" if none is high. In levels mode, high
		/// means a coded value of 1; in values mode, it means above the first level. Names are
		/// prepended, so later slots end up first. Replication appends the repetition+1 padded to
		/// two digits with no separator, for example "ab02". Other designs use simpleCode.
		/// </summary>
		private string fullFactorialCode(bool ignoreReplication)
		{
			int nLevels = getLevelCount(0);
			string rc = "";
			if (nLevels > 0) {
				bool twoLevelDesign = singleLevel() && nLevels == 2 && design.getMaxLevelCount() == 2;
				if (twoLevelDesign) {
					rc = "";
					bool[] used = new bool[combination.Length];
					for (int i = 0; i < combination.Length; i ++) {
						if (design.getDisplayMode () == DisplayMode.levels) {
							used [i] = (Math.Abs (combination [i] - 1) < double.Epsilon);
						} else {
							int idx1 = combination.Length - i - 1;
							Variable vr1 = (Variable)(variables [idx1]);
							double dLO = Convert.ToDouble (vr1.getLevels () [1]);
							used [i] = combination [i] > Convert.ToDouble (vr1.getLevels () [0]);
						}
					}

					for (int i = 0; i < combination.Length; i++) {
						if (used [i]) {
							rc = Toolkit.toTextName (combination.Length - i - 1, (short)combination.Length) + rc;
						}
					}

					if (rc.Length == 0) {
						rc = "(1)";
					}

					if ((repititionIndex > 0 || replicated) && !ignoreReplication) {
						rc += (getRepititionIndex () + 1).ToString ().PadLeft (2, '0');
					}
				} else {
					rc = simpleCode (design.getInitialRunCount ());
				}
			}
			return rc.ToLower();
		}

		/// <summary>
		/// Maps index into 1..period by taking index mod period and turning a remainder of 0 into
		/// period. For example, with period 8, index 16 gives "8" and index 9 gives "1". A period
		/// of 0 gives "0". Replicated runs get "_" plus the repetition+1 padded to two digits.
		/// </summary>
		private string simpleCode(int period)
		{
			string rc = "";
			long val = 0;
			if (period != 0) {
				val = (index % period);
				if (val == 0) {
					val = period;
				}
			}
			rc = val.ToString ();
			if (repititionIndex > 0 || replicated) {
				rc = rc + "_" + (getRepititionIndex () + 1).ToString ().PadLeft (2, '0');
			}

			return rc;
		}

		private string centralCompositeCode()
		{
			return simpleCode (design.getInitialRunCount ());
		}

		private string boxBehnkenCode()
		{
			return simpleCode (design.getInitialRunCount ());
		}

		public string code()
		{
			return code(false,null);
		}

		public string code(string factor)
		{
			return code(false,factor);
		}
		public string code(bool ignoreReplication)
		{
			return code (ignoreReplication, null);
		}


		/// <summary>
		/// Regenerates the code unless it is locked and non-empty, and stores the generated code in
		/// runCode. The center-point number is index minus cpAndrefsCount minus the reference
		/// count. For example, with a run count of 12, 2 center points and no references, index 11
		/// gives "cp01". Only the factorial design types get the factor merged in through Pattern.
		/// Any other design type gets "s" plus index+1.
		/// </summary>
		public string code(bool ignoreReplication, string factor)
		{
			string rc = "";

			if (!codeLocked || runCode == null || runCode.Length == 0) {
				bool addFactorCode = false;
				int cpAndrefsCount = design.getRunCount() - design.getCenterPointCount() - design.getReferenceSampleCount();

				if (internalType () == RunType.center) {
					int cpIndex = (int)(index - cpAndrefsCount - design.getReferenceSampleCount());
					rc = "cp" + cpIndex.ToString ().PadLeft (2, '0');
				} else if (internalType () == RunType.reference) {
					// References are kept apart from the runs getRunCount counts, and the generator
					// indexes them from getRunCount() on, so the first one is ref01.
					int refIndex = (int)(index - design.getRunCount() + 1);
					rc = "ref" + refIndex.ToString ().PadLeft (2, '0');
				} else {
				
					DesignType dt = design.getType ();

					switch (dt) {
					case DesignType.fractional:
					case DesignType.fullFactorial:
						rc = fullFactorialCode (ignoreReplication);
						addFactorCode = true;
						break;
					case DesignType.plackettBurman:
						// Plackett-Burman codes repeat every run count divided by the replication
						// count.
						rc = simpleCode (design.getRunCount () / design.getReplicationCount ());
						break;
					case DesignType.responseSurface:
						rc = centralCompositeCode ();
						break;
					default:
						rc = "s" + (getIndex () + 1).ToString ().PadLeft (2, '0');
						break;
					}
				}

				if (factor != null) {
					if (addFactorCode) {
						Pattern p = new Pattern (rc.ToUpper ());
						p.add (factor);
						rc = p.ToString ().ToLower ();
					}
				}

				runCode = rc;


			} else {
				rc = runCode;
				// A locked code gets "_" plus the unpadded repetition+1 when the design has more
				// than one replicate.
				if (!ignoreReplication &&  design.getReplicationCount () > 1) {
					rc += "_" + (getRepititionIndex () + 1);
				}
			}
			return rc;
		}

		/// <summary>
		/// Pads i to the digit count of the design's run count, floor(log10) + 1. For example, a
		/// run count of 120 gives 3 digits, so i = 7 appends "007"; a run count of 10 gives 2
		/// digits.
		/// </summary>
		public void setCode(string code, int i, bool locked)
		{
			int largest = design.getRunCount();
			int numDigits = 1;
			if (largest > 1) {
				numDigits = (int)(Math.Log10 (largest) + 1);
			}

			this.setCode (code + i.ToString().PadLeft(numDigits,'0'), locked);
		}

		public void unlockCode()
		{
			codeLocked = false;
		}

		public void setCode(string code, bool locked)
		{
			this.runCode = code;
			this.codeLocked = locked;
		}
		public void setCode(string code)
		{
			setCode (code, false);
		}

		public bool runCodeIsLocked()
		{
			return this.codeLocked;
		}

		/// <summary>
		/// Returns null for an out-of-range index; samples must already exist.
		/// </summary>
		public Sample getSample(int idx)
		{
			Sample var = null;
			if (idx >= 0 && idx < samples.Length) {
				var = samples [idx];
			}

			return var;
		}

		/// <summary>
		/// Tab-separated dump of the code (with "(1)" shown as "(I)"), the repetition, random and
		/// run indexes, order, the combination in parentheses, and the responses; calling code()
		/// also refreshes the cached runCode.
		/// </summary>
		public override string ToString()
		{
			string rc = "";
			if (code () == "(1)") {
				rc = "(I)";
			} else {
				rc = code();
			}

			int i;
			rc = rc + "\t" + repititionIndex + "\t" + randomIndex + "\t" + index + "\t" + order + "\t(\t" + Toolkit.ToString(Toolkit.reverse(combination), false) + "\t)\t";
			for (i = 0; i < responses.Length; i++) {
				rc = rc + responses [i];
				if (i < responses.Length - 1) {
					rc += "\t";
				}
			}
			return rc;
		}

		public int getSampleCount()
		{
			int c = 0;
			if (samples != null) {
				c = samples.Length;
			}

			return c;
		}

		/// <summary>
		/// Allocates c empty slots and discards the previous samples.
		/// </summary>
		public void setSampleCount(int c)
		{
			samples = new Sample[c];
		}

		public void setSamples(Sample[] s)
		{
			this.samples = s;
		}

		public void setSample(int index, Sample s)
		{
			if (index >= 0 && index < samples.Length) {
				samples [index] = s;
			}
		}

		public void setErrorTerm(bool flag)
		{
			errorTerm = flag;
		}

		public bool isErrorTerm()
		{
			return errorTerm;
		}

		/// <summary>
		/// Parses the level's text as a float; when parsing throws FormatException, the message is
		/// printed and the level position itself is returned. For example, a non-numeric level at
		/// position 0 yields 0.
		/// </summary>
		private float levelValue(Variable var, int level)
		{
			float sz = level;
			string s;
			s = var.getLevels()[level].ToString();
			try
			{
				sz = Convert.ToSingle(s);
			}
			catch (FormatException e)
			{
				Console.WriteLine(e.Message);
			}

			return sz;
		}

		public void addSample(Sample s)
		{

		}


		/// <summary>
		/// Generates a sample array of the same length as the combination array.
		/// </summary>
		public void generateSamples()
		{
			double[] cmb = this.getCombination();
			int len = cmb.Length;
			if (len > 0)
			{
				samples = new Sample[len];
				for (int i = 0; i < len; i++) {
					samples[i] = new Sample();
				}

				for (int i = 0; i < len; i++)
				{
					samples[i].value = cmb[i];
				}
			}
		}

		public ListViewItem getViewItem(bool includeIndex)
		{
			return getViewItem(includeIndex,false);
		}

		/// <summary>
		/// Columns are the code, then the optional index, the optional randomIndex+1, then one
		/// column per design variable. Samples are regenerated first, and column i reads sample
		/// Length-1-i, so it shows design variable i. With level names in values mode, the value is
		/// truncated and clamped to the name range. For example, 3.7 with three names shows the
		/// last one. The Tag links the row back to this run.
		/// </summary>
		public ListViewItem getViewItem(bool includeIndex, bool includeRandomIndex)
		{
			Color c = System.Drawing.SystemColors.Window;
			int len = variableCount + 1;
			if (includeIndex) {
				len++;
			}

			if (includeRandomIndex) {
				len++;
			}
			string[] row = new string[len];
			row[0] = code();

			int rowIndex = 1;
			if (includeIndex) {
				row[1] = index.ToString();
				rowIndex++;
			}

			if (includeRandomIndex) {
				row [rowIndex] = (randomIndex + 1).ToString ();
				rowIndex++;
			}

			double[] cmb = getCombination();

			generateSamples();
			if (samples != null)
			{
				for (int i = 0; i < samples.Length; i++)
				{
					Variable v = design.getVariable(VariableType.design, i);
					if (v == null) {
						row [i + rowIndex] = "--";
					} else {
						if (v.hasLevelNames () && design.getDisplayMode () == DisplayMode.values) {
							int j = (int)samples [samples.Length - i - 1].value;
							j = Math.Max (j, 0);
							j = Math.Min (j, v.getLevelNames ().Length - 1);
							row [i + rowIndex] = v.getLevelNames () [j];
						} else {
							String fmt = "{0:#0.0000}";
							String numStr = String.Format (fmt, samples [samples.Length - i - 1].value);
							row [i + rowIndex] = numStr;
						}
					}
				}
			}
			ListViewItem lvr = new ListViewItem(row,-1, System.Drawing.Color.Empty, c, null);
			lvr.Tag = this;

			return lvr;
		}

		/// <summary>
		/// Rebuilds the combination without slot idx; variableCount is not adjusted.
		/// </summary>
		public void deleteCombinationEntry(int idx)
		{
			ArrayList cmb = new ArrayList();
			for (int i = 0; i < combination.Length; i++) {
				if (i != idx) {
					cmb.Add(combination[i]);
				}
			}

			combination = (double[])cmb.ToArray(typeof(double));
		}

		/// <summary>
		/// Returns double.MinValue when the index is past the last response.
		/// </summary>
		public double getResponse(int index)
		{
			double v = double.MinValue;
			if (index < responses.Length) {
				v = responses[index];
			}

			return v;
		}

		/// <summary>
		/// Copies only when values has at least as many entries as responses; extra values are
		/// ignored, and shorter input changes nothing.
		/// </summary>
		public void setResponses(double[] values)
		{
			if (values != null && values.Length >= responses.Length) {
				for (int i = 0; i < responses.Length; i++) {
					responses [i] = values [i];
				}
			}
		}

		public void setResponse(int index, double value)
		{
			if (index < responses.Length) {
				responses [index] = value;
			}
		}

		/// <summary>
		/// Converts in place from real values to coded levels. Center runs become 0.5 for mixtures
		/// and 0 otherwise. Mixture percentages are divided by 100. Design variable i is read from
		/// and written to the slot counted from the end, so each slot is converted once. Continuous
		/// variables are mapped from their range onto the design limits.
		/// </summary>
		public void switchToLevels()
		{
			for (int i = 0; i < combination.Length; i++)
			{

				if (internalType () == RunType.center) {

					if (design.getType () == DesignType.mixture) {
						set (i, 0.5);
					} else {
						set (i, 0);
					}
				} else {
					if (design.getType () == DesignType.mixture) {
						
						combination [i] = combination[i] / 100;
					} else {
						Variable v = design.getVariable (VariableType.design, i);
						ArrayList lvls = v.getLevels ();
						int index = combination.Length - i - 1;
						double value = get (index);

						if (v.getLeveltype () == LevelType.category) {

							int levelIndex = 0;
							bool match = false;
							// Finds the category level within 1e-5. For factorial types, variables
							// with more than two levels shift positions down by one, so 0,1,2
							// become -1,0,1. In two-level designs, position 0 becomes -1. An
							// unmatched value is written back unchanged.
							while (levelIndex < lvls.Count && !match) {
								double cv = Toolkit.toDouble (v.getLevel (levelIndex));
								match = Math.Abs (value - cv) < 0.00001;
								if (!match) {
									levelIndex++;
								}
							}

							if (match) {
								value = levelIndex;

								DesignType[] arTypes = {
									DesignType.fractional,
									DesignType.fullFactorial,
									DesignType.plackettBurman
								};
								
								if (design.typeIn (arTypes)) {
									if (v.getLevelCount () > 2) {
										value -= 1;
									} else if (levelIndex == 0 && design.getMaxLevelCount () == 2) {
										value = -1;
									}
								}
							}
						} else {
							value = Variable.convert(value,v.getRangeMin(), v.getRangeMax(), design.getLowDesignLimit(), design.getHighDesignLimit());
						}

						set (index, value);
					}
				}
			}
		}

		/// <summary>
		/// Inverse of switchToLevels. Results go into a new array so earlier conversions do not
		/// affect later reads. Coded category positions are shifted back up for factorial variables
		/// with more than two levels, and -1 returns to position 0 in two-level designs. Center
		/// runs take the design's center for category variables. Continuous values are mapped from
		/// the design limits back to the variable's range.
		/// </summary>
		public void switchToValues()
		{
			double[] v = new double[combination.Length];
			for (int i = 0; i < combination.Length; i++)
			{
				if (design.getType() == DesignType.mixture) {
					v[i] = combination[i] * 100;
				} else {
					Variable var = design.getVariable (VariableType.design, combination.Length - i - 1);
					double value = Double.NaN;
					if (var.getLeveltype() == LevelType.category)
					{
						int actualIndex = (int)combination[i];
						if (var.getLevelCount() > 2 && design.typeIn(new DesignType[] { DesignType.fractional, DesignType.fullFactorial, DesignType.plackettBurman }))
						{
							actualIndex++;
						} else if (actualIndex == -1 && design.getMaxLevelCount() == 2) {
							actualIndex = 0;
						}

						if (internalType() == RunType.center)
						{
							value = design.getCenter(var);
						}
						else
						{
							value = Convert.ToDouble(var.getLevels()[actualIndex]);
						}
					}
					else
					{
						value = Variable.convert(this[i], design.getLowDesignLimit(), design.getHighDesignLimit(),var.getRangeMin(),var.getRangeMax()); 
					}
					v[i] = value;
				}
			}

			setCombination(v);
		}

		/// <summary>
		/// Keeps the leading responses and truncates or zero-extends the rest. For example, 3
		/// values resized to 5 leave the last two at 0.
		/// </summary>
		internal void setResponseCount(int count)
		{
			double[] vals = Toolkit.copyOf(responses);
			responses = new double[count];
			for (int i = 0; i < Math.Min(count,vals.Length); i++) {
				responses [i] = vals [i];
			}
		}

		public void setEstimate(int responseIndex, double estimate)
		{
			if (estimates == null) {
				estimates = new Hashtable ();
			}
			estimates [responseIndex] = estimate;
		}

		/// <summary>
		/// Returns NaN when no estimate has been stored for that response.
		/// </summary>
		public double getEstimate(int responseIndex)
		{
			double rc = double.NaN;
			if (estimates != null && estimates.ContainsKey (responseIndex)) {
				rc = (double)estimates [responseIndex];
			}

			return rc;
		}

		public virtual double this[char c]
		{
			get
			{
				double v = double.NaN;

				// Reads slot Length minus the letter's Toolkit.toIndex value, with no bounds
				// check.
				int realIndex = combination.Length - Toolkit.toIndex(c);
				v = combination[realIndex];

				return v;
			}
		}

		/// <summary>
		/// c is looked up as a design variable. If s is a single letter and the variable exists,
		/// the plain letter value is returned. In values mode, an unknown variable evaluates s as
		/// an expression or product. A known one uses the design's confounded level as a level
		/// position, or the design center for center runs. In levels mode, center runs give 0, and
		/// a confounded level of 0 becomes -1 in two-level designs.
		/// </summary>
		public virtual double this[char c, String s]
		{
			get
			{
				double rc = double.NaN;

				Variable v = design.find (c.ToString ());

				if (s.Length == 1 && v != null) {
					rc = this [s [0]];
				} else {

					if (design.getDisplayMode () == DisplayMode.values) {
						if (v == null) {
							Pattern p = new Pattern (s);
							if (p.hasOperators ()) {
								rc = this [s];
							} else {
								rc = product (s.ToCharArray ());
							}
						} else {
							double dlevel = design.confoundedLevel (combination, s.ToCharArray ());
							int level = (int)dlevel;
							if (type == RunType.center) {
								rc = design.getCenter (v);
							} else {
								rc = Toolkit.toDouble (v.getLevel (level));
							}
						}
					} else {
						if (v == null) {
							rc = product (s.ToCharArray ());
						} else {
							if (type == RunType.center) {
								rc = 0;
							} else {
								double dlevel = design.confoundedLevel (combination, s.ToCharArray ());
								rc = dlevel;
								if (rc == 0 && design.getMaxLevelCount () == 2) {
									rc = -1;
								}
							}
						}
					}
				}

				return rc;
			}
		}

		/// <summary>
		/// Returns the value of the variable at index 'index'.  Note that
		/// the index is based on the order in which the variables are displayed
		/// in the run, which can be different from the order in which the user entered
		/// the variables in the desine.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual double this[int index]
		{
			get
			{
				double rc = double.NaN;
				if (index >= 0 && index < combination.Length) {
					rc = combination [index];
				}

				return rc;
			}

			set {
				if (index >= 0 && index < combination.Length) {
					combination [index] = value;
				}
			}
		}


		public virtual double this[string varCode]
		{
			get
			{
				double rc = double.MinValue;


				bool nameIsSimple = !(new Pattern(varCode)).hasOperators();

				// A single letter reads slot Length minus its toIndex. A letter past the
				// combination is treated as an indicator of a reference variable's level. It is 1
				// when the reference slot plus 1 equals refLevel and 0 otherwise, minus 1/levels.
				// For example, with 3 levels and a matching level, the result is 1 - 1/3 ≈ 0.667.
				// Without a reference variable the result stays double.MinValue.
				if(varCode.Length == 1)
				{
					int realIndex = combination.Length - Toolkit.toIndex(varCode);
					if (realIndex >= 0 && realIndex < combination.Length)
					{
						rc = combination[realIndex];
					} else {
						Variable v = design.getVariable(varCode);
						Variable refVar = v.getRefVar();
						if (refVar != null) {
							double lo0 = 1 / (double)refVar.getLevelCount ();
							realIndex = combination.Length - Toolkit.toIndex(refVar.getId());
							rc = combination[realIndex] + 1;
							int refLevel = v.getRefLevel();


							if (rc == refLevel) {
								rc = 1;
							}
							else {
								rc = 0;
							}

							rc -= lo0;
						}
					}
				}
				else if (nameIsSimple)
				{
					// A multi-letter name without operators is the product of its letters' values.
					// Indicator letters are shifted up by 1/levels and their level counts
					// multiplied into num. When every letter is an indicator, 1/num is subtracted.
					// For example, two matching 3-level indicators give 1*1 - 1/9.
					rc = 1;

					int num = 1;
					int denom = varCode.Length;

					for(int i=0; i < varCode.Length; i++)
					{
						string thisCode = varCode.Substring(i,1);
						double value = this[thisCode];
						Variable field = design.getVariable(thisCode);
						Variable refVar = field.getRefVar();

						if (refVar != null) {
							value += 1.0 / refVar.getLevelCount();
							num *= refVar.getLevelCount ();
							denom--;
						}
						rc *= value;
					}

					if (num > 0 && denom == 0) {
						rc -= 1.0 / num;
					}
				}
				else
				{
					ArrayList signs = new ArrayList();
					ArrayList effects = new ArrayList();
					int start = 0;
					// Spaces and '*' are removed, then the text is split at each '+' or '-',
					// recording a sign for every term. Each term is evaluated through this indexer
					// and added with its sign. For example, "A*B - C" becomes "AB-C", giving
					// this["AB"] - this["C"].
					String tmp = varCode.Trim().Replace(" ","").Replace("*","");

					if (tmp[0] == '-') {
						signs.Add('-');
						start = 1;
						tmp = tmp.Substring(start);
					} else {
						signs.Add('+');
					}
					int low = tmp.IndexOf('-');
					int high= tmp.IndexOf('+');
					while(low >= 0 || high >= 0)
					{
						int idx;

						if (low < 0) {
							idx = high;
						} else if (high < 0) {
							idx = low;
						} else {
							idx = Math.Min(low, high);
						}

						String val = tmp.Substring(0, idx);
						effects.Add(val);
						signs.Add(tmp[idx]);
						tmp = tmp.Substring(idx+1);
						low = tmp.IndexOf('-');
						high= tmp.IndexOf('+');
					}

					if (tmp.Length > 0) {
						effects.Add(tmp);
					}

					rc = 0;
					for (int i = 0; i < Math.Min (signs.Count, effects.Count); i++)
					{
						String effect = (string)effects[i];
						double d = this[effect];
						char c = (char)signs[i];
						if (c == '-') {
							d *= -1;
						}
						rc += d;
					}


				}

				return rc;
			}
		}
	}
}
