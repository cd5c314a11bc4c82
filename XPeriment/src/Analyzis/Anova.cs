/*
 * Computes an analysis of variance and least-squares regression fit for one response column of a
 * Design. A caller builds an Anova from the design, a response index and an optional effect list,
 * then calls run. run sorts the runs by index and builds the model matrix X and the response
 * vector Y. It solves for beta, splits the variation into model, error, per-effect and grouped
 * sums, then derives coefficient standard errors, VIFs, leverages and a pure-error/lack-of-fit
 * split. Sums live in the SS hashtable, keyed by SumType or by effect code, and getSS, getDf,
 * getMS, getFRatio and getPValue read that table on request. Grouped sums come from nested Anova
 * objects run with run(false), which skips those nested reductions, so nesting stops after one
 * level.
 */
namespace XPeriment.Analyzis {

	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	public partial class Anova {

		/// <summary>
		/// Number of decimal places passed to Math.Round for the sums of squares that
		/// calcCategorySS stores.
		/// </summary>
		private const int precision = 6;

		/// <summary>
		/// Set by run. When false, calcSS skips per-effect and grouped sums and splittError stores
		/// NaN for pure error and lack of fit, which is what keeps nested Anova objects from
		/// creating further nested ones.
		/// </summary>
		private bool allowReduction = true;
		/// <summary>
		/// Index of the response variable analysed, passed to Run.getResponse and setEstimate; run
		/// does nothing but restore display state unless it is below the design's response count.
		/// </summary>
		private int responseIdx = -1;
		/// <summary>
		/// Count of design variables, taken in the constructors; getStdError() uses it as the
		/// exponent on the level count.
		/// </summary>
		private int k;
		private Design design;
		/// <summary>
		/// X is the matrix the fit and diagnostics use and Xfull the one holding every run; Y and
		/// Yfull are the matching single-column response matrices. beta is the coefficient column,
		/// Yest the fitted values X·beta, and dispersion the pseudo-inverse of X'X set in calcSS.
		/// </summary>
		private Matrix X = null, Xfull = null, Y = null, Yfull = null, beta = null, Yest = null, dispersion = null;
		/// <summary>
		/// hatDiag holds one leverage per row of X (from calcHat); cjj holds the diagonal of
		/// inv(X'X) from init, which getStdError(string) scales by the error mean square.
		/// </summary>
		private double[] hatDiag, cjj;
		/// <summary>
		/// Model terms as letter codes: one letter is a main effect, a repeated letter such as "AA"
		/// is treated as a power term, and distinct letters as an interaction, as the Pattern size
		/// tests below classify them.
		/// </summary>
		private string[] effects;
		/// <summary>
		/// Coefficient labels built by makeFactorList for category models; while null,
		/// getCoeffFactors builds labels from the effect list instead.
		/// </summary>
		private string[] factors;
		/// <summary>
		/// Sums of squares keyed both by SumType values and by effect code strings; values are
		/// boxed doubles and may be NaN. calcSS replaces the whole table on each call.
		/// </summary>
		private Hashtable SS = new Hashtable();
		/// <summary>
		/// Standard error and two-sided p-value per coefficient label, filled by calcSECoeff; VIF
		/// holds variance inflation factors from calcVIF under the same labels.
		/// </summary>
		private Hashtable SECoef = new Hashtable();
		private Hashtable VIF = new Hashtable();
		private Hashtable P = new Hashtable();
		private Hashtable pValues = new Hashtable();
		private Hashtable DF = new Hashtable();
		private Hashtable centers = new Hashtable();
		private Hashtable weights = new Hashtable();
		/// <summary>
		/// Maps each run's code to its zero-based row in Yfull and Xfull, recorded in run before
		/// sorting by index. getYpred, getResidual, getResponse and getLeverage return NaN for a
		/// run whose code has no entry.
		/// </summary>
		private Hashtable runIndexes = new Hashtable();
		private ArrayList excluded = null; // storage for excluded effects 
		/// <summary>
		/// YsquaredMean is the correction for the mean, (sum of Y) squared divided by n; e.g.
		/// responses 2, 4, 6 give 144 / 3 = 48.
		/// </summary>
		private double sumY, YsquaredMean;
		private int countY;
		/// <summary>
		/// Center-point runs collected while the model matrix is built; calcCenterSS, getCenterMean
		/// and splittError read their responses.
		/// </summary>
		private Run[] centerPoints;
		/// <summary>
		/// Set in init from useMLR. When true, the model matrix gets a leading column of ones and
		/// the coefficient list a leading "B0".
		/// </summary>
		private bool isMLR = false;
		/// <summary>
		/// runCount is fullRunCount minus cpCount, that is the non-center runs; replCount is the
		/// design's replication count. All are set in run before init.
		/// </summary>
		private int runCount;
		private int fullRunCount;
		private int cpCount;
		private int replCount;
		/// <summary>
		/// Term counts filled by calcModelCheck from the design's full effect list, not from
		/// this.effects; getDf uses them for the grouped degrees of freedom.
		/// </summary>
		private int mainEffectCount;
		private int quadCount;
		private int cubicCount;
		private int int2Count;
		private int int3Count;
		/// <summary>
		/// Set by getFRatio(string) when the F ratio was taken against the center-point mean
		/// square; getPValue(string) reads it right after that call to choose the error df, so the
		/// two calls must stay in that order.
		/// </summary>
		bool fIsCenterBased;
		/// <summary>
		/// True when the model has as many terms as the runs can support (see checkSaturation);
		/// calcSS then takes the error from the center points and sets the model sum equal to the
		/// total.
		/// </summary>
		bool saturated = false;
		/// <summary>
		/// First column and column count of each effect in the category model matrix, both filled
		/// by design.generateCategoryX in calcCategorySS.
		/// </summary>
		private Hashtable effectIndex;
		private Hashtable effectWidth;
		/// <summary>
		/// Running totals that exclude and include move single effect sums between, keeping SSModel
		/// equal to SSTotal minus SSError.
		/// </summary>
		double SSTotal, SSError, SSModel, SSLinear;

		/// <summary>
		/// Uses the design's default effect list, reduced for fractional designs by
		/// setDefaultEffects.
		/// </summary>
		public Anova(Design design, int responseIdx) {
			this.design = design;
			this.k = design.countVariables(VariableType.design);
			this.responseIdx = responseIdx;
			setDefaultEffects();
		}

		/// <summary>
		/// A non-null effects array is stored as given, not copied, so later changes to it by the
		/// caller change this model; null falls back to the defaults.
		/// </summary>
		public Anova(Design design, int responseIdx, string[] effects) {
			this.design = design;
			this.k = design.countVariables(VariableType.design);
			this.responseIdx = responseIdx;
			if (effects != null) {
				this.effects = effects;
			} else {
				setDefaultEffects();
			}
		}

		internal string[] getEffects() {
			return effects;
		}

		/// <summary>
		/// For fractional designs the effect list is rebuilt from the full factorial names, keeping
		/// one effect from each aliased pair. Each effect is combined with the first defining
		/// relation word through Pattern's + operator to get its alias. An effect is dropped when
		/// its alias appears earlier in the sorted list or is missing from it (IndexOf gives -1).
		/// With no defining relation the alias is the effect itself, its index equals i, and it is
		/// kept.
		/// </summary>
		private void setDefaultEffects() {
			effects = design.getEffectNames(true);
			if (design.getType() == DesignType.fractional) {
				ArrayList tmp = new ArrayList();
				string[] defEffects = design.getEffectNames(true, DesignType.fullFactorial);
				for (int i = 0; i < defEffects.Length; i++) {
					tmp.Add(defEffects[i]);
				}
				// The sort with StringLengthComparer decides which member of an aliased pair comes
				// first and therefore survives.
				tmp.Sort(new StringLengthComparer());
				ArrayList remove = new ArrayList();
				for (int i = 0; i < tmp.Count; i++) {
					string first = (string) tmp[i];
					Pattern pattern = new Pattern(first);
					if (this.design.fractional.definingRelation != null)
						pattern += this.design.fractional.definingRelation[0];
					string alias = pattern.ToString();
					int aliasIndex = tmp.IndexOf(alias);
					if (aliasIndex < i) {
						remove.Add(first);
					}
				}
				// Removal is deferred until after the scan so that the indices compared inside the
				// loop refer to the unchanged list.
				for (int i = 0; i < remove.Count; i++) {
					tmp.Remove(remove[i]);
				}
				effects = (string[]) tmp.ToArray(typeof(string));
			}
		}

		public int getEffectCount() {
			return effects.Length;
		}

		private double effectMean(string e) {
			return effectMean(e, false);
		}

		private double effectMean(string e, bool squared) {
			return effectMean(e, 2);
		}

		/// <summary>
		/// Only single-letter effects give a value: the mean of the X column at the effect's
		/// position plus one (column 0 is the constant), raised to the given power; other effects
		/// give NaN.
		/// </summary>
		private double effectMean(string e, int power) {
			double rval = double.NaN;

			if (e.Length == 1) {
				int i = Array.IndexOf(effects, e) + 1;
				rval = X.columnMean(i, power);
			}

			return rval;
		}

		private void generateRSX() {
			int xSize = this.effects.Length + 1;
			int runCount = design.getRunCount();
			this.X = new Matrix(runCount, xSize, 1.0);
			this.centerPoints = new Run[this.cpCount];

			int centerIndex = 0;
			for (int rowIndex = 0; rowIndex < runCount; rowIndex++) {
				Run run = design.getRun(rowIndex);
				for (int colIndex = 1; colIndex < xSize; colIndex++) {
					if (effects[colIndex - 1].Length == 1) {
						X[rowIndex, colIndex] = run[effects[colIndex-1]];
					}
				}
				if (run.internalType() == RunType.center) {
					this.centerPoints[centerIndex] = run;
					centerIndex++;
				}
			}

			// generate higher order columns
			for (int i = 0; i < this.effects.Length; i++) {
				string eff = this.effects[i];
				Pattern p = new Pattern(eff);
				if (eff.Length > 1) {
					int resIndex = Array.IndexOf(effects, eff) + 1;
					for (int j = 0; j < eff.Length; j++) {
						string org = eff[j].ToString();
						int index = Array.IndexOf(effects, org) + 1;
						for (int k = 0; k < runCount; k++) {
							X[k, resIndex] *= X[k, index];
						}
					}
				}
			}
			this.Xfull = new Matrix(this.X);
			this.X = removeCenterSamples(this.X);
		}

		private Hashtable calcMainAverages() {
			return calcMainAverages(1);
		}

		/// <summary>
		/// Averages each main effect's run value raised to power over the first fullRunCount runs,
		/// so fullRunCount must already be set by run. In values display mode each run is switched
		/// to levels for the read and back afterwards. Example: coded values -1, 1, -1, 1 with
		/// power 2 average to 1.
		/// </summary>
		private Hashtable calcMainAverages(int power) {
			string[] mainEffects = design.getMainEffects();
			bool inLevels = design.getDisplayMode() == DisplayMode.values;
			Hashtable averages = new Hashtable();
			for (int i = 0; i < mainEffects.Length; i++) {
				double val = 0;
				for (int rowIndex = 0; rowIndex < fullRunCount; rowIndex++) {
					Run r = design[rowIndex];
					if (inLevels) {
						r.switchToLevels();
					}
					val += Math.Pow(r[mainEffects[i]], power);
					if (inLevels) {
						r.switchToValues();
					}
				}
				averages[mainEffects[i]] = val / fullRunCount;
			}
			return averages;
		}

		/// <summary>
		/// Fills Xfull with one row per run. Under MLR, column 0 is all ones. Pure power terms
		/// (length above one, one distinct letter) take the single variable's value raised to the
		/// term length, e.g. "AA" at A = -1 gives 1. Every other term takes the run's indexer value
		/// for the whole code. Runs are read in levels, center runs are gathered, and X is then
		/// derived from Xfull.
		/// </summary>
		private void generateStandardX() {
			int xSize = this.effects.Length;
			Hashtable averages = new Hashtable();
			int maxPower = 1;
			// maxPower is the highest exponent among power terms, so main-effect averages are
			// prepared for every power from 2 up to it.
			for (int i = 0; i < this.effects.Length; i++) {
				string eff = this.effects[i];
				Pattern p = new Pattern(eff);
				if (eff.Length > 1 && p.size() == 1) {
					maxPower = Math.Max(maxPower, eff.Length);
				}
			}
			for (int i = 2; i <= maxPower; i++) {
				averages[i] = calcMainAverages(i);
			}
			if (isMLR) {
				xSize++;
			}
			int runCount = fullRunCount;
			Xfull = new Matrix(runCount, xSize);
			centerPoints = new Run[cpCount];
			int colIndex = 0;
			if (isMLR) {
				colIndex = 1;
				for (int rowIndex = 0; rowIndex < runCount; rowIndex++) {
					Xfull[rowIndex, 0] = 1;
				}
			}

			int centerIndex = 0;
			// centerPoints was sized from cpCount, so the design must hold no more center runs
			// than cpCount or the index below runs past the array.
			for (int rowIndex = 0; rowIndex < runCount; rowIndex++) {
				// In values display mode the run is switched to levels for the read and switched
				// back afterwards, so the design keeps its display state.
				bool inLevels = design.getDisplayMode() == DisplayMode.values;
				Run run = design.getRun(rowIndex);
				if (inLevels) {
					run.switchToLevels();
				}
				for (int j = colIndex; j < this.effects.Length + colIndex; j++) {
					string eff = this.effects[j - colIndex];
					Pattern p = new Pattern(eff);
					double val = 0;
					if (eff.Length > 1 && p.size() == 1) {
						string sEff = p.ToString();
						Hashtable avgit = (Hashtable) averages[eff.Length];
						double avg = (double) avgit[sEff];
						val = Math.Pow(run[sEff], eff.Length);
					} else {
						val = run[eff];
					}
					Xfull[rowIndex, j] = val;
				}
				if (inLevels) {
					run.switchToValues();
				}
				if (run.internalType() == RunType.center) {
					centerPoints[centerIndex] = run;
					centerIndex++;
				}
			}
			X = removeCenterSamples(Xfull);
		}

		/// <summary>
		/// Chooses the intercept (MLR) layout for fractional, full factorial, response surface and
		/// Plackett-Burman designs, and for D-optimal designs whose initial design is full
		/// factorial. Every other type, and a null design, gives false, so no constant column is
		/// added.
		/// </summary>
		public bool useMLR() {
			return design != null && (design.typeIn(DesignType.fractional, DesignType.fullFactorial, DesignType.responseSurface, DesignType.plackettBurman) || (design.getType() == DesignType.doptimal && design.dOptimal.initialDesignType == DesignType.fullFactorial));
		}

		/// <summary>
		/// isMLR must be set before generateStandardX because it fixes the column layout. Yfull is
		/// filled in sorted run order, so row i matches the index stored in runIndexes. beta comes
		/// from the normal equations inv(Xfull'Xfull)·Xfull'Yfull. cjj is the diagonal of inv(X'X),
		/// later scaled by the error mean square for coefficient standard errors. Returns false
		/// only when X is null.
		/// </summary>
		protected bool init() {
			bool success = false;
			int n = fullRunCount;
			this.isMLR = useMLR();
			this.generateStandardX();
			if (X != null) {
				this.design.setXMatrix(this.Xfull);
				Yfull = new Matrix(n, 1);
				this.sumY = 0.0;
				for (int i = 0; i < n; i++) {
					Run r = design.getRun(i);
					Yfull[i, 0] = r.getResponse(responseIdx);
				}
				// Example: Yfull = 2, 4, 6 gives a sum of 12 and a correction of 144 / 3 = 48.
				YsquaredMean = Math.Pow(this.Yfull.sum(), 2) / this.Yfull.height();
				// Stores the observed minimum and maximum as the response variable's level range.
				design.getVariable(VariableType.response, responseIdx).setLevelRange(this.Yfull.min(), this.Yfull.max());
				Y = removeCenterSamples(Yfull);

				Matrix m = X.transposeMultiply();
				Matrix T = m.inv();
				Matrix Tt = T * X.transpose();
				// removeCenterSamples returns new Matrix(m) without dropping rows here, so fitting
				// with Xfull and Yfull yields the same beta as fitting with X and Y.
				beta = Xfull.transposeMultiply().inv()*(Xfull.transpose()*Yfull);
				cjj = T.diag();
				Yest = X*beta;
				this.sumY = Y.sum();
				this.countY = Y.getRowCount();
				success = true;
			}
			return success;
		}

		public double[] getResponses() {
			return Yfull.getColumn(0);
		}

		/// <summary>
		/// Looks the run up through runIndexes; returns NaN for a run that was not present when
		/// run() recorded the codes.
		/// </summary>
		public double getResponse(Run r) {
			double rval = double.NaN;
			if (runIndexes[r.code()] != null) {
				rval = 0;
				int idx = (int) runIndexes[r.code()];
				rval = Yfull[idx, 0];
			}
			return rval;
		}

		/// <summary>
		/// Folds Y rows onto countY slots with the modulo and divides by the number of blocks.
		/// Because countY is set to Y's row count, repl is 1 and the result equals Y's column.
		/// </summary>
		public double[] getY() {
			int repl = Y.getRowCount() / this.countY;
			double[] avg = new double[this.countY];
			for (int i = 0; i < this.countY; i++) avg[i] = 0;
			for (int i = 0; i < Y.getRowCount(); i++) avg[i % this.countY] += Y[i, 0];
			for (int i = 0; i < avg.Length; i++) avg[i] /= repl;
			return avg;
		}

		public double[] getYest() {
			return getYpred();
		}

		/// <summary>
		/// Predictions in the design's current run order, each found by code lookup, so they stay
		/// correct after sortRunsByOrder has reordered the runs.
		/// </summary>
		public double[] getYpred() {
			int n = design.getRunCount();
			double[] yest = new double[n];
			for (int r = 0; r < n; r++) {
				yest[r] = getYpred(design[r]);
			}
			return yest;
		}

		public double getYest(Run r) {
			return getYpred(r);
		}

		/// <summary>
		/// Dot product of beta with the run's row of Xfull, which requires beta's row count not to
		/// exceed Xfull's column count. Returns NaN when the run code is unknown.
		/// </summary>
		public double getYpred(Run r) {
			double rval = double.NaN;
			if (runIndexes[r.code()] != null) {
				rval = 0;
				int idx = (int) runIndexes[r.code()];
				for (int i = 0; i < beta.getRowCount(); i++) {
					rval += Convert.ToDouble(beta[i, 0]) * Xfull[idx, i];
				}
			}
			return rval;
		}

		internal string dump() {
			return dump(false);
		}

		internal Hashtable getSStable() {
			return this.SS;
		}

		/// <summary>
		/// Plain-text diagnostic listing of design, model terms, the ANOVA table from ToString, the
		/// matrices, beta and the hat diagonal, optionally followed by the SS table.
		/// </summary>
		internal string dump(bool includeSSdump) {
			string pad = "****** " + design + "\n\n";
			pad += "******MODEL:\n\t" + Toolkit.ToString(effects, "\t") + "\n\n";
			pad += "\n" + "******ANOVA:\n" + this + "\n";
			pad += "X(full):\n" + Xfull + "\n-------------------------------\n";
			pad += "X:\n" + X + "\n-------------------------------\n";
			pad += "Y(full):\n" + Yfull + "\n-------------------------------\n";
			pad += "Y:\n" + Y + "\n";
			pad += "beta:\n" + beta + "\n";
			pad += "diag(H):\n" + Toolkit.ToString(hatDiag, false) + "\n\n";
			if (includeSSdump) {
				pad += "******SS DUMP:\n";
				pad += Toolkit.ToString(SS);
			}
			pad += "************\n";
			return pad;
		}

		private void removeSquaresAndCubes() {
			int xIndex = 1;
			for (int i = 0; i < effects.Length; i++) {
				Pattern p = new Pattern(effects[i]);
				if (effects[i].Length > 1 && p.ToString().Length < effects[i].Length) {
					X.deleteColumn(xIndex-1);
				} else {
					xIndex++;
				}
			}
		}

		private Matrix removeCenterSamples(Matrix m) {
			return removeCenterSamples(m, false);
		}

		/// <summary>
		/// Builds a new Matrix from m with the Matrix(Matrix) constructor and returns it; no rows
		/// are removed, so the result has m's row count.
		/// </summary>
		private Matrix removeCenterSamples(Matrix m, bool force) {
			Matrix n = new Matrix(m);
			return n;
		}

		/// <summary>
		/// One label per column of Xfull, so factors has exactly Xfull's column count. A category
		/// variable with more than two levels gives one label per level, any other variable gives
		/// "name (id)", and under MLR slot 0 is "B0". Two-letter effects give one label per level
		/// combination. Effects longer than two letters get no label here and leave null slots.
		/// </summary>
		private void makeFactorList() {
			int count = 0;
			if (Xfull != null && Xfull.getColumnCount() > 0) {
				count = Xfull.getColumnCount();
				int index = 0;
				factors = new string[count];
				if (isMLR) {
					index = 1;
					factors[0] = "B0";
				}
				for (int i = 0; i < effects.Length; i++) {
					string eff = effects[i];
					if (eff.Length == 1) {
						Variable v = design.getVariable(eff);
						if (v != null) {
							if (v.getLeveltype() == LevelType.category && v.getLevelCount() > 2) {
								for (int j = 0; j < v.getLevelCount(); j++) {
									string lvl = "";
									if (v.hasLevelNames()) {
										lvl = v.getLevelNames()[j];
									} else {
										lvl = v.getLevel(j).ToString();
									}
									// Example: a three-level category variable with id A and level
									// names Low, Mid and High gives "Low (A)", "Mid (A)" and "High
									// (A)".
									factors[index] = lvl + " (" + v.getId() + ")";
									index++;
								}
							} else {
								factors[index] = v.getName() + " (" + v.getId() + ")";
								index++;
							}
						}
					} else if (eff.Length == 2) {
						Variable v1 = design.getVariable(eff[0].ToString());
						Variable v2 = design.getVariable(eff[1].ToString());
						if (v1 != null && v2 != null) {
							int count1 = 1;
							if (v1.getLeveltype() == LevelType.category && v1.getLevelCount() > 2) {
								count1 = v1.getLevelCount();
							}
							int count2 = 1;
							if (v2.getLeveltype() == LevelType.category && v2.getLevelCount() > 2) {
								count2 = v2.getLevelCount();
							}
							// The second variable is the outer loop, so the first variable's
							// levels vary fastest. A side that is not a multi-level category uses
							// its variable name: a three-level A with a two-level B gives three
							// labels, one per level of A, each followed by B's name.
							for (int j = 0; j < count2; j++) {
								for (int k = 0; k < count1; k++) {
									string lvl1 = "";
									if (v1.hasLevelNames()) {
										lvl1 = v1.getLevelNames()[k];
									} else {
										lvl1 = v1.getLevel(k).ToString();
									}
									if (count1 == 1) {
										lvl1 = v1.getName();
									}
									string lvl2 = "";
									if (v2.hasLevelNames()) {
										lvl2 = v2.getLevelNames()[j];
									} else {
										lvl2 = v2.getLevel(j).ToString();
									}
									if (count2 == 1) {
										lvl2 = v2.getName();
									}
									factors[index] = lvl1 + " (" + v1.getId() + ") " + lvl2 + " (" + v2.getId() + ")";
									index++;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Discrete ANOVA on category dummy columns. The matrix comes from
		/// design.generateCategoryX, and the pseudo-inverse is used throughout so that
		/// rank-deficient dummy sets still solve. Error is Y'Y - b'X'Y, total is Y'Y minus the mean
		/// correction, and model is their difference. Main effects get the drop-one differences
		/// described below, two-letter effects the remainder, and optimization goals use Yfull.
		/// </summary>
		private void calcCategorySS() {
			Xfull = this.design.generateCategoryX(this.effects, ref this.effectIndex, ref this.effectWidth);
			this.design.setXMatrix(this.Xfull);
			this.makeFactorList();
			Matrix tmpY = null;
			if (this.design.getGoal() != DesignGoal.optimization) {
				X = removeCenterSamples(Xfull);
				tmpY = Y;

			} else {
				X = new Matrix(Xfull);
				tmpY = Yfull;
			}
			beta = X.transposeMultiply().pinv()*(X.transpose()*tmpY);

			// Write Y' Y and b X' Y
			double yy = tmpY.transposeMultiply()[0, 0];
			double bXY = (beta.transpose() * X.transpose() * tmpY)[0, 0];
			// Write SS total
			double YsumSquare = tmpY.sum() * tmpY.sum() / tmpY.getRowCount();
			// Calculate mean for later use
			double mean = tmpY.mean();

			// SS error = Y' Y - b X' Y
			this.SS[SumType.error] = Math.Round(yy - bXY, precision);

			// SS total, final
			this.SS[SumType.total] = Math.Round(yy - YsumSquare, precision);

			// SS model = SS total - SS error
			this.SS[SumType.model] = this.getSS(SumType.total) - this.getSS(SumType.error);
			
			int xSize = this.X.getColumnCount();
			bool[] isUsed = new bool[xSize];
			// Column 0, the constant, is always kept; every column that belongs to a single-letter
			// effect is marked as used.
			isUsed[0] = true;
			for (int i = 0; i < this.effects.Length; i++) {
				string eff = this.effects[i];
				if (eff.Length == 1) {
					int colIndex = (int) this.effectIndex[eff];
					int colWidth = (int) this.effectWidth[eff];
					for (int k = colIndex; k < colIndex + colWidth; k++) {
						isUsed[k] = true;
					}
				}
			}
			// n starts from X's column 0, and X.appendColumn adds each used column, giving a
			// main-effects-only model.
			Matrix n = new Matrix(X, 0, 0);
			for (int j = 1; j < xSize; j++) {
				if (isUsed[j]) {
					X.appendColumn(j, n);
				}
			}
			Matrix tmp = n.transposeMultiply().pinv() * (n.transpose() * tmpY);

			double bXY0 = (tmp.transpose() * n.transpose() * tmpY)[0, 0];
			// mainSS is the residual of that main-effects fit, so explainedSS is what the main
			// effects together explain. Example: total 100 with residual 30 gives 70; if the fit
			// without A explains 50 about the mean, SS[A] = 70 - 50 = 20.
			double mainSS = yy - bXY0;
			double totSS = yy - YsumSquare;
			double explainedSS = totSS - mainSS;
			Hashtable correct = new Hashtable();
			double tmpLinearSS = 0;
			double int2SS = 0;
			// Calculate the SS for each main effect individually
			for (int i = 0; i < this.effects.Length; i++) {
				string eff = this.effects[i];
				if (eff.Length == 1) {
					int colIndex = (int) this.effectIndex[eff];
					int colWidth = (int)this.effectWidth[eff];
					int lastcol = colIndex + colWidth-1;
					Matrix xx = new Matrix(X, 0, 0);
					for (int j = 1; j < xSize; j++) {
						if (isUsed[j]) {
							if (j < colIndex || j > lastcol) {
								X.appendColumn(j, xx);
							}
						}
					}
					tmp = xx.transposeMultiply().pinv() * (xx.transpose() * tmpY);
					// correct[eff] is the regression sum about the mean of the model that leaves
					// eff out; the subtraction below turns it into eff's share.
					correct[eff] = (xx * tmp - mean).squareSum();
					this.SS[eff] = Math.Round(explainedSS - (double)correct[eff], precision);
					int2SS += this.getSS(eff);
					tmpLinearSS += this.getSS(eff);
				}
			}
			this.SS[SumType.linear] = tmpLinearSS;
			tmpLinearSS = 0;
			// Then calc the expansion depending on variables in interaction
			for (int i = 0; i < this.effects.Length; i++) {
				string eff = this.effects[i];
				if (eff.Length == 2) {
					// For a two-letter effect, every column is kept except those of effects whose
					// code is not contained in it, so the fit holds the constant, the effect
					// itself and its contained terms.
					isUsed = new bool[xSize];
					for (int j = 0; j < xSize; j++) {
						isUsed[j] = true;
					}
					for (int k = 0; k < this.effects.Length; k++) {
						string tmpEff = this.effects[k];
						if (eff.IndexOf(tmpEff) < 0) {
							int colIndex = (int) this.effectIndex[tmpEff];
							int colWidth = (int)this.effectWidth[tmpEff];
							for (int l = colIndex; l < colIndex + colWidth; l++) {
								isUsed[l] = false;
							}
						}
					}
					n = new Matrix(X, 0, 0);
					for (int j = 1; j < xSize; j++) {
						if (isUsed[j]) {
							X.appendColumn(j, n);
						}
					}
					tmp = n.transposeMultiply().pinv() * (n.transpose() * tmpY);
					correct[eff] = (n * tmp - mean).squareSum();
					this.SS[eff] = 0;
					// Subtract main effects
					for (int k = 0; k < this.effects.Length; k++) {
						string tmpEff = this.effects[k];
						if (tmpEff.Length == 1) {
							if (eff.IndexOf(tmpEff) < 0) {
								this.SS[eff] = (double)this.SS[eff] - (double)correct[tmpEff];
							}
						}
					}
					// When a two-letter effect is the last entry, its sum is set to the model sum
					// minus all earlier parts, so the listed parts add up exactly to SS[model].
					if (i == this.effects.Length - 1) { // Last one, calc rest
						this.SS[eff] = this.getSS(SumType.model) - tmpLinearSS - int2SS;
					} else {
						this.SS[eff] = (double)this.SS[eff] + (double)correct[eff];
						this.SS[eff] = Math.Round((double)this.SS[eff], precision);
					}
					tmpLinearSS += this.getSS(eff);
				}
			}
			this.SS[SumType.interaction2] = tmpLinearSS;
			// regression is the sum of all main parts (int2SS) plus all two-letter parts
			// (tmpLinearSS).
			this.SS[SumType.regression] = int2SS + tmpLinearSS;
			this.Yest = X*beta;
			this.sumY = Y.sum();
			this.countY = Y.getRowCount();
		}

		/// <summary>
		/// Two-column matrix of ones and the effect's column of X; index + 1 skips X's constant
		/// column. Used with mlrB to give one effect's sum under MLR.
		/// </summary>
		private Matrix mlrXMatrix(string effect, int rowCount) {
			int index = Array.IndexOf(effects, effect);
			Matrix X = new Matrix(rowCount, 2, 1);
			this.X.copyColumn(index + 1, X, 1);
			return X;
		}

		private Matrix scheffeXMatrix(string effect, int rowCount) {
			int index = Array.IndexOf(effects, effect);
			Matrix X = new Matrix(this.X);
			X.deleteColumn(index);
			return X;
		}

		/// <summary>
		/// Coefficient pair for mlrXMatrix: the intercept and the effect's coefficient, taken from
		/// the full fit rather than refitted.
		/// </summary>
		private Matrix mlrB(Matrix x, string effect) {
			Matrix newBeta = new Matrix(2, 1);
			newBeta[0, 0] = beta[0, 0];
			newBeta[1, 0] = beta[Array.IndexOf(effects, effect) + 1, 0];
			return newBeta;
		}

		private Matrix scheffeB(Matrix x, Matrix y, string effect) {
			int index = Array.IndexOf(effects, effect);
			Matrix newBeta = new Matrix(beta);
			newBeta.deleteRow(index);
			return newBeta; 
		}

		/// <summary>
		/// Single-degree-of-freedom curvature sum nF·nC·(factorial mean - center mean)² / (nF +
		/// nC). Example: 8 factorial runs averaging 10 and 4 centers averaging 12 give 8·4·4 / 12 ≈
		/// 10.67. Returns 0 when there are no center points.
		/// </summary>
		private double getCurvatureSS() {
			double rval = double.NaN;
			int nFact = runCount;
			int nCent = cpCount;
			if (nCent > 0) {
				double fact = 0;
				double center = 0;
				for (int i = 0; i < fullRunCount; i++) {
					Run r = design[i];
					if (r.getType() == RunType.center) {
						center += Yfull[i, 0];
					} else {
						fact += Yfull[i, 0];
					}
				}
				fact /= nFact;
				center /= nCent;
				rval = nFact*nCent*Math.Pow(fact - center, 2)/(nFact + nCent);
			} else {
				rval = 0;
			}
			return rval;
		}

		/// <summary>
		/// Mixture path for grouped sums. Nested fits on main effects plus two-letter interactions,
		/// and on those plus three-letter interactions, give interaction2 as that fit minus
		/// SS[linear] and interaction3 as the difference between the two fits. SS[linear] must
		/// already be stored, which calcSS does for mixtures before calling this.
		/// </summary>
		private void calcLinearSS() {
			ArrayList ints = new ArrayList(); 
			ArrayList subs = new ArrayList(); 
			ArrayList quads = new ArrayList();
			ArrayList cubes = new ArrayList();
			for (int i = 0; i < this.effects.Length; i++) {
				string eff = this.effects[i];
				Pattern p = new Pattern(eff);
				if (eff.Length == 1) {
					ints.Add(eff);
					subs.Add(eff);
					quads.Add(eff);
					cubes.Add(eff);
				} else if (eff.Length == 2 && p.size() == 2) {
					ints.Add(eff);
					subs.Add(eff);
				} else if (eff.Length == 3 && p.size() == 3) {
					subs.Add(eff);
				} else if (eff.Length == 2 && p.size() == 1) {
					quads.Add(eff);
				} else if (eff.Length == 3 && p.size() == 1) {
					cubes.Add(eff);
				}
			}
			double intSS = double.NaN;
			double subsSS = double.NaN;
			if (ints.Count > 0) {
				Anova anova = new Anova(this.design, responseIdx, (string[]) ints.ToArray(typeof(string)));
				anova.run(false);
				intSS = anova.getSS(SumType.model);
			}
			if (subs.Count > 0) {
				Anova anova = new Anova(this.design, responseIdx, (string[]) subs.ToArray(typeof(string)));
				anova.run(false);
				subsSS = anova.getSS(SumType.model);
			}
			if (quads.Count > 0) {
				Anova anova = new Anova(this.design, responseIdx, (string[]) quads.ToArray(typeof(string)));
				anova.run(false);
				anova.getSS(SumType.model);
			}
			if (cubes.Count > 0) {
				Anova anova = new Anova(this.design, responseIdx, (string[]) cubes.ToArray(typeof(string)));
				anova.run(false);
				anova.getSS(SumType.model);
			}

			this.SS[SumType.interaction2] = intSS - this.getSS(SumType.linear);
			this.SS[SumType.interaction3] = subsSS - intSS;
		}

		/// <summary>
		/// Sequential fit summary for non-mixture designs, built from the design's full effect list
		/// rather than this.effects. Nested models are linear; linear plus squares; linear plus
		/// two-factor interactions; and linear plus cubes plus three-factor interactions. Each
		/// higher sum is stored as that model minus the linear model. Example: linear 40 and
		/// linear-plus-squares 55 give quadratic 15. Mixture designs get no power terms.
		/// </summary>
		private void calcFitSummary() {
			ArrayList lin = new ArrayList(); 
			ArrayList quad = new ArrayList(); 
			ArrayList int2 = new ArrayList();
			ArrayList cube = new ArrayList();
			string[] mainEffects = design.getEffectNames(true);
			bool isMixture = design.getType() == DesignType.mixture;
			for (int i = 0; i < mainEffects.Length; i++) {
				string eff = mainEffects[i];
				Pattern p = new Pattern(eff);
				if (eff.Length == 1) {
					lin.Add(eff);
					int2.Add(eff);
					quad.Add(eff);
					if (!isMixture) {
						quad.Add(eff+eff);
					}
					cube.Add(eff);
					if (!isMixture) {
					cube.Add(eff + eff + eff);
					}
                }
				else if (eff.Length == 2 && p.size() == 2) {
					int2.Add(eff);
				} else if (eff.Length == 3 && p.size() == 3) {
					cube.Add(eff);
				}
			}
			// Extract first the main components
			double meanSS = Toolkit.nvl(this.getSS(SumType.mean), 0);
            double fullModelSS = this.getSS(SumType.model);
			Console.WriteLine("Full: " + fullModelSS);

			string[] tmp = (string[])lin.ToArray(typeof(string));
			Anova anova = new Anova(this.design, responseIdx, tmp);
			anova.run(false);
			double mainModelSS = anova.getSS(SumType.model) - meanSS;
			Console.WriteLine("Main: " + mainModelSS);
			this.SS[SumType.linear] = mainModelSS;

			tmp = (string[]) quad.ToArray(typeof(string));
			anova = new Anova(this.design, responseIdx, tmp);
			anova.run(false);
			double quadModelSS = anova.getSS(SumType.model) - meanSS;
			Console.WriteLine(Toolkit.ToString(tmp, ";") + "\tquad: " + quadModelSS);
			this.SS[SumType.quadratic] = quadModelSS - mainModelSS;

			tmp = (string[])int2.ToArray(typeof(string));
			anova = new Anova(this.design, responseIdx, tmp);
			anova.run(false);
			double int2ModelSS = anova.getSS(SumType.model) - meanSS;
			Console.WriteLine(Toolkit.ToString(tmp, ";") + "\tint2: " + int2ModelSS);
			this.SS[SumType.interaction2] = int2ModelSS - mainModelSS;

			tmp = (string[]) cube.ToArray(typeof(string));
			anova = new Anova(this.design, responseIdx, tmp);
			anova.run(false);
			double cubeModelSS = anova.getSS(SumType.model) - meanSS;
			Console.WriteLine(Toolkit.ToString(tmp, ";") + "\tcube: " + cubeModelSS);
			this.SS[SumType.cubic] = cubeModelSS - mainModelSS;

			this.SS[SumType.total2] = Toolkit.nvl(this.getSS(SumType.mean), 0) + Toolkit.nvl(this.getSS(SumType.linear), 0) + Toolkit.nvl(this.getSS(SumType.quadratic), 0) + Toolkit.nvl(this.getSS(SumType.interaction2), 0) + Toolkit.nvl(this.getSS(SumType.cubic), 0);
			this.SS[SumType.interaction3] = double.NaN;
			
			this.calcModelCheck();
		}

		/// <summary>
		/// Uses the supplied coefficients; the null effect argument is never consulted because btmp
		/// takes priority in calcSS.
		/// </summary>
		private double calcSS(Matrix x, Matrix ytmp, Matrix btmp) {
			return calcSS(x, ytmp, null, btmp);
		}

		private double calcSS(Matrix x, Matrix y, string effect) {
			return calcSS(x, y, effect, (Matrix) null);
		}

		/// <summary>
		/// Coefficients come from btmp, else mlrB under MLR, else scheffeB. The sum is b'·x'·y,
		/// with YsquaredMean subtracted when x carries no tag. Example: b'x'y = 150 and
		/// YsquaredMean = 120 give 30. Returns NaN when x, y or b is null.
		/// </summary>
		private double calcSS(Matrix x, Matrix y, string effect, Matrix btmp) {
			Matrix b = null;
			if (btmp != null) {
				b = btmp;
			} else if (isMLR) {
				b = mlrB(x, effect);
			} else {
				b = scheffeB(x, y, effect);
			}
			double SSi = double.NaN;
			if (x != null && y != null && b != null) {
				Matrix SSiMatrix = b.transpose() * x.transpose() * y;
				SSi = SSiMatrix[0, 0];
				if (x.getTag() == null) {
					SSi -= YsquaredMean;
				}
			}
			return SSi;
		}

		/// <summary>
		/// Pure error from the center points: the squared deviations of their responses from their
		/// mean. Example: 10, 12, 14 with mean 12 give 8. Returns NaN when there are no center
		/// points.
		/// </summary>
		private double calcCenterSS() {
			double rval = double.NaN;
			if (centerPoints != null && centerPoints.Length > 0) {
				rval = 0;
				for (int i = 0; i < centerPoints.Length; i++) {
					rval += Math.Pow(centerPoints[i].getResponse(responseIdx) - getCenterMean(), 2);
				}
			}
			return rval;
		}

		/// <summary>
		/// Copy of the effect list, in its original order, without the given codes; calcSS uses it
		/// to fit a model with one term dropped.
		/// </summary>
		private string[] reducedModel(string[] excluded) {
			ArrayList tmp = new ArrayList();
			for (int i = 0; i < effects.Length; i++) {
				if (Array.IndexOf(excluded, effects[i]) < 0) {
					tmp.Add(effects[i]);
				}
			}
			string[] red = (string[])tmp.ToArray(typeof(string));
			return red;
		}

		/// <summary>
		/// Main sum-of-squares path. Totals begin uncorrected: Y'Y and b'X'Y. Only mixtures
		/// subtract the mean correction at once, and the other designs subtract it further down
		/// only when reduction is allowed. A saturated model takes its error from the center
		/// points. Per-effect and grouped sums come next, so the nested run(false) fits, which skip
		/// the later correction, compare against still-uncorrected totals of this model.
		/// </summary>
		private void calcSS() {
			Matrix X0 = null;
			Matrix tmpY = null;
			this.SS = new Hashtable();
			YsquaredMean = double.NaN;

			X0 = removeCenterSamples(X);
			Matrix X0t = X0.transpose();
			tmpY = removeCenterSamples(Y);
			Matrix SStotMatrix = beta.transpose() * X0t * tmpY;
			YsquaredMean = Math.Pow(tmpY.sum(), 2) / Convert.ToDouble(tmpY.height());
			
			double CenterSS = calcCenterSS();
			this.SS[SumType.center] = CenterSS;

			this.SSTotal = tmpY.transposeMultiply()[0, 0];
			this.SSModel = SStotMatrix[0, 0];
			// Mixture models have no constant column, so both sums are corrected for the mean
			// here.
			if (this.design.getType() == DesignType.mixture) {
				this.SSTotal -= YsquaredMean;
				this.SSModel -= YsquaredMean;
			}
			this.SSError = this.SSTotal - this.SSModel;
			// With no residual df, the error sum can only come from center-point replication and
			// the model takes the whole total.
			if (this.saturated) {
				this.SSError = CenterSS;
				this.SSModel = this.SSTotal;
			}	
			this.SS[SumType.total] = this.SSTotal;
			this.SS[SumType.model] = this.SSModel;
			this.SS[SumType.regression] = this.SSModel;
			this.getCurvatureSS();

			this.SS[SumType.pureError] = this.getSS(SumType.center);
			if (!this.saturated) {
				this.SS[SumType.error] = this.SSTotal - this.SSModel;
			}
			// pinv of X'X, used below for the intercept sum.
			dispersion = X.transposeMultiply().pinv();

			double SS = double.NaN;
			// Counts model terms before reduction, since the grouped df used later depend on them.
			this.calcModelCheck();
			if (this.allowReduction) {
				if (design.getType() == DesignType.mixture) {
					ArrayList tmp = new ArrayList();
					for (int i = 0; i < effects.Length; i++) {
						if (effects[i].Length == 1) {
							tmp.Add(effects[i]);
						}
					}
					string [] tmpEffects = (string[])tmp.ToArray(typeof(string));
					Anova anova = new Anova(design, responseIdx, tmpEffects);
					anova.run(false);
					this.SSLinear = anova.getSS(SumType.model);
					this.SS[SumType.linear] = this.SSLinear;
				}
				for (int i = 0; i < effects.Length; i++) {
					string eff = effects[i];
					// Response surface: extra sum of the effect as the difference between this
					// model and a nested model without it; both model sums are still uncorrected
					// here, so the mean cancels.
					if (design.getType() == DesignType.responseSurface) {
						X0 = mlrXMatrix(eff, tmpY.getRowCount());
						Pattern p = new Pattern(eff);
						string[] red_effs = new string[1];
						red_effs[0] = eff;
						string[] red_eff = reducedModel(red_effs);
						Anova t = new Anova(this.design, this.responseIdx, red_eff);
						t.run(false);
						SS = this.getSS(SumType.model) - t.getSS(SumType.model);
					} else if (isMLR) {
						X0 = mlrXMatrix(eff, tmpY.getRowCount());
						SS = calcSS(X0, tmpY, eff);
					} else {
						// Non-MLR models get drop-one differences only for multi-letter terms;
						// single letters are left NaN.
						if (eff.Length > 1) {
							string[] red_effs = new string[1];
							red_effs[0] = eff;
							string[] red_eff = this.reducedModel(red_effs);
							Anova t = new Anova(this.design, this.responseIdx, red_eff);
							t.run(false);
							SS = this.getSS(SumType.model) - t.getSS(SumType.model);
						} else {
							SS = double.NaN;
						}
					}
					// Values within 1e-5 of zero are treated as exactly zero.
					if (Math.Abs(SS) < 1e-5) SS = 0;
					this.SS[eff] = SS;
					// Response-surface models store the mean correction as SS[mean];
					// calcFitSummary subtracts it from each nested model sum.
					if (this.design.typeIn(DesignType.responseSurface)) {
						this.SS[SumType.mean] = YsquaredMean;
					}
				}
			}
			SS = double.NaN;
			if (design.getType() == DesignType.mixture && this.allowReduction) {
				this.calcLinearSS();
			} else if (this.allowReduction && design.getType() != DesignType.mixture) {
				this.calcFitSummary();
			}
			// regression is the sum of the grouped parts, with NaN parts counted through
			// Toolkit.nvl with 0.
			SS = Toolkit.nvl(getSS(SumType.linear), 0) + Toolkit.nvl(getSS(SumType.quadratic), 0) + Toolkit.nvl(getSS(SumType.cubic), 0) + Toolkit.nvl(getSS(SumType.interaction2), 0) + Toolkit.nvl(getSS(SumType.interaction3), 0);
			this.SS[SumType.regression] = SS;
			if (design.getType() == DesignType.mixture) {
				this.SS[SumType.total2] = SS + this.getSS(SumType.mean);
			}
			if (this.saturated) {
				this.SS[SumType.model] = SS;
			}
			
			// Intercept sum beta0² divided by the first diagonal entry of pinv(X'X), e.g. beta0 =
			// 3 with 0.125 gives 72; skipped when that entry is within 1e-5 of zero.
			if (isMLR && dispersion != null && Math.Abs(dispersion[0, 0]) > 1e-5) {
				this.SS[SumType.intercept] = Math.Pow(beta[0, 0], 2) / dispersion[0, 0];
			}

			// Corrects the totals for the mean after the nested fits have run. For factorial
			// designs the linear part came from an uncorrected nested fit, so it is corrected too;
			// the quadratic, interaction and cubic parts were differences of two uncorrected fits
			// and need no correction.
			if (this.allowReduction && design.getType() != DesignType.mixture) {
				this.SSTotal -= YsquaredMean;
				this.SSModel -= YsquaredMean;
				this.SS[SumType.total] = this.SSTotal;
				this.SS[SumType.model] = this.SSModel;
				this.SS[SumType.error] = this.SSTotal - this.SSModel;
				if (design.isFactorial()) {
					this.SS[SumType.linear] = this.getSS(SumType.linear) - YsquaredMean;
				}
			}

			// Recomputes the error as the difference whenever the total exceeds the model;
			// otherwise the earlier error value is kept.
			if (getSS(SumType.total) > getSS(SumType.model)) {
				this.SS[SumType.error] = getSS(SumType.total) - getSS(SumType.model);
			}
		}

		private Matrix effectMatrix(string[] effectList) {
			ArrayList effectL = new ArrayList();
			for (int i = 0; i < effectList.Length; i++) {
				effectL.Add(effectList[i]);
			}
			int rowCount = design.getRunCount();
			if (!design.typeIn(DesignType.responseSurface)) {
				rowCount -= design.getCenterPointCount();
			}
			int colCount = effectL.Count;
			if (isMLR) {
				colCount++;
			}
			Matrix esX = new Matrix(rowCount, colCount);
			int index = 0;
			if (isMLR) {
				index = 1;
				for (int row = 0; row < rowCount; row++) {
					esX[row, 0] = 1;
				}
			}
			for (int row = 0; row < rowCount; row++) {
				Run r = design.getRun(row);
				bool inLevels = design.getDisplayMode() == DisplayMode.values;
				if (inLevels) {
					r.switchToLevels();
				}
				for (int col = 0; col < effectList.Length; col++) {
					string effect = effectList[col];
					esX[row, col + index] = r[effect];
				}
				if (inLevels) {
					r.switchToValues();
				}
			}
			return esX;
		}

		private Matrix effectMatrix(string effect) {
			string[] tmp = new string[1];
			tmp[0] = effect; 
			return effectMatrix(tmp);
		}

		/// <summary>
		/// Diagonal of the hat matrix X·inv(X'X)·X', one leverage per row of X; getLeverage reads
		/// it through the run's index.
		/// </summary>
		private void calcHat() {
			hatDiag = (Xfull*Xfull.transposeMultiply().inv()*Xfull.transpose()).diag();
			hatDiag = (this.X*this.X.transposeMultiply().inv()*this.X.transpose()).diag();
		}

		/// <summary>
		/// For each coefficient column i, regresses column i on the remaining columns, takes R² =
		/// SSreg / (SSreg + SSres) and stores 1 / (1 - R²), e.g. R² 0.75 gives 4. B0 gets NaN. The
		/// loop runs over the label count, which must not exceed X's column count. Nothing is
		/// stored when X has a single column.
		/// </summary>
		private void calcVIF() {
			string[] factors = getCoeffFactors();
			int n = factors.Length;
			VIF = new Hashtable();
			if (X.getColumnCount() > 1) {
				for (int i = 0; i < n; i++) {
					Matrix Xcopy = new Matrix(X);
					Xcopy.deleteColumn(i);
					Matrix Z = new Matrix(X, i, i);
					Matrix SStot = Xcopy * Xcopy.transposeMultiply().inv() * (Xcopy.transpose() * Z);
					double SSreg = (SStot - Z.mean()).squareSum();
					double SSres = (Z - SStot).squareSum();
					double SStotVal = SSres + SSreg;
					double R2quad = SSreg / SStotVal;
					if (factors[i] == "B0") {
						VIF[factors[i]] = double.NaN;
					} else {
						VIF[factors[i]] = 1 / (1 - R2quad);
					}
				}
			}
		}

		/// <summary>
		/// Coefficient covariance is pinv(X'X) times the error mean square, and each SE is the root
		/// of a diagonal entry. The t value coef / SE goes through the Student t CDF with the error
		/// df, and p = 2·min(cdf, 1 - cdf); e.g. cdf 0.98 gives p = 0.04. It needs the error sum
		/// and df from the SS step, so run calls it afterwards.
		/// </summary>
		private void calcSECoeff() {
			Matrix MS = X.transposeMultiply().pinv() * getMS(SumType.error);
			string[] factors = getCoeffFactors();
			for (int i = 0; i < factors.Length; i++) {
				double SE = Math.Sqrt(MS[i, i]);
				SECoef[factors[i]] = SE;
				double tdist = studenttdistr.studenttdistribution(getDf(dfType.error), (getCoeff(factors[i])/SE));
				P[factors[i]] = 2.0 *	Math.Min(tdist, 1.0 - tdist);
			}
		}

		/// <summary>
		/// Saturated means one term per available run: under MLR one run is reserved for the
		/// intercept. Example: 8 runs under MLR with 7 effects is saturated.
		/// </summary>
		private void checkSaturation() {
			int runs = fullRunCount;
			if (this.isMLR) {
				if (design.typeIn(DesignType.fractional, DesignType.fullFactorial, DesignType.plackettBurman)) {
					runs = fullRunCount-1;
				} else {
					runs = fullRunCount-1;
				}
			}
			this.saturated = this.effects.Length == runs;
		}

		/// <summary>
		/// Performs the calculation of the ANOVA.
		/// </summary>
		public void run() {
			run(true);
		}

		/// <summary>
		/// Performs the calculation of the ANOVA.
		/// </summary>
		/// <param name="allowReduction">false to disable the sum of squares reduction tests</param>
		public void run(bool allowReduction) {
			// Stored for this call; run() passes true and nested fits pass false.
			this.allowReduction = allowReduction;
			// The calculation works in design display mode; values mode is restored at the end.
			bool reinsert = design.getDisplayMode() == DisplayMode.values;
			this.cpCount = design.getCenterPointCount(false);
			if (reinsert) {
				design.setDisplayMode(DisplayMode.design);
			}
			// The center-point count counted before any changes is pinned with
			// forceCenterPointCount before and again after the analysis.
			design.forceCenterPointCount(this.cpCount);
			
			int variableCount = this.design.countVariables(VariableType.response);
			if (variableCount > responseIdx) {
				for (int i = 0; i < design.getRunCount(); i++) {
					Run r = design[i];
					// Run indexes are one-based, so subtracting one gives the row each run
					// occupies after sortRunsByIndex; the map is filled before sorting because it
					// is keyed by code and does not depend on order.
					this.runIndexes[r.code()] = (int) r.getIndex() - 1;
				}
				design.sortRunsByIndex();
				this.fullRunCount = design.getRunCount();
				this.cpCount = design.getCenterPointCount(true);
				this.runCount = this.fullRunCount - this.cpCount;
				this.replCount = design.getReplicationCount();
				// Order matters: saturation before the sums, the sums before the standard errors
				// (which need the error mean square), and splittError last because it reads the
				// error sum and df.
				if (init()) {
					this.checkSaturation();
					if (design.useDiscreteAnova()) {
						this.calcCategorySS();
					} else {
						this.calcSS();
					}
					this.calcSECoeff();
					this.calcVIF();
					this.calcHat();
					
					this.splittError();
				}
				// Predictions are written back while the runs are still in index order, and the
				// design is then returned to run order.
				applyEstimates();
				design.sortRunsByOrder();
			}
			
			if (reinsert) {
				design.setDisplayMode(DisplayMode.values);
			}
			design.forceCenterPointCount(this.cpCount);
		}

		/// <summary>
		/// Stores each run's predicted value as its estimate for this response.
		/// </summary>
		private void applyEstimates() {
			int n = design.getRunCount();
			for (int i = 0; i < n; i++) {
				Run r = design.getRun(i);
				r.setEstimate(responseIdx, this.getYest(r));
			}
		}

		/// <summary>
		/// One-to-one mapping between the two enums; unmatched values map to none.
		/// </summary>
		private dfType toDfType(SumType sumType) {
			dfType rval = dfType.none;
			switch (sumType) {
				case SumType.regression: rval = dfType.regression; break;
				case SumType.model: rval = dfType.model; break;
				case SumType.error: rval = dfType.error; break;
				case SumType.pureError: rval = dfType.pureError; break;
				case SumType.total: rval = dfType.total; break;
				case SumType.total2: rval = dfType.total2; break;
				case SumType.mean: rval = dfType.mean; break;
				case SumType.linear: rval = dfType.linear; break;
				case SumType.quadratic: rval = dfType.quadratic; break;
				case SumType.cubic: rval = dfType.cubic; break;
				case SumType.center: rval = dfType.center; break;
				case SumType.interaction2: rval = dfType.interaction2; break;
				case SumType.interaction3: rval = dfType.interaction3; break;
				case SumType.intercept: rval = dfType.intercept; break;
				case SumType.lof: rval = dfType.lof; break;
			}
			return rval;
		}

		private SumType toSumType(dfType dftype) {
			SumType rval = SumType.none;
			switch (dftype) {
				case dfType.regression: rval = SumType.regression; break;
				case dfType.model: rval = SumType.model; break;
				case dfType.error: rval = SumType.error; break;
				case dfType.pureError: rval = SumType.pureError; break;
				case dfType.total: rval = SumType.total; break;
				case dfType.total2: rval = SumType.total2; break;
				case dfType.mean: rval = SumType.mean; break;
				case dfType.linear: rval = SumType.linear; break;
				case dfType.quadratic: rval = SumType.quadratic; break;
				case dfType.cubic: rval = SumType.cubic; break;
				case dfType.center: rval = SumType.center; break;
				case dfType.interaction2: rval = SumType.interaction2; break;
				case dfType.interaction3: rval = SumType.interaction3; break;
				case dfType.intercept: rval = SumType.intercept; break;
				case dfType.lof: rval = SumType.lof; break;
			}
			return rval;
		}

		public double[] getScheffePolynomial() {
			return getModel();
		}

		/// <summary>
		/// beta as a plain array in coefficient order, with B0 first under MLR, matching
		/// getCoeffFactors.
		/// </summary>
		public double[] getModel() {
			double[] coef = null;
			int m = beta.getRowCount();
			coef = new double[m];
			for (int i = 0; i < beta.getRowCount(); i++) {
				coef[i] = Convert.ToDouble(beta[i, 0]);
			}
			return coef;
		}

		/// <summary>
		/// Sum divided by df for a single effect; an integer df passes the double.Epsilon test only
		/// when it is at least 1, otherwise the result is NaN.
		/// </summary>
		public double getMS(string effect) {
			double rval;
			double ss = getSS(effect);
			double df = getDf(effect);
			if (ss != double.NaN && df != double.NaN && df > double.Epsilon) {
				rval = ss / df;
			} else {
				rval = double.NaN;
			}
			return rval;
		}

		/// <summary>
		/// Only stored keys, plus center, give a value. Center uses n - 1 of the center points,
		/// e.g. a sum of 8 over 3 points gives 4; total never gets a mean square.
		/// </summary>
		public double getMS(SumType type) {
			double rval = double.NaN;
			if (SS.ContainsKey(type) || type == SumType.center) {
				double ss = this.getSS(type);
                dfType dfType = this.toDfType(type);
                double df = this.getDf(this.toDfType(type));
				if (type == SumType.center) {
					if (centerPoints != null) {
						rval = getSS(SumType.center) / (Convert.ToDouble(centerPoints.Length)-1);
					}
				} else if (type != SumType.total && ss != double.NaN && df != double.NaN && df > 0) {
					rval = ss / df;
				} else {
					rval = double.NaN;
				}
			}
			return rval;
		}

		/// <summary>
		/// Adds the df of every effect and takes away those of excluded ones. Example: three
		/// two-level mains plus AB give 1 + 1 + 1 + 1 = 4.
		/// </summary>
		private int totalEffectDf() {
			int n = 0;
			for (int i = 0; i < this.effects.Length; i++) {
				n += getDf(this.effects[i]);
			}
			if (this.excluded != null) {
				for (int i = 0; i < this.excluded.Count; i++) {
					n -= this.getDf((string) this.excluded[i]);
				}
			}
			return n;
		}

		/// <summary>
		/// Multiplies, starting from 1, the df of every non-excluded effect of the given kind;
		/// getDf uses it when calcModelCheck found no term of that kind, so with no match the
		/// result is 1.
		/// </summary>
		private int totalEffectDf(dfType dft) {
			int n = 1;
			for (int i = 0; i < this.effects.Length; i++) {
				bool loopTest = false;
				string eff = this.effects[i];
				Pattern p = new Pattern(eff);
				switch (dft) {
					case dfType.interaction2: loopTest = eff.Length == 2 && p.size() == 2; break;
					case dfType.interaction3: loopTest = eff.Length == 3 && p.size() == 3; break;
					case dfType.quadratic: loopTest = eff.Length == 2 && p.size() == 1; break;
					case dfType.cubic: loopTest = eff.Length == 3 && p.size() == 1; break;
					case dfType.linear: loopTest = eff.Length == 1; break;
					default: loopTest = false; break;
				}
				bool e = false;
				if (this.excluded != null) {
					e = this.excluded.IndexOf(eff) >= 0;
				}
				if (loopTest && !e) {
					n *= this.getDf(this.effects[i] as string);
				}
			}
			return n;
		}

		/// <summary>
		/// Main effect df is the level count minus one; "+" and "-" count as 1, and letters with no
		/// variable also give 1. Longer codes multiply the per-letter df: a three-level A with a
		/// two-level B gives AB = 2, and "AA" on a three-level A gives 4.
		/// </summary>
		public int getDf(string effect) {
			int rval = 1;
			if (effect != null) {
				if (effect.Length == 1) {
					if (effect == "-" || effect == "+") {
						rval = 1;
					} else {
						Variable v = design.find(effect);
						if (v != null) {
							rval = v.getLevelCount() - 1;
						}
					}
				} else {
					for (int i = 0; i < effect.Length; i++) {
						rval *= getDf("" + effect[i]);
					}
				}
			}
			return rval;
		}

		/// <summary>
		/// Total df is n - 1 and error df is max(total - model, 0), e.g. 12 runs with model df 5
		/// give 6. Grouped df come from calcModelCheck's counts; cubic adds three-factor terms.
		/// With both replicates and centers, pureError calls lof, and that lof branch does not call
		/// back, so there is no loop. Results are clamped at zero.
		/// </summary>
		public int getDf(dfType type) {
			int rval = 1;
            double v = this.getSS(this.toSumType(type));
			if (v == double.NaN) {
				rval = 0;
			} else {
				switch (type) {
					case dfType.total: rval = this.fullRunCount - 1; break;
					case dfType.total2: rval = this.fullRunCount - 1; break;
					case dfType.error: {
						this.getDf(dfType.total);
						this.getDf(dfType.model);
						rval = Math.Max(this.getDf(dfType.total) - this.getDf(dfType.model), 0);
							break;
						}
					case dfType.model: {
                        if (this.isMLR) {
						    rval = this.totalEffectDf();
                        } else {
						    rval = this.effects.Length - 1;
                        }
					}
						break;
					case dfType.regression: rval = this.totalEffectDf(); break;
					case dfType.linear: {
						if (this.mainEffectCount == 0) {
							this.calcModelCheck();
						}
						rval = this.mainEffectCount;
					} break;
					case dfType.quadratic: {
						if (this.quadCount == 0) {
							this.calcModelCheck();
						}
						rval = this.quadCount;
						if (rval == 0) {
							rval = totalEffectDf(dfType.quadratic);
						}
					} break;
					case dfType.interaction2: {
						if (this.int2Count == 0) {
							this.calcModelCheck();
						}
						rval = this.int2Count;
						if (rval == 0) {
							rval = totalEffectDf(dfType.interaction2);
						}
					} break;
					case dfType.interaction3: {
						if (this.int3Count== 0) {
							this.calcModelCheck();
						}
						rval = this.int3Count;
						if (rval == 0) {
							rval = totalEffectDf(dfType.interaction3);
						}
					} break;
					case dfType.cubic: {
						if (this.cubicCount == 0) {
							this.calcModelCheck();
						}
						rval = this.cubicCount + this.int3Count;
						if (rval == 0) {
							rval = totalEffectDf(dfType.cubic) + totalEffectDf(dfType.interaction3);
						}
					} break;
					case dfType.intercept: {
						if (this.SS.ContainsKey(SumType.intercept)) {
							rval = 1;
						} else {
							rval = 0;
						}
					} break;
					case dfType.lof: {
						if (double.IsNaN(this.getSS(SumType.lof))) {
							rval = 0;
						} else if (replCount > 1 && cpCount > 0) {
							// Lack-of-fit df with replicates and centers is distinct runs minus
							// center points, less one more when curvature is split out of the
							// error.
							rval = runCount / replCount - cpCount;
							if (includeCurvature()) rval--;
						} else {
							rval = this.getDf(dfType.error) - this.getDf(dfType.pureError);
						}
					} break;
					case dfType.pureError: {
						if (double.IsNaN(this.getSS(SumType.pureError))) {
							rval = 0;
						} else if (replCount > 1 && cpCount > 0) {
							rval = this.getDf(dfType.error) - this.getDf(dfType.lof);						
						} else if (replCount > 1 && cpCount == 0) {
							// Without centre points, pure error is sized as runs minus distinct
							// runs: 16 runs in 2 replicates gives 8.
							rval = runCount - runCount / replCount;
						} else {
							rval = cpCount - 1;
						}
					} break;
					default: rval = 1; break;
				}
				rval = Math.Max(rval, 0);
			}
			return rval;
		}

		/// <summary>
		/// Counts from the design's full effect list, not this.effects, so nested Anova objects
		/// with reduced lists report the same grouped df as the outer model.
		/// </summary>
		private void calcModelCheck() {
			mainEffectCount = 0;
			quadCount = 0;
			int2Count = 0;
			int3Count = 0;
			cubicCount = 0;
			string[] tmp = design.getEffectNames(true);
			foreach (string eff in tmp) {
				Pattern p = new Pattern(eff);
				if (eff.Length == 1) {
					mainEffectCount++;
				} else if (eff.Length == 2 && p.size() == 2) {
					int2Count++;
				} else if (eff.Length == 3 && p.size() == 3) {
					int3Count++;
				} else if (eff.Length == 2 && p.size() == 1) {
					quadCount++;
				} else if (eff.Length == 3 && p.size() == 1) {
					cubicCount++;
				}
			}
		}

		/// <summary>
		/// Saturated models need center points or reference samples to estimate error; without
		/// either, no error estimate is possible.
		/// </summary>
		public ErrorSource getErrorSource() {
			ErrorSource rval = ErrorSource.design;
			if (this.saturated)	{
				if (design.getCenterPointCount() == 0 && design.getReferenceSampleCount() == 0) {
					rval = ErrorSource.impossible;
				} else {
					rval = ErrorSource.center;
				}
			}
			return rval;
		}
		
		/// <summary>
		/// Missing keys give NaN; magnitudes below 1e-6 are returned as 0.
		/// </summary>
		public double getSS(string effect) {
			double rval = double.NaN;
			if (SS.ContainsKey(effect)) {
				rval = Convert.ToDouble(SS[effect]);
				if (Math.Abs(rval) < 1e-6) {
					rval = 0;
				}
			}
			return rval;
		}

		/// <summary>
		/// The error is read with the quadratic sum subtracted when includeCurvature holds, so
		/// curvature is taken out of the stored error on every read. includeCurvature reads only
		/// the quadratic key, so this does not recurse.
		/// </summary>
		public double getSS(SumType type) {
			double rval = double.NaN;
			if (SS.ContainsKey(type)) {
				rval = Convert.ToDouble(SS[type]);
				if (type == SumType.error && includeCurvature()) {
					double tmpCSS = this.getSS(SumType.quadratic);
					rval -= Toolkit.nvl(tmpCSS, 0);
				}
				if (Math.Abs(rval) < 1e-6) {
					rval = 0;
				}
			}
			return rval;
		}

		public double coscind(int j, int k) {
			double rval = double.NaN;
			return rval;
		}

		public double coscind(SumType type) {
			double rval = double.NaN;
			return rval;
		}

		public double coscind(string effectCode) {
			double rval = double.NaN;
			return rval;
		}

		/// <summary>
		/// Error, total and pure error get no F ratio. Lack of fit is tested against pure error and
		/// everything else against the error mean square. Without a positive denominator the result
		/// is NaN.
		/// </summary>
		public double getFRatio(SumType type) {
			double rval = double.NaN;
			if (type != SumType.error && type != SumType.total && type != SumType.pureError) {
				double ms = getMS(type);
                double mserr = getMS(SumType.error);
                if (type == SumType.lof) mserr = getMS(SumType.pureError);
				if (ms != double.NaN && mserr != double.NaN && mserr > double.Epsilon) {
					rval = ms / mserr;
				} else {
					rval = coscind(type);
				}
			}
			return rval;
		}

		/// <summary>
		/// Divides by cpCount rather than by the array length, so the two must agree.
		/// </summary>
		private double getCenterMean() {
			double rval = 0;
			for (int i = 0; i < this.centerPoints.Length; i++) {
				rval += this.centerPoints[i].getResponse(responseIdx);
			}
			rval /= Convert.ToDouble(cpCount);
			return rval;
		}

		/// <summary>
		/// Example: MS 20 over a center mean square of 4 gives 5, with fIsCenterBased set so
		/// getPValue uses center-point df.
		/// </summary>
		public double getFRatio(string effectCode) {
				double ms = getMS(effectCode);
				double mserr = getMS(SumType.error);
				double rval = double.NaN;
				fIsCenterBased = false;
				if (ms != double.NaN && mserr != double.NaN && mserr > double.Epsilon) {
					rval = ms / mserr;
				} else if (this.saturated && design.getCenterPointCount() > 1) {
					rval = getMS(effectCode) / getMS(SumType.center);
					fIsCenterBased = true;
				} else {
					rval = coscind(effectCode);
				}
			return rval;
		}

		/// <summary>
		/// Upper-tail F probability, 1 minus the CDF. Returns NaN when either df is zero or the
		/// ratio is negative.
		/// </summary>
		public double fdist(int df1, int df2, double a) {
			double rval = double.NaN;
			if (df1 != 0 && df2 != 0 && a >= 0) {
				rval = 1 - fdistr.fdistribution(df1, df2, a);
			}
			return rval;
		}

		private double cochranAppr( int i ) {
			double rval = double.NaN;
			double den = 1 + (k - 1)/Math.Pow(coscind(0, i), 2);
			rval = ibetaf.incompletebeta(0.5, (k - 1)/2.0, den);
			return rval;
		}

		/// <summary>
		/// Accepts a label such as "Temp (A)" and reduces it to the code inside the brackets first.
		/// getFRatio must run before fIsCenterBased is read, since it sets the flag.
		/// </summary>
		public double getPValue(string code) {
			code = getEffectFromFactor(code);
			double rval = double.NaN;
			int df1 = getDf(code);
			int df2 = getDf(dfType.error);
			double frat = getFRatio(code);
			if (fIsCenterBased) {
				df2 = centerPoints.Length-1;
			}
			if (frat != double.NaN && frat > 0) {
				rval = fdist(df1, df2, frat);
			}
			return rval;
		}

		/// <summary>
		/// Lack of fit uses pure-error df as the denominator, matching getFRatio.
		/// </summary>
		public double getPValue(dfType type) {
			double rval = double.NaN;
            double frat = getFRatio(this.toSumType(type));
			if (frat != double.NaN) {
				int df1 = getDf(type);
				int df2 = getDf(dfType.error);
				if (type == dfType.lof) {
					df2 = getDf(dfType.pureError);
				}
				if (frat != double.NaN) {
					rval = fdist(df1, df2, frat);
				}
			}
			return rval;
		}

		/// <summary>
		/// Text for each significance level. An empty string is returned for NaN, and "unknown" for
		/// level -1.
		/// </summary>
		public static string getSignificance(double pv) {
			string rval = "unknown";
			if (double.IsNaN(pv)) {
				rval = "";
			} else {
				int level = getSignificanceLevel(pv);
				switch (level) {
					case 0: rval = "highly significant"; break;
					case 1: rval = "significant"; break;
					case 2: rval = "potential significant"; break;
					case 3: rval = "moderately Significant"; break;
					case 4: rval = "insignificant"; break;
				}
			}
			return rval;
		}

		/// <summary>
		/// Blends from blue to red in steps of 256 / 4 = 64: level 0 gives blue 255 and red 0,
		/// level 2 gives blue 127 and red 128, and level 4 clamps blue to 0 with red 255. Anything
		/// outside 0 to 4 stays black.
		/// </summary>
		private Color getSignificanceColor(double pv) {
			int levelCount = 5;
			int level = getSignificanceLevel(pv);
			Color rval = Color.Black;
			if (pv != double.NaN && level >= 0 && level < levelCount) {
				int lowBreak = 256/(levelCount - 1);

				int blue = Math.Max(0, 255 - (level*lowBreak));
				int red = Math.Max(0, 255 - blue);
				rval = Color.FromArgb(red, 0, blue);
			}
			return rval;
		}

		/// <summary>
		/// Thresholds are 0.005, 0.01, 0.05 and 0.1, so p = 0.03 gives level 2. A NaN p fails every
		/// comparison and yields -1, as does a negative p.
		/// </summary>
		private static int getSignificanceLevel(double pv) {
			int level = -1;
			double[] pvRange = {
								   0.005,
								   0.01,
								   0.05,
								   0.1
							   };
			if (pv == double.NaN || (pv >= 0 && pv <= pvRange[0])) {
				level = 0;
			} else if (pv > pvRange[0] && pv <= pvRange[1]) {
				level = 1;
			} else if (pv > pvRange[1] && pv <= pvRange[2]) {
				level = 2;
			} else if (pv > pvRange[2] && pv <= pvRange[3]) {
				level = 3;
			} else if (pv > pvRange[3]) {
				level = 4;
			}
			return level;
		}

		public double getVIF(string effect) {
			double rval = double.NaN;
			if (VIF.ContainsKey(effect)) {
				rval = Convert.ToDouble(VIF[effect]);
			}
			return rval;
		}

		public double getSECoeff(string effect) {
			double rval = double.NaN;
			if (SECoef.ContainsKey(effect)) {
				rval = Convert.ToDouble(SECoef[effect]);
			}
			return rval;
		}

		/// <summary>
		/// A negative prob gives sign +1 and a positive prob gives -1; ToString passes -0.95 for
		/// the lower bound and +0.95 for the upper. For 0.95, p = (1 - 0.95) / 2 = 0.025. The df is
		/// runs minus terms, one less under MLR. This also resets fullRunCount from the design.
		/// </summary>
		public double getCi(string effect, double prob) {
			int sign = -1;
			double p = 1 - Math.Abs(prob);
			if (prob < 0) {
				sign = 1;
			}
			p /= 2;
			if (p < 1e-7) {
				p = 0;
			}
			fullRunCount = design.getRunCount();
			int df = fullRunCount - this.effects.Length;
			if (isMLR) {
				df--;
			}
			double t = studenttdistr.invstudenttdistribution(df, p);
			double coeff = getCoeff(effect);
			double SE = getStdError(getEffectFromFactor(effect));
			double cval = coeff + (sign * t * SE);
			return cval;
		}

		/// <summary>
		/// Coefficient of variation in percent: S = 2 with a mean of 40 gives 5.
		/// </summary>
		public double getCV() {
			return 100 * getS() / getMean();
		}

		public double getCoeff(string effect) {
			return getCoeff(effect, true);
		}

		/// <summary>
		/// The label's position in getCoeffFactors is its row in beta; unknown labels give NaN.
		/// </summary>
		public double getCoeff(string effect, bool useNames) {
			double rval = double.NaN;
			string[] factors = getCoeffFactors(useNames);
			int index = Array.IndexOf(factors, effect);
			if (index >= 0 && index < beta.getRowCount()) {
				rval = Convert.ToDouble(beta[index, 0]);
			}
			return rval;
		}

		public string getSignificance(string code) {
			return getSignificance(getPValue(code));
		}

		public string getSignificance(dfType type) {
			return getSignificance(getPValue(type));
		}
		
		public string getSignificance(SumType type) {
			return getSignificance(getPValue(this.toDfType(type)));
		}

		public Color getSignificanceColor(string code) {
			return getSignificanceColor(getPValue(code));
		}

		public Color getSignificanceColor(dfType type) {
			return getSignificanceColor(getPValue(type));
		}
		
		public Color getSignificanceColor(SumType type) {
			return getSignificanceColor(getPValue(this.toDfType(type)));
		}

		public int getSignificanceLevel(string code) {
			return getSignificanceLevel(getPValue(code));
		}

		public int getSignificanceLevel(dfType type) {
			return getSignificanceLevel(getPValue(type));
		}
		
		public int getSignificanceLevel(SumType type) {
			return getSignificanceLevel(getPValue(this.toDfType(type)));
		}

		/// <summary>
		/// Response range divided by sqrt(model df · MSE / n). Example: range 10, df 4, MSE 2 and 8
		/// runs give 10 / 1 = 10.
		/// </summary>
		public double getPrecision() {
			double pr = (Y.max() - Y.min()) / Math.Sqrt(getDf(dfType.model) * getMS(SumType.error) / design.getRunCount());
			return pr;
		}

		/// <summary>
		/// Deleted residual e / (1 - h); a leverage of 1 or more gives 0 instead of dividing by
		/// zero or a negative.
		/// </summary>
		public double getPress(Run run) {
			double res = getResidual(run);
			double lev = getLeverage(run);
			double val = double.NaN;
			if (res != double.NaN && lev != double.NaN) {
				if (lev < 1) {
					val = res / (1 - lev);
				} else {
					val = 0;
				}
			}
			return val;
		}

		/// <summary>
		/// Sum of squared PRESS residuals over the first runCount + cpCount design rows.
		/// </summary>
		public double getPress() {
			double press = 0;
			for (int i = 0; i < runCount+cpCount; i++) {
				Run r = design[i];
				double tmp = getPress(r);
				press += Math.Pow(tmp, 2);
			}
			return press;
		}

		public double getP(string effect) {
			double  rval = double.NaN;
			if (P.ContainsKey(effect)) {
				rval = Convert.ToDouble(P[effect]);
			}
			return rval;
		}
		
		/// <summary>
		/// Coefficient divided by its standard error, only for labels that calcSECoeff stored.
		/// </summary>
		public double getT(string effect) {
			double rval = double.NaN;
			if (SECoef.ContainsKey(effect)) {
				double coef = getCoeff(effect);
				double sec = Convert.ToDouble(SECoef[effect]);
				rval = coef/sec;
			}
			return rval;
		}

		/// <summary>
		/// Curvature is split out only for fractional, full factorial and Plackett-Burman designs
		/// that have center points.
		/// </summary>
		private bool includeCurvature() {
			if (this.getSS(SumType.quadratic) != double.NaN && design.typeIn(DesignType.fractional, DesignType.fullFactorial, DesignType.plackettBurman)) {
				return this.cpCount > 0;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Model sum over total sum, e.g. 80 / 100 = 0.8; NaN unless the total is positive.
		/// </summary>
		public double getR2() {
			double rsq = double.NaN;
			double ssreg = getSS(SumType.model);
			double sstot = getSS(SumType.total);
			if (ssreg != double.NaN && sstot != double.NaN && sstot > double.Epsilon) {
				rsq = ssreg / sstot;
			} 
			return rsq;
		}

		/// <summary>
		/// 1 - MSE / (SST / df total). Example: SST 100 over 11 df ≈ 9.09 and an error of 20 over 6
		/// df ≈ 3.33 give about 0.633.
		/// </summary>
		public double getR2adj() {
			double rsqa = double.NaN;
			double sstmp = getSS(SumType.total) / getDf(dfType.total);
			double sseqr = getSS(SumType.error);
			int dferr = getDf(dfType.error);
			double mseqr = sseqr / dferr;
			if (sstmp != double.NaN && mseqr != double.NaN && sstmp > double.Epsilon) {
				rsqa = (sstmp - mseqr) / sstmp;
			}
			return rsqa;
		}

		/// <summary>
		/// 1 - PRESS / SST; NaN unless the total is positive.
		/// </summary>
		public double getR2pred() {
			double rsqp = double.NaN;
			double sstot = getSS(SumType.total);
			getMS(SumType.error);
			double press = getPress();
			if (press != double.NaN && sstot != double.NaN && sstot > double.Epsilon) {
				rsqp = 1 - press/sstot;
			}
			return rsqp;
		}

		/// <summary>
		/// Observed row average minus fitted value for each of countY rows; getY is rebuilt on
		/// every iteration.
		/// </summary>
		public double[] getResiduals() {
			double[] res = new double[countY];
			for (int i = 0; i < countY; i++) {
				res[i] = getY()[i] - Yest[i, 0];
			}
			return res;
		}

		/// <summary>
		/// Observed Yfull value at the run's index minus its prediction; NaN for unknown runs or
		/// for indexes beyond Yfull.
		/// </summary>
		public double getResidual(Run run) {
			double rval = double.NaN;
			if (runIndexes[run.code()] != null) {
				int idx = (int) runIndexes[run.code()];
				double yPred = getYest(run);
				if (idx < Yfull.getRowCount()) {
					rval = Yfull[idx, 0] - yPred;
				}
			}
			return rval;
		}

		/// <summary>
		/// Sample variance of the residuals with n - 1 in the denominator; NaN for fewer than two.
		/// </summary>
		public double getResidualVariance() {
			double rresvar = double.NaN;
			double[] res = getResiduals();
			int n = res.Length;
			if (n > 1) {
				double avg = 0;
				for (int i = 0; i < n; i++) {
					avg += res[i];
				}
				avg /= n;
				double val = 0;
				for (int i = 0; i < n; i++) {
					val += Math.Pow(res[i] - avg, 2);
				}
				rresvar = val / (n - 1);
			}
			return rresvar;
		}
		
		public double[] getMeans(bool squared) {
			double[] m = new double[effects.Length];
			for (int i = 0; i < effects.Length; i++) {
				m[i] = getMean(effects[i], squared);
			}
			return m;
		}
		
		public double getMean(string effect) {
			return getMean(effect, false);
		}
		
		/// <summary>
		/// Column of Xfull for the effect, shifted by one under MLR to skip the constant; NaN when
		/// the effect is not in the model.
		/// </summary>
		public double getMean(string effect, bool square) {
			double m = double.NaN;
			int i = Array.IndexOf(effects, effect);
			if (i >= 0) {
				if (isMLR) {
					i++;
				}
				m = Xfull.columnMean(i, square);
			}
			return m;
		}
		
		public double getMean() {
			return Yfull.mean();
		}

		/// <summary>
		/// Calculates the average of an effect at given levels
		/// </summary>
		/// <param name="effect">The effect representation, f.ex. "ABD"</param>
		/// <param name="levels">An array of object, representing the levels, in order of the effect variables</param>
		public double getEffectAverages(string effect, params object[] levels) {
			// Center runs are skipped. Each letter of the effect is matched against the level
			// given in the same position, and the matched responses are averaged; NaN when nothing
			// matches.
			double rval = double.NaN;
			if (levels.Length >= effect.Length) {
				double sum = 0;
				int count = 0;
				for (int run = 0; run < design.getRunCount(); run++) {
					Run r = design[run];
					double[] combination = r.getCombination();
					combination = Toolkit.reverse(combination);
					if (r.getType() != RunType.center) {
						bool ok = true;
						for (int eff = 0; eff < effect.Length; eff++) {
							string effStr = "" + effect[eff];
							Variable rVar = design.getVariable(effStr);
							double rVal = r[effStr];
							// Clamped at 0 so a value coded -1 still indexes the first level name.
							rVal = Math.Max(rVal, 0);
							bool levelIsString = levels[eff] is String;
							bool levelIsInt = levels[eff] is Int16 || levels[eff] is Int32 || levels[eff] is Int64;
							bool levelIsReal = levels[eff] is Double;
							if (rVar.getLeveltype() == LevelType.category) {
								if (rVar.hasLevelNames() && levelIsString) {
									ok = ok && rVar.getLevelNames()[(int)rVal] == (string)levels[eff];
								} else if (!rVar.hasLevelNames() && levelIsReal) {
									double accLevel = rVar.getLevelIndex((double)levels[eff]);
									if (this.design.getDisplayMode() == DisplayMode.design) {
										// In design display mode the first level is coded -1, so
										// level index 0 is mapped to -1 before comparing.
										if (accLevel == 0) accLevel = -1;
										ok = ok && accLevel == r[effStr];									
									} else {
										ok = ok && r[effStr] == (double) levels[eff];			
									}
								} else if (!rVar.hasLevelNames()) {
									if (levelIsInt) {
										if (this.design.getDisplayMode() == DisplayMode.design) {
											ok = ok && rVar.getLevelIndex((int)levels[eff]) == (int)combination[eff];	
										} else {
											ok = ok && r[effStr] == rVal;										
										}
									}
								}
							} else if (levelIsInt || levelIsReal) { // Test for continuous variables
								rVal = Convert.ToDouble(levels[eff]);
								ok = ok && r[effStr] == rVal;
							}
						}
						if (ok) {
							sum += r.getResponse(responseIdx);
							count++;
						}
					}
				}
				if (count > 0) {
					rval = sum/count;
				}
			}
			return rval;
		}

		private void estimateCenterSamples() {
			if (beta != null && beta.getRowCount() == this.effects.Length + 1) {
				for (int i = 0; i < design.getRunCount(); i++) {
					Run r = this.design[i];
					if (r.internalType() == RunType.center) {
						double toBe = r[this.responseIdx];
					}
				}
			}
		}

		/// <summary>
		/// Low and high match the variable's first and last category in the current display mode,
		/// while center matches any center run. Unlike the object[] overload, center runs are
		/// included.
		/// </summary>
		public double getEffectAverages(string effect, params AverageLevel[] levels) {
			double rval = double.NaN;
			if (levels.Length >= effect.Length) {
				double sum = 0;
				int count = 0;
				for (int run = 0; run < design.getRunCount(); run++) {
					Run r = design[run];
					bool ok = true;
					for (int eff = 0; eff < effect.Length; eff++) {
						string effStr = "" + effect[eff];
						Variable rVar = design.getVariable(effStr);
						double rVal = r[effStr];
						if (ok) {
							ok = levels[eff] == AverageLevel.low && rVal == rVar.getFirstCategory(design.getDisplayMode()) || levels[eff] == AverageLevel.center && r.getType() == RunType.center || levels[eff] == AverageLevel.high && rVal == rVar.getLastCategory(design.getDisplayMode());
						}
					}
					if (ok) {
						sum += r.getResponse(responseIdx);
						count++;
					}
				}
				if (count > 0) {
					rval = sum/count;
				}
			}
			return rval;
		}

		/// <summary>
		/// Center runs get 1 / cpCount when hatDiag holds fewer entries than there are runs;
		/// otherwise the hat diagonal at the run's index is used. NaN for unknown runs.
		/// </summary>
		public double getLeverage(Run run) {
			double hval = double.NaN;
			if (runIndexes[run.code()] != null) {
				if (run.getType() == RunType.center && (this.hatDiag.Length < design.getRunCount())) {
					hval = 1.0/this.cpCount;
				} else {
					int idx = (int) runIndexes[run.code()];
					if (idx < hatDiag.Length) {
						hval = hatDiag[idx];
					}
				}
			}
			return hval;
		}

		/// <summary>
		/// Averages non-center responses whose cell equals level, for category variables only; NaN
		/// when nothing matches.
		/// </summary>
		public double getLevelMean(string variable, double level, int sampleIndex) {
			double mean = 0;
			int count = 0;
			Variable v = design.find(variable);
			int colInd = design.indexOf(v);
			int runs = design.getRunCount();
			if (v != null && v.getLeveltype() == LevelType.category) {
				v.getLevels();
				for (int k = 0; k < runs; k++) {
					Run r = design[k];
					if (r.getType() != RunType.center) {
						double val = design[k, colInd];
						if (val == level) {
							count++;
							mean += r.getResponse(responseIdx);
						}
					}
				}
			}
			double rval = double.NaN;
			if (count > 0) {
				rval = mean/count;
			}
			return rval;
		}


		/// <summary>
		/// sqrt(MSE / (replicates · L^k)) with L the largest level count. Example: MSE 8, 2
		/// replicates, L = 2 and k = 2 give sqrt(8 / 8) = 1.
		/// </summary>
		public double getStdError() {
			double lvls = design.getMaxLevelCount();
			double repl = replCount;
			return Math.Sqrt(getMS(SumType.error)/(repl*Math.Pow(lvls, k)));
		}

		/// <summary>
		/// Reads cjj at the effect's position, shifted by one under MLR with B0 at 0, so the effect
		/// must be a code rather than a label.
		/// </summary>
		public double getStdError(string e) {
			int i = Array.IndexOf(effects, e);
			if (isMLR) {
				if (e == "B0") {
					i = 0;
				} else {
					i++;
				}
			}
			double SE = Math.Sqrt(getMS(SumType.error)*cjj[i]);
			return SE;
		}

		/// <summary>
		/// Residual divided by sqrt(MSE · (1 - h)).
		/// </summary>
		public double getStudentizedResidual(Run run) {
			double rval = double.NaN;
			double mse = getMS(SumType.error);
			double lev = getLeverage(run);
			rval = getResidual(run)/Math.Sqrt(mse*(1 - lev));
			return rval;
		}

		/// <summary>
		/// Cook's distance r² / p · h / (1 - h), with p the coefficient count including B0 under
		/// MLR.
		/// </summary>
		public double getCooksDistance(Run run) {
			double rval = double.NaN;
			double n = effects.Length;
			if (isMLR) {
				n++;
			}
			double v1 = Math.Pow(getStudentizedResidual(run), 2)/n;
			double v2 = getLeverage(run)/(1 - getLeverage(run));
			rval = v1*v2;
			return rval;
		}

		/// <summary>
		/// Root of the error mean square; NaN when that is negative.
		/// </summary>
		public double getS() {
			double s = double.NaN;
			double mse = getMS(SumType.error);
			if (mse != double.NaN && mse >= 0) {
				s = Math.Sqrt(mse);
			}
			return s;
		}

		public Design getDesign() {
			return design;
		}

		public string getEffect(int i) {
			string rval = null;
			if (i >= 0 && i < effects.Length) {
				rval = effects[i];
			}
			return rval;
		}

		/// <summary>
		/// Twice the coefficient, that is the change from the low to the high coded level when
		/// levels are coded -1 and +1; e.g. 1.5 gives 3.
		/// </summary>
		public double getStatEffect(string e) {
			return 2*getCoeff(e);
		}

		/// <summary>
		/// Tab-separated report built entirely from the public getters. The per-run section covers
		/// only the first run count divided by replication count rows, that is one replicate.
		/// </summary>
		public override string ToString() {
			string rsm = "";
			rsm += "Source of Variation\tSum of Squares\tDegrees of Freedom\tMean Squares\tF-Ratio\tp-Value\tSignificance\n";
			rsm += "Model\t" + getSS(SumType.model) + "\t" + getDf(dfType.model) + "\t" + getMS(SumType.model) + "\t" + getFRatio(SumType.model) + "\t" + getPValue(dfType.model) + "\t\t\t" + getSignificance(dfType.model) + "\n";
			int effectCount = this.getEffectCount();
			for (int i = 0; i < effectCount; i++) {
				string effect = effects[i];
				rsm += effect.ToUpper() + "\t" + getSS(effect) + "\t" + getDf(effect) + "\t" + getMS(effect) + "\t" + getFRatio(effect) + "\t" + getPValue(effect) + "\t" + getSignificance(effect) + "\n";
			}
			rsm += "Error\t" + getSS(SumType.error) + "\t" + getDf(dfType.error) + "\t" + getMS(SumType.error) + "\t" + getFRatio(SumType.error) + "\t" + getPValue(dfType.error) + "\t" + getSignificance(dfType.error) + "\n";
			rsm += "Total\t" + getSS(SumType.total) + "\t" + getDf(dfType.total) + "\t" + getMS(SumType.total) + "\t" + getFRatio(SumType.total) + "\t" + getPValue(dfType.total) + "\t" + getSignificance(dfType.total) + "\n";

			rsm += "Lack of fit\t" + getSS(SumType.lof) + "\t" + getDf(dfType.lof) + "\t" + getMS(SumType.lof) + "\t" + getFRatio(SumType.lof) + "\t" + getPValue(dfType.lof) + "\t" + getSignificance(dfType.lof) + "\n";
			rsm += "Pure error\t" + getSS(SumType.pureError) + "\t" + getDf(dfType.pureError) + "\t" + getMS(SumType.pureError) + "\t" + getFRatio(SumType.pureError) + "\t" + getPValue(dfType.pureError) + "\t" + getSignificance(dfType.pureError) + "\n";
			rsm += "\n\n";
			rsm += "Regression\t" + getSS(SumType.regression) + "\t" + getDf(dfType.regression) + "\t" + getMS(SumType.regression) + "\t" + getFRatio(SumType.regression) + "\t" + getPValue(dfType.regression) + "\n";
			rsm += "    Mean\t" + getSS(SumType.mean) + "\t" + getDf(dfType.mean) + "\t" + getMS(SumType.mean) + "\t" + getFRatio(SumType.mean) + "\t" + getPValue(dfType.mean) + "\n";
			rsm += "    Linear\t" + getSS(SumType.linear) + "\t" + getDf(dfType.linear) + "\t" + getMS(SumType.linear) + "\t" + getFRatio(SumType.linear) + "\t" + getPValue(dfType.linear) + "\n";
			rsm += "    2-var int\t" + getSS(SumType.interaction2) + "\t" + getDf(dfType.interaction2) + "\t" + getMS(SumType.interaction2) + "\t" + getFRatio(SumType.interaction2) + "\t" + getPValue(dfType.interaction2) + "\n";
			rsm += "    3-var int\t" + getSS(SumType.interaction3) + "\t" + getDf(dfType.interaction3) + "\t" + getMS(SumType.interaction3) + "\t" + getFRatio(SumType.interaction3) + "\t" + getPValue(dfType.interaction3) + "\n";
			rsm += "    Quadratic\t" + getSS(SumType.quadratic) + "\t" + getDf(dfType.quadratic) + "\t" + getMS(SumType.quadratic) + "\t" + getFRatio(SumType.quadratic) + "\t" + getPValue(dfType.quadratic) + "\n";
			rsm += "    Cubic\t" + getSS(SumType.cubic) + "\t" + getDf(dfType.cubic) + "\t" + getMS(SumType.cubic) + "\t" + getFRatio(SumType.cubic) + "\t" + getPValue(dfType.cubic) + "\n";

			rsm += "Res. Error\t" + getSS(SumType.error) + "\t" + getDf(dfType.error) + "\t" + getMS(SumType.error) + "\n";
			rsm += "Pure Error\t" + getSS(SumType.pureError) + "\t" + getDf(dfType.pureError) + "\t" + getMS(SumType.pureError) + "\n";
			rsm += "LOF\t" + getSS(SumType.lof) + "\t" + getDf(dfType.lof) + "\t" + getMS(SumType.lof) + "\n";
			rsm += "Total\t" + getSS(SumType.total) + "\t" + getDf(dfType.total) + "\n\n";

			rsm += "Model coefficients:\t" + Toolkit.ToString(getModel(), false) + "\n";
			rsm += "C.V. in %\t" + getCV() + "\n" +
				"R2:\t" + getR2() + "\n" +
				"R2(adj):\t" + getR2adj() + "\n" +
				"R2(pred):\t" + getR2pred() + "\n" +
				"Precision:\t" + getPrecision() + "\n" +
				"PRESS:\t" + getPress() + "\n" +
				"Mean:\t" + getMean() + "\n" +
				"StdError:\t" + getStdError() + "\n" +
				"S:\t" + getS();

			rsm += "\nSample statistics:\n";
			rsm += "\tActual:\tPredicted:\tLeverage:\tResidual:\tStud.res.:\tCooks d.:\n";
			for (int i = 0; i < design.getRunCount()/design.getReplicationCount(); i++) {
				Run tmpr = design.getRun(i);
				rsm += tmpr.code() + "\t" + tmpr.getResponse(this.responseIdx) + "\t" + getYpred(tmpr) + "\t" + getLeverage(tmpr) + "\t" + getResidual(tmpr) + "\t" + getStudentizedResidual(tmpr) + "\t" + getCooksDistance(tmpr) + "\n";
			}
			rsm += "\nEstimated Regression Coefficients:\n";
			rsm += "\nTerm\tCoefficient\tSE Coefficient\tT\tP\tCI (from)\tCI (to)\tVIF\n";
			string[] factors = getCoeffFactors();
			for (int i = 0; i < factors.Length; i++) {
				rsm += factors[i] + "\t" +
					getCoeff(factors[i]) + "\t" +
					getSECoeff(factors[i]) + "\t" +
					getT(factors[i]) + "\t" +
					getP(factors[i]) + "\t" +
					getCi(factors[i], -0.95) + "\t" +
					getCi(factors[i], +0.95) + "\t" +
					getVIF(factors[i]) +
					"\n";
			}
			rsm += "\n";

			rsm += "Scheffe polynomial:\t" + Toolkit.ToString(getScheffePolynomial(), false) + "\n";
			return rsm;
		}

		/// <summary>
		/// Sorts the responses and assigns plotting positions (i - 0.5) / (n - 1), forcing the
		/// first to 0, then drops index 0. Example: n = 5 gives 0.125, 0.375, 0.625 and 0.875 for
		/// the remaining four values.
		/// </summary>
		public double[,] getNormalityPlotValues() {
			double[] y = new double[countY];
			for (int i = 0; i < countY; i++) {
				y[i] = getY()[i];
			}
			double[] y1 = new double[countY];
			Array.Sort(y);
			for (int i = 0; i < countY; i++) {
				double p = ((double)i - 0.5)/(double)(countY-1);
				if (i == 0) {
					p = 0;
				}
				y1[i] = p;
			}
			double[,] rval = new double[2, countY-1];
			for (int i = 1; i < countY; i++) {
				rval[0,i-1] = y[i];
				rval[1,i-1] = y1[i];
			}
			return rval;
		}

		/// <summary>
		/// Splits the error into pure error and lack of fit from a table with one row per distinct
		/// run plus a center row, and with columns for replicates or centers. SStable is the
		/// within-row sum of squares. When it matches the error, the whole error is pure; when it
		/// is smaller, the rest is lack of fit; otherwise lack of fit is NaN. It needs error df
		/// above pure-error df, replicates or at least two centers, and a positive error.
		/// </summary>
		public void splittError() {
            getDf(dfType.error);
            getDf(dfType.pureError);
			bool cond = getDf(dfType.error) > getDf(dfType.pureError) && (cpCount >= 2 || replCount > 1) && getSS(SumType.error) > 0;
			if (cond && allowReduction) {
				int cols = Math.Max(cpCount, replCount);
				int rows = 1;
				if (replCount > 1) {
					rows = runCount/replCount;
					if (cpCount > 0) rows++;
				}
				Matrix tmp = new Matrix(rows, cols);
				if (replCount > 1) {
					int offset = 0;
					if (cpCount > 0) offset = 1;
					for (int i = 0; i < replCount; i++) {
						for (int j = 0; j < rows - offset; j++) {
							// Y is read as replicate blocks of distinct runs, so replicate i, run
							// j is row i·(rows - offset) + j; with 8 distinct runs, replicate 1,
							// run 1 is row 9.
							tmp[j,i] = Y[i*(rows-offset)+j,0];
						}
					}
				}
				for (int i = 0; i < cpCount; i++) {
					tmp[rows-1,i] = centerPoints[i].getResponse(responseIdx);
				}
				// Shorter rows are padded with their own mean, which adds nothing to the
				// within-row squared deviations while filling the extra columns.
				if (cpCount > replCount) {
					for (int i = 0; i < rows-1; i++) {
						double row = 0;
						for (int j = 0; j < replCount; j++) {
							row += tmp[i,j];
						}
						for (int j = 0; j < cpCount-replCount; j++) {
							tmp[i,j+replCount] = row/replCount;
						}
					}
				} else if (replCount > cpCount && cpCount > 0) {
					double crow = 0;
					for (int i = 0; i < cpCount; i++) {
						crow += tmp[rows-1,i];
					}
					for (int i = 0; i < replCount-cpCount; i++) {
						tmp[rows-1,i+cpCount] = crow/cpCount;
					}
				}
				// Calc variance: sum of squares of table matrix
				double SStable = 0;
				for (int i = 0; i < tmp.getRowCount(); i++) {
					double avg = tmp.rowMean(i);
					for (int j = 0; j < tmp.getColumnCount(); j++) {
						SStable += Math.Pow(tmp[i,j]-avg,2);
					}
				}
				double SSerr = getSS(SumType.error);
				if (Math.Abs(SStable - SSerr) < 1e-5) {
					this.SS[SumType.pureError] = SSerr;
					this.SS[SumType.lof] = double.NaN;
				} else if (SStable < SSerr) {
					if (replCount >= 1) {
						this.SS[SumType.pureError] = SStable;
						this.SS[SumType.lof] = SSerr - SStable;
					} else {
						this.SS[SumType.lof] = SStable;
						this.SS[SumType.pureError] = SSerr - SStable;
					}
				} else {
                    this.SS[SumType.lof] = double.NaN;
				}
			} else {
				this.SS[SumType.pureError] = double.NaN;
				this.SS[SumType.lof] = double.NaN;
			}
		}

		public double getLackOfFit() {
			return getSS(SumType.lof);
		}

		public void include(ArrayList includeEffects) {
			for (int i = 0; i < includeEffects.Count; i++) {
				if (includeEffects[i] is string) {
					include((string)includeEffects[i]);
				}
			}
		}

		public void include(string[] includeEffects) {
			for (int i = 0; i < includeEffects.Length; i++) include(includeEffects[i]);
		}

		/// <summary>
		/// Moves an excluded effect's sum back from error to model; an empty list is reset to null
		/// so totalEffectDf skips it. Only the scalar totals and the list change; the SS table is
		/// untouched.
		/// </summary>
		public void include(string includeEffect) {
			if (excluded != null) {
				if (excluded.IndexOf(includeEffect) >= 0) {
					excluded.Remove(includeEffect);
					SSError -= getSS(includeEffect);
					SSModel = SSTotal - SSError;
				}
				if (excluded.Count == 0) {
					excluded = null;
				}
			}
		}

		public void exclude(ArrayList excludeEffects) {
			for (int i = 0; i < excludeEffects.Count; i++) {
				if (excludeEffects[i] is string) {
					exclude((string)excludeEffects[i]);
				}
			}
		}

		public void exclude(string[] excludeEffects) {
			for (int i = 0; i < excludeEffects.Length; i++) exclude(excludeEffects[i]);
		}

		/// <summary>
		/// Only effects in the model are accepted, and repeats are ignored. The effect's sum moves
		/// from error to model through SSError and SSModel, and its df drop out of totalEffectDf.
		/// </summary>
		public void exclude(string excludeEffect) {
			bool fnd = false;
			int i = 0;
			while (i < this.effects.Length && !fnd) {
				fnd = this.effects[i] == excludeEffect;
				if (!fnd) i++;
			}
			if (fnd) {
				if (excluded == null) excluded = new ArrayList();
				if (excluded.IndexOf(excludeEffect) < 0) {
					excluded.Add(excludeEffect);
					SSError += getSS(excludeEffect);
					SSModel = SSTotal - SSError;
				}
			}
		}

		public ArrayList excludeList() {
			return excluded;
		}

		/// <summary>
		/// Shows the ToString report in a modal OutPad dialog.
		/// </summary>
		public void display() {
			OutPad io = new OutPad("ANOVA results", ToString());
			io.ShowDialog();
		}

		public double evaluate(string v1name, double v1value, string v2name, double v2value, double[] defaults) {
			double rval = 0;
			return rval;
		}

		/// <summary>
		/// Returns the text between the first "(" and the first ")" that follows it, e.g. "Temp
		/// (A)" gives "A"; labels without brackets, such as "B0", are returned unchanged.
		/// </summary>
		public static string getEffectFromFactor(string factor) {
			string rval = null;
			int i = factor.IndexOf("(");
			int j = factor.IndexOf(")");
			if (i >= 0 && j > i) {
				rval = factor.Substring(i + 1, j - i - 1);
			} else {
				rval = factor;
			}
			return rval;
		}

		public string[] getCoeffFactors() {
			return getCoeffFactors(true);
		}

		/// <summary>
		/// Coefficient labels in the row order of beta: "B0" first in MLR mode, then one per
		/// column. With names, a category model uses the level names made by makeFactorList and
		/// other models give main effects as "name (id)"; without names every label is reduced to
		/// its effect code.
		/// </summary>
		public string[] getCoeffFactors(bool useNames) {
			string[] rval;
			if (this.factors != null) {
				// A clone is returned so that reducing labels below, or changes by a caller, never
				// alter the stored factors array.
				rval = (string[])this.factors.Clone();
			} else {
				int offset = isMLR ? 1 : 0;
				rval = new string[effects.Length + offset];
				if (isMLR) {
					rval[0] = "B0";
				}
				for (int i = 0; i < effects.Length; i++) {
					Variable v = effects[i].Length == 1 ? design.getVariable(effects[i]) : null;
					// Multi-letter effects and letters with no variable keep their raw code as the
					// label.
					rval[i + offset] = v != null ? v.getName() + " (" + v.getId() + ")" : effects[i];
				}
			}
			if (!useNames) {
				for (int i = 0; i < rval.Length; i++) {
					rval[i] = getEffectFromFactor(rval[i]);
				}
			}
			return rval;
		}
	}
}
