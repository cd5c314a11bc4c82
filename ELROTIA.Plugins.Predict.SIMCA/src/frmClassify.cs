/*
 * Lets the user pick a data matrix in the data selector and one or more PCA, PCR or PLS results
 * from the project, then on OK exposes those results, their component counts and the model's
 * column range and keep-out strings through read-only properties. The combo box holds only results
 * whose column count and centering fit the selection, and the list view holds the models actually
 * chosen, with a parallel numPCs array for the "Use" column. Shared fields (isPretreat,
 * allRangesSame, metadata, the two column counts, xRange, xKeepOut) are rewritten by SetModelInfo
 * or SetModelInfoWhenAllRangeSame, from LoadModelList or from the first model added. Every change
 * to data, models or components ends in ValidateUserInput, which enables OK and shows an error
 * tooltip against hHnd.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Predict
{
    public partial class frmClassify : Form
    {
        /// <summary>
        /// Filled only in btnOk_Click, from the Tag of each list view item in list order.
        /// </summary>
        private List<IResult> models = new List<IResult>();
        /// <summary>
        /// Win32 hit-test code for the caption Help button, checked in WndProc together with
        /// WM_NCLBUTTONDOWN.
        /// </summary>
        private const int HTHELP = 21;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private IApplication app = null;
        private IProject project = null;
        /// <summary>
        /// Matrix from the data selector, with keep-outs applied by the true argument; null when
        /// nothing usable is selected, which ValidateUserInput reports.
        /// </summary>
        private IMatrix selectedMatrix = null;
        /// <summary>
        /// Range metadata string read from the last model inspected; ValidateUserInput reports
        /// "Insufficient information in model" when it is empty and models are listed.
        /// </summary>
        private string metadata = String.Empty;
        private string xKeepOut = String.Empty;
        private string xRange = String.Empty;
        /// <summary>
        /// One entry per list view item, same order, holding the "Use" column value; rebuilt after
        /// each add or remove and updated by numComponents_ValueChanged.
        /// </summary>
        private int[] numPCs = null;
        private bool isPretreat = false; bool allRangesSame = false;
        /// <summary>
        /// Column count of the model's X block with keep-out columns, and without them; the
        /// selection is valid when it has either count.
        /// </summary>
        private int xColCountWithKeepOut = 0; private int xColCountWithoutKeepOut = 0;
        /// <summary>
        /// Set from the combo's current result; CheckRangeLimits reads element 0.
        /// </summary>
        private string[] maxRanges; 

        /// <summary>
        /// Sample and variable keep-out strings taken from the ROWKO and XKO range entries.
        /// </summary>
        public string unscModelSampKeepout = String.Empty;
        public string unscModelVarKeepout = String.Empty;

        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        /// <summary>
        /// Control the current validation error is shown against; null means no error is recorded
        /// and ValidateUserInput runs its checks.
        /// </summary>
        private Control hHnd = null;
        private string errorText = String.Empty;

        public frmClassify(IApplication appRef)
        {
            InitializeComponent();
            app = appRef;
            // The project is read once here; LoadModelList enumerates its results.
            project = app.GetProject();
        }

        public List<IResult> Models
        {
            get { return models; }
        }

        public IMatrix SelectedMatrix
        {
            get { return selectedMatrix; }
        }

        public int[] PCs
        {
            get { return numPCs; }
        }

        public bool IsPretreatmentApplied
        {
            get { return isPretreat; }
        }

        public string XKeepOut
        {
            get { return xKeepOut; }
        }

        public string XRange
        {
            get { return xRange; }
        }

        public string SampKeepOut
        {
            get { return unscModelSampKeepout; }
        }

        public string VarKeepOut
        {
            get { return unscModelVarKeepout; }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // The range event is attached here, after Initialize, so the selector's own setup does
            // not trigger model reloading.
            dataSelector.Initialize(app);
            dataSelector.KOVisible = true;
            numComponents.Enabled = false;
            dataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelector_RangeSelectionChanged);
        }

        private void OnShown(object sender, EventArgs e)
        {
            // OK stays disabled until a model is added and validation passes.
            selectedMatrix = dataSelector.GetSelectedMatrix(true);
            LoadModelList();
            btnOk.Enabled = false;
        }

        private void dataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Row range changes only refresh the matrix; a column range change or a cleared range
            // reloads the models, which also empties the chosen list.
            selectedMatrix = dataSelector.GetSelectedMatrix(true);
            if (selectedRange == null || selectedRange is MatrixColumnRange)
            {
                LoadModelList();
                // Clearing hHnd makes ValidateUserInput rerun every check against the new
                // selection.
                hHnd = null;
                ValidateUserInput(dataSelector);
            }
        }

        private void OnModelSelectionChanged(object sender, EventArgs e)
        {
            IResult r = null;
            // Clears any status message, such as the incompatibility warning from btnAdd_Click.
            app.SetStatusBarText(String.Empty, 0);
            
            r = (IResult)cmbModels.SelectedItem;

            if (r != null)
            {
                // Cached for CheckRangeLimits, which compares element 0 with xRange.
                maxRanges = r.GetMaximumRange();
            }
        }

        /// <summary>
        /// Sets the spinner range and value for the list item at index, taking the value from
        /// numPCs. GetRank sets the minimum to 1. Example: maxpcs 7 and rank 9 give a maximum of
        /// min(7, 8) = 7; a stored 3 is kept, a stored 0 becomes 7 when optPC is positive or 1 when
        /// optPC is 0.
        /// </summary>
        private void SetUpDown(IResult r, int index)
        {
            if (r != null)
            {
                int rank = GetRank(r);
                int maxPCs = Convert.ToInt32(r.GetMetadata("maxpcs"));
                int optPC = Convert.ToInt32(r.GetMetadata("optPC"));

                // rank - 1 caps the spinner below the rank from GetRank.
                numComponents.Maximum = (decimal)Math.Min(maxPCs, rank - 1);
                if (optPC > 0)
                {
                    if (numPCs[index] >= (int)numComponents.Minimum && numPCs[index] <= (int)numComponents.Maximum)
                        numComponents.Value = numPCs[index];
                    else  
                        numComponents.Value = (decimal)Math.Min(maxPCs, rank - 1);
                }
                else
                {
                    if (numPCs[index] >= (int)numComponents.Minimum && numPCs[index] <= (int)numComponents.Maximum)
                        numComponents.Value = numPCs[index];
                    else
                        numComponents.Value = 1;
                }
            }
            else
            {
                // With no result the spinner is pinned to 0.
                numComponents.Minimum = 0;
                numComponents.Maximum = 0;
            }
        }

        private void listviewModels_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // This event fires for deselection as well as selection, so the spinner is enabled
            // only while exactly one item is selected.
            if (listviewModels.SelectedItems.Count == 1)
                numComponents.Enabled = true;
            else
                numComponents.Enabled = false;
            IResult r = (IResult)e.Item.Tag;
            int maxPCs = Convert.ToInt32(r.GetMetadata("maxpcs"));
            int optPC = Convert.ToInt32(r.GetMetadata("optPC"));

            // e.ItemIndex also indexes numPCs, since both follow list order.
            SetUpDown(r, e.ItemIndex);
            // An error already held by the data selector stays; otherwise the state is cleared and
            // revalidated.
            if (hHnd != null && hHnd != cmbModels && hHnd != listviewModels)
                ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                ValidateUserInput(listviewModels);
            }
        }

        private void numComponents_ValueChanged(object sender, EventArgs e)
        {
            if (listviewModels != null && listviewModels.SelectedItems.Count > 0)
            {
                // SubItems[3] is the "Use" column; the same value goes into numPCs so both stay in
                // step.
                listviewModels.SelectedItems[0].SubItems[3].Text = numComponents.Value.ToString();
                numPCs[listviewModels.SelectedItems[0].Index] = (int)numComponents.Value;
            }
        }

        private void chkCentered_CheckedChanged(object sender, EventArgs e)
        {
            // Centering is one of LoadModelList's filters, so the combo is rebuilt and the chosen
            // list emptied.
            LoadModelList();
        }

        /// <summary>
        /// Returns an upper bound on the rank of the result's X matrix: the row count (one less
        /// when the model is centered) if there are fewer rows than columns, otherwise the column
        /// count; 0 for null. Example: a centered 10 x 50 X gives 9. It also sets the spinner
        /// minimum to 1.
        /// </summary>
        private int GetRank(IResult res)
        {
            if (res != null)
            {
                numComponents.Minimum = 1;
                IMatrix X = res.GetMatrix("x");
                int isCentered = Convert.ToInt32(res.GetMetadata("center"));
                long rank = 0;
                if (X.GetSize(0) < X.GetSize(1))
                {
                    rank = X.GetSize(0);
                    if (isCentered == 1)
                        rank = rank - 1;
                }
                else
                    rank = X.GetSize(1);

                return (int)rank;
            }
            return 0;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (cmbModels.SelectedItem != null)
            {
                IResult r = (IResult)cmbModels.SelectedItem;
                if (!IsModelAlreadyAdded(r))
                {
                    // Compatibility is checked only against the first listed model;
                    // IsCompatibleModel returns 0 when compatible.
                    if ((listviewModels.Items.Count > 0) && (IsCompatibleModel(r, (IResult)listviewModels.Items[0].Tag) != 0))
                    {
                        // we should not allow to add two models if they are not compatible
                        app.SetStatusBarTextBlink("Models have to be compatible and should have the same pretreatments", 0);
                        return; 
                    }
                    ListViewItem item = new ListViewItem();
                    item.Tag = r;

                    item.Text = cmbModels.SelectedItem.ToString();

                    int rank = GetRank(r);
                    int maxPCs = Convert.ToInt32(r.GetMetadata("maxpcs"));
                    int optPC = Convert.ToInt32(r.GetMetadata("optPC"));

                    item.SubItems.Add(maxPCs.ToString());
                    // "Suggested" is optPC capped at rank - 1. Example: rank 5 and optPC 6 show 4;
                    // optPC 0 shows 0.
                    item.SubItems.Add(Math.Min(rank - 1, optPC).ToString());
                    try
                    {
                        // "Use" starts from the same capped value but never below 1, so a model
                        // with optPC 0 is used with one component.
                        optPC = Math.Min(optPC, rank - 1);
                        if (optPC == 0)
                            optPC = 1;
                        item.SubItems.Add(optPC.ToString());
                    }
                    catch (Exception)
                    { }
                    // The item now has five columns in header order: model, max, suggested, use,
                    // type.
                    item.SubItems.Add(r.GetMetadata("modeltype").ToString().ToUpper());

                    // Only the first model sets the pretreatment flags and column counts used for
                    // validation and OK; later models passed the compatibility check against it.
                    if (listviewModels.Items.Count == 0)
                    {
                        Dictionary<String, String> mdata = r.GetAllMetadata();
                        if (mdata.ContainsKey("pretreatregistered") && mdata["pretreatregistered"] != null && mdata["pretreatregistered"].Trim() != String.Empty)
                            isPretreat = true;
                        else
                            isPretreat = false;

                        if (isPretreat)
                            allRangesSame = Result.AreAllRangesSame(r);
                        else
                            allRangesSame = false;

                        Dictionary<String, String> regStrings = new Dictionary<string, string>();
                        metadata = String.Empty;
                        // With a registered pretreatment the original range entry is read,
                        // otherwise the mapped one.
                        if (isPretreat)
                            metadata = r.GetMetadata("originalrange");
                        else
                            metadata = r.GetMetadata("mappedrange");
                        if (metadata != null && metadata != String.Empty)
                        {
                            regStrings = Result.GetModelInfo(metadata);
                            if (allRangesSame)
                                SetModelInfoWhenAllRangeSame(regStrings);
                            else
                                SetModelInfo(regStrings);
                        }
                    }

                    listviewModels.Items.Add(item);
                    // numPCs is rebuilt from every item's "Use" text so its length and order match
                    // the list.
                    numPCs = new int[listviewModels.Items.Count];
                    for (int i = 0; i < listviewModels.Items.Count; i++)
                        numPCs[i] = Convert.ToInt32(listviewModels.Items[i].SubItems[3].Text);
                    if (hHnd != null && hHnd != cmbModels && hHnd != listviewModels)
                        ValidateUserInput(hHnd);
                    else
                    {
                        hHnd = null;
                        ValidateUserInput(listviewModels);
                    }
                }
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Only the first selected item is removed, and MultiSelect is off in the list view.
            if (listviewModels.Items.Count > 0)
            {
                if (listviewModels.SelectedItems.Count > 0 && listviewModels.SelectedItems[0] != null)
                    listviewModels.Items.Remove(listviewModels.SelectedItems[0]);
                
                if (listviewModels.Items.Count > 0)
                {
                    // numPCs is rebuilt after removal so indices follow the shifted items.
                    numPCs = new int[listviewModels.Items.Count];
                    for (int i = 0; i < listviewModels.Items.Count; i++)
                        numPCs[i] = Convert.ToInt32(listviewModels.Items[i].SubItems[3].Text);
                }
            }
            if (hHnd != null)
                ValidateUserInput(hHnd);
            else
                ValidateUserInput(dataSelector);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            models.Clear();

            for (int i = 0; i < listviewModels.Items.Count; i++)
                models.Add((IResult)listviewModels.Items[i].Tag);

            if (allRangesSame)
            {
                // With identical ranges the keep-out string is mapped through xRange, and a
                // selection already free of keep-out columns gets a plain range. Example: 90
                // columns without keep-out and 90 selected gives "1-90".
                xKeepOut = RangeParserControl.GetMappedKeepOutRange(xRange, xKeepOut);
                if (selectedMatrix.GetSize(1) == xColCountWithoutKeepOut)
                    xRange = "1-" + xColCountWithoutKeepOut;
            }
            // Without pretreatment, a selection whose width matches the count without keep-outs
            // has no kept-out columns left, so the keep-out string is cleared.
            if (!isPretreat && selectedMatrix != null && selectedMatrix.GetSize(1) == xColCountWithoutKeepOut)
                xKeepOut = String.Empty;
                
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                ShowHelp();
        }

        private void ShowHelp()
        {
            app.ShowHelp("SIMCA", "classifydlg.htm");
        }

        /// <summary>
        /// Compares by reference, so the same result object cannot be listed twice.
        /// </summary>
        private bool IsModelAlreadyAdded(IResult r)
        {
            for (int iItem = 0; iItem < listviewModels.Items.Count; iItem++)
            {
                IResult lvRes = (IResult)listviewModels.Items[iItem].Tag;
                if (lvRes == r)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the combo from project results and empties the chosen list. A result is offered
        /// when its type is PCA, PCR or PLS, the selection width matches its column count with or
        /// without keep-outs, its centering matches the checkbox, and the needed matrices exist.
        /// Each inspected result rewrites the shared range fields, so they end with the values of
        /// the last one read.
        /// </summary>
        private void LoadModelList()
        {
            listviewModels.Items.Clear();
            cmbModels.Items.Clear();

            // Both lists stay empty; ValidateUserInput later reports the missing matrix.
            if (selectedMatrix == null)
                return;

            long numSelectedVars = selectedMatrix.GetSize(1);
            int n = project.GetResultCount();
            for (int i = 0; i < n; i++)
            {
                IResult r = project.GetResult(i);
                String modelType = r.GetMetadata("modeltype");
                if (modelType != null)
                {
                    if (modelType.Equals("pca", StringComparison.CurrentCultureIgnoreCase)
                        || modelType.Equals("pcr", StringComparison.CurrentCultureIgnoreCase)
                        || modelType.Equals("pls", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Dictionary<String, String> mdata = r.GetAllMetadata();
                        bool tempIsPretreat = false;
                        if (mdata.ContainsKey("pretreatregistered") && mdata["pretreatregistered"] != null && mdata["pretreatregistered"].Trim() != String.Empty)
                            tempIsPretreat = true;
                        else
                            tempIsPretreat = false;

                        isPretreat = tempIsPretreat;
                        if (tempIsPretreat)
                            allRangesSame = Result.AreAllRangesSame(r);
                        else
                            allRangesSame = false;

                        Dictionary<String, String> regStrings = new Dictionary<string, string>();
                        metadata = String.Empty;
                        if (tempIsPretreat)
                            metadata = r.GetMetadata("originalrange");
                        else
                            metadata = r.GetMetadata("mappedrange");
                        if (metadata != null && metadata != String.Empty)
                        {
                            regStrings = Result.GetModelInfo(metadata);
                            if (allRangesSame)
                                SetModelInfoWhenAllRangeSame(regStrings);
                            else
                                SetModelInfo(regStrings);
                        }

                        // Is the xBlock registered in the model the same as the selected one 
                        if (numSelectedVars == (long)xColCountWithKeepOut || numSelectedVars == (long)xColCountWithoutKeepOut)
                        {
                            int isCentered = Convert.ToInt32(r.GetMetadata("center"));
                            if ((chkCentered.Checked && isCentered > 0) || (!chkCentered.Checked && isCentered == 0))
                            {
                                IMatrix xLoadings = r.GetMatrix("xloadings");
                                IMatrix scores = r.GetMatrix("scores");
                                IMatrix meanMatrix = r.GetMatrix("xmeans");
                                IMatrix xWeights = r.GetMatrix("xweights");
                                IMatrix modelValSampRes = r.GetMatrix("resxvalsamp");
                                IMatrix modelCalSampRes = r.GetMatrix("resxcalsamp");
                                IMatrix modelVarRes = r.GetMatrix("resxcalvar");
                                
                                // Loadings, scores, weights and the three residual matrices are
                                // needed for every type; means only for centered models.
                                if ((xLoadings != null) && (scores != null) && (xWeights != null) && (modelCalSampRes != null) && (modelValSampRes != null) && (modelVarRes != null)
                                    && ((isCentered > 0 && meanMatrix != null) || isCentered == 0))
                                {
                                    if (modelType.Equals("pca", StringComparison.CurrentCultureIgnoreCase) || modelType.Equals("pcr", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        IMatrix xValues = r.GetMatrix("x");
                                        if (xValues != null)
                                            cmbModels.Items.Add(r);
                                    }
                                    else // We should add only PLS models
                                    {
                                        IMatrix rotations = r.GetMatrix("rotation");
                                        // For results marked with unsfile "true" the loading
                                        // weights replace the rotation matrix in this check.
                                        if ((r.GetMetadata("unsfile") != null) && (r.GetMetadata("unsfile") == "true"))
                                            rotations = r.GetMatrix("loadingweights");
                                        if (rotations != null)
                                            cmbModels.Items.Add(r);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Selecting index 0 raises OnModelSelectionChanged, which fills maxRanges.
            if (cmbModels.Items.Count > 0)
                cmbModels.SelectedIndex = 0;
            else
            {
                hHnd = null;
                ValidateUserInput(cmbModels);
            }
        }

        /// <summary>
        /// Returns 0 when the two models can share a classification, -1 otherwise. Loadings must
        /// have the same column count after removing XKO keep-out columns for results marked
        /// unsfile "true", and the registered pretreatment lists must match entry by entry.
        /// </summary>
        private int IsCompatibleModel(IResult firstModel, IResult secondModel)
        {
            IMatrix firstLoading = firstModel.GetMatrix("xloadings");
            IMatrix secondLoading = secondModel.GetMatrix("xloadings");
            String firstKO = String.Empty;
            String secondKO = String.Empty;
            
            // The keep-out string comes from the XKO entry of each marked model's original range.
            for (int kk = 0; kk <= 1; kk++)
            {
                IResult r = null;
                if (kk == 0)
                    r = firstModel;
                else
                    r = secondModel;

                if (r.GetMetadata("unsfile") != null && r.GetMetadata("unsfile").CompareTo("true") == 0)
                {
                    Dictionary<string, string> parameters1 = new Dictionary<string, string>();
                    String metadata = String.Empty;

                    metadata = r.GetMetadata("originalrange");
                    if (metadata != null && metadata != String.Empty)
                    {
                        parameters1 = Result.GetModelInfo(metadata);
                        if (kk == 0)
                            firstKO = parameters1["XKO"];
                        else
                            secondKO = parameters1["XKO"];
                    }
                }
            }

            if ((firstModel.GetMetadata("unsfile") != null && firstModel.GetMetadata("unsfile").CompareTo("true") == 0))
            {
                firstLoading.AddKeepOut(firstKO, 1, false);
                firstLoading = firstLoading.GetMatrixWithoutKeepouts();
            }

            if ((secondModel.GetMetadata("unsfile") != null && secondModel.GetMetadata("unsfile").CompareTo("true") == 0))
            {
                secondLoading.AddKeepOut(secondKO, 1, false);
                secondLoading = secondLoading.GetMatrixWithoutKeepouts();
            }

            // Column counts are compared after keep-outs are dropped, so the models must agree on
            // the variables in use.
            if (firstLoading.GetSize(1) != secondLoading.GetSize(1))
                return -1;

            String firstPretreatment = firstModel.GetMetadata("pretreatregistered");
            String secondPretreatment = secondModel.GetMetadata("pretreatregistered");
            // Any mix of null and empty pretreatment lists counts as no pretreatment on either
            // side.
            if ((firstPretreatment == null && secondPretreatment == null)
                || (firstPretreatment == String.Empty && secondPretreatment == String.Empty)
                || (firstPretreatment == null && secondPretreatment == String.Empty)
                || (firstPretreatment == String.Empty && secondPretreatment == null))
                return 0;
            if (firstPretreatment != null && secondPretreatment == null
                || firstPretreatment == null && secondPretreatment != null)
                return -1;

            // RangeParserControl.GetList gives the number of registered pretreatments; both must
            // have the same count.
            int firstPretreatmentCount = RangeParserControl.GetList(firstPretreatment).Count;
            int secondPretreatmentCount = RangeParserControl.GetList(secondPretreatment).Count;
            if (firstPretreatmentCount != secondPretreatmentCount)
                return -1;
            else
            {
                for (int kk = 1; kk <= firstPretreatmentCount; kk++)
                {
                    firstPretreatment = firstModel.GetMetadata("pretreatment" + kk);
                    secondPretreatment = secondModel.GetMetadata("pretreatment" + kk);

                    // When both strings contain "URS", text from its first occurrence on is cut
                    // off, so only the part before it must match. Example: "A URS x" and "A URS y"
                    // both compare as "A ".
                    if (firstPretreatment.Contains("URS") && secondPretreatment.Contains("URS"))
                    {
                        String range1 = firstPretreatment.Substring(firstPretreatment.IndexOf("URS"));
                        firstPretreatment = firstPretreatment.Substring(0, firstPretreatment.Length
                            - range1.Length);
                        String range2 = secondPretreatment.Substring(secondPretreatment.IndexOf("URS"));
                        secondPretreatment = secondPretreatment.Substring(0, secondPretreatment.Length
                            - range2.Length);
                    }
                    if (!firstPretreatment.Equals(secondPretreatment))
                        return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads X, XRANGE, XKO and ROWKO from the parsed range entries. Without pretreatment the
        /// count without keep-outs subtracts the XKO entry count. Example: X 100 with 10 keep-out
        /// entries gives 90; with pretreatment both counts stay 100.
        /// </summary>
        private void SetModelInfo(Dictionary<String, String> parameters)
        {
            xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
            xRange = parameters["XRANGE"];
            xKeepOut = parameters["XKO"];
            unscModelVarKeepout = parameters["XKO"];
            unscModelSampKeepout = parameters["ROWKO"];

            if (isPretreat)
                xColCountWithoutKeepOut = xColCountWithKeepOut;
            else
            {
                if (xKeepOut == String.Empty)
                    xColCountWithoutKeepOut = xColCountWithKeepOut;
                else
                {
                    int points = RangeParserControl.GetList(xKeepOut).Count;
                    xColCountWithoutKeepOut = xColCountWithKeepOut - points;
                }
            }
        }

        /// <summary>
        /// Same fields as SetModelInfo, but the count without keep-outs is the number of entries in
        /// XRANGE.
        /// </summary>
        private void SetModelInfoWhenAllRangeSame(Dictionary<String, String> parameters)
        {
            xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
            xRange = parameters["XRANGE"];
            xKeepOut = parameters["XKO"];
            unscModelVarKeepout = parameters["XKO"];
            unscModelSampKeepout = parameters["ROWKO"];

            xColCountWithoutKeepOut = RangeParserControl.GetList(xRange).Count;
        }

        /// <summary>
        /// Runs checks in order (model available, model metadata, matrix present, numeric data,
        /// column count) and stops at the first failure, recording it in hHnd and errorText. When
        /// hHnd is already set no check runs and the stored error is shown again; callers clear
        /// hHnd first to force a full check.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if (hHnd == null && cmbModels.Items.Count == 0)
            {
                hHnd = cmbModels;
                errorText = "A valid PCA, PCR or PLS model is required";
            }
            else if (hHnd == null && listviewModels.Items.Count > 0)
            {
                if (metadata == null || metadata == String.Empty)
                {
                    hHnd = cmbModels;
                    errorText = "Insufficient information in model";
                }
            }
            if (hHnd == null && selectedMatrix == null)
            {
                hHnd = dataSelector;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && !CheckRangeLimits())
            {
                hHnd = dataSelector;
                errorText = "The selection has non-numeric data.\nSIMCA classification cannot be\nperformed on this data.";
            }
            else if (hHnd == null && listviewModels.Items.Count > 0 && selectedMatrix.GetSize(1) != xColCountWithKeepOut && selectedMatrix.GetSize(1) != xColCountWithoutKeepOut)
            {
                hHnd = dataSelector;
                if (xColCountWithKeepOut != xColCountWithoutKeepOut)
                    errorText = "Selection should have " + xColCountWithKeepOut + " or " 
                        + xColCountWithoutKeepOut + " variables\nto do SIMCA Classification";
                else
                    errorText = "Selection should have " + xColCountWithKeepOut 
                    + " variables\nto do SIMCA Classification";
            }
            
            if (hHnd != null)
            {
                btnOk.Enabled = false;
                unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else if (listviewModels.Items.Count > 0)
            {
                btnOk.Enabled = true;
                hHnd = null;
            }
            else
            {
                // With no models listed OK stays off and hHnd points at the combo, so later
                // callers that find it there clear it and revalidate.
                btnOk.Enabled = false;
                hHnd = cmbModels;
            }
        }

        /// <summary>
        /// Returns true when the data the model will use is all numeric. If maxRanges[0] is set and
        /// differs from xRange, the columns in that range are extracted and tested (with identical
        /// ranges only when the selection has the full column count, otherwise the whole selection
        /// is tested); otherwise the whole selection is tested.
        /// </summary>
        private bool CheckRangeLimits()
        {
            if (maxRanges[0] != null && maxRanges[0] != String.Empty && xRange != maxRanges[0])
            {
                if (allRangesSame)
                {
                    if (selectedMatrix.GetSize(1) == xColCountWithKeepOut)
                    {
                        MatrixColumnRange temp = new MatrixColumnRange();
                        temp.Range = maxRanges[0];
                        temp.Matrix = selectedMatrix;
                        IMatrix M = temp.GetAsMatrix();
                        if (Matrix.IsDouble(M))
                            return true;
                    }
                    else
                    {
                        if (Matrix.IsDouble(selectedMatrix))
                            return true;
                    }
                }
                else
                {
                    MatrixColumnRange temp = new MatrixColumnRange();
                    temp.Range = maxRanges[0];
                    temp.Matrix = selectedMatrix;
                    IMatrix M = temp.GetAsMatrix();
                    // A null extraction is accepted in this branch.
                    if (M == null || Matrix.IsDouble(M))
                        return true;
                }
                return false;
            }
            else
            {
                if (Matrix.IsDouble(selectedMatrix))
                    return true;
                return false;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A left click on the caption Help button (enabled by HelpButton) opens help, and the
            // message is not passed on to the base handler.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
