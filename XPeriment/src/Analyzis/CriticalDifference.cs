using System;

namespace XPeriment.Analyzis
{
	/// <summary>
	/// Critical value of the studentized range (Tukey's HSD) at the 5 % level,
	/// q(0.95; k, df), for k means and df error degrees of freedom.
	/// P(Q &lt;= q) = integral over s of f_S(s) * P_R(q s), where S = sqrt(chi2_df / df) and
	/// P_R(w) = k * integral phi(z) [Phi(z) - Phi(z - w)]^(k-1) dz is the range distribution of k
	/// standard normals. Both integrals are done by Simpson's rule, and q by bisection.
	/// </summary>
	public class CriticalDifference
	{
		public const double alpha = 0.05;

		public static double get(int df, int k)
		{
			if (df < 1 || k < 2)
				return double.NaN;
			double lo = 0, hi = 1;
			while (cdf(hi, k, df) < 1 - alpha && hi < 1e4)
				hi *= 2;
			for (int i = 0; i < 60 && hi - lo > 1e-9 * hi; i++)
			{
				double mid = 0.5 * (lo + hi);
				if (cdf(mid, k, df) < 1 - alpha) lo = mid; else hi = mid;
			}
			return 0.5 * (lo + hi);
		}

		/// <summary>Distribution function of the studentized range.</summary>
		public static double cdf(double q, int k, int df)
		{
			if (q <= 0) return 0;
			double sd = 1 / Math.Sqrt(2.0 * df);
			double lo = Math.Max(0, 1 - 12 * sd), hi = 1 + 12 * sd + (df < 10 ? 6 : 0);
			double sgn = 0;
			double lnc = 0.5 * df * Math.Log(0.5 * df) - gammaf.lngamma(0.5 * df, ref sgn) + Math.Log(2);
			// Below s = 12/q the range probability still changes; above it, it is nearly 1.
			double mid = Math.Min(hi, Math.Max(lo, 12 / q));
			return Math.Min(1, simpson(lo, mid, q, k, df, lnc) + simpson(mid, hi, q, k, df, lnc));
		}

		private static double simpson(double a, double b, double q, int k, int df, double lnc)
		{
			if (b <= a) return 0;
			int n = 120;
			double h = (b - a) / n;
			double sum = 0;
			for (int i = 0; i <= n; i++)
			{
				double s = a + i * h;
				double f = s <= 0 ? (df == 1 ? Math.Exp(lnc) : 0) : Math.Exp(lnc + (df - 1) * Math.Log(s) - 0.5 * df * s * s);
				double w = (i == 0 || i == n) ? 1 : (i % 2 == 1 ? 4 : 2);
				sum += w * f * range(q * s, k);
			}
			return sum * h / 3;
		}

		/// <summary>Distribution function of the range of k standard normal values.</summary>
		private static double range(double w, int k)
		{
			if (w <= 0) return 0;
			double lo = -8, hi = 8;
			int n = 200;
			double h = (hi - lo) / n;
			double sum = 0;
			for (int i = 0; i <= n; i++)
			{
				double z = lo + i * h;
				double phi = Math.Exp(-0.5 * z * z) / Math.Sqrt(2 * Math.PI);
				double d = normaldistr.normaldistribution(z) - normaldistr.normaldistribution(z - w);
				double wt = (i == 0 || i == n) ? 1 : (i % 2 == 1 ? 4 : 2);
				sum += wt * phi * Math.Pow(Math.Max(0, d), k - 1);
			}
			return Math.Min(1, k * sum * h / 3);
		}
	}
}
