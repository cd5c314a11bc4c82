/*
 * Holds one response value with its high and low bounds, two flags and its owning Variable, and
 * can turn itself into a one-column list view row.
 */
using System.Windows.Forms;
using System.Drawing;

namespace XPeriment {
    /// <summary>
    /// Container for a singel response value
    /// </summary>
    public class Sample {
        public bool isCenterPoint;
        public bool isReferenceSample;
        public string name;
        public double value;
        public double high;
        public double low;
        public Variable var;

        public Sample() {
        }

        /// <summary>
        /// Field-by-field copy; var is a reference, so the copy and the original share the same
        /// Variable object.
        /// </summary>
        public Sample copy () {
            Sample s = new Sample ();
            s.isCenterPoint  = this.isCenterPoint;
            s.isReferenceSample = this.isReferenceSample;
            s.name = this.name;
            s.value = this.value;
            s.high = this.high;
            s.low = this.low;
            s.var = this.var;

            return s;
        }

        public ListViewItem getViewItem (int index) {
            Color color = SystemColors.Window;
            // A null or empty name is replaced for good, not just for display, with "ref" plus the
            // index padded to two digits: index 3 gives ref03, while index 123 gives ref123.
            if (name == null || name.Length == 0) {
                name = "ref" + (index.ToString ()).PadLeft (2,'0');
            }
            ListViewItem lvi = new ListViewItem (new string[] { name },-1,Color.Empty,color,null);
            return lvi;
        }
    }
}
