using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XPeriment {
    public class AdditionalPanel : XPeriment.WizardPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // AdditionalPanel
            // 
            this.Name = "AdditionalPanel";
            this.Size = new System.Drawing.Size(764, 377);
            this.ResumeLayout(false);

        }
        #endregion

        public AdditionalPanel(Design design) : base(design) {
            InitializeComponent();
            // Forces the size set by InitializeComponent before layout is resumed and the design
            // is validated.
            this.Size = this.Size;
            this.ResumeLayout(false);
            this.PerformLayout();
            this.validateDesign();
        }

        /// <summary>
        /// Parameterless constructor skips InitializeComponent; it serves only the forms designer.
        /// </summary>
        public AdditionalPanel() {
        }

        protected override void displayDesign() {
        }

        /// <summary>
        /// Always reports this page as not valid.
        /// </summary>
        protected override bool validateThis() {

            bool result = false;

            return result;
        }

    }
}
