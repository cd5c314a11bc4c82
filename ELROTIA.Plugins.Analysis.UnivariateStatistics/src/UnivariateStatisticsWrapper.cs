/*
 * Runs the native univariatestat routine on a matrix and packages its output as a result tree. The
 * constructor loads corenumeric.dll from a given folder. UnivariateStatistics converts the input
 * to a TMatrix, preallocates the output buffers, times the native call and, when it returns 0,
 * adds two branches: "Raw data" holds a read-only copy of the original matrix, and "Results" holds
 * the statistics table and, if requested, the correlation matrix. A text summary of the input and
 * the timing is stored as the result's "origin" metadata.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
using Node = ELROTIA.Interfaces.Node;


namespace ELROTIA.Plugins.Analysis
{
    public class UnivariateStatisticsWrapper
    {
        private IntPtr library;


        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto,
              SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string dllname);

        /// <summary>
        /// A return of 0 means success; the wrapper treats any other value as failure and adds no
        /// nodes.
        /// </summary>
        [DllImport("corenumeric.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int univariatestat(TMatrix X, TMatrix UStat, bool calcCorr,TMatrix tCorr);

        public UnivariateStatisticsWrapper(string path)
        {

            // Loads the library by full path from the host folder before univariatestat is first
            // called.
            string dllpath = path + System.IO.Path.DirectorySeparatorChar + "corenumeric.dll";
            library = LoadLibrary(dllpath);
        }

        /// <summary>
        /// OrigX is the selection with its kept-out rows and columns, and X is the same selection
        /// with them removed. Only X is passed to native code.
        /// </summary>
        public IResult UnivariateStatistics(IMatrix OrigX, IMatrix X, bool calcCorr)
        {
            IResult result = new Result("Descriptive Statistics");
            result.GetRootNode().Item = result; //Root item in tree is result
            result.SetMetadata("modeltype", "statistics");
            result.SetMetadata("viewer", "statisticsviewer");
            // Stored as "True" or "False", which the dialog reads back case-insensitively when
            // recalculating.
            result.SetMetadata("calccorr", calcCorr.ToString());
            TMatrix tmpX = Matrix.ConvertIMatrixToTMatrix(X);

            IMatrix StatData;
            // There is one row per statistic, 13 in all, matching the 13 row headers set below,
            // and one column per variable of X.
            TMatrix t_StatData = Matrix.AllocateTMatrix(13, X.GetSize(1));
            t_StatData.id = 1;

            IMatrix CorrData;
            // Allocated square, variables by variables, even when calcCorr is false; it is only
            // read when calcCorr is true.
            TMatrix t_CorrData = Matrix.AllocateTMatrix(X.GetSize(1), X.GetSize(1));
            t_CorrData.id = 2;


            // The timestamps bracket only the native call, so the reported computation time
            // excludes building the tree.
            DateTime computationStart = System.DateTime.Now;
            //Univariate statistic
            int ret = univariatestat(tmpX, t_StatData, calcCorr, t_CorrData);
            DateTime computationEnd = System.DateTime.Now;

            // On a nonzero return the result still carries the metadata set above but has no child
            // nodes.
            if (ret == 0)
            {
                Node RootX = new Node();
                RootX.Name = "Raw data";
                RootX.Item = null;
                result.AddChildNode(result.GetRootNode(), RootX);

                IMatrix X2 = OrigX.Clone();
                // The internal name "x" is how the dialog's recalculation path finds this matrix
                // through GetMatrix("x").
                X2.SetName("X", "x");
                string origin = "Name : " + X2.GetName() + System.Environment.NewLine +
                                        "Size : " + X2.GetSize(0).ToString() + " X " + X2.GetSize(1).ToString() + System.Environment.NewLine +
                                        "Created : " + System.DateTime.Now.ToString();
                X2.SetMetadata("origin", origin);
                X2.SetEditable(false);
                Node xnode = new Node(X2);
                result.AddChildNode(RootX, xnode);

                // Create a results folder
                Node Results = new Node();
                Results.Name = "Results";
                Results.Item = null;
                result.AddChildNode(result.GetRootNode(), Results);

                StatData = Matrix.ConvertTMatrixToIMatrix(t_StatData);
                StatData.SetName("Statistics", "Statistics");
                // Column headers come from X, not OrigX, because the statistics have one column
                // per variable left after keepouts are removed.
                Matrix.CopyColumnHeaders(X, StatData);
                StatData.SetHeaders(0, 0, new string[] { "# of Missing", "Mean", "Max", "Min", "Range", "Std Deviation", "Variance", "RMS", "Skewness", "Kurtosis", "Median", "Q1", "Q3" });
                StatData.SetEditable(false);
                Node StatNode = new Node(StatData);
                result.AddChildNode(Results, StatNode);

                if (calcCorr == true)
                {
                    CorrData = Matrix.ConvertTMatrixToIMatrix(t_CorrData);
                    CorrData.SetName("Variable Correlations", "correlation");
                    CorrData.SetEditable(false);
                    CorrData.SetMetadata("numformat", "0.####");
                    Matrix.CopyColumnHeaders(X, CorrData);
                    // The correlation matrix is variables by variables, so X's column headers
                    // label both axes.
                    Matrix.CopyColtoRowHeaders(X, CorrData);
                    Node CorrDataNode = new Node(CorrData);
                    result.AddChildNode(Results, CorrDataNode);
                }

                string summary = "Univariate statistical summary";
                string rowrange, colrange;
                string type = string.Empty;
                string rawDataName = string.Empty;
                // Without range metadata the whole matrix is reported; for example, a 20-row
                // matrix gives "1-20".
                if (OrigX.GetMetadata("rowrange") == null)
                    rowrange = string.Format("1-{0}", OrigX.GetSize(0).ToString());
                else
                    rowrange = OrigX.GetMetadata("rowrange");
                if (OrigX.GetMetadata("colrange") == null)
                    colrange = string.Format("1-{0}", OrigX.GetSize(1).ToString());
                else
                    colrange = OrigX.GetMetadata("colrange");

                type = OrigX.GetMetadata("datatype");
                // Only the exact lowercase value "spectra" is reported as spectra, and a missing
                // or different value becomes Non-spectra.
                if (type != null && type == "spectra")
                    type = "Spectra";
                else
                    type = "Non-spectra";

                rawDataName = string.Empty;
                // A selection cut from a larger matrix is reported under its parent's name.
                if (OrigX.GetParentMatrix() != null)
                    rawDataName = OrigX.GetParentMatrix().GetName();
                else
                    rawDataName = OrigX.GetName();

                summary += System.Environment.NewLine + "Raw data used: ";
                summary += System.Environment.NewLine + "       Name: " + rawDataName;
                summary += System.Environment.NewLine + "       Type: " + type + " data";
                summary += System.Environment.NewLine + "       Size: " + OrigX.GetSize(0) + " samples, " + OrigX.GetSize(1) + " variables";
                summary += System.Environment.NewLine + "       Sample set: " + rowrange;
                summary += System.Environment.NewLine + "       Variable set: " + colrange;
                // If the keepout metadata is absent, string concatenation treats null as empty and
                // the line ends after its label.
                summary += System.Environment.NewLine + "       Samples kept out: " + OrigX.GetMetadata("rowkeepout");
                summary += System.Environment.NewLine + "       Variables kept out: " + OrigX.GetMetadata("columnkeepout") + System.Environment.NewLine;

                TimeSpan duration = computationEnd - computationStart;

                summary += System.Environment.NewLine + "Created: " + System.DateTime.Now;
                summary += System.Environment.NewLine + "Computation time: " + duration.ToString();

                result.SetMetadata("origin", summary);
            }

            return result;
        }
    }
}
