using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// A window that shows text output under a heading.
	/// </summary>
public class OutPad : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox outputRtb;
		private System.Windows.Forms.Label headingLbl;
		private System.Windows.Forms.Button closeBtn;

		#region Constructors

		/// <summary>
		/// Instantiates an output pad with no text.
		/// </summary>
		public OutPad()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Instantiates an output pad with given text.
		/// </summary>
		/// <param name="labelText">the text of a label to be sholn on the pad.</param>
		/// <param name="output">the text to show in the rich text envelope.</param>
		public OutPad(String labelText, String output)
		{
			// The controls are created here, so this must come before setLabel and setOutput.
			InitializeComponent();
			setLabel(labelText);
			setOutput(output);
		}
		#endregion // Constructors

		#region Methods

		/// <summary>
		/// Sets the text of the pad's label.
		/// </summary>
		/// <param name="labelText">the text of a label to be sholn on the pad.</param>
		public void setLabel(String labelText)
		{
			headingLbl.Text = labelText;
		}

		/// <summary>
		/// Sets the output to the pad (using a rich text container).
		/// </summary>
		/// <param name="output">the text to show in the rich text envelope.</param>
		public void setOutput(String output)
		{
			outputRtb.Text = output;
		}
		#endregion

		#region Event handler methods

		private void close(object sender, EventArgs e)
		{
			Close();
		}
		private void resize(object sender, EventArgs e)
		{
			if(sender == this)
			{
				// The text box keeps its left margin on the right as well and leaves a strip two
				// button heights tall below. At the 640 x 623 starting size it becomes 624 x 548,
				// with Close at top 588, left 557, right-aligned with the box.
				int width = ClientSize.Width - 2*outputRtb.Left;
				int height = ClientSize.Height - 2*closeBtn.Height - outputRtb.Top;

				outputRtb.Width = width;
				outputRtb.Height = height;

				closeBtn.Top = outputRtb.Top + height + closeBtn.Height/2;
				closeBtn.Left = outputRtb.Left + width - closeBtn.Width;
			}

		}
		#endregion

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.outputRtb = new System.Windows.Forms.RichTextBox();
			this.headingLbl = new System.Windows.Forms.Label();
			this.closeBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// outputRtb
			// 
			this.outputRtb.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.outputRtb.Location = new System.Drawing.Point(8, 29);
			this.outputRtb.Name = "outputRtb";
			this.outputRtb.Size = new System.Drawing.Size(620, 553);
			this.outputRtb.TabIndex = 0;
			this.outputRtb.Text = "";
			// 
			// headingLbl
			// 
			this.headingLbl.AutoSize = true;
			this.headingLbl.Location = new System.Drawing.Point(13, 10);
			this.headingLbl.Name = "headingLbl";
			this.headingLbl.Size = new System.Drawing.Size(25, 13);
			this.headingLbl.TabIndex = 1;
			this.headingLbl.Text = "???";
			// 
			// closeBtn
			// 
			this.closeBtn.Location = new System.Drawing.Point(555, 588);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.Size = new System.Drawing.Size(75, 23);
			this.closeBtn.TabIndex = 2;
			this.closeBtn.Text = "Close";
			this.closeBtn.UseVisualStyleBackColor = true;
			this.closeBtn.Click += new System.EventHandler(this.close);
			// 
			// OutPad
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(640, 623);
			this.Controls.Add(this.closeBtn);
			this.Controls.Add(this.headingLbl);
			this.Controls.Add(this.outputRtb);
			this.MinimumSize = new System.Drawing.Size(200, 300);
			this.Name = "OutPad";
			this.ShowInTaskbar = false;
			this.Text = "OutPad";
			this.SizeChanged += new System.EventHandler(this.resize);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
