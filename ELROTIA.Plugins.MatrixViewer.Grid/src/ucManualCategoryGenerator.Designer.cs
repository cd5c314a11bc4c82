using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
    partial class ucManualCategoryGenerator
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.txtLevelName = new System.Windows.Forms.TextBox();
			this.lblLavelName = new System.Windows.Forms.Label();
			this.lstCategoryLevel = new System.Windows.Forms.ListBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtLevelName
			// 
			this.txtLevelName.Location = new System.Drawing.Point(107, 15);
			this.txtLevelName.MaxLength = 256;
			this.txtLevelName.Name = "txtLevelName";
			this.txtLevelName.Size = new System.Drawing.Size(134, 20);
			this.txtLevelName.TabIndex = 1;
			// 
			// lblLavelName
			// 
			this.lblLavelName.AutoSize = true;
			this.lblLavelName.Location = new System.Drawing.Point(12, 18);
			this.lblLavelName.Name = "lblLavelName";
			this.lblLavelName.Size = new System.Drawing.Size(89, 13);
			this.lblLavelName.TabIndex = 0;
			this.lblLavelName.Text = "&Enter level name:";
			// 
			// lstCategoryLevel
			// 
			this.lstCategoryLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lstCategoryLevel.FormattingEnabled = true;
			this.lstCategoryLevel.Location = new System.Drawing.Point(15, 41);
			this.lstCategoryLevel.Name = "lstCategoryLevel";
			this.lstCategoryLevel.Size = new System.Drawing.Size(306, 173);
			this.lstCategoryLevel.TabIndex = 3;
			this.lstCategoryLevel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstCategoryLevel_MouseDoubleClick);
			this.lstCategoryLevel.SelectedIndexChanged += new System.EventHandler(this.lstCategoryLevel_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(247, 13);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(48, 23);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = "&Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemove.Location = new System.Drawing.Point(327, 41);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 4;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMoveUp.Location = new System.Drawing.Point(327, 102);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(75, 23);
			this.btnMoveUp.TabIndex = 5;
			this.btnMoveUp.Text = "Move &Up";
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMoveDown.Location = new System.Drawing.Point(327, 131);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(75, 23);
			this.btnMoveDown.TabIndex = 6;
			this.btnMoveDown.Text = "Move &Down";
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// ucManualCategoryGenerator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnMoveDown);
			this.Controls.Add(this.btnMoveUp);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lstCategoryLevel);
			this.Controls.Add(this.lblLavelName);
			this.Controls.Add(this.txtLevelName);
			this.Name = "ucManualCategoryGenerator";
			this.Size = new System.Drawing.Size(408, 232);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

		private TextBox txtLevelName;
		private Label lblLavelName;
		private ListBox lstCategoryLevel;
		private Button btnAdd;
		private Button btnRemove;
		private Button btnMoveUp;
		private Button btnMoveDown;
		private TextBox txt;
    }
}
