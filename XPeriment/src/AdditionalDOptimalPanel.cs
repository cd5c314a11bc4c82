namespace XPeriment {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using XPeriment;


    /// <summary>
    /// D-optimal version of the additional points panel.
    /// </summary>
    public class AdditionalDOptimalPanel : AdditionalFactorialPanel {
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AdditionalMixturePanel
            // 
            this.Name = "AdditionalMixturePanel";
            this.Size = new System.Drawing.Size(870, 380);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Create a D-optimal version of the panel.
        /// </summary>
        public AdditionalDOptimalPanel(Design design) : base(design){
            InitializeComponent();
            Size = Size; //need this to fix outer limits of grid.
            ResumeLayout(false);
            PerformLayout();
            // Validation runs only after the layout is resumed and performed.
            validateDesign();
        }
        /// <summary>
        /// Create the panel without a design.
        /// </summary>
        public AdditionalDOptimalPanel() : base() {
        }


    }
}
