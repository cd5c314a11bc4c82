/*
 * Windows Forms dialog that takes a design matrix (X) and a response matrix (Y) from the
 * application's project and runs either a classical analysis through AoeMLR or a PLS analysis.
 * Load initializes both data selectors, and Shown runs InitializeDesign, which calls SetDesign,
 * then AddEstimatedList, then ValidateMatrix. Choosing a model in cmbModel rebuilds the estimated
 * and not-estimated effect lists from the design's column groups, and the Move button shifts
 * effects between those lists. OK writes the Y values into the design and then computes, and
 * GetResult later wraps the computed state into an IResult. All these steps share state through
 * the form's fields, mainly des, isDesign, isResponse, the effect lists and res.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using XPeriment;
using ELROTIA.Components;
using ELROTIA.Interfaces;
using System.Drawing;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Dialog that reads a design matrix and its responses, lets the user choose a model and its
    /// estimated effects, and runs a classical or a PLS analysis.
    /// </summary>
    public class frmDOE : System.Windows.Forms.Form
    {
        #region [ variables ]

        /// <summary>
        /// Win32 values for the non-client left-button-down message and the help-button hit-test
        /// code, read in WndProc.
        /// </summary>
        private const int HTHELP = 0x15;
        private const int WM_NCLBUTTONDOWN = 0XA1;

        /// <summary>
        /// Application host, used for the project, selector initialization, help, audit and the
        /// status bar.
        /// </summary>
        private ELROTIA.Interfaces.IApplication app;
        /// <summary>
        /// Whole matrices and selected parts are both kept: sizes and headers for validation come
        /// from the selected parts, while cloning, project lookups and audit names use the whole
        /// matrices.
        /// </summary>
        private ELROTIA.Interfaces.IMatrix xInputMatrix;
        private ELROTIA.Interfaces.IMatrix yInputMatrix;
        private ELROTIA.Interfaces.IMatrix selectedX;
        private ELROTIA.Interfaces.IMatrix selectedY;

        /// <summary>
        /// Design object taken from the project result of the X matrix, or null when that result
        /// has none; most later steps dereference it.
        /// </summary>
        private XPeriment.Design des = null;
        /// <summary>
        /// Effect names copied from lstEstimated by GetAoeMLRMatrices and handed to AoeMLR.
        /// </summary>
        private string[] effects = null;
        private XPeriment.DesignType dType;
        private int desLength = 0;
        /// <summary>
        /// Slice-table headers and main-effect names rebuilt by AddEstimated on each model change
        /// and passed to AoeMLR.
        /// </summary>
        private List<string> twoLHdrs;
        private List<string> lstDes;
        /// <summary>
        /// Set by CheckResponse from the Y matrix's "isresponse" metadata; ValidateMatrix blocks OK
        /// while it is false.
        /// </summary>
        private bool isResponse = false;
        /// <summary>
        /// Maps each effect's position in the current model's filtered list to its name;
        /// btnMove_Click uses it to restore that order when an effect returns.
        /// </summary>
        private Dictionary<int, string> dicVars = new Dictionary<int, string>();
        /// <summary>
        /// Matrices computed by AoeMLR on OK; GetResult builds the DOE result only when this list
        /// is non-empty.
        /// </summary>
        private List<ELROTIA.Interfaces.IMatrix> matrixList = new List<ELROTIA.Interfaces.IMatrix>();
        private AoeMLR aoe = null;
        /// <summary>
        /// Fixed value passed to AoeMLR as its typeCount.
        /// </summary>
        private int typeCount = 3;
        /// <summary>
        /// Raw "isdesign" metadata of the selected X part. It starts as the empty string, and
        /// ValidateMatrix treats null and empty alike as "not a design".
        /// </summary>
        private string isDesign = string.Empty;
        private TooltipCtrl unscTooltip = new TooltipCtrl();
        /// <summary>
        /// Set once a response matrix has been picked automatically in SetDesign, so that search
        /// does not run again while the dialog is open.
        /// </summary>
        private bool firstTime = false;
        private string errorText = string.Empty;
        /// <summary>
        /// Maps every effect of the selected model group to its variable names; filled by
        /// AddEstimated and handed to AoeMLR.
        /// </summary>
        private Dictionary<string, string> dicVariables = new Dictionary<string, string>();
        /// <summary>
        /// Holds the PLS result after OK, or the DOE result that GetResult creates.
        /// </summary>
        private ELROTIA.Interfaces.IResult res = null;
        private bool isClassDOE = true;
        /// <summary>
        /// Type name of the current design, empty when des is null; it decides whether classical
        /// analysis is allowed and is written into the result metadata.
        /// </summary>
        private string designType = string.Empty;
        /// <summary>
        /// Positions recorded when effects move to the not-estimated list, and removed again by
        /// value when they are selected to come back.
        /// </summary>
        List<int> lstSelIndices = new List<int>();
        #endregion

        #region [ Constructor ]
        /// <summary>
        /// The application reference is stored before the designer setup runs, because the Load
        /// handler needs it to initialize the selectors.
        /// </summary>
        public frmDOE(ELROTIA.Interfaces.IApplication app)
        {
            this.app = app;
            InitializeComponent();
        }
        #endregion

        #region [ form events ]
        /// <summary>
        /// Handlers are attached after Initialize, so selection changes made during initialization
        /// do not reach them.
        /// </summary>
        private void frmDOE_Load(object sender, EventArgs e)
        {
            dataSelectorX.Initialize(app);
            dataSelectorY.Initialize(app);
            // Replaces the designer's "Data" group text of the X selector with an empty string.
            dataSelectorX.GroupText = string.Empty;

            dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
            dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
        }

        /// <summary>
        /// Design setup waits for Shown, so that both selectors are already initialized in Load.
        /// </summary>
        private void frmDOE_Shown(object sender, EventArgs e)
        {
            InitializeDesign();
        }
        
        /// <summary>
        /// Runs from Shown and after every X range change, so the effect lists and the OK state
        /// follow the current X selection.
        /// </summary>
        private void InitializeDesign()
        {
            xInputMatrix = dataSelectorX.GetMatrix();

            // Only the exact metadata value "true" counts. When the project has no design object
            // for the matrix, one is built from the matrix's stored design XML.
            if (xInputMatrix.GetMetadata("isdesign") == "true")
            {
                IProject proj = app.GetProject();
                ELROTIA.Interfaces.IResult result = null;

                // Each step skips quietly when the project or the matrix's result is missing. A
                // design is attached only when the result exists but has no design yet, so an
                // existing design is never replaced.
                if (proj != null)
                {
                    result = proj.GetResultOfMatrix(xInputMatrix.GetInternalName());
                    if (result != null && result.GetDesign() == null)
                    {
                        XPeriment.Design designAT = new XPeriment.Design(xInputMatrix.GetDesignXML(), app.GetUserName());
                        designAT.getDisplayMode();
                        result.AddDesign(designAT);
                    }
                }
            }
            // The selected part is read after the design check so that SetDesign sees the current
            // range.
            selectedX = dataSelectorX.GetSelectedMatrix();

            yInputMatrix = dataSelectorY.GetMatrix();
            selectedY = dataSelectorY.GetSelectedMatrix();

            // SetDesign sets isDesign and des, and AddEstimatedList and ValidateMatrix both read
            // them, so this order must hold.
            SetDesign();
            AddEstimatedList();
            ValidateMatrix();
        }

        /// <summary>
        /// The whole X matrix and its selected part are refreshed first because InitializeDesign
        /// and CheckResponse read these fields.
        /// </summary>
        private void dataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            xInputMatrix = dataSelectorX.GetMatrix();
            selectedX = dataSelectorX.GetSelectedMatrix();
            
            // isResponse is refreshed from the current Y matrix before the design is re-read and
            // validated.
            CheckResponse();
            InitializeDesign();
        }

        /// <summary>
        /// Any non-null "isresponse" value counts, unlike SetDesign's search, which needs "true".
        /// With no Y matrix, isResponse keeps its last value.
        /// </summary>
        private void CheckResponse()
        {
            // Runs only when a Y matrix is set.
            if (yInputMatrix != null)
            {
                string response = yInputMatrix.GetMetadata("isresponse");
                if (response != null)
                {
                    isResponse = true;
                }
                else 
                {
                    isResponse = false;
                }
            }
        }

        /// <summary>
        /// Whole Y matrix and its selected part are stored before CheckResponse reads the metadata.
        /// </summary>
        private void dataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            yInputMatrix = dataSelectorY.GetMatrix();
            selectedY = dataSelectorY.GetSelectedMatrix();

            CheckResponse();
            // The design is only re-read for a response-flagged Y matrix, but validation always
            // reruns.
            if (isResponse)
            {
                this.SetDesign();
            }
            ValidateMatrix();
        }

        /// <summary>
        /// Thos checks whether the response variables are all in valid numbers
        /// </summary>
        private bool IsResponseEmpty()
        {
            // Dimension 0 is rows (samples) and dimension 1 is columns (responses), as in the
            // other size checks here.
            int sampleCount = Convert.ToInt32(selectedY.GetSize(0));
            int resCount = Convert.ToInt32(selectedY.GetSize(1));
            List<int> indexList = new List<int>();
            // result is not reset per cell, so a null cell keeps the value read before it.
            double result = double.NaN;

            for (int r = 0; r < sampleCount; r++)
            {
                for (int c = 0; c < resCount; c++)
                {
                    // A column is counted at most once, at its first cell that yields a non-NaN
                    // value, and later cells of that column are not read.
                    if (!indexList.Contains(c))
                    {
                        object obj = selectedY.GetElement(new long[] { r, c });
                        if (obj != null)
                        {
                            // Values go through float before being stored as double, so they carry
                            // float precision.
                            result = (float)Convert.ToDouble(obj);
                        }

                        // double.Equals treats NaN as equal to NaN, unlike ==, so this test really
                        // detects NaN.
                        if (!result.Equals(double.NaN))
                        {
                            indexList.Add(c);
                        }
                    }
                }
            }
            // Returns false only when every column produced a number. Example: three columns where
            // column 2 is NaN in every row, and is read before any number appears, give a count of
            // 2, so the method returns true.
            if (indexList.Count == resCount)
            {
                return false;
            }
            else {
                return true;
            }
        }

        #endregion

        #region [ private functions ]

        /// <summary>
        /// Checks run in a fixed order, and the first one that fails shows its tooltip and disables
        /// OK. Only the final branch enables it. Tab index 1 is the "Model Inputs" page, because
        /// tabModel is added first.
        /// </summary>
        private void ValidateMatrix()
        {
            if (selectedX != null && selectedY != null)
            {
                // Both a missing "isdesign" key and an empty value fail this first check.
                if (isDesign == null || isDesign == string.Empty)
                {
                    btnOK.Enabled = false;
                    tabDOE.SelectedIndex = 1;
                    unscTooltip.Show(dataSelectorX, 1, "Selected matrix is not design matrix", "Error", ToolTipIcon.Error);
                }

                else if (selectedY.IsAllMissing())
                {
                    btnOK.Enabled = false;
                    tabDOE.SelectedIndex = 1;
                    unscTooltip.Show(dataSelectorY, 1, "Response variable cannot be empty", "Error", ToolTipIcon.Error);
                }

                else if (des == null)
                {
                    btnOK.Enabled = false;
                    tabDOE.SelectedIndex = 1;
                    unscTooltip.Show(dataSelectorX, 1, "Select any design matrix", "Error", ToolTipIcon.Error);
                }

                else if (!isResponse)
                {
                    btnOK.Enabled = false;
                    tabDOE.SelectedIndex = 1;
                    unscTooltip.Show(dataSelectorY, 1, "Select any response matrix", "Error", ToolTipIcon.Error);
                }
                else if (!IsSampleMatch()) {
                    // Unlike the other failures, this one leaves the selected tab unchanged.
                    btnOK.Enabled = false;
                    unscTooltip.Show(dataSelectorY, 1, "Number of samples of design and response matrix should match", "Error", ToolTipIcon.Error);
                }

                else if (lstEstimated.Items.Count < 2)
                {
                    // When there are no models at all, this branch changes nothing, so OK keeps
                    // whatever state it had before.
                    if (cmbModel.Items.Count > 0)
                    {
                        btnOK.Enabled = false;
                        unscTooltip.Show(lstEstimated, 1, "Minimum 2 variables required to perform analysis", "Error", ToolTipIcon.Error);
                    }
                }
                else
                {
                    // Checked last because it reads every Y column, and only after the model has
                    // at least two estimated effects.
                    if (IsResponseConstant())
                    {
                        btnOK.Enabled = false;
                        tabDOE.SelectedIndex = 1;
                        unscTooltip.Show(dataSelectorY, 1, "All values in response cannot be constant", "Error", ToolTipIcon.Error);
                    }
                    else
                    {
                        btnOK.Enabled = true;
                    }
                }
            }
            else {
                // With either selector lacking a selected part, OK is disabled without any
                // tooltip.
                btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// This method checks whether the row count of X Input and Y input are equal
        /// </summary>
        private bool IsSampleMatch()
        {
            // Compares row counts (dimension 0) only.
            if (selectedX.GetSize(0) == selectedY.GetSize(0))
            {
                return true;
            }
                return false;
        }

        /// <summary>
        /// This method  will initialize the Design object
        /// </summary>
        private void SetDesign()
        {
            // Nothing changes until both selections exist, so isDesign keeps its earlier value.
            if (selectedX != null && selectedY != null)
            {
                lstNotEstimated.Items.Clear();
                IProject project = app.GetProject();
                string matName = dataSelectorX.GetMatrix().GetInternalName();
                // The result is looked up by the whole X matrix's internal name, as in
                // InitializeDesign.
                ELROTIA.Interfaces.IResult result = project.GetResultOfMatrix(matName);

                // Read from the selected X part, while InitializeDesign reads the whole matrix's
                // metadata.
                isDesign = selectedX.GetMetadata("isdesign");

                // Any non-null value enters this branch, including values other than "true".
                if (isDesign != null)
                {
                    des = result != null ? result.GetDesign() as XPeriment.Design : null;

                    if (des != null)
                    {
                        desLength = des.getMainEffects().Length;
                        dType = des.getType();
                    }
                    else
                    {
                        // Without a design object all model and effect lists are cleared, so
                        // ValidateMatrix then reports the missing design.
                        cmbModel.Items.Clear();
                        this.lstEstimated.Items.Clear();
                        this.lstNotEstimated.Items.Clear();
                    }

                    // Example: when des is null, designType is empty, so rbtDoe stays enabled.
                    designType = des != null ? des.getTypeName() : string.Empty;

                    // A D-Optimal design allows only PLS, so the classical option is disabled and
                    // PLS is checked.
                    if (designType == "D-Optimal")
                    {
                        rbtDoe.Enabled = false;
                        rbtPLS.Checked = true;
                    }
                    else
                    {
                        rbtDoe.Enabled = true;
                    }

                    // firstTime limits the automatic response pick to one search. The loop does
                    // not stop at a match, so each project matrix flagged "isresponse" = "true"
                    // with the same row count is set in turn and the last one stays selected.
                    if (!firstTime)
                    {
                        int count = project.GetMatrixCount();

                        for (int index = 0; index < count; index++)
                        {
                            ELROTIA.Interfaces.IMatrix mat = project.GetMatrix(index);
                            string response = mat.GetMetadata("isresponse");
                            if (response == "true")
                            {
                                if (selectedX.GetSize(0) == mat.GetSize(0))
                                {
                                    // SetMatrix on the Y selector can raise its range-change
                                    // handler, which calls back into SetDesign; firstTime is set
                                    // only after that call returns.
                                    dataSelectorY.SetMatrix(mat);
                                    firstTime = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method add the unique effects to estimated effect list
        /// </summary>
        private void AddEstimatedList()
        {
            // Any exception inside is swallowed, for example when isDesign is set but des is null,
            // which leaves the lists as they were at the failure point.
            try
            {
                if (isDesign != null)
                {
                    dicVars.Clear();
                    dicVariables.Clear();
                    string[] eff = des.getVariableNames();
                    string[] eff2 = des.getEffectNames(false);//names of all effects
                    int levelCount = des.countVariables();
                    string[] totEff = new string[levelCount + eff2.Length];
                    eff.CopyTo(totEff, 0);
                    eff2.CopyTo(totEff, eff.Length);

                    List<ELROTIA.Interfaces.MatrixColumnRange> ranges = dataSelectorX.GetMatrix().GetColumnRanges();
                    // Each row of the column-group table holds a model name at column 0 and, as
                    // AddEstimated reads it, a string array of effect names at column 1.
                    object[,] colGrps = des.getColumnGroups();
                    cmbModel.Items.Clear();
                    for (int i = 0; i <= colGrps.GetUpperBound(0); i++)
                    {
                        // The combo is cleared and refilled, so its order follows the rows of the
                        // column-group table.
                        cmbModel.Items.Add(colGrps[i, 0].ToString());
                    }

                    // Without a break, the last column range whose name starts with "Design" (or
                    // "Response" for Y) is the one left selected.
                    for (int i = 0; i < ranges.Count; i++)
                    {
                        if (ranges[i].Name.StartsWith("Design"))
                        {
                            // Setting SelectedColumnRange on a selector may raise its range-change
                            // handler, so this can re-enter InitializeDesign or SetDesign.
                            dataSelectorX.SelectedColumnRange = ranges[i];
                        }
                    }

                    List<ELROTIA.Interfaces.MatrixColumnRange> col = dataSelectorY.GetMatrix().GetColumnRanges();
                    for (int i = 0; i < col.Count; i++)
                    {
                        if (col[i].Name.StartsWith("Response"))
                        {
                            dataSelectorY.SelectedColumnRange = col[i];
                        }
                    }

                    // Items.Clear resets SelectedIndex to -1, so setting 0 here always raises
                    // SelectedIndexChanged, which runs AddEstimated and fills the effect lists.
                    if (cmbModel.Items.Count > 0)
                    {
                        cmbModel.SelectedIndex = 0;
                    }
                }
                else
                {
                    cmbModel.Items.Clear();
                    dicVars.Clear();
                    lstEstimated.Items.Clear();
                    lstNotEstimated.Items.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// With anything selected in lstEstimated, those effects move to lstNotEstimated. Otherwise
        /// the selected not-estimated effects move back when CanRemove allows it. The estimated
        /// list wins when both lists have selections.
        /// </summary>
        private void btnMove_Click(object sender, EventArgs e)
        {
            List<string> selectedList = new List<string>();
            string selElem = string.Empty;
            string unselElem = string.Empty;
            int selCount = lstEstimated.SelectedItems.Count;

            try
            {
                if (selCount > 0)
                {
                    // Texts are copied first because removing items shifts the selected indices.
                    for (int index = 0; index < lstEstimated.SelectedIndices.Count; index++)
                    {
                        int ind = lstEstimated.SelectedIndices[index];
                        selectedList.Add(lstEstimated.Items[ind].ToString());
                    }

                    for (int index = 0; index < selectedList.Count; index++)
                    {
                        selElem = selectedList[index];
                        // Items are found again by text because earlier removals in this loop
                        // shift the positions.
                        int elemIndex = lstEstimated.Items.IndexOf(selElem);
                        if (elemIndex != -1)
                        {
                            lstNotEstimated.Items.Add(selElem);
                            lstEstimated.Items.RemoveAt(elemIndex);
                            //check if any interactions in the estimated list
                            //if present add that to non estimated lst
                            if (selElem.Length == 1)
                            {
                                RemoveRelatedItems(selElem);
                            }
                            lstSelIndices.Add(elemIndex);
                        }
                    }
                    lstNotEstimated.Focus();
                }
                else if (lstNotEstimated.SelectedItems.Count > 0)
                {
                    int index1 = 0;
                    string selElem1 = string.Empty;
                    int index2 = 0;
                    selectedList.Clear();
                    for (int index = 0; index < lstNotEstimated.SelectedIndices.Count; index++)
                    {
                        int ind = lstNotEstimated.SelectedIndices[index];
                        selectedList.Add(lstNotEstimated.Items[ind].ToString());
                        // List<int>.Remove deletes the first entry equal to this position, and
                        // does nothing when there is none.
                        lstSelIndices.Remove(ind);
                    }

                    for (int index = 0; index < selectedList.Count; index++)
                    {
                        selElem1 = selectedList[index];
                        // Looked up on each pass because earlier removals in this loop shift
                        // positions in lstNotEstimated.
                        int elemIndex = lstNotEstimated.Items.IndexOf(selElem1);
                        // Refused interactions stay in lstNotEstimated and are not reported.
                        if (CanRemove(selElem1))
                        {

                            // index1 is declared outside the loop, so a name missing from dicVars
                            // keeps the position found for the previous item.
                            foreach (KeyValuePair<int, string> item in dicVars)
                            {
                                if (item.Value.Equals(selElem1))
                                {
                                    index1 = item.Key;
                                    break;
                                }
                            }
                            // Reinserts the item just before the first estimated item whose
                            // original position in dicVars is higher, so model order comes back.
                            // Example: dicVars {0:A,1:B,2:C}, estimated [A,C], returning B
                            // (position 1): at i=0, 1 == i+1, so B goes to index 1 giving [A,B,C].
                            for (int i = 0; i < lstEstimated.Items.Count; i++)
                            {
                                foreach (KeyValuePair<int, string> item in dicVars)
                                {
                                    if (item.Value.Equals(lstEstimated.Items[i].ToString()))
                                    {
                                        // index2 ends as the dicVars position of the estimated
                                        // item at i.
                                        index2 = item.Key;
                                    }
                                }

                                if (index1 < index2)
                                {
                                    lstEstimated.Items.Insert(i, selElem1);
                                    break;
                                }
                                else if (index1 == (i + 1))
                                {
                                    lstEstimated.Items.Insert(index1, selElem1);
                                    break;
                                }
                            }
                            // Fallbacks append the item when its original position lies past the
                            // end of the current list or when the list is empty. Example:
                            // estimated [B] with dicVars {0:A,1:B,2:C,3:D} and D returning gives
                            // no match in the loop, and 3 > 1 appends D.
                            if (index1 > lstEstimated.Items.Count && !lstEstimated.Items.Contains(selElem1))
                            {
                                lstEstimated.Items.Insert(lstEstimated.Items.Count, selElem1);
                            }
                            else if (lstEstimated.Items.Count == 0)
                            {
                                lstEstimated.Items.Insert(lstEstimated.Items.Count, selElem1);
                            }
                            
                            // The item leaves lstNotEstimated only when CanRemove allowed it.
                            lstNotEstimated.Items.RemoveAt(elemIndex);
                        }
                    }
                }
            }
            catch
            {
            }
            // Validation runs even after a swallowed exception, so OK reflects the current list,
            // which needs at least two effects.
            ValidateMatrix();
        }

        /// <summary>
        /// Names are matched by substring, so "A" matches "AB" and "CA". Items are collected first
        /// and removed afterwards so the index loop is not disturbed.
        /// </summary>
        private void RemoveRelatedItems(string selected)
        {
            List<string> deleteList = new List<string>();
            string eachItem = string.Empty;
            for (int itemIndex = 0; itemIndex < lstEstimated.Items.Count; itemIndex++)
            {
                eachItem = lstEstimated.Items[itemIndex].ToString();
                // Single-character items are main effects and are never removed here.
                if (eachItem.Length > 1)
                {
                    if (eachItem.Contains(selected))
                    {
                        // The same item object is added to lstNotEstimated, and only its text is
                        // kept for the removal pass.
                        lstNotEstimated.Items.Add(lstEstimated.Items[itemIndex]);
                        deleteList.Add(lstEstimated.Items[itemIndex].ToString());
                    }
                }
            }

            for (int deleteIndex = 0; deleteIndex < deleteList.Count; deleteIndex++)
            {
                lstEstimated.Items.Remove(deleteList[deleteIndex]);
            }
        }

        /// <summary>
        /// A main effect (one character) can always return. An interaction returns only when none
        /// of its letters is a main effect still in the not-estimated list. Example: "AB" is
        /// refused while "A" is not estimated. With no main effects there, it is allowed.
        /// </summary>
        private bool CanRemove(string selected)
        {
            List<string> twoLst = new List<string>();
            // A main effect skips the check, and an interaction with no main effects in
            // lstNotEstimated leaves the loop with the starting true.
            bool hasInteraction = true;
            if (selected.Length > 1)
            {
                for (int index = 0; index < lstNotEstimated.Items.Count; index++)
                {
                    string strItem = lstNotEstimated.Items[index].ToString();
                    if (strItem.Length == 1)
                    {
                        twoLst.Add(strItem);
                    }
                }

                for (int index = 0; index < twoLst.Count; index++)
                {
                     if (!selected.Contains(twoLst[index]))
                     {
                         hasInteraction = true;
                     }
                    else
                     {
                         return false;
                     }
                }
            }
            return hasInteraction;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Both analyses read the response values from des, so they are written into the design
            // first. The button's DialogResult closes the dialog after this handler returns.
            SetResponseVariables();
            // If neither method is checked, only the response values are written and nothing is
            // computed.
            if (rbtDoe.Checked)
            {
                GetAoeMLRMatrices();
            }
            else if (rbtPLS.Checked)
            {
                GetAoePLSMatrices();
            }
        }

        /// <summary>
        /// A single constant response column is enough to block the analysis.
        /// </summary>
        private bool IsResponseConstant()
        {
            bool responseConstant = false;
            // With zero Y columns the loop body never runs and false is returned.
            for (int col = 0; col < Convert.ToInt32(selectedY.GetSize(1)); col++)
            {
                if (selectedY.IsConstant(1,col))
                {
                    return true;
                }
                else 
                {
                    responseConstant = false;
                }
            }
            return responseConstant;
        }

        /// <summary>
        /// Builds selMatrix from the whole X matrix's columns whose headers match estimated
        /// effects, asks PlsAnova for the predictor matrix, weights and component count, runs
        /// PLSWrapper.PLS, and stores the outcome in res for GetResult.
        /// </summary>
        private void GetAoePLSMatrices()
        {
            ELROTIA.Interfaces.IMatrix selMatrix = null;
            // Works on a clone so that the range built below does not touch the project's matrix.
            ELROTIA.Interfaces.IMatrix matX = xInputMatrix.Clone();
            object[] xHeaders = matX.GetHeaders(1, 0);
            List<int> indices = new List<int>();
            for (int txt = 0; txt < xHeaders.Length; txt++)
            {
                string header = xHeaders[txt].ToString();
                string tmp;
                // Fractional factorial headers carry extra text after "=", so only the part before
                // it is matched. Example: "AB = CD" is matched as "AB".
                if (des.getTypeName() == "Fractional Factorial")
                {
                    var tests = header.Split('=');
                    tmp = tests[0].Trim(); //index = 0 always
                }
                else
                {
                    tmp = xHeaders[txt].ToString();
                }
                if (lstEstimated.Items.Contains(tmp))
                {
                    indices.Add(txt);
                }
            }
            // When no header matches, selMatrix stays null and indices stays empty, and both are
            // still passed to the PlsAnova calls below.
            if (indices.Count > 0)
            {
                List<int>[] rowColList = new List<int>[2];
                // Keeps every row ("1-N") and only the columns of the estimated effects.
                rowColList[0] = RangeParserControl.GetList("1-" + matX.GetSize(0));
                rowColList[1] = indices;

                ELROTIA.Interfaces.MatrixRange range = new MatrixRange("Xinput", rowColList, matX);
                selMatrix = range.GetAsMatrix(true);
            }

            PlsAnova pls = new PlsAnova(des);

            ELROTIA.Interfaces.IMatrix predMatrix = pls.GetSplittedValuesMatrix(xInputMatrix, indices);

            PLSWrapper plsw = new PLSWrapper(app);

            // The segment matrix is sized by the row count of the predictor matrix.
            int rowCount = Convert.ToInt32(predMatrix.GetSize(0));

            ELROTIA.Interfaces.IMatrix segments = plsw.CreateSegment(1, rowCount, 1, rowCount);

            pls.GetValuesMatrix(xInputMatrix);
            pls.GetValuesMatrix(xInputMatrix, indices);
            // Separate weight matrices are built for the predictors and for the selected
            // responses.
            ELROTIA.Interfaces.IMatrix predWgt = pls.GetWgtMatrix(predMatrix);
            ELROTIA.Interfaces.IMatrix yWgt = pls.GetWgtMatrix(selectedY);

            // The number of components passed to PLS comes from GetOptimalPC on the selected X
            // columns.
            int pc = Convert.ToInt32(pls.GetOptimalPC(selMatrix, segments));

            res = plsw.PLS(
                    predMatrix,
                    yInputMatrix.Clone(),
                    predMatrix,
                    selectedY.Clone(),
                    predWgt,
                    yWgt,
                    null,
                    null,
                    1,
                    pc,
                    3,
                    1,
                    segments,
                    null,
                    null,
                    1,
                    -1,
                    null,
                    null,
                    null,
                    null
                );
            // Summary and coefficient tables are added only when PLS returned a result.
            if (res != null)
            {
                // Both tables are added to the same result object that GetResult later names and
                // tags.
                pls.AddSummaryTable(res);
                pls.AddBCoeffsMatrix(res);
            }
        }

        /// <summary>
        /// This method will set the calculated response values to result of matrix
        /// </summary>
        private void SetResponseVariables()
        {
            bool isVarChanged = false;
            int Variable_Count;
            int Max_Y_Or_Var_Count;
            ArrayList variables;

            // The initial value is replaced by the comparison below, which keeps the larger of the
            // Y column count and the design's response count.
            Max_Y_Or_Var_Count = Convert.ToInt32(yInputMatrix.GetSize(1)); //Counting the number of response variable

            variables = des.getVariables(VariableType.RESPONSE);
            List<string> des_list = new List<string>();
            List<string> respVarNames = new List<string>();
            for (int i = 0; i < variables.Count; i++)
            {
                // des_list holds the ids of the design's current response variables and is what
                // new headers are checked against.
                des_list.Add(((XPeriment.Variable)variables[i]).getId());
            }

            int yrescount = Convert.ToInt32(yInputMatrix.GetSize(1));
            string respVar = string.Empty;
            if (yrescount > variables.Count) // getting the highest count of the variable
            {
                Max_Y_Or_Var_Count = yrescount;
            }
            else
            {
                Max_Y_Or_Var_Count = variables.Count;
            }

            yInputMatrix.GetHeaders(1, 1);

            for (int index = 0; index < Convert.ToInt32(yInputMatrix.GetSize(1)); index++)
            {
                // Header text for every whole-Y column, in column order; IndexOf below maps a
                // header back to its column.
                respVarNames.Add(yInputMatrix.GetHeader(1, 1, index).ToString());
            }

            // Each position k from 1 up to the larger of the Y column count and the design's
            // response count is matched against a Y column header equal to "k". A match adds a
            // response variable with that header when no response id equals it; no match deletes
            // design variable "k". Example: headers "1","3" with three design responses keep 1 and
            // 3 and delete "2".
            for (Variable_Count = 0; Variable_Count < Max_Y_Or_Var_Count; Variable_Count++)
            {
                string temp = Convert.ToString(Variable_Count + 1);
                if (respVarNames.Contains(temp))
                {
                    int index = respVarNames.IndexOf(temp);
                    object objVar = yInputMatrix.GetHeader(1, 1, index);
                    // A null header cannot match a numeric string, so this branch only falls back
                    // to the 0-based count as a name.
                    if (objVar == null)
                    {
                        respVar = Variable_Count.ToString();
                    }
                    else
                    {
                        respVar = objVar.ToString();
                    }

                    if (!des_list.Contains(respVar))
                    {
                        XPeriment.Variable tmpResponseVar = new XPeriment.Variable();
                        
                        tmpResponseVar.setName(respVar);
                        tmpResponseVar.setVariableType(VariableType.RESPONSE);
                        des.add(VariableType.RESPONSE, tmpResponseVar);
                        isVarChanged = true;
                    }
                }
                else
                {
                    // Deleting by the string "k" removes the design variable with that identifier,
                    // as deleteVariable is called.
                    des.deleteVariable(Convert.ToString(Variable_Count + 1));
                }
            }

            des.isRandomized();
            // Re-read so the list reflects the additions and deletions above.
            variables = des.getVariables(VariableType.RESPONSE);
            // The selected Y part is fetched again so the loop below uses the current range.
            selectedY = dataSelectorY.GetSelectedMatrix();

            var rCount = des.getReferenceSampleCount();
            int inRows = Convert.ToInt32(selectedY.GetSize(0));

            for (int col = 0, inCols = Convert.ToInt32(selectedY.GetSize(1)); col < inCols; col++)
            {
                for (int row = 0; row < inRows; row++)
                {
                    // Row headers hold 1-based run numbers, and getRun takes them 0-based by row
                    // order, so sample "5" fills run 4. Rows with a null sample header are
                    // skipped, and the Y column index selects the response slot.
                    var sampleNo = selectedY.GetHeader(0, 1, row);
                    if (sampleNo != null && sampleNo != (object)string.Empty)
                    {
                        var runNo = Convert.ToInt32(sampleNo);
                        runNo--;
                        XPeriment.Run run = des.getRun(XPeriment.RunSortOrder.BY_ROWORDER, runNo);
                        // The column index in the selected Y part is used as the response slot,
                        // and each value goes through float.
                        run.setResponse(col, (float)Convert.ToDouble(selectedY.GetElement(new long[] { row, col })));
                    }
                }
            }
            
            // Only added response variables set isVarChanged, and only then is the design XML
            // written back to the source matrix behind the project node.
            if (isVarChanged)
            {
                // The design XML is written to the source matrix found through the navigator
                // node's tag, not to xInputMatrix itself.
                System.Windows.Forms.TreeNode node = app.GetProjectNavigator().GetNode(xInputMatrix);
                ELROTIA.Interfaces.TabNodeAssociation association = (ELROTIA.Interfaces.TabNodeAssociation)node.Tag;
                ELROTIA.Interfaces.IMatrix matrix = association.GetSourceMatrix();
                matrix.SetDesignXML(des.ToXml(false));
            }
        }

        /// <summary>
        /// This method will calculate the matrix of the values
        /// </summary>
        private List<ELROTIA.Interfaces.IMatrix> GetAoeMLRMatrices()
        {
            // A new AoeMLR is created on each OK, and all its inputs are copied from the form's
            // fields before GetMatrixList runs.
            aoe = new AoeMLR();
            aoe.dicVariables = dicVariables;
            aoe.selectedY = selectedY;
            aoe.xInputMatrix = xInputMatrix;
            aoe.selectedX = selectedX;
            aoe.des = des;
            aoe.typeCount = typeCount;

            // When selectedY is null, effects keeps its earlier value, which is null before the
            // first run.
            if (selectedY != null)
            {
                effects = new string[lstEstimated.Items.Count];
                int selectedYCol = Convert.ToInt32(selectedY.GetSize(1));
                for (int index = 0; index < lstEstimated.Items.Count; index++)
                {
                    effects[index] = lstEstimated.Items[index].ToString();
                }
            }

            aoe.effects = effects;
            aoe.twoLHdrs = twoLHdrs;
            aoe.lstDes = lstDes;
            // The returned list is also kept in matrixList, which GetResult reads.
            matrixList = aoe.GetMatrixList();
            return matrixList;
        }

        /// <summary>
        /// get the analysis result output
        /// </summary>
        public ELROTIA.Interfaces.IResult GetResult()
        {
            // Reads the method chosen when OK was clicked, so it must run after btnOK_Click has
            // computed.
            if (rbtDoe.Checked)
            {
                if (matrixList.Count > 0)
                {
                    res = new ELROTIA.Interfaces.Result("DOE Analysis");
                    // The DOE result is built only here, from the matrices computed on OK, and the
                    // design object is attached to it.
                    aoe.CreateAOEResultStruct(res, matrixList);

                    res.SetMetadata("responsecount", selectedY.GetSize(1).ToString());
                    res.SetMetadata("viewer", "doeviewer");
                    res.SetMetadata("modeltype", "doe");
                    res.SetMetadata("ismulcomp", aoe.isMulCompSuccess.ToString());
                    res.AddDesign(des);
                    res.SetMetadata("origin", GetOriginInfo());

                    SetAuditTrial();
                }
            }
            else if (rbtPLS.Checked)
            {
                // On the PLS path res is the object PLSWrapper returned on OK, renamed and tagged
                // here.
                if (res != null)
                {
                    res.SetName("DOE PLS");
                    res.SetMetadata("viewer", "doeplsviewer");
                    res.SetMetadata("responsecount", selectedY.GetSize(1).ToString());
                    res.SetMetadata("modeltype", "doepls");

                    SetAuditTrial();
                }
            }
            // Design type is recorded on both paths, but origin info only on the classical path.
            if (res != null)
            {
                res.SetMetadata("designtype", designType);
            }

            // The status message is shown in addition to returning res, which may be null.
            if (selectedY == null)
            {
                app.SetStatusBarTextBlink("There is no response variable in design matrix", 0);
            }
            return res;
        }

        /// <summary>
        /// Returns the creation info of the matrix
        /// </summary>
        private string GetOriginInfo()
        {
            // Needs a selected model, because a null SelectedItem would throw on ToString.
            StringBuilder sb = new StringBuilder();

            // Every value comes from des and the current selections, so des, cmbModel's selected
            // item and both selected parts must exist.
            string goal = des.getGoal().ToString();
            // This local designType shadows the field and is read straight from the design.
            string designType = des.getTypeName();
            string description = des.GetDescription();
            string model = cmbModel.SelectedItem.ToString();
            string samples = Convert.ToString(selectedX.GetSize(0));
            string xVariables = Convert.ToString(selectedX.GetSize(1));
            string yVariables = Convert.ToString(selectedY.GetSize(1));

            sb.AppendFormat("Created: {0}" + Environment.NewLine 
                + "Goal: {1}" + Environment.NewLine
                + "Design type: {2}" + Environment.NewLine
                + "Description: {3}" + Environment.NewLine
                + "Model: {4}" + Environment.NewLine
                + "X Samples: {5}" + Environment.NewLine
                + "X Variables: {6}" + Environment.NewLine
                + "Y Variables: {7}", DateTime.Now.ToString(), goal, designType, description, model, samples, xVariables, yVariables);
            return sb.ToString();
        }

        /// <summary>
        /// Adds statement to session audit trail
        /// </summary>
        private void SetAuditTrial()
        {
            // With neither method checked, an empty statement is still sent to the audit trail.
            StringBuilder statement = new StringBuilder();
            if (rbtDoe.Checked)
            {
                statement.Append("Applied Classical DOE analysis on Design:" + xInputMatrix.GetName() + ";Response:" + yInputMatrix.GetName());
            }
            else if (rbtPLS.Checked)
            {
                statement.Append("Applied PLS analysis on Design:" + xInputMatrix.GetName() + ";Response:" + yInputMatrix.GetName());
            }
            app.Audit(statement.ToString());
        }
        /// <summary>
        /// Fires when AddEstimatedList selects model 0 and when the user picks a model. The list
        /// rebuild runs first, then the drop-down is widened to fit the longest model name.
        /// </summary>
        private void cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            AddEstimated();
            if (cmbModel.Items.Count > 0)
            {
                cmbModel.DropDownWidth = GetDropdownWidth(cmbModel);
            }
        }

        private void AddEstimated()
        {
            string[] effUsed;
            // Headers of the selected X part only, so effects whose letters fall outside the
            // chosen columns are dropped.
            object[] hdr = selectedX.GetHeaders(1, 0);
            string effectcal = string.Empty;
            // All X column headers are joined into one string, and an effect is kept only if every
            // character of its name occurs somewhere in it. Example: headers "A","B","C" give
            // "ABC", so "AB" is kept and "AD" is dropped.
            for (int i = 0; i < hdr.Length; i++)
            {
                effectcal += hdr[i];
            }

            try
            {
                if (isDesign != null)
                {
                    this.lstNotEstimated.Items.Clear();

                    object[,] colGrp = des.getColumnGroups();

                    // A SelectedIndex of -1 would make this lookup throw, and the catch below
                    // absorbs it after lstNotEstimated has been cleared.
                    string[] effects1 = (string[])colGrp[cmbModel.SelectedIndex, 1];
                    List<string> eff = new List<string>();
                    // The flag is not reset per effect, so an effect with an empty name takes the
                    // result of the previous effect.
                    Boolean allLettersFound = false;

                    for (int index = 0; index < effects1.Length; index++)
                    {
                        string effect = effects1[index];
                        for (int charIndex = 0; charIndex < effect.Length; charIndex++)
                        {
                            if (effectcal.Contains(effect.Substring(charIndex, 1)))
                            {
                                allLettersFound = true;
                            }
                            else
                            {
                                allLettersFound = false;
                                break;
                            }
                        }
                        if (allLettersFound)
                        {
                            eff.Add(effects1[index]);
                        }
                    }

                    this.lstEstimated.Items.Clear();
                    dicVars.Clear();
                    // The model's effect lists are rebuilt from scratch, so any moves the user
                    // made between the lists are discarded. dicVars keeps each effect's original
                    // position for later reinsertion.
                    twoLHdrs = new List<string>();
                    lstDes = new List<string>();
                    for (int index = 0; index < eff.Count; index++)
                    {
                        this.lstEstimated.Items.Add(eff[index]);
                        dicVars.Add(index, eff[index]);

                        // maintaining a list of two level headers for making a slice table
                        string effectLocal = eff[index];
                        // Interactions get a " low" and a " high" header for the slice table,
                        // while main effects get one entry and also go to lstDes. Example:
                        // [A,B,AB] gives twoLHdrs [A,B,"AB low","AB high"] and lstDes [A,B].
                        if (effectLocal.Length > 1)
                        {
                            twoLHdrs.Add(effectLocal + " low");
                            twoLHdrs.Add(effectLocal + " high");
                        }
                        else
                        {
                            lstDes.Add(effectLocal);
                            twoLHdrs.Add(effectLocal);
                        }
                    }
                    dicVariables.Clear();
                    effUsed = new string[effects1.Length];

                    // dicVariables covers every effect of the model group, including those dropped
                    // above, each mapped to its variable names from the design.
                    for (int inex = 0; inex < effects1.Length; inex++)
                    {
                        // One variable-name string is stored per effect, and adding the same
                        // effect name twice would throw and be caught below.
                        effUsed[inex] = des.getVariableNames(effects1[inex]);
                        dicVariables.Add(effects1[inex], effUsed[inex]);
                    }
                }
                else
                {
                    this.lstEstimated.Items.Clear();
                    this.lstNotEstimated.Items.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// KeyPreview is set on the form, so F1 reaches this handler even when a child control has
        /// focus.
        /// </summary>
        private void frmDOE_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        private void ShowHelp()
        {
            // The same help topic is opened from F1 and from the caption help button.
            app.ShowHelp("Design of Experiments", "analysisdlg.htm");
        }

        #endregion

        /// <summary>
        /// Both radio buttons share this handler, so isClassDOE always follows rbtDoe's checked
        /// state.
        /// </summary>
        private void OnModelChanged(object sender, EventArgs e)
        {
            if (rbtDoe.Checked)
            {
                isClassDOE = true;
            }
            else
            {
                isClassDOE = false;
            }
        }

        /// <summary>
        /// Returns the widest item text in pixels under the combo's font, truncated to int.
        /// </summary>
        private int GetDropdownWidth(ComboBox cmb)
        {
            double maxWidth = 0;
            for (int index = 0; index < cmb.Items.Count; index++)
            {
                SizeF sizef = this.CreateGraphics().MeasureString(cmb.Items[index].ToString(), cmb.Font);
                if (sizef.Width > maxWidth)
                {
                    maxWidth = sizef.Width;
                }
            }
            // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
            // even neighbour: 120.5 gives 120 and 121.5 gives 122.
            return Convert.ToInt32(maxWidth);
        }

        /// <summary>
        /// Shows the help when the help button of the caption bar is clicked
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button arrives as a non-client left-button-down with
            // hit-test HTHELP. Handling it here without calling the base keeps the standard
            // help-pointer mode from starting.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #region [ designer ]

        /// <summary>
        /// Container for designer components, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabControl tabDOE;
        private System.Windows.Forms.TabPage tabInputs;
        private ELROTIA.Components.UnscDataSelector dataSelectorX;
        private System.Windows.Forms.GroupBox grpX;
        private System.Windows.Forms.Label lblModel;
        private System.Windows.Forms.ComboBox cmbModel;
        private ELROTIA.Components.UnscDataSelector dataSelectorY;
        private System.Windows.Forms.GroupBox grpEffects;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox lstNotEstimated;
        private System.Windows.Forms.ListBox lstEstimated;
        private System.Windows.Forms.Label lblAvailable;
        private System.Windows.Forms.Label lblSelected;
        private System.Windows.Forms.Button btnMove;
        private System.Windows.Forms.TabPage tabModel;
        private System.Windows.Forms.RadioButton rbtDoe;
        private System.Windows.Forms.RadioButton rbtPLS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Disposes the designer components when disposing is true, then lets the base form release
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tabModel is added before tabInputs, so the "Method" page is index 0 and "Model Inputs"
        /// is index 1. OK carries DialogResult.OK and is the accept button, so the dialog closes
        /// after btnOK_Click returns. HelpButton shows the caption help button that WndProc
        /// handles.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabDOE = new System.Windows.Forms.TabControl();
            this.tabModel = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rbtPLS = new System.Windows.Forms.RadioButton();
            this.rbtDoe = new System.Windows.Forms.RadioButton();
            this.tabInputs = new System.Windows.Forms.TabPage();
            this.grpEffects = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lstNotEstimated = new System.Windows.Forms.ListBox();
            this.lstEstimated = new System.Windows.Forms.ListBox();
            this.lblAvailable = new System.Windows.Forms.Label();
            this.lblSelected = new System.Windows.Forms.Label();
            this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.grpX = new System.Windows.Forms.GroupBox();
            this.lblModel = new System.Windows.Forms.Label();
            this.cmbModel = new System.Windows.Forms.ComboBox();
            this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.btnMove = new System.Windows.Forms.Button();
            this.tabDOE.SuspendLayout();
            this.tabModel.SuspendLayout();
            this.tabInputs.SuspendLayout();
            this.grpEffects.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpX.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "";
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(206, 429);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = "";
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(121, 429);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabDOE
            // 
            this.tabDOE.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabDOE.Controls.Add(this.tabModel);
            this.tabDOE.Controls.Add(this.tabInputs);
            this.tabDOE.Location = new System.Drawing.Point(2, 2);
            this.tabDOE.Name = "tabDOE";
            this.tabDOE.SelectedIndex = 0;
            this.tabDOE.Size = new System.Drawing.Size(399, 426);
            this.tabDOE.TabIndex = 5;
            // 
            // tabModel
            // 
            this.tabModel.Controls.Add(this.label2);
            this.tabModel.Controls.Add(this.label1);
            this.tabModel.Controls.Add(this.rbtPLS);
            this.tabModel.Controls.Add(this.rbtDoe);
            this.tabModel.Location = new System.Drawing.Point(4, 22);
            this.tabModel.Name = "tabModel";
            this.tabModel.Padding = new System.Windows.Forms.Padding(3);
            this.tabModel.Size = new System.Drawing.Size(391, 400);
            this.tabModel.TabIndex = 1;
            this.tabModel.Text = "Method";
            this.tabModel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(78, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(251, 26);
            this.label2.TabIndex = 3;
            this.label2.Text = "Use this option if you have performed all your\r\nexperiments at the specified experimental conditions";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(77, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(247, 39);
            this.label1.TabIndex = 2;
            this.label1.Text = "Use this option if you are missing some experiments\r\nand/or have not performed all experiments at the\r\nspecified experimental conditions";
            // 
            // rbtPLS
            // 
            this.rbtPLS.AutoSize = true;
            this.rbtPLS.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbtPLS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbtPLS.Location = new System.Drawing.Point(61, 160);
            this.rbtPLS.Name = "rbtPLS";
            this.rbtPLS.Size = new System.Drawing.Size(97, 17);
            this.rbtPLS.TabIndex = 1;
            this.rbtPLS.Text = "PLS analysis\r\n";
            this.rbtPLS.UseVisualStyleBackColor = true;
            this.rbtPLS.CheckedChanged += new System.EventHandler(this.OnModelChanged);
            // 
            // rbtDoe
            // 
            this.rbtDoe.AutoSize = true;
            this.rbtDoe.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbtDoe.Checked = true;
            this.rbtDoe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbtDoe.Location = new System.Drawing.Point(61, 72);
            this.rbtDoe.Name = "rbtDoe";
            this.rbtDoe.Size = new System.Drawing.Size(259, 30);
            this.rbtDoe.TabIndex = 0;
            this.rbtDoe.TabStop = true;
            this.rbtDoe.Text = "Classical DoE analysis(Scheffe and MLR)\r\n\r\n";
            this.rbtDoe.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbtDoe.UseVisualStyleBackColor = true;
            this.rbtDoe.CheckedChanged += new System.EventHandler(this.OnModelChanged);
            // 
            // tabInputs
            // 
            this.tabInputs.Controls.Add(this.grpEffects);
            this.tabInputs.Controls.Add(this.dataSelectorY);
            this.tabInputs.Controls.Add(this.grpX);
            this.tabInputs.Controls.Add(this.btnMove);
            this.tabInputs.Location = new System.Drawing.Point(4, 22);
            this.tabInputs.Name = "tabInputs";
            this.tabInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabInputs.Size = new System.Drawing.Size(391, 400);
            this.tabInputs.TabIndex = 0;
            this.tabInputs.Text = "Model Inputs";
            this.tabInputs.UseVisualStyleBackColor = true;
            // 
            // grpEffects
            // 
            this.grpEffects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpEffects.Controls.Add(this.tableLayoutPanel1);
            this.grpEffects.Location = new System.Drawing.Point(8, 139);
            this.grpEffects.Name = "grpEffects";
            this.grpEffects.Size = new System.Drawing.Size(377, 146);
            this.grpEffects.TabIndex = 8;
            this.grpEffects.TabStop = false;
            this.grpEffects.Text = "Effects";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lstNotEstimated, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lstEstimated, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblAvailable, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSelected, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(8, 13);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(363, 129);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // lstNotEstimated
            // 
            this.lstNotEstimated.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstNotEstimated.FormattingEnabled = true;
            this.lstNotEstimated.Location = new System.Drawing.Point(181, 16);
            this.lstNotEstimated.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lstNotEstimated.Name = "lstNotEstimated";
            this.lstNotEstimated.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstNotEstimated.Size = new System.Drawing.Size(179, 108);
            this.lstNotEstimated.TabIndex = 2;
            // 
            // lstEstimated
            // 
            this.lstEstimated.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstEstimated.FormattingEnabled = true;
            this.lstEstimated.Location = new System.Drawing.Point(3, 16);
            this.lstEstimated.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.lstEstimated.Name = "lstEstimated";
            this.lstEstimated.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstEstimated.Size = new System.Drawing.Size(178, 108);
            this.lstEstimated.TabIndex = 0;
            // 
            // lblAvailable
            // 
            this.lblAvailable.AutoSize = true;
            this.lblAvailable.Location = new System.Drawing.Point(3, 0);
            this.lblAvailable.Name = "lblAvailable";
            this.lblAvailable.Size = new System.Drawing.Size(53, 13);
            this.lblAvailable.TabIndex = 6;
            this.lblAvailable.Text = "&Estimated";
            // 
            // lblSelected
            // 
            this.lblSelected.AutoSize = true;
            this.lblSelected.Location = new System.Drawing.Point(184, 0);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(73, 13);
            this.lblSelected.TabIndex = 5;
            this.lblSelected.Text = "&Not Estimated";
            this.lblSelected.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dataSelectorY
            // 
            this.dataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorY.EnableColumnRange = true;
            this.dataSelectorY.EnableMatrix = true;
            this.dataSelectorY.EnableRowRange = true;
            this.dataSelectorY.GroupText = "Responses";
            this.dataSelectorY.IsExpertMode = false;
            this.dataSelectorY.KOVisible = true;
            this.dataSelectorY.Location = new System.Drawing.Point(8, 308);
            this.dataSelectorY.Name = "dataSelectorY";
            this.dataSelectorY.SelectedColumnRange = null;
            this.dataSelectorY.SelectedRowRange = null;
            this.dataSelectorY.Size = new System.Drawing.Size(375, 89);
            this.dataSelectorY.TabIndex = 7;
            // 
            // grpX
            // 
            this.grpX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpX.Controls.Add(this.lblModel);
            this.grpX.Controls.Add(this.cmbModel);
            this.grpX.Controls.Add(this.dataSelectorX);
            this.grpX.Location = new System.Drawing.Point(5, 2);
            this.grpX.Name = "grpX";
            this.grpX.Size = new System.Drawing.Size(381, 136);
            this.grpX.TabIndex = 2;
            this.grpX.TabStop = false;
            this.grpX.Text = "Predictors";
            // 
            // lblModel
            // 
            this.lblModel.AutoSize = true;
            this.lblModel.Location = new System.Drawing.Point(10, 113);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(39, 13);
            this.lblModel.TabIndex = 3;
            this.lblModel.Text = "Model:";
            // 
            // cmbModel
            // 
            this.cmbModel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModel.FormattingEnabled = true;
            this.cmbModel.Location = new System.Drawing.Point(55, 110);
            this.cmbModel.Name = "cmbModel";
            this.cmbModel.Size = new System.Drawing.Size(258, 21);
            this.cmbModel.TabIndex = 2;
            this.cmbModel.SelectedIndexChanged += new System.EventHandler(this.cmbModel_SelectedIndexChanged);
            // 
            // dataSelectorX
            // 
            this.dataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorX.EnableColumnRange = true;
            this.dataSelectorX.EnableMatrix = true;
            this.dataSelectorX.EnableRowRange = true;
            this.dataSelectorX.GroupText = "Data";
            this.dataSelectorX.IsExpertMode = false;
            this.dataSelectorX.KOVisible = true;
            this.dataSelectorX.Location = new System.Drawing.Point(4, 15);
            this.dataSelectorX.Name = "dataSelectorX";
            this.dataSelectorX.SelectedColumnRange = null;
            this.dataSelectorX.SelectedRowRange = null;
            this.dataSelectorX.Size = new System.Drawing.Size(372, 90);
            this.dataSelectorX.TabIndex = 1;
            // 
            // btnMove
            // 
            this.btnMove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMove.Location = new System.Drawing.Point(19, 286);
            this.btnMove.Name = "btnMove";
            this.btnMove.Size = new System.Drawing.Size(72, 22);
            this.btnMove.TabIndex = 9;
            this.btnMove.Text = "Move";
            this.btnMove.UseVisualStyleBackColor = true;
            this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // frmDOE
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(402, 458);
            this.Controls.Add(this.tabDOE);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(410, 475);
            this.Name = "frmDOE";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Design Analysis";
            this.Shown += new System.EventHandler(this.frmDOE_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDOE_KeyDown);
            this.Load += new System.EventHandler(this.frmDOE_Load);
            this.tabDOE.ResumeLayout(false);
            this.tabModel.ResumeLayout(false);
            this.tabModel.PerformLayout();
            this.tabInputs.ResumeLayout(false);
            this.grpEffects.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.grpX.ResumeLayout(false);
            this.grpX.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
