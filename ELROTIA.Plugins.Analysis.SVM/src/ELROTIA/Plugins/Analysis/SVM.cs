/*
 * Trains a Support Vector Machine as an analysis plugin. Analyze shows a configuration dialog and
 * packs its matrices and command line into a Params value. It then runs Compute on a worker thread
 * and pumps UI messages until the thread ends or the host's Escape-key filter reports a cancel.
 * The worker stores its result in the shared resAn field, which Analyze reads after the wait. A
 * cancel returns a result holding one warnings matrix, and a finished run adds an origin report,
 * ranges and pretreatment metadata to the trained result.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Drawing;
using Oblevex;

namespace ELROTIA.Plugins.Analysis
{
    public class SVM : IAnalysis, IPlugin
    {
        /// <summary>
        /// Host application set by Initialize; Analyze and Compute both call into it, so Initialize
        /// must run first.
        /// </summary>
        IApplication app = null;
        /// <summary>
        /// Assigned by Compute on the worker thread and read by Analyze after the wait loop;
        /// Terminate clears it.
        /// </summary>
        IResult resAn;

        #region IPlugin Member

        public string GetShortName()
        {
            return "Support Vector Machine";
        }

        public string GetDescription()
        {
            return "Builds an SVM model";
        }

        public string GetMenuText()
        {
            return "Support &Vector Machine Classification...";
        }

        public string GetHintText()
        {
            return "Build a Support Vector Machine based classification model";
        }

        /// <summary>
        /// Stores the host and always reports success.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Drops the last trained result so it is no longer referenced.
        /// </summary>
        public void Terminate()
        {
            resAn = null;
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return Properties.Resources.SVM_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion

        #region IAnalysis Member

        /// <summary>
        /// Returns null when the dialog is not confirmed, or when no cancel occurred and resAn is
        /// null after the wait.
        /// </summary>
        public IResult Analyze(Dictionary<string, string> parameter)
        {
            using (SVMDialog dlg = new SVMDialog(app))
            {
                // The thread is created before the dialog but started only on OK; a cancelled
                // dialog leaves it unstarted.
                Thread newThread = new Thread(new ParameterizedThreadStart(Compute));

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The filter is fetched before training starts so Escape presses during
                    // training set bCanceled; it is released once the wait loop ends.
                    KeyMessageFilter escFilter = app.GetEscKeyFilter();
                    Params p;
                    p.x = dlg.X;
                    p.y = dlg.Y;
                    p.xIncluingKeepOuts = dlg.XIncluingKeepOuts;
                    p.weights = dlg.XWeightsMatrix;
                    p.cmdline = dlg.CmdLine;
                    p.isClassifier = dlg.IsClassifier;

                    DateTime timeStart = DateTime.Now;
                    newThread.Start(p);

                    // DoEvents keeps the UI responsive and lets the filter see key presses, while
                    // Join(0) polls the worker without blocking; the loop exits on whichever of
                    // cancel or thread completion comes first.
                    do
                    {
                        Application.DoEvents();
                    }
                    while (!escFilter.bCanceled && !newThread.Join(0));
                    app.ReleaseEscKeyFilter();

                    try
                    {
                        // Only a still-running worker, which after the loop means a cancel, is
                        // aborted; any exception raised by the abort is swallowed.
                        if (!newThread.Join(0))
                        {
                            newThread.Abort();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    DateTime timeEnd = DateTime.Now;

                    // A cancel takes precedence even if training also finished, producing a
                    // failure result with a 1x1 string matrix shown in the grid editor.
                    if (escFilter.bCanceled)
                    {
                        IResult result = new Result("SVM");
                        result.SetMetadata("status", "failure");

                        IMatrix matrix = new Matrix("Warnings", DataType.STRING, new long[] { 1, 1 });
                        matrix.SetElement("Computation aborted", new long[] { 0, 0 });
                        matrix.SetMetadata("viewer", "grideditor");
                        matrix.SetMetadata("type", "warnings");

                        Node node = new Node(matrix);
                        result.AddChildNode(result.GetRootNode(), node);

                        return result;
                    }
                    else if (resAn != null)
                    {
                        string strVar = "Support Vector Machine";
                        strVar += "\r\n" + dlg.info;
                        if(dlg.chkCrossVal.Checked) 
                        {
                            // The accuracy string is parsed with the invariant culture and
                            // reformatted with at most four decimals, so "93.33333" becomes
                            // "93.3333 %".
                            string cv = resAn.GetMetadata("accuracy");
                            float f = float.Parse(cv, CultureInfo.InvariantCulture);
                            cv = string.Format("{0:0.####} %", f);
                            strVar += "\r\n" + "  Cross-validation accuracy: " + cv + "\r\n";
                        }
                        string records;
                        // Without rowrange metadata the whole row span is reported, e.g. 50 rows
                        // gives "1-50"; the three blocks below follow the same rule.
                        if (dlg.X.GetMetadata("rowrange") == null)
                            records = string.Format("1-{0}", dlg.X.GetSize(0));
                        else
                            records = dlg.X.GetMetadata("rowrange");

                        string variables;
                        if (dlg.X.GetMetadata("colrange") == null)
                            variables = string.Format("1-{0}", dlg.X.GetSize(1));
                        else
                            variables = dlg.X.GetMetadata("colrange");

                        string recordsY;
                        if (dlg.Y.GetMetadata("rowrange") == null)
                            recordsY = string.Format("1-{0}", dlg.Y.GetSize(0));
                        else
                            recordsY = dlg.Y.GetMetadata("rowrange");

                        string variablesY;
                        if (dlg.Y.GetMetadata("colrange") == null)
                            variablesY = string.Format("1-{0}", dlg.Y.GetSize(1));
                        else
                            variablesY = dlg.Y.GetMetadata("colrange");

                        string dataTypeX = string.Empty;
                        string dataTypeY = string.Empty;
                        dataTypeX = dlg.X.GetMetadata("datatype");
                        dataTypeY = dlg.Y.GetMetadata("datatype");
                        // Only the exact lowercase value "spectra" is labelled Spectra; null or
                        // any other value becomes Non-spectra.
                        if (dataTypeX != null && dataTypeX == "spectra")
                            dataTypeX = "Spectra";
                        else
                            dataTypeX = "Non-spectra";
                        if (dataTypeY != null && dataTypeY == "spectra")
                            dataTypeY = "Spectra";
                        else
                            dataTypeY = "Non-spectra";

                        String strDataX = string.Empty;
                        String strDataY = string.Empty;

                        // When X has a parent matrix, the parent's name is reported instead of X's
                        // own.
                        if (dlg.X.GetParentMatrix() != null)
                            strDataX = dlg.X.GetParentMatrix().GetName();
                        else
                            strDataX = dlg.X.GetName();

                        if (dlg.Y.GetParentMatrix() != null)
                            strDataY = dlg.Y.GetParentMatrix().GetName();
                        else
                            strDataY = dlg.Y.GetName();

                        strVar += "\r\nRaw data used: " + "\r\n";
                        strVar += "\r\n   Descriptors: ";
                        strVar += "\r\n       Name: " + strDataX;
                        strVar += "\r\n       Type: " + dataTypeX + " data";
                        strVar += "\r\n       Size: " + dlg.X.GetSize(0) + " samples, " + dlg.X.GetSize(1) + " variables";
                        strVar += "\r\n       Sample set: " + records;
                        strVar += "\r\n       Variable set: " + variables;
                        strVar += "\r\n       Samples kept out: " + dlg.X.GetMetadata("rowkeepout");
                        strVar += "\r\n       Variables kept out: " + dlg.X.GetMetadata("columnkeepout");
                        strVar += "\r\n       Weights :" + dlg.xWeightsText + "\r\n";
                        strVar += "\r\n   Category: ";
                        strVar += "\r\n       Name: " + strDataY;
                        strVar += "\r\n       Type: " + dataTypeY + " data";
                        strVar += "\r\n       Size: " + dlg.Y.GetSize(0) + " samples, " + dlg.Y.GetSize(1) + " variables";
                        strVar += "\r\n       Sample set: " + recordsY;
                        strVar += "\r\n       Variable set: " + variablesY;
                        strVar += "\r\n       Samples kept out: " + dlg.Y.GetMetadata("rowkeepout");
                        strVar += "\r\n       Variables kept out: " + dlg.Y.GetMetadata("columnkeepout") + "\r\n";

                        // The span runs from just before the thread started to after the wait and
                        // any abort, so it includes UI wait time; "Created" uses a fresh
                        // timestamp.
                        TimeSpan timeUsed = timeEnd - timeStart;

                        strVar += "\r\n" + "Created: " + DateTime.Now;
                        strVar += "\r\n" + "Computation time: " + timeUsed.ToString();
                        resAn.SetMetadata("origin", strVar);
                        resAn.SetMetadata("originalrange", dlg.originalRange.ToString());
                        resAn.SetMetadata("mappedrange", dlg.mappedRange.ToString());

                        // Every X metadata key containing "pretreat", matched as a case-sensitive
                        // substring, is copied onto the result.
                        Dictionary<string, string> allPrtMetadata = dlg.X.GetAllMetadata();
                        foreach (string s in allPrtMetadata.Keys)
                            if (s.Contains("pretreat"))
                                resAn.SetMetadata(s, allPrtMetadata[s]);

                        resAn.SetMetadata("pretreatregistered", dlg.RegisteredPretreatments);

                        return resAn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Snapshot of dialog values handed to the worker as its single object argument; being a
        /// struct, it is boxed as a copy when passed to Start.
        /// </summary>
        private struct Params
        {
            public IMatrix x;
            public IMatrix y;
            public IMatrix weights;
            public string cmdline;
            public IMatrix xIncluingKeepOuts;
            public bool isClassifier;
        } 

        /// <summary>
        /// Runs on the worker thread: unboxes Params, trains through SVMWrapper using the
        /// application path, and stores the outcome in resAn, framing the work with status bar
        /// messages.
        /// </summary>
        private void Compute(Object arg)
        {
            Params p = (Params)arg;
            app.SetStatusBarText("Training SVM", 0);

            // An exception from training leaves resAn null, so Analyze adds no result.
            try
            {
                Oblevex.SVMWrapper m = new Oblevex.SVMWrapper(app.GetPath());
                resAn = m.TrainSVM(p.x, p.y, p.weights, p.isClassifier, p.cmdline, p.xIncluingKeepOuts);
            }
            catch (Exception)
            {
            }

            // Also reached after a training exception, since the catch swallows it; an abort
            // landing inside the try skips this line, because ThreadAbortException is re-raised at
            // the end of the catch block.
            app.SetStatusBarText("Computation ended", 0);
        }

        #endregion
    }
}
