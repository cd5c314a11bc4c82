/*
 * Enumerations shared by the design, run, display and analysis-of-variance code. Many members have
 * extra names assigned the value of a base member, so either name compares equal and converts to
 * the same integer. Because those values repeat, ToString on such a value may return any of the
 * names that share it, while Enum.Parse accepts each of them. A switch cannot list both an alias
 * and its base member as case labels, since they are the same constant.
 */
namespace XPeriment
{
	// Design-of-experiments enums used across the library and by its callers (ELROTIA.Plugins.Design,
	// ELROTIA.Plugins.Analysis.DOE, ELROTIA.Plugins.ResultViewer.DOE, ELROTIA.Plugins.ResultViewer).
	// Upper/other-case names used by callers are aliases of the members with the same meaning.

	public enum VariableType { design, response, unControllable, interaction,
		/// <summary>
		/// The first member is design, so an unset field or default(VariableType) reads as design,
		/// not response.
		/// </summary>
		DESIGN = design, Control = design, Quantitative = design, RESPONSE = response, UNCONTROLLABLE = unControllable }

	public enum LevelType { continuous, category,
		Continuous = continuous, Continous = continuous, NumLinear = continuous, numeric = continuous, number = continuous, NUMERIC = continuous, Discrete = continuous,
		Categorical = category, Qualitative = category }

	public enum RunType { design, center, reference, cc, any, unknown,
		DESIGN = design, CENTER = center }

	/// <summary>
	/// unknown comes first, so a new DesignCode starts as unknown until SelectDesignDialog assigns
	/// fullFactorial, fractional or plackettBurman.
	/// </summary>
	public enum DesignType { unknown, fullFactorial, fractional, plackettBurman, responseSurface, mixture, doptimal, optimization, warning }

	/// <summary>
	/// design: coded levels (-1..1, mixture fractions); values: actual values and level names.
	/// </summary>
	public enum DisplayMode { design, values,
		coded = design, code = design, levels = design, percent = design, None = design, ORIGINAL = design, Contour = design,
		Name = values, RANDOM = values, Response = values }

	public enum RunSortOrder { unknown, index, random, postRandom, code, mixture,
		Index = index, BY_ROWORDER = index }

	/// <summary>
	/// The integer values differ from the resolutions they name: none is 0, iii is 1 and v is 3.
	/// </summary>
	public enum Resolution { none, iii, iv, v, vi, vii, fullFactorial, plackettBurman }

	public enum ResponseSurfaceType { unknown, ccc, fcc, icc, boxBehnken, faceCentered = fcc }

	public enum MixtureType { unknown, lattice, centroid, axial }

	public enum ConstraintsType { none, linear, blocked, mixture }

	public enum DesignGoal { screening, screeningWithInteraction, optimization }

	public enum OptimizationMethod { unknown, rowExchange }

	public enum Operator { unknown, equal, less, greater, lessOrEqual, greaterOrEqual }

	public enum InteractionType { main, level2, level3, higher, quadratic, cubic }

	public enum ListViewType { editor, viewer, randomizer }

	/// <summary>Wizard steps in tab page order (0 Start through 7 Design Table).</summary>
	public enum WizardTab { start, variables, design, details, additional, randomization, summary, designTable }

	public enum DesignSymbolFrame { none, full, fraction }

	/// <summary>
	/// SumType and dfType list their base members in the same order, from none (0) to intercept
	/// (15), so casting one to the other through int keeps the term.
	/// </summary>
	public enum SumType { none, model, error, total, linear, quadratic, cubic, total2, regression, lof, pureError,
		mean, interaction2, interaction3, center, intercept,
		None = none, Model = model, Error = error, Total = total, LOF = lof, PureError = pureError,
		ModelCheckMean = mean, ModelCheckLinear = linear, ModelCheckInteraction2 = interaction2, ModelCheckInteraction3 = interaction3,
		ModelCheckQuadratic = quadratic, ModelCheckCubic = cubic, ModelCheckTotal = total2 }

	public enum dfType { none, model, error, total, linear, quadratic, cubic, total2, regression, lof, pureError,
		mean, interaction2, interaction3, center, intercept,
		None = none, Model = model, Error = error, Residual = error, Total = total, LOF = lof, PureError = pureError,
		ModelCheckMean = mean, ModelCheckLinear = linear, ModelCheckInteraction2 = interaction2, ModelCheckInteraction3 = interaction3,
		ModelCheckQuadratic = quadratic, ModelCheckCubic = cubic, ModelCheckTotal = total2 }

	public enum ErrorSource { design, center, impossible }

	/// <summary>
	/// Min and max are aliases, so AverageLevel takes only the values 0, 1 and 2.
	/// </summary>
	public enum AverageLevel { low, center, high, Min = low, max = high }
}
