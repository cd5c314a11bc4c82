/*
 * Trains a support vector machine through a native numeric library and packs its outputs into a
 * result tree. The constructor loads the library from a given folder. TrainSVM scales each X
 * column by its weight, converts both blocks to native matrices and calls Init, BuildModel,
 * GetModel, PredictCompare, GetConfusion and Terminate in that order. It then builds a "Data" node
 * holding copies of the inputs and a "Results" node with the support vectors, confusion matrix,
 * parameters, probabilities and predictions. When BuildModel fails, the result carries only
 * "failure" status metadata and no nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.IO;

namespace Oblevex
{
    /// <summary>
    /// Support Vector Machine Wrapper 
    /// </summary>
    public partial class SVMWrapper
    {
        #region Imports
        /// <summary>
        /// Loading the library by full path first lets the later imports, which name only the file,
        /// bind to the module already in the process.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string dllname);
        // TMatrix arguments go as the default for a formatted class, a pointer to the struct (Mono
        // marshals a class tagged UnmanagedType.Struct as a VARIANT, which the native side cannot read).
        [DllImport("corenumeric.dll", EntryPoint = "SVM_Init")]
        static extern int SVM_Init();
        /// <summary>
        /// The caller treats a return of 0 as success and reads numSVs and numCls afterwards to
        /// size every output matrix.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "SVM_BuildModel")]
        static extern UInt32 SVM_BuildModel(
            TMatrix X,
            TMatrix Y,
            [MarshalAs(UnmanagedType.LPStr)] String args,
            ref UInt32 numSVs,
            ref UInt32 numCls);
        [DllImport("corenumeric.dll", EntryPoint = "SVM_Terminate")]
        static extern void SVM_Terminate();
        /// <summary>
        /// The caller allocates every output matrix before this call, sizing it from the counts
        /// BuildModel reported.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "SVM_GetModel")]
        static extern UInt32 SVM_GetModel(
            TMatrix X,
            TMatrix model,
            TMatrix meta,
            TMatrix prob,
            TMatrix Ypred,
            ref float accuracy,
            ref float mse,
            ref float rsq,
            UInt32 nPred);
        /// <summary>
        /// Fills a numCls by numCls matrix that the caller allocates.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "SVM_GetConfusion")]
        static extern int SVM_GetConfusion(
            TMatrix conf);
        [DllImport("corenumeric.dll", EntryPoint = "SVM_PredictCompare")]
        static extern int SVM_PredictCompare(
            TMatrix X,
            TMatrix actualY,
            TMatrix predY);
        #endregion

        /// <summary>
        /// Constructor
        /// 
        /// Loads the DLL
        /// </summary>
        public SVMWrapper(string path)
        {
            // The folder is expected without a trailing separator, because one is always appended.
            string libname = path + Path.DirectorySeparatorChar + "corenumeric.dll";

            // The returned handle is not kept; the call only puts the module into the process
            // before the first import is used.
            LoadLibrary(libname);
        }
        
        
        /// <summary>
        /// Apply variable weights
        /// </summary>
        /// <param name="x">The independent variable matrix (X)</param>
        /// <param name="wght">The multivariate weights vector</param>
        /// <returns>An IMatrix with the variable weights applied</returns>
        IMatrix ApplyWeights(IMatrix x, IMatrix wght)
        {
            // Works on a clone, so the caller's X keeps its unweighted values.
            IMatrix weightedX = x.Clone();
            // Each column j is scaled by the weight in row 0, column j, so the weights need at
            // least as many columns as X. For example, row [2, 3] with weights [0.5, 1] becomes
            // [1, 3].
            for (int i = 0; i < x.GetSize(0); i++)
                for (int j = 0; j < x.GetSize(1); j++)
                    weightedX.SetElement(
                        (float)Convert.ToDouble(x.GetElement(new long[] { i, j })) *
                        (float)Convert.ToDouble(wght.GetElement(new long[] { 0, j })),
                        new long[] { i, j });
            return weightedX;
        }


        /// <summary>
        /// Transfer headers that are in the X matrix to the Y predicted matrix
        /// </summary>
        /// <param name="X">The independent variables</param>
        /// <param name="ipred">The Y matrix (predicted variables are placed here)</param>
        private void AddPredHeaders(IMatrix X, IMatrix ipred)
        {
            // Only row headers are copied, so each prediction keeps its sample label; with zero
            // header rows the prediction matrix is left unchanged.
            int headerCount = X.GetHeaderCount(0);
            if (headerCount > 0)
            {
                ipred.SetHeaderCount(0, headerCount);
                for (int i = 0; i < headerCount; i++)
                {
                    object[] buf = X.GetHeaders(0, i);
                    ipred.SetHeaders(0, i, buf);
                }
            }
        }
        /// <summary>
        /// Trains and applies the support vector machine model.
        /// </summary>
        /// <param name="X">The X matrix (independent block)</param>
        /// <param name="Y">The Y matrix (dependent block)</param>
        /// <param name="weights">The X weights matrix</param>
        /// <param name="isClassifier">True if the model is a Classification model</param>
        /// <param name="args">The argument string passed to the SVM library</param>
        /// <param name="xIncluingKeepOuts">The X matrix with keepouts in place</param>
        /// <returns>An IResult object</returns>
        public ELROTIA.Interfaces.IResult TrainSVM(ELROTIA.Interfaces.IMatrix X, ELROTIA.Interfaces.IMatrix Y,
            ELROTIA.Interfaces.IMatrix weights, bool isClassifier, string args, ELROTIA.Interfaces.IMatrix xIncluingKeepOuts)
        {
            // Both counts are filled by BuildModel and decide the shapes of the model, meta, prob
            // and conf matrices.
            UInt32 nSVs = 0;
            UInt32 numCls = 0;
            // Weights are applied before conversion, so the native model is trained and evaluated
            // on weighted X.
            TMatrix xtm = Matrix.ConvertIMatrixToTMatrix(ApplyWeights(X, weights), false);
            TMatrix ytm = Matrix.ConvertIMatrixToTMatrix(Y, false);
            // Init must come before BuildModel; its return value is not checked.
            SVM_Init();
            DateTime start = DateTime.Now;
            uint ret = SVM_BuildModel(xtm, ytm, args, ref nSVs, ref numCls);
            IResult result = new Result("SVM");
            DateTime end = DateTime.Now;
            if (ret == 0)
            {
                // One row per support vector; the column count is the number of X variables plus
                // numCls - 1. For example, 4 variables and 3 classes give 6 columns.
                TMatrix model = Matrix.AllocateTMatrix(nSVs, X.GetSize(1) + numCls - 1);
                // Nine rows, matching the nine row labels set on the parameters matrix below.
                TMatrix meta = Matrix.AllocateTMatrix(9, numCls);
                // One column per pair of classes: 3 classes give 3 columns and 4 classes give 6.
                // The three rows take the Rho, ProbA and ProbB labels.
                TMatrix prob = Matrix.AllocateTMatrix(3, numCls*(numCls-1)/2);
                // One predicted value for each sample row of X.
                TMatrix Ypred = Matrix.AllocateTMatrix(X.GetSize(0), 1);
                TMatrix conf = Matrix.AllocateTMatrix(numCls, numCls);
                float accuracy=0;
                float mse=0;
                float rsq=0;
                UInt32 nPred = (UInt32)X.GetSize(1);

                // Only GetModel's return decides success. The returns of PredictCompare and
                // GetConfusion are ignored, and Terminate runs after all outputs have been read.
                ret = SVM_GetModel(xtm, model, meta, prob, Ypred, ref accuracy, ref mse, ref rsq, nPred);
                SVM_PredictCompare(xtm, ytm, Ypred);
                SVM_GetConfusion(conf);
                SVM_Terminate();

                // When this second status is nonzero, control falls through to the final return,
                // and the result carries no status metadata.
                if (ret == 0)
                {
                    result.SetMetadata("modeltype", "svm");
                    result.SetMetadata("status", "success");
                    result.SetMetadata("creator", "ELROTIA.Plugins.Analysis.SVM");

                    // Invariant culture keeps '.' as the decimal separator whatever the machine's
                    // locale.
                    result.SetMetadata("accuracy", Convert.ToString(accuracy, System.Globalization.CultureInfo.InvariantCulture));

                    Node ndx = new Node();
                    ndx.Name = "Data";
                    ndx.Item = null;

                    // The data node shows X with keep-outs in place, while training used the X
                    // passed without them.
                    IMatrix xx = xIncluingKeepOuts.Clone();
                    xx.SetName("X", "x");
                    // The origin text records the matrix name, its rows by columns and the time it
                    // was created.
                    string oriorigin = "Name : " + xx.GetName() + Environment.NewLine +
                        "Size : " + xx.GetSize(0) + " X " + xx.GetSize(1) + Environment.NewLine +
                        "Created : " + DateTime.Now.ToString();
                    xx.SetMetadata("origin", oriorigin);
                    xx.SetEditable(false);
                    Node ynodex = new Node(xx);
                    ndx.AddChildNode(ynodex);

                    IMatrix yy = Y.Clone();
                    yy.SetName("Class", "y");
                    oriorigin = "Name : " + yy.GetName() + Environment.NewLine +
                        "Size : " + yy.GetSize(0) + " X " + yy.GetSize(1) + Environment.NewLine +
                        "Created : " + DateTime.Now.ToString();
                    yy.SetMetadata("origin", oriorigin);
                    yy.SetEditable(false);
                    Node ynodey = new Node(yy);
                    ndx.AddChildNode(ynodey);

                    // The caller's weights matrix is renamed and made read-only in place rather
                    // than cloned.
                    weights.SetName("X Weights", "xweights");
                    weights.SetEditable(false);

                    Node yweights = new Node(weights);
                    ndx.AddChildNode(yweights);

                    // The Data node must be attached before Results, so it comes first under the
                    // root.
                    result.AddChildNode(result.GetRootNode(), ndx);
                    // Save the model specific information in the result
                    result.GetRootNode().Item = result;

                    //------------------------------------------
                    // The Results node of the calibration tree
                    //------------------------------------------
                    Node nodeResults = new Node();
                    nodeResults.Name = "Results";

                    nodeResults.Children = new List<Node>();

                    //---------------------------------
                    // Support vectors
                    //---------------------------------
                    IMatrix imodel = Matrix.ConvertTMatrixToIMatrix(model, false);
                    imodel.SetName("Support vectors", "Support vectors");
                    imodel.SetEditable(false);
                      Node nodemodel = new Node(imodel);
                    nodeResults.Children.Add(nodemodel);

                    //---------------------------------
                    // Meta data
                    //---------------------------------
                    IMatrix imeta = Matrix.ConvertTMatrixToIMatrix(meta, false);
                    imeta.SetName("Parameters", "Parameters");
                    imeta.SetEditable(false);
                    // Number format "0" shows the confusion counts as whole numbers.
                    IMatrix iconf = Matrix.ConvertTMatrixToIMatrix(conf, false);
                    iconf.SetName("Confusion matrix", "Confusion");
                    iconf.SetEditable(false);
                    iconf.SetMetadata("numformat", "0");
                    Node nodeconf = new Node(iconf);
                    nodeResults.Children.Add(nodeconf);

                    List<Category> classCat = null;
                    int[] classN = null;
                    // The class categories of Y supply the labels. Their list is indexed by the
                    // numbers the model stores in its "Labels" row.
                    Y.GetCategory(0, ref classCat, ref classN);
                    // One header per parameters column, which is one per class.
                    string[] confmatheader = new string[imeta.GetSize(1)];

                    // Row 7 of the parameters matrix, labelled "Labels", holds each class's index
                    // into classCat. For example, values 2, 0, 1 give the labels of categories 2,
                    // 0 and 1. Every value must be a valid index.
                    for (int i = 0; i < confmatheader.Length; i++)
                        confmatheader[i] = classCat[Convert.ToInt16(imeta.GetElement(new long[] { 7, i }))].Label;

                    // The same label set goes on both dimensions, rows marked Predicted and
                    // columns marked Actual.
                    iconf.SetHeaderCount(0, 1);
                    iconf.SetHeaderCount(1, 1);

                    iconf.SetHeaders(0, 0, confmatheader);
                    iconf.SetHeaders(1, 0, confmatheader);
                    iconf.SetMetadata("rowUnit0", "Predicted");
                    iconf.SetMetadata("colUnit0", "Actual");

                    Node nodemeta = new Node(imeta);
                    // These nine labels line up with the nine rows allocated for meta.
                    string[] hdr = { "SVM type", "Kernel type", "Degree", "Gamma", "Coef0", "Classes", "SV count", "Labels", "Numbers" };
                    imeta.SetHeaders(0, 0, hdr);
                    nodeResults.Children.Add(nodemeta);

                    //---------------------------------
                    // Probability
                    //---------------------------------
                    IMatrix iprob = Matrix.ConvertTMatrixToIMatrix(prob, false);
                    iprob.SetName("Probabilities", "Probabilities");
                    string[] hdr2 = { "Rho", "ProbA", "ProbB" };
                    // The three labels name the three rows of the pairwise probability matrix.
                    iprob.SetHeaders(0, 0, hdr2);
                    iprob.SetEditable(false);
                    Node nodeprob = new Node(iprob);
                    nodeResults.Children.Add(nodeprob);

                    //---------------------------------
                    // Predicted Y values
                    //---------------------------------
                    IMatrix ipred = Matrix.ConvertTMatrixToIMatrix(Ypred, false);
                    ipred.SetName("Prediction", "Prediction");
                    // Row headers from the training X are copied, so each predicted value lines up
                    // with its sample.
                    AddPredHeaders(X, ipred);
                    // Set contents as a categorized vector
                    MakeIntoCategory(ipred, classCat);
                    ipred.SetEditable(false);
                    Node nodepred = new Node(ipred);
                    nodeResults.Children.Add(nodepred);

                    result.AddChildNode(result.GetRootNode(), nodeResults);

                    // On full success the result holds the Data node, then the Results node, under
                    // its root.
                    return result;
                }
            }
            else
            {
                // A failed BuildModel leaves the result with status metadata only. The converted
                // matrices are not used further, and Terminate is not called on this path.
                result.SetMetadata("modeltype", "svm");
                result.SetMetadata("status", "failure");
            }
            return result;
        }

    }
}
