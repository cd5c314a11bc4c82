namespace ELROTIA.Plugins.MatrixViewer
{
    partial class Flex3dScatterPlot
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Flex3dScatterPlot));
            this.flexChart = new C1.Win.C1Chart3D.C1Chart3D();
            ((System.ComponentModel.ISupportInitialize)(this.flexChart)).BeginInit();
            this.SuspendLayout();
            // 
            // flexChart
            // 
            this.flexChart.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Style.BackColor = System.Drawing.SystemColors.Window;
            this.flexChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexChart.Location = new System.Drawing.Point(0, 0);
            this.flexChart.Name = "flexChart";
            this.flexChart.PropBag = resources.GetString("flexChart.PropBag");
            this.flexChart.Size = new System.Drawing.Size(354, 328);
            this.flexChart.TabIndex = 0;
            this.flexChart.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.flexChart_PreviewKeyDown);
            this.flexChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseDown);
            this.flexChart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseMove);
            this.flexChart.MouseClick += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseClick);
            this.flexChart.KeyUp += new System.Windows.Forms.KeyEventHandler(this.flexChart_KeyUp);
            this.flexChart.Paint += new System.Windows.Forms.PaintEventHandler(this.flexChart_Paint);
            this.flexChart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.flexChart_MouseUp);
            // 
            // Flex3dScatterPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flexChart);
            this.Name = "Flex3dScatterPlot";
            this.Size = new System.Drawing.Size(354, 328);
            ((System.ComponentModel.ISupportInitialize)(this.flexChart)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
