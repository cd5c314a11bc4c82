/// <summary>
/// Evaluates the F distribution with a and b degrees of freedom through ibetaf's incomplete beta:
/// lower tail, upper tail, and the inverse of the upper tail.
/// </summary>
internal class fdistr {
   public static double fdistribution(int a, int b, double x) {
      double fdistribution = 0;
      double p = 0;

      // Maps x to the beta argument a*x/(b+a*x); a=2, b=4, x=1 gives p=1/3.
      p = a * x;
      p = p / (b + p);
      fdistribution = ibetaf.incompletebeta(a * 0.5, b * 0.5, p);

      return fdistribution;
   }

   public static double fcdistribution(int a, int b, double x) {
      double fcdistribution = 0;
      double p = 0;

      p = b / (b + a * x);
      fcdistribution = ibetaf.incompletebeta(b * 0.5, a * 0.5, p);

      return fcdistribution;
   }

   public static double invfdistribution(int a, int b, double y) {
      double p = 0;
      double invfdistribution = 0;
      double ib;

      ib = ibetaf.incompletebeta(b * 0.5, a * 0.5, 0.5);
      // Both branches invert the upper tail; the second inverts the mirrored beta at 1-y.
      if (ib > y | y < 0.001) {
         p = ibetaf.invincompletebeta(b * 0.5, a * 0.5, y);
         invfdistribution = (b - b * p) / (a * p);
      } else {
         p = ibetaf.invincompletebeta(a * 0.5, b * 0.5, 1 - y);
         invfdistribution = b * p / (a * (1 - p));
      }

      return invfdistribution;
   }
}
