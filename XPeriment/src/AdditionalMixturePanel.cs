namespace XPeriment {
    using System.Windows.Forms;

    /// <summary>
    /// Mixture version of the additional points panel; it reuses all of the factorial panel's
    /// controls and handlers.
    /// </summary>
    public class AdditionalMixturePanel : AdditionalFactorialPanel {
        public AdditionalMixturePanel(Design design) : base(design) {
            this.Name = "AdditionalMixturePanel";
            validateDesign();
        }

        public AdditionalMixturePanel() : base() {
        }
    }
}
