/*
 * Turns a two-dimensional numeric matrix into its transposed copy and returns it as a result with
 * a single root node, for the host application to show. The input's metadata is carried over, then
 * provenance and pretreatment entries are added. The application reference stored by Initialize is
 * used for auditing inside ApplyTransform, so Initialize must run first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Collections.Generic;
using ELROTIA.Plugins.Transform.Properties;

namespace ELROTIA.Plugins.Transform
{
    public class Transpose : ITransform, IPlugin
    {
        /// <summary>
        /// Set only by Initialize; ApplyTransform dereferences it when auditing.
        /// </summary>
        private IApplication app;
        public IResult ApplyTransform(IMatrix matrix, Dictionary<String, String> parameter)
        {
            // A null or non-2D input returns null silently; a 2D input with non-double data shows
            // an error box first and then also returns null.
            if (matrix != null && matrix.GetDimensionCount() == 2)
            {
                if (Matrix.IsDouble(matrix))
                {
                    Cursor.Current = Cursors.WaitCursor;
                    IMatrix outputMatrix = Matrix.Transpose(matrix);
                    outputMatrix.SetName(matrix.GetName() + "_Transposed");
                    //copy over only non-internal metadata from inputs
                    Dictionary<String,String> metadata = matrix.GetAllMetadata();
                    foreach (String key in metadata.Keys)
                    {
                        // Skips "internalname" in any letter case, so only that key is left out of
                        // the copy.
                        if (!key.Equals("internalname", StringComparison.CurrentCultureIgnoreCase))
                        {
                            outputMatrix.SetMetadata(key, metadata[key]);
                        }
                    }
                    // Set after the copy, so the input's own "source" and "creator" do not replace them.
                    outputMatrix.SetMetadata("source", matrix.GetInternalName());
                    outputMatrix.SetMetadata("creator", this.GetType().FullName);
                    // Runs after the name and the metadata copy: the origin text reads the output
                    // name, and the copied "numpretreat" gets overwritten here.
                    SetPretreatmentParams(matrix, outputMatrix);
                    // The result is named after the output matrix and holds that matrix as its
                    // only root node.
                    IResult outputResult = new Result(outputMatrix.GetName());
                    Node node = new Node(outputMatrix);
                    outputResult.AddRootNode(node);
                    app.Audit("Transposed \"" + matrix.GetName() + "\"");
                    // Restores the cursor set before the work, just before the successful return.
                    Cursor.Current = Cursors.Default;
                    return outputResult;
                }
                MessageBox.Show("The selection has non-numeric data. This data can not be transposed.",
                                   "Transpose", MessageBoxButtons.OK, MessageBoxIcon.Error);               
            }
           return null;
        }
        
        /// <summary>
        /// Reports true because rows and columns swap places.
        /// </summary>
        public bool IsDimensionChanged()
        {
            return true;
        }

        public bool IsAutopretreatment()
        {
            return false;
        }

        public String GetShortName()
        {
            return "Transpose";
        }

        public String GetDescription()
        {
            return "Transposes the matrix";
        }

        public String GetMenuText()
        {
            return "&Transpose";
        }

        public String GetHintText()
        {
            return "Transpose Matrix";
        }

        public Boolean Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<String, String> type)
        {
            //do nothing
        }

        public void Terminate()
        {
            //nothing to dispose or do here
        }

        public String GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return Resources.transpose_16;
        }

        /// <summary>
        /// Returns true whatever the parameters hold.
        /// </summary>
        public bool Activate(Dictionary<String, String> parameter)
        {
            //transpose always succeeds and has no donotactivate option
            return true;
        }

        //replicate pretreatment data and update pretreatment count for output matrix
        private void SetPretreatmentParams(IMatrix Inputmat, IMatrix outputMatrix)
        {
            Dictionary<String, String> metadata = Inputmat.GetAllMetadata();
            // Gives 1 when there is no "numpretreat" entry; "2" parses and becomes 3; unparseable
            // text makes TryParse set count to 0 and skip the increment, so the entry becomes
            // "pretreatment0".
            int count = 1;
            if (metadata != null && metadata.ContainsKey("numpretreat"))
                if (Int32.TryParse(metadata["numpretreat"], out count))
                    count = count + 1;

            outputMatrix.SetMetadata("numpretreat", count.ToString());
            string keyword = "pretreatment" + count.ToString();
            // ROWS and COLS are the input's sizes, taken before transposition: a 3 by 5 input
            // records ROWS=3;COLS=5.
            string value = "TRANS=" + this.GetType().Name + ";CREATOR=" + this.GetType().FullName +
                    ";VERSION=" + this.GetVersion() + ";ROWS=" + Inputmat.GetSize(0).ToString() +
                    ";COLS=" + Inputmat.GetSize(1).ToString() + ";";
            outputMatrix.SetMetadata(keyword, value);
            // Uses the output's sizes, so that same input shows "Size : 5 X 3" here.
            String origin = "Name : " + outputMatrix.GetName() + Environment.NewLine
                       + "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine
                       + "Created : " + System.DateTime.Now.ToString() + Environment.NewLine
                       + "Applied Transformation : " + this.GetType().Name + Environment.NewLine;

            outputMatrix.SetMetadata("origin", origin);
        }
    }
}
