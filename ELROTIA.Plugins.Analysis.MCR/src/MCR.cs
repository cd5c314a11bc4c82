/*
 * Runs curve resolution on the dialog's data and packages the resulting factors as a result tree.
 * Analyze takes the starting C or S from a guess, or else from EstimateComponents and
 * PurestVariables. It then alternates PseudoInverse solves with Constrain and NormalizeRows until
 * LackOfFit settles. MakeResult stores C, S, the residuals and a summary. The algebra helpers work
 * on plain double arrays and share no state; only the host reference from Initialize persists
 * between calls.
 */
namespace ELROTIA.Plugins.Analysis {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using ELROTIA.Interfaces;

	/// <summary>
	/// Multivariate Curve Resolution on the Analyze menu: MCRForm collects the data D (samples x
	/// variables), the constraints, an optional initial guess and the iterations; alternating least
	/// squares resolves D = C S + E into concentration profiles C (samples x k) and pure spectra S
	/// (k x variables).
	/// Number of components k: the columns of an initial concentration guess, the rows of an initial
	/// spectra guess, or else the singular values of D above (100 / sensitivity) percent of the
	/// largest (a higher sensitivity finds more components).
	/// Initial estimate without a guess: the k purest samples as spectra (method 1), or with
	/// SIMPLISMA (method 2) the k purest variables as concentration profiles; purity is the
	/// SIMPLISMA one, sd / (mean + 5% of the largest mean), weighted by the determinant of the
	/// length-scaled profiles already chosen.
	/// Each ALS step solves C = D S+ then S = C+ D; non-negativity sets negative values to zero,
	/// closure scales each row of C to sum 1, unimodality keeps each concentration profile
	/// non-increasing away from its maximum. Without closure the spectra are scaled to unit length.
	/// It stops when the lack of fit, 100 sqrt(sum E^2 / sum D^2), changes by less than 1e-6 % or
	/// after the maximum number of iterations.
	/// </summary>
	public class MCR : IAnalysis, IPlugin {
		/// <summary>
		/// Host set by Initialize, used for the dialog, the status bar, refreshing and the audit
		/// entry.
		/// </summary>
		private IApplication app;

		/// <summary>
		/// Returns null when the dialog is cancelled.
		/// </summary>
		public IResult Analyze(Dictionary<string, string> parameter) {
			using(MCRForm dlg = new MCRForm(app)) {
				// A parameter set whose creator is this plugin's full type name comes from an
				// earlier MCR result, so the dialog opens in recalculation mode with that
				// metadata.
				if(parameter != null && parameter.ContainsKey("creator") && parameter["creator"] == GetType().FullName) {
					dlg.RecalcMode = true;
					dlg.recalculateMetadata = parameter;
				}
				if(dlg.ShowDialog() != DialogResult.OK) {
					return null;
				}
				Cursor.Current = Cursors.WaitCursor;
				app.SetStatusBarText("Performing Multivariate Curve Resolution, please wait...", 0);
				app.Refresh();

				double[,] D = ToArray(dlg.X);
				int n = D.GetLength(0), p = D.GetLength(1);
				// InitType 1 means the guess is a concentration matrix (samples x k) and any other
				// non-zero type a spectra matrix (k x variables); InitType 0 or a missing matrix
				// means no guess.
				double[,] init = dlg.InitType != 0 && dlg.InitMatrix != null ? ToArray(dlg.InitMatrix) : null;
				double[,] C = null, S = null;
				if(init != null && dlg.InitType == 1) {
					C = init;
				}
				else if(init != null) {
					S = init;
				}
				else {
					// Method 2 takes the purest columns of D as concentration profiles; any other
					// method applies the same selection to the transposed D, so the purest samples
					// become the spectra rows.
					int k = EstimateComponents(D, dlg.Sensitivity);
					if(dlg.Method == 2) {
						C = Columns(D, PurestVariables(D, k));
					}
					else {
						S = Transpose(Columns(Transpose(D), PurestVariables(Transpose(D), k)));
					}
				}

				// lof starts at MaxValue, so the first iteration can never count as converged.
				double lof = double.MaxValue;
				int iterations = 0;
				// With S known, C is solved first; with only a concentration guess, S is still
				// null, so the first iteration goes straight to solving S from that C.
				for(iterations = 1; iterations <= dlg.MaxIterations; iterations++) {
					if(S != null) {
						C = Multiply(D, PseudoInverse(S, false));
						Constrain(C, dlg.PositiveConcentrations == 1, dlg.Closure == 1, dlg.Unimodality == 1);
					}
					// C+ D is k x variables, matching the D S+ solve above, which gives samples x
					// k.
					S = Multiply(PseudoInverse(C, true), D);
					Constrain(S, dlg.PositiveSpectra == 1, false, false);
					// Without closure each component's scale is free, so it is moved into C; the
					// product C S, and with it the lack of fit, stays the same.
					if(dlg.Closure != 1) {
						NormalizeRows(S, C);
					}
					double newLof = LackOfFit(D, C, S);
					bool converged = Math.Abs(lof - newLof) < 1e-6;
					lof = newLof;
					if(converged) {
						break;
					}
				}
				// A loop that runs out leaves iterations one past the maximum; the clamp reports
				// the count actually run.
				iterations = Math.Min(iterations, dlg.MaxIterations);
				return MakeResult(dlg, D, C, S, lof, iterations);
			}
		}

		/// <summary>
		/// k is read from the rows of S; the dialog settings and the row and column keep-outs of X
		/// are recorded as metadata before the Raw data and Results nodes are built.
		/// </summary>
		private IResult MakeResult(MCRForm dlg, double[,] D, double[,] C, double[,] S, double lof, int iterations) {
			int n = D.GetLength(0), p = D.GetLength(1), k = S.GetLength(0);
			IResult result = new Result("MCR");
			result.SetMetadata("creator", GetType().FullName);
			result.SetMetadata("modeltype", "mcr");
			result.SetMetadata("status", "success");
			result.SetMetadata("nnconc", Convert.ToString(dlg.PositiveConcentrations));
			result.SetMetadata("nnspec", Convert.ToString(dlg.PositiveSpectra));
			result.SetMetadata("closure", Convert.ToString(dlg.Closure));
			result.SetMetadata("unimodal", Convert.ToString(dlg.Unimodality));
			result.SetMetadata("sensitivity", Convert.ToString(dlg.Sensitivity));
			result.SetMetadata("maxiter", Convert.ToString(dlg.MaxIterations));
			result.SetMetadata("initguess", dlg.InitType == 1 ? "Conc" : dlg.InitType == 2 ? "Spec" : "None");
			result.SetMetadata("samples", dlg.XIncludingKeepOuts.GetKeepOut(0));
			result.SetMetadata("xvars", dlg.XIncludingKeepOuts.GetKeepOut(1));
			result.SetMetadata("origin", "Multivariate Curve Resolution" + Environment.NewLine + "Components: " + k + Environment.NewLine +
				"Iterations: " + iterations + Environment.NewLine + "Lack of fit: " + lof.ToString("0.####") + " %" + Environment.NewLine + "Created: " + DateTime.Now);

			Node raw = new Node("Raw data");
			result.AddChildNode(result.GetRootNode(), raw);
			// Raw data holds read-only copies of X with its keep-outs and, when one was used, of
			// the initial guess.
			IMatrix x = dlg.XIncludingKeepOuts.Clone();
			x.SetName("X", "x");
			x.SetEditable(false);
			result.AddChildNode(raw, new Node(x));
			if(dlg.InitType != 0 && dlg.InitMatrix != null) {
				IMatrix guess = dlg.InitMatrix.Clone();
				string name = dlg.InitType == 1 ? "InitialConcentration" : "InitialSpectra";
				guess.SetName(name, name);
				guess.SetEditable(false);
				result.AddChildNode(raw, new Node(guess));
			}

			string[] comps = new string[k];
			for(int a = 0; a < k; a++) {
				comps[a] = "Component " + (a + 1);
			}
			Node res = new Node("Results");
			result.AddChildNode(result.GetRootNode(), res);
			// Concentrations take sample headers from the analysed X and component names across;
			// spectra take X's variable headers and component names down.
			IMatrix conc = ToMatrix(C, "Concentrations", "concentrations");
			Matrix.CopyRowHeaders(dlg.X, conc);
			conc.SetHeaderCount(1, 1);
			conc.SetHeaders(1, 0, comps);
			IMatrix spec = ToMatrix(S, "Spectra", "spectra");
			Matrix.CopyColumnHeaders(dlg.X, spec);
			spec.SetHeaderCount(0, 1);
			spec.SetHeaders(0, 0, comps);
			// E = D - C S, the same difference LackOfFit squares.
			double[,] E = new double[n, p];
			double[,] fit = Multiply(C, S);
			for(int i = 0; i < n; i++) {
				for(int j = 0; j < p; j++) {
					E[i, j] = D[i, j] - fit[i, j];
				}
			}
			IMatrix residuals = ToMatrix(E, "Residuals", "residuals");
			Matrix.CopyRowHeaders(dlg.X, residuals);
			Matrix.CopyColumnHeaders(dlg.X, residuals);
			// Explained variance follows from lof as 100 (1 - e / d) = 100 - lof^2 / 100; e.g. lof
			// 10 % gives 99 %.
			IMatrix summary = ToMatrix(new double[,] { { lof, 100.0 - lof * lof / 100.0, iterations } }, "Lack of fit", "lof");
			summary.SetHeaderCount(1, 1);
			summary.SetHeaders(1, 0, new string[] { "Lack of fit (%)", "Explained variance (%)", "Iterations" });
			// The profiles and spectra are viewed as line plots, the others in the grid.
			conc.SetMetadata("viewer", "line");
			spec.SetMetadata("viewer", "line");
			foreach(IMatrix m in new IMatrix[] { conc, spec, residuals, summary }) {
				m.SetEditable(false);
				result.AddChildNode(res, new Node(m));
			}
			app.SetStatusBarText("Multivariate Curve Resolution completed", 0);
			app.Audit("Performed Multivariate Curve Resolution");
			return result;
		}

		/// <summary>
		/// The Gram matrix of the shorter side has the squared singular values of D as its
		/// eigenvalues, so only the smaller product is diagonalised. Example: sensitivity 20 puts
		/// the limit at 5 % of the largest singular value, so singular values 100, 30, 6 and 2 give
		/// k = 3.
		/// </summary>
		private static int EstimateComponents(double[,] D, int sensitivity) {
			int n = D.GetLength(0), p = D.GetLength(1);
			double[,] G = n <= p ? Multiply(D, Transpose(D)) : Multiply(Transpose(D), D);
			double[] ev = Eigenvalues(G);
			Array.Sort(ev);
			Array.Reverse(ev);
			// Negative eigenvalues from rounding count as zero, and a sensitivity below 1 counts
			// as 1.
			double limit = Math.Sqrt(Math.Max(ev[0], 0)) * (1.0 / Math.Max(sensitivity, 1));
			int k = 0;
			while(k < ev.Length && Math.Sqrt(Math.Max(ev[k], 0)) > limit) {
				k++;
			}
			// k is kept between 1 and one less than the smaller dimension, e.g. at most 2 for 3
			// samples.
			return Math.Max(1, Math.Min(k, Math.Min(n, p) - 1));
		}

		/// <summary>Indices of the k purest columns of D (SIMPLISMA).</summary>
		private static int[] PurestVariables(double[,] D, int k) {
			// Means and standard deviations divide by n; offset, 5 % of the largest mean, keeps
			// purity finite for columns whose mean is near zero.
			int n = D.GetLength(0), p = D.GetLength(1);
			double[] mu = new double[p], sd = new double[p];
			double maxMu = 0;
			for(int j = 0; j < p; j++) {
				for(int i = 0; i < n; i++) {
					mu[j] += D[i, j] / n;
				}
				for(int i = 0; i < n; i++) {
					sd[j] += (D[i, j] - mu[j]) * (D[i, j] - mu[j]) / n;
				}
				sd[j] = Math.Sqrt(sd[j]);
				maxMu = Math.Max(maxMu, mu[j]);
			}
			double offset = 0.05 * maxMu;
			// Each column is divided by sqrt(mu^2 + (sd + offset)^2), and R = Y'Y; the determinant
			// of R's submatrix over the chosen columns plus a candidate shrinks toward zero when
			// the candidate is close to one already chosen.
			double[,] Y = new double[n, p];
			for(int j = 0; j < p; j++) {
				double len = Math.Sqrt(mu[j] * mu[j] + (sd[j] + offset) * (sd[j] + offset));
				for(int i = 0; i < n; i++) {
					Y[i, j] = len > 0 ? D[i, j] / len : 0;
				}
			}
			double[,] R = Multiply(Transpose(Y), Y);
			List<int> chosen = new List<int>();
			// Each round greedily adds the unchosen column with the highest purity; on the first
			// round the determinant is just R[j, j], and ties keep the lower index.
			for(int a = 0; a < k; a++) {
				int best = -1;
				double bestPurity = double.MinValue;
				for(int j = 0; j < p; j++) {
					if(chosen.Contains(j)) {
						continue;
					}
					List<int> set = new List<int>(chosen);
					set.Add(j);
					double[,] sub = new double[set.Count, set.Count];
					for(int r = 0; r < set.Count; r++) {
						for(int c = 0; c < set.Count; c++) {
							sub[r, c] = R[set[r], set[c]];
						}
					}
					double purity = Determinant(sub) * sd[j] / (mu[j] + offset);
					if(purity > bestPurity) {
						bestPurity = purity;
						best = j;
					}
				}
				chosen.Add(best);
			}
			return chosen.ToArray();
		}

		/// <summary>
		/// Order matters: negatives are cut first, then unimodality is applied, then closure, so
		/// closed rows sum to 1 after the other two. Unimodality works down columns, i.e. on one
		/// profile per component in C.
		/// </summary>
		private static void Constrain(double[,] M, bool nonNegative, bool closure, bool unimodal) {
			int r = M.GetLength(0), c = M.GetLength(1);
			if(nonNegative) {
				for(int i = 0; i < r; i++) {
					for(int j = 0; j < c; j++) {
						M[i, j] = Math.Max(M[i, j], 0);
					}
				}
			}
			if(unimodal) {
				for(int j = 0; j < c; j++) {
					// The first of equal maxima is the peak. Example: column 1, 3, 2, 5, 4, 6, 2
					// peaks at index 5; walking back, each value is capped by its right neighbour,
					// giving 1, 2, 2, 4, 4, 6, and the 2 after the peak stays.
					int top = 0;
					for(int i = 1; i < r; i++) {
						if(M[i, j] > M[top, j]) {
							top = i;
						}
					}
					for(int i = top - 1; i >= 0; i--) {
						M[i, j] = Math.Min(M[i, j], M[i + 1, j]);
					}
					for(int i = top + 1; i < r; i++) {
						M[i, j] = Math.Min(M[i, j], M[i - 1, j]);
					}
				}
			}
			if(closure) {
				for(int i = 0; i < r; i++) {
					double s = 0;
					for(int j = 0; j < c; j++) {
						s += M[i, j];
					}
					// A row summing to zero is left unchanged.
					for(int j = 0; j < c && s != 0; j++) {
						M[i, j] /= s;
					}
				}
			}
		}

		/// <summary>Scales each spectrum (row of S) to unit length and its profile (column of C) the other way.</summary>
		private static void NormalizeRows(double[,] S, double[,] C) {
			// A zero-length spectrum is skipped, so its profile keeps its scale.
			for(int a = 0; a < S.GetLength(0); a++) {
				double len = 0;
				for(int j = 0; j < S.GetLength(1); j++) {
					len += S[a, j] * S[a, j];
				}
				len = Math.Sqrt(len);
				if(len == 0) {
					continue;
				}
				for(int j = 0; j < S.GetLength(1); j++) {
					S[a, j] /= len;
				}
				for(int i = 0; i < C.GetLength(0); i++) {
					C[i, a] *= len;
				}
			}
		}

		/// <summary>
		/// Example: sum E^2 = 1 against sum D^2 = 100 gives 10 %; an all-zero D gives 0.
		/// </summary>
		private static double LackOfFit(double[,] D, double[,] C, double[,] S) {
			double[,] fit = Multiply(C, S);
			double e = 0, d = 0;
			for(int i = 0; i < D.GetLength(0); i++) {
				for(int j = 0; j < D.GetLength(1); j++) {
					e += (D[i, j] - fit[i, j]) * (D[i, j] - fit[i, j]);
					d += D[i, j] * D[i, j];
				}
			}
			return d > 0 ? 100.0 * Math.Sqrt(e / d) : 0;
		}

		/// <summary>Least-squares pseudo-inverse: (M'M)^-1 M' for columns (tall M), M'(MM')^-1 for rows.</summary>
		private static double[,] PseudoInverse(double[,] M, bool ofColumns) {
			// For columns, the result is k x samples, so C+ D is k x variables; for rows, it is
			// variables x k, so D S+ is samples x k. Both invert only a k x k product.
			if(ofColumns) {
				return Multiply(Inverse(Multiply(Transpose(M), M)), Transpose(M));
			}
			return Multiply(Transpose(M), Inverse(Multiply(M, Transpose(M))));
		}

		/// <summary>Gauss-Jordan inverse with partial pivoting; a singular pivot is regularised to a tiny value.</summary>
		private static double[,] Inverse(double[,] A) {
			// Works on a copy, so A is left unchanged; inv starts as the identity and receives the
			// same row operations.
			int m = A.GetLength(0);
			double[,] a = (double[,])A.Clone(), inv = new double[m, m];
			double scale = 0;
			for(int i = 0; i < m; i++) {
				inv[i, i] = 1;
				scale = Math.Max(scale, Math.Abs(a[i, i]));
			}
			for(int c = 0; c < m; c++) {
				int piv = c;
				for(int r = c + 1; r < m; r++) {
					if(Math.Abs(a[r, c]) > Math.Abs(a[piv, c])) {
						piv = r;
					}
				}
				for(int j = 0; j < m; j++) {
					double t = a[c, j]; a[c, j] = a[piv, j]; a[piv, j] = t;
					t = inv[c, j]; inv[c, j] = inv[piv, j]; inv[piv, j] = t;
				}
				// A pivot below 1e-12 of the largest input diagonal is replaced by that threshold,
				// so a rank-deficient C or S yields very large finite entries instead of
				// infinities; the 1e-300 floor keeps the threshold above zero for an all-zero
				// diagonal.
				if(Math.Abs(a[c, c]) < 1e-12 * Math.Max(scale, 1e-300)) {
					a[c, c] = 1e-12 * Math.Max(scale, 1e-300);
				}
				double d = a[c, c];
				for(int j = 0; j < m; j++) {
					a[c, j] /= d;
					inv[c, j] /= d;
				}
				for(int r = 0; r < m; r++) {
					// Rows with nothing in the pivot column need no elimination.
					if(r == c || a[r, c] == 0) {
						continue;
					}
					double f = a[r, c];
					for(int j = 0; j < m; j++) {
						a[r, j] -= f * a[c, j];
						inv[r, j] -= f * inv[c, j];
					}
				}
			}
			return inv;
		}

		/// <summary>
		/// Gaussian elimination on a copy with partial pivoting: each row swap flips the sign, and
		/// the result is the product of the pivots; an all-zero pivot column returns 0 at once.
		/// </summary>
		private static double Determinant(double[,] A) {
			int m = A.GetLength(0);
			double[,] a = (double[,])A.Clone();
			double det = 1;
			for(int c = 0; c < m; c++) {
				int piv = c;
				for(int r = c + 1; r < m; r++) {
					if(Math.Abs(a[r, c]) > Math.Abs(a[piv, c])) {
						piv = r;
					}
				}
				if(a[piv, c] == 0) {
					return 0;
				}
				if(piv != c) {
					det = -det;
					for(int j = 0; j < m; j++) {
						double t = a[c, j]; a[c, j] = a[piv, j]; a[piv, j] = t;
					}
				}
				det *= a[c, c];
				for(int r = c + 1; r < m; r++) {
					double f = a[r, c] / a[c, c];
					for(int j = c; j < m; j++) {
						a[r, j] -= f * a[c, j];
					}
				}
			}
			return det;
		}

		/// <summary>Eigenvalues of a symmetric matrix by cyclic Jacobi rotations.</summary>
		private static double[] Eigenvalues(double[,] A) {
			// At most 100 sweeps, stopping early once the upper off-diagonal sum of squares falls
			// below the absolute limit 1e-30.
			int m = A.GetLength(0);
			double[,] a = (double[,])A.Clone();
			for(int sweep = 0; sweep < 100; sweep++) {
				double off = 0;
				for(int i = 0; i < m; i++) {
					for(int j = i + 1; j < m; j++) {
						off += a[i, j] * a[i, j];
					}
				}
				if(off < 1e-30) {
					break;
				}
				for(int pp = 0; pp < m; pp++) {
					for(int q = pp + 1; q < m; q++) {
						if(a[pp, q] == 0) {
							continue;
						}
						// theta and t pick the smaller rotation angle that zeroes a[pp, q]; theta
						// = 0 gives t = 1, a 45 degree turn. The column pass and then the row pass
						// apply the rotation on both sides, keeping a symmetric.
						double theta = (a[q, q] - a[pp, pp]) / (2 * a[pp, q]);
						double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
						double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
						for(int k = 0; k < m; k++) {
							double akp = a[k, pp], akq = a[k, q];
							a[k, pp] = c * akp - s * akq;
							a[k, q] = s * akp + c * akq;
						}
						for(int k = 0; k < m; k++) {
							double apk = a[pp, k], aqk = a[q, k];
							a[pp, k] = c * apk - s * aqk;
							a[q, k] = s * apk + c * aqk;
						}
					}
				}
			}
			// The diagonal is returned unsorted; EstimateComponents sorts it.
			double[] ev = new double[m];
			for(int i = 0; i < m; i++) {
				ev[i] = a[i, i];
			}
			return ev;
		}

		/// <summary>
		/// Expects A's column count to equal B's row count; the i-k-j order walks each row of B in
		/// sequence while adding into the zero-initialised product.
		/// </summary>
		private static double[,] Multiply(double[,] A, double[,] B) {
			int r = A.GetLength(0), m = A.GetLength(1), c = B.GetLength(1);
			double[,] P = new double[r, c];
			for(int i = 0; i < r; i++) {
				for(int k = 0; k < m; k++) {
					double a = A[i, k];
					for(int j = 0; j < c; j++) {
						P[i, j] += a * B[k, j];
					}
				}
			}
			return P;
		}

		private static double[,] Transpose(double[,] A) {
			double[,] T = new double[A.GetLength(1), A.GetLength(0)];
			for(int i = 0; i < A.GetLength(0); i++) {
				for(int j = 0; j < A.GetLength(1); j++) {
					T[j, i] = A[i, j];
				}
			}
			return T;
		}

		/// <summary>
		/// Columns are taken in the order given, and repeats are allowed.
		/// </summary>
		private static double[,] Columns(double[,] A, int[] cols) {
			double[,] M = new double[A.GetLength(0), cols.Length];
			for(int i = 0; i < A.GetLength(0); i++) {
				for(int j = 0; j < cols.Length; j++) {
					M[i, j] = A[i, cols[j]];
				}
			}
			return M;
		}

		private static double[,] ToArray(IMatrix m) {
			double[,] a = new double[m.GetSize(0), m.GetSize(1)];
			for(int i = 0; i < a.GetLength(0); i++) {
				for(int j = 0; j < a.GetLength(1); j++) {
					a[i, j] = Convert.ToDouble(m.GetElement(i, j));
				}
			}
			return a;
		}

		/// <summary>
		/// Narrows each value to float and gives the matrix separate display and internal names.
		/// </summary>
		private static IMatrix ToMatrix(double[,] a, string name, string internalName) {
			IMatrix m = new Matrix(name, DataType.Double, a.GetLength(0), a.GetLength(1));
			m.SetName(name, internalName);
			for(int i = 0; i < a.GetLength(0); i++) {
				for(int j = 0; j < a.GetLength(1); j++) {
					m.SetElement((float)a[i, j], i, j);
				}
			}
			return m;
		}

		public string GetShortName() {
			return "MCR";
		}

		public string GetDescription() {
			return "Multivariate Curve Resolution";
		}

		public string GetMenuText() {
			return "&Multivariate Curve Resolution...";
		}

		public string GetHintText() {
			return "Resolves mixture data into pure component profiles and spectra";
		}

		/// <summary>
		/// Stores the host for Analyze and always reports success.
		/// </summary>
		public bool Initialize(IApplication app) {
			this.app = app;
			return true;
		}

		/// <summary>
		/// Nothing to refresh or release; the plugin holds only the host reference.
		/// </summary>
		public void Refresh(Dictionary<string, string> type) {
		}

		public void Terminate() {
		}

		public string GetVersion() {
			return "1.0";
		}

		/// <summary>
		/// No icon; the host gets null.
		/// </summary>
		public Image GetIcon() {
			return null;
		}

		public bool Activate(Dictionary<string, string> parameter) {
			return true;
		}
	}
}
