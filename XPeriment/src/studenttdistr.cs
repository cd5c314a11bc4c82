/*
 * Student's t distribution with k degrees of freedom: studenttdistribution returns P(T ≤ t), and
 * invstudenttdistribution returns the t for a given probability, both through ibetaf's incomplete
 * beta function and its inverse.
 */
using System;

public class studenttdistr
{
    public static double studenttdistribution(int k, double t)
    {
        double result = 0.0;
        double absT = 0.0;
        double degrees = 0.0;
        double z = 0.0;
        double sum = 0.0;
        double term = 0.0;
        double angle = 0.0;
        double ratio = 0.0;
        int i = 0;
        if (t == 0.0)
        {
            result = 0.5;
            return result;
        }
        // Below -2, the incomplete beta I_z(k/2, 1/2) with z = k/(k+t²) gives the lower tail
        // directly. Elsewhere a finite series gives the two-sided probability in angle, and P =
        // 0.5 + 0.5·angle. For k = 1 and t = 1, angle = 2·atan(1)/π = 0.5, so P = 0.75; for k = 2
        // and t = 1, angle = 1/√3, so P ≈ 0.789.
        if (t < -2.0)
        {
            degrees = k;
            z = degrees / (degrees + (t * t));
            result = 0.5 * ibetaf.incompletebeta(0.5 * degrees, 0.5, z);
        }
        else
        {
            if (t < 0.0)
            {
                absT = -t;
            }
            else
            {
                absT = t;
            }
            degrees = k;
            z = 1.0 + (((absT * absT) / degrees));
            if ((k % 2) != 0)
            {
                ratio = absT / Math.Sqrt(degrees);
                angle = Math.Atan(ratio);
                if (k > 1)
                {
                    sum = 1.0;
                    term = 1.0;
                    for (i = 3; (i <= (k - 2)) && ((term / sum) > 5E-16); i += 2)
                    {
                        term = (term * (i - 1)) / (z * i);
                        sum += term;
                    }
                    angle += (sum * ratio) / z;
                }
                angle = (angle * 2.0) / 3.1415926535897931;
            }
            else
            {
                sum = 1.0;
                term = 1.0;
                for (i = 2; (i <= (k - 2)) && ((term / sum) > 5E-16); i += 2)
                {
                    term = (term * (i - 1)) / (z * i);
                    sum += term;
                }
                angle = (sum * absT) / Math.Sqrt(z * degrees);
            }
            if (t < 0.0)
            {
                angle = -angle;
            }
            result = 0.5 + (0.5 * angle);
        }
        return result;
    }

    public static double invstudenttdistribution(int k, double p)
    {
        double result = 0.0;
        double x = 0.0;
        double degrees = 0.0;
        double d = 0.0;
        int sign = 0;
        degrees = k;
        // Near the centre, the quantile comes from the inverse incomplete beta on |1-2p|. In the
        // tails, p is folded into the lower tail and x = √(k/d - k); ±1E+300 is returned when d is
        // so small that k/d would overflow.
        if ((p > 0.25) & (p < 0.75))
        {
            if (p == 0.5)
            {
                result = 0.0;
                return result;
            }
            d = 1.0 - (2.0 * p);
            d = ibetaf.invincompletebeta(0.5, 0.5 * degrees, Math.Abs(d));
            x = Math.Sqrt((degrees * d) / (1.0 - d));
            if (p < 0.5)
            {
                x = -x;
            }
            result = x;
            return result;
        }
        sign = -1;
        if (p >= 0.5)
        {
            p = 1.0 - p;
            sign = 1;
        }
        d = ibetaf.invincompletebeta(0.5 * degrees, 0.5, 2.0 * p);
        if ((1E+300 * d) < degrees)
        {
            result = sign * 1E+300;
            return result;
        }
        x = Math.Sqrt(degrees / d - degrees);
        result = sign * x;
        return result;
    }
}
