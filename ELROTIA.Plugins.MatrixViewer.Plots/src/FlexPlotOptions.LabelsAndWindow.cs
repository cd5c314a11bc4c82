/*
 * Drives the plot options dialog's controls. Radio buttons and check boxes enable or disable the
 * label and axis option groups. Axis layout edits refresh a preview of the trimmed axis text, and
 * the numeric boxes accept only digit keys. F1 and the caption help button show help, and
 * Ctrl+Shift+Q opens the chart's property window. Window messages are intercepted so that a
 * title-bar double-click toggles the form between filling the primary working area and its saved
 * bounds.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.MatrixViewer
{
	public partial class FlexPlotOptions : System.Windows.Forms.Form
	{
		#region UI Functions
		/// <summary>
		/// The label layout group is enabled only while the name option is checked.
		/// </summary>
		private void rbtnLabNumber_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rbtnLabNumber.Checked)
			{
				grpLabLayout.Enabled = false;
			}
		}

		private void rbtnLabName_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rbtnLabName.Checked)
			{
				grpLabLayout.Enabled = true;				
			}
		}

		private void chkAxisVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkAxisVisible.Checked)
			{
				grpAxis.Enabled = true;
			}
			else
			{
				grpAxis.Enabled = false;
			}
		}

		private void rdoAxisName_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rdoAxisName.Checked)
			{
				grpAxisLayout.Enabled = true;
			}
		}

		private void rdoAxisNumber_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rdoAxisNumber.Checked)
			{
				grpAxisLayout.Enabled = false;
			}
		}
		
		/// <summary>
		/// Index 0 uses neither box, index 3 uses both From and To, and any other index uses only
		/// To; the preview is refreshed afterwards.
		/// </summary>
		private void cmbAxisLayout_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cmbAxisLayout.SelectedIndex == 0)
			{
				// nothing...
				lblAxisFrom.Visible = false;
				txtAxisFrom.Visible = false;
				txtAxisFrom.Enabled = false;
				txtAxisTo.Enabled = false;
			}
			else if(cmbAxisLayout.SelectedIndex == 3)
			{
				lblAxisFrom.Visible = true;
				txtAxisFrom.Visible = true;
				txtAxisFrom.Enabled = true;
				txtAxisTo.Enabled = true;
			}
			else
			{
				lblAxisFrom.Visible = false;
				txtAxisFrom.Visible = false;
				txtAxisFrom.Enabled = false;
				txtAxisTo.Enabled = true;
			}

			ShowAxisExample();
		}

		private void txtAxisTo_TextChanged(object sender, System.EventArgs e)
		{
			ShowAxisExample();
		}

		private void txtAxisFrom_TextChanged(object sender, System.EventArgs e)
		{
			ShowAxisExample();
		}

		/// <summary>
		/// Index 1 keeps the first To characters and index 2 keeps the last To characters. Index 3
		/// treats From as a 1-based start and To as a length. For example, with "Sample", To=3
		/// gives "Sam" or "ple", and From=2, To=3 gives "amp".
		/// </summary>
		private void ShowAxisExample()
		{
			string beforeText = lblAxisBefore.Text;
			int from = 1;
			// Length of the whole text, used only when no trimming applies; the trimming cases
			// overwrite it.
			int to = beforeText.Length;

			try
			{
				switch(cmbAxisLayout.SelectedIndex)
				{
					case 0:
						lblAxisAfter.Text = beforeText;
						break;
					case 1:
						to = Convert.ToInt32(txtAxisTo.Text);
						lblAxisAfter.Text = beforeText.Substring(0, to);
						break;
					case 2:
						to = Convert.ToInt32(txtAxisTo.Text);
						lblAxisAfter.Text = beforeText.Substring(beforeText.Length - to, to);
						break;
					case 3:
						from = Convert.ToInt32(txtAxisFrom.Text);
						to = Convert.ToInt32(txtAxisTo.Text);
						lblAxisAfter.Text = beforeText.Substring(from - 1, to);
						break;
				
					default:
						lblAxisAfter.Text = beforeText;
						break;
				}
			}
			catch
			{
				lblAxisAfter.Text = beforeText;
			}
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F1)
				ShowHelp();

			// Opens the chart control's own property window.
			if(e.Control && e.Shift && e.KeyCode == Keys.Q)
			{
				this.flexChart.ShowProperties();
			}
		}

		private void ShowHelp()
		{
			app.ShowHelp("Plots","properties.htm");
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Clicking the caption's help button shows the same help page as F1.
			if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
			{
				ShowHelp();
			}

			else if(m.Msg == WM_NCLBUTTONDBLCLK)
			{			
				// Called when user double-clicks the title bar //			
				if(!isMaximized)
				{
					// The current bounds are saved so that the next double-click can restore them;
					// while the form fills the working area, the fixed border and hidden grip stop
					// resizing.
					restoreRect = this.Bounds;
					this.Bounds = Screen.PrimaryScreen.WorkingArea; //resize the form to the primary monitor's working area
					FormBorderStyle = FormBorderStyle.FixedDialog;
					SizeGripStyle = SizeGripStyle.Hide;
				}
				else
				{
					this.Bounds = restoreRect;			
					FormBorderStyle = FormBorderStyle.Sizable;		
					SizeGripStyle = SizeGripStyle.Auto;
				}			
				// The flag flips after either branch, so double-clicks alternate between the two
				// states.
				isMaximized = !isMaximized;
			}
			else 
			{
				if (m.Msg == WM_INITMENUPOPUP) 
				{					
					// Disable move option in system menu if form is maximized 				
					IntPtr hMenu = m.LParam;
					// A nonzero high word of lParam marks the popup as the window menu, whose
					// handle is in wParam; Move is grayed while the form fills the working area,
					// and this message is not passed to the base handler.
					if ((hMenu.ToInt32()) >> 16 != 0) 
					{
						int uEnable = MF_BYCOMMAND | MF_ENABLED;						
						if(isMaximized)
						{
							uEnable = MF_BYCOMMAND | MF_DISABLED | MF_GRAYED;	
						}		
						
						EnableMenuItem(m.WParam, SC_MOVE, uEnable);	
					}					
				}
				else
				{
					base.WndProc (ref m);
				}
			}
		}

		private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if(e.KeyCode == Keys.F1)
				ShowHelp();

			if(e.Control && e.Shift && e.KeyCode == Keys.Q)
			{
				this.flexChart.ShowProperties();
			}
		}

		private void txtLabFromChar_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Any non-digit character is marked handled, so the text box never receives it.
			if(e.KeyChar < '0' || e.KeyChar > '9')
				e.Handled = true;
		}

		private void txtLabToChar_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar < '0' || e.KeyChar > '9')
				e.Handled = true;
		}

		private void txtAxisFrom_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar < '0' || e.KeyChar > '9')
				e.Handled = true;
		}

		private void txtAxisTo_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar < '0' || e.KeyChar > '9')
				e.Handled = true;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
