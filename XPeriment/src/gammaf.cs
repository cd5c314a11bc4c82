/*
 * Evaluates the gamma function and the logarithm of its absolute value for real arguments. Both
 * public methods use the recurrence Γ(x+1) = xΓ(x) to shift small arguments into [2,3), where a
 * fixed rational polynomial applies. Both use a reflection through sin(πz) for large negative
 * arguments. For large positive arguments they use an asymptotic series; in gamma that series
 * lives in gammastirf. lngamma also returns the sign of Γ(x) through its ref parameter.
 */
using System;

/// <summary>
/// Summary description for gammaf.
/// </summary>
internal class gammaf
{
    /*************************************************************************
    Gamma function

    Input parameters:
        X   -   argument

    Domain:
        0 < X < 171.6
        -170 < X < 0, X is not an integer.

    Relative error:
       arithmetic   domain     # trials      peak         rms
          IEEE      -170,-33      20000       2.3e-15     3.3e-16
          IEEE      -33, 33     1000000       1.8e-15     3.2e-16
          IEEE       33, 171.6    20000       2.3e-15     3.2e-16
    *************************************************************************/
    public static double gamma(double x)
    {
        double result = 0;
        double p = 0;
        double pp = 0;
        double q = 0;
        double z = 0;
        double sgngam = 0;
        int j = 0;
        double q1 =0;

        sgngam = 1;
        // Arguments with magnitude above 33 skip the recurrence and use the asymptotic form
        // directly, so the shifting loops below never run for many steps.
        q = Math.Abs(x);
        if( (double)(q)>(double)(33.0) )
        {
            if( (double)(x)<(double)(0.0) )
            {
                // The parity of floor(|x|) gives the sign. Example: x = -33.5 gives j = 33, which
                // is odd, so sgngam stays +1.
                p = (int)Math.Floor(q);
                j = (int)Math.Round(p);
                if( j%2==0 )
                {
                    sgngam = -1;
                }
                // z becomes the signed distance from |x| to the nearest integer, so the sine
                // argument stays within [-π/2, π/2]; Abs below removes the sign.
                z = q-p;
                if( (double)(z)>(double)(0.5) )
                {
                    p = p+1;
                    z = q-p;
                }
                z = q*Math.Sin(Math.PI*z);
                z = Math.Abs(z);
                // Reflection formula evaluated with Γ(|x|) from gammastirf. An integer argument
                // makes the sine zero, and the double division then yields infinity.
                z = Math.PI/(z*gammastirf(q));
            }
            else
            {
                z = gammastirf(x);
            }
            result = sgngam*z;
            return result;
        }
        z = 1;
        // Shifts x down into [2,3) and accumulates the product in z. Example: x = 4.5 gives z =
        // 3.5 × 2.5 = 8.75 and x = 2.5.
        while( (double)(x)>=(double)(3.0) )
        {
            x = x-1;
            z = z*x;
        }
        // For negative x, divides by each x while stepping up toward zero, undoing the recurrence
        // in the other direction.
        while( (double)(x)<(double)(0.0) )
        {
            if( (double)(x)>(double)(-1.0E-9) )
            {
                // Within 1e-9 of zero the rational step is skipped and 1/x with a linear
                // correction is used instead; x exactly 0 gives infinity.
                result = z/((1+0.5772156649015329*x)*x);
                return result;
            }
            z = z/x;
            x = x+1;
        }
        // Example: x = 0.5 gives z = 1/(0.5 × 1.5) and x = 2.5, so the result below is Γ(2.5)/(0.5
        // × 1.5).
        while( (double)(x)<(double)(2.0) )
        {
            if( (double)(x)<(double)(1.0E-9) )
            {
                result = z/((1+0.5772156649015329*x)*x);
                return result;
            }
            z = z/x;
            x = x+1;
        }
        // Γ(2) = 1, so an exact 2 returns just the accumulated factor.
        if( (double)(x)==(double)(2.0) )
        {
            result = z;
            return result;
        }
        // x is now the offset in [0,1) from 2, and pp/q1 approximates Γ(2 + x).
        x = x-2;
        pp = 0.00016011952247675185;
        pp = 0.0011913514700658638+x*pp;
        pp = 0.010421379756176158+x*pp;
        pp = 0.04763678004571372+x*pp;
        pp = 0.20744822764843598+x*pp;
        pp = 0.4942148268014971+x*pp;
        pp = 1+x*pp;
        q1 = -2.3158187332412014E-05;
        q1 = 0.0005396055804933034+x*q1;
        q1 = -0.004456419138517973+x*q1;
        q1 = 0.011813978522206043+x*q1;
        q1 = 0.035823639860549865+x*q1;
        q1 = -0.23459179571824335+x*q1;
        q1 = 0.0714304917030273+x*q1;
        q1 = 1+x*q1;
        result = z*pp/q1;
        return result;
    }


    /*************************************************************************
    Natural logarithm of gamma function

    Input parameters:
        X   -   argument

    Result:
        logarithm of the absolute value of the Gamma(X).

    Output parameters:
        SgnGam  -   sign(Gamma(X))

    Domain:
        0 < X < 2.55e305
        -2.55e305 < X < 0, X is not an integer.

    ACCURACY:
    arithmetic      domain        # trials     peak         rms
       IEEE    0, 3                 28000     5.4e-16     1.1e-16
       IEEE    2.718, 2.556e305     40000     3.5e-16     8.3e-17
    The error criterion was relative when the function magnitude
    was greater than one but absolute when it was less than one.

    The following test used the relative error criterion, though
    at certain points the relative error could be much higher than
    indicated.
       IEEE    -200,-4             10000     4.8e-16     1.3e-16
    *************************************************************************/
    public static double lngamma(double x, ref double sgngam)
    {
        double result = 0;
        double a = 0;
        double b = 0;
        double c = 0;
        double p = 0;
        double q = 0;
        double u = 0;
        double w = 0;
        double z = 0;
        int j = 0;
        double logpi = 0;
        double ls2pi = 0;
        double tmp = 0;

        // sgngam defaults to +1; the x >= 13 branches never change it.
        sgngam = 1;
        logpi = 1.14472988584940017;
        ls2pi = 0.91893853320467267;
        if( (double)(x)<(double)(-34.0) )
        {
            q = -x;
            // The recursive call's sign goes into tmp and is discarded, because the sign comes
            // from the parity test below.
            w = lngamma(q, ref tmp);
            p = (int)Math.Floor(q);
            j = (int)Math.Round(p);
            if( j%2==0 )
            {
                sgngam = -1;
            }
            else
            {
                sgngam = 1;
            }
            z = q-p;
            if( (double)(z)>(double)(0.5) )
            {
                p = p+1;
                // When the fractional part is above one half, the distance is taken to the next
                // integer up, so z stays in [0, 0.5] and the sine stays non-negative.
                z = p-q;
            }
            z = q*Math.Sin(Math.PI*z);
            result = logpi-Math.Log(z)-w;
            return result;
        }
        // p counts the shift applied to x, so u = x + p. z is the product of the factors crossed,
        // and its sign is the sign of Γ(x).
        if( (double)(x)<(double)(13.0) )
        {
            z = 1;
            p = 0;
            u = x;
            while( (double)(u)>=(double)(3.0) )
            {
                p = p-1;
                u = x+p;
                z = z*u;
            }
            while( (double)(u)<(double)(2.0) )
            {
                z = z/u;
                p = p+1;
                u = x+p;
            }
            // Only the negative divisions from the second loop can make z negative; the log is
            // taken of |z|.
            if( (double)(z)<(double)(0.0) )
            {
                sgngam = -1;
                z = -z;
            }
            else
            {
                sgngam = 1;
            }
            if( (double)(u)==(double)(2.0) )
            {
                result = Math.Log(z);
                return result;
            }
            // Example: x = 5.5 leaves p = -3, u = 2.5 and z = 4.5 × 3.5 × 2.5. Subtracting 2 gives
            // x = 0.5, so the result is ln z plus the rational term for ln Γ(2.5).
            p = p-2;
            x = x+p;
            b = -1378.25152569120859100;
            b = -38801.6315134637840924+x*b;
            b = -331612.992738871184744+x*b;
            b = -1162370.97492762307383+x*b;
            b = -1721737.00820839662146+x*b;
            b = -853555.664245765465627+x*b;
            c = 1;
            c = -351.815701436523470549+x*c;
            c = -17064.2106651881159223+x*c;
            c = -220528.590553854454839+x*c;
            c = -1139334.44367982507207+x*c;
            c = -2532523.07177582951285+x*c;
            c = -2018891.41433532773231+x*c;
            p = x*b/c;
            result = Math.Log(z)+p;
            return result;
        }
        // The leading asymptotic term. Above 1e8 the 1/x corrections are too small to change the
        // double result, so they are skipped.
        q = (x-0.5)*Math.Log(x)-x+ls2pi;
        if( (double)(x)>(double)(100000000.0) )
        {
            result = q;
            return result;
        }
        p = 1/(x*x);
        // From 1000 upward, a three-term series in p = 1/x² suffices; below that, a
        // five-coefficient polynomial in p is used.
        if( (double)(x)>=(double)(1000.0) )
        {
            q = q+((7.9365079365079365079365*0.0001*p-2.7777777777777777777778*0.001)*p+0.0833333333333333333333)/x;
        }
        else
        {
            a = 8.11614167470508450300*0.0001;
            a = -5.95061904284301438324*0.0001+p*a;
            a = 7.93650340457716943945*0.0001+p*a;
            a = -2.77777777730099687205*0.001+p*a;
            a = 8.33333333333331927722*0.01+p*a;
            q = q+a/x;
        }
        result = q;
        return result;
    }


    /*************************************************************************
    Internal function.
    *************************************************************************/
    private static double gammastirf(double x)
    {
        double result = 0;
        double y = 0;
        double w = 0;
        double v = 0;

        // Builds the correction factor 1 + v/x as a polynomial in w = 1/x, then multiplies it by
        // x^(x-0.5)/e^x and a fixed scale factor.
        w = 1/x;
        v = 0.000787311395793093628397;
        v = -0.000229549961613378126380+w*v;
        v = -0.0026813261780578124607+w*v;
        v = 0.0034722222160545866117+w*v;
        v = 0.08333333333334822511160+w*v;
        w = 1+w*v;
        y = Math.Exp(x);
        // Above this threshold, x^(x-0.5) alone would overflow a double. The power is split into
        // two equal factors v, and e^x is divided between them so the intermediate stays in range.
        if( (double)(x)>(double)(143.01608) )
        {
            v = Math.Pow(x, 0.5*x-0.25);
            y = v*(v/y);
        }
        else
        {
            y = Math.Pow(x, x-0.5)/y;
        }
        result = 2.50662827463100050242*y*w;
        return result;
    }
}
