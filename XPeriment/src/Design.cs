/*
 * Holds one experiment design and serves it to the host as a plugin: three ordered variable lists
 * (design, response, uncontrollable), design runs kept apart from reference runs, constraints, and
 * per-type parameter structs for fractional, response-surface, D-optimal and mixture designs. The
 * XML constructor resets every list in init, lets the parser fill the fields, then snapshots
 * responses keyed by run code and repetition so a later rebuild can restore them. Most mutators
 * set needsRegeneration; presentRuns and setDisplayMode then call regenerate, which rebuilds runs
 * through the Generator and reapplies the stored random order. Fractional designs read generators
 * from resource tables keyed by level count, variable count and resolution, and derive the
 * defining relation and alias lists from them with Pattern arithmetic. The export methods flatten
 * runs, reference runs and effect columns into object or double matrices for analysis and
 * plotting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using XPeriment.Resources;
using Matrix = XPeriment.Analyzis.Matrix;

namespace XPeriment 
{
	/// <summary>
	/// Design state lives in private fields plus four public structs; because the structs are value
	/// types held in fields, code here and in callers changes them through the field itself, such
	/// as fractional.p or mixture.type.
	/// </summary>
	public class Design : IPlugin
	{
		/// <summary>
		/// Starts as unknown, so the first setType call with any other type passes the
		/// old-equals-new check and applies that type's defaults.
		/// </summary>
		private DesignType type = DesignType.unknown;
		/// <summary>
		/// Bumped by appendRevisionhistory and overwritten by setRevision.
		/// </summary>
		private int revision = 1;

		private string appPath = null;
		/// <summary>
		/// generateVariableIDs overwrites this with the last design id it assigned; with three
		/// design variables it ends as "C".
		/// </summary>
		private string nextDesignVarID = "A";
		private string nextResponseVarID = "1";
		/// <summary>
		/// Likewise overwritten by generateVariableIDs with the last uncontrollable id, e.g. "b"
		/// for two uncontrollables.
		/// </summary>
		private string nextNonControllableVarID = "a";

		private IApplication application = null;

		private DisplayMode displayMode;

		private string name;
		private string description;
		private string creator;
		private DateTime creationTime;

		/// <summary>
		/// True at start, so the first presentRuns call rebuilds runs as long as a generator is
		/// attached.
		/// </summary>
		private bool needsRegeneration = true;

		private DesignGoal goal;
		private string revisionHistory;
		/// <summary>
		/// Set from centerPointCount right after an XML design is parsed in init.
		/// </summary>
		private int lastRevisionCenterPointCount = 0;

		private ArrayList variables;			// controlled design variables
		private ArrayList responses;			// response variables
		private ArrayList uncontrollables;		// uncontrollables variables

		/// <summary>
		/// add(Run) routes reference-type runs here; getRunCount and most run loops see only the
		/// runs list, and exports append these rows after the design runs.
		/// </summary>
		private ArrayList refRuns;				// list of reference samples
		/// <summary>
		/// getRefName reads these names only for indexes beyond refRuns.Count, before it falls back
		/// to a generated "refNN" name.
		/// </summary>
		private ArrayList refRunNames;			// alternative names for refRuns
		private ArrayList runs;					// list of design runs
		private ArrayList constraints;			// list with the constraints

		//  Factorial designs
		private Resolution resolution;

		/// <summary>
		/// A stored target, not a live count: generation and the setters change it, and only
		/// getCenterPointCount(true) recounts center runs and overwrites it.
		/// </summary>
		private int centerPointCount;

		//  Screening
		private Wizard wizard = null;
		private Generator generator = null;
		private int replicationCount;
		private bool autoGenerate = true;
		/// <summary>
		/// Kept apart from refRuns.Count; getMatrix, getRunCodes, getFullMatrixMatrix and
		/// loadResponses size their reference rows by this value.
		/// </summary>
		private int refSampleCount = 0;

		/// <summary>
		/// When set, satisfiesConstraints checks constraints for every design type, not only for
		/// mixture and D-optimal designs.
		/// </summary>
		private bool forceConstraints = false;
		private bool randomized = true;
		private bool randomizeRefSamples = false;
		private bool randomizeCenterSamples = true;
		private bool allowRefSampleRegen = true;

		private string warningText = null;

		/// <summary>
		/// Read by setCenterPointCount: when true a requested count is taken as given, otherwise it
		/// is raised to getDefaultCenterPointCount.
		/// </summary>
		private bool zeroCpAllowed = false;
		/// <summary>
		/// Chooses which of the two branches of setCenterPointCount runs.
		/// </summary>
		private bool userDefinedCPCount = false;

		/// <summary>
		/// Indexed by run index minus one; each entry is the position that run held when
		/// storeRandomOrder ran, and applyOrder turns it back into random indexes.
		/// </summary>
		private long[] lastRandomOrder = null;

		/// <summary>
		/// Maps "code[repetition]" to the run's response values; filled by storeResponses and read
		/// by applyOldResponses.
		/// </summary>
		private Hashtable oldResponses = null;

		private bool restrictCodedRange = false;
		/// <summary>
		/// When set, add(Run) keeps design runs without testing the constraints.
		/// </summary>
		private bool ignoreConstraints = false;

		/// <summary>
		/// Set by setXMatrix and converted to a plain array by getXMatrix.
		/// </summary>
		private Matrix X = null;

		/// <summary>
		/// Mixture design parameters
		/// </summary>
		public Mixture mixture;

		/// <summary>
		/// Fractional design parameters
		/// </summary>
		public Fractional fractional;

		/// <summary>
		/// Response surface desing parameters
		/// </summary>
		public ResponseSurface responseSurface;

		/// <summary>
		/// D-optimal design parameters
		/// </summary>
		public DOptimal dOptimal;

		/// <summary>
		///  Power analysis options
		/// </summary>
		public Hashtable powerOptions;

		/// <summary>
		/// Holds one set of power-analysis numbers with the form controls that show them; defaults
		/// are delta 0.2 and standard deviation 0.1, with power starting at 0.
		/// </summary>
		internal class PowerOption
		{
			public bool		  isSet = false;
			public double		power = 0.0;
			public double		delta = 0.2;
			public double		stdDev = 0.1;
			public TextBox		deltaTxt = null;
			public TextBox		stdDevTxt = null;
			public Label		powerLbl = null;
		}

		/// <summary>
		/// The descriptive methods below return fixed texts for the host's plugin list.
		/// </summary>
		public string GetShortName()
		{
			return "XPeriment";
		}

		public string GetDescription()
		{
			return "XPeriment is an experiment design generator";
		}

		public string GetMenuText()
		{
			return "Design of experiments";
		}

		public string GetHintText()
		{
			return "Start XPeriment to make an experiment design";
		}

		/// <summary>
		/// Function to initialize extension
		/// </summary>
		/// <param name="app">IModlerApplication to pass with plugin</param>
		/// <returns>Boolean status</returns>
		public bool Initialize(IApplication app)
		{
			// Keeps the host and its path for later use; the method reports success in every case.
			application = app;
			appPath = app.GetPath();
			
			return true;
		}

		public void Refresh()
		{
		}

		public void Terminate()
		{
		}

		public string GetVersion()
		{
			return "1.0";
		}

		public Image GetIcon()
		{
			return null;
		}

		/// <summary>
		/// Activate design wizard
		/// </summary>
		public bool Activate(Dictionary<string, string> parameter)
		{
			return true;
		}

		public void setName(string name)
		{
			this.name = name;
		}

		public void setDescription(string description)
		{
			this.description = description;
		}

		public void setCreator(string creator)
		{
			this.creator = creator;
		}

		public void setCreationtime(DateTime creationTime)
		{
			this.creationTime = creationTime;
		}

		public void setNextdesignvarid(string nextDesignVarID)
		{
			this.nextDesignVarID = nextDesignVarID;
		}

		public void setNextresponsevarid(string nextResponseVarID)
		{
			this.nextResponseVarID = nextResponseVarID;
		}

		public void setNextnoncontrollablevarid(string nextNonControllableVarID)
		{
			this.nextNonControllableVarID = nextNonControllableVarID;
		}

		public void setWizard(Wizard wizard)
		{
			this.wizard = wizard;
		}

		public void setGenerator(Generator generator)
		{
			this.generator = generator;
		}

		public void setAutogenerate(bool flag)
		{
			autoGenerate = flag;
		}

		public void setCodedRangeRestricted(bool flag)
		{
			restrictCodedRange = flag;
		}

		/// <summary>
		/// Affects only design runs added afterwards; runs already held are not rechecked.
		/// </summary>
		public void setIgnoreConstraints(bool flag)
		{
			ignoreConstraints = flag;
		}

		public string getName()
		{
			return name;
		}

		public string getDescription()
		{
			return description;
		}

		public string getCreator()
		{
			return creator;
		}

		public DateTime getCreationtime()
		{
			return creationTime;
		}

		public DesignGoal getGoal()
		{
			return goal;
		}

		public DesignType getType()
		{
			return type;
		}

		public string getRevisionhistory()
		{
			return revisionHistory;
		}

		public string getNextdesignvarid()
		{
			return nextDesignVarID;
		}

		public string getNextresponsevarid()
		{
			return nextResponseVarID;
		}

		public string getNextnoncontrollablevarid()
		{
			return nextNonControllableVarID;
		}

		public Resolution getResolution()
		{
			return resolution;
		}

		public Generator getGenerator()
		{
			return generator;
		}

		public Wizard getWizard()
		{
			return wizard;
		}

		public int getReplicationCount()
		{
			return replicationCount;
		}

		public string getWarningText()
		{
			return warningText;
		}

		public bool autogenerates()
		{
			return autoGenerate;
		}

		public bool isRandomized()
		{
			return randomized;
		}

		public bool hasRestrictedCodedRange()
		{
			return restrictCodedRange;
		}

		public bool getRandomized()
		{
			return randomized;
		}

		/////////////////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Empty constructor for Design
		/// </summary>
		public Design()
		{
			// Creates no Generator, yet regenerate and setCenterPointCount call generator without
			// a null check, so setGenerator must run before them.
			init(null, null);
		}

		/// <summary>
		/// Constructor for Deign
		/// Takes xml formated string as input.
		/// Default values are used if constructor called with null value.
		/// </summary>
		/// <param name="xmlString">The XML descriptor</param>
		/// <param name="userName">The creator</param>
		public Design(string xmlString, string userName)
		{
			// We need to make sure we have a generator
			//   because the xml reader access the generator
			new Generator(this);

			// init runs after the Generator exists because the XML parser reaches the generator
			// while it fills the design.
			init(xmlString, userName);

			// Snapshots the parsed responses so a later regenerate followed by applyOldResponses
			// can put them back on runs with the same code.
			storeResponses();
		}

        /// <summary>
        /// Resets all lists and defaults, then applies an XML description if one is given; called
        /// only from the constructors, so a design is never re-initialised in place.
        /// </summary>
        private void init(string xmlString, string userName)
		{
			// New list objects are made, so nothing from a previous state survives.
			variables = new ArrayList();
			responses = new ArrayList();
			uncontrollables = new ArrayList();
			constraints = new ArrayList();

			this.powerOptions = new Hashtable();

			refSampleCount = 0;

			runs = new ArrayList();
			refRuns = new ArrayList();
			refRunNames = new ArrayList();

			// Defaults set before parsing so the XML can override them: one replicate, creation
			// time now, screening goal, values display.
			replicationCount = 1;

			creationTime = DateTime.Now;

			this.goal = DesignGoal.screening;
			displayMode = DisplayMode.values;

			// mixture is a struct field, so this assignment changes the design's own copy.
			mixture.useEndPoints = true;

			// An empty string is treated the same as null: only the defaults apply.
			if(xmlString != null && xmlString.Length > 0)
			{
				xml.XmlParser parser = new xml.XmlParser(xmlString);
		
				parser.makeDesign(this, userName);
								
				// Records the center-point count read from the XML for later comparison.
				lastRevisionCenterPointCount = centerPointCount;

				// Parsed non-mixture designs always get mixture type unknown, whatever the XML
				// held.
				if(type != DesignType.mixture)
					mixture.type = MixtureType.unknown;//by default
			}

			// A fractional design parsed without generators gets them from the resource tables
			// through loadAliasRelationships.
			if(getType() == DesignType.fractional && fractional.generators == null)
				loadAliasRelationships();
		}

		/// <summary>
		/// Copies by serialising to XML and parsing it again, so the copy shares no list with this
		/// design and gets its own Generator from the XML constructor.
		/// </summary>
		internal Design copy(string username)
		{
			string xmlString = ToXml();
			return new Design(xmlString, username);
		}

		/// <summary>
		/// Returns a deep copy of this design instance
		/// </summary>
		internal Design copy()
		{
			// Keeps the current creator as the copy's creator.
			return copy(getCreator());
		}

		public string ToXml()
		{
			return ToXml(true);
		}

		public string ToXml(bool includeHeader)
		{
			xml.XmlGenerator generator = new xml.XmlGenerator(this, includeHeader);

			return generator.ToString();
		}

		#region Runs and design

		internal void storeResponses()
		{
			// A new table is made on each call, so keys from older snapshots are dropped.
			oldResponses = new Hashtable();
			int responseCount = countVariables(VariableType.response);
			for(int i = 0; i < runs.Count; i++)
			{
				Run r = (Run)runs[i];
				// Key is the run code followed by the repetition index in brackets; a run with
				// code x and repetition 1 gives "x[1]", so replicates of one combination are
				// stored apart.
				string code = r.code() + "[" + r.getRepititionIndex() + "]";
				double[] combination = new double[responseCount];
				for(int j = 0; j < responseCount; j++)
				{
					combination[j] = r.getResponse(j);
				}

				// Runs sharing the same code and repetition overwrite each other; the last one
				// wins.
				oldResponses[code] = combination;
				
			}
		}

		internal void applyOldResponses()
		{
			// Does nothing until storeResponses has run at least once.
			if(oldResponses != null)
			{
				for(int i = 0; i < runs.Count; i++)
				{
					Run r = (Run)runs[i];
					string code = r.code() + "[" + r.getRepititionIndex() + "]";
					// Runs whose code and repetition did not exist at snapshot time keep their
					// current responses.
					if(oldResponses.ContainsKey(code))
					{
						double[] combination = (double[])oldResponses[code];
						// Copies only as many values as both sides have: three stored values with
						// two responses now defined copy the first two; a response added since the
						// snapshot stays untouched.
						int count = Math.Min(combination.Length, countVariables(VariableType.response));

						for(int j = 0; j < count; j++)
						{
							r.setResponse(j, combination[j]);
						}

					}

				}
			}
		}

		/// <summary>
		/// Get number of variables
		/// </summary>
		public int countVariables()
		{
			return variables.Count + responses.Count + uncontrollables.Count;
		}

		/// <summary>
		/// Get number of variables
		/// </summary>
		public int countVariables(VariableType varType)
		{
			// A type not listed in the switch counts as 0.
			int result = 0;
			switch (varType)
			{
				case VariableType.design:
					result = variables.Count;
					break;
				case VariableType.unControllable:
					result = uncontrollables.Count;
					break;
				case VariableType.response:
					result = responses.Count;
					break;
			}

			return result;
		}

		public int countVariables(VariableType varType, ConstraintsType conType)
		{
			int result = 0;

			// Counts design-list members with the given constraint flag; recommendedType and
			// setType use it to choose between mixture, D-optimal and factorial designs.
			ArrayList vars = this.getVariables(varType);

			for(int i = 0; i < vars.Count; i++)
			{
				Variable v = (Variable)vars[i];
				if(v.hasConstraint(conType))
					result++;
			}

			return result;
		}

		public int countVariables(VariableType varType, LevelType levelType)
		{
			int result = 0;

			ArrayList vars = this.getVariables(varType);

			for(int i = 0; i < vars.Count; i++)
			{
				Variable v = (Variable)vars[i];
				if(v.getLeveltype() == levelType)
					result++;
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Only stored here; wantRefSamplesRandomized and wantCenterSamplesRandomized expose the
		/// flags to code that orders those runs.
		/// </summary>
		public void setAdditionalsRandomized(bool refsamples, bool centersamples)
		{
			randomizeRefSamples = refsamples;
			randomizeCenterSamples = centersamples;
		}

		public bool wantRefSamplesRandomized()
		{
			return randomizeRefSamples;
		}

		public bool wantCenterSamplesRandomized()
		{
			return randomizeCenterSamples;
		}		


		/// <summary>
		/// Creator revision entry
		/// </summary>
		public void setRevisionhistory(string revisionHistory)
		{
			this.revisionHistory = revisionHistory;
		}

		public void appendRevisionhistory(string revisionEntry)
		{
			// C# treats a null history as empty in concatenation, so the first entry then starts
			// with a newline; each append also raises the revision number by one.
			revisionHistory = revisionHistory + "\n" + revisionEntry;
			revision++;
		}

		public void setRevision(int r)
		{
			revision = r;
		}

		public int getRevision()
		{
			return revision;
		}

		internal void invalidate()
		{
			needsRegeneration = true;
		}

		public void forceRegeneration(bool flag)
		{
			needsRegeneration = flag;
		}

		/// <summary>
		/// Resets fractional.index to the first alias alternative but does not recompute p or the
		/// generators.
		/// </summary>
		public void setResolution(Resolution resolution)
		{
			this.resolution = resolution;
			fractional.index = 0;
			needsRegeneration = true;
		}

		public void setResolution(int r)
		{
			// Values other than 0 and 3 to 7 leave the resolution unchanged, though p, index and
			// the regeneration flag below are still updated.
			switch (r)
			{
				// Case 0 clears the generators and defining relation, so loadAliasRelationships
				// and getEffectNames reload them from the resources on next use.
				case 0:
					resolution = Resolution.none;
					fractional.p = 0;
					fractional.definingRelation = null;
					fractional.generators = null;
					break;
				case 3:
					resolution = Resolution.iii;
					break;
				case 4:
					resolution = Resolution.iv;
					break;
				case 5:
					resolution = Resolution.v;
					break;
				case 6:
					resolution = Resolution.vi;
					break;
				case 7:
					resolution = Resolution.vii;
					break;
			}

			// p is the variable count minus r: seven design variables with r = 4 give p = 3.
			fractional.p = variables.Count - r;
			fractional.index = 0;
			needsRegeneration = true;
		}

		public void setReplicationCount(int count)
		{
			replicationCount = count;
			needsRegeneration = true;
		}

		/// <summary>
		/// Changing the goal also retunes D-optimal model terms, raises the center count and picks
		/// a mixture type.
		/// </summary>
		public void setGoal(DesignGoal goal)
		{
			this.goal = goal;
			// Interactions are modelled for screeningWithInteraction and optimization, squares
			// only for optimization.
			dOptimal.processInteractions = goal == DesignGoal.screeningWithInteraction || goal == DesignGoal.optimization;
			dOptimal.processSquares = goal == DesignGoal.optimization;
			// The center-point count is raised to the goal's default but never lowered here.
			forceCenterPointCount(Math.Max(centerPointCount, getDefaultCenterPointCount()));
			setDefaultMixtureType();
		}

		private void setDefaultMixtureType()
		{
			// Optimization maps to centroid, screening to axial, screeningWithInteraction to
			// lattice; other goals give unknown.
			switch (goal)
			{
				case DesignGoal.optimization:
					mixture.type = MixtureType.centroid;
					break;
				case DesignGoal.screening:
					mixture.type = MixtureType.axial;
					break;
				case DesignGoal.screeningWithInteraction:
					mixture.type = MixtureType.lattice;
					break;
				default:
					mixture.type = MixtureType.unknown;
					break;
			}
		}

		public void setType(DesignType type)
		{
			setType(type, true);
		}

		public void setType(DesignType type, bool resetPanels)
		{
			setType(type, resetPanels, false);
		}

		public void setType(DesignType type, bool resetPanels, bool keepRuns)
		{
			// Nothing happens when the type is unchanged, so repeated calls with the same type
			// keep runs and settings.
			DesignType oldType = getType();
			if(oldType != type)
			{
				this.type = type;
				// D-optimal designs, and callers passing keepRuns, do not set the flag; every
				// other change marks runs for a rebuild.
				needsRegeneration = !keepRuns && type != DesignType.doptimal;

				if(wizard != null)
				{
					// The wizard caption follows the new type's name; panels are swapped only when
					// resetPanels is true.
					wizard.setCaption(getTypeName());
					if(resetPanels)
						wizard.setPanels(type);
				}

				// Switching to D-optimal always clears the runs, keepRuns notwithstanding, and
				// forces one replicate and values display.
				if(type == DesignType.doptimal)
				{
					replicationCount = 1;
					dOptimal.regenerate = true;
					displayMode = DisplayMode.values;
					clearRuns();

					if(resetPanels)
					{
						// With panels reset, generation waits for the user, the interaction and
						// square flags follow the goal as in setGoal, and row exchange is the
						// method.
						autoGenerate = false;
						dOptimal.processInteractions = goal == DesignGoal.screeningWithInteraction || goal == DesignGoal.optimization;
						dOptimal.processSquares = goal == DesignGoal.optimization;
						dOptimal.method = OptimizationMethod.rowExchange;
					}

					// The starting design is chosen only once: mixture when at least one design
					// variable has a mixture constraint and at least one has a linear constraint,
					// otherwise full factorial.
					if(dOptimal.initialDesignType == DesignType.unknown)
					{
						if(countVariables(VariableType.design, ConstraintsType.mixture) > 0 && countVariables(VariableType.design, ConstraintsType.linear) > 0)
							dOptimal.initialDesignType = DesignType.mixture;
						else
							dOptimal.initialDesignType = DesignType.fullFactorial;
					}
				}
				else
				{
					// Every non-D-optimal type starts with generators cleared and a circumscribed
					// central composite layout before its own defaults apply.
					setResolution(0);
					responseSurface.type = ResponseSurfaceType.ccc;

					switch (type)
					{
						case DesignType.fractional:
							// Resolution is none after setResolution(0), so checkDefaultResolution
							// searches from III upwards.
							checkDefaultResolution();
							break;
						case DesignType.fullFactorial:
							resolution = Resolution.fullFactorial;
							break;
						case DesignType.plackettBurman:
							resolution = Resolution.plackettBurman;
							break;
						case DesignType.mixture:
							setDefaultMixtureType();
							// A mixture design puts the mixture constraint on every design
							// variable.
							setAllVariablesConstraint(ConstraintsType.mixture, true);
							break;
					}

					// The center count rises to the new type's default if that is higher.
					forceCenterPointCount(Math.Max(centerPointCount, getDefaultCenterPointCount()));
					autoGenerate = true;

					// Runs are dropped only when a rebuild is pending and the caller did not ask
					// to keep them.
					if(needsRegeneration && runs != null && !keepRuns)
						runs.Clear();
				}
			}
		}

		private void setAllVariablesConstraint(ConstraintsType constraint, bool onOff)
		{
			// Goes through design variables only; response and uncontrollable constraints stay as
			// they are.
			for(int i = 0; i < countVariables(VariableType.design); i++)
			{
				getVariable(i).setConstraints(constraint, onOff);
			}
		}

		public void checkDefaultResolution()
		{
			// Acts only on fractional designs whose p or resolution is not yet set; otherwise the
			// current setting is kept.
			if(type == DesignType.fractional)
			{
				if(fractional.p == 0 || resolution == Resolution.none)
				{
					// Starts at the current numeric resolution if one is set, otherwise at III,
					// and moves up to VII until a resource entry exists.
					int r = 3;
					if(resolution != Resolution.none)
						r = getResolutionInt();

					bool found = false;

					int varCount = variables.Count;

					string resources = "";

					while(r <= 7 && !found)
					{
						string rText = Toolkit.toRoman(r).ToLower();
						int maxLevelCount = getMaxLevelCount();

						// Key is "fractional_factorial_", the largest level count, the
						// design-variable count and the resolution as Toolkit.toRoman renders it
						// in lower case, joined by underscores.
						string resourceKey = @"fractional_factorial_" + maxLevelCount + "_" + varCount + "_" + rText;
						resources = ResourceReader.getResourceString(resourceKey, typeof(XPeriment.Resources.FractionalFactorial));

						found = resources != null;
						if(!found)
						{
							r++;
						}
					}

					// When no table entry exists for resolutions up to VII, the design keeps its
					// settings.
					if(found)
					{
						setResolution(r);
						string[] parts = resources.Split(new char[] { '_' });
						// If the found value splits on '_' into exactly three parts, the third
						// part becomes p; otherwise p stays as setResolution computed it.
						if(parts.Length == 3)
						{
							fractional.p = Convert.ToInt32(parts[2]);
						}
					}
				}
			}
		}

		public int getResolutionInt()
		{
			// Resolutions with no number (none, full factorial, Plackett-Burman) map to 0, so
			// comparisons such as "less than 4" treat them as below III.
			int result = 0;
			switch (resolution)
			{
				case Resolution.iii:
					result = 3;
					break;
				case Resolution.iv:
					result = 4;
					break;
				case Resolution.v:
					result = 5;
					break;
				case Resolution.vi:
					result = 6;
					break;
				case Resolution.vii:
					result = 7;
					break;
				default:
					result = 0;
					break;
			}

			return result;
		}

		public double getStarPointDistance()
		{
			// alpha 0 means not yet computed; add and deleteVariable reset it to 0 for response
			// surface designs so it follows the variable count.
			if(responseSurface.alpha == 0)
			{
				int varCount = countVariables(VariableType.design);
				// The fourth root of 2^k: three variables give 8^0.25, about 1.682; two give
				// 4^0.25, about 1.414.
				responseSurface.alpha = Math.Pow(Math.Pow(2, varCount), 0.25);
			}

			return responseSurface.alpha;
		}

		public void setCentralCompositeType(ResponseSurfaceType type)
		{
			// Rescales the first getInitialRunCount runs in place to match the chosen central
			// composite variant.
			responseSurface.type = type;

			// Positions past the run count yield null from getRun and are skipped.
			int runCount = getInitialRunCount();
			for(int i = 0; i < runCount; i++)
			{
				Run r = getRun(i);
				if(r != null)
				{
					double factorialDistance = 1;
					double starDistance = 1;

					// Circumscribed puts star points at ±alpha with factorial points at ±1;
					// inscribed puts factorial points at ±1/alpha, e.g. about ±0.595 for alpha
					// 1.682; any other variant uses ±1 for both.
					switch (type)
					{
						case ResponseSurfaceType.ccc:
							starDistance = responseSurface.alpha;
							break;
						case ResponseSurfaceType.icc:
							factorialDistance = 1 / responseSurface.alpha;
							break;
					}

					for(int j = 0; j < r.getVariables().Count; j++)
					{
						double val = r.get(j);
						// Only the sign of each coordinate is kept; zero coordinates and runs of
						// other types, such as center runs, keep their values.
						switch (r.internalType())
						{
							case RunType.design:
								if(val < 0)
									val = -1 * factorialDistance;
								else if(val > 0)
									val = factorialDistance;
								break;
							case RunType.cc:
								if(val < 0)
									val = -1 * starDistance;
								else if(val > 0)
									val = starDistance;
								break;
						}
						r.set(j, val);
					}

					// Writes the run back to its position.
					setRun(i, r);
				}
			}

			needsRegeneration = true;
		}

		public void removeCenterPoints()
		{
			// The index advances only past runs that are kept, because Remove shifts later runs
			// down; an empty run list ends the loop on the first pass.
			bool done = false;
			int i = 0;
			while(!done)
			{
				Run r = getRun(i);
				if(r != null)
				{
					if(r.internalType() == RunType.center)
					{
						runs.Remove(r);
					}
					else
					{
						i++;
					}
				}

				done = i == getRunCount();
			}

			// Afterwards the stored count is set to the minimum, which matches the center runs
			// just removed.
			forceCenterPointCount(getMinimumCenterPointCount());
		}

		public void clearRuns()
		{
			// Clears design runs only; reference runs stay.
			runs.Clear();
		}

		#region Constraints

		public void setConstraints(params Constraint[] newConstraints)
		{
			// Refills the existing list object rather than replacing it.
			constraints.Clear();

			for(int i = 0; i < newConstraints.Length; i++)
			{
				constraints.Add(newConstraints[i]);
			}
		}

		public void setConstraints(ArrayList newConstraints)
		{
			// Adopts the caller's list, shared by reference, only if every element is a
			// Constraint; otherwise the old list is kept and nothing is reported. An empty list is
			// accepted.
			bool valid = true;
			for(int i = 0; i < newConstraints.Count; i++)
			{
				valid = valid && (newConstraints[i] is Constraint);
			}

			if(valid)
				constraints = newConstraints;
		}

		public ArrayList getConstraints()
		{
			return constraints;
		}

		public int getConstraintsCount()
		{
			return constraints.Count;
		}

		public void add(Constraint newConstraint)
		{
			// After adding, every existing run that breaks the new constraint is deleted, whatever
			// the design type or forceConstraints says.
			constraints.Add(newConstraint);

			// The index moves only when a run is kept, because deleteRun shifts the later runs
			// down.
			int i = 0;
			while(i < runs.Count)
			{
				Run r = getRun(i);
				if(!newConstraint.isSatisfiedBy(r))
				{
					deleteRun(i);
				}
				else
				{
					i++;
				}
			}
		}

		public void deleteConstraint(Constraint constraint)
		{
			// The constraint's own Delete runs before it leaves the list.
			constraint.Delete();
			constraints.Remove(constraint);
		}

		public Constraint getConstraint(int i)
		{
			Constraint result = null;

			// Out-of-range indexes return null instead of throwing.
			if(i >= 0 && i < constraints.Count)
			{
				result = (Constraint)constraints[i];
			}

			return result;
		}

		public int getConstraintCount()
		{
			int result = 0;
			// Unlike getConstraintsCount, this tolerates a null list and returns 0.
			if(constraints != null)
			{
				result = constraints.Count;
			}

			return result;
		}

		internal void setForceConstraints(bool flag)
		{
			this.forceConstraints = flag;
		}

		internal bool satisfiesConstraints(Run r)
		{
			// True by default: designs without constraints, or of a type other than mixture and
			// D-optimal without forceConstraints, accept every run.
			bool allan = true;

			bool haz = hasConstraints();

			if(haz)
			{
				// All constraints must hold; once one fails, the && stops calling isSatisfiedBy on
				// the rest.
				if(forceConstraints || typeIn(DesignType.mixture, DesignType.doptimal))
				{
					for(int i = 0; i < constraints.Count; i++)
					{
						Constraint c = (Constraint)constraints[i];
						allan = allan && c.isSatisfiedBy(r);
					}
				}
			}

			return allan;
		}

		public bool hasConstraints()
		{
			return	(constraints != null && constraints.Count > 0);
		}
		#endregion

		#region Runs
		public string dumpRuns()
		{
			string txt = "";

			for(int i = 0; i < getRunCount(); i++)
			{
				txt += getRun(i).ToString() + "\n";
			}

			return txt;
		}

		public void addRuns(ArrayList runs)
		{
			// A null list is ignored and non-Run elements are skipped; each run goes through
			// add(Run), so design runs may be dropped by constraints.
			if(runs != null)
			{
				for(int i = 0; i < runs.Count; i++)
				{
					if(runs[i] is Run)
						add((Run)runs[i]);
				}
			}
		}

		public bool add(Run r)
		{
			// Returns whether the run was stored.
			bool added = false;

			// Only design runs face constraints, unless ignoreConstraints is set.
			if(r.internalType() == RunType.design)
			{
				if(ignoreConstraints || satisfiesConstraints(r))
				{
					runs.Add(r);
					added = true;
				}
			}
			else if(r.internalType() == RunType.reference)
			{
				// Reference runs go to their own list and never reach the runs list.
				refRuns.Add(r);
				added = true;
			}
			else
			{
				// Other run types, such as center runs, are appended without checks.
				runs.Add(r);
				added = true;
			}

			return added;
		}

		public Run getRefRun(int idx)
		{
			Run result = null;
			// Null for indexes outside the reference list.
			if(idx >= 0 && idx < refRuns.Count)
			{
				result = (Run)refRuns[idx];
			}

			return result;
		}

		internal string getRefName(int idx)
		{
			string result = "";
			// Negative indexes give an empty name.
			if(idx >= 0)
			{
				if(idx < refRuns.Count)
				{
					result = getRefRun(idx).code();
				}
				else if(idx < refRunNames.Count)
				{
					result = (string)refRunNames[idx];
				}
				else
				{
					// Generated names are one-based and padded to two digits: index 4 gives
					// "ref05", index 99 gives "ref100".
					result = "ref" + (idx+1).ToString().PadLeft(2, '0');
				}
			}

			return result;
		}

		public Run getRun(RunSortOrder order, int idx)
		{
			Run result = null;
			
			// Index order looks for the run whose stored index equals idx plus one, so the stored
			// index is one-based; random order matches the random index directly, so idx 0 finds
			// the first run in random order.
			if(order == RunSortOrder.index || order == RunSortOrder.random)
			{
				bool		found = false;
				int			i = 0;

				while(!found && i < runs.Count)
				{
					Run r = (Run)runs[i];
					// A linear scan; null results when no run matches.
					found = (order == RunSortOrder.index && r.getIndex() == idx + 1) ||
						(order == RunSortOrder.random && r.getRandomIndex() == idx);
					if(!found)
						i++;
				}

				if(found)
					result = (Run)runs[i];
			}
			else
			{
				// Any other order reads by list position.
				if(idx >= 0 && idx < runs.Count)
				{
					result = (Run)runs[idx];
				}
			}

			return result;
		}

		public Run getRun(int idx)
		{
			return getRun(RunSortOrder.unknown, idx);
		}

		public void setRun(long idx, Run r)
		{
			// Out-of-range positions are ignored.
			if(idx >= 0 && idx < runs.Count)
			{
				runs[(int)idx] = r;
			}
		}

		internal double getRunAverage(Run run, int responseIndex)
		{
			// The overloads default to the main effects and measured responses rather than model
			// estimates.
			return getRunAverage(run, getMainEffects(), responseIndex, false);
		}

		internal double getRunAverage(Run run, int responseIndex, bool useEstimates)
		{
			return getRunAverage(run, getMainEffects(), responseIndex, useEstimates);
		}

		internal double getRunAverage(Run run, string[] effects, int responseIndex)
		{
			return getRunAverage(run, effects, responseIndex, false);
		}

		internal double getRunAverage(Run run, string[] effects, int responseIndex, bool useEstimates)
		{
			// Averages one response over the runs that share the given run's kind, yielding NaN
			// when the response index is out of range, the run type is neither design nor center,
			// or nothing matches.
			double sum = 0;
			int count = 0;
			double result = double.NaN;

			RunType type = run.getType();

			if(responseIndex >= 0 && responseIndex < countVariables(VariableType.response))
			{
				for(int i = 0; i < getRunCount(); i++)
				{
					Run r = this[i];

					// Design runs are averaged over runs that match on the listed effects: two
					// matching runs with responses 4 and 6 give 5.
					if(type == RunType.design && r.getType() == RunType.design && run.getType() == RunType.design)
					{
						if(r.match(run, effects))
						{
							if(useEstimates)
								sum += r.getEstimate(responseIndex);
							else
								sum += r.getResponse(responseIndex);

							count++;
						}							
					}
					else if(type == RunType.center && r.getType() == RunType.center && run.getType() == RunType.center)
					{
						// Center runs are averaged over every center run, since they share one
						// combination.
						if(useEstimates)
							sum += r.getEstimate(responseIndex);
						else
							sum += r.getResponse(responseIndex);
					
						count++;
					}
				}

				// The count guard keeps the result NaN instead of dividing by zero.
				if(count > 0)
					result = sum / count;
			}			

			return result;
		}

		#endregion

		#region Types
		public DesignType recommendedType()
		{
			// Picks a type from the goal, variable count and constraint mix; warningText and
			// dOptimal.initialDesignType may be written as side effects.
			DesignType type = DesignType.unknown;

			int varCount = countVariables(VariableType.design);
			int mixVarCount = countVariables(VariableType.design, ConstraintsType.mixture);
			int blockedVarCount = countVariables(VariableType.design, ConstraintsType.blocked);
			int discreteVarCount = countVariables(VariableType.design, ConstraintsType.linear);
			int totalConstraintCount = mixVarCount + blockedVarCount + discreteVarCount;

			// True only when every design variable has exactly two levels; with no design
			// variables it is false.
			bool twoLevelOnly = uniformLevelCount(2);

			// Without constraints the goal decides; with constraints the mixture and linear counts
			// decide.
			if(totalConstraintCount == 0)
			{
				switch (goal)
				{
					case DesignGoal.screening:
						// Screening: seven or more variables give Plackett-Burman, three to six
						// give fractional only if all are two-level, two give full factorial.
						if(variables.Count >= 7)
						{
							type = DesignType.plackettBurman;
						}
						else if(variables.Count >= 3)
						{
							// With three to six variables the count limit of 15 always holds, so
							// only the two-level test decides.
							if(twoLevelOnly && variables.Count <= 15)
							{
								type = DesignType.fractional;
							}
						}
						else if(variables.Count >= 2)
						{
							type = DesignType.fullFactorial;
						}

						break;
					case DesignGoal.screeningWithInteraction:
						// Interaction screening: more than four two-level variables up to 15 give
						// fractional; two to four give full factorial.
						if(variables.Count > 4)
						{
							if(twoLevelOnly && variables.Count <= 15)
							{
								type = DesignType.fractional;
							}
						}
						else if(variables.Count >= 2)
						{
							type = DesignType.fullFactorial;
						}

						break;
					case DesignGoal.optimization:
						// Optimization: up to six variables give a response surface; more give the
						// warning type with the text below.
						if(variables.Count <= 6)
						{
							type = DesignType.responseSurface;
						}
						else
						{
							type = DesignType.warning;
							warningText = "Optimization of X variable is not possible in one go." +
								"\n" +
								"You need to breakdown your objective and start with a screening design.";
						}

						break;
					default:
						type = DesignType.unknown;
						break;
				}
			}
			else if(mixVarCount == varCount && varCount > 2 && discreteVarCount == 0)
			{
				// Every design variable mixture-constrained, more than two of them, and no linear
				// constraints give a pure mixture design.
				type = DesignType.mixture;
			}
			else if(mixVarCount >= 2 && (mixVarCount < varCount || discreteVarCount > 0))
			{
				// Two or more mixture variables combined with other variables or linear
				// constraints give D-optimal starting from a mixture design.
				type = DesignType.doptimal;
				dOptimal.initialDesignType = DesignType.mixture;
			}
			else if(discreteVarCount > 0)
			{
				// Linear constraints without that mixture case give D-optimal starting from full
				// factorial.
				type = DesignType.doptimal;
				dOptimal.initialDesignType = DesignType.fullFactorial;
			}

			// Unresolved cases with at least two design variables fall back to full factorial;
			// e.g. four screening variables with one three-level factor end here.
			if(type == DesignType.unknown && varCount >= 2)
			{
				type = DesignType.fullFactorial;
			}

			return type;
		}

		public Resolution recommendedResolution()
		{
			// Based on the current type, not the recommended one.
			Resolution result = Resolution.none; 
				
			if(type == DesignType.plackettBurman)
			{
				result = Resolution.plackettBurman;
			}
			else if(type == DesignType.fullFactorial)
			{
				result = Resolution.fullFactorial;
			}
			else if(type == DesignType.fractional)
			{
				result = minimalResolution();
			}

			return result;
		}

		public void setSuggestedType()
		{
			// Applies the recommendation with panels reset and runs not kept.
			setType(recommendedType());
		}

		public Resolution minimalResolution()
		{
			// Like checkDefaultResolution, but always searches from III and changes nothing.
			Resolution result = Resolution.none; 
				
			if(type == DesignType.plackettBurman)
			{
				result = Resolution.plackettBurman;
			}
			else if(type == DesignType.fullFactorial)
			{
				result = Resolution.fullFactorial;
			}
			else if(type == DesignType.fractional)
			{
				// When p and a resolution are both already set, the search is skipped and none is
				// returned.
				if(fractional.p == 0 || resolution == Resolution.none)
				{
					int r = 3;
					bool found = false;

					int varCount = variables.Count;

					string resources = "";

					while(r <= 7 && !found)
					{						
						string rText = Toolkit.toRoman(r).ToLower();
						int maxLevelCount = getMaxLevelCount();//this is a temporary work-around! to enable multilevel use)
					
						string resourceKey = @"fractional_factorial_" + maxLevelCount + "_" + varCount + "_" + rText;
						resources = ResourceReader.getResourceString(resourceKey, typeof(XPeriment.Resources.FractionalFactorial));

						found = resources != null;
						if(!found)
						{
							r++;
						}
					}
	
					if(found)
					{
						switch (r)
						{
							case 3:
								result = Resolution.iii;
								break;
							case 4:
								result = Resolution.iv;
								break;
							case 5:
								result = Resolution.v;
								break;
							case 6:
								result = Resolution.vi;
								break;
							case 7:
								result = Resolution.vii;
								break;
						}
					}
				}
			}

			return result;
		}

		public void setRunHeaders(ListView lv, bool includeIndexes)
		{
			setRunHeaders(lv, includeIndexes, false);
		}

		public void setRunHeaders(ListView lv, bool includeIndexes, bool includeRandomIndexes)
		{
			// The wait cursor is shown only when more than 100 runs are held; wizard is read even
			// when no cursor change happens, so it must be set.
			bool notify = runs.Count > 100;

			Cursor oldStyle = wizard.Cursor;
			if(notify)
				wizard.Cursor = Cursors.WaitCursor;

			lv.Columns.Clear();

			ColumnHeader head = new ColumnHeader();
			head.Text = "Sample Name:";
			head.Width = 128;
			lv.Columns.Add(head);

			if(includeIndexes)
			{
				head = new ColumnHeader();
				head.Text = "Index:";
				head.Width = 70;
				lv.Columns.Add(head);
			}

			if(includeRandomIndexes)
			{
				head = new ColumnHeader();
				head.Text = "Random:";
				head.Width = 70;
				lv.Columns.Add(head);
			}

			for(int i = 0; i < variables.Count; i++)
			{
				Variable var = (Variable)variables[i];
				head = new ColumnHeader();
				head.Text = var.getId();
				head.Width = 50;
				lv.Columns.Add(head);
			}

			if(notify)
				wizard.Cursor = oldStyle;
		}

		public void setVariableHeaders(ListView lv)
		{
			// Two blank columns come first, then one narrow column per design variable titled with
			// its id.
			lv.Columns.Clear();

			ColumnHeader head = new ColumnHeader();
			head.Text = "";
			head.Width = 128;
			lv.Columns.Add(head);

			head = new ColumnHeader();
			head.Text = "";
			head.Width = 70;
			lv.Columns.Add(head);
		
			for(int i = 0; i < variables.Count; i++)
			{
				Variable var = (Variable)variables[i];
				head = new ColumnHeader();
				head.Text = var.getId();
				head.Width = 30;
				lv.Columns.Add(head);					
			}

		}

		internal void storeRandomOrder()
		{
			// Assumes stored run indexes run from 1 to the run count with no gaps or repeats,
			// since each one addresses a slot of the array.
			lastRandomOrder = new long[getRunCount()];
			for(int i = 0; i < getRunCount(); i++)
			{
				Run r = getRun(i);
				// Records each run's current position under its index: the run with index 3 at
				// position 0 gives lastRandomOrder[2] = 0.
				lastRandomOrder[r.getIndex()-1] = i;
			}
		}

		public void presentRuns(ListView lv, RunType runType, bool showIndex)
		{
			// Both short overloads include replicates and center points.
			presentRuns(lv, runType, true, true, showIndex);
		}

		public void presentRuns(ListView lv, RunType runType, bool showIndex, bool showRandomIndex)
		{
			presentRuns(lv, runType, true, true, showIndex, showRandomIndex);
		}

		public void presentRuns(ListView lv, RunType runType, bool includeReplicates, bool includeCenterPoints, bool showIndex)
		{
			presentRuns(lv, runType, includeReplicates, includeCenterPoints, showIndex, false);
		}

		public void presentRuns(ListView lv, RunType runType, bool includeReplicates, bool includeCenterPoints, bool showIndex, bool showRandomIndex)
		{
			// The list is cleared first, so each call shows a fresh set of rows.
			lv.Items.Clear();

			if(runs != null)
			{
				// Pending changes are rebuilt before display, but only when a generator is
				// attached.
				if(getGenerator() != null && needsRegeneration)
				{
					regenerate();
				}

				for(int i = 0; i < runs.Count; i++)
				{
					Run r = (Run)runs[i];
					if(r != null)
					{
						// Only first repetitions appear unless replicates are requested.
						if(r.getRepititionIndex() == 0 || includeReplicates)
						{

							bool include = true;
							// The design filter shows every run type except center runs, which
							// appear only when requested; any other filter keeps runs of exactly
							// that type.
							if(runType == RunType.design)
							{
								include = include && (r.internalType() != RunType.center ||
									r.internalType() == RunType.center && includeCenterPoints);

							}
							else
							{
								include = include && r.internalType() == runType;
							}

							if(include)
							{
								ListViewItem lvi = r.getViewItem(showIndex, showRandomIndex);
								if(lvi != null)
									lv.Items.AddRange(new ListViewItem[] { lvi });
							}
						}
					}
				}

				// The leading name, index and random-index columns, one to three of them, are
				// sized to their headers; the rest are right-aligned and sized to content. The
				// columns must already exist, as setRunHeaders creates them with the same flags.
				int columnCount = lv.Columns.Count;
				int numbers = 1;
				if(showIndex)
					numbers++;
				if(showRandomIndex)
					numbers++;

				for(int i = 0; i < numbers; i ++)
					lv.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);

				for(int i = numbers; i < columnCount; i ++)
				{
					lv.Columns[i].TextAlign = HorizontalAlignment.Right;
					lv.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				}
			}
		}

		public void presentVariables(ListView lv, ListViewType viewType)
		{
			presentVariables(lv, viewType, true, true);
		}

		public void presentVariables(ListView lv, ListViewType viewType, bool includeResponses, bool includeUncontrollables)
		{
			// Rows appear in the order design, responses, uncontrollables, each list optional
			// after the first.
			lv.Items.Clear();

			for(int i = 0; i < variables.Count; i++)
			{
				Variable v = (Variable)variables[i];
				ListViewItem lvi = v.getViewItem(VariableType.design, viewType);
				lv.Items.AddRange(new ListViewItem[] { lvi });
			}

			if(includeResponses)
			{
				for(int i = 0; i < responses.Count; i++)
				{
					Variable v = (Variable)responses[i];
					ListViewItem lvi = v.getViewItem(VariableType.response, viewType);
					lv.Items.AddRange(new ListViewItem[] { lvi });
				}
			}
			if(includeUncontrollables)
			{
				for(int i = 0; i < uncontrollables.Count; i++)
				{
					Variable v = (Variable)uncontrollables[i];
					ListViewItem lvi = v.getViewItem(VariableType.unControllable, viewType);
					lv.Items.AddRange(new ListViewItem[] { lvi });
				}
			}
		}		

		#endregion

		#region Variables

		public Variable getVariable(int index)
		{
			// Positions here refer to the design list.
			return getVariable(VariableType.design, index);
		}

		public Variable getVariable(VariableType varType, int index)
		{
			Variable result = null;
			ArrayList vars = getVariables(varType);

			// Null for positions outside the chosen list.
			if(index < vars.Count && index >= 0)
			{
				result = (Variable)vars[index];
			}
			
			return result;
		}

		public bool uniformLevelCount(int count)
		{
			// Both extremes must equal the count, so every design variable has exactly that many
			// levels.
			return (getMaxLevelCount() == count) && (getMinLevelCount() == count);
		}

		public int getMaxLevelCount()
		{
			// 0 when there are no design variables.
			int levels = 0;
			for(int i = 0; i < variables.Count; i++)
			{
				levels = Math.Max(levels, 
					getVariable(VariableType.design, i).getLevelCount());
			}

			return levels;
		}

		public int getMinLevelCount()
		{
			// Int32.MaxValue when there are no design variables, so uniformLevelCount fails on an
			// empty design.
			int levels = Int32.MaxValue;
			for(int i = 0; i < variables.Count; i++)
			{
				levels = Math.Min(levels, 
					getVariable(VariableType.design, i).getLevelCount());
			}

			return levels;
		}

		/// <summary>
		/// Get a list of Variable objects
		/// </summary>
		public ArrayList getVariables(VariableType varType)
		{
			// Returns the live list, not a copy, so callers that change it change the design;
			// unlisted types give null.
			ArrayList result = null;
			switch (varType)
			{
				case VariableType.design:
					result = variables;
					break;
				case VariableType.unControllable:
					result = uncontrollables;
					break;
				case VariableType.response:
					result = responses;
					break;
			}

			return result;
		}

		#endregion
		
		#region Manage Variables
		public void clearAllVariables()
		{
			clearVariables(VariableType.design);
			clearVariables(VariableType.response);
			clearVariables(VariableType.unControllable);
		}

		public void clearVariables(VariableType varType)
		{
			// Marks the D-optimal design for rebuilding; runs, ids and needsRegeneration are left
			// alone.
			dOptimal.regenerate = true;
			switch (varType)
			{
				case VariableType.design:
					variables.Clear();
					break;
				case VariableType.unControllable:
					uncontrollables.Clear();
					break;
				case VariableType.response:
					responses.Clear();
					break;
			}
		}

		public int add(Variable var)
		{
			// The overloads default to the variable's own type and allow the design type to
			// change.
			return add(var.getVariableType(), var, true);
		}

		public int add(Variable var, bool allowTypeChange)
		{
			return add(var.getVariableType(), var, allowTypeChange);
		}

		public int add(VariableType varType, Variable var)
		{
			return add(varType, var, true);
		}

		public int add(VariableType varType, Variable var, bool allowTypeChange)
		{
			// Returns the new variable's position in the combined order design, responses,
			// uncontrollables: with three design variables, a second response gets 3 + 2 - 1 = 4.
			int result = -1;
			dOptimal.regenerate = true;
			var.setVariableType(varType);
			// Any variable added drops all constraints.
			constraints = new ArrayList();
			switch (varType)
			{
				case VariableType.design:
					variables.Add(var);
					// A new design variable may change the recommended type, which is applied when
					// allowed.
					result = variables.Count - 1;
					needsRegeneration = true;
					if(allowTypeChange)
						setSuggestedType();
					break;
				case VariableType.response:
					responses.Add(var);
					result = variables.Count + responses.Count - 1;
					needsRegeneration = false;

					// Existing runs get a slot for the new response, so no rebuild is needed.
					for(int i = 0; i < runs.Count; i++)
					{
						this[i].setResponseCount(responses.Count);
					}
					break;
				case VariableType.unControllable:
					uncontrollables.Add(var);
					result = variables.Count + responses.Count + uncontrollables.Count - 1;
					needsRegeneration = false;
					break;
			}

			// Gives the variable a link back to this design.
			var.setDesign(this);

			// The star distance depends on the design-variable count, so it is reset for
			// recomputation.
			if(type == DesignType.responseSurface)
				responseSurface.alpha = 0;

			// setResolution(0) also clears the fractional generators, recomputes p and sets the
			// regeneration flag, after the branch above.
			setResolution(0);

			// Ids are renumbered by position, so the new variable gets the next id of its list.
			generateVariableIDs(varType);

			return result;
		}

		/// <summary>
		/// Get run index of run; or -1 if run not found
		/// </summary>
		public int indexOf(Run r)
		{
			// -1 when the run is not held.
			return runs.IndexOf(r);
		}

		public int indexOf(Variable var)
		{
			// Returns the position inside whichever list holds the variable, not the combined
			// index, so a design and a response variable can both return 0.
			int idx = variables.IndexOf(var);
			if(idx < 0)
			{
				idx = responses.IndexOf(var);
			}
			if(idx < 0)
			{
				idx = uncontrollables.IndexOf(var);
			}

			return idx;
		}

		public int indexOf(VariableType varType, string id)
		{
			int result = -1;
			// Looks the id up in all lists, then asks for its position in the requested list; -1
			// when it is missing there.
			Variable v = find(id);
			switch (varType)
			{
				case VariableType.design:
					result = variables.IndexOf(v);
					break;
				case VariableType.response:
					result = responses.IndexOf(v);
					break;
				case VariableType.unControllable:
					result = uncontrollables.IndexOf(v);
					break;
				default:
					result = -1;
					break;
			}

			return result;
		}

		public int findRun(double[] combination)
		{
			bool found = false;
			int i = 0;
			while(!found && i < runs.Count)
			{
				double[] c = this[i].getCombination();

				// Arrays of different length never match.
				bool match = combination.Length == c.Length;
				for(int ii = 0; ii < c.Length; ii++)
				{
					// Values within 1e-6 count as equal; once match is false, && skips the index,
					// so a stored combination longer than the query never reads past the query's
					// end.
					match = match && Math.Abs(c[ii] - combination[ii]) < 1e-6;
				}

				found = match;
				if(!found)
					i ++;
			}
			if(!found)
			{
				i = -1;
			}

			return i;
		}

		public Variable find(char id)
		{
			// Searches by the one-character id.
			return find(id.ToString());
		}

		/// <summary>
		/// Find a variable given its id
		/// </summary>
		public Variable find(string id)
		{
			// Searches design, then response, then uncontrollable variables and returns the first
			// id match or null. After generateVariableIDs the three lists use upper-case letters,
			// numbers and lower-case letters, so ids clash only when set otherwise, as
			// addDummyVariables does.
			bool found = false;
			Variable result = null;
			int i = 0;
			while(i < variables.Count && !found)
			{
				found = ((Variable)variables[i]).getId() == id;
				if(found)
					result = (Variable)variables[i];
				else
					i++;
			}
			if(!found)
			{
				i = 0;
				while(i < responses.Count && !found)
				{
					found = ((Variable)responses[i]).getId() == id;
					if(found)
						result = (Variable)responses[i];
					else
						i++;
				}
			}
			if(!found)
			{
				i = 0;
				while(i < uncontrollables.Count && !found)
				{
					found = ((Variable)uncontrollables[i]).getId() == id;
					if(found)
						result = (Variable)uncontrollables[i];
					else
						i++;
				}
			}

			return result;
		}

		public int replaceVariable(VariableType varType, Variable var)
		{
			int result = -1;
			// The variable's current type is compared with the list the caller names.
			bool typeChanged = varType != var.getVariableType();
			if(typeChanged)
			{
				// On a type change the variable is removed from the named list by id and added
				// again under its own type; this path returns -1.
				deleteVariable(varType, var);
				add(var);
			}
			else
			{
				dOptimal.regenerate = true;
				var.setVariableType(varType);
				// Otherwise the stored variable with the same id is replaced in place.
				switch (varType)
				{
					case VariableType.design:
						bool found = false;
						int i = 0;
						while(i < variables.Count && !found)
						{
							Variable temp = (Variable)variables[i];
							string tempId = temp.getId();

							found = tempId == var.getId();
							
							if(found)
							{
								variables[i] = var;
							}
							else
							{
								i ++;
							}
						}
						if(found)
						{
							result = i;
							// The mixture bound arrays are updated only when they are long enough
							// to hold this position.
							if(mixture.max != null && mixture.max.Length > i)
								mixture.max[i] = var.getRangeMax();
							if(mixture.min != null && mixture.min.Length > i)
								mixture.min[i] = var.getRangeMin();
						}
						// Replacing a design variable drops all constraints.
						constraints = new ArrayList();
						break;
					case VariableType.response:
						found = false;
						i = 0;
						while(i < responses.Count && !found)
						{
							found = ((Variable)responses[i]).getId() == var.getId();

							if(found)
							{
								responses[i] = var;
								
							}
							else
							{
								i ++;
							}
						}
						if(found)
						{
							// Returned positions are in the combined order: response positions are
							// offset by the design count.
							result = i + variables.Count;
						}
						break;
					case VariableType.unControllable:
						found = false;
						i = 0;
						while(i < uncontrollables.Count && !found)
						{
							found = ((Variable)uncontrollables[i]).getId() == var.getId();

							if(found)
							{
								uncontrollables[i] = var;
								
							}
							else
							{
								i ++;
							}
						}
						if(found)
						{
							result = i + variables.Count + responses.Count;
						}
						break;
				}

				setResolution(0);
			}
			// Both paths mark runs for a rebuild.
			needsRegeneration = true;
		
			return result;
		}

		public void swapVariables(VariableType varType, int idx1, int idx2)
		{
			// Indexes are list positions unless absoluteIndexes is requested.
			swapVariables(varType, idx1, idx2, false);
		}

		public void swapVariables(VariableType varType, int idx1, int idx2, bool absoluteIndexes)
		{
			// Design indexes are used as given; response and uncontrollable indexes can be
			// combined ones that are shifted down below.
			int vIdx1 = idx1;
			int vIdx2 = idx2;
			switch(varType)
			{
				case VariableType.design:
					object temp = variables[vIdx1];
					variables[vIdx1] = variables[vIdx2];
					variables[vIdx2] = temp;
					break;
					
				case VariableType.response:
					if(absoluteIndexes)
					{
						// With three design variables, combined indexes 3 and 4 become response
						// positions 0 and 1.
						vIdx1 = vIdx1 - variables.Count;
						vIdx2 = vIdx2 - variables.Count;
					}

					object temp2 = responses[vIdx1];
					responses[vIdx1] = responses[vIdx2];
					responses[vIdx2] = temp2;
					break;

				case VariableType.unControllable:
					if(absoluteIndexes)
					{
						vIdx1 = vIdx1 - variables.Count - responses.Count;
						vIdx2 = vIdx2 - variables.Count - responses.Count;
					}

					object temp3 = uncontrollables[vIdx1];
					uncontrollables[vIdx1] = uncontrollables[vIdx2];
					uncontrollables[vIdx2] = temp3;
					break;		
			}

			// Ids follow position, so swapped variables also swap ids; runs are not touched.
			generateVariableIDs(varType);
		}

		/// <summary>
		/// Delete the run at the given index
		/// </summary>
		public void deleteRun(int index)
		{
			// Out-of-range positions are ignored, and centerPointCount is not adjusted here.
			if(index >= 0 && index < runs.Count)
			{
				runs.RemoveAt(index);
			}
		}

		public void deleteRun(Run r)
		{
			// Center runs lower the stored center count so it keeps matching the runs.
			if(r.internalType() == RunType.center)
			{
				centerPointCount --;
			}

			runs.Remove(r);
		}

		internal void deleteAllVariables(VariableType varType)
		{
			// Design removal also drops all constraints; ids are not renumbered here.
			switch (varType)
			{
				case VariableType.design:
					variables.Clear();
					constraints = new ArrayList();
					break;
				case VariableType.response:
					responses.Clear();
					break;
				case VariableType.unControllable:
					uncontrollables.Clear();
					break;
			}
		}

		public Variable deleteVariable(string varId)
		{
			// Finds the variable by id in any list.
			Variable result = find(varId);
			if(result != null)
			{
				// Deleting any variable drops all constraints.
				constraints = new ArrayList();

				switch (result.getVariableType())
				{
					case VariableType.design:
						// The position is read before removal because run combinations are trimmed
						// with it below.
						int idx = variables.IndexOf(result);
				
						if(type == DesignType.responseSurface)
							responseSurface.alpha = 0;// RS has to be recalculated if var type has changed
					
						variables.Remove(result);

						// Combinations hold variables in reverse order, the same layout
						// confoundedLevel and getMatrix read: with four variables, deleting
						// position 1 removes entry 2.
						for(int i = 0; i < runs.Count; i++)
						{
							Run r = (Run)runs[i];
							int runIdx = r.getCombination().Length - idx - 1;
							r.deleteCombinationEntry(runIdx);
						}

						// The mixture bounds restart as zero-filled arrays of the new length.
						mixture.max = new double[variables.Count];
						mixture.min = new double[variables.Count];

						needsRegeneration = true;

						constraints = new ArrayList();
						break;
					case VariableType.response:
						responses.Remove(result);
						break;
					case VariableType.unControllable:
						uncontrollables.Remove(result);
						break;
				}

				// Remaining variables of that type are renumbered, so ids can change after a
				// deletion.
				generateVariableIDs(result.getVariableType());
			}

			return result;
		}

		public Variable deleteVariable(VariableType varType, Variable var)
		{
			int index = -1;

			// var must be in the varType list under its id, since the found position indexes that
			// list.
			index = indexOf(varType, var.getId());
			// The variable's back-link is cleared before removal.
			var.setDesign(null);
			return deleteVariable(varType, index);
		}

		public Variable deleteVariable(Variable var)
		{
			return deleteVariable(var.getVariableType(), var);
		}

		/// <summary>
		/// Delete a variable from the design, given its variable index
		/// </summary>
		public Variable deleteVariable(VariableType varType, int index)
		{
			// Unlike deletion by id, this leaves existing run combinations as they are; for design
			// variables needsRegeneration is set so runs get rebuilt.
			Variable result = null;
			switch (varType)
			{
				case VariableType.design:
					result = (Variable)variables[index];
					variables.Remove(result);
					if(type == DesignType.responseSurface)
						responseSurface.alpha = 0;// RS has to be recalculated if var type has changed
					
					needsRegeneration = true;

					// The mixture bounds restart as zero-filled arrays of the new length.
					mixture.max = new double[variables.Count];
					mixture.min = new double[variables.Count];

					constraints = new ArrayList();
					break;
				case VariableType.response:
					result = (Variable)responses[index];
					responses.Remove(result);
					needsRegeneration = false;
					break;
				case VariableType.unControllable:
					result = (Variable)uncontrollables[index];
					uncontrollables.Remove(result);
					needsRegeneration = false;
					break;
			}

			generateVariableIDs(varType);

			return result;
		}

		public void generateVariableIDs(VariableType varType)
		{
			// Ids follow position in the list: design variables get upper-case letters from 'A',
			// uncontrollables lower-case letters from 'a', responses numbers from "1".
			switch (varType)
			{
				case VariableType.design:
					for(int i = 0; i < variables.Count; i ++)
					{
						// The third design variable, position 2, gets 'C'.
						char id = (char)(i + 65);		// Unicode 'A' = 65
						nextDesignVarID = id.ToString();

						((Variable)variables[i]).setId(nextDesignVarID);
					}

					break;
				case VariableType.unControllable:
					for(int i = 0; i < uncontrollables.Count; i ++)
					{
						char id = (char)(i + 97);		// Unicode 'a' = 97
						nextNonControllableVarID = id.ToString();

						((Variable)uncontrollables[i]).setId(nextNonControllableVarID);
					}

					break;
				case VariableType.response:
					for(int i = 0; i < responses.Count; i ++)
					{
						int id = i+1;
						string res = id.ToString();

						((Variable)responses[i]).setId(res);
					}

					break;
			}
		}

		public double confoundedLevel(double[] combination, char[] effects)
		{
			// Maps a combination to a level of the given interaction effect, cycling through the
			// level count of the last variable it reads.
			double result = 0;

			int levelCount = 0;
			for(int i = 0; i < effects.Length; i++)
			{
				// Letters whose index from Toolkit.toIndex falls outside the design list are
				// skipped.
				int vid = Toolkit.toIndex(effects[i]);
				if(vid >= 0 && vid < variables.Count)
				{
					Variable v = (Variable)variables[vid];
					levelCount = v.getLevelCount();
					// Combinations are stored in reverse variable order, so variable 0 is the last
					// entry.
					int idx = combination.Length - vid - 1;
					
					double val = combination[idx];
					if(displayMode == DisplayMode.values)
					{
						// In values mode the stored value is first turned into its level index.
						val = v.getLevelIndex(val);
					}

					// Each letter adds its value plus one, and a value of -1 adds one more, so -1
					// and 0 both count as 1 and +1 counts as 2.
					result += val + 1;
					
					if(val == -1)
						result ++;
				}
			}
			// Two-level example for "AB": values 1 and 1 sum to 4, 4 % 2 is 0, giving 1; values -1
			// and 1 sum to 3, giving 0. With no letter in range the level count stays 0 and
			// floating-point modulo by zero yields NaN.
			result = (levelCount - result % levelCount) - 1;

			return result;
		}
		#endregion

		#region Metrics
		/// <summary>
		/// Get the initial number of runs in this design
		/// </summary>
		public int getInitialRunCount()
		{
			// Base run count before center points, replicates and reference samples.
			int result = 0;

			switch (type)
			{
				case DesignType.fractional:
				case DesignType.fullFactorial:
					// Both factorial kinds multiply the level counts: levels 2, 2 and 3 give 12
					// runs; p does not reduce this count.
					result = 1;

					for(int i = 0; i < countVariables(VariableType.design); i ++)
					{
						result *= getLevels(i);
					}

					break;
				case DesignType.plackettBurman:
					int varCount = countVariables(VariableType.design);
					// Plackett-Burman sizes step by four from 8 up to 24; more than 23 variables
					// give 0.
					if(varCount <= 7)
					{
						result = 8;
					}
					else if(varCount > 7 && varCount <= 11)
					{
						result = 12;
					}
					else if(varCount > 11 && varCount <= 15)
					{
						result = 16;
					}
					else if(varCount > 15 && varCount <= 19)
					{
						result = 20;
					}
					else if(varCount > 19 && varCount <= 23)
					{
						result = 24;
					}
					else
					{
						result = 0;
					}
					break;
				case DesignType.responseSurface:
					// Box-Behnken counts come from the resource table for the variable count.
					if(responseSurface.type == ResponseSurfaceType.boxBehnken)
					{
						string resourceKey = @"box_behnken_" + countVariables(VariableType.design) + @"_point_count";
						string numberString = ResourceReader.getResourceString(resourceKey, typeof(XPeriment.Resources.BoxBehnken));
						// A missing entry gives 0, since Convert.ToInt16 maps a null string to 0.
						result = Convert.ToInt16(numberString);
					}
					else
					{
						// Central composite counts are 2^k factorial points plus 2k star points:
						// three variables give 8 + 6 = 14.
						result = (int)Math.Pow(2, countVariables(VariableType.design)) + 2 * countVariables(VariableType.design);
					}
					break;
				case DesignType.mixture:
					int variableCount = countVariables(VariableType.design);
					int degree = mixture.latticeDegree;

					// A lattice degree of 0 or 1 is replaced by k - 1 and stored back.
					if(degree <= 1)
					{
						degree = variableCount - 1;
						mixture.latticeDegree = degree;
					}

					switch (mixture.type)
					{
						case MixtureType.axial:
							// Axial mixtures use 2k + 1 points: seven for three components.
							result = 2 * variableCount + 1;

							break;
						case MixtureType.lattice:
							result = (int)Toolkit.selections(variableCount + degree - 1, degree);

							break;
						case MixtureType.centroid:
							// Centroid uses (k + 1)^k and stores k as the lattice degree.
							result = (int)Math.Pow(variableCount + 1, variableCount);
							mixture.latticeDegree = variableCount;

							break;
					}
					break;
				default:
					result = 0;
					break;
			}

			return result;
		}

		public int getLevels(int variableIndex)
		{
			Variable var = (Variable)variables[variableIndex];
			int result = var.getLevels().Count;
			// Continuous variables, and those without listed levels, count as two-level.
			if(result == 0 || var.getLeveltype() == LevelType.continuous)
				result = 2;//by default

			return result;
		}

		/// <summary>
		/// Get the number of runs excluding the ref-samples
		/// </summary>
		public int getReplicatedSamplesCount()
		{
			getRunCount();
			getReferenceSampleCount();
			// Runs minus the stored center count; the accuracy depends on that count matching the
			// center runs.
			return runs.Count - centerPointCount;
		}

		internal void removeRefRuns()
		{
			// refSampleCount is a separate value and is not changed here.
			refRuns.Clear();
		}

		public int getRunCount()
		{
			return runs.Count;
		}

		public int getBlockCount()
		{
			return 1;
		}

		public bool setReferenceSampleCount(int refSampleCount)
		{
			// Negative counts are rejected and reported by returning false.
			bool result = (refSampleCount >= 0);
			if(result)
				this.refSampleCount = refSampleCount;

			return result;
		}

		public int getReferenceSampleCount()
		{
			return refSampleCount;
		}

		public bool isFactorial()
		{
			return (typeIn(DesignType.plackettBurman, DesignType.fullFactorial, DesignType.fractional));
		}

		internal int getDefaultCenterPointCount()
		{
			int result = 0;
			// Designs whose design variables are all categorical, including designs with none, get
			// no default center points.
			if(!onlyCategoryVariables())
			{
				// Optimization gives 3 except for factorial, fractional, Plackett-Burman and
				// mixture; screening gives 3 except for D-optimal, response surface and mixture;
				// interaction screening also gives 0 for Plackett-Burman.
				switch (goal)
				{
					case DesignGoal.optimization:
						if(typeIn(DesignType.plackettBurman, DesignType.fullFactorial, DesignType.fractional, DesignType.mixture))
						{
							result = 0;
						}
						else
						{
							result = 3;
						}
						break;
					case DesignGoal.screening:
						if(typeIn(DesignType.doptimal, DesignType.responseSurface, DesignType.mixture))
						{
							result = 0;
						}
						else
						{
							result = 3;
						}
						break;
					case DesignGoal.screeningWithInteraction:
						if(typeIn(DesignType.doptimal, DesignType.responseSurface, DesignType.plackettBurman, DesignType.mixture))
						{
							result = 0;
						}
						else
						{
							result = 3;
						}
						break;
				}
			}

			return result;
		}

		internal int getMinimumCenterPointCount()
		{
			// As written, every goal yields 0.
			int result = 0;

			switch (goal)
			{
				case DesignGoal.optimization:
					if(typeIn(DesignType.plackettBurman, DesignType.fullFactorial, DesignType.fractional))
					{
						result = 0;
					}
					else
					{
						result = 0;
					}
					break;
				case DesignGoal.screening:
					result = 0;
					break;
				case DesignGoal.screeningWithInteraction:
					if(type == DesignType.mixture)
					{
						result = 0;
					}
					else
					{
						result = 0;
					}
					break;
			}

			return result;

		}

		internal void forceCenterPointCount(int centerPointCount)
		{
			// Sets the target count without touching any run.
			this.centerPointCount = centerPointCount;
		}

		public void setCenterPointCount(int centerPointCount)
		{
			// The public overload always generates the center runs.
			setCenterPointCount(centerPointCount, true);
		}

		internal void setCenterPointCount(int centerPointCount, bool regenerate)
		{
			// Without a user-chosen count the value is taken directly, or raised to the default
			// when zero is not allowed.
			if(!userDefinedCPCount)
			{
				if(allowZeroCenterpoints())
				{
					this.centerPointCount = centerPointCount;
				}
				else
				{					
					// Zero not allowed, default 3, request 1: the stored count becomes 3.
					this.centerPointCount = Math.Max(centerPointCount, getDefaultCenterPointCount());
				}


				if(regenerate)
				{
					// clearCenterPoints resets each variable's fixed center value; the center runs
					// themselves are not removed here.
					clearCenterPoints();

					// Generation depends on the requested count, not the stored one.
					if(centerPointCount > 0)
					{
						generator.generateCenterPoints();
					}
				}
			}
			else
			{
				// With a user-chosen count, a request for zero removes the center runs, or keeps
				// the minimum if it is above zero.
				if(centerPointCount == 0 && this.centerPointCount > 0)
				{
					this.centerPointCount = 0;
					if(getMinimumCenterPointCount() > 0)
					{
						this.centerPointCount = getMinimumCenterPointCount();
						if(regenerate)
						{
							generator.generateCenterPoints();
						}
					}
					else
					{
						removeCenterPoints();
					}
				}

				// A larger request regenerates all center points; a smaller one removes surplus
				// center runs.
				if(centerPointCount > 0 && this.centerPointCount != centerPointCount)
				{
					if(centerPointCount > this.centerPointCount)
					{
						this.centerPointCount = centerPointCount;
					
						if(regenerate)
						{
							clearCenterPoints();
							generator.generateCenterPoints();
						}
					}
					else
					{
						// The new value is never below the minimum.
						int newValue = centerPointCount;
						if(newValue < getMinimumCenterPointCount())
							newValue = getMinimumCenterPointCount();
					
					
						// Each pass removes the last center run in the list: current 5, request 2
						// removes the last three.
						for(int i = 0; i < this.centerPointCount - newValue; i++)
						{
							int index = runs.Count - 1;

							bool removed = false;
							// Scans backwards from the end; if no center run is left, nothing is
							// removed in that pass.
							while(index >= 0 && !removed)
							{
								Run r = getRun(index);
								removed = r.internalType() == RunType.center;
							
								if(!removed)
									index --;
							}

							if(removed)
								runs.RemoveAt(index);
						}

						this.centerPointCount = newValue;
					}
				}
			}
		}

		public ArrayList getCenterPoints()
		{
			// A new list is returned; it holds the same run objects as the design.
			ArrayList result = new ArrayList();

			for(int i = 0; i < runs.Count; i++)
			{
				Run r = (Run)getRun(i);
				if(r.internalType() == RunType.center)
				{
					result.Add(runs[i]);
				}
			}

			return result;
		}

		public int getCenterPointCount(bool validate)
		{
			// Validation recounts center runs and overwrites the stored count.
			if(validate)
			{
				centerPointCount = 0;

				for(int i = 0; i < runs.Count; i++)
				{
					Run r = this[i];
					if(r.getType() == RunType.center)
					{
						centerPointCount ++;
					}
				}
			}

			return centerPointCount;
		}

		public int getCenterPointCount()
		{
			return getCenterPointCount(false);
		}

		#endregion

		#region Operations

		public void randomize()
		{
			// Does nothing without a generator.
			if(generator != null)
			{
				// Clearing the flag keeps presentRuns from rebuilding the runs and losing the
				// shuffle.
				needsRegeneration = false;

				generator.shuffle();
				randomized = true;

				// Records the new order so regenerate and sortRunsByOrder can restore it.
				storeRandomOrder();
			}
		}

		public Matrix getMatrix(ArrayList effectList, bool includeCenterPoints)
		{
			// When center runs are excluded, the stored center count must equal the center runs
			// held, because rows are sized by the count but filled by scanning.
			int rowCount = getRunCount();
			if(!includeCenterPoints)
				rowCount -= getCenterPointCount();

			int colCount = effectList.Count;
			// One row per run kept and one column per effect name, each cell read from the run by
			// effect.
			Matrix result = new Matrix(rowCount, colCount);

			int rowIndex = 0;
			for(int runIndex = 0; runIndex < getRunCount(); runIndex ++)
			{
				Run r = (Run)getRun(runIndex);
				if(includeCenterPoints || r.internalType() != RunType.center)
				{
					for(int effectIndex = 0; effectIndex < effectList.Count; effectIndex ++)
					{
						string e = (string)effectList[effectIndex];
						result[rowIndex, effectIndex] = r[e];
					}
					rowIndex ++;
				}
			}

			return result;
		}

		public Matrix getMatrix(ArrayList effectList)
		{
			// Includes center runs by default.
			return getMatrix(effectList, true);
		}

		public object[][] getMatrix()
		{
			// Rows are design runs followed by reference samples; columns cover every variable.
			int factorCount = countVariables(VariableType.design);
			int columnCount = countVariables();
			// Reference rows follow refSampleCount, so that many reference runs must exist.
			int rowCount = getRunCount() + getReferenceSampleCount();
			object[][] M = new object[rowCount][];

			for(int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				M[rowIndex] = new object[columnCount];
			}

			// With main effects included the list starts with A, B, C…, so entry j is the j-th
			// design variable's letter.
			string[] effectNames = getEffectNames(true);

			/*Effects that contain levelnames, show the levelnames for categorical variables. For instance: "cold" and "big" instead of "-1" and "+1" */
			for(int i = 0; i < getRunCount(); i++)
			{
				Run r = getRun(i);
				// Each run generates its samples before its values are read.
				r.generateSamples();
				for(int j = 0; j < factorCount; j++)
				{
					int jj = factorCount - j - 1;
					// In values mode variables with level names show the level text; other cells
					// read the reversed combination.
					if (containsLevelNames(effectNames[j]) && displayMode == DisplayMode.values)
					{
						M[i][j] = getEffectText(r, ' ', effectNames[j]);
					}
					else
					{
						// Combinations are stored in reverse order, so column j reads entry
						// factorCount - j - 1.
						M[i][j] = r[jj];
					}
				}
				// Response and uncontrollable columns of design rows are NaN placeholders.
				for(int j = factorCount; j < columnCount; j++)
				{
					M[i][j] = double.NaN;
				}
			}

			// Reference rows fill only the design columns, read by effect name; their other cells
			// stay null.
			for(int i = 0; i < getReferenceSampleCount(); i++)
			{
				Run r = getRefRun(i);

				for(int j = 0; j < factorCount; j++)
				{
					string effect = effectNames[factorCount - j - 1];
					M[getRunCount() + i][j] = r[effect];
				}
			}

			return M;
		}

		private Variable[] allVariables()
		{
			// Combined order: design, then responses, then uncontrollables.
			Variable[] result = new Variable[countVariables()];
			int idx = 0;
			for(int i = 0; i < countVariables(VariableType.design); i++)
			{
				result[i+idx] = (Variable)variables[i];
			}
			idx += countVariables(VariableType.design);
			for(int i = 0; i < countVariables(VariableType.response); i++)
			{
				result[i+idx] = (Variable)responses[i];
			}
			idx += countVariables(VariableType.response);
			for(int i = 0; i < countVariables(VariableType.unControllable); i++)
			{
				result[i+idx] = (Variable)uncontrollables[i];
			}

			return result;
		}

		/// <summary>
		/// Utility to get the variable name from id
		/// </summary>
		public string getVariableName(string id)
		{
			// Returns the id itself when no variable has it.
			string result = id;
			bool found = false;
			int i = 0;
			Variable[] vars = allVariables();
			while(!found && i < vars.Length)
			{
				found = vars[i].getId() == id;
				if(found)
				{
					result = vars[i].getName();
				} 
				else 
				{
					i++;
				}
			}
			return result;
		}

		/// <summary>
		/// All effects in a calibrationGroup
		/// </summary>
		private string[] allEffectCombos()
		{
			// Builds every interaction of two or more factors, then powers of single factors, then
			// mixture terms for mixture designs.
			int factorCount = countVariables(VariableType.design);
			int numberOfAlternatives = (int)Math.Pow(2, factorCount);

			ArrayList ret = new ArrayList();

			// Each value from 1 to 2^k - 1 is a subset of factors written as k binary digits by
			// Toolkit.toNumericBase.
			for(int i = 1; i < numberOfAlternatives; i++)
			{
				int[] elements = Toolkit.toNumericBase(i, 2, factorCount);
				string alternative = "";
				for(int j = 0; j < elements.Length; j++)
				{
					if(elements[j] == 1)
					{
						// Each set digit adds a letter counted from the end of the digit array, so
						// digit j stands for factor k - j - 1.
						alternative = (char)(elements.Length - j - 1 + 65) + alternative;
					}
				}
				// Single letters are skipped, as main effects are added elsewhere; three factors
				// give four interactions.
				if(alternative.Length > 1)
				{
					
					ret.Add(alternative);
				}
			}

			/*------------------------------------*/
			// Add squared to the end of the list
			/*------------------------------------*/
			for(int i = 0; i < factorCount; i++)
			{
				// Powers of each factor follow, from square up to the k-th power: three factors
				// give AA, AAA, BB, BBB, CC, CCC.
				for(int j = 2; j <= factorCount; j++)
				{
					char c = Toolkit.toTextName(i)[0];

					string val = new string(c, j);

					ret.Add(val);
				}
			}

			// Mixture designs add the pair terms from mixtureSquares.
			if(type == DesignType.mixture)
			{
				ret.AddRange(mixtureSquares());
			}

			string[] strRet = (string[])ret.ToArray(typeof(string));
			return strRet;
		}

		public string[] getEffectNames()
		{
			// The short overloads use the current type and no powers above one.
			return getEffectNames(false, 1);
		}

		/// <summary>
		/// Get a list of effects estimated by this design (the default design type is used)
		/// </summary>
		public string[] getEffectNames(int maxPower)
		{
			return getEffectNames(false, maxPower);
		}

		public string[] getEffectNames(bool includeMainEffects)
		{
			return getEffectNames(includeMainEffects, getType(), 1);
		}

		public string[] getEffectNames(bool includeMainEffects, int maxPower)
		{
			return getEffectNames(includeMainEffects, getType(), maxPower);
		}

		/// <summary>
		/// Get a list of effects estimated by this design
		/// </summary>
		public string[] getEffectNames(bool includeMainEffects, DesignType designType)
		{
			return getEffectNames(includeMainEffects, getType(), 1);
		}

		/// <summary>
		/// Get a list of effects estimated by this design
		/// </summary>
		public string[] getEffectNames(bool includeMainEffects, DesignType designType, int maxPower)
		{
			// Starts from all candidate terms and drops those the design type cannot estimate.
			string[] strRet = allEffectCombos();

			ArrayList ret = new ArrayList();
			// When requested, the list starts with the main effects in letter order.
			if(includeMainEffects)
			{
				ret = getMainEffectsList();
			}

			// Counts as multi-level only for full factorial designs whose largest level count is
			// above two and that have more than one categorical variable.
			bool multiLevelFullFactorial = designType == DesignType.fullFactorial && 
				getMaxLevelCount() > 2 && this.countVariables(VariableType.design, LevelType.category) > 1;
			for(int i = 0; i < strRet.Length; i++)
			{
				bool exclude = false;
				
				Pattern pattern = new Pattern(strRet[i]);
				// A Pattern of size 1 is treated, here and in getInteractionType, as a power of
				// one factor such as AA.
				bool isSingle = pattern.size() == 1;

				// Plackett-Burman and resolution III keep no term longer than one letter, so only
				// main effects remain.
				if(designType == DesignType.plackettBurman ||
					(designType == DesignType.fractional && getResolutionInt() < 4))
				{
					exclude = (strRet[i].Length > 1 ? true : isSingle);
				}
				else if(designType == DesignType.fractional && getResolutionInt() == 4)
				{
					// Resolution IV keeps two-factor interactions; resolution V and up keep terms
					// of up to three letters; factor powers are dropped in all three cases.
					exclude = (strRet[i].Length > 2 ? true : isSingle);
				}
				else if(designType == DesignType.fractional && getResolutionInt() > 4)
				{
					exclude = (strRet[i].Length > 3 ? true : isSingle);
				}
				else if(designType == DesignType.fullFactorial && multiLevelFullFactorial != false)
				{
					// Multi-level full factorials keep two-factor interactions; other full
					// factorials keep every interaction but no powers.
					exclude = (strRet[i].Length > 2 ? true : isSingle);
				}
				else if(designType == DesignType.fullFactorial)
				{
					exclude = isSingle;
				}
				else if(designType == DesignType.plackettBurman)
				{
					exclude = strRet[i].Length > 3;
				}
				else if(designType == DesignType.responseSurface && responseSurface.type == ResponseSurfaceType.boxBehnken)
				{
					// Box-Behnken keeps terms of up to three letters, powers included; central
					// composite matches no branch and keeps all terms.
					exclude = strRet[i].Length > 3;
				}
				else if(designType == DesignType.mixture)
				{
					// Mixtures keep interactions of up to three factors; terms with operators are
					// always kept.
					exclude = (strRet[i].Length > 3 || isSingle) && !pattern.hasOperators();
				}
				else if(designType == DesignType.doptimal)
				{
					// Exclude squares and above from initial design estimates the default CCC model is
					// a second order model
					exclude = strRet[i].Length > 2;
				}

				// For fractional designs a term whose alias under the first defining word is
				// already listed is dropped, so each alias pair appears once.
				if(designType == DesignType.fractional)
				{
					if(fractional.definingRelation == null)
						loadAliasRelationships();

					pattern = new Pattern(strRet[i]);
					if(fractional.definingRelation != null)
						pattern.add(fractional.definingRelation[0]);
					string p = pattern.ToString();
					
					exclude = exclude || ret.Contains(p);
				}

				if(!exclude)
					ret.Add(strRet[i]);
			}

			// Higher powers of each main effect are appended up to maxPower: 2 adds AA, BB…, 3
			// also adds AAA, BBB….
			if(maxPower > 1)
			{
				string[] mainEffects = getMainEffects();
				for(int power = 2; power <= maxPower; power ++)
				{
					for(int i = 0; i < mainEffects.Length; i ++)
					{
						ret.Add(new string(mainEffects[i][0], power));
					}
				}
			}

			string[] sRet = (string[])ret.ToArray(typeof(string));
			return sRet;
		}

		public string[] getVariableIDs()
		{
			string[] result = new string[countVariables()];
			Variable[] vars = allVariables();
			for(int i = 0; i < result.Length; i++)
			{
				result[i] = vars[i].getId();
			}

			return result;
		}

		public string[] getVariableNames()
		{
			string[] result = new string[countVariables()];
			Variable[] vars = allVariables();
			for(int i = 0; i < result.Length; i++)
			{
				result[i] = vars[i].getName();
			}

			return result;
		}

		public string[] getVariableNames(VariableType type)
		{
			string[] result = new string[countVariables(type)];
			Variable[] vars = (Variable[])getVariables(type).ToArray(typeof(Variable));
			for(int i = 0; i < result.Length; i++)
			{
				result[i] = vars[i].getName();
			}

			return result;
		}

		public string getVariableNames(string code)
		{
			// Turns a code such as "AB" into the two variable names joined by "*"; unknown ids
			// stay as given.
			string result = "";
			for(int i = 0; i < code.Length; i++)
			{
				string varId = code.Substring(i, 1);
				result += getVariableName(varId);
				if(i < code.Length - 1)
				{
					result += "*";
				}
			}

			return result;
		}

		public string[] getRunCodes()
		{
			// Design runs first, then reference runs up to refSampleCount.
			string[] result = new string[getRunCount() + getReferenceSampleCount()];
			for(int i = 0; i < getRunCount(); i++)
			{
				result[i] = getRun(i).code();
			}
			for(int i = 0; i < getReferenceSampleCount(); i++)
			{
				result[i + getRunCount()] = getRefRun(i).code();
			}

			return result;
		}

		public VariableType[] getVariableTypes()
		{
			VariableType[] result = new VariableType[countVariables()];
			Variable[] vars = allVariables();
			for(int i = 0; i < result.Length; i++)
			{
				result[i] = vars[i].getVariableType();
			}

			return result;
		}

		public RunType[] getRunTypes()
		{
			int rc = getRunCount();
			RunType[] types = new RunType[rc];
			for(int i = 0; i < rc; i++)
			{
				types[i] = getRun(i).getType();
			}

			return types;
		}

		public bool validFactorCount()
		{
			// Only Box-Behnken designs have restricted factor counts; all others pass.
			bool valid = true;

			DesignType dt = getType();

			if(dt == DesignType.responseSurface)
			{
				if(responseSurface.type == ResponseSurfaceType.boxBehnken)
				{
					// The resource lists the valid counts separated by ';', and the
					// design-variable count must equal one of them.
					string numberString = ResourceReader.getResourceString("box_behnken_valid_factor_count", typeof(XPeriment.Resources.BoxBehnken));
					string[] ss = numberString.Split(new char[] { ';' });

					int ii = 0;
					int count = countVariables(VariableType.design);
					valid = false;
					while(!valid && ii < ss.Length)
					{
						valid = ss[ii] == count.ToString();
						ii++;
					}
				}
				else
				{
					valid = true;
				}
			}
			else
			{
				valid = true;
			}

			return valid;
		}

		public int[,] getDesignMatrixFromResource()
		{
			// Null when no Box-Behnken table exists for the variable count.
			int[,] ret = null;

			int countterinos = countVariables(VariableType.design);
			// Row count comes from getInitialRunCount, which reads the Box-Behnken point count
			// only while the type is a Box-Behnken response surface.
			int runCount = getInitialRunCount();
			string resourceKey = @"box_behnken_" + countterinos + @"_design";
			string numberString = ResourceReader.getResourceString(resourceKey, typeof(XPeriment.Resources.BoxBehnken));
			if(numberString != null)
			{
				ret = new int[runCount, countterinos];

				// Rows are lines, empty ones skipped; columns are tab-separated integers, one per
				// design variable.
				string[] resources = numberString.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < runCount; i ++)
				{
					string[] cols = resources[i].Split(new char[] { '\t' });
					for(int j = 0; j < countterinos; j++)
					{
						ret[i,j] = Convert.ToInt16(cols[j]);
					}
				}
			}

			return ret;
		}

		public bool loadAliasRelationships()
		{
			// Non-numeric resolutions trigger the default search first.
			bool result = false;
			if(getResolutionInt() < 3)
				checkDefaultResolution();

			// Requires design variables and a resolution from III to VII; otherwise nothing is
			// loaded and false returns.
			int nc = countVariables(VariableType.design);
			if(nc > 0)
			{
				if(resolution == Resolution.iii || resolution == Resolution.iv || 
					resolution == Resolution.v || resolution == Resolution.vi || resolution == Resolution.vii)
				{
					int maxLevelCount = getMaxLevelCount();//this is a temporary work-around! to enable multilevel use)
					// The first key uses the resolution's enum name; a positive fractional.index
					// is appended to pick another alias alternative, e.g. index 2 adds "2".
					string resourceKey = @"fractional_factorial_" + maxLevelCount + "_" + nc + "_" + resolution;
					
					if(this.fractional.index > 0)
						resourceKey += this.fractional.index;
					
					string resourceOption = @"fractional_factorial_"; 
					// The first entry names a second entry under the same prefix; a missing first
					// entry leaves only the prefix, since C# concatenates null as empty.
					resourceOption += ResourceReader.getResourceString(resourceKey, typeof(XPeriment.Resources.FractionalFactorial));
					// The second entry holds the generator data.
					string numberString = ResourceReader.getResourceString(resourceOption, typeof(XPeriment.Resources.FractionalFactorial));
					if(numberString != null)
					{
						// The value splits on ':'; at least four parts are needed, the second
						// being p and the fourth the generators separated by ';'.
						string[] parts = numberString.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
						if(parts.Length >= 4)
						{
							fractional.p = Convert.ToInt16(parts[1]);
							string genString = parts[3];
							fractional.generators = genString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

							// The letter of base factor k - p - 1 anchors the names given to the
							// added factors, e.g. index 2 for five factors and p = 2.
							string last = Toolkit.toTextName(nc - fractional.p - 1);
							fractional.definingRelation = makeDefiningRelation(last, fractional.generators);

							result = true;
						}
					}
					else
					{
						// No generator entry clears the resolution and the fractional settings.
						setResolution(0);
					}
				}
			}

			return result;
		}

		public int confoundingAlternativesCount()
		{
			// 0 when no count entry exists for this level count, variable count and resolution.
			int result = 0;

			int nc = countVariables(VariableType.design);
			int maxLevelCount = getMaxLevelCount();//this is a temporary work-around! to enable multilevel use)
			string resourceKey = @"fractional_factorial_count_" + maxLevelCount + "_" + nc + "_" + resolution;
			string numberString = ResourceReader.getResourceString(resourceKey, typeof(XPeriment.Resources.FractionalFactorial));
			if(numberString != null)
			{
				result = Convert.ToInt32(numberString);
			}

			return result;
		}

		/// <summary>
		/// Get a list of base confounding effect names
		/// </summary>
		public string[] getConfoundingCodes()
		{
			// Candidate effects are grouped by length, shortest first, and only lengths below the
			// resolution are kept.
			int nc = countVariables(VariableType.design);
			int nl = (int)Math.Pow(2, nc);
			int resolution = getResolutionInt();

			ArrayList ret = new ArrayList();
			// Lengths run from 1 to k - 1; resolution IV with five factors keeps lengths 1, 2 and
			// 3, and resolution 0 keeps nothing.
			for(int i = 1; i < nc; i++)
			{
				for(int j = 1; j < nl; j++)
				{
					string code = Pattern.code(j, nc);
					// Each value j from 1 to 2^k - 1 is turned into a factor code by Pattern.code.
					if(code.Length == i && code.Length < resolution)
					{
						ret.Add(code);
					}
				}
			}

			string[] sRet = (string[])ret.ToArray(typeof(string));
			return sRet;
		}

		/// <summary>
		/// Get a confoundings
		/// </summary>
		private string[] getAliases(string factor, string[] definingRelation)
		{
			// Empty when no defining relation is loaded.
			List<string> tmp = new List<string>();
			if(definingRelation != null && definingRelation.Length > 0)
			{
				Pattern main = new Pattern(factor);
				for(int i = 0; i < definingRelation.Length; i++)
				{
					Pattern alias = new Pattern(definingRelation[i]);

					// Only defining words sharing a letter with the effect contribute, each
					// combined with it through Pattern's + operator.
					if(alias.containsOneOf(factor))
					{
						// Repeated aliases are stored once.
						Pattern aliasedPattern = alias + main;

						if(!tmp.Contains(aliasedPattern.getPattern()))
						{
							tmp.Add(aliasedPattern.getPattern());
						}
					}
				}
			}

			string[] ret = new string[tmp.Count];
			tmp.CopyTo(ret);

			return ret;
		}

		private string[] makeDefiningRelation(string last, string[] g)
		{
			// Empty when there are no generators.
			string[] ret = new string[0];

			List<string> confoundings = new List<string>();
			for(int i = 0; i < g.Length; i++)
			{
				Pattern p = new Pattern(g[i]);
				// Each generator is combined with the name Pattern.next gives for the next letter
				// after the base letters, one step further per generator.
				p += Pattern.next(last, i+1);

				if(!confoundings.Contains(p.getPattern()))
				{
					confoundings.Add(p.getPattern());
				}
			}

			// Closure: the loop keeps combining every pair of known words until a pass adds
			// nothing.
			int opCount = confoundings.Count;
			bool loop = true;
			while(loop)
			{	
				string[] definingRelations = new string[confoundings.Count];
				confoundings.CopyTo(definingRelations);

				// With two generators the first pass can add at most their single pairwise
				// product.
				for(int i = 0; i < definingRelations.Length-1; i++)
				{
					for(int j = i+1; j < definingRelations.Length; j++)
					{
						Pattern p = new Pattern(definingRelations[i]);
						p += definingRelations[j];
						if(!confoundings.Contains(p.getPattern()))
						{
							confoundings.Add(p.getPattern());
						}
					}
				}

				// The list only grows, so the loop ends once a pass adds no word.
				loop = confoundings.Count > opCount;
				opCount = confoundings.Count;
			}

			ret = new string[confoundings.Count];
			confoundings.CopyTo(ret);

			return ret;
		}

		internal string[] getConfoundingBase(bool useVariableNames)
		{
			// Each description line looks like "1: AB + CDE"; the first effect after the number is
			// returned.
			string[] confoundings = getConfoundingDescription(useVariableNames);
			string[] result = new string[confoundings.Length];

			for(int i = 0; i < confoundings.Length; i ++)
			{
				// Splitting on '+', ':' and spaces turns "1: AB + CDE" into "1", "AB", "CDE", so
				// part 1 is "AB".
				string[] parts = confoundings[i].Split(new char[]{'+', ':', ' '}, StringSplitOptions.RemoveEmptyEntries);
				string confounding = parts[1].Trim();
	
				result[i] = confounding;
			}

			return result;
		}

		public string[] getConfoundingDescription(bool useVariableNames)
		{
			// Null unless the design is fractional.
			string[] ret = null;
			if(type == DesignType.fractional)
			{	
				// Generators and defining relation are loaded on demand.
				if(fractional.definingRelation == null)
					loadAliasRelationships();

				string con = "";
				int nc = countVariables(VariableType.design);
				int nl = (int)Math.Pow(2, nc);
				string[] varNames = getVariableNames();

				// done collects generators and defining words so they are not listed as effects
				// themselves.
				List<string> done = new List<string>();
				for(int i = 0; i < fractional.generators.Length; i ++)
				{
					if(!done.Contains(fractional.generators[i]))
						done.Add(fractional.generators[i]);
				}
				for(int i = 0; i < fractional.definingRelation.Length; i ++)
				{
					if(!done.Contains(fractional.definingRelation[i]))
						done.Add(fractional.definingRelation[i]);
				}

				// Candidates are codes shorter than the resolution, shortest first.
				string[] confounds = getConfoundingCodes();
								
				string[] currentCodes = getEffectNames(true);
				ArrayList lst = new ArrayList();
				
				int j = 0;
				for(int i = 0; i < confounds.Length; i ++)
				{
					string v = confounds[i];
					// Listed only if the design estimates the effect and no earlier line already
					// covered it.
					bool isIncluded = Array.IndexOf(currentCodes, v) >= 0 && !done.Contains(v);

					if(isIncluded)
					{
						j++;
						// Lines are numbered from 1 in the order written.
						con = j + ": ";
						if(useVariableNames)
						{
							con += getVariableNames(v);
						}
						else
						{
							con += v;
						}
						con += " + ";
						// Aliases come from the defining relation, shown as codes or as names
						// joined by "*".
						string[] aliases = getAliases(v, fractional.definingRelation);
						for(int ii = 0; ii < aliases.Length; ii ++)
						{
							if(useVariableNames)
							{
								con += getVariableNames(aliases[ii]);
							}
							else
							{
								con += aliases[ii];
							}

							if(ii < aliases.Length - 1)
							{
								con += " + ";
							}
							// Aliases count as covered, so later candidates equal to one are
							// skipped.
							if(!done.Contains(aliases[ii]))
								done.Add(aliases[ii]);
						}
						
						lst.Add(con);
					}
				}

				ret = (string[])lst.ToArray(typeof(string));
			}

			return ret;
		}

		public void setAllVariableLevelType(LevelType levelType)
		{
			setAllVariableLevelType(levelType, VariableType.design);
			setAllVariableLevelType(levelType, VariableType.unControllable);
			setAllVariableLevelType(levelType, VariableType.response);
			needsRegeneration = true;
		}

		public void setAllVariableLevelType(LevelType levelType, VariableType varType)
		{
			// Sets every variable of one type and marks runs for a rebuild.
			ArrayList list = getVariables(varType);
			for(int i = 0; i < list.Count; i++)
			{
				((Variable)list[i]).setLeveltype(levelType);
			}
			needsRegeneration = true;
		}

		public void addDummyVariables(string prefix, VariableType type, int count, int rangeFrom, int rangeTo, bool regenerateRuns)
		{
			// Makes a two-entry level list from the range ends.
			ArrayList levels = new ArrayList();
			levels.Add(rangeFrom);
			levels.Add(rangeTo);
			addDummyVariables(prefix, type, count, levels, regenerateRuns);
		}

		public void addDummyVariables(string prefix, VariableType type, int count, ArrayList levels, bool regenerateRuns)
		{
			// Dummies skip add(Variable): constraints, resolution and ids stay as they are, and no
			// back-link to the design is set.
			for(int i = 0; i < count; i ++)
			{
				Variable v = new Variable();
				v.setDummy(true);
				// Ids are the prefix, an underscore and a one-based number, with the id also used
				// as name.
				string id = prefix + "_" + (i+1);
				v.setId(id);
				v.setName(id);
				v.setVariableType(type);
				v.setLevels(levels);
				switch (type)
				{
					case VariableType.design:
						variables.Add(v);
						break;
					case VariableType.unControllable:
						uncontrollables.Add(v);
						break;
					case VariableType.response:
						responses.Add(v);
						break;
				}

				// The flag is set only inside the loop, so a count of 0 leaves it unchanged.
				needsRegeneration = regenerateRuns;
			}
		}

		public void removeDummyVariables(VariableType type, bool regenerateRuns)
		{
			// count shrinks with each deletion while i stays, because the later variables shift
			// down.
			int count = countVariables(type);

			int i = 0;
			while(i < count)
			{
				Variable v = getVariable(type, i);
				if(v.isDummy())
				{
					// deleteVariable renumbers the ids of the type after each removal, which is
					// why the loop rereads each variable by position instead of keeping ids.
					deleteVariable(v.getId());
					count --;
				}
				else
				{
					i ++;
				}
			}

			needsRegeneration = regenerateRuns;
		}

		public int getDummyCount(VariableType type)
		{
			// Counts variables flagged as dummies in one list.
			ArrayList vars = getVariables(type);
			int result = 0;
			for(int i = 0; i < vars.Count; i++)
			{
				Variable v = (Variable)vars[i];
				if(v.isDummy())
				{
					result ++;
				}
			}

			return result;
		}

		#endregion

		public bool mixtureIsSimplex()
		{
			// Decides whether the component maxima describe a simplex for the mixture target.
			bool result = false;
			bool maxTargetExceedsLimit = false;


			int nc = countVariables(VariableType.design);
			double maxMax = double.MaxValue;
			double sumMax = 0;

			//calculate maxTargetExceedsLimit
			for(int i = 0; i < nc; i ++)
			{
				Variable v = getVariable(VariableType.design, i);
				double currentMax = v.getRangeMax();
				// maxMax ends as the smallest range maximum, as Math.Min keeps the lower value.
				maxMax = Math.Min(maxMax, currentMax);
				sumMax += currentMax;
			}
			// True when the maxima of all but the most limited component together stay at or below
			// the target.
			maxTargetExceedsLimit = sumMax - maxMax <= mixture.target;

			// Maxima summing to 1 within 1e-5, or a target above 1, count as a simplex; otherwise
			// the limit test decides. Maxima 0.6, 0.5 and 0.4 with target 1 give 1.5 - 0.4 = 1.1,
			// so false.
			result = Math.Abs(sumMax - 1) < 0.00001 || mixture.target > 1;
			if(!result)
			{
				return maxTargetExceedsLimit;
			}

			return true;
		}

		public bool[] mixtureConsistency()
		{
			// Null for fewer than two design variables or when bounds are missing.
			bool[] consistency = null;
			int varCount = countVariables(VariableType.design);
			if(varCount >= 2 && mixture.min != null && mixture.max != null)
			{
				for(int i = 0; i < varCount; i ++)
				{
					double currentRangeMax = getVariable(i).getRangeMax();
				}

					
				// Mixture designs get four checks; other designs with bounds get four true flags
				// further down.
				if(type == DesignType.mixture)
				{
					consistency = new bool[4];
					// Bounds of 0 to 100 on every component make the first two checks true without
					// computing.
					bool originalConstrained = true;
					int i;

					// check for original contraint (All 0 to 100)
					for(i = 0; i < varCount; i ++)
					{
						originalConstrained = originalConstrained && mixture.max[i] == 100 && mixture.min[i] == 0;
					}

					double invalidRange = 0;
					double invalidRangeMax = 0;
					if(originalConstrained)
					{
						consistency[0] = true;
						consistency[1] = true;
					}
					else
					{
						for(i = 0; i < varCount; i ++)
						{
							Variable v = getVariable(VariableType.design, i);
							// Component i's upper bound plus every other component's lower bound,
							// each scaled to its variable's range; if any i gives at most 1, check
							// 0 holds.
							invalidRange = 
								(mixture.max[i] - v.getRangeMin())/
								(v.getRangeMax() - v.getRangeMin());
							invalidRangeMax = 
								(mixture.min[i] - v.getRangeMin())/
								(v.getRangeMax() - v.getRangeMin());

							// The other components contribute their lower bounds to the first sum
							// and their upper bounds to the second.
							for(int j = 0; j < varCount; j ++)
							{
								if(i != j)
								{
									Variable vv = getVariable(VariableType.design, j);
									invalidRange += 
										(mixture.min[j] - vv.getRangeMin())/
										(vv.getRangeMax() - vv.getRangeMin());

									invalidRangeMax += 
										(mixture.max[j] - vv.getRangeMin())/
										(vv.getRangeMax() - vv.getRangeMin());
								}
							}
						

							if(invalidRange <= 1)
							{
								consistency[0] = true;
							}
							// Check 1 holds if, for some i, its lower bound plus the others' upper
							// bounds reach 1.
							if(invalidRangeMax >= 1)
							{
								consistency[1] = true;
							}
						}
					}

					// Checks 2 and 3 compare raw bound sums with the target: maxima 60, 50, 40 sum
					// to 150, which meets a target of 100.
					invalidRange = 0;
					invalidRangeMax = 0;
					for(i = 0; i < varCount; i ++)
					{
						invalidRange += mixture.max[i];
						invalidRangeMax += mixture.min[i];
					}
					
					// Check 2: upper bounds can reach the target; check 3: lower bounds stay below
					// it.
					consistency[2] = invalidRange - mixture.target >= 0;
					consistency[3] = invalidRangeMax - mixture.target < 0;
				}
			}

			// Designs other than mixture with valid bounds report all four checks as passed.
			if(consistency == null && varCount >= 2 && mixture.min != null && mixture.max != null)
			{
				consistency = new bool[4];
				consistency[0] = true;
				consistency[1] = true;
				consistency[2] = true;
				consistency[3] = true;
			}

			return consistency;
		}

		public string getConstraintsRtf()
		{
			// Null when there are no constraints.
			string result = null;

			if(constraints.Count > 0)
			{
				result = "";
				for(int i = 0; i < constraints.Count; i ++)
				{
					string rtf = getConstraint(i).toRtf(getVariableNames());
					if(i > 0)
					{
						// Each later piece loses the text before its first space so only the first
						// piece keeps the document opening.
						int idx = rtf.IndexOf(' ');
						rtf = rtf.Substring(idx);
					}
					if(i < constraints.Count - 1)
					{
						// Every piece but the last loses its final closing brace and the character
						// before it, so the pieces chain into one document.
						int idx = rtf.LastIndexOf('}');
						rtf = rtf.Substring(0, idx-1);
					}
					// Each constraint ends with an RTF paragraph mark.
					result = result + rtf + " \\par";
				}
				result += "}";
				// The combined text gets one closing brace, and the listed control word is
				// replaced by RTF left alignment.
				result = result.Replace("\\qcombination", "\\ql");
			}

			return result;
		}

		/// <summary>
		/// Return true if this design needs regeneration of design combinations
		/// </summary>
		public bool mustRegenerate()
		{
			// Mirrors needsRegeneration, which setters raise and regenerate paths consume.
			return needsRegeneration;
		}

		/// <summary>
		/// Sets the response the run[n], variable[m] to the given value
		/// </summary>
		public void setResponse(int runIndex, int responseIndex, double value)
		{
			// Out-of-range run or response indexes are ignored.
			if(runIndex >= 0 && runIndex < getRunCount() && responseIndex >= 0 && responseIndex < responses.Count)
			{
				getRun(runIndex).setResponse(responseIndex, value);
			}
		}

		/// <summary>
		/// Sets the response the refRun[n], variable[m] to the given value
		/// </summary>
		public void setRefResponse(int runIndex, int responseIndex, double value)
		{
			if(runIndex >= 0 && runIndex < getRunCount() && responseIndex >= 0 && responseIndex < responses.Count)
			{
				// Writes into the reference run at that position; loadResponses feeds these after
				// the design runs.
				getRefRun(runIndex).setResponse(responseIndex, value);
			}
		}


		public double getResponse(int runIndex, int responseIndex)
		{
			// double.MinValue marks a run index past the end.
			double result = double.MinValue;
			if(runIndex < getRunCount())
			{
				result = getRun(runIndex).getResponse(responseIndex);
			}

			return result;
		}

		/// <summary>
		/// Positional access: reading past the end gives null, writing past the end is ignored.
		/// </summary>
		public virtual Run this[int runIndex]
		{			
			get
			{
				Run result = null;
				if(runIndex < getRunCount())
				{
					result = getRun(runIndex);
				}
				return result;
			}
			set
			{
				if(runIndex < getRunCount())
				{
					setRun(runIndex, value);
				}
			}
		}

		public virtual double this[int runIndex, int variableIndex]
		{
			get
			{
				// double.MinValue marks an index out of range.
				double result = double.MinValue;
				if(runIndex < getRunCount())
				{
					Run r = getRun(runIndex);
					if(variableIndex < countVariables() && variableIndex >= 0)
					{
						result = r.get(variableIndex);
					}
				}
				return result;
			}

			set
			{
				if(runIndex < getRunCount())
				{
					Run r = getRun(runIndex);
					if(variableIndex < countVariables())
					{
						r.set(variableIndex, value);
					}
				}
			}
		}

		/// <summary>
		/// Get the main effects string
		/// </summary>
		public ArrayList getMainEffectsList()
		{
			// Letters by position from 'A', matching the ids generateVariableIDs gives design
			// variables: three variables give A, B, C.
			ArrayList ret = new ArrayList();
			for(int i = 0; i < countVariables(VariableType.design); i++)
			{
				ret.Add((char)(i+65)+"");
			}

			return ret;
		}

		/// <summary>
		/// Get the main effects string array
		/// </summary>
		public string[] getMainEffects()
		{
			string[] sRet = (string[])getMainEffectsList().ToArray(typeof(string));
			return sRet;
		}

		public string getColumnGroupName(int group)
		{
			// Group labels follow the groups getColumnGroup builds for the same type; unlisted
			// combinations give an empty string.
			string result = "";

			switch (type)
			{
				case DesignType.fractional:
					switch (group)
					{
						case 0:
							result = "Main effects";
							break;
						case 1:
							result = "Main effects + Interactions (2- var)";
							break;
						case 2:
							result = "Main effects + Interactions (2- and 3- var)";
							break;
					}
					break;
				case DesignType.plackettBurman:
					result = "Main effects";
					break;
				case DesignType.responseSurface:
					if(responseSurface.type == ResponseSurfaceType.boxBehnken)
					{
						switch (group)
						{
							case 0:
								result = "Main effects";
								break;
							case 1:
								result = "Main effects + Interactions (2- var)";
								break;
							case 2:
								result = "Main effects + Interactions (2- and) + Quadratic";
								break;
						}
					}
					else
					{
						switch (group)
						{
							case 0:
								result = "Main effects + Interactions (2- var) + Quadratic";
								break;
							case 1:
								result = "Main effects + Interactions (2- var) + Quadratic + Cubic";
								break;
							case 2:
								result = "Main effects + Interactions (2- and 3- var) + Quadratic";
								break;
							case 3:
								result = "Main effects + Interactions (2- and 3- var) + Quadratic + Cubic";
								break;
						}
					}
					break;
				case DesignType.mixture:
					switch (group)
					{
						case 0:
							result = "First order";
							break;
						case 1:
							result = "Second order";
							break;
						case 2:
							result = "Full cubic";
							break;
						case 3:
							result = "Special cubic";
							break;
					}
					break;
				case DesignType.fullFactorial:
				case DesignType.doptimal:
					switch (group)
					{
						case 0:
							result = "Main effects";
							break;
						case 1:
							result = "Main effects + Interactions (2- var)";
							break;
						case 2:
							result = "Main effects + Interactions (2- and 3- var)";
							break;
						case 3:
							result = "Main effects + Interactions (2- var) + Quadratic";
							break;
						case 4:
							result = "Main effects + Interactions (2- var) + Quadratic + Cubic";
							break;
						case 5:
							result = "Main effects + Interactions (2- and 3- var) + Quadratic";
							break;
						case 6:
							result = "Main effects + Interactions (2- and 3- var) + Quadratic + Cubic";
							break;
					}
					break;
			}

			return result;
		}

		public object[,] getColumnGroups()
		{
			// Each row pairs a group label with the effect names in that group.
			int groupCount = getColumnGroupCount();
			int headCount = 2;
			object[,] ret = new object[groupCount, headCount];

			for(int i = 0; i < groupCount; i ++)
			{
				string name = getColumnGroupName(i);
				string[] groupContents = getColumnGroup(i);

				ret[i, 0] = name;
				ret[i, 1] = groupContents;
			}
					
			return ret;
		}

		private bool blockedPattern(ArrayList illegal, string p)
		{
			// True when any string in the list contains p as a substring.
			bool ret = false;
			for(int i = 0; i < illegal.Count; i ++)
			{
				string s = (string)illegal[i];
				ret = ret || (s.IndexOf(p) >= 0);
			}

			return ret;
		}

		public string[] getColumnGroup(int group)
		{
			// Builds the effect list for one model group, always starting with the main effects
			// except for fractional designs.
			ArrayList inc = new ArrayList();
			string[] ret = null;

			// Candidates include interactions and powers up to cubes.
			string[] effects = getEffectNames(3);
			ArrayList main = getMainEffectsList();
			ArrayList illegal = new ArrayList();

			switch (type)
			{
				case DesignType.fullFactorial:
					inc.AddRange(main);
					for(int i = 0; i < effects.Length; i ++)
					{
						Pattern p = new Pattern(effects[i]);
						bool include = false;
						switch (group)
						{
							case 0:
								include = false;
								break;
							case 1:
								include = (p.size() == 2);
								break;
							// Group 2 adds three-factor interactions unless discrete ANOVA
							// applies; higher groups take every candidate.
							case 2:
								if(useDiscreteAnova())
								{
									include = (p.size() == 2);
								}
								else 
								{
									include = (p.size() == 2 || p.size() == 3);
								}
								break;
							default:
								include = true;
								break;
						}

						if(include)
						{
							if(!inc.Contains(effects[i]))
								inc.Add(effects[i]);
						}
					}
					break;
				case DesignType.fractional:
					// Fractional groups come from the confounding codes; the defining relation
					// must already be loaded.
					string[] effects2 = getConfoundingCodes();
					int r = getResolutionInt();

					for(int i = 0; i < effects2.Length; i ++)
					{
						string effect = effects2[i];
						Pattern p = new Pattern(effect);
						Pattern pAlias = new Pattern(effect);
						pAlias.add(fractional.definingRelation[0]);
						bool include = false;
						switch (group)
						{
							case 0:
								include = effect.Length == 1;
								break;
							case 1:
								include = effect.Length == 1 || p.size() == 2;
								break;
							case 2:
								include = effect.Length == 1 || p.size() == 2 || p.size() == 3;
								break;
							default:
								include = false;
								break;
						}

						// An effect is skipped when its alias under any defining word is already
						// included, so each alias set is represented once.
						bool exclude = false;
						for(int ii = 0; ii < fractional.definingRelation.Length; ii++)
						{
							Pattern pPartOfAlias = new Pattern(effect);
							pPartOfAlias.add(fractional.definingRelation[ii]);
							exclude = exclude || inc.Contains(pPartOfAlias.ToString());
							illegal.Add(pPartOfAlias.ToString());
						}

						if(include && !exclude)
						{							
							inc.Add(effect);
						}
					}
					break;
				// Plackett-Burman has only main effects.
				case DesignType.plackettBurman:
					inc.AddRange(main);
					break;
				case DesignType.responseSurface:
					inc.AddRange(main);

					if(responseSurface.type == ResponseSurfaceType.boxBehnken)
					{
						for(int i = 0; i < effects.Length; i ++)
						{
							Pattern p = new Pattern(effects[i]);
							bool include = false;
							switch (group)
							{
								case 0:
									include = false;
									break;
								case 1:
									include = p.size() == 2 && effects[i].Length == 2;
									break;
								case 2:
									// && binds tighter than ||: two-factor interactions, or a
									// single factor written with two letters, i.e. a square.
									include = p.size() == 2 || p.size() == 1 && effects[i].Length == 2;
									break;
								default:
									include = false;
									break;
							}
							if(include)
							{
								if(!inc.Contains(effects[i]))
									inc.Add(effects[i]);
							}
						}
					}
					else
					{
						for(int i = 0; i < effects.Length; i ++)
						{
							Pattern p = new Pattern(effects[i]);
							bool include = false;
							switch (group)
							{
								case 0:
									// Group 0 is the quadratic model; groups 1 and 3 add cubes,
									// groups 2 and 3 add three-factor interactions.
									include = p.size() == 2 || p.size() == 1 && effects[i].Length == 2;
									break;
								case 1:
									include = p.size() == 2 || p.size() == 1 && effects[i].Length == 2 || 
										p.size() == 1 && effects[i].Length == 3;
									break;
								case 2:
									include = p.size() == 2 || p.size() == 3 || p.size() == 1 && effects[i].Length == 2;
									break;
								case 3:
									include = p.size() == 2 || p.size() == 3 || p.size() == 1 && effects[i].Length == 2 || 
										p.size() == 1 && effects[i].Length == 3;
									break;
								default:
									include = false;
									break;
							}
							if(include)
							{
								if(!inc.Contains(effects[i]))
									inc.Add(effects[i]);
							}
						}

						// Cubes of every main effect are added for the cubic groups even if the
						// candidates lacked them.
						if(group == 1 || group == 3)
						{
							for(int i = 0; i < main.Count; i++)
							{
								string m = (string)main[i];
								string m3 = m+m+m;
								if(!inc.Contains(m3))
									inc.Add(m3);
							}
						}
					}

					break;
				case DesignType.mixture:
					inc.AddRange(main);
					for(int i = 0; i < effects.Length; i ++)
					{
						Pattern p = new Pattern(effects[i]);
						bool include = false;
						// Terms with operators appear only in group 2; groups 2 and 3 also take
						// two- and three-factor interactions, group 1 only two-factor ones.
						if(p.hasOperators())
						{
							include = group == 2;
						}
						else
						{
							switch (group)
							{
								case 0:
									include = false;
									break;
								case 1:
									include = p.size() == 2;
									break;
								case 2:
									include = p.size() == 2 || p.size() == 3;
									break;
								case 3:
									include = p.size() == 2 || p.size() == 3;
									break;
								default:
									include = false;
									break;
							}
						}
						if(include)
						{
							if(!inc.Contains(effects[i]))
								inc.Add(effects[i]);
						}
					}
					break;
				case DesignType.doptimal:
					inc.AddRange(main);

					// D-optimal: group 1 adds two-factor interactions, group 2 also squares, group
					// 3 every candidate; group 0 stays main effects only.
					for(int i = 0; i < effects.Length; i++)
					{
						Pattern p = new Pattern(effects[i]);
						bool include = false;
						switch (group)
						{
							case 1:
								include = p.size() == 2;
								break;
							case 2:
								include = p.size() == 2 || p.size() == 1 && effects[i].Length == 2;
								break;
							case 3:
								include = p.size() == 2 || p.size() == 1 && effects[i].Length == 2;
								include = true;
								break;
							default:
								include = false;
								break;
						}

						if(include)
						{
							if(!inc.Contains(effects[i]))
								inc.Add(effects[i]);
						}
					}
					break;
			}

			ret = (string[])inc.ToArray(typeof(string));

			return ret;
		}

		private InteractionType getInteractionType(string interaction)
		{
			// Classifies a term by length and by whether it is one factor repeated: "AB" is a
			// two-factor interaction, "AA" quadratic, "AAA" cubic, longer terms higher.
			InteractionType interactionType = InteractionType.main;
			Pattern p = new Pattern(interaction);
			bool isSquared = p.size() == 1;

			switch(interaction.Length)
			{
				case 1:
					break;
				case 2:
					if(isSquared)
					{
						interactionType = InteractionType.quadratic;
					}
					else
					{
						interactionType = InteractionType.level2;
					}
					break;
				case 3:
					if(isSquared)
					{
						interactionType = InteractionType.cubic;
					}
					else
					{
						interactionType = InteractionType.level3;
					}
					break;
				default:
					interactionType = InteractionType.higher;
					break;
			}

			return interactionType;
		}

		public bool useDiscreteAnova()
		{
			// Needs a largest level count above two and at least one categorical design variable.
			return getMaxLevelCount() > 2 && countVariables(VariableType.design, LevelType.category) >= 1;
		}

		public int getColumnGroupCount()
		{
			// Group counts per type match the labels in getColumnGroupName.
			int result = 0;

			int varCount = variables.Count;

			// Full factorial with discrete ANOVA or two variables has two groups, otherwise three;
			// fractional gives one for III, two for IV, otherwise three or two; Box-Behnken three;
			// central composite four, or two for two variables.
			switch (type)
			{
				case DesignType.fullFactorial:
					if(useDiscreteAnova())
					{
						result = 2;
					}
					else if(varCount > 2)
					{
						result = 3;
					}
					else
					{
						result = 2;
					}
					break;
				case DesignType.fractional:
					if(getResolutionInt() == 3)
					{
						result = 1;
					}
					else if(getResolutionInt() == 4)
					{
						result = 2;
					}
					else if(varCount > 2)
					{
						result = 3;
					}
					else
					{
						result = 2;
					}
					break;
				case DesignType.plackettBurman:
					result = 1;
					break;
				case DesignType.responseSurface:
					if(responseSurface.type == ResponseSurfaceType.boxBehnken)
					{
						result = 3;
					}
					else if(varCount > 2)
					{
						result = 4;
					}
					else
					{
						result = 2;
					}
					break;
				case DesignType.mixture:
					result = 4;
					break;
				case DesignType.doptimal:
					result = 3;
					break;
				default:
					result = 1;
					break;
			}

			return result;
		}

		internal void setXMatrix(Matrix X)
		{
			// Stored for later reads through getXMatrix and getXArray.
			this.X = X;
		}

		public double[,] getXMatrix()
		{
			// Null when no matrix has been set.
			double[,] ret = null;
			if(X != null)
			{
				ret = Toolkit.convert(X);
			}

			return ret;
		}

		public object[] getXArray()
		{
			// X must be set; the result is row-major.
			double[,] X = getXMatrix();
			object[] ret = new object[X.GetLength(0) * X.GetLength(1)];
			for(int i = 0; i < X.GetLength(0); i ++)
			{
				for(int j = 0; j < X.GetLength(1); j ++)
				{
					// Row i, column j lands at i times the column count plus j: in a 2×3 matrix,
					// (1, 2) goes to 5.
					ret[i * X.GetLength(1) + j] = X[i,j];
				}
			}

			return ret;
		}

		public object[] getFullMatrix()
		{
			// Omits the sample-name column.
			return getFullMatrix(false);
		}

		internal object[,] getFullMatrixMatrix(bool includeSampleNames)
		{
			// Columns: optional sample name, design values, interaction terms, responses,
			// uncontrollables; main effects lead the effect list, so its length covers the design
			// and interaction blocks.
			string[] effects = getEffectNames(true);

			int rc = getRunCount() + getReferenceSampleCount();
			// Rows are design runs followed by refSampleCount reference runs.
			int cc = effects.Length + countVariables(VariableType.response) + countVariables(VariableType.unControllable);
			if(includeSampleNames)
				cc ++;

			int index = 0;
			object[,] matrix = new object[rc, cc];

			// The name column shifts every later column by one.
			if(includeSampleNames)
			{
				for(int i = 0; i < getRunCount(); i ++)
				{
					matrix[i, 0] = getRun(i).code();
				}
				for(int i = 0; i < getReferenceSampleCount(); i ++)
				{
					matrix[i + getRunCount(), 0] = getRefRun(i).code();
				}

				index = 1;
			}			

			// Design values come from the reversed combination; in values mode named levels show
			// as text. Each combination must have one entry per design variable.
			for(int i = 0; i < getRunCount(); i ++)
			{
				Run r = getRun(i);
				double[] c = r.getCombination();
				for(int j = 0; j < c.Length; j ++)
				{
					if (containsLevelNames(effects[j]) && displayMode == DisplayMode.values)
					{
						matrix[i, j + index] = getEffectText(r, ' ', effects[j]);
					}
					else
					{
						matrix[i, j + index] = r[c.Length - j - 1];
					}
				}
			}

			// Reference rows read design values by position.
			for(int i = 0; i < getReferenceSampleCount(); i ++)
			{
				Run r = getRefRun(i);

				for(int j = 0; j < variables.Count; j ++)
				{
					matrix[i + getRunCount(), j + index] = r[j];
				}
			}

			// Interaction columns start after the design block.
			index += countVariables(VariableType.design);

			// Effect names without main effects, so this block holds only the interaction terms.
			string[] rEffects = getEffectNames();
			int colIndex = countVariables(VariableType.design);
			for(int i = 0; i < getRunCount(); i ++)
			{
				Run r = getRun(i);

				for(int j = 0; j < rEffects.Length; j ++)
				{
					// Named-level text is used only outside mixture designs.
					if(type != DesignType.mixture && containsLevelNames(rEffects[j]) && displayMode == DisplayMode.values)
					{
						matrix[i, j + index] = getEffectText(r, Toolkit.toTextName(j + colIndex)[0], rEffects[j]);
					}
					else
					{
						matrix[i, j + index] = r[Toolkit.toTextName(j + colIndex)[0], rEffects[j]];
					}
				}
			}

			for(int i = 0; i < getReferenceSampleCount(); i ++)
			{
				Run r = getRefRun(i);

				for(int j = 0; j < rEffects.Length; j ++)
				{
					matrix[i + getRunCount(), j + index] = r[j];
				}
			}

			// Response columns follow the interaction block, then uncontrollable columns.
			index += rEffects.Length;
			for(int i = 0; i < getRunCount(); i ++)
			{
				Run r = getRun(i);
				for(int j = 0; j < countVariables(VariableType.response); j ++)
				{
					matrix[i, j + index] = r.getResponse(j);
				}
			}
			for(int i = 0; i < getReferenceSampleCount(); i ++)
			{
				Run r = getRefRun(i);
				for(int j = 0; j < countVariables(VariableType.response); j ++)
				{
					matrix[i + getRunCount(), j + index] = r.getResponse(j);
				}
			}

			// Uncontrollable cells are NaN for every row.
			index += countVariables(VariableType.response);
			for(int i = 0; i < getRunCount() + getReferenceSampleCount(); i ++)
			{			
				for(int j = 0; j < countVariables(VariableType.unControllable); j ++)
				{
					matrix[i, j + index] = double.NaN;
				}
			}

			return matrix;
		}

		public object[] getFullMatrix(bool includeSampleNames)
		{
			// Flattened column by column, with nulls as NaN.
			object[,] matrix = getFullMatrixMatrix(includeSampleNames);
			int e = matrix.GetLength(0) * matrix.GetLength(1);
			int m = matrix.GetLength(0);

			object[] ret = new object[e];

			for(int i = 0; i < e; i ++)
			{
				// Index i maps to row i % m and column i / m: with 3 rows, i = 4 reads row 1,
				// column 1.
				object v = matrix[i%m, i/m];
				if(v == null)
				{
					ret[i] = double.NaN;
				}
				else
				{
					ret[i] = v;
				}
			}

			return ret;
		}

		public bool allowZeroCenterpoints()
		{
            // Reader of zeroCpAllowed; the overload below sets it.
            return this.zeroCpAllowed;
		}

		public void allowZeroCenterpoints(bool flag)
		{
			zeroCpAllowed = flag;
		}
		
		public void clearCenterPoints()
		{
			// Resets every variable's fixed center, so getCenter falls back to the midpoint of its
			// range.
			int nc = variables.Count;
			for(int i = 0; i < nc; i ++)
			{
				getVariable(VariableType.design, i).setFixedCenter(double.NaN);
			}

			nc = responses.Count;
			for(int i = 0; i < nc; i ++)
			{
				getVariable(VariableType.response, i).setFixedCenter(double.NaN);
			}

			nc = uncontrollables.Count;
			for(int i = 0; i < nc; i ++)
			{
				getVariable(VariableType.unControllable, i).setFixedCenter(double.NaN);
			}
		}

		public double getCenter(Variable var)
		{
			// A fixed center wins; otherwise the midpoint of the range: 20 to 80 gives 50.
			double value = double.NaN;
			if(!double.IsNaN(var.getFixedCenter()))
			{
				value = var.getFixedCenter();
			}
			else
			{
				double min = var.getRangeMin();
				double max = var.getRangeMax();

				value = (min + max)/2;
			}

			return value;
		}

		public double getCenter(int varIndex)
		{
			// NaN for positions outside the design list.
			double result = double.NaN;
			if(varIndex >= 0 && varIndex < variables.Count)
			{
				result = getCenter((Variable)variables[varIndex]);
			}

			return result;
		}

		public void setDisplayMode(DisplayMode mode)
		{
			// Rebuilds runs by default.
			setDisplayMode(mode, true);
		}

		public void setDisplayMode(DisplayMode mode, bool forceRegeneration)
		{
			// Nothing happens when the mode is unchanged.
			bool modeChanged = mode != displayMode;
			if(modeChanged)
			{
				// Center count before the switch, kept so it can be restored.
				int cpCount = getCenterPointCount();
				displayMode = mode;
				if(forceRegeneration)
				{
					// Responses are saved by run code, the runs are rebuilt in the new mode, then
					// the responses are put back.
					storeResponses();
					regenerate();
					// If the count after the rebuild differs, it is forced back and the center
					// runs are generated again.
					if(getCenterPointCount() != cpCount)
					{
						forceCenterPointCount(cpCount);
						generator.generateCenterPoints();
					}
					applyOldResponses();
				}
			}
		}

		public DisplayMode getDisplayMode()
		{
			return displayMode;
		}

		public string getTypeName()
		{
			string result = string.Empty;
			// This call also writes warningText and dOptimal.initialDesignType as recommendedType
			// does.
			DesignType t = recommendedType();
			// Labels come from the current type; unknown, warning and optimization give an empty
			// string.
			switch (type)
			{
				case DesignType.unknown:
				case DesignType.warning:
				case DesignType.optimization:
					result = string.Empty;
					break;
				case DesignType.plackettBurman:
					result = "Plackett-Burman";
					break;
				case DesignType.fractional:
					result = "Fractional Factorial";
					break;
				case DesignType.fullFactorial:
					result = "Full Factorial";
					break;
				case DesignType.doptimal:
					result = "D-Optimal";
					break;
				case DesignType.responseSurface:
					result = "Central Composite or Box-Behnken";
					break;
				case DesignType.mixture:
					result = "Mixture";
					break;
			}

			return result;
		}	

		public string getEffectText(Run r, char c, string effect)
		{
			// Text for one run's value of an effect, with level names where a variable has them.
			string result = "";
			if(effect.Length == 1)
			{
				Variable var = getVariable(effect);

				// Single letters read the run at the position counted from the end of the design
				// list, matching the reversed layout.
				int index = variables.Count - Toolkit.toIndex(effect);
				double val = r[index];

				// In values mode -1 becomes level 0; otherwise the value is turned into its level
				// index.
				if(displayMode == DisplayMode.values)
				{
					// convert displayMode to index
					if(val == -1)
					{
						val = 0;
					}					
				}
				else
				{
					val = var.getLevelIndex(val);
				}

				// Named levels show as text; a -1 is clamped to position 0.
				if(var.hasLevelNames())
				{
					if(val == -1)
						val = 0;

					result = var.getLevelNames()[(int)val];
				}
				else
				{
					result = val.ToString();
				}
			}
			else
			{
				// Multi-letter effects split into letters with level names (p1) and without (r1);
				// the unnamed part is read from the run as one term, then each named letter adds
				// its own text.
				string r1 = "";
				string p1 = "";
				for(int i = 0; i < effect.Length; i ++)
				{
					if(containsLevelNames("" + effect[i]))
					{
						p1 += effect[i];
					}
					else
					{
						r1 += effect[i];
					}
				}
				// With B unnamed and A named, "AB" shows B's value, " and ", then A's level name.
				if(r1.Length == 1)
				{
					result += " and " + r[r1];
				}
				else if(r1.Length > 0)
				{
					result += " and " + r[c, r1];
				}
				if(p1.Length > 0)
				{
					for(int i = 0; i < p1.Length; i ++)
					{
						result += " and " + getEffectText(r, c, "" + p1[i]);
					}
				}
			}

			// The leading joiner is removed.
			if(result.StartsWith(" and "))
			{
				result = result.Substring(5);
			}

			return result;
		}

		public bool containsLevelNames(string effect)
		{
			// Every letter of the effect must be an existing variable id, since each is looked up
			// and read directly.
			bool result = false;
			if(effect.Length == 1)
			{
				Variable var = getVariable(effect);
				result = var.hasLevelNames();
			}
			else
			{
				for(int i = 0; i < effect.Length; i ++)
				{
					result = result || containsLevelNames("" + effect[i]);
				}
			}

			return result;
		}

		public Variable getVariable(string varId)
		{
			// Searches design, then response, then uncontrollable lists.
			Variable result = null;
			bool found = false;

			int i = 0;
			while(i < variables.Count && !found)
			{
				result = getVariable(VariableType.design, i);
				found = result.getId() == varId;
				if(!found)
					i ++;
			}
			i = 0;
			while(i < responses.Count && !found)
			{
				result = getVariable(VariableType.response, i);
				found = result.getId() == varId;
				if(!found)
					i ++;
			}
			i = 0;
			while(i < uncontrollables.Count && !found)
			{
				result = getVariable(VariableType.unControllable, i);
				found = result.getId() == varId;
				if(!found)
					i ++;
			}
			// result still holds the last variable examined, so it is reset when nothing matched.
			if(!found)
				result = null;

			return result;
		}

		public static DesignType[] fractionalDesigns()
		{
			// The three factorial kinds.
			return new DesignType[]{DesignType.fractional, DesignType.fullFactorial, DesignType.plackettBurman};
		}

		public bool onlyContinuousVariables()
		{
			// True for an empty design list.
			bool result = true;
			for(int i = 0; i < variables.Count; i ++)
			{
				result = result && getVariable(VariableType.design, i).getLeveltype() == LevelType.continuous;
			}

			return result;
		}

		public bool onlyCategoryVariables()
		{
			// True for an empty design list, which getDefaultCenterPointCount relies on.
			bool result = true;
			for(int i = 0; i < variables.Count; i ++)
			{
				result = result && getVariable(VariableType.design, i).getLeveltype() == LevelType.category;
			}

			return result;
		}

		public void applyOrder(long[] order)
		{
			// Sorts by the new order by default.
			applyOrder(order, true);
		}

		public void applyOrder(long[] order, bool resort)
		{
			// Sorting by index first puts the run with index i + 1 at position i, the layout
			// storeRandomOrder recorded.
			this.sortRunsByIndex();
			// An order of the wrong length, or null, is ignored and the runs stay sorted by index.
			if(order != null && order.Length == getRunCount())
			{
				for(int i = 0; i < getRunCount(); i ++)
				{
					Run r = (Run)getRun(i);
					r.setRandomIndex( (int)order[i] );
				}
			}
			// The order becomes visible only after sorting by random index.
			if(resort)
			{
				sortRunsByOrder();
			}
			// The design counts as randomized, with no further sort.
			setRandomized(true, false);
		}

		public long[] getRandomOrder()
		{
			// Returns the stored array itself.
			return lastRandomOrder;
		}

		public long[] getOrder()
		{
			// Stored run indexes in current list order.
			long[] result = new long[getRunCount()];
			for(int i = 0; i < getRunCount(); i++)
			{
				Run r = getRun(i);
				result[i] = r.getIndex();
			}

			return result;
		}

		public void sortRunsByIndex()
		{
			// Index order means not randomized.
			sortRuns(new StandardRunOrder(RunSortOrder.index));

			randomized = false;
		}

		public void sortRunsByOrder()
		{
			// Restores the stored random indexes, then sorts by them.
			applyOrder(lastRandomOrder, false);
			sortRuns(new StandardRunOrder(RunSortOrder.random));

			randomized = true;
		}		

		public void sortRuns(IComparer cmp)
		{
			// Accepts only StandardRunOrder: another comparer makes the cast throw, and the
			// exception is caught, so the runs stay unsorted; exceptions from the sort itself are
			// caught as well.
			try
			{
				StandardRunOrder cmpex = (StandardRunOrder)cmp;
				runs.Sort(cmp);
			}
			catch (Exception)
			{
			}
		}

		internal void setRandomized(bool flag, bool resort)
		{
			// With resort, randomized designs sort by random index and others by a default
			// StandardRunOrder.
			randomized = flag;
			if(resort)
			{
				if(randomized)
					sortRuns(new StandardRunOrder(RunSortOrder.random));
				else
				{
					StandardRunOrder s = new StandardRunOrder();
					sortRuns(s);
				}
			}
		}

		public void setRandomized(bool flag)
		{
			setRandomized(flag, true);
		}

		internal bool allowsRefSampleRegeneration()
		{
			// Flag read by code that decides whether reference samples may be rebuilt.
			return allowRefSampleRegen;
		}

		public void allowRefSampleRegeneration(bool flag)
		{
			allowRefSampleRegen = flag;
		}

		public void regenerate(long[] order)
		{
			// Rebuilds without shuffling, then applies the caller's order and restores the flag.
			bool saveRandomized = randomized;
			randomized = false;
			regenerate();
			// A null order keeps the generated order.
			if(order != null)
			{
				applyOrder(order);
			}
			// applyOrder marks the design randomized, so the caller's setting is put back
			// afterwards.
			randomized = saveRandomized;
		}

		public void regenerate()
		{
			// Mixtures need more than two design variables, other types more than one; with fewer
			// nothing happens.
			bool canRegenerate = type == DesignType.mixture && (variables.Count > 2) ? true :
				(type != DesignType.mixture && (variables.Count > 1) ? true : false);
			if(canRegenerate)
			{
				// D-optimal runs are not rebuilt; the optimizer switches between actual values and
				// design levels to match the display mode.
				if(type == DesignType.doptimal)
				{
					if(dOptimal.optimizer != null)
					{
						if(displayMode == DisplayMode.values)
						{
							dOptimal.optimizer.switchToActualLevels();
						}
						else
						{
							dOptimal.optimizer.switchToDesignLevels();
						}
					}
				}
				else
				{
					// Runs are cleared and built anew by the generator.
					clearRuns();
					bool wasRandomized = randomized;
					generator.generateRuns();
					// The stored order is applied only if its length matches the new runs;
					// applyOrder also marks the design randomized, so the saved flag is restored.
					applyOrder(lastRandomOrder, false);
					randomized = wasRandomized;
					// With no stored order, or one shorter than the new run list (8 stored, 12
					// built), runs are reshuffled if randomized and a new order is recorded.
					if(lastRandomOrder == null || lastRandomOrder.Length < getRunCount())
					{
						if(randomized)
						{
							generator.shuffle();
						}
						
						storeRandomOrder();
					}
					// Randomized designs end sorted by random index.
					if(randomized)
					{
						sortRunsByOrder();
					}
				}
			}
		}

		public bool typeIn(params DesignType[] types)
		{
			// Stops at the first match; an empty list gives false.
			bool any = false;
			for(int i = 0; !any && i < types.Length; i++)
			{
				any = any || types[i] == type;
			}

			return any;
		}

		public bool loadResponses(int responseIndex, double[] values)
		{
			// False, with nothing written, unless the response index is valid and values cover
			// every run.
			bool result = false;
			// Values beyond the run count go to reference samples.
			if(responseIndex >= 0 && responseIndex < responses.Count && values != null && values.Length >= getRunCount())
			{
				for(int i = 0; i < getRunCount(); i ++)
				{
					setResponse(i, responseIndex, values[i]);
				}
				// With 10 runs, 2 reference samples and 13 values, the last 3 values fill 2
				// reference runs and the 13th is ignored.
				if(values.Length > getRunCount() && refSampleCount > 0)
				{
					int count = Math.Min(values.Length-getRunCount(), refSampleCount);
					for(int i = 0; i < count; i ++)
					{
						setRefResponse(i, responseIndex, values[getRunCount() + i]);
					}
				}
				result = true;
			}

			return result;
		}

		internal double getLowDesignLimit()
		{
			// Coded lower bound: 0 for mixtures and D-optimal designs built from a mixture, -1
			// otherwise.
			double result = -1;

			if(type == DesignType.mixture || (type == DesignType.doptimal && dOptimal.initialDesignType == DesignType.mixture))
			{
				result = 0;
			}

			return result;
		}

		internal double getHighDesignLimit()
		{
			// The coded upper bound is 1 for every type.
			double result = 1;

			return result;
		}

		internal void userHasDefinedCpCount(bool flag)
		{
			// Set when the user picked the center count; switches setCenterPointCount to its
			// second branch.
			userDefinedCPCount = flag;
		}

		internal bool hasUserDefinedCpCount()
		{
			return userDefinedCPCount;
		}

		#region Invoke Analyzis.Plots.PlotData
		public double[,] getMixtureSurfaceGrid(DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, double[] model, string[] effects)
		{
			// Overloads without a tolerance pass 1e-5.
			return Analyzis.Plots.PlotData.getMixtureSurfaceGrid(this, valueMode, size, mixtureSum, components, levels, model, effects, 0.00001);
		}
		public double[,] getMixtureSurfaceGrid(DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, double[] model, string[] effects, double tolerance)
		{
			return Analyzis.Plots.PlotData.getMixtureSurfaceGrid(this, valueMode, size, mixtureSum, components, levels, model, effects, tolerance);
		}
		/// <summary>
		/// This overload takes effects before model but passes them in the order PlotData expects.
		/// </summary>
		public double[,] getMixtureSurfaceMatrix(DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, string[] effects, double[] model)
		{
			return Analyzis.Plots.PlotData.getMixtureSurfaceMatrix(this, valueMode, size, mixtureSum, components, levels, model, effects, 0.00001);
		}
		public double[,] getMixtureSurfaceMatrix(DisplayMode valueMode, int size, double mixtureSum, string components, double[] levels, double[] model, string[] effects, double tolerance)
		{
			return Analyzis.Plots.PlotData.getMixtureSurfaceMatrix(this, valueMode, size, mixtureSum, components, levels, model, effects, tolerance);
		}
		#endregion

		#region Invoke Analyzis.Plots.PlotData
		public object[,] getCubePlotData(string effects, int responseIdx)
		{
			// The plot helpers receive this design plus the arguments.
			return Analyzis.Plots.PlotData.getCubePlotData(this, effects, responseIdx);
		}

		public object[,] getCubePlotData(string[] effects, int responseIdx)
		{
			return Analyzis.Plots.PlotData.getCubePlotData(this, effects, responseIdx);
		}

		#endregion
		#region Invoke Analyzis.Plots.PlotData
		public double[,] getRSMatrix(DisplayMode valueMode, int size, string x1name, string x2name, double[] cutPlane, double[] model, double[] means, string[] effects)
		{
			return Analyzis.Plots.PlotData.getRSMatrix(this, valueMode, size, x1name, x2name, cutPlane, model, means, effects);
		}
		public double[,] getRSMatrix(DisplayMode valueMode, int size, string x1name, double x1from, double x1to, string x2name, double x2from, double x2to, double[] cutPlane, double[] model, double[] means, string[] effects)
		{
			return Analyzis.Plots.PlotData.getRSMatrix(this, valueMode, size, x1name, x1from, x1to, x2name, x2from, x2to, cutPlane, model, means, effects);
		}
		#endregion

		public double[] getMixtureABCcoordinates(double x, double y)
		{
			// Turns a point of a triangle plot into three components summing to 100, returned as
			// a, c, b.
			double[] result = new double[3];

			double b, c, a;

			// x = 50, y = 43.30 give b = 2 × 43.30 / √3 ≈ 50, c = 50 - 25 = 25, a = 100 - 25 - 50
			// = 25.
			b = y * 2 / Math.Sqrt(3);
			c = x - b/2;

			a = 100 - c - b;

			result[0] = a;
			result[1] = c;
			result[2] = b;

			return result;
		}

		/// <summary>
		/// Full model expression with variables replaced by thier respective levels
		/// </summary>
		public string modelExpression(double[] values, double[] model, string[] effects, double[] means, bool isMLR)
		{
			// Builds a readable model such as "1.5*A+2*B".
			string result = "";
			double[] m = model;
			int count = 0;

			// Only as many terms as both arrays cover.
			int effectCount = Math.Min(m.Length, effects.Length);

			// MLR models put the constant first and shift every later coefficient by one.
			if(isMLR)
			{
				result = m[0] + "+";
				count = 1;
			}

			for(int i = 0; i < effectCount; i ++)
			{
				Pattern p = new Pattern(effects[i]);
				// A three-letter term of three distinct factors gets a special expansion in
				// response surface designs.
				bool isRsTerm = effects[i].Length == 3 && p.size() == 3;

				// Terms with operators use one coefficient for every part.
				if(p.hasOperators())
				{
					string[] termParts = p.splitByOperators();
					for(int ii = 0; ii < termParts.Length; ii ++)
					{
						result = result + m[i + count] + "*" + termParts[ii][0];
						for(int j = 1; j < termParts[ii].Length; j ++)
						{
							result = result + "*" + termParts[ii][j];
						}
						if(ii < termParts.Length - 1)
						{
							result = result + '+';
						}
					}
				}
				else if(isRsTerm && means != null && means.Length >= 3 && type == DesignType.responseSurface)
				{
					// Expands into six signed products where lower-case letters stand for means.
					string v = effects[i];
					string v2 = effects[i].ToLower();

					string add = m[i + count] + "*" + v[0] + "*" + v[1] + "*" + v[2] + "+-" +
						m[i + count] + "*" + v2[0] + "*" + v[1] + "*" + v[2] + "+" +
						m[i + count] + "*" + v2[0] + "*" + v2[1] + "*" + v[2] + "+-" +
					m[i + count] + "*" + v[0] + "*" + v[1] + "*" + v2[2] + "+" +
					m[i + count] + "*" + v2[0] + "*" + v[1] + "*" + v2[2] + "+-" +
					m[i + count] + "*" + v2[0] + "*" + v2[1] + "*" + v2[2];

					// A negative coefficient after "+-" gives "--", and removing it leaves a plus,
					// since minus a negative is a plus.
					add = add.Replace("--", "");
					// Each lower-case placeholder is replaced by its mean.
					for(int j = 0; j < 3; j ++)
					{
						add = add.Replace(v2[j].ToString(), means[j].ToString());
					}

					result += add;
				}
				else
				{
					result = result + m[i + count] + "*";
					for(int j = 0; j < effects[i].Length; j ++)
					{
						result += effects[i][j];
						if(j < effects[i].Length - 1)
						{
							result += "*";
						}
					}
				}
				if(i < effectCount - 1)
				{
					result = result + "+";
				}
			}

			// When one value per term is given, each design id in position order is replaced by
			// its value: "1.5*A+2*B" with values 10 and 20 becomes "1.5*10+2*20".
			if(values != null && values.Length == effectCount)
			{
				for(int i = 0; i < values.Length; i ++)
				{
					Variable v = (Variable)getVariable(VariableType.design, i);
					result = result.Replace(v.getId(), values[i].ToString());
				}
			}

			return result;
		}

		public double eval(double[] model, double[] input, bool hasConstantTerm)
		{
			// NaN unless the model length fits the input and every input lies within its
			// variable's range.
			double result = double.NaN;

			int start = 0;
			// A constant term needs one coefficient more than there are inputs.
			bool satisfies = (!hasConstantTerm && model.Length == input.Length) || (hasConstantTerm && model.Length == input.Length + 1);

			int j = input.Length;
			for(int i = 0; i < j; i ++)
			{
				Variable v = (Variable)getVariable(VariableType.design, i);

				double rmin = v.getRangeMin();
				double rmax = v.getRangeMax();

				// In values mode the range ends go through Variable.convert before the comparison.
				if(displayMode == DisplayMode.values)
				{
					rmin = Variable.convert(rmin, 0, 100, 0, 1);
					rmax = Variable.convert(rmax, 0, 100, 0, 1);
				}

				satisfies = satisfies && (rmin <= input[i] && input[i] <= rmax);
			}

			// Sum of coefficient times input, plus the constant: model 1, 2, 3 with inputs 0.5 and
			// 0.25 gives 1 + 1 + 0.75 = 2.75.
			if(satisfies)
			{
				result = 0;
				if(hasConstantTerm)
				{
					result = model[0];
					start = 1;
				}
				for(int i = 0; i < j; i++)
				{
					result += model[i + start] * input[i];
				}
			}

			return result;
		}

		internal Matrix generateCategoryX(string[] effects, ref Hashtable effectIndex, ref Hashtable effectWidth)
		{
			// effectIndex and effectWidth are rebuilt, recording each effect's first column and
			// width.
			effectIndex = new Hashtable();
			effectWidth = new Hashtable();

			int rowCount = runs.Count;
			// Column 0 is the intercept, so effect columns start at 1.
			int colCount = 1;

			// Additional columns due to multiple level calendarVariables
			for(int i = 0; i < effects.Length; i ++)
			{
				int ecount = 1;
				string effect = effects[i];
				// Effects longer than two letters get no columns.
				if(effect.Length <= 2)
				{
					for(int j = 0; j < effect.Length; j ++)
					{
						Variable v = getVariable(effect[j] + "");
						// Categorical variables with more than two levels take one column per
						// level; others take one. An interaction's width is the product: A with 3
						// levels, B continuous, effects A, B, AB give A columns 1–3, B column 4,
						// AB columns 5–7.
						int effectColCount = 1;
						if(v != null && v.getLeveltype() == LevelType.category && v.getLevelCount() > 2)
						{
							effectColCount = v.getLevelCount();
						}
						ecount *= effectColCount;
					}
					effectIndex[effect] = colCount;
					effectWidth[effect] = ecount;

					colCount += ecount;
				}
			}

			// One row per run.
			Matrix X = new Matrix(rowCount, colCount);

			for(int i = 0; i < rowCount; i ++)
			{
				X[i, 0] = 1;
			}

			for(int run = 0; run < rowCount; run ++)
			{
				Run r = (Run)this[run];
				for(int i = 0; i < effects.Length; i ++)
				{
					string effect = effects[i];
					if(effect.Length == 1)
					{
						Variable v = getVariable(effect);
						if(v != null)
						{
							int colIndex = (int)effectIndex[effect];
							// Multi-level categorical variables get one 0/1 indicator per level.
							if(v.getLeveltype() == LevelType.category && v.getLevelCount() > 2)
							{
								for(int j = 0; j < v.getLevelCount(); j ++)
								{
									double val = double.NaN;
									int index = colIndex + j;
									// In values mode the run value is compared with each level
									// value; in tables mode with the level position.
									if(displayMode == DisplayMode.values)
									{
										// If design mode all variables are levels (continuous)
										// "-1", "0", "+1", and we need to translate each value to a levelname
										// E.g. "-1" = "Small"
										//      "0" = "intermediate"
										//      "+1" = "Large"
										//
										// v.getLevel returns a object. In case of Mixture it is a double (vs a string)
										// Therefor need to convert.

										object objVal = v.getLevel(j);
										if(objVal is string)
										{
											val = Convert.ToDouble(objVal);
										}
										else
										{
											val = (double)v.getLevel(j);
										}

										// Exactly matching level gets 1, others 0.
										if (r[effect] == val)
										{
											X[run, index] = 1;
										}
										else
										{
											X[run, index] = 0;
										}
									}
									else
									{
										// Tables mode variables are zero based, and each level are given
										// a value 0-n based on level index. We just need to assign a 1
										// if run[effect] == position in level list
										val = r[effect];
										// Negative values count as level 0.
										if(val < 0) val = 0;
										if(j == val)
										{
											X[run, index] = 1;
										}
										else
										{
											X[run, index] = 0;
										}
									}
								}
							}
							else
							{
								// Other variables give one column with the run's coded level,
								// switching values mode runs to levels and back.
								bool reConvert = getDisplayMode() == DisplayMode.values;
								if(reConvert)
								{
									r.switchToLevels();
								}
								
								X[run, colIndex] = r[effect];
								
								if(reConvert)
								{
									r.switchToValues();
								}								
							}
						}
					}
					else if(effect.Length == 2)
					{
						// Interaction columns multiply the main-effect columns, so both main
						// effects must appear in the list before the interaction.
						Variable v = getVariable(effect[0] + "");
						Variable v2 = getVariable(effect[1] + "");
						int effectColCount = 1;
						int effectColCount2 = 1;
						if(v != null && v2 != null)
						{
							if(v != null && v.getLeveltype() == LevelType.category && v.getLevelCount() > 2)
							{
								effectColCount = v.getLevelCount();
							}
							if(v2 != null && v2.getLeveltype() == LevelType.category && v2.getLevelCount() > 2)
							{
								effectColCount2 = v2.getLevelCount();
							}
							// Column colIndex + width1 × a + level holds the first factor's level
							// column times the second's column a.
							for(int a = 0; a < effectColCount2; a ++)
							{
								int effectIdx0 = (int)effectIndex[v.getId()];
								int effectIdx1 = (int)effectIndex[v2.getId()];

								int width1 = (int)effectWidth[v.getId()];
								int width2 = (int)effectWidth[v2.getId()];

								int colIndex = (int)effectIndex[effect];
								for(int level = 0; level < effectColCount; level++)
								{
									// Products use raw indicators and values, since centering
									// happens later.
									X[run, colIndex + width1 * a + level] = X[run, effectIdx0 + level] * X[run, effectIdx1 + a];
								}
							}
						}
					}
				}
			}

			// Holds each column's divisor for centering; the intercept keeps 1.
			int[] resolver = new int[colCount];
			resolver[0] = 1;
			int ii = 1;
			for(int i = 0; i < effects.Length; i++)
			{
				string effect = effects[i];
				if(effect.Length == 1)
				{
					Variable v = getVariable(effect);
					// Each multi-level main-effect column uses the level count.
					if(v.getLeveltype() == LevelType.category && v.getLevelCount() > 2)
					{
						for(int n = 0; n < v.getLevelCount(); n ++)
						{
							resolver[ii] = v.getLevelCount();
							ii ++;
						}
					}
					else
					{
						resolver[ii] = 1;
						ii++;
					}
				}
				else if(effect.Length == 2)
				{
					Variable v = getVariable(effect[0] + "");
					Variable v2 = getVariable(effect[1] + "");
					int effectColCount = 1;
					int effectColCount2 = 1;
					if(v.getLeveltype() == LevelType.category && v.getLevelCount() > 2)
					{
						effectColCount = v.getLevelCount();
					}
					if(v2.getLeveltype() == LevelType.category && v2.getLevelCount() > 2)
					{
						effectColCount2 = v2.getLevelCount();
					}
					// An interaction of two multi-level factors uses the product of their level
					// counts; any other interaction column uses 1.
					for(int n = 0; n < effectColCount*effectColCount2; n ++)
					{
						resolver[ii] = effectColCount * effectColCount2;
						if(effectColCount == 1 || effectColCount2 == 1)
						{
							resolver[ii] = 1;
						}
						ii ++;
					}
				}
			}



			// Columns with divisor above 1 are shifted by minus one over it: a three-level
			// indicator 1 becomes 0.667, 0 becomes -0.333.
			for(int run = 0; run < runs.Count; run ++)
			{
				for(int i = 1; i < colCount; i ++)
				{
					if(resolver[i] > 1)
					{
						X[run, i] -= 1.0/resolver[i];
					}
				}
			}

			return X;
		}

		private System.Collections.ArrayList mixtureSquares()
		{
			// Empty for non-mixture designs.
			System.Collections.ArrayList ret = new System.Collections.ArrayList();
			if(type == DesignType.mixture)
			{
				int count = variables.Count;
				for(int i = 0; i < count; i ++)
				{
					for(int j = 0; j < count; j ++)
					{
						if(i < j)
						{
							Variable v1 = getVariable(i);
							Variable v2 = getVariable(j);
							// Each pair i < j gives a term "IIJ-IJJ", e.g. "AAB-ABB" for A and B,
							// in upper case.
							string tmp = v1.getId() + v1.getId() + v2.getId() +	"-" + 
								v1.getId() + v2.getId() + v2.getId();
							ret.Add(tmp.ToUpper());
						}
					}
				}
			}

			return ret;
		}

		internal void useIdAsNames()
		{
			// Each design variable's name becomes its id.
			int nc = variables.Count;
			for(int i = 0; i < nc; i++)
			{
				getVariable(i).setName(getVariable(i).getId());
			}
		}

		internal bool wantsMLRanalysis()
		{
			// True for the factorial kinds, response surfaces, and D-optimal designs starting from
			// full factorial.
			return typeIn(DesignType.fractional, DesignType.fullFactorial, DesignType.responseSurface, DesignType.plackettBurman) ||
				(getType() == DesignType.doptimal && dOptimal.initialDesignType == DesignType.fullFactorial);
		}
			
		public override string ToString()
		{
			// A multi-line text summary of the design.
			string ret = "Design definition:\n";

			ret += "\tName:\t" + this.name + "\n";
			ret += "\tType:\t" + type;
			if(type == DesignType.fractional)
			{
				ret += "\tResolution:" + resolution;
				ret += "\tp:" + fractional.p;
			}
			ret += "\n";
			ret += "\tGoal:\t" + goal + "\n";
			ret += "\tReplication:\t";
			if(this.replicationCount == 1)
			{
				ret += "NO\n";
			}
			else
			{
				ret += this.replicationCount + "\n";
			}
			ret += "\t# center samples:\t" + this.centerPointCount + "\n";
			ret += "\n";
			ret += "\t# of design var.:\t" + this.variables.Count + "\n";
			ret += "\t\t\tID:\tName:\tLevels:\n";
			for(int i = 0; i < this.variables.Count; i ++)
			{
				Variable var = getVariable(VariableType.design, i);
				ret += "\t\t" + (i+1) + "\t" + var.getId() + "\t" +
					var.getName() + "\t";
				if(var.hasLevelNames())
				{
					ret += Toolkit.ToString(var.getLevelNames(), ";");
				}
				else
				{
					ret += Toolkit.ToString(var.getLevels(), ";");
				}
				ret += "\n";
			}
			ret += "\n";
			ret += "\t# of response var.:\t" + this.responses.Count + "\n";
			if(responses.Count > 0)
			{
				ret += "\t\t\tID:\tName:\n";
			}
			for(int i = 0; i < responses.Count; i ++)
			{
				Variable var = getVariable(VariableType.response, i);
				ret += "\t\t" + (i+1) + "\t" + var + "\n";
			}
			ret += "\n";
			ret += "\t# of uncontrollable var.:\t" + this.uncontrollables.Count + "\n";
			if(uncontrollables.Count > 0)
			{
				ret += "\t\t\tID:\tName:\n";
			}
			for(int i = 0; i < uncontrollables.Count; i ++)
			{
				Variable var = getVariable(VariableType.unControllable, i);
				ret += "\t\t" + (i+1) + "\t" + var + "\n";
			}
			ret += "\n";
			ret += "\t# of runs:\t" + this.runs.Count + "\n";
			for(int i = 0; i < runs.Count; i ++)
			{
				Run r = (Run)this[i];
				ret += "\t\t" + r.code() + "\t" + Toolkit.ToString(r.getCombination(), false) + "\n";
			}
			
			return ret;
		}

		#region IPlugin Members

		public void Refresh(Dictionary<string, string> type)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		/// <summary>
		/// Fractional settings: p, generators from the tables, defining relation, and index of the
		/// chosen alias alternative.
		/// </summary>
		public struct Fractional
		{
			/// <summary>
			/// p is read from the resource entries or computed by setResolution(int).
			/// </summary>
			public int p;
			/// <summary>
			/// Null until loaded; init and getEffectNames trigger loadAliasRelationships when this
			/// or the defining relation is missing.
			/// </summary>
			public string[] generators;
			/// <summary>
			/// Closed under combination by makeDefiningRelation; its first word checks aliases in
			/// getEffectNames and getColumnGroup.
			/// </summary>
			public string[] definingRelation;
			/// <summary>
			/// Appended to the resource key when positive to pick another alternative; reset by
			/// setResolution.
			/// </summary>
			public int index;

			public override string ToString()
			{
				string result = "";
				result += "p=" + p;
				result += "\tGen.:" + Toolkit.ToString(generators, ",", false);
				result += "\tIdx.:" + index;
				result += "\tDef.rel.:" + Toolkit.ToString(definingRelation, ",", false);
				
				return result;
			}
		}

		public struct ResponseSurface
		{
			/// <summary>
			/// 0 means not computed; getStarPointDistance fills it.
			/// </summary>
			public double alpha;
			public ResponseSurfaceType type;
		}

		public struct DOptimal
		{
			/// <summary>
			/// The starting design type; unknown until setType or recommendedType sets it.
			/// </summary>
			public DesignType	initialDesignType;
			public bool			processInteractions;
			public bool			processSquares;
			public int			designPoints;
			public int			levelCount;
			public OptimizationMethod method;
			public DisplayMode	currentMode;
			/// <summary>
			/// Raised when variables change and by setType, so the D-optimal design is rebuilt.
			/// </summary>
			public bool regenerate;
			/// <summary>
			/// When set, regenerate switches it between actual and design levels.
			/// </summary>
			internal Analyzis.DOptimizer optimizer;
		}

		public struct Mixture
		{
			/// <summary>
			/// Values 0 or 1 are replaced by k - 1 in getInitialRunCount.
			/// </summary>
			public int				latticeDegree;
			public MixtureType 		type;

			public bool				useEndPoints;
			public bool				useInteriorPoints;
			public int				interiorPointsPerAxis;

			/// <summary>
			/// Target sum of the components, compared with bound sums in mixtureIsSimplex and
			/// mixtureConsistency.
			/// </summary>
			public double			target;
			/// <summary>
			/// Bounds per design variable in list order; replaceVariable updates them and variable
			/// deletion resets them to zero-filled arrays.
			/// </summary>
			public double[]			max;
			public double[]			min;
		}
	}
}
