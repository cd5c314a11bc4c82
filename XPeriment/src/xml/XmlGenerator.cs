using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace XPeriment.xml
{
	/// <summary>
	/// Writes a Design in the XML 1.0 format that XmlParser_1_0 reads back. Tags are written
	/// one per line; the parser takes the first occurrence of a tag name, so the design level
	/// tags (name, type, ...) come before the variable, run and constraint blocks.
	/// </summary>
	internal class XmlGenerator
	{
		private Design design;
		private bool includeHeader;
		private StringBuilder sb = new StringBuilder();

		public XmlGenerator(Design design, bool includeHeader)
		{
			this.design = design;
			this.includeHeader = includeHeader;
		}

		public override string ToString()
		{
			sb.Length = 0;
			if (includeHeader)
				sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n");
			sb.Append("<XPeriment version=\"XPeriment/1.0\">\n");

			tag("creator", design.getCreator() ?? "");
			tag("revision", design.getRevision());
			tag("revisionHistory", design.getRevisionhistory() ?? "");
			tag("name", design.getName() ?? "");
			tag("description", design.getDescription() ?? "");
			tag("created", design.getCreationtime().ToString("s", CultureInfo.InvariantCulture));
			tag("type", design.getType().ToString());
			tag("centerPointCount", design.getCenterPointCount());
			tag("replicationCount", design.getReplicationCount());
			tag("referenceSampleCount", design.getReferenceSampleCount());
			tag("goal", design.getGoal().ToString());
			tag("displayMode", design.getDisplayMode() == DisplayMode.values ? "values" : "design");
			tag("resolution", design.getResolution().ToString());

			switch (design.getType())
			{
				case DesignType.mixture:
					sb.Append("<mixture>\n");
					tag("latticeDegree", design.mixture.latticeDegree);
					tag("useEndPoints", design.mixture.useEndPoints);
					tag("useInteriorPoints", design.mixture.useInteriorPoints);
					tag("interiorPointsPerAxis", design.mixture.interiorPointsPerAxis);
					tag("type", design.mixture.type.ToString());
					tag("target", design.mixture.target);
					tag("maxValues", join(design.mixture.max));
					tag("minValues", join(design.mixture.min));
					sb.Append("</mixture>\n");
					break;
				case DesignType.fractional:
					sb.Append("<fractional>\n");
					tag("generators", join(design.fractional.generators));
					tag("definingRelation", join(design.fractional.definingRelation));
					tag("fraction", design.fractional.p);
					tag("fracIndex", design.fractional.index);
					sb.Append("</fractional>\n");
					break;
				case DesignType.responseSurface:
					sb.Append("<responseSurface>\n");
					tag("alpha", design.responseSurface.alpha);
					tag("type", name(design.responseSurface.type));
					sb.Append("</responseSurface>\n");
					break;
				case DesignType.doptimal:
					sb.Append("<dOptimal>\n");
					tag("pointCount", design.dOptimal.designPoints);
					tag("processInteractions", design.dOptimal.processInteractions);
					tag("processSquares", design.dOptimal.processSquares);
					tag("method", design.dOptimal.method.ToString());
					tag("initialType", design.dOptimal.initialDesignType.ToString());
					tag("levelCount", design.dOptimal.levelCount);
					sb.Append("</dOptimal>\n");
					break;
			}

			variables("variableCount", "variables", "variable", VariableType.design);
			variables("responseCount", "responses", "response", VariableType.response);
			variables("uncontrollableVariableCount", "uncontrollableVariables", "uncontrollableVariable", VariableType.unControllable);

			int runCount = design.getRunCount();
			tag("runCount", runCount);
			sb.Append("<runs>\n");
			for (int i = 0; i < runCount; i++)
				run(design.getRun(i));
			sb.Append("</runs>\n");

			int constraintCount = design.getConstraintCount();
			tag("constraintCount", constraintCount);
			sb.Append("<constraints>\n");
			for (int i = 0; i < constraintCount; i++)
			{
				Constraint c = design.getConstraint(i);
				sb.Append("<constraint>\n");
				tag("coefficients", join(c.getCoefficients()));
				tag("operator", c.getOperator().ToString());
				tag("target", c.getTarget());
				tag("numberFormat", c.getFormat());
				sb.Append("</constraint>\n");
			}
			sb.Append("</constraints>\n");

			sb.Append("</XPeriment>\n");
			return sb.ToString();
		}

		private void variables(string countTag, string listTag, string itemTag, VariableType type)
		{
			ArrayList list = design.getVariables(type);
			tag(countTag, list.Count);
			sb.Append("<" + listTag + ">\n");
			foreach (Variable v in list)
			{
				sb.Append("<" + itemTag + ">\n");
				tag("id", v.getId());
				tag("name", v.getName());
				tag("type", name(v.getVariableType()));
				tag("levelType", v.getLeveltype() == LevelType.category ? "category" : "continuous");
				if (v.getLeveltype() == LevelType.category)
				{
					tag("useLevelNames", v.hasLevelNames());
					if (v.hasLevelNames())
						tag("levelNames", join(v.getLevelNames()));
					tag("levels", join(v.getLevels()));
				}
				else
				{
					tag("levelMin", v.getRangeMin());
					tag("levelMax", v.getRangeMax());
				}
				ArrayList cons = v.getConstraints();
				string[] names = new string[cons == null ? 0 : cons.Count];
				for (int i = 0; i < names.Length; i++)
					names[i] = cons[i].ToString();
				tag("varConstraints", names.Length > 0 ? string.Join("|", names) : null);
				tag("randomizable", v.isRandomizable());
				sb.Append("</" + itemTag + ">\n");
			}
			sb.Append("</" + listTag + ">\n");
		}

		private void run(Run r)
		{
			sb.Append("<run>\n");
			tag("index", r.getIndex());
			tag("randomIndex", r.getRandomIndex());
			tag("type", name(r.getType()));
			tag("order", r.getOrder());
			tag("code", r.code());
			tag("blockIndex", r.getBlockIndex());
			tag("replicateIndex", r.getRepititionIndex());
			tag("combination", join(r.getCombination()));
			tag("responseValues", join(r.getResponses()));
			tag("replicated", r.isReplicated());
			Sample[] samples = r.getSamples();
			int n = samples == null ? 0 : samples.Length;
			tag("sampleCount", n);
			sb.Append("<samples>\n");
			for (int i = 0; i < n; i++)
			{
				Sample s = samples[i];
				sb.Append("<sample>\n");
				if (s != null)
				{
					tag("name", s.name);
					tag("value", s.value);
					tag("low", s.low);
					tag("high", s.high);
					tag("var", s.var == null ? null : s.var.getId());
				}
				sb.Append("</sample>\n");
			}
			sb.Append("</samples>\n");
			sb.Append("</run>\n");
		}

		private void tag(string name, object value)
		{
			if (value == null)
			{
				sb.Append("<" + name + "/>\n");
				return;
			}
			sb.Append("<" + name + ">" + format(value) + "</" + name + ">\n");
		}

		private static string format(object value)
		{
			if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is bool) return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static string join(IEnumerable values)
		{
			if (values == null) return null;
			StringBuilder b = new StringBuilder();
			bool first = true;
			foreach (object o in values)
			{
				if (!first) b.Append('|');
				b.Append(format(o));
				first = false;
			}
			return b.ToString();
		}

		// Enums with alias members are named explicitly, since ToString may return an alias.
		private static string name(RunType t)
		{
			switch (t)
			{
				case RunType.design: return "design";
				case RunType.center: return "center";
				case RunType.reference: return "reference";
				case RunType.cc: return "cc";
				case RunType.any: return "any";
				default: return "unknown";
			}
		}

		private static string name(VariableType t)
		{
			switch (t)
			{
				case VariableType.response: return "response";
				case VariableType.unControllable: return "unControllable";
				case VariableType.interaction: return "interaction";
				default: return "design";
			}
		}

		private static string name(ResponseSurfaceType t)
		{
			switch (t)
			{
				case ResponseSurfaceType.ccc: return "ccc";
				case ResponseSurfaceType.fcc: return "fcc";
				case ResponseSurfaceType.icc: return "icc";
				case ResponseSurfaceType.boxBehnken: return "boxBehnken";
				default: return "unknown";
			}
		}
	}
}
