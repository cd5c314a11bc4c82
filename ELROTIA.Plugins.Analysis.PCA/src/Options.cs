using System.Collections.Generic;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// The optional output groups of a PCA result. PCADialog lists them in chkOutputs and
    /// PCAWrapper.princomp asks GetOption before adding each group to the result tree.
    /// </summary>
    internal class Options
    {
        public List<MatrixOption> options = new List<MatrixOption>();

        public Options()
        {
            options.Add(new MatrixOption("ShowRaw", "Raw data"));
            options.Add(new MatrixOption("ShowVal", "Validation matrices"));
            options.Add(new MatrixOption("ShowHot", "Hotelling's T²"));
            options.Add(new MatrixOption("ShowLev", "Leverages"));
            options.Add(new MatrixOption("ShowCor", "Correlation loadings"));
        }

        /// <summary>
        /// Whether the named group is generated; false for a name that is not listed.
        /// </summary>
        public bool GetOption(string name)
        {
            foreach (MatrixOption opt in options)
            {
                if (opt.name == name)
                    return opt.generate;
            }
            return false;
        }
    }

    /// <summary>
    /// One optional output group; the check list shows its text.
    /// </summary>
    internal class MatrixOption
    {
        public string name;
        public string text;
        public bool generate = true;

        public MatrixOption(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
