/*
 * Matrix keeps a rows x cols double array with the counts in separate fields, and the constructors
 * that take an array or another matrix clone the storage instead of sharing it. Operators and most
 * methods return new matrices, while appendColumn, copyColumn, deleteColumn and deleteRow change a
 * matrix's storage in place. SVD works on a copy of its input (the transpose when it is wide) and
 * supplies the singular values used by conditionNumber and pinv. LU work for inv and det is handed
 * to alglib.
 */
using System;
using System.Text;

namespace XPeriment.Analyzis
{
	/// <summary>
	/// Dense real matrix used by the regression, ANOVA and D-optimal code: products, transposes,
	/// inverse (LU, alglib) and pseudo-inverse (SVD).
	/// </summary>
	public class Matrix
	{
		private double[,] data;
		private int rows;
		private int cols;

		public Matrix(int rows, int cols) : this(rows, cols, 0.0) { }

		public Matrix(int rows, int cols, double value)
		{
			this.rows = rows;
			this.cols = cols;
			data = new double[rows, cols];
			// The fill is skipped for zero because a new double array already starts at zero.
			if (value != 0.0)
				for (int i = 0; i < rows; i++)
					for (int j = 0; j < cols; j++)
						data[i, j] = value;
		}

		public Matrix(double[,] a)
		{
			rows = a.GetLength(0);
			cols = a.GetLength(1);
			// Cloning a double array copies its values, so the caller's array and this matrix
			// change independently.
			data = (double[,])a.Clone();
		}

		public Matrix(Matrix m)
		{
			rows = m.rows;
			cols = m.cols;
			data = (double[,])m.data.Clone();
		}

		/// <summary>Copy of the columns firstCol..lastCol of m.</summary>
		public Matrix(Matrix m, int firstCol, int lastCol)
		{
			rows = m.rows;
			// Both bounds are inclusive: firstCol 2 and lastCol 4 give 3 columns.
			cols = lastCol - firstCol + 1;
			data = new double[rows, cols];
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < cols; j++)
					data[i, j] = m.data[i, firstCol + j];
		}

		public double this[int row, int col]
		{
			get { return data[row, col]; }
			set { data[row, col] = value; }
		}

		public int getRowCount() { return rows; }
		public int getColumnCount() { return cols; }
		/// <summary>
		/// Returns a copy, so editing the array does not change the matrix.
		/// </summary>
		public double[,] toArray() { return (double[,])data.Clone(); }

		private object tag;

		/// <summary>Free marker object; null unless set.</summary>
		public object getTag() { return tag; }
		public void setTag(object tag) { this.tag = tag; }

		public int height() { return rows; }

		public double[] getColumn(int col)
		{
			double[] c = new double[rows];
			for (int i = 0; i < rows; i++) c[i] = data[i, col];
			return c;
		}

		/// <summary>Mean of the values of column col raised to power.</summary>
		public double columnMean(int col, int power)
		{
			// Example: column values 1, 2, 3 with power 2 give (1 + 4 + 9) / 3 = 14/3.
			double s = 0;
			for (int i = 0; i < rows; i++) s += Math.Pow(data[i, col], power);
			return rows == 0 ? double.NaN : s / rows;
		}

		/// <summary>Mean of column col, or of its squares.</summary>
		public double columnMean(int col, bool square)
		{
			return columnMean(col, square ? 2 : 1);
		}

		public double rowMean(int row)
		{
			double s = 0;
			for (int j = 0; j < cols; j++) s += data[row, j];
			return cols == 0 ? double.NaN : s / cols;
		}

		public double min()
		{
			// NaN marks "nothing found yet"; NaN entries are skipped, so an empty or all-NaN
			// matrix returns NaN.
			double m = double.NaN;
			foreach (double v in data)
				if (!double.IsNaN(v) && (double.IsNaN(m) || v < m)) m = v;
			return m;
		}

		public double max()
		{
			double m = double.NaN;
			foreach (double v in data)
				if (!double.IsNaN(v) && (double.IsNaN(m) || v > m)) m = v;
			return m;
		}

		/// <summary>Copy with the column order reversed (mirrored left to right).</summary>
		public Matrix flipX()
		{
			Matrix r = new Matrix(rows, cols);
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < cols; j++)
					r.data[i, j] = data[i, cols - 1 - j];
			return r;
		}

		/// <summary>Copy with the row order reversed (mirrored top to bottom).</summary>
		public Matrix flipY()
		{
			Matrix r = new Matrix(rows, cols);
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < cols; j++)
					r.data[i, j] = data[rows - 1 - i, j];
			return r;
		}

		/// <summary>Largest over smallest singular value; infinite for a rank deficient matrix.</summary>
		public double conditionNumber()
		{
			SVD svd = new SVD(this);
			svd.run();
			double[] s = svd.getSingularValues();
			if (s.Length == 0) return double.NaN;
			double smin = s[s.Length - 1];
			// SVD.run sorts the singular values in decreasing order, so s[0] is the largest and
			// the last one the smallest; values 4 and 0.5 give 8.
			return smin == 0 ? double.PositiveInfinity : s[0] / smin;
		}

		/// <summary>Eigenvalues of a symmetric matrix (cyclic Jacobi rotations), ascending.</summary>
		public double[] eigenValues()
		{
			int n = rows;
			double[,] a = (double[,])data.Clone();
			// Each sweep rotates away every nonzero entry above the diagonal; it stops once their
			// squares sum below 1e-30 or after 100 sweeps. Only the upper triangle is tested, so
			// the input has to be symmetric.
			for (int sweep = 0; sweep < 100; sweep++)
			{
				double off = 0;
				for (int p = 0; p < n; p++)
					for (int q = p + 1; q < n; q++) off += a[p, q] * a[p, q];
				if (off < 1e-30) break;
				for (int p = 0; p < n - 1; p++)
					for (int q = p + 1; q < n; q++)
					{
						if (a[p, q] == 0) continue;
						// t is the smaller root of t^2 + 2 theta t - 1 = 0, which keeps the
						// rotation angle at most 45 degrees and the update stable.
						double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
						double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
						double c = 1 / Math.Sqrt(t * t + 1), sn = t * c;
						// Rotating columns p and q and then rows p and q forms J' A J, which sets
						// a[p, q] and a[q, p] to zero up to rounding.
						for (int k = 0; k < n; k++)
						{
							double akp = a[k, p], akq = a[k, q];
							a[k, p] = c * akp - sn * akq;
							a[k, q] = sn * akp + c * akq;
						}
						for (int k = 0; k < n; k++)
						{
							double apk = a[p, k], aqk = a[q, k];
							a[p, k] = c * apk - sn * aqk;
							a[q, k] = sn * apk + c * aqk;
						}
					}
			}
			double[] ev = new double[n];
			for (int i = 0; i < n; i++) ev[i] = a[i, i];
			Array.Sort(ev);
			return ev;
		}

		public Matrix transpose()
		{
			Matrix t = new Matrix(cols, rows);
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < cols; j++)
					t.data[j, i] = data[i, j];
			return t;
		}

		/// <summary>X'X</summary>
		public Matrix transposeMultiply()
		{
			// Only the upper triangle is computed and mirrored; rows (1, 2) and (3, 4) give [[10,
			// 14], [14, 20]].
			Matrix r = new Matrix(cols, cols);
			for (int i = 0; i < cols; i++)
				for (int j = i; j < cols; j++)
				{
					double s = 0;
					for (int k = 0; k < rows; k++)
						s += data[k, i] * data[k, j];
					r.data[i, j] = s;
					r.data[j, i] = s;
				}
			return r;
		}

		/// <summary>Inverse of a square matrix; NaN everywhere when it is singular.</summary>
		public Matrix inv()
		{
			double[,] a = (double[,])data.Clone();
			// Non-square input, or a false result from alglib, gives a rows x cols matrix of NaN
			// instead of an exception, so callers must test for NaN.
			if (rows != cols || !alglib.inv.rmatrixinverse(ref a, rows))
				return new Matrix(rows, cols, double.NaN);
			return new Matrix(a);
		}

		/// <summary>Moore-Penrose pseudo-inverse by singular value decomposition.</summary>
		public Matrix pinv()
		{
			SVD svd = new SVD(this);
			svd.run();
			double[] s = svd.getSingularValues();
			Matrix U = svd.getU(), V = svd.getV();
			double max = 0;
			for (int i = 0; i < s.Length; i++) max = Math.Max(max, s[i]);
			// The tolerance is max(rows, cols) times the largest singular value times double
			// machine epsilon; for a 3 x 2 matrix with singular values 5 and 1e-20 it is about
			// 3.3e-15, so the second is treated as zero.
			double tol = Math.Max(rows, cols) * max * 2.220446049250313e-16;
			Matrix r = new Matrix(cols, rows);
			for (int k = 0; k < s.Length; k++)
			{
				if (s[k] <= tol) continue;
				double f = 1.0 / s[k];
				for (int i = 0; i < cols; i++)
					for (int j = 0; j < rows; j++)
						r.data[i, j] += V.data[i, k] * f * U.data[j, k];
			}
			return r;
		}

		/// <summary>Determinant by LU decomposition.</summary>
		public double det()
		{
			if (rows != cols) return double.NaN;
			double[,] a = (double[,])data.Clone();
			int[] pivots = new int[0];
			// alglib fills pivots; row i was swapped with row pivots[i], and each swap flips the
			// sign of the product of the diagonal of U.
			alglib.lu.rmatrixlu(ref a, rows, cols, ref pivots);
			double d = 1;
			for (int i = 0; i < rows; i++)
			{
				d *= a[i, i];
				if (pivots[i] != i) d = -d;
			}
			return d;
		}

		public double[] diag()
		{
			int n = Math.Min(rows, cols);
			double[] d = new double[n];
			for (int i = 0; i < n; i++) d[i] = data[i, i];
			return d;
		}

		public double sum()
		{
			double s = 0;
			foreach (double v in data) s += v;
			return s;
		}

		public double squareSum()
		{
			double s = 0;
			foreach (double v in data) s += v * v;
			return s;
		}

		public double mean()
		{
			return rows * cols == 0 ? double.NaN : sum() / (rows * cols);
		}

		/// <summary>Appends column col of this matrix as a new last column of target.</summary>
		public void appendColumn(int col, Matrix target)
		{
			// This matrix needs at least target.rows rows; its extra rows are ignored, and
			// target's storage is replaced by the widened array.
			double[,] n = new double[target.rows, target.cols + 1];
			for (int i = 0; i < target.rows; i++)
			{
				for (int j = 0; j < target.cols; j++) n[i, j] = target.data[i, j];
				n[i, target.cols] = data[i, col];
			}
			target.data = n;
			target.cols++;
		}

		/// <summary>Copies column srcCol of this matrix into column dstCol of target.</summary>
		public void copyColumn(int srcCol, Matrix target, int dstCol)
		{
			// Copies only as many rows as the shorter matrix has; target's other rows are left as
			// they were.
			for (int i = 0; i < Math.Min(rows, target.rows); i++)
				target.data[i, dstCol] = data[i, srcCol];
		}

		public void deleteColumn(int col)
		{
			// Later columns shift left by one: removing column 1 of four keeps old columns 0, 2
			// and 3.
			double[,] n = new double[rows, cols - 1];
			for (int i = 0; i < rows; i++)
				for (int j = 0, k = 0; j < cols; j++)
					if (j != col) n[i, k++] = data[i, j];
			data = n;
			cols--;
		}

		public void deleteRow(int row)
		{
			double[,] n = new double[rows - 1, cols];
			for (int i = 0, k = 0; i < rows; i++)
			{
				if (i == row) continue;
				for (int j = 0; j < cols; j++) n[k, j] = data[i, j];
				k++;
			}
			data = n;
			rows--;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			// Loops in i-k-j order and skips zero entries of a, which saves work on sparse design
			// matrices.
			if (a.cols != b.rows)
				throw new ArgumentException("Matrix dimensions do not agree: " + a.rows + "x" + a.cols + " * " + b.rows + "x" + b.cols);
			Matrix r = new Matrix(a.rows, b.cols);
			for (int i = 0; i < a.rows; i++)
				for (int k = 0; k < a.cols; k++)
				{
					double v = a.data[i, k];
					if (v == 0) continue;
					for (int j = 0; j < b.cols; j++)
						r.data[i, j] += v * b.data[k, j];
				}
			return r;
		}

		/// <summary>
		/// Scalar operators act element by element through map; adding a scalar shifts every entry,
		/// not only the diagonal.
		/// </summary>
		public static Matrix operator *(Matrix a, double s) { return map(a, x => x * s); }
		public static Matrix operator *(double s, Matrix a) { return map(a, x => x * s); }
		public static Matrix operator /(Matrix a, double s) { return map(a, x => x / s); }
		public static Matrix operator +(Matrix a, double s) { return map(a, x => x + s); }
		public static Matrix operator -(Matrix a, double s) { return map(a, x => x - s); }

		public static Matrix operator +(Matrix a, Matrix b) { return zip(a, b, 1); }
		/// <summary>
		/// Subtraction is addition with the right operand's entries scaled by -1.
		/// </summary>
		public static Matrix operator -(Matrix a, Matrix b) { return zip(a, b, -1); }

		private static Matrix map(Matrix a, Func<double, double> f)
		{
			Matrix r = new Matrix(a.rows, a.cols);
			for (int i = 0; i < a.rows; i++)
				for (int j = 0; j < a.cols; j++)
					r.data[i, j] = f(a.data[i, j]);
			return r;
		}

		private static Matrix zip(Matrix a, Matrix b, double sign)
		{
			if (a.rows != b.rows || a.cols != b.cols)
				throw new ArgumentException("Matrix dimensions do not agree");
			Matrix r = new Matrix(a.rows, a.cols);
			for (int i = 0; i < a.rows; i++)
				for (int j = 0; j < a.cols; j++)
					r.data[i, j] = a.data[i, j] + sign * b.data[i, j];
			return r;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < cols; j++)
				{
					if (j > 0) sb.Append('\t');
					// Append(double) uses the current culture, so the decimal separator follows
					// the machine's settings.
					sb.Append(data[i, j]);
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Thin singular value decomposition A = U S V' by one-sided Jacobi rotations
	/// (U: m x n, S: n x n diagonal, V: n x n; for m &lt; n the transpose is decomposed).
	/// </summary>
	public class SVD
	{
		/// <summary>
		/// A is never changed, because run rotates a copy or a transpose of it.
		/// </summary>
		private Matrix A, U, S, V;
		private double[] s;

		public SVD(Matrix a) { A = a; }

		public void run()
		{
			// Decomposing the transpose of a wide matrix keeps m >= n for the rotations; U and V
			// are swapped back at the end.
			bool wide = A.getRowCount() < A.getColumnCount();
			Matrix a = wide ? A.transpose() : new Matrix(A);
			int m = a.getRowCount(), n = a.getColumnCount();
			Matrix v = new Matrix(n, n);
			for (int i = 0; i < n; i++) v[i, i] = 1;
			for (int sweep = 0; sweep < 60; sweep++)
			{
				bool rotated = false;
				for (int p = 0; p < n - 1; p++)
					for (int q = p + 1; q < n; q++)
					{
						double alpha = 0, beta = 0, gamma = 0;
						for (int i = 0; i < m; i++)
						{
							alpha += a[i, p] * a[i, p];
							beta += a[i, q] * a[i, q];
							gamma += a[i, p] * a[i, q];
						}
						// Skips pairs that are already orthogonal to within 1e-15 of their norms;
						// a sweep that skips every pair ends the loop.
						if (Math.Abs(gamma) <= 1e-15 * Math.Sqrt(alpha * beta) || gamma == 0) continue;
						rotated = true;
						// Chooses the rotation that makes columns p and q orthogonal; v gets the
						// same rotations, so a stays equal to the input times v.
						double zeta = (beta - alpha) / (2 * gamma);
						double t = Math.Sign(zeta == 0 ? 1 : zeta) / (Math.Abs(zeta) + Math.Sqrt(1 + zeta * zeta));
						double c = 1 / Math.Sqrt(1 + t * t), sn = c * t;
						for (int i = 0; i < m; i++)
						{
							double x = a[i, p], y = a[i, q];
							a[i, p] = c * x - sn * y;
							a[i, q] = sn * x + c * y;
						}
						for (int i = 0; i < n; i++)
						{
							double x = v[i, p], y = v[i, q];
							v[i, p] = c * x - sn * y;
							v[i, q] = sn * x + c * y;
						}
					}
				if (!rotated) break;
			}
			double[] sv = new double[n];
			Matrix u = new Matrix(m, n);
			for (int j = 0; j < n; j++)
			{
				double norm = 0;
				for (int i = 0; i < m; i++) norm += a[i, j] * a[i, j];
				// Each column norm is a singular value, and the normalised column is the matching
				// column of U; a zero column gives a zero column of U.
				norm = Math.Sqrt(norm);
				sv[j] = norm;
				for (int i = 0; i < m; i++) u[i, j] = norm > 0 ? a[i, j] / norm : 0;
			}
			// order by decreasing singular value
			int[] order = new int[n];
			for (int i = 0; i < n; i++) order[i] = i;
			// Sorting a copy of sv as keys carries the indices along in ascending order, and the
			// reverse makes it decreasing: sv {1, 3, 2} gives order {1, 2, 0} and s {3, 2, 1}.
			Array.Sort((double[])sv.Clone(), order);
			Array.Reverse(order);
			s = new double[n];
			Matrix uo = new Matrix(m, n), vo = new Matrix(n, n);
			for (int k = 0; k < n; k++)
			{
				int j = order[k];
				s[k] = sv[j];
				for (int i = 0; i < m; i++) uo[i, k] = u[i, j];
				for (int i = 0; i < n; i++) vo[i, k] = v[i, j];
			}
			// For a wide input A' = uo S vo', so A = vo S uo', which is why the roles swap.
			U = wide ? vo : uo;
			V = wide ? uo : vo;
			// S is square with n equal to the smaller of the input's row and column counts.
			S = new Matrix(n, n);
			for (int i = 0; i < n; i++) S[i, i] = s[i];
		}

		/// <summary>
		/// These getters return null until run has been called.
		/// </summary>
		public double[] getSingularValues() { return s; }
		public Matrix getS() { return S; }
		public Matrix getU() { return U; }
		public Matrix getV() { return V; }
	}
}
