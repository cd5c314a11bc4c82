/*
 * Builds a Design from XML text by plain string searching, with no XML library. makeDesign first
 * trims every line of the input. It then reads, in order: metadata, the parameters for the
 * design's type, design variables, responses, uncontrollable variables, runs and constraints. Each
 * value comes from tag or block, which return the text between the first matching opening and
 * closing tags. Repeated elements are read one at a time by cutting the handled element off the
 * front of their container string. Runs, samples and constraints are built against the design
 * field, so makeDesign points that field at the target design before building any of them.
 */
using System;

namespace XPeriment.xml 
{
	/// <summary>
	/// makes a Design from a XML input /ouput 1.0 format
	/// </summary>
	internal class XmlParser_1_0 : XmlParser
	{
		/// <summary>
		/// Holds the input text; trimAll replaces it with a line-trimmed copy, and every later
		/// lookup in makeDesign searches that copy.
		/// </summary>
		string xml;
		/// <summary>
		/// Starts as an empty Design from the constructor and is replaced by the target in
		/// makeDesign; run, sample and constraint read this field, so they only see the right
		/// design once makeDesign has switched it.
		/// </summary>
		Design design;

		public XmlParser_1_0(string XML) : base(XML)
		{

			this.xml = XML;
			this.design = new Design();
		}

		public void makeDesign(Design targetDesign, string userName) 
		{

			// Must run before any lookup: it rewrites xml with each line trimmed and joined by
			// newlines, so indentation no longer sits inside extracted values.
			trimAll();
			// create design
			this.design = targetDesign;

			// create design meta data
			design.setCreator(tag("creator",xml));
			design.setRevision(intTag("revision",xml));
			design.setRevisionhistory(tag("revisionHistory",xml));
			// The entry for this load is added after the stored history has been loaded, so it
			// lands at the end; it holds the user name and the current local time.
			design.appendRevisionhistory("Modified by "+userName+" at "+DateTime.Now);
			design.setName(tag("name",xml));
			design.setDescription(tag("description",xml));

			// create design strategy
			design.setCreationtime(dateTimeTag("created",xml));
			DesignType designType = this.designType("type",xml);
			// The type is set here and set again near the end, after variables, runs and
			// constraints have been added, so the final call is the one that sticks.
			design.setType(designType, false, true);
			// Held in a local and applied only after the runs are loaded; center points are forced
			// to zero while runs are added.
			int centerPointCount = intTag("centerPointCount",xml);

			design.setReplicationCount(intTag("replicationCount",xml));
			// This value is overwritten two lines below by the referenceSampleCount tag; if that
			// tag is absent, intTag yields 0, because Convert.ToInt32 of null is 0.
			design.setReferenceSampleCount(intTag("refSampleCount",xml));
			design.setGoal(designGoal("goal",xml));
			design.setReferenceSampleCount(intTag("referenceSampleCount",xml));

			// obsolete display mode
			design.setDisplayMode(displayMode("displayMode",xml), false);

			// Read now, but applied only after the design variables are added, and read again from
			// the XML at the end.
			Resolution res = resolution("resolution",xml);

			// fractional params
			string[] generators = null;
			// The fractional settings stay in locals until the design variables exist, then are
			// copied into design.fractional before loadAliasRelationships runs.
			string[] relation = null;
			int p = 0;
			int index = 0;
			ResponseSurfaceType rsType = ResponseSurfaceType.unknown;

			// Only the sub-block named after the design's type is read; for other types there are
			// no extra parameters.
			switch (design.getType()) {
				case DesignType.mixture:
					string mixtureData = block("mixture",this.xml);
					design.mixture.latticeDegree = intTag("latticeDegree", mixtureData);
					design.mixture.useEndPoints = boolTag("useEndPoints", mixtureData);
					design.mixture.useInteriorPoints = boolTag("useInteriorPoints", mixtureData);
					design.mixture.interiorPointsPerAxis = intTag("interiorPointsPerAxis", mixtureData);
					design.mixture.type = mixtureType("type", mixtureData);
					design.mixture.target = doubleTag("target",mixtureData);
					// The max and min values are pipe-separated; a missing tag gives a null array,
					// not an empty one.
					design.mixture.max = doubleArray(tag("maxValues",mixtureData),"|");
					design.mixture.min = doubleArray(tag("minValues",mixtureData),"|");
					break;
				case DesignType.fractional:

					string fracData = block("fractional",this.xml);
					generators = stringArray(tag("generators",fracData),"|");
					relation = stringArray(tag("definingRelation",fracData),"|");
					p = intTag("fraction",fracData);
					// The fraction index is stored twice, once before alias loading and again at
					// the very end.
					index = intTag("fracIndex",fracData);

					break;
				case DesignType.responseSurface:
					string respSurf = block("responseSurface",this.xml);
					design.responseSurface.alpha = doubleTag("alpha",respSurf);
					rsType = responseSurfaceType("type",respSurf);
					break;
				case DesignType.doptimal:
					string doptimalData = block("dOptimal",this.xml);
					design.dOptimal.designPoints = intTag("pointCount", doptimalData);
					design.dOptimal.processInteractions = boolTag("processInteractions", doptimalData);
					design.dOptimal.processSquares = boolTag("processSquares", doptimalData);
					design.dOptimal.method = optimizationMethod("method", doptimalData);
					design.dOptimal.initialDesignType = this.designType("initialType", doptimalData);
					design.dOptimal.levelCount = intTag("levelCount", doptimalData);
					break;
				default:
					// no extra params
					break;
			} // end switch

			// add design  variables
			string vars = block("variables",this.xml);
			// The count comes from the whole document, not from the variables block, and the loop
			// trusts it: it makes exactly that many block calls.
			int varCount = intTag("variableCount",this.xml);
			for (int i = 0; i < varCount; i++) 
			{
				string xmlVarLabel = "variable";
				string vari = block(xmlVarLabel, vars);
				Variable v = variable(vari);
				design.add(VariableType.design, v);
				// Cuts the front of the container so the next block call finds the following
				// variable element. For the label variable (8 letters) the cut is the body length
				// plus 20 characters, which takes it past this element's opening tag.
				vars = vars.Substring(vari.Length+(xmlVarLabel.Length*2+4));
			} // end for
			// The fractional data is assigned only after every design variable has been added,
			// because loadAliasRelationships runs right after it.
			design.fractional.generators = generators;
			design.fractional.definingRelation = relation;
			design.fractional.p = p;
			design.setResolution(res);
			design.fractional.index = index;
			design.loadAliasRelationships();

			// add response variables
			string res1 = block("responses",this.xml);
			// Responses reuse the same count-then-consume loop; the label response (8 letters)
			// also gives a cut of the body length plus 20.
			varCount = intTag("responseCount",this.xml);
			for (int i = 0; i < varCount; i++) 
			{
				string xmlVarLabel = "response";
				string vari = block(xmlVarLabel, res1);
				Variable v = variable(vari);
				design.add(VariableType.response, v);
				res1 = res1.Substring(vari.Length+(xmlVarLabel.Length*2+4));
			} // end for


			// add uncontrollable variables
			string vars2 = block("uncontrollableVariables",this.xml);
			varCount = intTag("uncontrollableVariableCount",this.xml);
			for (int i = 0; i < varCount; i++) 
			{
				string xmlVarLabel = "uncontrollableVariable";
				string vari = block(xmlVarLabel, vars2);
				Variable v = variable(vari);
				design.add(VariableType.unControllable, v);
				vars2 = vars2.Substring(vari.Length+(xmlVarLabel.Length*2+4));
			} // end for

			// add rows
			design.forceCenterPointCount(0);
			// Center points are forced to zero while runs are added and restored to the stored
			// count right after the loop.
			varCount = intTag("runCount",this.xml);
			string runs = block("runs",this.xml);
			for (int i = 0; i < varCount; i++) 
			{
				string runi = block("run", runs);
				Run r = this.run(runi);
				design.add(r);
				// A cut of the body length plus 10 matches the 5-character <run> and the
				// 6-character </run> tags around the body.
				runs = runs.Substring(runi.Length+10);
			} // end for

			// add constraints
			design.forceCenterPointCount(centerPointCount);
			varCount = intTag("constraintCount",this.xml);
			string constraints = block("constraints",this.xml);
			for (int i = 0; i < varCount; i++) 
			{
				string runi = block("constraint", constraints);
				Constraint c = this.constraint(runi);
				design.add(c);
				// A cut of 25 characters matches the 12-character <constraint> and the
				// 13-character </constraint> tags.
				constraints = constraints.Substring(runi.Length+25);
			} // end for

			// variable constraints
			design.setType(designType, false, true);
			// The resolution, center count, fraction index and response-surface type are set again
			// here, after all adds, so these are the last values set.
			design.setResolution(resolution("resolution",xml));
			design.forceCenterPointCount(centerPointCount);
			design.fractional.index = index;
			// rsType is read inside the switch but applied only here, at the very end.
			design.responseSurface.type = rsType;
		} // end function make design

		/// <summary>
		/// Make the constraint data
		/// </summary>
		/// <param name="xml">xml</param>
		private Constraint constraint(string xml) 
		{
			// A null element text yields a null constraint, and makeDesign passes that null to
			// design.add.
			Constraint con = null;

			if (xml != null) 
			{
				double[] coefficients = doubleArray(tag("coefficients",xml),"|");
				Operator op = constraintOperator("operator",xml);
				double target = doubleTag("target",xml);
				string numberFormat = tag("numberFormat",xml);

				con = new Constraint(this.design, coefficients, op, target);
			}
			return con;
		}

		/// <summary>
		/// add a row to the design
		/// </summary>
		/// <param name="xml">xml</param>
		private Run run(string xml) 
		{
			// The run is tied to this.design, which makeDesign has already set to the target.
			Run di = new Run(this.design);
			di.setIndex(intTag("index", xml));
			di.setRandomIndex(intTag("randomIndex",xml));
			di.setType(runType("type",xml));
			di.setOrder(intTag("order",xml));
			di.setCode(tag("code",xml),true);
			di.setBlockIndex(intTag("blockIndex",xml));
			di.setRepititionIndex(intTag("replicateIndex",xml));
			di.setCombination(doubleArray(tag("combination",xml),"|"));
			di.setResponses(doubleArray(tag("responseValues",xml),"|"));
			di.setReplicated(boolTag("replicated",xml));
			// The sample count is set before any sample is stored; the samples then fill indices 0
			// to count−1 in document order.
			int sampleLength = intTag("sampleCount",xml);
			string samples = block("samples",xml);
			di.setSampleCount(sampleLength);
			for (int i=0;i<sampleLength;i++) {
				string xmlSampleLabel = "sample";
				string sample = block(xmlSampleLabel, samples);
				Sample s = this.sample(sample);
				di.setSample(i, s);
				// The label sample (6 letters) gives a cut of the body length plus 16 characters.
				samples = samples.Substring(sample.Length+(xmlSampleLabel.Length*2+4));
			}
			return di;
		}
		/// <summary>
		/// make a Run.Sample object
		/// </summary>
		/// <param name="xml">string the xml input</param>
		private Sample sample(string xml) 
		{
			Sample s = new Sample();
			s.name = tag("name",xml);
			s.value = doubleTag("value",xml);
			s.low = doubleTag("low",xml);
			s.high = doubleTag("high",xml);
			string varId = tag("var",xml);
			// Looks the variable up by id in the design, which works because variables are added
			// before runs are parsed.
			s.var = design.getVariable(varId);
			s.low = doubleTag("low",xml);
			s.high = doubleTag("high",xml);
			return s;
		}

		/// <summary>
		/// make variable
		/// </summary>
		/// <param name="xml">xml</param>
		private Variable variable(string xml) 
		{
			Variable v = new Variable();
			v.setId(tag("id",xml));
			v.setName(tag("name",xml));
			v.setVariableType(variableType("type", xml));
			// A missing or unrecognized levelType falls back to category.
			LevelType type = levelType("levelType",xml);
			v.setLeveltype(type);
			if (type == LevelType.category) 
			{
				if (boolTag("useLevelNames",xml)) 
				{
					v.setLevelNames(arrayList(tag("levelNames",xml),"|"));
				}
				// If the variable reports level names, its levels are kept as strings; otherwise
				// they are parsed as doubles.
				if (v.hasLevelNames()) 
				{
					v.setLevels(arrayList(tag("levels",xml),"|"));
				} 
				else 
				{
					v.setLevels(arrayListDouble(tag("levels",xml),"|"));
				}
			} 
			else if (type == LevelType.continuous) 
			{
				v.setLevelRange(doubleTag("levelMin",xml),doubleTag("levelMax",xml));
			}
			// varConstraints is a pipe list; entries other than blocked, linear and mixture are
			// ignored, and a missing tag gives an empty list.
			System.Collections.ArrayList constr = arrayList(tag("varConstraints",xml),"|");
			for (int i = 0; i < constr.Count; i++) 
			{
				ConstraintsType constrType = ConstraintsType.none;
				string s = (string)constr[i];
				if (s == "blocked") 
				{
					constrType = ConstraintsType.blocked;
				} 
				else if (s == "linear") 
				{
					constrType = ConstraintsType.linear;
				}
				else if (s == "mixture") 
				{
					constrType = ConstraintsType.mixture;
				} 

				if (constrType != ConstraintsType.none) 
				{
					v.setConstraints(constrType, true);
				}
			} // end for
			v.setRandomizable(boolTag("randomizable",xml));
			return v;
		}

		/// <summary>
		/// split string of doubles into a double array
		/// </summary>
		/// <param name="text">the text used to build the array</param>
		/// <param name="sep">the seperator used to parse the text</param>
		private double[] doubleArray(string text, string sep) 
		{
			string[] list = stringArray(text,sep);
			double[] result = null;
			if (list != null) 
			{
				result = new double[list.Length];
				for (int i=0;i<list.Length;i++) 
				{
					string s = list[i];
					result[i] = this.toDouble(s);
				}
			}
			return result;
		}
		/// <summary>
		/// split a a string, usually a list using the seperator
		/// and return an array of elements
		/// </summary>
		/// <param name="text">the text used to build the array</param>
		/// <param name="sep">the seperator used to parse the text</param>
		/// <returns>array of split elements</returns>
		private string[] stringArray(string text, string sep) 
		{
			string[] list = null;
			
			if (text != null && sep != null) 
			{
				// Only the first character of sep is used as the split character, so "|" splits on
				// the pipe.
				list = text.Split(sep[0]);
			}
			return list;

		}

		/// <summary>
		/// split a string into an ArrayList using the the sep,
		/// with the assumption that the string conatins a delimited
		/// list of doubles.
		/// </summary>
		/// <param name="text">the text used to build the array</param>
		/// <param name="sep">the seperator used to parse the text</param>
		/// <returns>array list elements as doubles</returns>
		private System.Collections.ArrayList arrayListDouble(string text, string sep) 
		{
			// Returns an empty list for null text, whereas doubleArray returns null.
			System.Collections.ArrayList a = new System.Collections.ArrayList();
			if (text != null) 
			{
				string[] list = stringArray(text, sep);
				if (list != null) 
				{
					for (int i=0;i<list.Length;i++) {
						double d = this.toDouble(list[i]);
						a.Add(d);
					}
				}
			}
			return a;
		}

		/// <summary>
		/// split a string into an arraylist using the seperator
		/// </summary>
		/// <param name="text">the text used to build the array</param>
		/// <param name="sep">the seperator used to parse the text</param>
		/// <returns>array list elements using the seperator </returns>
		private System.Collections.ArrayList arrayList(string text, string sep) 
		{
			System.Collections.ArrayList a = new System.Collections.ArrayList();
			if (text != null) 
			{
				string[] list = stringArray(text, sep);
				if (list != null) 
				{
					for (int i=0;i<list.Length;i++) 
					{
						a.Add(list[i]);
					}
				}
			}
			return a;
		}

		/// <summary>
		/// Maps text to the enum by exact, case-sensitive match; unmatched or missing text gives
		/// unknown.
		/// </summary>
		private RunType runType(string name, string input) 
		{
			string v = tag(name, input);
			RunType result = RunType.unknown;
			if (v == "any") 
			{
				result = RunType.any;
			} 
			else if (v == "design") 
			{
				result = RunType.design;
			} 
			else if (v == "center") 
			{
				result = RunType.center;
			} 
			else if (v == "reference") 
			{
				result = RunType.reference;
			} 
			else if (v == "cc") 
			{
				result = RunType.cc;
			} 
			return result;
		}

		private OptimizationMethod optimizationMethod(string name, string input) 
		{
			string v = tag(name, input);
			OptimizationMethod result = OptimizationMethod.unknown;
			if (v == "rowExchange") 
			{
				result = OptimizationMethod.rowExchange;
			} 
			return result;
		}
		private MixtureType mixtureType(string name, string input) 
		{
			string v = tag(name, input);
			// The default here is lattice rather than an unknown value, so a missing type still
			// yields a lattice mixture.
			MixtureType result = MixtureType.lattice;
			if (v == "lattice") 
			{
				result = MixtureType.lattice;
			} 
			else if (v == "centroid") 
			{
				result = MixtureType.centroid;
			} 
			else if (v == "axial") 
			{
				result = MixtureType.axial;
			} 

			return result;
		}
		private ResponseSurfaceType responseSurfaceType(string name, string input) 
		{
			string v = tag(name, input);
			ResponseSurfaceType result = ResponseSurfaceType.unknown;
			if (v == "ccc") 
			{
				result = ResponseSurfaceType.ccc;
			} 
			else if (v == "fcc") 
			{
				result = ResponseSurfaceType.fcc;
			} 
			else if (v == "icc") 
			{
				result = ResponseSurfaceType.icc;
			} 
			else if (v == "boxBehnken") 
			{
				result = ResponseSurfaceType.boxBehnken;
			}
			return result;
		}
		/// <summary>
		/// obsolete, no longer used, kept only for backwards compatability
		/// </summary>
		private DisplayMode displayMode(string name, string input) 
		{
			string v = tag(name, input);
			DisplayMode result = DisplayMode.design;
			if (v == "values") 
			{
				result = DisplayMode.values;
			} 
			return result;
		}
		private ConstraintsType constraintsType(string name, string input) 
		{
			string v = tag(name, input);
			ConstraintsType result = ConstraintsType.none;
			if (v == "linear") 
			{
				result = ConstraintsType.linear;
			} 
			else if (v == "blocked") 
			{
				result = ConstraintsType.blocked;
			} 
			else if (v == "mixture") 
			{
				result = ConstraintsType.mixture;
			} 
			return result;
		}
		private LevelType levelType(string name, string input) 
		{
			string v = tag(name, input);
			// Both a missing tag and the text "category" give category.
			LevelType result = LevelType.category;
			if (v == "continuous") 
			{
				result = LevelType.continuous;
			} 
			else if (v == "category") 
			{
				result = LevelType.category;
			} 

			return result;
		}
		private VariableType variableType(string name, string input) 
		{
			string v = tag(name, input);
			VariableType result = VariableType.design;
			if (v == "design") 
			{
				result = VariableType.design;
			} 
			else if (v == "unControllable") 
			{
				result = VariableType.unControllable;
			} 
			else if (v == "response") 
			{
				result = VariableType.response;
			} 
			else if (v == "interaction") 
			{
				result = VariableType.interaction;
			} 

			return result;
		}
		private DesignType designType(string name, string input) 
		{
			string v = tag(name, input);
			// The match is on the first "type" tag in the input; in makeDesign that is the whole
			// document, so the top-level type must come before any nested type tag.
			DesignType result = DesignType.unknown;
			if (v == "plackettBurman") 
			{
				result = DesignType.plackettBurman;
			} 
			else if (v == "fractional") 
			{
				result = DesignType.fractional;
			} 
			else if (v == "fullFactorial") 
			{
				result = DesignType.fullFactorial;
			} 
			else if (v == "optimization") 
			{
				result = DesignType.optimization;
			} 
			else if (v == "doptimal") 
			{
				result = DesignType.doptimal;
			} 
			else if (v == "responseSurface") 
			{
				result = DesignType.responseSurface;
			} 
			else if (v == "mixture") 
			{
				result = DesignType.mixture;
			} 
			return result;
		}
		private Resolution resolution(string name, string input) 
		{
			string v = tag(name, input);
			// Unmatched or missing text gives none.
			Resolution result = Resolution.none;
			if (v == "plackettBurman") 
			{
				result = Resolution.plackettBurman;
			} 
			else if (v == "iii") 
			{
				result = Resolution.iii;
			} 
			else if (v == "iv") 
			{
				result = Resolution.iv;
			} 
			else if (v == "v") 
			{
				result = Resolution.v;
			} 
			else if (v == "vi") 
			{
				result = Resolution.vi;
			} 
			else if (v == "vii") 
			{
				result = Resolution.vii;
			} 
			else if (v == "fullFactorial") 
			{
				result = Resolution.fullFactorial;
			} 
			return result;
		}
		private Operator constraintOperator(string name, string input) 
		{
			string v = tag(name, input);
			Operator result = Operator.unknown;
			if (v == "equal") 
			{
				result = Operator.equal;
			} 
			else if (v == "less") 
			{
				result = Operator.less;
			} 
			else if (v == "greater") 
			{
				result = Operator.greater;
			} 
			else if (v == "lessOrEqual") 
			{
				result = Operator.lessOrEqual;
			} 
			else if (v == "greaterOrEqual") 
			{
				result = Operator.greaterOrEqual;
			} 
			else if (v == "unknown") 
			{
				result = Operator.unknown;
			}

			return result;
		}
		private DesignGoal designGoal(string name, string input) 
		{
			string v = tag(name, input);
			// Unknown or missing text falls back to screening.
			DesignGoal result = DesignGoal.screening;
			if (v == "screeningWithInteraction") 
			{
				result = DesignGoal.screeningWithInteraction;
			} 
			else if (v == "screening") 
			{
				result = DesignGoal.screening;
			} 
			else if (v == "optimization") 
			{
				result = DesignGoal.optimization;
			} 
			return result;
		}

		private DateTime dateTimeTag(string name, string input) 
		{
			// Ignores both arguments and returns the current local time, so the creation time
			// becomes the load time.
			return DateTime.Now;
		}

		private bool boolTag(string name, string input) 
		{
			bool result = false;
			string v = tag(name, input);
			if (v != null) 
			{
				// The comparison ignores case, so "True" counts; any other text, or a missing tag,
				// gives false.
				result = v.ToLower() == "true";
			}
			return result;
		}

		private int intTag(string name, string input) 
		{
			// A missing tag gives 0 (Convert.ToInt32 of null); text that is not numeric makes
			// Convert throw a FormatException.
			return Convert.ToInt32(tag(name, input));
		}

		private double doubleTag(string name, string input) 
		{
			double result = toDouble(tag(name, input));
			return result;
		}
		
		private string tag(string name, string input) 
		{
			string result = null;
			
			if (input != null) 
			{
				// Finds only the first occurrence in the input, so a same-named tag earlier in the
				// text wins.
				int startIndex = input.IndexOf("<"+name+">");
				if (startIndex >= 0) 
				{
					int endIndex = input.IndexOf("</"+name+">",startIndex+1);
					// try short form if that is not found, e.g <name/>
					if (endIndex < 0) 
					{
						// Falls back to a self-closing form of the tag, searched from the start of
						// the input.
						endIndex = input.IndexOf("<"+name+"/>");
					}
					if (endIndex >= 0) 
					{
						// Example: for input "<id>x7</id>" and name "id", startIndex is 0, the
						// value starts at 4, endIndex is 6 and the length is 6−0−2−2 = 2, giving
						// "x7".
						int subStringIndex = startIndex+name.Length+2;
						int subStringLength = endIndex-startIndex-name.Length-2;
						result = input.Substring(subStringIndex, subStringLength);
					}
				}
			}
			return result;
		}

		private string block(string name, string input) 
		{
			string result=null;
			// Unlike tag, this requires a non-null input, because IndexOf is called on it
			// directly.
			int startIndex = input.IndexOf("<"+name+">");
			if (startIndex >= 0) 
			{
				int endIndex = input.IndexOf("</"+name+">",startIndex+1);
				if (endIndex < 0) 
				{
					endIndex = input.IndexOf("<"+name+"/>");
				}
				if (endIndex >= 0) 
				{
					int subStringIndex = startIndex+name.Length+2;
					int subStringLength = endIndex-startIndex-name.Length-2;
					result = input.Substring(subStringIndex, subStringLength);
				}
			}
			return result;
		}


		/*
		 * Trim the input and remove all new lines and carriage returns
		 */
		private void trimAll() 
		{
			System.IO.TextReader reader = new System.IO.StringReader(xml);
			
			string tempString = "";
			
			
			bool eof = false;
			
			// read until the end of the input is reached
			while (eof != true) 
			{
				// read a line of text
				string temp = reader.ReadLine();
				
				// check for eof
				eof = (temp == null)? true : false;
				
				// trim line and add to temp string
				if (!eof) 
				{
					// Each line is trimmed at both ends and re-joined with "\n", so the result
					// ends with a newline.
					tempString += temp.Trim()+"\n";
				}
			}
			this.xml = tempString;
		}

	} // end class
} // end namespace
