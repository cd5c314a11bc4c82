/*
 * Computes the error function, its complement, the standard normal CDF and their inverses in
 * double precision, using rational polynomial approximations evaluated in Horner form. erf and
 * erfc call each other. erf evaluates |x| < 0.5 directly and derives larger arguments from erfc,
 * while erfc evaluates x ≥ 0.5 directly and derives smaller arguments from erf. normaldistribution
 * and inverf convert between erf and the normal CDF by scaling with the square root of 2.
 * invnormaldistribution inverts the CDF piecewise.
 */
using System;

class normaldistr
{
    public static double erf(double x)
    {
        double result = 0;
        double xsq = 0;
        double s = 0;
        double p = 0;
        double q = 0;

        // Odd symmetry: the sign is set aside and reapplied at the end. Because Math.Sign(0) is 0,
        // erf(0) returns 0.
        s = Math.Sign(x);
        x = Math.Abs(x);
        // For small |x|, the result is x times a ratio of polynomials in x².
        if( (double)(x)<(double)(0.5) )
        {
            xsq = x*x;
            p = 0.007547728033418632;
            p = 0.2888051372075941+xsq*p;
            p = 14.33838421917482+xsq*p;
            p = 38.0140318123903+xsq*p;
            p = 3017.827885365076+xsq*p;
            p = 7404.071427101515+xsq*p;
            p = 80437.36309608402+xsq*p;
            q = 0;
            q = 1+xsq*q;
            q = 38.01907139519394+xsq*q;
            q = 658.0701554592405+xsq*q;
            q = 6379.600173244283+xsq*q;
            q = 34216.52579246285+xsq*q;
            q = 80437.36309608402+xsq*q;
            result = s*1.1283791670955126*x*p/q;
            return result;
        }
        // From 10 upward the result saturates to ±1. Between 0.5 and 10 it is 1-erfc(|x|) with the
        // sign restored, for example erf(-1) = -(1-erfc(1)).
        if( (double)(x)>=(double)(10) )
        {
            result = s;
            return result;
        }
        result = s*(1-erfc(x));
        return result;
    }

    public static double erfc(double x)
    {
        double result = 0;
        double xsq = 0;
        double p = 0;
        double q = 0;

        // A negative argument is reflected: erfc(x) = 2 - erfc(-x).
        if( (double)(x)<(double)(0) )
        {
            result = 2-erfc(-x);
            return result;
        }
        // Below 0.5 the result is 1-erf(x). The recursion ends there because erf handles that
        // range without calling back.
        if( (double)(x)<(double)(0.5) )
        {
            result = 1-erf(x);
            return result;
        }
        // From 10 upward the result is 0. Otherwise it is a rational function of x multiplied by
        // an exponential factor in x.
        if( (double)(x)>=(double)(10) )
        {
            result = 0;
            return result;
        }
        p = 0;
        p = 0.5641877825507398+x*p;
        p = 9.675807882987266+x*p;
        p = 77.08161730368428+x*p;
        p = 368.5196154710011+x*p;
        p = 1143.2620707038861+x*p;
        p = 2320.4395902516353+x*p;
        p = 2898.0293292167657+x*p;
        p = 1826.3348842295113+x*p;
        q = 1;
        q = 17.14980943627608+x*q;
        q = 137.12559605006223+x*q;
        q = 661.7361207107654+x*q;
        q = 2094.3843677895397+x*q;
        q = 4429.612803883682+x*q;
        q = 6089.542423272444+x*q;
        q = 4958.82756472114+x*q;
        q = 1826.3348842295113+x*q;
        result = Math.Exp(-AP.Math.Sqr(x))*p/q;
        return result;
    }

    public static double normaldistribution(double x)
    {
        double result = 0;

        // Φ(x) = 0.5·(erf(x/√2)+1), so x = 0 gives 0.5.
        result = 0.5*(erf(x/Math.Sqrt(2))+1);
        return result;
    }

    public static double inverf(double e)
    {
        double result = 0;

        // Maps e in (-1, 1) to the probability (e+1)/2 and divides the normal quantile by √2. At
        // the endpoints it returns ±1E300/√2.
        result = invnormaldistribution(0.5*(e+1))/Math.Sqrt(2);
        return result;
    }

    public static double invnormaldistribution(double y0)
    {
        double result = 0;
        double expm2 = 0;
        double s2pi = 0;
        double x = 0;
        double y = 0;
        double z = 0;
        double y2 = 0;
        double x0 = 0;
        double x1 = 0;
        int code = 0;
        double p0 = 0;
        double q0 = 0;
        double p1 = 0;
        double q1 = 0;
        double p2 = 0;
        double q2 = 0;


        expm2 = 0.135335283236612691894;
        s2pi = 2.50662827463100050242;
        // Probabilities at or outside 0 and 1 return -1E300 or 1E300 instead of an infinity.
        if( (double)(y0)<=(double)(0) )
        {
            result = -1E300;
            return result;
        }
        if( (double)(y0)>=(double)(1) )
        {
            result = 1E300;
            return result;
        }
        code = 1;
        y = y0;
        // An upper-tail probability is mirrored to 1-y. The flag code then skips the final
        // negation, so the result comes out positive.
        if( (double)(y)>(double)(1-expm2) )
        {
            y = 1-y;
            code = 0;
        }
        // The central region is solved as (y-0.5) times a rational function of (y-0.5)², then
        // scaled. It returns directly without using the flag.
        if( (double)(y)>(double)(expm2) )
        {
            y = y-0.5;
            y2 = y*y;
            p0 = -59.9633501014107900;
            p0 = 98.00107541859997000+y2*p0;
            p0 = -56.6762857469070300+y2*p0;
            p0 = 13.93126093872796800+y2*p0;
            p0 = -1.2391658386738125000+y2*p0;
            q0 = 1;
            q0 = 1.95448858338141759000+y2*q0;
            q0 = 4.67627912898881530000+y2*q0;
            q0 = 86.3602421390890590000+y2*q0;
            q0 = -225.462687854119370000+y2*q0;
            q0 = 200.260212380060660000+y2*q0;
            q0 = -82.0372256168333340000+y2*q0;
            q0 = 15.9056225126211695000+y2*q0;
            q0 = -1.1833162112133000000+y2*q0;
            x = y+y*y2*p0/q0;
            x = x*s2pi;
            result = x;
            return result;
        }
        // In the tails, x = sqrt(-2·ln y) and its first approximation x - ln(x)/x is refined by a
        // correction in 1/x. Two fits cover x below 8 and x from 8 up.
        x = Math.Sqrt(-(2*Math.Log(y)));
        x0 = x-Math.Log(x)/x;
        z = 1/x;
        if( (double)(x)<(double)(8) )
        {
            p1 = 4.05544892305962419923;
            p1 = 31.5251094599893866154+z*p1;
            p1 = 57.1628192246421288162+z*p1;
            p1 = 44.0805073893200834700+z*p1;
            p1 = 14.6849561928858024014+z*p1;
            p1 = 2.18663306850790267539+z*p1;
            p1 = -0.140256079171354495785+z*p1;
            p1 = -0.0350424626827848203418+z*p1;
            p1 = -0.000857456785154685413611+z*p1;
            q1 = 1;
            q1 = 15.7799883256466749731+z*q1;
            q1 = 45.3907635128879210584+z*q1;
            q1 = 41.3172038254672030440+z*q1;
            q1 = 15.0425385692907503408+z*q1;
            q1 = 2.50464946208309415979+z*q1;
            q1 = -0.142182922854787788574+z*q1;
            q1 = -0.0380806407691578277194+z*q1;
            q1 = -0.000933259480895457427372+z*q1;
            x1 = z*p1/q1;
        }
        else
        {
            p2 = 3.23774891776946035970;
            p2 = 6.91522889068984211695+z*p2;
            p2 = 3.93881025292474443415+z*p2;
            p2 = 1.33303460815807542389+z*p2;
            p2 = 0.201485389549179081538+z*p2;
            p2 = 0.0123716634817820021358+z*p2;
            p2 = 0.000301581553508235416007+z*p2;
            p2 = 0.00000265806974686737550832+z*p2;
            p2 = 6.23974539184983293730E-9+z*p2;
            q2 = 1;
            q2 = 6.02427039364742014255+z*q2;
            q2 = 3.67983563856160859403+z*q2;
            q2 = 1.37702099489081330271+z*q2;
            q2 = 0.216236993594496635890+z*q2;
            q2 = 0.0134204006088543189037+z*q2;
            q2 = 0.000328014464682127739104+z*q2;
            q2 = 0.00000289247864745380683936+z*q2;
            q2 = 6.79019408009981274425E-9+z*q2;
            x1 = z*p2/q2;
        }
        x = x0-x1;
        // A lower-tail probability keeps code 1 and is negated, so probabilities below 0.5 give
        // negative quantiles.
        if( code!=0 )
        {
            x = -x;
        }
        result = x;
        return result;
    }
}
