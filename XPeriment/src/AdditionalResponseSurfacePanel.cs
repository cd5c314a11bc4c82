/*
 * A panel derived from AdditionalFactorialPanel; constructing it with a Design passes that design
 * to the base panel, sets up this panel's layout, then calls validateDesign.
 */
namespace XPeriment {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    public class AdditionalResponseSurfacePanel : AdditionalFactorialPanel {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container is released only during an explicit dispose and only if it was
        /// created.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows_Form_Designer_generated_code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // AdditionalCCPanel
            // 
            this.Name = "AdditionalCCPanel";
            this.Size = new System.Drawing.Size(764, 377);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The base constructor receives the design before InitializeComponent runs, and
        /// validateDesign is called last, after layout.
        /// </summary>
        public AdditionalResponseSurfacePanel(Design design) : base(design) {
            InitializeComponent();
            this.Size = this.Size;
            this.ResumeLayout(false);
            this.PerformLayout();
            validateDesign();
        }

        /// <summary>
        /// Runs neither InitializeComponent nor validateDesign.
        /// </summary>
        public AdditionalResponseSurfacePanel() { }
    }
}
