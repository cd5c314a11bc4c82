using System;

/// <summary>
/// Regularized incomplete beta function I_x(a,b) and its inverse, used by the Student t and F
/// distributions.
/// </summary>
internal class ibetaf
{
    /// <summary>
    /// I_x(a,b) = B(x; a,b) / B(a,b) for a, b &gt; 0 and 0 &lt;= x &lt;= 1, evaluated by the continued
    /// fraction of the beta function (modified Lentz), on the side where it converges fast.
    /// </summary>
    public static double incompletebeta(double a, double b, double x)
    {
        if (x <= 0) return 0;
        if (x >= 1) return 1;
        double s = 0;
        double lnfront = gammaf.lngamma(a + b, ref s) - gammaf.lngamma(a, ref s) - gammaf.lngamma(b, ref s)
            + a * Math.Log(x) + b * Math.Log(1 - x);
        double front = Math.Exp(lnfront);
        if (x < (a + 1) / (a + b + 2))
            return front * betacf(a, b, x) / a;
        return 1 - front * betacf(b, a, 1 - x) / b;
    }

    private static double betacf(double a, double b, double x)
    {
        const double tiny = 1e-300, eps = 1e-16;
        double qab = a + b, qap = a + 1, qam = a - 1;
        double c = 1, d = 1 - qab * x / qap;
        if (Math.Abs(d) < tiny) d = tiny;
        d = 1 / d;
        double h = d;
        for (int m = 1; m <= 1000; m++)
        {
            int m2 = 2 * m;
            double aa = m * (b - m) * x / ((qam + m2) * (a + m2));
            d = 1 + aa * d; if (Math.Abs(d) < tiny) d = tiny;
            c = 1 + aa / c; if (Math.Abs(c) < tiny) c = tiny;
            d = 1 / d;
            h *= d * c;
            aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
            d = 1 + aa * d; if (Math.Abs(d) < tiny) d = tiny;
            c = 1 + aa / c; if (Math.Abs(c) < tiny) c = tiny;
            d = 1 / d;
            double del = d * c;
            h *= del;
            if (Math.Abs(del - 1) < eps) break;
        }
        return h;
    }

    /// <summary>
    /// Returns x with I_x(a,b) = y. Newton steps on the monotone function, kept inside a shrinking
    /// bracket and replaced by bisection whenever a step leaves it.
    /// </summary>
    public static double invincompletebeta(double a, double b, double y)
    {
        if (y <= 0) return 0;
        if (y >= 1) return 1;
        double s = 0;
        double lnbeta = gammaf.lngamma(a, ref s) + gammaf.lngamma(b, ref s) - gammaf.lngamma(a + b, ref s);
        double lo = 0, hi = 1, x = a / (a + b);
        for (int i = 0; i < 200; i++)
        {
            double f = incompletebeta(a, b, x) - y;
            if (f == 0) return x;
            if (f < 0) lo = x; else hi = x;
            double pdf = Math.Exp((a - 1) * Math.Log(x) + (b - 1) * Math.Log(1 - x) - lnbeta);
            double next = x - f / pdf;
            if (double.IsNaN(next) || double.IsInfinity(next) || next <= lo || next >= hi)
                next = 0.5 * (lo + hi);
            if (Math.Abs(next - x) <= 1e-15 * Math.Max(1e-300, Math.Abs(x)) || hi - lo < 1e-300)
                return next;
            x = next;
        }
        return x;
    }
}

/// <summary>Small helpers of the ALGLIB support unit that the distribution code calls.</summary>
internal class AP
{
    public class Math
    {
        public static double Sqr(double x) { return x * x; }
    }
}
