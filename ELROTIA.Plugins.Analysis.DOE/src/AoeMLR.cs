/*
 * Runs an ANOVA and a multiple comparison for each response column of a selected Y matrix against
 * a design, and turns the results into labelled IMatrix tables. GetMatrixList drives the work. It
 * creates one Anova and one MultipleComparison per response in the shared anovaObj and mulComp
 * arrays and collects per-run and per-coefficient arrays into lists indexed by response. It then
 * calls the Get...Matrix builders, which read those arrays, selectedY and des directly. The caller
 * must set selectedX, selectedY, des, effects and typeCount first. CreateAOEResultStruct then
 * files clones of the X and Y inputs and the returned matrices into a result tree.
 */
using System;
using System.Collections.Generic;
using XPeriment;
using XPeriment.Analyzis;
using System.Collections;
using System.Windows.Forms;

using ELROTIA.Interfaces;
using Matrix = ELROTIA.Interfaces.Matrix;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Holds caller-set inputs and the per-response analysis objects. Most builder methods are
    /// public but not standalone: they index anovaObj by response position and read selectedY sizes
    /// and headers. They therefore expect GetMatrixList to have filled anovaObj for the same
    /// selectedY and effects, and des to describe the same runs that the selectedX rows refer to.
    /// </summary>
    internal class AoeMLR
    {
        /// <summary>
        /// Maps an effect or factor id to a display name for second-level headers. It is read only
        /// through GetVariableName, which returns null for ids with no entry. Header text built by
        /// string concatenation then shows an empty name, while headers set directly from it
        /// receive null.
        /// </summary>
        protected internal Dictionary<string, string> dicVariables = new Dictionary<string,string>();
        /// <summary>
        /// Column captions for the SS, DF, MS, F-ratio and p-value columns. Their order must match
        /// the column indexes 0 to 4 that GetModelCheck, GetLackoffit and GetAOEMatrix write into.
        /// </summary>
        private string[] colHeaders = new string[] { "SS", "DF", "MS", "F-ratio", "p-value" };

        /// <summary>
        /// Only the names of this enum are used, as captions for the ANOVA summary rows in
        /// GetAOEMatrix. That method picks captions by enum position 1 to 3, so Model, Error and
        /// Total must stay right after None. Inserting a member before them changes the captions
        /// without changing the values beside them.
        /// </summary>
        protected internal enum SumTypeAnova
        {
            None,Model,Error,Total,Linear,Quadratic,Cubic,Total2,Regression,Lof,PureError
        }
        /// <summary>
        /// Collects every matrix built by GetMatrixList, in build order. GetMatrixList appends to
        /// this field without clearing it, so a second call on the same instance returns the
        /// earlier matrices followed by the new ones.
        /// </summary>
        private List<IMatrix> matrixList = new List<IMatrix>();

        protected internal IMatrix xInputMatrix;
        /// <summary>
        /// selectedX supplies the run rows: its second row-header level holds a 1-based run id for
        /// each row, which is used to find the design run. selectedY holds one response per column,
        /// and its size along dimension 1 sets how many Anova objects, table slices and column
        /// blocks are built.
        /// </summary>
        protected internal IMatrix selectedX, selectedY;
        protected internal Design des;
        /// <summary>
        /// Number of summary rows that precede the Variables marker row in the ANOVA table.
        /// GetAOEMatrix offsets the effect, model-check, lack-of-fit and quality blocks by it,
        /// while itself writing exactly three summary rows.
        /// </summary>
        protected internal int typeCount;    
        /// <summary>
        /// Effect names passed to each Anova and used as row labels in several tables. Builders
        /// treat a one-character name as a main effect named by a single factor id, and two- or
        /// three-character names as interactions formed from those ids.
        /// </summary>
        public string[] effects;
        protected internal List<string> twoLHdrs;
        protected internal List<string> lstDes;
        
        /// <summary>
        /// One Anova per response, index-aligned with the response header list and with the
        /// selectedY columns. Every builder reads it by response position.
        /// </summary>
        private Anova[] anovaObj;
        /// <summary>
        /// Number of non-reference runs: the X row count minus the design's reference sample count.
        /// All per-run arrays are sized to it.
        /// </summary>
        private int sampleCount;
        List<Anova> lstAnovaObj;
        /// <summary>
        /// One MultipleComparison per response, built with that response's residual degrees of
        /// freedom. GetMultCompMatrix walks it by response position.
        /// </summary>
        private MultipleComparison[] mulComp;
        /// <summary>
        /// Set from MultipleComparison.run during GetMatrixList. It is public, so callers can see
        /// afterwards whether the multiple-comparison tables were appended.
        /// </summary>
        public bool isMulCompSuccess=false;

        /// <summary>
        /// Runs the analysis for every response and returns matrixList. When selectedY is null
        /// nothing is computed and matrixList comes back as it was. Otherwise the tables are added
        /// in a fixed order: ANOVA, model check, lack of fit, diagnostics, confidence interval,
        /// F-values, P-values, residuals, predicted values, responses, student residuals,
        /// leverages, Cook's distance, hidden means, effects summary, B coefficients, average by
        /// level and error table. Hidden multiple-comparison triples follow when the comparison
        /// succeeded.
        /// </summary>
        protected internal List<IMatrix> GetMatrixList()
        {
            // Enum name counts size the SS, MS, F and df scratch arrays. The name lists include
            // None, which the fill loops below skip, so each of these arrays ends with one slot
            // left at its default value.
            string[] dfNames = Enum.GetNames(typeof(dfType));
            string[] sumNames = Enum.GetNames(typeof(SumType));

            string[] factorHdrs=null;
            // mslist and dflist are allocated once and reused for every response.
            double[] mslist = new double[sumNames.Length];
            int[] dflist = new int[dfNames.Length];
            double[] sslist = null, fratiolist = null, plist = null;
            double[] cilist2 = null, cilist = null, bcoefflist = null, pvaluelist = null;
            lstAnovaObj = new List<Anova>();
            double[] msEffectlist, ssEffectlist1, dfEffectlist1, fratioEffectlist, pEffectlist;
            string[] efflist;
            double[] sampleIds, Yord, studentResiduals, cookDistance, yortp, ypred, yresp, rordp, tvalue, leverage;

            List<double[]> lstDiagnostics = new List<double[]>();
            List<double[]> lstVal = new List<double[]>();
            List<double[]> lstRes = new List<double[]>();
            List<double[]> lstSRes = new List<double[]>();
            List<double[]> lstLev = new List<double[]>();
            List<double[]> lstCook = new List<double[]>();
            List<double[]> lstYp = new List<double[]>();
            List<double[]> lstYr = new List<double[]>();
            List<double[]> lstConflow = new List<double[]>();
            List<double[]> lstConfhigh = new List<double[]>();
            List<double[]> lstTvalue = new List<double[]>();
            List<double[]> lstPvalues = new List<double[]>();
    
            List<string> lstHdrs = new List<string>();
            List<double[]> lstMeans = new List<double[]>();

            List<double[]> lstAllModels = new List<double[]>();

            // Only the length of this header array is used here, to size samOrderHdrs. The row
            // labels actually written come from the design runs' codes.
            object[] samHdrs = selectedX.GetHeaders(0, 0);
            selectedX.GetHeaders(0, 1);
            // Sized for every X row, including reference samples, while only the first sampleCount
            // entries are set below. The object[] overload of GetValuesMatrix subtracts the
            // reference count from this length to get its row count. For example, with 12 X rows
            // and 2 reference samples, 10 labels are filled and 10 rows are built.
            object[] samOrderHdrs = new object[samHdrs.Length];
            AnovaValues[] anoCls=null;

            if (selectedY != null)
            {
                // The response count comes from the size of selectedY along dimension 1, so each Y
                // column is one response. anovaObj, mulComp and anoCls are all sized to this count
                // and indexed the same way.
                int resCount = Convert.ToInt32(selectedY.GetSize(1));                
                anovaObj = new Anova[resCount];
                mulComp = new MultipleComparison[resCount];

                sampleCount = Convert.ToInt32(selectedX.GetSize(0));
                sampleIds = new double[sampleCount];
                yortp = new double[sampleCount];
                int refrCount = des.getReferenceSampleCount();
                // Reference samples are assumed to sit at the end of the X header order, since
                // only the first sampleCount rows are read.
                sampleCount -= refrCount;//Set sample count excluding reference samples.

                des.isRandomized();
                string[] errors =Enum.GetNames(typeof(ErrorSource)); string lstErrSources = string.Empty;
                // Row k of selectedX is linked to a design run through the id in its second
                // row-header level, not through its position. sampleIds and yortp therefore follow
                // the X row order, while their values come from the run that the id names.
                for (int k = 0; k < sampleCount; k++)
                {
                    int id = Convert.ToInt32(selectedX.GetHeader(0, 1, k));
                    // Header ids are 1-based while getRun takes a 0-based index.
                    id--;
                    XPeriment.Run run = des.getRun(RunSortOrder.Index, id);
                    sampleIds[k] = run.getIndex();
                    // Stored 1-based so the Random Order column reads from 1.
                    yortp[k] = run.getRandomIndex() + 1;
                }
                List<double[]> lstBcoeffPValue = new List<double[]>();
                anoCls = new AnovaValues[resCount];
                // Each response is analysed independently. Every list filled in this loop gains
                // exactly one entry per response (lstDiagnostics gains nine), so list index j is
                // response j in all later builders.
                for (int j = 0; j < resCount; j++)
                {
                    anoCls[j] = new AnovaValues();
                    if (anovaObj[j] != null)
                    {
                        anovaObj[j] = null;
                    }
                    // Anova receives the design, the response position j and the shared effects
                    // array. anovaObj[j] is then paired with selectedY column j for the headers
                    // and the actual values.
                    anovaObj[j] = new Anova(des, j, effects);                    
                    anovaObj[j].run();                    

                    // factorHdrs is overwritten per response; the last response's coefficient
                    // names label the shared tables, so all responses must have the same
                    // coefficients.
                    factorHdrs = anovaObj[j].getCoeffFactors();
                    // The coefficient names set the length of the per-coefficient arrays. The
                    // confidence, t and p arrays for each response are therefore aligned with
                    // factorHdrs by index.
                    int coefLen = factorHdrs.Length;
                    
                    lstAnovaObj.Add(anovaObj[j]);
                    sslist = new double[sumNames.Length];
                    fratiolist = new double[sumNames.Length];
                    plist = new double[dfNames.Length];

                    int effectCount = anovaObj[j].getEffectCount();
                    msEffectlist = new double[effectCount];
                    ssEffectlist1 = new double[effectCount];
                    dfEffectlist1 = new double[effectCount];
                    fratioEffectlist = new double[effectCount];
                    pEffectlist = new double[effectCount];
                    efflist = new string[effectCount];

                    cilist = new double[coefLen];
                    cilist2 = new double[coefLen];
                    pvaluelist = new double[coefLen];
                    tvalue = new double[coefLen];
                    bcoefflist = new double[coefLen];

                    // indexMS advances only for non-None members, so values are packed from slot 0
                    // in enum declaration order. The df loop below packs dflist and plist the same
                    // way.
                    int indexMS = 0;
                    foreach (SumType item in Enum.GetValues(typeof(SumType)))
                    {
                        if (item != SumType.None)
                        {                          
                            sslist[indexMS] = anovaObj[j].getSS(item);
                            mslist[indexMS] = anovaObj[j].getMS(item);
                            fratiolist[indexMS] = anovaObj[j].getFRatio(item);
                            indexMS++;
                        }
                    }

                    int index = 0;
                    foreach (dfType item in Enum.GetValues(typeof(dfType)))
                    {
                        if (item != dfType.None)
                        {
                            dflist[index] = anovaObj[j].getDf(item);
                            plist[index] = anovaObj[j].getPValue(item);
                          
                            index++;
                        }
                    }
   
                    for (int effIndex = 0; effIndex < effectCount; effIndex++)
                    {
                        // Effects are read by position from the Anova's own list, so pEffectlist
                        // and fratioEffectlist follow that order. The F-values, P-values and means
                        // tables later label these rows with the effects field by the same index,
                        // which assumes both lists match.
                        string effName = anovaObj[j].getEffect(effIndex);
                        ssEffectlist1[effIndex] = anovaObj[j].getSS(effName);
                        // A NaN SS marks an effect as not estimable; its other statistics are
                        // blanked so stale numbers from an earlier effect never appear.
                        if (!double.IsNaN(ssEffectlist1[effIndex]))
                        {
                            dfEffectlist1[effIndex] = anovaObj[j].getDf(effName);
                            msEffectlist[effIndex] = anovaObj[j].getMS(effName);
                            fratioEffectlist[effIndex] = anovaObj[j].getFRatio(effName);
                            pEffectlist[effIndex] = anovaObj[j].getPValue(effName);
                            efflist[effIndex] = anovaObj[j].getSignificance(effName);
                        }
                        else //Resetting effect if unavailable. This usually happens when lack of fit is not available and NaN is returned for missing values.
                        {
                            dfEffectlist1[effIndex] = double.NaN;
                            msEffectlist[effIndex] = double.NaN;
                            fratioEffectlist[effIndex] = double.NaN;
                            pEffectlist[effIndex] = double.NaN;
                            efflist[effIndex] = "";
                        }
                    }


                    // cilist and cilist2 become the CiLow and CiHigh columns of the confidence
                    // table and the low and high limit columns of the B-coefficient table. tvalue
                    // and pvaluelist fill the t and p columns; all of these are indexed like
                    // factorHdrs.
                    for (int per = 0; per < coefLen; per++)
                    {
                        string facName = factorHdrs[per];
                        cilist[per] = anovaObj[j].getCi(facName, -0.95);
                        cilist2[per] = anovaObj[j].getCi(facName, 0.95);
                        tvalue[per] = anovaObj[j].getT(facName);
                        pvaluelist[per] = anovaObj[j].getPValue(facName);
                        bcoefflist[per] = anovaObj[j].getStatEffect(facName);
                    }

                    // These arrays are allocated anew for each response because the lists below
                    // keep references to them, not copies. Reusing one array across responses
                    // would leave every response showing the last response's values. sampleIds and
                    // yortp are allocated once and shared because their values are the same for
                    // every response.
                    studentResiduals = new double[sampleCount];
                    cookDistance = new double[sampleCount];
                    Yord = new double[sampleCount];
                    yresp = new double[sampleCount];
                    rordp = new double[sampleCount];
                    leverage = new double[sampleCount];
                    ypred = new double[sampleCount];
                    for (int k = 0; k < sampleCount; k++)
                    {
                        XPeriment.Run run = null;
                        int id = Convert.ToInt32(selectedX.GetHeader(0, 1, k));
                        id--;
                        run = des.getRun(RunSortOrder.Index, id);
                        // The run code labels the rows of every per-run table. It is rewritten for
                        // each response with the same values.
                        samOrderHdrs[k] = run.code();
                        studentResiduals[k] = anovaObj[j].getStudentizedResidual(run);
                        // The actual value is read from selectedY at row k, so Y row k must belong
                        // to the same run as X row k. The value passes through float, which limits
                        // it to single precision before it is stored as double.
                        yresp[k] = (float)Convert.ToDouble(selectedY.GetElement(new long[] { k, j }));
                        rordp[k] = anovaObj[j].getResidual(run);

                        // Prediction, fitted response, leverage and Cook's distance are taken per
                        // design run object, so they follow the same X row order as the actual
                        // value and residual.
                        ypred[k] = anovaObj[j].getYpred(run);
                        Yord[k] = anovaObj[j].getResponse(run);
                        leverage[k] = anovaObj[j].getLeverage(run);
                        cookDistance[k] =anovaObj[j].getCooksDistance(run);
                    }                
                    

                    //MultipleComparison
                    mulComp[j] = new MultipleComparison(des, j, anovaObj[j].getDf(dfType.Residual));
                    // Overwritten for every response, so only the last response's result decides
                    // whether multiple-comparison tables are built.
                    isMulCompSuccess = mulComp[j].run();

                    //Anova Values
                    anoCls[j].R2 = (float)anovaObj[j].getR2();
                    // Like R2 above, each quality value is narrowed to float in AnovaValues and
                    // written from there into the Quality block of the ANOVA table. The error
                    // table reads the same statistics from anovaObj at full double precision.
                    anoCls[j].R2Adj = (float)anovaObj[j].getR2adj();
                    anoCls[j].R2Pred = (float)anovaObj[j].getR2pred();
                    anoCls[j].S = (float)anovaObj[j].getS();
                    anoCls[j].MEAN = (float)anovaObj[j].getMean();
                    anoCls[j].CV = (float)anovaObj[j].getCV();
                    anoCls[j].PRESS = (float)anovaObj[j].getPress();

                    // The error source is matched by name against the ErrorSource names. The loop
                    // keeps the last match, which for distinct enum names is the only one, and the
                    // resulting position is what the Method used row shows.
                    string errSource=anovaObj[j].getErrorSource().ToString();
                    // Falls back to 0 when the error source name matches no ErrorSource entry.
                    int methodIndex = 0;
                    for (int er = 0; er < errors.Length; er++)
                    {
                        if (errors[er] == errSource)
                        {
                            methodIndex = er; 
                        }
                    }

                    // Builds a comma-separated list of error source names in response order, for
                    // example 'name1,name2' for two responses. It is stored as metadata on the
                    // ANOVA table.
                    if(j==0) lstErrSources=errSource;
                    else lstErrSources+=","+errSource;

                    anoCls[j].MethodUsed=methodIndex;

                    // The order of these nine Add calls is a contract with GetDiagnosticsMatrix,
                    // which reads them back by fixed offsets 0..8; reordering or adding an array
                    // shifts every column.
                    lstDiagnostics.Add(yresp);
                    lstDiagnostics.Add(rordp);
                    lstDiagnostics.Add(leverage);
                    lstDiagnostics.Add(studentResiduals);
                    lstDiagnostics.Add(cookDistance);
                    lstDiagnostics.Add(sampleIds);
                    lstDiagnostics.Add(ypred);
                    lstDiagnostics.Add(Yord);
                    lstDiagnostics.Add(yortp);

                    // The per-quantity lists hold the same array objects as lstDiagnostics. They
                    // feed the single-quantity tables such as residuals, leverages and Cook's
                    // distance.
                    lstRes.Add(rordp);
                    lstSRes.Add(studentResiduals);
                    lstLev.Add(leverage);
                    lstCook.Add(cookDistance);
                    lstYp.Add(ypred);
                    lstYr.Add(Yord);
                    
                    // getModel gives this response's coefficient vector. It becomes index 0 of
                    // lstCoefValues, which is the B-coefficient column in GetB0Matrix.
                    lstAllModels.Add(anovaObj[j].getModel());
                    lstPvalues.Add(pEffectlist);
                    lstMeans.Add(anovaObj[j].getMeans(true));
                    lstVal.Add(fratioEffectlist);
                    lstConflow.Add(cilist);
                    lstConfhigh.Add(cilist2);
                    lstBcoeffPValue.Add(pvaluelist);
                    lstTvalue.Add(tvalue);

                    // Response headers are taken from the first column-header level of selectedY.
                    // lstHdrs ends with one name per response in column order and labels the
                    // response dimension of every table.
                    object respHdr=selectedY.GetHeader(1,0,j);
                    if (respHdr == null)
                    {
                        // A missing response header is replaced by its 1-based position.
                        respHdr = j + 1;
                    }
                    string respName = respHdr.ToString();
                    lstHdrs.Add(respName);                    

                }//End of Repeat for all responses

                //-----------------Create IMatrices------------------
                IMatrix anoValMatrix = GetAOEMatrix("ANOVA", lstHdrs, effects, anoCls);

                anoValMatrix.SetInternalName("anova");
                // The design is attached as XML and the error sources as metadata, so readers of
                // the ANOVA table receive them together with it.
                anoValMatrix.SetDesignXML(des.ToXml(false));
                anoValMatrix.SetMetadata("errorsource", lstErrSources);
                matrixList.Add(anoValMatrix);

                IMatrix modelCheckMatrix = GetModelCheck("Model check", lstHdrs);
                matrixList.Add(modelCheckMatrix);

                IMatrix lackOffitMatrix = GetLackoffit("Lack of fit", lstHdrs);
                matrixList.Add(lackOffitMatrix);

                IMatrix diagnosticsMatrix = GetDiagnosticsMatrix("Diagnostics", lstHdrs, lstDiagnostics, samOrderHdrs);
                diagnosticsMatrix.SetInternalName("diagnostics");
                matrixList.Add(diagnosticsMatrix);

                IMatrix confMatrix = GetConfIntervalMatrix("Confidence Interval", lstHdrs, lstConflow, lstConfhigh, factorHdrs);
                confMatrix.SetInternalName("confidence");
                matrixList.Add(confMatrix);

                // Values come from lstVal in Anova effect order, while the rows are labelled with
                // the effects field by index. Both must therefore list effects in the same order,
                // and each array must have at least effects.Length entries.
                IMatrix frMatrix = GetValuesMatrix("F-values", lstVal, effects, lstHdrs);
                matrixList.Add(frMatrix);

                IMatrix valMatrix = GetValuesMatrix("P-values", lstPvalues, effects, lstHdrs);
                matrixList.Add(valMatrix);

                // The object[] overload is chosen because samOrderHdrs is an object array. That
                // overload removes the reference samples from the row count.
                IMatrix resCalibMatrix = GetValuesMatrix("Y Residuals Calibration", lstRes, samOrderHdrs, lstHdrs);
                matrixList.Add(resCalibMatrix);

                IMatrix ypredMatrix = GetValuesMatrix("Y-predicted", lstYp, samOrderHdrs, lstHdrs);
                matrixList.Add(ypredMatrix);

                IMatrix respMatrix = GetValuesMatrix("responses", lstYr, samOrderHdrs, lstHdrs);
                matrixList.Add(respMatrix);

                IMatrix stdResidMatrix = GetValuesMatrix("Student residuals", lstSRes, samOrderHdrs, lstHdrs);
                matrixList.Add(stdResidMatrix);

                IMatrix leverageMatrix = GetValuesMatrix("Leverages", lstLev, samOrderHdrs, lstHdrs);
                matrixList.Add(leverageMatrix);

                IMatrix cookMatrix = GetValuesMatrix("Cooks distance", lstCook, samOrderHdrs, lstHdrs);
                matrixList.Add(cookMatrix);

                // getMeans(true) gives one value per effect row. The table is marked not visible
                // through metadata but is still added to the list under the internal name 'means'.
                IMatrix meanMatrix = GetValuesMatrix("means", lstMeans, effects, lstHdrs);
                meanMatrix.SetInternalName("means");
                meanMatrix.SetMetadata("visible", "false");

                matrixList.Add(meanMatrix);

                // The effects summary and B-coefficient tables are laid out by factorHdrs, the
                // coefficient names taken from the last response's Anova.
                IMatrix summaryMatrix = GetSummaryMatrix("Effects summary", effects, factorHdrs);
                matrixList.Add(summaryMatrix);

                // Index positions in this list are a contract with GetB0Matrix: 0 is model
                // coefficients, 1 low limits, 2 high limits, 3 t-values and 4 p-values. Each entry
                // is itself a list with one array per response.
                List<List<double[]>> lstCoefValues = new List<List<double[]>>();
                lstCoefValues.Add(lstAllModels);
                lstCoefValues.Add(lstConflow);
                lstCoefValues.Add(lstConfhigh);                
                lstCoefValues.Add(lstTvalue);
                lstCoefValues.Add(lstBcoeffPValue);

                IMatrix b0Matrix = GetB0Matrix("B Coefficients", lstCoefValues, effects, factorHdrs);
                b0Matrix.SetInternalName("bcoeffs");
                matrixList.Add(b0Matrix);

                // GetEffectsMatrix receives the Anova list but reads values through anovaObj by
                // the same index; when called from here, both hold the same objects in the same
                // order.
                IMatrix effectMatrix = GetEffectsMatrix(lstAnovaObj, lstHdrs, lstDes);
                effectMatrix.SetInternalName("effectmat");
                matrixList.Add(effectMatrix);

                IMatrix errorMatrix = GetErrorMatrix("Error table", lstHdrs);
                matrixList.Add(errorMatrix);

                //Get multiple comparison
                if (isMulCompSuccess)
                {
                    List<IMatrix> diffMatLst = null;
                    List<IMatrix> grpMatLst = null;
                    List<IMatrix> critLst = null;

                    // The three out lists are index-aligned, so entry i of each belongs to the
                    // same effect and response. They are appended as consecutive triples: distance
                    // table, group table, critical difference.
                    GetMultCompMatrix(effects, lstHdrs, out diffMatLst, out grpMatLst, out critLst);
                    for (int i = 0; i < diffMatLst.Count; i++)
                    {
                        diffMatLst[i].SetMetadata("visible", "false");
                        grpMatLst[i].SetMetadata("visible", "false");
                        critLst[i].SetMetadata("visible", "false");
                        matrixList.Add(diffMatLst[i]);
                        matrixList.Add(grpMatLst[i]);
                        matrixList.Add(critLst[i]);
                    }
                }
            }           

            return matrixList;
        }

        /// <summary>
        /// Builds three matrices per categorical main effect and response: the level distance
        /// table, the significance group table and the 1x1 critical difference; the three lists
        /// stay index-aligned.
        /// </summary>
        public List<IMatrix> GetMultCompMatrix(string[] effects, List<string> lstResName, out List<IMatrix> matList, out List<IMatrix> grpMatlst, out List<IMatrix> critLst)
        {
            matList = new List<IMatrix>();
            grpMatlst = new List<IMatrix>();
            critLst = new List<IMatrix>();

            // The outer loop runs over responses and the inner loop over effects, so the matrices
            // come out grouped by response first. Within a response only categorical main effects
            // produce entries.
            for (int r = 0; r < mulComp.Length; r++)
            {
                string resp = lstResName[r];
                for (int eff = 0; eff < effects.Length; eff++)
                {
                    string effName = effects[eff];
                    // Only one-character effect names are main effects; interactions are skipped.
                    if (effName.Length == 1)
                    {
                        // The variable is looked up with the one-character effect name used
                        // directly as the factor id. When the variable has level names they are
                        // used for headers; otherwise the raw level values are used.
                        Variable v = des.getVariable(effName);
                        if (v.getLeveltype() == LevelType.Categorical)
                        {
                            ArrayList lvlArr = v.getLevels();
                            string[] levelNames = v.getLevelNames();
                            int levelCount = v.getLevelCount();
                            // getDiffMatrix returns a levels-by-levels array. With 3 levels the
                            // table is 3 x 3, with the level labels as both row and column
                            // headers.
                            double[,] mat = mulComp[r].getDiffMatrix(effName);
                            // The number of significance groups sets the group table's column
                            // count.
                            int resCount = mulComp[r].getSignificanceGroupCount(effName);
                            // Display names and internal names concatenate the effect id, the
                            // response name and a suffix. For example, effect A and response Y1
                            // give the internal names 'AY1diagonal', 'AY1group' and 'AY1critical'.
                            IMatrix m = new Matrix(effName + resp + "Distance Table", DataType.Mixed, new long[] { levelCount, levelCount });
                            m.SetHeaderCount(0, 1);
                            m.SetHeaderCount(1, 1);
                            m.SetInternalName(effName + resp + "diagonal");
                            for (int z = 0; z < levelCount; z++)
                            {
                                for (int y = 0; y < levelCount; y++)
                                {
                                    // The difference matrix is read transposed (mat[y, z] into
                                    // cell y, z with z as the outer loop) so each column is one
                                    // level.
                                    m.SetElement(mat[y, z], new long[] { y, z });
                                    if (z == 0)
                                    {
                                        if (levelNames == null)
                                        {
                                            // Level names are preferred; raw level values are used
                                            // when the variable has none.
                                            m.SetHeader(0, 0, y, lvlArr[y]);
                                        }
                                        else
                                        {
                                            m.SetHeader(0, 0, y, levelNames[y]);
                                        }
                                    }
                                }
                                if (levelNames == null)
                                {
                                    m.SetHeader(1, 0, z, lvlArr[z]);
                                }
                                else
                                {
                                    m.SetHeader(1, 0, z, levelNames[z]);
                                }
                            }
                            matList.Add(m);

                            //Group matrix creation
                            IMatrix g = new Matrix(effName + resp + "Group Table", DataType.Mixed, new long[] { levelCount, resCount });
                            g.SetHeaderCount(0, 1);
                            g.SetHeaderCount(1, 1);
                            g.SetInternalName(effName + resp + "group");
                            double[,] grpMat = mulComp[r].getGroupMatrix(effName);

                            // Group table rows are levels and columns are significance groups
                            // numbered from 1. With 3 levels and 2 groups the table is 3 x 2, with
                            // column headers 1 and 2.
                            for (int z = 0; z < levelCount; z++)
                            {
                                for (int y = 0; y < resCount; y++)
                                {
                                    g.SetElement(grpMat[z, y], new long[] { z, y });
                                    if (y == 0)
                                    {
                                        for (int i = 0; i < levelCount; i++)
                                        {
                                            if (levelNames == null)
                                            {
                                                g.SetHeader(0, 0, i, lvlArr[i]);
                                            }
                                            else
                                            {
                                                g.SetHeader(0, 0, i, levelNames[i]);
                                            }
                                        }
                                    }

                                    if (z == 0)
                                    {
                                        if (levelNames == null)
                                        {
                                            g.SetHeader(1, 0, y, (y + 1));
                                        }
                                        else
                                        {
                                            g.SetHeader(1, 0, y, (y + 1));
                                        }
                                    }
                                }
                            }
                            grpMatlst.Add(g);

                            //Critical limit values
                            IMatrix c = new Matrix(effName + resp + "Critical diff", DataType.Real, new long[] { 1, 1 });
                            c.SetHeaderCount(0, 1);
                            c.SetHeaderCount(1, 1);
                            c.SetInternalName(effName + resp + "critical");
                            double limValue = mulComp[r].getLimit(effName);
                            c.SetElement(limValue, new long[] { 0, 0 });
                            critLst.Add(c);
                        }
                    }
                }
            }

            return matList;
        }

        /// <summary>
        /// Builds a Linear/Quadratic/Error x (SS, DF, MS, F, p) x response table; rows with NaN SS
        /// get NaN in the other columns.
        /// </summary>
        public IMatrix GetModelCheck(string matrixName, List<string> lstResName)
        {
            IMatrix modChkMatrix = null;

            // Any exception inside is discarded by the empty catch. The method then returns null
            // if it failed before the matrix was constructed, or the matrix as far as it had been
            // filled.
            try
            {
                // The shape is 3 rows by 5 statistic columns by one slice per response; for
                // example, two responses give a 3 x 5 x 2 cube.
                int st1 = 3;//Linear, Quadratic and Error
                int st2 = 5;//SS, DF, MS, F-ratio and p-value
                int st3 = lstResName.Count;
                modChkMatrix = new Matrix(matrixName, DataType.Real, new long[3] { st1, st2, st3 });
                modChkMatrix.SetEditable(false);
                modChkMatrix.SetHeaderCount(0, 1);
                modChkMatrix.SetHeaderCount(1, 1);
                modChkMatrix.SetHeaderCount(2, 1);

                // SumType and dfType entries are paired by position, so the Error sum of squares
                // is matched with the Residual degrees of freedom and the Residual p-value.
                List<SumType> lstST = new List<SumType>();
                lstST.Add(SumType.ModelCheckLinear);
                lstST.Add(SumType.ModelCheckQuadratic);
                lstST.Add(SumType.Error);

                List<dfType> lstDfT = new List<dfType>();
                lstDfT.Add(dfType.ModelCheckLinear);
                lstDfT.Add(dfType.ModelCheckQuadratic);
                lstDfT.Add(dfType.Residual);

                double ssValue = 0d;
                for (int i = 0; i < lstResName.Count; i++)
                {
                
                    // j starts at 1, so j - 1 indexes both type lists and the row. The SS cell is
                    // written first because its NaN check decides what the other four columns
                    // receive.
                    for (int j = 1; j <= lstST.Count; j++)
                    {
                        ssValue = anovaObj[i].getSS(lstST[j - 1]);
                        modChkMatrix.SetElement(ssValue, new long[3] { j - 1, 0, i }); //ss value

                        if (!double.IsNaN(ssValue))
                        {
                            modChkMatrix.SetElement(anovaObj[i].getDf(lstDfT[j - 1]), new long[3] { j - 1, 1, i });//df value
                            modChkMatrix.SetElement(anovaObj[i].getMS(lstST[j - 1]), new long[3] { j - 1, 2, i });//ms value
                            modChkMatrix.SetElement(anovaObj[i].getFRatio(lstST[j - 1]), new long[3] { j - 1, 3, i });//fr value
                            modChkMatrix.SetElement(anovaObj[i].getPValue(lstDfT[j - 1]), new long[3] { j - 1, 4, i });//p value
                        }
                        else
                        {
                            modChkMatrix.SetElement(double.NaN, new long[3] { j - 1, 1, i });//df value
                            modChkMatrix.SetElement(double.NaN, new long[3] { j - 1, 2, i });//ms value
                            modChkMatrix.SetElement(double.NaN, new long[3] { j - 1, 3, i });//fr value
                            modChkMatrix.SetElement(double.NaN, new long[3] { j - 1, 4, i });//p value
                        }
                    }
                }

                modChkMatrix.SetHeader(0, 0, 0, "Linear");
                modChkMatrix.SetHeader(0, 0, 1, "Quadratic");
                modChkMatrix.SetHeader(0, 0, 2, "Error");
                modChkMatrix.SetHeaders(1, 0, colHeaders);
                modChkMatrix.SetHeaders(2, 0, lstResName.ToArray());
            }
            catch{ }
            return modChkMatrix;

        }

        /// <summary>
        /// Same layout as GetModelCheck, for Lack of fit, Pure error and Error.
        /// </summary>
        public IMatrix GetLackoffit(string matrixName, List<string> lstResName)
        {
            IMatrix loffitMatrix = null;

            // As in GetModelCheck, any exception is swallowed, and a null or partly filled matrix
            // is returned.
            try
            {
                int st1 = 3;//Lack of fit, Pure error and Error
                int st2 = 5;//SS, DF, MS, F-ratio and p-value
                int st3 = lstResName.Count;
                loffitMatrix = new Matrix(matrixName, DataType.Real, new long[3] { st1, st2, st3 });
                loffitMatrix.SetEditable(false);
                loffitMatrix.SetHeaderCount(0, 1);
                loffitMatrix.SetHeaderCount(1, 1);
                loffitMatrix.SetHeaderCount(2, 1);

                // The same positional pairing applies here: Lack of fit and Pure error use their
                // own df types, and Error is matched with the Residual degrees of freedom and
                // p-value.
                List<SumType> lstST = new List<SumType>();
                lstST.Add(SumType.LOF);
                lstST.Add(SumType.PureError);
                lstST.Add(SumType.Error);

                List<dfType> lstDfT = new List<dfType>();
                lstDfT.Add(dfType.LOF);
                lstDfT.Add(dfType.PureError);
                lstDfT.Add(dfType.Residual);

                double ssValue = 0d;
                for (int i = 0; i < lstResName.Count; i++)
                {

                    for (int j = 1; j <= lstST.Count; j++)
                    {
                        ssValue = anovaObj[i].getSS(lstST[j - 1]);
                        loffitMatrix.SetElement(ssValue, new long[3] { j - 1, 0, i }); //ss value

                        if (!double.IsNaN(ssValue))
                        {
                            loffitMatrix.SetElement(anovaObj[i].getDf(lstDfT[j - 1]), new long[3] { j - 1, 1, i });//df value
                            loffitMatrix.SetElement(anovaObj[i].getMS(lstST[j - 1]), new long[3] { j - 1, 2, i });//ms value
                            loffitMatrix.SetElement(anovaObj[i].getFRatio(lstST[j - 1]), new long[3] { j - 1, 3, i });//fr value
                            loffitMatrix.SetElement(anovaObj[i].getPValue(lstDfT[j - 1]), new long[3] { j - 1, 4, i });//p value
                        }
                        else
                        {
                            loffitMatrix.SetElement(double.NaN, new long[3] { j - 1, 1, i });//df value
                            loffitMatrix.SetElement(double.NaN, new long[3] { j - 1, 2, i });//ms value
                            loffitMatrix.SetElement(double.NaN, new long[3] { j - 1, 3, i });//fr value
                            loffitMatrix.SetElement(double.NaN, new long[3] { j - 1, 4, i });//p value
                        }
                    }
                }

                loffitMatrix.SetHeader(0, 0, 0, "Lack of Fit");
                loffitMatrix.SetHeader(0, 0, 1, "Pure Error");
                loffitMatrix.SetHeader(0, 0, 2, "Error");
                loffitMatrix.SetHeaders(1, 0, colHeaders);
                loffitMatrix.SetHeaders(2, 0, lstResName.ToArray());
            }
            catch{ }

            return loffitMatrix;
        }

        /// <summary>
        /// Expands each effect into per-level labels: a categorical variable with 3 levels named A
        /// gives A1, A2, A3; an interaction AB of a 2-level categorical A and a numeric B gives
        /// A1B, A2B.
        /// </summary>
        private List<string> getEffectsSummary(string[] effects)
        {
            List<string> lstRetSummary = new List<string>();
            Dictionary<string, int> dicLevels = new Dictionary<string, int>();

            for (int i = 0; i < effects.Length; i++)
            {
                string eff = effects[i];
                // A non-null variable is treated as a main effect. A null one is taken as an
                // interaction term whose factor ids are read one character at a time.
                Variable v = des.getVariable(eff);
                if (v != null)
                {
                    if (v.getLeveltype() == LevelType.Categorical)
                    {
                        int lvlCnt = v.getLevelCount();
                        string varName = v.getId();
                        for (int j = 0; j < lvlCnt; j++)
                        {
                            // Labels use the variable's id rather than the effect string, and
                            // levels are numbered from 1.
                            lstRetSummary.Add(varName + (j + 1));
                        }
                        v.getLevelNames();
                        // Main effects must come before interactions in effects, since
                        // interactions look up their factors' level counts here; a missing factor
                        // counts as 0 levels and yields no labels.
                        dicLevels.Add(eff, lvlCnt);
                    }
                    else
                    {
                        // Numeric main effects keep their plain name and count as one level, so
                        // interactions involving them get no number for that factor.
                        lstRetSummary.Add(eff);
                        dicLevels.Add(eff, 1);
                    }
                }
                else //Interactions
                {
                    // For a two-factor term, numbers are added only to factors with more than one
                    // level. A with 2 levels and B with 3 give A1B1, A1B2, A1B3, A2B1, A2B2, A2B3,
                    // while two numeric factors give just AB.
                    if (eff.Length == 2)
                    {
                        string v1 = eff.Substring(0, 1);
                        string v2 = eff.Substring(1, 1);
                        int v1lvl = 0; int v2lvl = 0;
                        dicLevels.TryGetValue(v1, out v1lvl);
                        dicLevels.TryGetValue(v2, out v2lvl);
                        for (int r1 = 0; r1 < v1lvl; r1++)
                        {
                            for (int r2 = 0; r2 < v2lvl; r2++)
                            {
                                if (v1lvl == 1)
                                {
                                    if (v2lvl == 1) lstRetSummary.Add(v1 + v2);
                                    else lstRetSummary.Add(v1 + v2 + (r2 + 1));
                                }
                                else
                                {
                                    if (v2lvl == 1) lstRetSummary.Add(v1 + (r1 + 1) + v2);
                                    else lstRetSummary.Add(v1 + (r1 + 1) + v2 + (r2 + 1));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Three-factor terms add a number to one factor only, the first
                        // multi-level one checked. For example, A with 2 levels and numeric B and
                        // C give A1BC and A2BC. When all three factors have one level, no label is
                        // added.
                        string v1 = eff.Substring(0, 1);
                        string v2 = eff.Substring(1, 1);
                        string v3 = eff.Substring(2, 1);

                        int v1lvl = 0; int v2lvl = 0; int v3lvl = 0;
                        dicLevels.TryGetValue(v1, out v1lvl);
                        dicLevels.TryGetValue(v2, out v2lvl);
                        dicLevels.TryGetValue(v3, out v3lvl);

                        for (int v11 = 0; v11 < v1lvl; v11++)
                        {
                            for (int v21 = 0; v21 < v2lvl; v21++)
                            {
                                for (int v31 = 0; v31 < v3lvl; v31++)
                                {
                                    if (v1lvl == 1)
                                    {
                                        if (v2lvl > 1)
                                        {
                                            lstRetSummary.Add(v1 + v2 + (v21 + 1) + v3);
                                        }
                                        else if (v3lvl > 1)
                                        {
                                            lstRetSummary.Add(v1 + v2 + v3 + (v31 + 1));
                                        }
                                    }
                                    else if (v2lvl == 1)
                                    {
                                        if (v1lvl > 1)
                                        {
                                            lstRetSummary.Add(v1 + (v11 + 1) + v2 + v3);
                                        }
                                        else if (v3lvl > 1)
                                        {
                                            lstRetSummary.Add(v1 + v2 + v3 + (v31 + 1));
                                        }
                                    }
                                    else
                                    {
                                        if (v1lvl > 1)
                                        {
                                            lstRetSummary.Add(v1 + (v11 + 1) + v2 + v3);
                                        }
                                        else if (v2lvl > 1)
                                        {
                                            lstRetSummary.Add(v1 + v2 + (v21 + 1) + v3);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return lstRetSummary;
        }

        /// <summary>
        /// Builds the Effects summary table: one row per coefficient name and three columns per
        /// response, with two header levels on each axis. The first row-header level is the
        /// coefficient name and the second its display name from dicVariables. The first
        /// column-header level holds the response name over the first column of each block.
        /// </summary>
        public IMatrix GetSummaryMatrix(string matrixName, string[] effects, string[] factors)
        {
            // Rows follow the coefficient names, not the effects argument, so the table lines up
            // with the B-coefficient table.
            effects = factors; //Pasted directly for consistency.
            IMatrix valMatrix = null;
            int effLen = effects.Length;
            // The response count comes from selectedY, so anovaObj must hold at least that many
            // Anova objects.
            int resCount = Convert.ToInt32(selectedY.GetSize(1));
            // Three columns per response: significance, effect value and p-value; the significance
            // column receives the p-value itself.
            int colCnt = resCount * 3;
            valMatrix = new Matrix(matrixName, DataType.Real, new long[2] { effLen, colCnt });
            valMatrix.SetEditable(false);
            valMatrix.SetHeaderCount(0, 2);
            valMatrix.SetHeaderCount(1, 2);

            // b is the first column of the current response block. With two responses, response 1
            // fills columns 0 to 2 and response 2 fills columns 3 to 5, because b takes bcounter
            // after three has been added once.
            int b = 0;
            int bcounter = 0;
            double stateffect = 0, pval = 0;
            for (int k = 0; k < resCount; k++)
            {
                b = 0;
                for (int i = 0; i < effects.Length; i++)
                {
                    string efName = effects[i];
                    //Response value//
                    if (k == 0)
                    {
                        // Row labels and block sub-captions for the first block are written while
                        // handling the first response. Later responses write their values and
                        // their own block captions at column b.
                        pval = anovaObj[k].getPValue(efName);
                        stateffect = anovaObj[k].getStatEffect(efName);
                        Anova.getSignificance(pval);

                        valMatrix.SetElement(pval, new long[2] { i, 0 });
                        valMatrix.SetElement(stateffect, new long[2] { i, 1 });
                        valMatrix.SetElement(pval, new long[2] { i, 2 });
                        valMatrix.SetHeader(0, 0, i, efName);
                        valMatrix.SetHeader(0, 1, i, GetVariableName(efName));
                        valMatrix.SetHeader(1, 1, 0, "Significance");
                        valMatrix.SetHeader(1, 1, 1, "Effect value");
                        valMatrix.SetHeader(1, 1, 2, "p-value");
                    }                    
                    else //Results from the rest y-matrices.
                    {
                        pval = anovaObj[k].getPValue(efName);
                        Anova.getSignificance(pval);
                        stateffect = anovaObj[k].getStatEffect(efName);
                        b = bcounter;
                        valMatrix.SetElement(pval, new long[2] { i, b });
                        valMatrix.SetElement(stateffect, new long[2] { i, b + 1 });
                        valMatrix.SetElement(pval, new long[2] { i, b + 2 });
                        valMatrix.SetHeader(1, 1, b, "Significance");
                        valMatrix.SetHeader(1, 1, b + 1, "Effect value");
                        valMatrix.SetHeader(1, 1, b + 2, "p-value");
                    }
                }

                // The response header sits over the first column of its block, which leaves the
                // next two columns of the first header level unset.
                if (k == 0)
                {
                    valMatrix.SetHeader(1, 0, 0, selectedY.GetHeader(1, 0, k));
                }
                else
                {
                    valMatrix.SetHeader(1, 0, b, selectedY.GetHeader(1, 0, k));
                }
                // bcounter advances by the three columns of one response block.
                bcounter = bcounter + 3;
            }

            valMatrix.SetInternalName("summary");
            return valMatrix;
        }

        /// <summary>
        /// Builds the B Coefficients table: one row per coefficient name and five columns per
        /// response. Values come from lstModelValues[quantity][response][coefficient], so each
        /// inner array must have at least names.Length entries. Both row-header levels carry the
        /// coefficient name, and the second column-header level repeats the five captions in every
        /// block.
        /// </summary>
        public IMatrix GetB0Matrix(string matrixName, List<List<double[]>> lstModelValues, string[] effects, string[] names)
        {
            IMatrix valMatrix = null;
            int effLen = names.Length;
            int resCount = Convert.ToInt32(selectedY.GetSize(1));
            // Five columns per response: coefficient, low limit, high limit, p-value, t-value;
            // with 2 responses the second starts at column 5.
            int colCnt = resCount * 5;
            valMatrix = new Matrix(matrixName, DataType.Real, new long[2] { effLen, colCnt });
            valMatrix.SetEditable(false);
            valMatrix.SetHeaderCount(0, 2);
            valMatrix.SetHeaderCount(1, 2);

            string[] rows = new string[] { "B-coefficient", "Low uncertainty limit", "High uncertainty limit", "p-value", "t-value" };

            int b = 0;
            int bcounter = 0;
            for (int k = 0; k < resCount; k++)
            {
                b = 0;
                for (int i = 0; i < effLen; i++)
                {
                    if (k == 0)
                    {
                        valMatrix.SetHeader(0, 0, i, names[i]);
                        valMatrix.SetHeader(0, 1, i, names[i]);
                        valMatrix.SetElement(lstModelValues[0][k][i], new long[2] { i, 0 });
                        // For the first response the intercept row only hides its limits when the
                        // model is MLR; for later responses (see below) row 0 is always hidden.
                        if (i == 0 && anovaObj[k].useMLR()) // If we are filling an MLR, don't show beta0 and uncertainty.
                        {
                            for (int j = 0; j < 4; j++)
                                valMatrix.SetElement(double.NaN, new long[2] { i, j + 1 });
                        }
                        else //Show everything as normal.
                        {
                            valMatrix.SetElement(lstModelValues[1][k][i], new long[2] { i, 1 });
                            valMatrix.SetElement(lstModelValues[2][k][i], new long[2] { i, 2 });
                            // Columns are ordered coefficient, low, high, p, t, while
                            // lstCoefValues holds t at index 3 and p at index 4, hence the swapped
                            // indices.
                            valMatrix.SetElement(lstModelValues[4][k][i], new long[2] { i, 3 }); //The P value is usually the 5-th position, here it's the 4-th
                            valMatrix.SetElement(lstModelValues[3][k][i], new long[2] { i, 4 }); //The T value is usually the 4-th position, here it's the 5-th
                        }
                        for (int r = 0; r < rows.Length; r++)
                        {
                            valMatrix.SetHeader(1, 1, r, rows[r]);
                        }
                    }
                    else
                    {
                        // For later responses the block starts at column 5k; for example, the
                        // third response starts at column 10.
                        b = bcounter;
                        valMatrix.SetElement(lstModelValues[0][k][i], new long[2] { i, b });
                        if (i != 0)
                        {
                            valMatrix.SetElement(lstModelValues[1][k][i], new long[2] { i, b + 1 });
                            valMatrix.SetElement(lstModelValues[2][k][i], new long[2] { i, b + 2 });
                            valMatrix.SetElement(lstModelValues[4][k][i], new long[2] { i, b + 3 });
                            valMatrix.SetElement(lstModelValues[3][k][i], new long[2] { i, b + 4 });
                        }
                        else
                        {
                            for (int j = 0; j < 4; j++)
                                valMatrix.SetElement(double.NaN, new long[2] { i, b + j + 1 });
                        }
                        for (int r = 0; r < rows.Length; r++)
                        {
                            valMatrix.SetHeader(1, 1, b + r, rows[r]);
                        }
                    }

                }

                if (k == 0)
                {
                    valMatrix.SetHeader(1, 0, 0, selectedY.GetHeader(1, 0, k));
                }
                else
                {
                    valMatrix.SetHeader(1, 0, b, selectedY.GetHeader(1, 0, k));
                }

                // bcounter steps by the five columns written per response.
                bcounter = bcounter + 5;
            }

            valMatrix.SetInternalName("summary");
            // The log string combines a fixed prefix with the design type reported by des.
            valMatrix.SetLogString("DOE" + des.getType());
            return valMatrix;
        }

        /// <summary>
        /// Builds a 6 x responses table of S, Mean, C.V., R-square, adjusted R-square and predicted
        /// R-square, read directly from anovaObj at double precision. The loop is bounded by the
        /// response name count, so anovaObj must be at least that long.
        /// </summary>
        public IMatrix GetErrorMatrix(string matrixName, List<string> lstResName)
        {
            int row = 6; int col = lstResName.Count;
            IMatrix errorMatrix = new Matrix(matrixName, DataType.Real, new long[2] { row, col });
            errorMatrix.SetEditable(false);
            errorMatrix.SetHeaderCount(0, 1);
            errorMatrix.SetHeaderCount(1, 1);
            for (int j = 0; j < lstResName.Count; j++)
            {
                errorMatrix.SetElement(anovaObj[j].getS(), new long[2] { 0, j });
                errorMatrix.SetElement(anovaObj[j].getMean(), new long[2] { 1, j });
                errorMatrix.SetElement(anovaObj[j].getCV(), new long[2] { 2, j });
                errorMatrix.SetElement(anovaObj[j].getR2(), new long[2] { 3, j });
                errorMatrix.SetElement(anovaObj[j].getR2adj(), new long[2] { 4, j });
                errorMatrix.SetElement(anovaObj[j].getR2pred(), new long[2] { 5, j });

                errorMatrix.SetHeader(1, 0, j, lstResName[j]);
            }
            errorMatrix.SetInternalName("error");
            errorMatrix.SetHeader(0, 0, 0, "S");
            errorMatrix.SetHeader(0, 0, 1, "Mean");
            errorMatrix.SetHeader(0, 0, 2, "C.V. in %");
            errorMatrix.SetHeader(0, 0, 3, "R-square");
            errorMatrix.SetHeader(0, 0, 4, "Adjusted R-square");
            errorMatrix.SetHeader(0, 0, 5, "R-square prediction");
            return errorMatrix;
        }

        /// <summary>
        /// Lays out one value per effect and response as an effects x 1 x responses cube, with one
        /// header level per axis; the middle dimension gets no caption. Each array in lstPValues
        /// must hold at least effects.Length values, and the list must hold one array per response
        /// name.
        /// </summary>
        public IMatrix GetValuesMatrix(string name, List<double[]> lstPValues, string[] effects, List<string> lstResName)
        {
            int row = effects.Length;
            int col1 = 1;
            int col2 = lstResName.Count;
            IMatrix valMatrix = new Matrix(name, DataType.Real, new long[3] {row, col1, col2 });
            valMatrix.SetEditable(false);
            valMatrix.SetHeaderCount(0, 1);
            valMatrix.SetHeaderCount(1, 1);
            valMatrix.SetHeaderCount(2, 1);
            valMatrix.SetInternalName(name);

            //Add effect values.
            for (int resCount = 0; resCount < col2; resCount++)
            {
                for (int m = 0; m < col1; m++)
                {
                    for (int i = 0; i < row; i++)
                    {
                        valMatrix.SetElement(lstPValues[resCount][i], new long[3] { i, m, resCount });
                    }
                }
            }
            valMatrix.SetHeaders(0, 0, effects);
            valMatrix.SetHeaders(2, 0, lstResName.ToArray());
            return valMatrix;
        }
        /// <summary>
        /// Used for the per-run tables, with the run codes as row labels and one slice per
        /// response.
        /// </summary>
        public IMatrix GetValuesMatrix(string name, List<double[]> lstPValues, object[] effects, List<string> lstResName)
        {
            // Rows drop the reference samples, matching sampleCount used when the per-run arrays
            // were filled.
            int row = effects.Length - des.getReferenceSampleCount();//Substract reference samples
            int col1 = 1;
            int col2 = lstResName.Count;
            IMatrix valMatrix = new Matrix(name, DataType.Real, new long[3] { row, col1, col2 });
            valMatrix.SetEditable(false);
            valMatrix.SetHeaderCount(0, 1);
            valMatrix.SetHeaderCount(1, 1);
            valMatrix.SetHeaderCount(2, 1);
            valMatrix.SetInternalName(name);

            //Add effect values.
            for (int resCount = 0; resCount < col2; resCount++)
            {
                for (int m = 0; m < col1; m++)
                {
                    for (int i = 0; i < row; i++)
                    {
                        valMatrix.SetElement(lstPValues[resCount][i], new long[3] { i, m, resCount });
                    }
                }
            }
            valMatrix.SetHeaders(0, 0, effects);
            valMatrix.SetHeaders(2, 0, lstResName.ToArray());
            return valMatrix;
        }

        /// <summary>
        /// Builds a coefficients x 2 x responses cube. Column 0 is the low limit and column 1 the
        /// high limit for each coefficient name, with one slice per response.
        /// </summary>
        public IMatrix GetConfIntervalMatrix(string matName, List<string> lstResName, List<double[]> lstCiLow, List<double[]> lstCiHigh,string[] coeffNames)
        {
            int row = coeffNames.Length;
            int col1 = 2;
            int col2 = lstResName.Count;
            IMatrix confMat = new Matrix(matName, DataType.Real, new long[3] { row, col1, col2 });
            confMat.SetEditable(false);
            confMat.SetHeaderCount(0, 1);
            confMat.SetHeaderCount(1, 1);
            confMat.SetHeaderCount(2, 1);
            confMat.SetInternalName(matName);

            for (int resCount = 0; resCount < col2; resCount++)
            {
                for (int i = 0; i < row; i++)
                {
                    confMat.SetElement(lstCiLow[resCount][i], new long[3] { i, 0, resCount });
                    confMat.SetElement(lstCiHigh[resCount][i], new long[3] { i, 1, resCount });
                }
            }

            confMat.SetHeaders(0, 0, coeffNames);
            confMat.SetHeader(1, 0, 0, "CiLow(-0.95%)");
            confMat.SetHeader(1, 0, 1, "CiHigh(0.95%)");
            confMat.SetHeaders(2, 0, lstResName.ToArray());
            return confMat;
        }

        public IMatrix GetDiagnosticsMatrix(string matName, List<string> lstResName, List<double[]> lstDiagnostics, object[] samHdrs)
        {
            // Rows come from the first response's yresp array, so every response block is assumed
            // to hold the same number of runs (sampleCount, reference samples excluded).
            int r = lstDiagnostics[0].Length;
            // Eight output columns are filled from nine arrays per response. Yord (offset 7) is
            // not written, so the Actual Value column shows yresp, the value read from selectedY,
            // and the Predicted Value column shows ypred.
            int c = 8;
            int c2 = lstResName.Count;
            IMatrix diaMat = new Matrix(matName, DataType.Real, new long[3] { r, c, c2 });

            diaMat.SetEditable(false);
            diaMat.SetHeaderCount(0, 1);
            diaMat.SetHeaderCount(1, 1);
            diaMat.SetHeaderCount(2, 1);
            diaMat.SetInternalName(matName);
            int numArrValue = 0;

            for (int k = 0; k < c2; k++)
            {
                for (int i = 0; i < r; i++)
                {
                    // Offset 8 is yortp (random run order, already 1-based) and offset 5 is
                    // sampleIds; both are stored as whole numbers.
                    diaMat.SetElement(Convert.ToInt32(lstDiagnostics[numArrValue + 8][i]), new long[3] { i, 0, k });
                    // The columns in order are random order, actual value, predicted value,
                    // residual, leverage, student residual, Cook's distance and standard order,
                    // taken from offsets 8, 0, 6, 1, 2, 3, 4 and 5.
                    diaMat.SetElement(lstDiagnostics[numArrValue + 0][i], new long[3] { i, 1, k });
                    diaMat.SetElement(lstDiagnostics[numArrValue + 6][i], new long[3] { i, 2, k });
                    diaMat.SetElement(lstDiagnostics[numArrValue + 1][i], new long[3] { i, 3, k });
                    diaMat.SetElement(lstDiagnostics[numArrValue + 2][i], new long[3] { i, 4, k });
                    diaMat.SetElement(lstDiagnostics[numArrValue + 3][i], new long[3] { i, 5, k });
                    diaMat.SetElement(lstDiagnostics[numArrValue + 4][i], new long[3] { i, 6, k });
                    diaMat.SetElement(Convert.ToInt32(lstDiagnostics[numArrValue + 5][i]), new long[3] { i, 7, k });
                }
                // Each response pushed nine arrays in a fixed order (yresp, rordp, leverage,
                // studentResiduals, cookDistance, sampleIds, ypred, Yord, yortp), so the stride is
                // Count/c2 = 9; with 2 responses and 18 arrays the second block starts at offset
                // 9.
                numArrValue += lstDiagnostics.Count/c2;
            }
            
           

            diaMat.SetHeader(1, 0, 0, "Random Order");
            diaMat.SetHeader(1, 0, 1, "Actual Value");
            diaMat.SetHeader(1, 0, 2, "Predicted Value");
            diaMat.SetHeader(1, 0, 3, "Residual");
            diaMat.SetHeader(1, 0, 4, "Leverage(hii)");
            diaMat.SetHeader(1, 0, 5, "Student Residual");
            diaMat.SetHeader(1, 0, 6, "Cook Distance");
            diaMat.SetHeader(1, 0, 7, "Std Order");

            diaMat.SetHeaders(0, 0, samHdrs);
            diaMat.SetHeaders(2, 0, lstResName.ToArray());

            return diaMat;
        }

        /// <summary>
        /// Builds the full ANOVA table as rows x 5 statistics x responses. With typeCount 3 and 4
        /// effects the rows are: 0 Summary caption; 1 to 3 Model, Error and Corr. total; 4
        /// Variables; 5 to 8 effects; 9 Model check caption; 10 to 16 model-check rows; 17 Lack of
        /// fit caption; 18 to 20 lack-of-fit rows; 21 Quality caption; 22 to 29 quality values.
        /// That is 30 rows in all. Caption rows are filled with NaN in every column.
        /// </summary>
        public IMatrix GetAOEMatrix(string matrixName, List<string> lstResName, string[] effects, AnovaValues[] anoCls){
            IMatrix anovaMat = null;
            int r1 = 8;//Rows in the model check block
            int r2 = 4;//Rows in the lack of fit block
            // Row budget: typeCount+1 summary rows, a "Variables" marker row plus one row per
            // effect, then the model-check block (r1 rows: caption + 7), lack-of-fit block (r2
            // rows: caption + 3) and the quality block (caption + 8 = 9 rows).
            int r3 = typeCount + effects.Length + 2 + 9 + r1 + r2; //Values, effects, Model check, 11
            int c = 5;
            int c2 = lstResName.Count;


            anovaMat = new Matrix(matrixName, DataType.Real, new long[3] { r3, c, c2 });
            anovaMat.SetEditable(false);
            anovaMat.SetHeaderCount(0, 2);
            anovaMat.SetHeaderCount(1, 1);
            anovaMat.SetHeaderCount(2, 1);
            int j = 0;
            List<SumType> lstST = new List<SumType>();
            lstST.Add(SumType.Model);
            lstST.Add(SumType.Error);
            lstST.Add(SumType.Total);

            List<dfType> lstDfT = new List<dfType>();
            lstDfT.Add(dfType.Model);
            lstDfT.Add(dfType.Residual);
            lstDfT.Add(dfType.Total);              

            double ssValue = 0d;
            for (int i = 0; i < lstResName.Count; i++)
            {
                for (j = 0; j < c; j++)
                {
                    anovaMat.SetElement(double.NaN, new long[3] { 0, j, i });
                    
                }

                // Summary rows are written at 1 to 3. Model pairs with Model df, Error with
                // Residual df and Total with Total df.
                for (int j1 = 0; j1 < lstST.Count; j1++)
                {
                    ssValue = anovaObj[i].getSS(lstST[j1]);
                    anovaMat.SetElement(ssValue, new long[3] { j1 + 1, 0, i }); //ss value
                    // Rows with no SS or with df below one get NaN in df, MS, F and p so the table
                    // shows blanks instead of meaningless numbers.
                    if (double.IsNaN(anovaObj[i].getSS(lstST[j1])) || anovaObj[i].getDf(lstDfT[j1]) < 1d)
                    {
                        double nanVal = double.NaN;
                        anovaMat.SetElement(nanVal, new long[3] { j1 + 1, 1, i });//df value
                        anovaMat.SetElement(nanVal, new long[3] { j1 + 1, 2, i });//ms value
                        anovaMat.SetElement(nanVal, new long[3] { j1 + 1, 3, i });//fr value
                        anovaMat.SetElement(nanVal, new long[3] { j1 + 1, 4, i });//p value
                    }
                    else
                    {
                        anovaMat.SetElement(anovaObj[i].getDf(lstDfT[j1]), new long[3] { j1 + 1, 1, i });//df value
                        anovaMat.SetElement(anovaObj[i].getMS(lstST[j1]), new long[3] { j1 + 1, 2, i });//ms value
                        anovaMat.SetElement(anovaObj[i].getFRatio(lstST[j1]), new long[3] { j1 + 1, 3, i });//fr value
                        anovaMat.SetElement(anovaObj[i].getPValue(lstDfT[j1]), new long[3] { j1 + 1, 4, i });//p value
                    }
                }
            }
            // Effect rows start right after the Model/Error/Total summary rows; typeCount must
            // match that count (3) or effect rows overlap the summary rows.
            int lmsIndex = typeCount + 1;
            for (int i = 0; i < lstResName.Count; i++)
            {
                for (j = 0; j < c; j++)
                {
                    anovaMat.SetElement(double.NaN, new long[3] { lmsIndex, j, i });
                }

                for (int eff = 0; eff < effects.Length; eff++)
                {
                    for (j = 0; j < 1; j++)
                    {
                        string efName = effects[eff];                           
                        // Effect rows are looked up by name in each response's Anova. A NaN SS
                        // blanks the whole row, the same rule used for the per-effect arrays in
                        // GetMatrixList.
                        double ss_lof = anovaObj[i].getSS(efName);
                        if (!double.IsNaN(ss_lof))
                        {
                            anovaMat.SetElement(ss_lof, new long[3] { eff + lmsIndex + 1, 0, i });//0= ss value
                            anovaMat.SetElement(anovaObj[i].getDf(efName), new long[3] { eff + lmsIndex + 1, 1, i });//1= df value
                            anovaMat.SetElement(anovaObj[i].getMS(efName), new long[3] { eff + lmsIndex + 1, 2, i });//2= ms value
                            anovaMat.SetElement(anovaObj[i].getFRatio(efName), new long[3] { eff + lmsIndex + 1, 3, i });//3= f ratio value
                            anovaMat.SetElement(anovaObj[i].getPValue(efName), new long[3] { eff + lmsIndex + 1, 4, i });//4=p value
                        }
                        else
                        {
                            anovaMat.SetElement(double.NaN, new long[3] { eff + lmsIndex + 1, 0, i });//0= ss value
                            anovaMat.SetElement(double.NaN, new long[3] { eff + lmsIndex + 1, 1, i });//1= df value
                            anovaMat.SetElement(double.NaN, new long[3] { eff + lmsIndex + 1, 2, i });//2= ms value
                            anovaMat.SetElement(double.NaN, new long[3] { eff + lmsIndex + 1, 3, i });//3= f ratio value
                            anovaMat.SetElement(double.NaN, new long[3] { eff + lmsIndex + 1, 4, i });//4=p value
                        }

                        // Effect labels are written on each response pass with the same values. In
                        // Fractional Factorial designs they include the alias from the confounding
                        // description.
                        if (j == 0)
                        {
                            string[] naturalToCoded = null;
                            if (des.getTypeName() == "Fractional Factorial")
                            {
                                // The alias map is rebuilt for every effect on every response
                                // pass, since it is created inside the loop.
                                Dictionary<string, string> dicAliasMap = new Dictionary<string, string>();
                                if (naturalToCoded == null)
                                {
                                    naturalToCoded = des.getConfoundingDescription(false);
                                    for (int k = 0; k < naturalToCoded.Length; k++)
                                    {
                                        // Each confounding line is expected to carry a
                                        // two-character prefix and then "effect + alias"; the part
                                        // before '+' becomes the key and the part after the alias
                                        // shown next to the effect.
                                        string eq = naturalToCoded[k].Substring(2, naturalToCoded[k].Length - 2).Trim();
                                        string[] values = eq.Split(new char[] { '+' });
                                        // Dictionary.Add throws on a repeated effect name, so each
                                        // effect may appear only once in the confounding
                                        // description.
                                        dicAliasMap.Add(values[0].Trim(), values[1].Trim());
                                    }
                                }
                                string alias = string.Empty;
                                dicAliasMap.TryGetValue(effects[eff], out alias);
                                string facName = string.Empty;
                                string factorname2 = string.Empty;
                                // With no alias, effect A shows as 'A' and '<name> (A)'. With
                                // alias BC it shows as 'A=BC' and '<name> (A=BC)'. A null display
                                // name from GetVariableName concatenates as an empty string,
                                // giving ' (A)'.
                                if (string.IsNullOrEmpty(alias))
                                {
                                    facName = effects[eff];
                                    factorname2 = this.GetVariableName(effects[eff]) + " (" + effects[eff] + ")";
                                }
                                else
                                {
                                    facName = effects[eff] + "=" + alias;
                                    factorname2 = this.GetVariableName(effects[eff]) + " (" + effects[eff] + "=" + alias + ")";
                                }

                                anovaMat.SetHeader(0, 0, eff + lmsIndex + 1, facName);
                                anovaMat.SetHeader(0, 1, eff + lmsIndex + 1, factorname2);
                            }
                            else
                            {
                                anovaMat.SetHeader(0, 0, eff + lmsIndex + 1, effects[eff]);
                                anovaMat.SetHeader(0, 1, eff + lmsIndex + 1, GetVariableName(effects[eff]) + " (" + effects[eff] + ")");
                            }
                        }
                    }
                }
            }

            //Set header column
            anovaMat.SetHeader(0, 0, 0, "Summary");
            anovaMat.SetHeader(0, 0, lmsIndex, "Variables");
            anovaMat.SetHeader(0, 1, 0, "Summary");
            anovaMat.SetHeader(0, 1, lmsIndex, "Variables");

            // The enum position doubles as the row index, and the Total caption is shown as 'Corr.
            // total'.
            int hdrCounter = 0;
            foreach (SumTypeAnova item in Enum.GetValues(typeof(SumTypeAnova)))
            {                   
                // Only enum positions 1..3 (Model, Error, Total) are used as captions, matching
                // the three summary rows written from lstST; reordering SumTypeAnova changes these
                // captions.
                if (hdrCounter > 0 && hdrCounter < 4)
                {
                    string tempStr = item.ToString();
                    if (tempStr == "Total") { tempStr = "Corr. total"; }
                    if (tempStr == "Total2") { tempStr = "Total"; }
                    anovaMat.SetHeader(0, 0, hdrCounter, tempStr);
                    anovaMat.SetHeader(0, 1, hdrCounter, tempStr);
                }
                hdrCounter++;
            }

            // The model-check block starts after the summary rows, marker row and effect rows,
            // i.e. typeCount + effects.Length + 2.
            int mcIndex = typeCount + effects.Length + 2;
            //ModelCheck
            List<SumType> lstModelCheckMajor = new List<SumType>();
            // Model-check sum types, df types and modCheckCaption are paired by position, so all
            // three lists must stay in the same order. The same holds for the lack-of-fit lists
            // and lofCaption.
            lstModelCheckMajor.Add(SumType.ModelCheckMean);
            lstModelCheckMajor.Add(SumType.ModelCheckLinear);
            lstModelCheckMajor.Add(SumType.ModelCheckInteraction2);
            lstModelCheckMajor.Add(SumType.ModelCheckInteraction3);
            lstModelCheckMajor.Add(SumType.ModelCheckQuadratic);
            lstModelCheckMajor.Add(SumType.ModelCheckCubic);
            lstModelCheckMajor.Add(SumType.ModelCheckTotal);

            List<dfType> lstModelCheckDf = new List<dfType>();
            lstModelCheckDf.Add(dfType.ModelCheckMean);
            lstModelCheckDf.Add(dfType.ModelCheckLinear);
            lstModelCheckDf.Add(dfType.ModelCheckInteraction2);
            lstModelCheckDf.Add(dfType.ModelCheckInteraction3);
            lstModelCheckDf.Add(dfType.ModelCheckQuadratic);
            lstModelCheckDf.Add(dfType.ModelCheckCubic);
            lstModelCheckDf.Add(dfType.ModelCheckTotal);

            //LackOfFit
            List<SumType> lstLOFMajor = new List<SumType>();
            lstLOFMajor.Add(SumType.LOF);
            lstLOFMajor.Add(SumType.PureError);
            lstLOFMajor.Add(SumType.Error);

            List<dfType> lstLOFDf = new List<dfType>();
            lstLOFDf.Add(dfType.LOF);
            lstLOFDf.Add(dfType.PureError);
            lstLOFDf.Add(dfType.Residual);

            string[] modCheckCaption = { "Mean", "Linear", "Interaction 2", "Interaction 3", "Quadratic", "Cubic", "Total" };
            string[] lofCaption = { "Lack of fit", "Pure Error", "Error" };
            // Holds the SS value of the current model-check or lack-of-fit row, which is checked
            // for NaN before the other columns are filled.
            double dfModelValue = 0d;
            for (int i = 0; i < lstResName.Count; i++)
            {
                // One pass over the seven model-check rows also fills the three lack-of-fit rows
                // through the first three values of j1. Row mcIndex + j1 is therefore model check,
                // and row mcIndex + r1 + j1 is lack of fit.
                for (int j1 = 1; j1 <= lstModelCheckMajor.Count; j1++)
                {
                    //ModelCheck
                    if (j1 == 1)
                    {
                        // On the first pass the two caption rows are filled with NaN and labelled.
                        // This repeats for each response with the same labels.
                        for (j = 0; j < c; j++)
                        {
                            anovaMat.SetElement(double.NaN, new long[3] { mcIndex, j, i });
                            anovaMat.SetElement(double.NaN, new long[3] { mcIndex + r1, j, i });
                        }
                        anovaMat.SetHeader(0, 0, mcIndex, "Model check");
                        anovaMat.SetHeader(0, 1, mcIndex, "Model check");
                        anovaMat.SetHeader(0, 0, (mcIndex + r1), "Lack of fit");
                        anovaMat.SetHeader(0, 1, (mcIndex + r1), "Lack of fit");
                    }


                    dfModelValue = anovaObj[i].getSS(lstModelCheckMajor[j1 - 1]);
                    anovaMat.SetElement(dfModelValue, new long[3] { mcIndex + j1, 0, i }); //ss value
                    if (!double.IsNaN(dfModelValue))
                    {                            
                        double df_values = anovaObj[i].getDf(lstModelCheckDf[j1 - 1]);
                        // Degrees of freedom below one are shown as NaN rather than zero or
                        // negative.
                        if (df_values < 1) df_values = double.NaN;
                        anovaMat.SetElement(df_values, new long[3] { mcIndex + j1, 1, i });//df value
                        anovaMat.SetElement(anovaObj[i].getMS(lstModelCheckMajor[j1 - 1]), new long[3] { mcIndex + j1, 2, i });//ms value
                        anovaMat.SetElement(anovaObj[i].getFRatio(lstModelCheckMajor[j1 - 1]), new long[3] { mcIndex + j1, 3, i });//fr value
                        anovaMat.SetElement(anovaObj[i].getPValue(lstModelCheckDf[j1 - 1]), new long[3] { mcIndex + j1, 4, i });//p value
                    }
                    else
                    {
                        anovaMat.SetElement(double.NaN, new long[3] { mcIndex + j1, 1, i });//df value
                        anovaMat.SetElement(double.NaN, new long[3] { mcIndex + j1, 2, i });//ms value
                        anovaMat.SetElement(double.NaN, new long[3] { mcIndex + j1, 3, i });//fr value
                        anovaMat.SetElement(double.NaN, new long[3] { mcIndex + j1, 4, i });//p value
                    }

                    if (j1 <= lstLOFMajor.Count)
                    {
                        //LackOfFit
                        dfModelValue = anovaObj[i].getSS(lstLOFMajor[j1 - 1]);
                        anovaMat.SetElement(dfModelValue, new long[3] { mcIndex + r1 + j1, 0, i }); //ss value
                        if (!double.IsNaN(dfModelValue))
                        {
                            double df_values = anovaObj[i].getDf(lstLOFDf[j1 - 1]);
                            // Unlike the model-check rows, only an exact zero df is turned into
                            // NaN here.
                            if (df_values == 0) df_values = double.NaN;
                            anovaMat.SetElement(df_values, new long[3] { mcIndex + r1 + j1, 1, i });//df value
                            anovaMat.SetElement(anovaObj[i].getMS(lstLOFMajor[j1 - 1]), new long[3] { mcIndex + r1 + j1, 2, i });//ms value
                            anovaMat.SetElement(anovaObj[i].getFRatio(lstLOFMajor[j1 - 1]), new long[3] { mcIndex + r1 + j1, 3, i });//fr value
                            anovaMat.SetElement(anovaObj[i].getPValue(lstLOFDf[j1 - 1]), new long[3] { mcIndex + r1 + j1, 4, i });//p value
                        }
                        else
                        {
                            anovaMat.SetElement(double.NaN, new long[3] { mcIndex + r1 + j1, 1, i });//df value
                            anovaMat.SetElement(double.NaN, new long[3] { mcIndex + r1 + j1, 2, i });//ms value
                            anovaMat.SetElement(double.NaN, new long[3] { mcIndex + r1 + j1, 3, i });//fr value
                            anovaMat.SetElement(double.NaN, new long[3] { mcIndex + r1 + j1, 4, i });//p value
                        }
                    }

                    // Row captions are written once, from the first response.
                    if (i == 0)
                    {
                        anovaMat.SetHeader(0, 0, mcIndex + j1, modCheckCaption[j1 - 1]);
                        anovaMat.SetHeader(0, 1, mcIndex + j1, modCheckCaption[j1 - 1]);

                        if (j1 <= lstLOFMajor.Count)
                        {
                            anovaMat.SetHeader(0, 0, mcIndex + r1 + j1, lofCaption[j1 - 1]);
                            anovaMat.SetHeader(0, 1, mcIndex + r1 + j1, lofCaption[j1 - 1]);
                        }
                    }
                }
            }

            // Only the first response is checked; when its lack-of-fit SS is NaN the whole
            // lack-of-fit block is flagged hidden for all responses.
            if (double.IsNaN(anovaObj[0].getSS(SumType.LOF)))
            { //NaN check. Hide when not applicable(Sequential)
                anovaMat.SetMetadata("isLOFVisible", "false");
            }

            //Quality row
            int rsq = typeCount + effects.Length + 2 + r1 + r2;
            anovaMat.SetHeaders(1, 0, colHeaders);
            anovaMat.SetHeaders(2, 0, lstResName.ToArray());
            anovaMat.SetHeader(0, 0, rsq, "Quality");
            anovaMat.SetHeader(0, 1, rsq, "Quality");
            for (int i = 0; i < lstResName.Count; i++)
            {
                for (j = 0; j < c; j++)
                {
                    anovaMat.SetElement(double.NaN, new long[3] { rsq, j, i });
                    // Quality values occupy only the SS column (index 0). Columns 1 to 4 of the
                    // eight value rows are set to NaN.
                    if (j == 0)
                    {
                        if (i == 0)
                        {
                            // The row holding the error-source index is published as metadata so
                            // readers can locate it without recomputing the layout.
                            anovaMat.SetMetadata("methodindex", Convert.ToString(rsq + 1));
                        }
                        
                        // Method used is the position of the response's error source among the
                        // ErrorSource names, written as a number. The errorsource metadata holds
                        // the names themselves.
                        anovaMat.SetElement(anoCls[i].MethodUsed, new long[3] { rsq + 1, 0, i });
                        anovaMat.SetElement(anoCls[i].R2, new long[3] { rsq + 2, 0, i });
                        anovaMat.SetElement(anoCls[i].R2Adj, new long[3] { rsq + 3, 0, i });
                        anovaMat.SetElement(anoCls[i].R2Pred, new long[3] { rsq + 4, 0, i });
                        anovaMat.SetElement(anoCls[i].S, new long[3] { rsq + 5, 0, i });
                        anovaMat.SetElement(anoCls[i].MEAN, new long[3] { rsq + 6, 0, i });
                        anovaMat.SetElement(anoCls[i].CV, new long[3] { rsq + 7, 0, i });
                        anovaMat.SetElement(anoCls[i].PRESS, new long[3] { rsq + 8, 0, i });
                    }
                    else
                    {
                        for (int r = 0; r < 8; r++)
                        {
                            anovaMat.SetElement(double.NaN, new long[3] { rsq + r + 1, j, i });
                        }
                    }
                }
            }
            var captionValue = new List<string>();
            captionValue.Add("Method used");
            captionValue.Add("R-square");
            captionValue.Add("Adjusted R-square");
            captionValue.Add("R-square prediction");
            captionValue.Add("S");
            captionValue.Add("Mean");
            captionValue.Add("C.V. in %");
            captionValue.Add("PRESS");

            for (int k = 1; k <= captionValue.Count; k++)
            {
                anovaMat.SetHeader(0, 0, rsq + k, captionValue[k - 1]);
                anovaMat.SetHeader(0, 1, rsq + k, captionValue[k - 1]);
            }

            return anovaMat;
        }

        /// <summary>
        /// Column count for "Average by level": at least 3 for a numeric main effect (min, center,
        /// max), the level count for a categorical one, and for two-factor terms the product of
        /// level counts with numeric factors counted as 2.
        /// </summary>
        private int GetColumnCount( List<string> lstEffects)
        {
            int retNum = 0; int colCnt = 0;
            for (int i = 0; i < lstEffects.Count; i++)
            {
                string eff = lstEffects[i];
                Variable v = null; Variable v2 = null;
                // In Fractional Factorial designs only the text before '=' is used to find the
                // variable, so an aliased label such as 'A=BC' still resolves to A.
                if (des.getTypeName() == "Fractional Factorial")
                {
                    string[] effects = eff.Split(new char[] { '=' });
                    v = des.getVariable(effects[0].Trim());
                }
                else
                {
                    v = des.getVariable(eff);
                }

                if (eff.Length == 1)
                {
                    // colCnt carries the previous result. A numeric main effect sets the count to
                    // 3 unless the earlier count exceeds its level count, and a categorical one
                    // raises the count to its level count when that is larger. For A numeric
                    // followed by B categorical with 4 levels, the result goes from 3 to 4.
                    if (v.getLeveltype() == LevelType.NumLinear)
                    {
                        int levelCount = v.getLevelCount();
                        if (colCnt > levelCount) retNum = colCnt;
                        else retNum = 3;
                    }
                    else
                    {
                        int levelCount = v.getLevelCount();
                        if (levelCount > colCnt) retNum = levelCount;
                    }
                    colCnt = retNum;
                }
                else
                {
                    // Two-factor terms count a numeric factor as 2 levels and a categorical one by
                    // its level count. They raise retNum but do not update colCnt.
                    string vname1 = eff.Substring(0, 1);
                    string vname2 = eff.Substring(1, 1);
                    int var1l = 0;
                    int var2l = 0;
                    v = des.getVariable(vname1);
                    v2 = des.getVariable(vname2);
                    if (v.getLeveltype() == LevelType.Categorical) { var1l = v.getLevelCount(); }
                    else { var1l = 2; }
                    if (v2.getLeveltype() == LevelType.Categorical) { var2l = v2.getLevelCount(); }
                    else { var2l = 2; }
                    // A 3-level categorical by a numeric factor needs 3 x 2 = 6 columns.
                    int product = var1l * var2l;
                    if (product > retNum)
                    {
                        retNum = product;
                    }
                }
            }
            return retNum;
        }

        /// <summary>
        /// Builds 'Average by level': one row per kept main effect or two-factor interaction,
        /// GetColumnCount columns, and one slice per Anova in lstAnovaObj. Numeric main effects
        /// fill min, center and max; categorical ones fill one column per level; two-factor terms
        /// fill one column per level combination. Values are read from anovaObj by slice index.
        /// </summary>
        public IMatrix GetEffectsMatrix(List<Anova> lstAnovaObj, List<string> lstResName, List<string> lstDes)
        {
            int s = 0;
            int rowOrig = 0;
            int ncol = lstAnovaObj.Count;
            List<string> lstEffectProcessed = new List<string>();
            Variable v = null; Variable v2 = null;

            // Terms longer than two characters are left out, as are two-character terms naming the
            // same factor twice.
            for (int g = 0; g < effects.Length; g++) //Don't print interactions of a factor with itself
            {
                if (effects[g].Length <= 2)
                {
                    if (effects[g].Length == 2){
                        if( effects[g].Substring(0,1) != effects[g].Substring(1,1) )
                            lstEffectProcessed.Add(effects[g]);
                    } else
                        lstEffectProcessed.Add(effects[g]);
                }               
            }

            rowOrig = lstEffectProcessed.Count;
            // s is the widest row needed by any kept term, so narrower rows leave their trailing
            // cells null.
            s = GetColumnCount(lstEffectProcessed);

            IMatrix effectsMatrix = new Matrix("Average by level", DataType.Real, new long[3] { rowOrig, s, ncol });
            effectsMatrix.SetEditable(false);
            effectsMatrix.SetHeaderCount(0, 1);
            effectsMatrix.SetHeaderCount(1, 2);
            effectsMatrix.SetHeaderCount(2, 1);

            // Initialize all to null
            for (int res = 0; res < ncol; res++)
            {
                for (int c3 = 0; c3 < s; c3++)
                {
                    for (int m = 0; m < rowOrig; m++)
                    {
                        // Cells are first set to null so rows with fewer levels than the widest
                        // row stay empty.
                        effectsMatrix.SetElement(null, new long[3] { m, c3, res });
                    }
                }
            }

            //Get average values
            for (int z = 0; z < lstAnovaObj.Count; z++)
            {
                for (int c = 0; c < lstEffectProcessed.Count; c++)
                {
                    string eff = lstEffectProcessed[c];
                    if (des.getTypeName() == "Fractional Factorial")
                    {
                        string[] parts = eff.Split(new char[] { '=' });
                        v = des.getVariable(parts[0].Trim());
                    }
                    else
                    {
                        v = des.getVariable(eff);
                    }

                    if (eff.Length == 1) //1 term effects
                    {
                        // Numeric main effects fill columns 0 to 2 with the averages at min,
                        // center and max. Categorical ones fill one column per level, in level
                        // order.
                        if (v.getLeveltype() == LevelType.NumLinear) //Numeric: min, center and max
                        {
                            double pointer, pointer2, pointer3;
                            pointer = anovaObj[z].getEffectAverages(eff, AverageLevel.Min);
                            pointer2 = anovaObj[z].getEffectAverages(eff, AverageLevel.center);
                            pointer3 = anovaObj[z].getEffectAverages(eff, AverageLevel.max);
                            effectsMatrix.SetElement(pointer, new long[3] { c, 0, z });
                            effectsMatrix.SetElement(pointer2, new long[3] { c, 1, z });
                            effectsMatrix.SetElement(pointer3, new long[3] { c, 2, z });
                        }
                        else //Categorical
                        {
                            int levelCount = v.getLevelCount();
                            string[] levelNames = v.getLevelNames();
                            ArrayList lvlArray = v.getLevels();
                            double pointer = 0;
                            for (int d = 0; d < levelCount; d++)
                            {

                                // Averages are requested by level name when the variable has
                                // names, otherwise by the raw level value.
                                if (levelNames != null)
                                {
                                    pointer = anovaObj[z].getEffectAverages(eff, levelNames[d]);
                                }
                                else
                                {
                                    pointer = anovaObj[z].getEffectAverages(eff, lvlArray[d]);
                                }
                                effectsMatrix.SetElement(pointer, new long[3] { c, d, z });
                            }
                        }
                    }
                    else //2 term effects
                    {
                        // Only when both factors are numeric is the fixed four-corner layout used.
                        // A term mixing a numeric and a categorical factor goes through the level
                        // loops, using each factor's own level count and its level names or
                        // values.
                        string firstTerm = eff.Substring(0, 1);
                        string secondTerm = eff.Substring(1, 1);
                        v = des.getVariable(firstTerm);
                        v2 = des.getVariable(secondTerm);

                        int firstTermLen = v.getLevelCount();
                        int secondTermLen = v2.getLevelCount();
                        string[] firstTermNames = v.getLevelNames();
                        string[] secondTermNames = v2.getLevelNames();
                        ArrayList firstTermLvlArray = v.getLevels();
                        ArrayList secondTermLvlArray = v2.getLevels();

                        int colsCounter = 0; double pointer = 0;
                        // Two numeric factors fill four columns in the order min/min, min/max,
                        // max/min, max/max.
                        if (v.getLeveltype() == LevelType.NumLinear && v2.getLeveltype() == LevelType.NumLinear)
                        {
                            pointer = anovaObj[z].getEffectAverages(eff, AverageLevel.Min, AverageLevel.Min);
                            effectsMatrix.SetElement(pointer, new long[3] { c, 0, z });
                            pointer = anovaObj[z].getEffectAverages(eff, AverageLevel.Min, AverageLevel.max);
                            effectsMatrix.SetElement(pointer, new long[3] { c, 1, z });
                            pointer = anovaObj[z].getEffectAverages(eff, AverageLevel.max, AverageLevel.Min);
                            effectsMatrix.SetElement(pointer, new long[3] { c, 2, z });
                            pointer = anovaObj[z].getEffectAverages(eff, AverageLevel.max, AverageLevel.max);
                            effectsMatrix.SetElement(pointer, new long[3] { c, 3, z }); ;
                        }
                        else
                        {
                            for (int j = 0; j < firstTermLen; j++)
                            {
                                for (int k = 0; k < secondTermLen; k++)
                                {
                                    if (firstTermNames != null && secondTermNames != null)
                                    {
                                        pointer = anovaObj[z].getEffectAverages(eff, firstTermNames[j], secondTermNames[k]);
                                    }
                                    else if (firstTermNames != null && secondTermNames == null)
                                    {
                                        pointer = anovaObj[z].getEffectAverages(eff, firstTermNames[j], secondTermLvlArray[k]);
                                    }
                                    else if (firstTermNames == null && secondTermNames != null)
                                    {
                                        pointer = anovaObj[z].getEffectAverages(eff, firstTermLvlArray[j], secondTermNames[k]);
                                    }
                                    else if (firstTermNames == null && secondTermNames == null)
                                    {
                                        pointer = anovaObj[z].getEffectAverages(eff, firstTermLvlArray[j], secondTermLvlArray[k]);
                                    }
                                    // Categorical combinations run with the first factor's level
                                    // as the outer loop, so column index = j * secondTermLen + k.
                                    effectsMatrix.SetElement(pointer, new long[3] { c, colsCounter, z });
                                    colsCounter++;
                                }
                            }
                        }
                    }
                    // The row label is the effect string, set on every response pass.
                    effectsMatrix.SetHeader(0, 0, c, lstEffectProcessed[c]);
                }
                effectsMatrix.SetHeader(2, 0, z, lstResName[z]);
            }
            return effectsMatrix;
            
        }

        /// <summary>
        /// Response-by-coefficient table: column 0 is B0 and column j holds effects[j-1].
        /// </summary>
        public IMatrix GetBCoeffsMatrix(string matrixName, List<double[]> lstModelValues, string[] effects)
        {
            // Rows are responses and columns are coefficients. Each response's array sets how many
            // columns it fills, so no array may have more than effects.Length + 1 entries.
            IMatrix valMatrix = null;
            int rowCount = Convert.ToInt32(selectedY.GetSize(1));
            int row = rowCount;
            int col1 = effects.Length + 1;
            valMatrix = new Matrix(matrixName, DataType.Real, new long[2] { row, col1 });
            valMatrix.SetEditable(false);
            valMatrix.SetHeaderCount(0, 1);
            valMatrix.SetHeaderCount(1, 2);

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < lstModelValues[i].Length; j++)
                {
                    valMatrix.SetElement(lstModelValues[i][j], new long[2] { i, j });

                    // Column headers are set from the first response only. The second header level
                    // carries display names from dicVariables, which may be null.
                    if (i == 0)
                    {
                        if (j == 0)
                        {
                            valMatrix.SetHeader(1, 0, 0, "B0");
                            valMatrix.SetHeader(1, 1, 0, "B0");
                        }
                        else
                        {
                            valMatrix.SetHeader(1, 0, j, effects[j - 1]);
                            valMatrix.SetHeader(1, 1, j, GetVariableName(effects[j - 1]));
                        }                     
                    }
                }
               //Response Id or number is in a seperate matrix.
               valMatrix.SetHeader(0, 0, i, selectedY.GetHeader(1, 0, i)); 
            }
            valMatrix.SetInternalName("bcoeffs");
            return valMatrix;
        }

        /// <summary>
        /// Returns null when the name has no entry in dicVariables.
        /// </summary>
        private string GetVariableName(string name)
        {
            string retStr;
            dicVariables.TryGetValue(name, out retStr);
            if (retStr != null)
            {
                return retStr;
            }
        
            return null;
        }

        /// <summary>
        /// Adds a "Raw data" node with cloned, read-only X and Y matrices, then a "Results" node
        /// holding every matrix in list order; always returns true.
        /// </summary>
        public bool CreateAOEResultStruct(IResult res, List<IMatrix> matrixList)
        {
            // create subnodes
            Node node;

            // Raw data
            Node rawDataNode = new Node();
            // Container nodes carry a name and no matrix item. The Raw data node is added under
            // the root before its children are attached to it.
            rawDataNode.Name = "Raw data";
            rawDataNode.Item = null;
            res.AddChildNode(res.GetRootNode(), rawDataNode);

            // X matrix
            Node xMatrixNode = null;
            // Clones are stored so read-only flags and renaming leave selectedX and selectedY
            // unchanged.
            IMatrix xMatrixClone = selectedX.Clone();
            xMatrixClone.SetEditable(false);
            xMatrixClone.SetName("Weighted design matrix", "weightedmatrix");
            xMatrixClone.SetMetadata("showlevels", "true");
            xMatrixNode = new Node(xMatrixClone);
            res.AddChildNode(rawDataNode, xMatrixNode);

            // Y matrix
            IMatrix yMatrixClone = selectedY.Clone();
            yMatrixClone.SetEditable(false);
            yMatrixClone.SetName("Response matrix", "responsematrix");
            // The Y clone's node reuses the X node variable. Both are children of Raw data, with X
            // first.
            xMatrixNode = new Node(yMatrixClone);
            res.AddChildNode(rawDataNode, xMatrixNode);

            Node resultsNode = new Node();
            resultsNode.Name = "Results";
            resultsNode.Item = null;
            res.AddChildNode(res.GetRootNode(), resultsNode);

            // The Results children follow matrixList order, so the tree shows the tables in the
            // order GetMatrixList built them.
            for (int i = 0; i < matrixList.Count; i++)
            {
                node = new Node(matrixList[i]);
                res.AddChildNode(resultsNode, node);
            }

            return true;
        }
    }
}
