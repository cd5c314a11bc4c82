using System;
using System.Collections;
using XPeriment.Analyzis;

namespace XPeriment.Analyzis {

   /// Utility class for performing multiple comparisons on the result of an experiment.
   /// The critical difference (CD) method is used to find pair wise statistically sifferences
   /// between categorys of category levels (produced by discets variables). A significance groups
   /// condition is also calculated for all category variables.
   /// <h5>Critical difference</h5>The (studentized) range of samples can be compared to the critical value (CV) of the studentized
   /// range to determine if any of the samples can be regarded to originate from
   /// different populations. The Tukey's Honestly Significant Difference uses the CD
   /// method with equal sample counts of the compared samples.
   /// The Critical Difference (CD) is defined as
   /// <code>
   /// CD = CV * sqrt(MSE/n)
   /// </code>
   /// where n is the sample size.
   /// If there are any category variables in the design that has more than two category levels
   /// (kategories), then there is at least one pair that requires multiple comparison to be
   /// carried out.
   /// To determine which of the means that are significantly different, the method starts by
   /// calculating the difference between all pair of means. In the case of k category levels this is
   /// <code>
   /// k*(k-1)/2
   /// </code>
   /// pairs.
   /// <h5>Significance group condition</h5>
   /// These pair wise comparisons are then compared to the critical value (CV). If the difference
   /// is less than the CV it means that the two category levels are not significantly different and
   /// it is assumed that they have the same mean.
   /// For more details see Montgomery D C (<cite>Design and Analysis of Experiments, 6th ed., 
   /// ch 3.5.3</cite>)
   /// </remarks>
   public class MultipleComparison {

      private Design design;
      private int errorDf;
      private System.Collections.Hashtable levelMeans = new System.Collections.Hashtable();
      private System.Collections.Hashtable cd = new System.Collections.Hashtable();
      private System.Collections.Hashtable sGroupCount = new System.Collections.Hashtable();
      private System.Collections.Hashtable sGroups = new System.Collections.Hashtable();

      private int responseIndex = -1;

      /// <summary>
      /// Until run() succeeds, the tables are empty: group counts are 0, limits are NaN and
      /// differences are NaN.
      /// </summary>
      public MultipleComparison(Design design, int responseIndex, int errorDf) {
         this.design = design;
         this.errorDf = errorDf;
         this.responseIndex = responseIndex;
      }

      /// Gets the number of significance groups for a design variable.
      /// <param name="varId">Identifier of the design variable.</param>
      /// <returns>The number of groups.</returns>
      public int getSignificanceGroupCount(string varId) {
         // An unknown id gives -1. A known variable without groups gives 0.
         int cnt = -1;
         Variable var = design.getVariable(varId);
         if (var != null) {
            cnt = getSignificanceGroupCount(var);
         }
         return cnt;
      }

      /// <summary>
      /// Gets the number of significance groups for a design variable.
      /// </summary>
      /// <param name="var">The design variable.</param>
      /// <returns>The number of groups.</returns>
      public int getSignificanceGroupCount(Variable var) {
         System.Collections.ArrayList list = (ArrayList)sGroups[var];
         int cnt = 0;
         if (list != null) {
            cnt = list.Count;
         }
         return cnt;
      }

      /// <summary>
      /// Gets a significance group, identifed by the group number.
      /// </summary>
      /// <param name="varId">Identifer of the design variable</param>
      /// <param name="groupNumber">The significance group number (0,1,..)</param>
      /// <returns>An array with the indicies of all categories that belong to this group.</returns>
      public int[] getSignificanceGroup(string varId, int groupNumber) {
         // Null for an unknown id, or when groupNumber is outside 0..count-1.
         int[] groups = null;
         Variable var = design.getVariable(varId);
         if (var != null) {
            groups = getSignificanceGroup(var, groupNumber);
         }
         return groups;
      }

      /// <summary>
      /// Gets a significance group, identifed by the group number.
      /// </summary>
      /// <param name="var">The design variable.</param>
      /// <param name="groupNumber">The significance group number (0,1,..)</param>
      /// <returns>An array with the indicies of all categories that belong to this group.</returns>
      public int[] getSignificanceGroup(Variable var, int groupNumber) {
         System.Collections.ArrayList list = (ArrayList)sGroups[var];
         int[] grp = null;
         if (list != null && groupNumber >= 0 && groupNumber < list.Count) {
            System.Collections.ArrayList g = (ArrayList)list[groupNumber];
            grp = (int[])g.ToArray(typeof(int));
         }
         return grp;
      }

      /// <summary>
      /// Calculates the group assignment for a design variable
      /// </summary>
      /// <param name="var">The design variable</param>
      internal void makeSignificanceGroups(Variable var) {
         double[,] diff = this.getDiffMatrix(var);
         // n is the level count of var.
         int n = diff.GetLength(0);
         int[,] drom = new int[n, n];
         double[] means = (double[])this.levelMeans[var];

         // If no critical difference is stored, limit is NaN. Every comparison below is then
         // false, so each level ends up in its own group.
         double limit = getLimit(var);

         for (int i = 0; i < n; i++) {
            for (int j = 0; j < n; j++) {
               // Only pairs with i < j are compared; -1 marks cells that are never read.
               if (i >= j) {
                  drom[i, j] = -1;
               } else if (Math.Abs(means[i] - means[j]) < limit) {
                  drom[i, j] = 0;
               } else {
                  drom[i, j] = 1;
               }
            }
         }

         System.Collections.ArrayList[] paths = new ArrayList[n];
         // Path k holds level k plus every later level within the limit of k, in ascending order.
         for (int k = 0; k < n; k++) {
            paths[k] = new ArrayList();
            paths[k].Add(k);
            for (int l = k + 1; l < n; l++) {
               if (drom[k, l] == 0) {
                  paths[k].Add(l);
               }
            }
            paths[k].Sort();
            string ks = Toolkit.ToString(paths[k], "|");
            bool markForRemoval = false;
            // A path is dropped when its text form is contained in that of an earlier surviving
            // path. For example, with means 10, 11, 12 and limit 1.5, the paths are [0,1], [1,2]
            // and [2]. [2] is contained in [1,2], so the groups are {0,1} and {1,2}.
            for (int m = k - 1; m >= 0; m--) {
               if (paths[m] != null) {
                  string ms = Toolkit.ToString(paths[m], "|");
                  markForRemoval |= ("|" + ms + "|").IndexOf("|" + ks + "|") >= 0;
               }
            }
            if (markForRemoval) {
               paths[k] = null;
            }
         }
         ArrayList list = new ArrayList();
         for (int t = 0; t < n; t++) {
            if (paths[t] != null) {
               list.Add(paths[t]);
            }
         }
         // Group numbers follow the order of each group's lowest level.
         this.sGroups[var] = list;
      }

      /// <summary>
      /// Gets the critical difference for a design variable
      /// </summary>
      /// <param name="varId">Identifer of the design variable</param>
      /// <returns>The critical difference</returns>
      public double getLimit(string varId) {
         double limit = System.Double.NaN;
         Variable var = design.getVariable(varId);
         if (var != null) {
            limit = getLimit(var);
         }
         return limit;
      }

      /// <summary>Gets the critical difference for a design variable</summary>
      /// <remarks><p>If not abvailable then <c>NaN</c> is returned.</p></remarks>
      /// <param name="var">The design variable</param>
      /// <returns>The critical difference</returns>
      public double getLimit(Variable var) {
         double limit = System.Double.NaN;
         // NaN is also returned when the stored value is not a double.
         if (this.cd.ContainsKey(var) && this.cd[var] is System.Double) {
            limit = System.Convert.ToDouble(this.cd[var]);
         }
         return limit;
      }

      /// <summary>
      /// Gets the difference between two means of a category variable.
      /// </summary>
      /// <param name="varId">Identifier of the design variable</param>
      /// <param name="level1">Index of the first category level</param>
      /// <param name="level2">Index of the second category level</param>
      /// <returns>The means difference, NaN if anything went wrong.</returns>
      public double getDiff(string varId, int level1, int level2) {
         double diff = System.Double.NaN;
         Variable var = design.getVariable(varId);
         if (var != null) {
            diff = getDiff(var, level1, level2);
         }
         return diff;
      }

      /// <summary>
      /// Gets the difference between between two means of a design variable.
      /// </summary>
      /// <param name="var">The category variable for which the calculations should be
      /// performed</param>
      /// <returns>The difference of the means</returns>
      public double getDiff(Variable var, int level1, int level2) {
         return getDiff(var, level1, level2, false);
      }

      private double getDiff(Variable var, int level1, int level2, bool applyLimit) {
         double res = System.Double.NaN;
         // Out-of-range levels, or a variable without computed means, give NaN.
         if (var != null && levelMeans.ContainsKey(var) &&
             level1 >= 0 && level1 < var.getLevelCount() &&
             level2 >= 0 && level2 < var.getLevelCount()) {
            if (level1 == level2) {
               res = 0;
            } else {
               double[] cm = (double[])this.levelMeans[var];
               double a = cm[level1];
               // A NaN mean, such as 0/0 for a level with no runs, is taken as 0, so the
               // difference stays a number.
               if (System.Double.IsNaN(a)) {
                  a = 0;
               }
               double b = cm[level2];
               if (System.Double.IsNaN(b)) {
                  b = 0;
               }
               res = Math.Abs(a - b);
            }
         }
         // With applyLimit, differences below the critical difference are reported as NaN.
         if (applyLimit && cd.ContainsKey(var) && res < System.Convert.ToDouble(cd[var])) {
            res = System.Double.NaN;
         }
         return res;
      }

      /// <summary>
      /// Gets the difference between all levels of a category variable.
      /// </summary>
      /// <param name="varId">Identifier of the design variable</param>
      /// <returns>The difference in a symmetric matrix.</returns>
      public double[,] getDiffMatrix(string varId) {
         double[,] mat = null;
         Variable var = design.getVariable(varId);
         if (var != null) {
            mat = getDiffMatrix(var);
         }
         return mat;
      }

      /// <summary>
      /// Gets the difference between all levels of a category variable.
      /// </summary>
      /// <param name="var">The category variable for which the calculations should be
      /// performed</param>
      /// <returns>The difference in a symmetric matrix.</returns>
      /// <remarks>All diagonal elements are zero.</remarks>
      public double[,] getDiffMatrix(Variable var) {
         double[,] res = null;
         if (var != null) {
            int n = var.getLevelCount();
            res = new double[n, n];
            for (int i = 0; i < n; i++) {
               for (int j = 0; j < n; j++) {
                  if (i == j) {
                     res[i, j] = 0;
                  } else if (i > j) {
                     // Only the upper triangle holds differences; cells below the diagonal are
                     // NaN.
                     res[i, j] = System.Double.NaN;
                  } else {
                     res[i, j] = getDiff(var, i, j);
                  }
               }
            }
         }
         return res;
      }

      /// <summary>
      /// Gets the grouping matrix for a category variable.
      /// </summary>
      /// <param name="varId">Identifier of the design variable</param>
      /// <returns>The matrix with 0's and 1, where each column represents a significance group.</returns>
      public double[,] getGroupMatrix(string varId) {
         double[,] mat = null;
         Variable var = design.getVariable(varId);
         if (var != null) {
            mat = getGroupMatrix(var);
         }
         return mat;
      }

      /// <summary>
      /// Gets the grouping matrix in a design variable.
      /// </summary>
      /// <param name="var">The design variable</param>
      /// <returns>The matrix where each column represents a significance group
      /// and 1 indicates that a category belongs to the column group.</returns>
      public double[,] getGroupMatrix(Variable var) {
         // var must not be null. If no groups were made, cc is 0 and the matrix has no columns.
         int rc = var.getLevelCount();
         int cc = this.getSignificanceGroupCount(var);
         double[,] mat = new double[rc, cc];
         for (int i = 0; i < rc; i++) {
            for (int j = 0; j < cc; j++) {
               mat[i, j] = 0;
            }
         }
         for (int g = 0; g < cc; g++) {
            int[] grp = getSignificanceGroup(var, g);
            // grp is non-null here because g is below the group count.
            for (int l = 0; l < grp.Length; l++) {
               mat[grp[l], g] = 1;
            }
         }
         return mat;
      }

      public bool run() {
         // With no category design variable, or errorDf of 0 or less, the previous results are
         // kept and false is returned.
         bool ok =
             design != null &&
             design.countVariables(VariableType.design, LevelType.category) >= 1 &&
             this.errorDf > 0;
         bool res = ok;
         if (ok) {
            // reset all
            this.levelMeans = new System.Collections.Hashtable();
            this.cd = new System.Collections.Hashtable();
            this.sGroupCount = new System.Collections.Hashtable();
            this.sGroups = new System.Collections.Hashtable();

            // calculate means for all category variables
            int dcnt = design.countVariables(VariableType.design);
            for (int i = 0; i < dcnt; i++) {
               Variable var = design.getVariable(i);
               // A critical difference is stored for every design variable, not only category
               // ones. It depends on errorDf and the level count.
               cd[var] = CriticalDifference.get(this.errorDf, var.getLevelCount());
               if (var.getLeveltype() == LevelType.category) {
                  double[] means = new double[var.getLevelCount()];
                  double[] avgs = new double[var.getLevelCount()];
                  int[] count = new int[var.getLevelCount()];
                  for (int j = 0; j < var.getLevelCount(); j++) {
                     means[j] = 0;
                     count[j] = 0;
                  }
                  DisplayMode displayMode = design.getDisplayMode();
                  for (int r = 0; r < design.getRunCount(); r++) {
                     Run srun = design[r];
                     // After reversal, comb is indexed by the design variable position i.
                     double[] comb = Toolkit.reverse(srun.getCombination());
                     int index = (int)comb[i];
                     // A level index of -1 is counted as level 0.
                     if (index == -1) {
                        index = 0;
                     }
                     // Responses are summed here and divided by the count below. A level with a
                     // count of 0 gets 0/0 = NaN as its average.
                     means[index] += srun.getResponse(this.responseIndex);
                     count[index]++;
                  }
                  for (int k = 0; k < var.getLevelCount(); k++) {
                     avgs[k] = means[k] / count[k];
                  }
                  this.levelMeans[var] = avgs;
                  // Groups must be made after both levelMeans and cd hold entries for var, since
                  // makeSignificanceGroups reads both.
                  this.makeSignificanceGroups(var);
               }
            }
         }
         return res;
      }
   }
}
