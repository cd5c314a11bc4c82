/*
 * Decides whether a file extension is one of a fixed set of accepted extensions, held in a static
 * list that is filled on the first check and reused by every later call.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Plugins.Input
{
    public static class FileExtensions
    {

        /// <summary>
        /// Shared by all calls; it stays empty until the first check fills it, and nothing here
        /// clears it afterward.
        /// </summary>
        private static List<string> lstExt = new List<string>();
        public static bool IsValidExtionsion(string ext)
        {
            LoadExt();

            // Exact, case-sensitive match that includes the leading dot: ".00D" passes, while
            // ".00d" or "00D" fails, and a null argument returns false.
            if (lstExt.Contains(ext))
            {
                return true;
            }

            return false;
        }
        private static void LoadExt()
        {

            // This count guard fills the list only once, so repeated checks don't append duplicate
            // entries.
            if (lstExt.Count == 0)
            {
                // The order of entries doesn't matter, because Contains does a linear scan over
                // the whole list.
                lstExt.Add(".00D");
                lstExt.Add(".01D");
                lstExt.Add(".02D");
                lstExt.Add(".03D");
                lstExt.Add(".04D");
                lstExt.Add(".05D");
                lstExt.Add(".06D");
                lstExt.Add(".07D");
                lstExt.Add(".60D");
                lstExt.Add(".61D");
                lstExt.Add(".62D");
                lstExt.Add(".63D");
                lstExt.Add(".70D");
                lstExt.Add(".10D");
                lstExt.Add(".11D");
                lstExt.Add(".12D");
                lstExt.Add(".20D");
                lstExt.Add(".21D");
                lstExt.Add(".30D");
                lstExt.Add(".31D");
                lstExt.Add(".40D");
                lstExt.Add(".41D");
                lstExt.Add(".42D");
                lstExt.Add(".43D");
                lstExt.Add(".44D");
                lstExt.Add(".50D");
                lstExt.Add(".51D");
                lstExt.Add(".32D");
                lstExt.Add(".29D");
                lstExt.Add(".10M");
                lstExt.Add(".11M");
                lstExt.Add(".12M");
                lstExt.Add(".20M");
                lstExt.Add(".21M");
                lstExt.Add(".30M");
                lstExt.Add(".31M");
                lstExt.Add(".40M");
                lstExt.Add(".41M");
                lstExt.Add(".42M");
                lstExt.Add(".43M");
                lstExt.Add(".44M");
                lstExt.Add(".50M");
                lstExt.Add(".51M");
                lstExt.Add(".32M");
                lstExt.Add(".29M");
            }

        }
    }
}
