namespace ELROTIA.Plugins.Analysis
{
    partial class LPLSDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
          
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabLPLS = new System.Windows.Forms.TabControl();
            this.tpInputs = new System.Windows.Forms.TabPage();
            this.txtDisplayInfo = new System.Windows.Forms.TextBox();
            this.dataSelectorZ = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.numMaxPC = new ELROTIA.Interfaces.NumericControl();
            this.chkCenter = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tpXWeights = new System.Windows.Forms.TabPage();
            this.xWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpYWeights = new System.Windows.Forms.TabPage();
            this.yWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpZWeights = new System.Windows.Forms.TabPage();
            this.zWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tabLPLS.SuspendLayout();
            this.tpInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxPC)).BeginInit();
            this.tpXWeights.SuspendLayout();
            this.tpYWeights.SuspendLayout();
            this.tpZWeights.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "";
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(214, 409);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = "";
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(129, 409);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabLPLS
            // 
            this.tabLPLS.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabLPLS.Controls.Add(this.tpInputs);
            this.tabLPLS.Controls.Add(this.tpXWeights);
            this.tabLPLS.Controls.Add(this.tpYWeights);
            this.tabLPLS.Controls.Add(this.tpZWeights);            
            this.tabLPLS.Location = new System.Drawing.Point(5, 4);
            this.tabLPLS.Name = "tabLPLS";
            this.tabLPLS.SelectedIndex = 0;
            this.tabLPLS.Size = new System.Drawing.Size(415, 399);
            this.tabLPLS.TabIndex = 0;
            this.tabLPLS.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabLPLS_Selected);
            // 
            // tpInputs
            // 
            this.tpInputs.Controls.Add(this.txtDisplayInfo);
            this.tpInputs.Controls.Add(this.dataSelectorZ);
            this.tpInputs.Controls.Add(this.dataSelectorY);
            this.tpInputs.Controls.Add(this.dataSelectorX);
            this.tpInputs.Controls.Add(this.numMaxPC);
            this.tpInputs.Controls.Add(this.chkCenter);
            this.tpInputs.Controls.Add(this.label2);
            this.tpInputs.Location = new System.Drawing.Point(4, 22);
            this.tpInputs.Name = "tpInputs";
            this.tpInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tpInputs.Size = new System.Drawing.Size(407, 373);
            this.tpInputs.TabIndex = 0;
            this.tpInputs.Text = "Model Inputs";
            this.tpInputs.UseVisualStyleBackColor = true;
            // 
            // txtDisplayInfo
            // 
            this.txtDisplayInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtDisplayInfo.Location = new System.Drawing.Point(188, 298);
            this.txtDisplayInfo.Multiline = true;
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.ReadOnly = true;
            this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDisplayInfo.Size = new System.Drawing.Size(203, 69);
            this.txtDisplayInfo.TabIndex = 6;
            // 
            // dataSelectorZ
            // 
            this.dataSelectorZ.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataSelectorZ.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorZ.EnableColumnRange = true;
            this.dataSelectorZ.EnableMatrix = true;
            this.dataSelectorZ.EnableRowRange = true;
            this.dataSelectorZ.GroupText = "Z";
            this.dataSelectorZ.IsExpertMode = false;
            this.dataSelectorZ.KOVisible = true;
            this.dataSelectorZ.Location = new System.Drawing.Point(10, 195);
            this.dataSelectorZ.Name = "dataSelectorZ";
            this.dataSelectorZ.SelectedColumnRange = null;
            this.dataSelectorZ.SelectedRowRange = null;
            this.dataSelectorZ.Size = new System.Drawing.Size(381, 94);
            this.dataSelectorZ.TabIndex = 2;
            // 
            // dataSelectorY
            // 
            this.dataSelectorY.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorY.EnableColumnRange = true;
            this.dataSelectorY.EnableMatrix = true;
            this.dataSelectorY.EnableRowRange = true;
            this.dataSelectorY.GroupText = "Y";
            this.dataSelectorY.IsExpertMode = false;
            this.dataSelectorY.KOVisible = true;
            this.dataSelectorY.Location = new System.Drawing.Point(10, 101);
            this.dataSelectorY.Name = "dataSelectorY";
            this.dataSelectorY.SelectedColumnRange = null;
            this.dataSelectorY.SelectedRowRange = null;
            this.dataSelectorY.Size = new System.Drawing.Size(381, 94);
            this.dataSelectorY.TabIndex = 1;
            // 
            // dataSelectorX
            // 
            this.dataSelectorX.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorX.EnableColumnRange = true;
            this.dataSelectorX.EnableMatrix = true;
            this.dataSelectorX.EnableRowRange = true;
            this.dataSelectorX.GroupText = "X";
            this.dataSelectorX.IsExpertMode = false;
            this.dataSelectorX.KOVisible = true;
            this.dataSelectorX.Location = new System.Drawing.Point(10, 6);
            this.dataSelectorX.Name = "dataSelectorX";
            this.dataSelectorX.SelectedColumnRange = null;
            this.dataSelectorX.SelectedRowRange = null;
            this.dataSelectorX.Size = new System.Drawing.Size(381, 94);
            this.dataSelectorX.TabIndex = 0;
            // 
            // numMaxPC
            // 
            this.numMaxPC.Location = new System.Drawing.Point(122, 302);
            this.numMaxPC.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMaxPC.Name = "numMaxPC";
            this.numMaxPC.Size = new System.Drawing.Size(57, 20);
            this.numMaxPC.TabIndex = 4;
            this.numMaxPC.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMaxPC.ValueChanged += new System.EventHandler(this.numMaxPC_ValueChanged);
            // 
            // chkCenter
            // 
            this.chkCenter.AutoSize = true;
            this.chkCenter.Checked = true;
            this.chkCenter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCenter.Location = new System.Drawing.Point(7, 335);
            this.chkCenter.Name = "chkCenter";
            this.chkCenter.Size = new System.Drawing.Size(110, 17);
            this.chkCenter.TabIndex = 5;
            this.chkCenter.Text = "Mean center data";
            this.chkCenter.UseVisualStyleBackColor = true;
            this.chkCenter.CheckedChanged += new System.EventHandler(this.chkCenter_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 304);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Maximum components";
            // 
            // tpYWeights
            // 
            this.tpYWeights.Controls.Add(this.yWeightsControl);
            this.tpYWeights.Location = new System.Drawing.Point(4, 22);
            this.tpYWeights.Name = "tpYWeights";
            this.tpYWeights.Size = new System.Drawing.Size(407, 373);
            this.tpYWeights.TabIndex = 4;
            this.tpYWeights.Text = "Y Weights";
            this.tpYWeights.UseVisualStyleBackColor = true;
            // 
            // yWeightsControl
            // 
            this.yWeightsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.yWeightsControl.Location = new System.Drawing.Point(7, 9);
            this.yWeightsControl.Name = "yWeightsControl";
            this.yWeightsControl.Size = new System.Drawing.Size(394, 359);
            this.yWeightsControl.TabIndex = 0;
            // 
            // tpZWeights
            // 
            this.tpZWeights.Controls.Add(this.zWeightsControl);
            this.tpZWeights.Location = new System.Drawing.Point(4, 22);
            this.tpZWeights.Name = "tpZWeights";
            this.tpZWeights.Size = new System.Drawing.Size(407, 373);
            this.tpZWeights.TabIndex = 5;
            this.tpZWeights.Text = "Z Weights";
            this.tpZWeights.UseVisualStyleBackColor = true;
            // 
            // zWeightsControl
            // 
            this.zWeightsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.zWeightsControl.Location = new System.Drawing.Point(7, 9);
            this.zWeightsControl.Name = "zWeightsControl";
            this.zWeightsControl.Size = new System.Drawing.Size(394, 359);
            this.zWeightsControl.TabIndex = 0;
            // 
            // tpXWeights
            // 
            this.tpXWeights.Controls.Add(this.xWeightsControl);
            this.tpXWeights.Location = new System.Drawing.Point(4, 22);
            this.tpXWeights.Name = "tpXWeights";
            this.tpXWeights.Size = new System.Drawing.Size(407, 373);
            this.tpXWeights.TabIndex = 3;
            this.tpXWeights.Text = "X Weights";
            this.tpXWeights.UseVisualStyleBackColor = true;
            // 
            // xWeightsControl
            // 
            this.xWeightsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xWeightsControl.Location = new System.Drawing.Point(7, 9);
            this.xWeightsControl.Name = "xWeightsControl";
            this.xWeightsControl.Size = new System.Drawing.Size(394, 359);
            this.xWeightsControl.TabIndex = 0;
            // 
            // LPLSDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 446);
            this.Controls.Add(this.tabLPLS);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 480);
            this.Name = "LPLSDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "L Partial Least Squares";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tabLPLS.ResumeLayout(false);
            this.tpInputs.ResumeLayout(false);
            this.tpInputs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxPC)).EndInit();
            this.tpXWeights.ResumeLayout(false);
            this.tpYWeights.ResumeLayout(false);
            this.tpZWeights.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabControl tabLPLS;
        private System.Windows.Forms.TabPage tpInputs;
        private ELROTIA.Interfaces.NumericControl numMaxPC;
        private System.Windows.Forms.CheckBox chkCenter;
        private System.Windows.Forms.Label label2;
        private ELROTIA.Components.UnscDataSelector dataSelectorZ;
        private ELROTIA.Components.UnscDataSelector dataSelectorY;
        private ELROTIA.Components.UnscDataSelector dataSelectorX;
        private System.Windows.Forms.TabPage tpXWeights;
        private System.Windows.Forms.TabPage tpYWeights;
        private System.Windows.Forms.TabPage tpZWeights;
        private ELROTIA.Components.WeightCtrl xWeightsControl;
        private ELROTIA.Components.WeightCtrl yWeightsControl;
        private ELROTIA.Components.WeightCtrl zWeightsControl;
        private System.Windows.Forms.TextBox txtDisplayInfo;
    }
}
