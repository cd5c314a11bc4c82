/*
 * Dialog where the user picks a data matrix plus optional sample-name and variable-name matrices.
 * Before it loads, the caller fills lstMatrix with names, lstMat with "rows,cols" strings and
 * SetMatInfo with records, all in the same order. Each data selection refills the other two lists
 * with matrices whose sizes line up, followed by a "Select" entry. After OK, the Get methods
 * return bare names, or null where "Select" was left. F1 or the title-bar help button opens the
 * help page through the host application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Input
{
	public partial class frmNetCDF : Form
	{
    /// <summary>
    /// Parallel to lstMatrix by index; only iType is read, to pick the matching rule.
    /// </summary>
    private TMatInfo[] matInfo;
    public ELROTIA.Interfaces.IApplication app;

		#region Variables

    /// <summary>
    /// Matrix names; lstMat holds their sizes as "rows,cols" at the same index.
    /// </summary>
    public List<string> lstMatrix = new List<string>();
    public List<string> lstMat = new List<string>();
		#endregion

    public frmNetCDF(ELROTIA.Interfaces.IApplication mainApp)
    {
      app = mainApp;
      InitializeComponent();
    }

    public void SetMatInfo(TMatInfo[] mInfo)
    {
      matInfo = mInfo;
    }

    /// <summary>
    /// For example "temp" with "10,3" becomes "temp (10x3)". Setting SelectedIndex fires
    /// OnValidateMatrices, which fills the other two lists.
    /// </summary>
    private void frmNetCDF_Load(object sender, EventArgs e)
    {
      for (int i = 0; i < lstMatrix.Count; i++)
      {
        string matdim = lstMat[i];
        string[] strdim = matdim.Split(',');
        string strMatData = " (" + strdim[0].ToString() + "x" + strdim[1].ToString() + ")";
        cboData.Items.Add(lstMatrix[i].ToString() + strMatData);
      }
			if(cboData.Items.Count > 0)
			{
				cboData.SelectedIndex = 0;
			}
    }

    /// <summary>
    /// For records whose type is not 2, a matrix offered for samples has the same row count and
    /// fewer than 5 columns, and one offered for variables has the same column count and fewer than
    /// 5 rows. For type 2, rows are compared with the selected rows and with the selected columns.
    /// With 10x3 selected, a 10x1 matrix goes to samples and a 1x3 to variables.
    /// </summary>
    private void OnValidateMatrices(object sender, EventArgs e)
    {
      cboSample.Items.Clear();
      cboVariable.Items.Clear();
      SizeF sizeCbo;
      float max = 0f;

      for (int i = 0; i < lstMatrix.Count; i++)
      {
        string seldim = lstMat[cboData.SelectedIndex];
        string[] dimSelected = seldim.Split(',');
        string currdim = lstMat[i];
      string[] dim = currdim.Split(',');
        int selRows = Convert.ToInt32(dimSelected[0]);
        int currRows = Convert.ToInt32(dim[0]);
        int selCols = Convert.ToInt32(dimSelected[1]);
        int currCols = Convert.ToInt32(dim[1]);
        // While walking all matrices, also measures the widest data entry so the data drop-down
        // can show it in full.
        sizeCbo = CreateGraphics().MeasureString(cboData.Items[i].ToString(), cboData.Font);
        if (sizeCbo.Width > max)
          max = Convert.ToSingle(sizeCbo.Width);
        if (matInfo[i].iType != 2)
        {
          if (selRows.Equals(currRows))
          {
            if(currCols < 5)
              cboSample.Items.Add(cboData.Items[i].ToString());
          }
          if (selCols.Equals(currCols))
          {
            if(currRows < 5)
              cboVariable.Items.Add(cboData.Items[i].ToString());
          }
        }
        else
        {
          if (selRows == currRows)
            cboSample.Items.Add(cboData.Items[i].ToString());
          if (selCols == currRows)
            cboVariable.Items.Add(cboData.Items[i].ToString());
        }
      }

      if (cboData.Items.Count > 0)
        cboData.DropDownWidth = Convert.ToInt32(max);

	  if(cboSample.Items.Count > 0)
	  {
		cboSample.DropDownWidth = GetDropdownWidth(cboSample);
	  }

	  if(cboVariable.Items.Count > 0)
	  {
		cboVariable.DropDownWidth = GetDropdownWidth(cboVariable);
	  }

	  
	  // Added last and selected, so nothing is chosen until the user picks an entry.
	  cboSample.Items.Add("Select");
	  cboVariable.Items.Add("Select");
	  cboSample.SelectedIndex = cboSample.Items.Count-1;
	  cboVariable.SelectedIndex = cboVariable.Items.Count-1;
    }

	/// <summary>
	/// Width in pixels of the longest item text in the combo's font, rounded to an int.
	/// </summary>
	private int GetDropdownWidth(ComboBox cmb)
	{
		float max = 0f;
		SizeF size;
		for(int i=0;i<cmb.Items.Count;i++)
		{
			size = CreateGraphics().MeasureString(cmb.Items[i].ToString(), cmb.Font);
			if (size.Width > max)
				max = Convert.ToSingle(size.Width);
		}
		return Convert.ToInt32(max);
	}

    public string GetMatrixName()
    {
      return lstMatrix[cboData.SelectedIndex];
    }
    /// <summary>
    /// "lat (10x1)" is cut at "(" and trimmed to "lat".
    /// </summary>
    public string GetSampleName()
    {
      string samples = cboSample.SelectedItem.ToString();
      if (samples == "Select")
        return null;
      else
      {
        string[] strName = samples.Split('(');
        samples = strName[0].Trim(' ');
      }
      return samples;
    }
    public string GetVariableName()
    {
      string variable = cboVariable.SelectedItem.ToString();
      if (variable == "Select")
        return null;
      else
      {
        string[] strName = variable.Split('(');
        variable = strName[0].Trim(' ');
      }
      return variable;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

		#region Key Events

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == System.Windows.Forms.Keys.F1)
			{
				ShowHelp();
			}
		}

		#endregion Key Events

		#region Help

    private void ShowHelp()
    {
      app.ShowHelp("Import\\NetCDF", "importdlg.htm");
    }

    private const int HTHELP = 21;
    private const int WM_NCLBUTTONDOWN = 0xa1;

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      if ((m.Msg == WM_NCLBUTTONDOWN) && ((int)m.WParam == HTHELP))
				ShowHelp();
			else
				base.WndProc (ref m);
    }

		#endregion Help
  }
}
