/*
 * Adds a matrix transform to the host application. Initialize stores the host object.
 * ApplyTransform later passes that host, this class's full type name and its version to a modal
 * form. When the form closes with OK, its output matrix becomes the single root node of a result.
 * Initialize must run before ApplyTransform, or the form receives a null host.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class ComputeGeneral : ITransform, IPlugin
    {
        #region ITransform

        IApplication app;

        public ComputeGeneral()
            : base()
        {

        }

        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            string type, version;
            type = this.GetType().FullName;
            version = GetVersion();

            // Neither the input matrix nor the parameters reach the form. OutputMatrix is read
            // before the using block disposes the form.
            using (frmComputeGeneral frm = new frmComputeGeneral(app, type, version))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    Result result = new Result(frm.OutputMatrix.GetName());
                    Node node = new Node(frm.OutputMatrix);
                    result.AddRootNode(node);
                    return result;
                }
            }

            // Returned whenever the dialog closes with any result other than OK.
            return null;
        }

        public bool IsDimensionChanged()
        {
            return false;
        }

        public bool IsAutopretreatment()
        {
            return false;
        }

        public string GetShortName()
        {
            return "ComputeGeneral";
        }

        public string GetDescription()
        {
            return "Fill Row/Column based on calculation of other";
        }

        public string GetMenuText()
        {
            return "Compute &General...";
        }

        public string GetHintText()
        {
            return string.Empty;
        }

        #endregion

        #region IPlugin

        public bool Initialize(IApplication app)
        {
            // Used only by ApplyTransform.
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {

        }

        public void Terminate()
        {

        }

        public string GetVersion()
        {
            // This string is also what ApplyTransform hands to the form as its version.
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return Properties.Resources.compute_general_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion

    }
}
