/*
 * Builds the discriminant model from the dialog's data and returns it as a result tree. Analyze
 * weights the descriptors and maps Y's category codes to dense class indices. It then checks class
 * sizes, forms class means and covariances, and factors them with Cholesky and
 * InverseFromCholesky; a null factor becomes a Failure result. The native corenumeric routines are
 * called in the order Init, SetPooledCovInv, LoadModel, PredictEx, Terminate, so the prediction
 * runs against the model just loaded. Its predictions for the training rows become the confusion
 * matrix. Every stored matrix is narrowed to float.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Linear Discriminant Analysis on the Analyze menu: frmLDA collects the descriptors X, the
    /// category column Y, weights, method and priors; the model is the class means, the pooled
    /// covariance (n - g denominator) and its inverse, per class inverse covariances (the pooled one
    /// for the linear and Mahalanobis methods) with the squared diagonals of their Cholesky factors,
    /// the priors and the class labels, under the names LDAClassify loads ("modeltype" lda). The
    /// training samples are classified with the model (native LDA_*) for the confusion matrix.
    /// </summary>
    public class LDA : IAnalysis, IPlugin
    {
        /// <summary>
        /// Host set by Initialize; Analyze and Failure use it for the dialog, the status bar and
        /// refreshing, so Initialize must run before Analyze.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Native routines in corenumeric.dll; each TMatrix crosses as its sequential fields: id,
        /// sizes and data pointer.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int LDA_Init();
        [DllImport("corenumeric.dll")]
        private static extern void LDA_Terminate();
        /// <summary>
        /// method is the dialog's method index: 0 linear, 1 quadratic, 2 Mahalanobis, as the origin
        /// text names them.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int LDA_PredictEx(TMatrix X, TMatrix Y, uint method);
        [DllImport("corenumeric.dll")]
        private static extern int LDA_LoadModel(TMatrix rinv, TMatrix mean, TMatrix prior, TMatrix rsq, TMatrix labels);
        [DllImport("corenumeric.dll")]
        private static extern int LDA_SetPooledCovInv(TMatrix rinv);

        /// <summary>
        /// Returns null when the dialog is cancelled, a Failure result when the data cannot give a
        /// model, and otherwise the model with Raw data and Results nodes.
        /// </summary>
        public IResult Analyze(Dictionary<string, string> parameter)
        {
            using (frmLDA dlg = new frmLDA(app))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return null;
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Performing Linear Discriminant Analysis, please wait...", 0);
                app.Refresh();

                IMatrix x = dlg.X;
                int n = (int)x.GetSize(0), p = (int)x.GetSize(1);
                // Each element is multiplied by its column's weight from row 0 of the weights
                // matrix, or by 1 without one; this weighted X is what the model and the training
                // predictions use.
                double[,] X = new double[n, p];
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < p; j++)
                        X[i, j] = Convert.ToDouble(x.GetElement(i, j)) * (dlg.XWeightsMatrix == null ? 1.0 : Convert.ToDouble(dlg.XWeightsMatrix.GetElement(0, j)));

                // Classes: the category positions present in Y, in the order of Y's category list.
                List<Category> categories = null;
                int[] codes = null;
                // categories is Y's category list, and codes holds for each sample the position of
                // its category in that list.
                dlg.Y.GetCategory(0, ref categories, ref codes);
                List<int> classes = new List<int>();
                for (int c = 0; c < categories.Count; c++)
                    if (Array.IndexOf(codes, c) >= 0)
                        classes.Add(c);
                // Example: categories A, B, C with only codes 0 and 2 used give classes [0, 2] and
                // g = 2, and a sample with code 2 gets cls 1; labels keep the category positions
                // while the arrays stay g wide.
                int g = classes.Count;
                int[] cls = new int[n];
                int[] count = new int[g];
                for (int i = 0; i < n; i++)
                {
                    cls[i] = classes.IndexOf(codes[i]);
                    count[cls[i]]++;
                }

                // Each class needs a covariance of its own for the quadratic method (more samples
                // than variables) and at least two samples otherwise.
                int needed = dlg.method == 1 ? p + 1 : 2;
                // Example of needed: p = 3 with the quadratic method needs 4 samples per class,
                // while linear or Mahalanobis needs 2 whatever p is.
                if (g < 2)
                    return Failure("LDA needs at least two classes");
                for (int k = 0; k < g; k++)
                    if (count[k] < needed)
                        return Failure("Class \"" + categories[classes[k]].Label + "\" has too few samples (" + count[k] + "); " +
                            (dlg.method == 1 ? "quadratic DA needs more samples than variables in each class" : "each class needs at least 2 samples"));

                // Each sample adds X / count to its class mean, so every mean is complete after
                // the single pass.
                double[,] means = new double[g, p];
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < p; j++)
                        means[cls[i], j] += X[i, j] / count[cls[i]];
                double[][,] cov = new double[g][,];
                double[,] pooled = new double[p, p];
                for (int k = 0; k < g; k++)
                    cov[k] = new double[p, p];
                // One pass fills both the per-class covariances (count - 1 denominator) and the
                // pooled one; e.g. n = 10 samples in g = 2 classes divides each pooled cross
                // product by 8.
                for (int i = 0; i < n; i++)
                    for (int a = 0; a < p; a++)
                        for (int b = 0; b < p; b++)
                        {
                            double s = (X[i, a] - means[cls[i], a]) * (X[i, b] - means[cls[i], b]);
                            cov[cls[i]][a, b] += s / (count[cls[i]] - 1);
                            pooled[a, b] += s / (n - g);
                        }

                // The pooled factor is needed for every method: it is the model matrix for linear
                // and Mahalanobis and is stored as Pooled CovInv in all cases.
                double[,] pooledL = Cholesky(pooled);
                if (pooledL == null)
                    return Failure("The pooled covariance matrix is singular: more samples than classes plus variables, and no constant or collinear variables, are needed");
                double[,] pooledInv = InverseFromCholesky(pooledL);

                // covInv is p x p x g with class k in plane k; rsq is g x p, and the product along
                // row k equals the determinant of that class's covariance.
                IMatrix covInv = new Matrix("CovInv", DataType.Double, p, p, g);
                IMatrix rsq = new Matrix("Diagonal Rsqs", DataType.Double, g, p);
                for (int k = 0; k < g; k++)
                {
                    // Linear and Mahalanobis put the pooled factor and inverse into every plane;
                    // only the quadratic method (1) factors each class's own covariance.
                    double[,] L = pooledL, inv = pooledInv;
                    if (dlg.method == 1)
                    {
                        L = Cholesky(cov[k]);
                        if (L == null)
                            return Failure("The covariance matrix of class \"" + categories[classes[k]].Label + "\" is singular");
                        inv = InverseFromCholesky(L);
                    }
                    for (int a = 0; a < p; a++)
                    {
                        rsq.SetElement((float)(L[a, a] * L[a, a]), k, a);
                        for (int b = 0; b < p; b++)
                            covInv.SetElement((float)inv[a, b], a, b, k);
                    }
                }

                IMatrix mean = ToMatrix(means, "Mean");
                IMatrix pooledCovInv = ToMatrix(pooledInv, "Pooled CovInv");
                IMatrix prior = new Matrix("Prior probabilities", DataType.Double, 1, g);
                IMatrix labels = new Matrix("Labels", DataType.Double, 1, g);
                string[] names = new string[g];
                for (int k = 0; k < g; k++)
                {
                    // calcPrior 1 gives priors proportional to class size, e.g. 6 of 10 samples
                    // gives 0.6; any other value gives 1/g each.
                    prior.SetElement((float)(dlg.calcPrior == 1 ? (double)count[k] / n : 1.0 / g), 0, k);
                    labels.SetElement((float)classes[k], 0, k);
                    names[k] = categories[classes[k]].Label;
                }

                // The training samples classified with the model give the confusion matrix.
                IMatrix weighted = ToMatrix(X, "X");
                // Terminate follows PredictEx before ret is checked, so it also runs when the
                // prediction fails.
                LDA_Init();
                LDA_SetPooledCovInv(Matrix.ConvertIMatrixToTMatrix(pooledCovInv));
                LDA_LoadModel(Matrix.ConvertIMatrixToTMatrix(covInv), Matrix.ConvertIMatrixToTMatrix(mean), Matrix.ConvertIMatrixToTMatrix(prior),
                    Matrix.ConvertIMatrixToTMatrix(rsq), Matrix.ConvertIMatrixToTMatrix(labels));
                // The output is n x (g + 1); only column g, the predicted label of each sample, is
                // read back.
                TMatrix classified = Matrix.AllocateTMatrix(n, g + 1);
                int ret = LDA_PredictEx(Matrix.ConvertIMatrixToTMatrix(weighted), classified, (uint)dlg.method);
                LDA_Terminate();
                if (ret != 0)
                    return Failure("LDA classification of the training samples failed");
                IMatrix fit = Matrix.ConvertTMatrixToIMatrix(classified);
                double[,] counts = new double[g, g];
                int correct = 0;
                for (int i = 0; i < n; i++)
                {
                    // The float label is rounded and mapped through classes to a class index;
                    // counts holds predicted classes as rows and actual classes as columns, e.g. a
                    // class-0 sample predicted as class 1 adds to counts[1, 0].
                    int k = classes.IndexOf((int)Math.Round(Convert.ToDouble(fit.GetElement(i, g))));
                    counts[k, cls[i]]++;
                    if (k == cls[i])
                        correct++;
                }
                IMatrix confusion = ToMatrix(counts, "Confusion");

                IResult result = new Result("LDA");
                result.SetMetadata("creator", GetType().FullName);
                result.SetMetadata("modeltype", "lda");
                result.SetMetadata("status", "success");
                result.SetMetadata("method", Convert.ToString(dlg.method));
                result.SetMetadata("prior", Convert.ToString(dlg.calcPrior));
                // Accuracy is the percentage of training samples predicted as their own class,
                // written in invariant culture so it always uses a dot.
                result.SetMetadata("accuracy", Convert.ToString(100.0 * correct / n, System.Globalization.CultureInfo.InvariantCulture));

                // Raw data keeps read-only copies of X including its keep-outs and of Y.
                Node raw = new Node("Raw data");
                result.AddChildNode(result.GetRootNode(), raw);
                IMatrix rawX = dlg.XIncludingKeepOuts.Clone();
                rawX.SetName("X", "x");
                rawX.SetEditable(false);
                result.AddChildNode(raw, new Node(rawX));
                IMatrix rawY = dlg.Y.Clone();
                rawY.SetName("Category", "y");
                rawY.SetEditable(false);
                result.AddChildNode(raw, new Node(rawY));

                Node res = new Node("Results");
                result.AddChildNode(result.GetRootNode(), res);
                // Header dimension 0 is rows, 1 columns, 2 planes: means get class names on rows
                // and X's column headers, covInv names its planes, rsq its rows.
                mean.SetHeaderCount(0, 1);
                mean.SetHeaders(0, 0, names);
                Matrix.CopyColumnHeaders(x, mean);
                covInv.SetHeaderCount(2, 1);
                covInv.SetHeaders(2, 0, names);
                rsq.SetHeaderCount(0, 1);
                rsq.SetHeaders(0, 0, names);
                // Prior, labels and confusion run one class per column; confusion also gets row
                // headers, predicted down and actual across.
                foreach (IMatrix m in new IMatrix[] { prior, labels, confusion })
                {
                    m.SetHeaderCount(1, 1);
                    m.SetHeaders(1, 0, names);
                }
                confusion.SetHeaderCount(0, 1);
                confusion.SetHeaders(0, 0, names);
                confusion.SetMetadata("rowUnit0", "Predicted");
                confusion.SetMetadata("colUnit0", "Actual");
                confusion.SetMetadata("numformat", "0");
                // Without weights, a row of p ones is stored, so the result always holds an X
                // Weights matrix.
                IMatrix weights = dlg.XWeightsMatrix != null ? dlg.XWeightsMatrix : new Matrix("X Weights", DataType.Double, 1, p);
                if (dlg.XWeightsMatrix == null)
                    for (int j = 0; j < p; j++)
                        weights.SetElement(1f, 0, j);
                weights.SetName("X Weights", "xweights");
                // Every result matrix is made read-only; weights is skipped by the renaming, so it
                // keeps xweights as its internal name.
                foreach (IMatrix m in new IMatrix[] { mean, pooledCovInv, covInv, prior, rsq, labels, confusion, weights })
                {
                    // LDAClassify reads each matrix by these names.
                    if (m != weights)
                        m.SetName(m.GetName(), m.GetName());
                    m.SetEditable(false);
                    result.AddChildNode(res, new Node(m));
                }

                result.SetMetadata("originalrange", dlg.originalRange.ToString());
                result.SetMetadata("mappedrange", dlg.mappedRange.ToString());
                // Metadata entries of X whose key contains pretreat are copied to the model
                // unchanged.
                Dictionary<string, string> xMetadata = x.GetAllMetadata();
                foreach (string key in xMetadata.Keys)
                    if (key.Contains("pretreat"))
                        result.SetMetadata(key, xMetadata[key]);
                result.SetMetadata("pretreatregistered", dlg.RegisteredPretreatments);
                // dlg.method indexes this name array, so it must be 0, 1 or 2.
                result.SetMetadata("origin", "Linear Discriminant Analysis" + Environment.NewLine + "Method: " +
                    new string[] { "Linear", "Quadratic", "Mahalanobis" }[dlg.method] + Environment.NewLine +
                    "Weights: " + dlg.xweightsText + Environment.NewLine + "Created: " + DateTime.Now);
                app.SetStatusBarText("Linear Discriminant Analysis completed", 0);
                return result;
            }
        }

        /// <summary>A model marked failed (LDAClassify offers none such) holding the reason as its warnings.</summary>
        private IResult Failure(string reason)
        {
            // Same creator and modeltype as a successful model, told apart only by status; the
            // warning is the root's only child, and the reason also blinks in the status bar.
            IResult result = new Result("LDA");
            result.SetMetadata("creator", GetType().FullName);
            result.SetMetadata("modeltype", "lda");
            result.SetMetadata("status", "failure");
            IMatrix warning = Matrix.CreateWarningMatrix(reason);
            result.AddChildNode(result.GetRootNode(), new Node(warning));
            app.SetStatusBarTextBlink(reason, 0);
            return result;
        }

        /// <summary>
        /// Copies the array element by element into a double-typed matrix, narrowing each value to
        /// float.
        /// </summary>
        private static IMatrix ToMatrix(double[,] a, string name)
        {
            IMatrix m = new Matrix(name, DataType.Double, a.GetLength(0), a.GetLength(1));
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    m.SetElement((float)a[i, j], i, j);
            return m;
        }

        /// <summary>Lower Cholesky factor of a symmetric matrix, or null when it is not positive definite.</summary>
        private static double[,] Cholesky(double[,] a)
        {
            // Column by column, the diagonal is what remains of a[j, j] after the earlier columns,
            // and the entries below it are solved from it. Example: [[4, 2], [2, 3]] gives L00 =
            // 2, L10 = 1, L11 = sqrt(3 - 1) = 1.414.
            int p = a.GetLength(0);
            // scale is the largest absolute diagonal; a pivot not above 1e-10 times it counts as
            // singular, and the negated test rejects NaN as well.
            double scale = 0;
            for (int i = 0; i < p; i++)
                scale = Math.Max(scale, Math.Abs(a[i, i]));
            double[,] L = new double[p, p];
            for (int j = 0; j < p; j++)
            {
                double d = a[j, j];
                for (int k = 0; k < j; k++)
                    d -= L[j, k] * L[j, k];
                if (!(d > 1e-10 * scale))
                    return null;
                L[j, j] = Math.Sqrt(d);
                for (int i = j + 1; i < p; i++)
                {
                    double s = a[i, j];
                    for (int k = 0; k < j; k++)
                        s -= L[i, k] * L[j, k];
                    L[i, j] = s / L[j, j];
                }
            }
            return L;
        }

        /// <summary>(L L')^-1 = L'^-1 L^-1.</summary>
        private static double[,] InverseFromCholesky(double[,] L)
        {
            // li is L^-1, found column by column by forward substitution; it is lower triangular,
            // so the product sum starts at max(a, b). With the Cholesky example, li00 = 0.5, li10
            // = -0.354 and li11 = 0.707 give 0.375, -0.25 and 0.5, i.e. [[3, -2], [-2, 4]] / 8.
            int p = L.GetLength(0);
            double[,] li = new double[p, p];
            for (int c = 0; c < p; c++)
                for (int i = c; i < p; i++)
                {
                    double s = i == c ? 1.0 : 0.0;
                    for (int k = c; k < i; k++)
                        s -= L[i, k] * li[k, c];
                    li[i, c] = s / L[i, i];
                }
            double[,] inv = new double[p, p];
            for (int a = 0; a < p; a++)
                for (int b = 0; b < p; b++)
                    for (int k = Math.Max(a, b); k < p; k++)
                        inv[a, b] += li[k, a] * li[k, b];
            return inv;
        }

        public string GetShortName()
        {
            return "LDA";
        }

        public string GetDescription()
        {
            return "Linear Discriminant Analysis";
        }

        public string GetMenuText()
        {
            return "&Linear Discriminant Analysis...";
        }

        public string GetHintText()
        {
            return "Builds a Linear Discriminant Analysis classification model";
        }

        /// <summary>
        /// Stores the host for Analyze and always reports success.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Nothing to refresh; the plugin holds only the host reference.
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public void Terminate()
        {
        }

        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// No icon; the host gets null.
        /// </summary>
        public Image GetIcon()
        {
            return null;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
    }
}
