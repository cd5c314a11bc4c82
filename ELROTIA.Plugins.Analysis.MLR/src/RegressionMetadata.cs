using System.Collections.Generic;
using System.Text;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// The settings a regression result keeps so that its dialog can recalculate it (the keys the
    /// dialogs read back from recalculateMetadata) and so that predictions find the ranges and
    /// pretreatments of the model.
    /// </summary>
    public static class RegressionMetadata
    {
        public static void Add(IResult result, IMatrix x, IMatrix y, IMatrix xTest, IMatrix yTest, string crossValType,
            int jkPCs, int uncertaintyTest, bool identifyOutliers, StringBuilder originalRange, StringBuilder mappedRange,
            string registeredPretreatments)
        {
            result.SetMetadata("samples", x.GetKeepOut(0));
            result.SetMetadata("xvars", x.GetKeepOut(1));
            result.SetMetadata("yvars", y.GetKeepOut(1));
            if (xTest != null) result.SetMetadata("xorgvars", xTest.GetKeepOut(1));
            if (yTest != null) result.SetMetadata("yorgvars", yTest.GetKeepOut(1));
            result.SetMetadata("crossvaltype", crossValType);
            // The dialogs restore the uncertainty test from this key: the factor count, -1 for the
            // optimal one.
            if (uncertaintyTest == 1) result.SetMetadata("uncertaintytest", jkPCs.ToString());
            result.SetMetadata("identifyoutliers", identifyOutliers ? "true" : "false");
            if (originalRange != null) result.SetMetadata("originalrange", originalRange.ToString());
            if (mappedRange != null) result.SetMetadata("mappedrange", mappedRange.ToString());
            // Pretreatment settings of X travel with the model.
            Dictionary<string, string> all = x.GetAllMetadata();
            foreach (string key in all.Keys)
            {
                if (key.Contains("pretreat")) result.SetMetadata(key, all[key]);
            }
            result.SetMetadata("pretreatregistered", registeredPretreatments);
        }
    }
}
