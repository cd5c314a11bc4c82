namespace XPeriment {
    using System.Windows.Forms;

    /// <summary>
    /// Plackett-Burman version of the additional points panel; it reuses all of the factorial
    /// panel's controls and handlers.
    /// </summary>
    public class AdditionalPBPanel : AdditionalFactorialPanel {
        public AdditionalPBPanel(Design design) : base(design) {
            this.Name = "AdditionalPBPanel";
            validateDesign();
        }

        public AdditionalPBPanel() : base() {
        }
    }
}
