/*
 * Declares a DOE analysis plugin for the host application, plus a plain holder for ANOVA fit
 * statistics. The host is expected to call Initialize first, which keeps the IApplication
 * reference. Analyze later passes that reference to the frmDOE dialog, which opens only when the
 * parameters ask for it, and returns the dialog's IResult on OK. The other interface members
 * return fixed text, a version string or an icon, or do nothing.
 */
using System.Collections.Generic;
using ELROTIA.Interfaces;
using ELROTIA.Components;
using XPeriment;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Carries one set of fit statistics as settable properties; no member computes or checks
    /// anything, so each value is whatever the caller stored.
    /// </summary>
    public class AnovaValues
    {
        private int methodused;
        private float r2;
        private float r2Adj;
        private float r2Pred;
        private float s;
        private float mean;
        private float cv;
        private float press;
        public int MethodUsed
        {
            set { methodused = value; }
            get { return methodused; }
        }

        public float R2
        {
            set { r2 = value; }
            get { return r2; }
        }

        public float R2Adj
        {
            set { r2Adj = value; }
            get { return r2Adj; }
        }

        public float R2Pred
        {
            set { r2Pred = value; }
            get { return r2Pred; }
        }

        public float S
        {
            set { s = value; }
            get { return s; }
        }

        public float MEAN
        {
            set { mean = value; }
            get { return mean; }
        }

        public float CV
        {
            set { cv = value; }
            get { return cv; }
        }

        public float PRESS
        {
            set { press = value; }
            get { return press; }
        }
    }

    public class DOE : IAnalysis, IPlugin
    {
        #region IAnalysis Members
        IApplication app;
        IResult res;
        /// <summary>
        /// The dialog opens only if the "showdialog" key holds exactly "true", compared
        /// case-sensitively. A missing key, any other value or a cancelled dialog all fall through
        /// to returning the res field.
        /// </summary>
        public IResult Analyze(Dictionary<string, string> parameter)
        {
            if (parameter.ContainsKey("showdialog") && parameter["showdialog"] != null &&
                parameter["showdialog"] == "true")
            {
                frmDOE frm = new frmDOE(app);
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return frm.GetResult();
                }
            }
            return res;
        }

        public string GetShortName()
        {
            return "DOE";
        }

        public string GetDescription()
        {
            return "Design of Experiment";
        }

        public string GetMenuText()
        {
            return "Analy&ze Design Matrix...";
        }
        public string GetHintText()
        {
            return "Analyze Design Matrix";
        }

        /// <summary>
        /// Always reports success. app stays null until this runs, and Analyze hands app to the
        /// dialog, so this call must come first.
        /// </summary>
        public bool Initialize(IApplication ap)
        {
            app = ap;

            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {

        }

        public void Terminate()
        {

        }
        #endregion
        #region IPlugin Members

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return ELROTIA.Plugins.Analysis.Properties.Resources.analyze_design_matrix_16;
        }
        #endregion

        #region IPlugin Member

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion
    }
}
