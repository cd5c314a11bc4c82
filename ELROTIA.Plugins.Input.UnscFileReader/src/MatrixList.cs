/*
 * Builds fixed lookup tables that relate numeric matrix keys, lowercase internal matrix names,
 * display names and TMatrixID values, all kept as instance collections on one object. Two
 * float-keyed dictionaries turn a key into a display name or an internal name, and the string, int
 * and TMatrixID lists group those names, keys and ids into sets and orders for callers to test
 * against. Each Load method fills its own collections only while they are still empty, so calling
 * it again does nothing; LoadNotAddlist instead clears and refills on every call. No loader
 * depends on another, but a collection stays empty until its loader runs, so callers must load
 * before they read.
 */
using System.Collections.Generic;

namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Every field starts as an empty collection and gets its entries only from the matching Load
    /// method, so a Contains test made before loading returns false rather than failing. All
    /// members are internal, so other code in the same assembly can add to or clear these
    /// collections directly; the empty-check guards in the loaders then decide whether the defaults
    /// are written.
    /// </summary>
    public class MatrixList
    {
        /// <summary>
        /// Filled by LoadValidationNames with 57 names. Most are lowercase internal names, but a
        /// few are mixed case, such as "X-Residuals" and "ExpXValTotalCVS".
        /// List&lt;string&gt;.Contains compares ordinally and is case-sensitive, so
        /// "ExpXValTotalCVS" matches matixNames' text for key -23 but not matixIntNames'
        /// "expxvaltotalcvs" for the same key.
        /// </summary>
        internal List<string> lstValidation = new List<string>();
        /// <summary>
        /// Filled by LoadInputNames with five names. "x" and "y" are also the first two entries of
        /// lstMatrixOrder, and "yrefpred" is the internal name that matixIntNames gives to key 88.
        /// </summary>
        internal List<string> lstInput = new List<string>();
        /// <summary>
        /// Filled by LoadTransposeMatrices with 23 names. Most are lowercase internal names, but
        /// "Total residuals", "Variable residuals" and "S0" match matixIntNames values for keys
        /// 161, 160 and 92 only with that exact casing and spacing.
        /// </summary>
        internal List<string> lstTranspose = new List<string>();
        /// <summary>
        /// Filled by Load3DTransposeMatrices. Its two names are the matixIntNames values for keys
        /// 111 and 110, and neither of them is in lstTranspose, so a name tested against both lists
        /// can match at most one of them.
        /// </summary>
        internal List<string> lst3DTranspose = new List<string>();
        /// <summary>
        /// Filled by Load3DMatrices with 30 numeric keys. Most also appear as keys in matixNames,
        /// for example 25 ("Prediction diagnostics") and 39 ("Beta Coefficients"), but 65 and 66
        /// have no entry in either dictionary, so a name lookup for them fails.
        /// </summary>
        internal List<int> lst3DMatrices = new List<int>();
        /// <summary>
        /// Filled by Load3Dto2DMatrices. Keys 61 and 62 map to "correlation" and "percentile" in
        /// matixIntNames.
        /// </summary>
        internal List<int> lst3Dto2DMatrices = new List<int>();
        /// <summary>
        /// Filled by LoadMatrixOrder with 81 internal names. The meaning sits in each name's index:
        /// for example "scores" is at index 9, counting from "x" at 0. Inserting or removing a name
        /// moves every later index, so any position taken from this list changes with it.
        /// </summary>
        internal List<string> lstMatrixOrder = new List<string>();
        /// <summary>
        /// Filled by LoadDataDesMatrices with twelve keys in two runs, 1000 to 1007 and 1060 to
        /// 1063. Of these, only 1000 is also a key in matixNames and matixIntNames.
        /// </summary>
        internal List<int> lstDataDesign = new List<int>();
        /// <summary>
        /// Maps a numeric key to a display name. The keys are float, and the int literals used in
        /// LoadMatrixNames are converted to float on insert. Every key here is a small whole number
        /// that float stores exactly, so looking up with 121 or 121f reaches the same entry. Some
        /// display names repeat under different keys, for example -11 and -12, so searching by name
        /// can match more than one key.
        /// </summary>
        internal Dictionary<float, string> matixNames = new Dictionary<float, string>();
        /// <summary>
        /// Maps a numeric key to an internal name and is filled by LoadMatrixInternalNames. It uses
        /// the same key set as matixNames, so one key gives both forms: key 121 gives "Hotelling's
        /// T²" there and "hotellingt2" here, and that internal name also appears in lstTranspose
        /// and lstMatrixOrder.
        /// </summary>
        internal Dictionary<float, string> matixIntNames = new Dictionary<float, string>();
        /// <summary>
        /// Rebuilt by LoadNotAddlist with fourteen keys. Each of them, including the negatives -23
        /// and -24, is a key in both name dictionaries.
        /// </summary>
        internal List<int> lstNotAddinList = new List<int>();

        /// <summary>
        /// Filled by LoadValidationNames with six ids, all of them also in lstRowKO.
        /// </summary>
        internal List<TMatrixID> lstValOriginal = new List<TMatrixID>();
        /// <summary>
        /// Filled by LoadValidationNames with five ids, all of them also in lstRowKO. Together with
        /// lstValOriginal, this accounts for eleven of lstRowKO's 22 entries.
        /// </summary>
        internal List<TMatrixID> lstValTest = new List<TMatrixID>();

        /// <summary>
        /// Filled by LoadMatrixOrder with 22 ids. The KO lists overlap: for example midEIX is also
        /// in lstXKO, and midFIY and midSTUDENTRES are also in lstYKO. A single id can therefore
        /// pass membership tests against more than one of these lists.
        /// </summary>
        internal List<TMatrixID> lstRowKO = new List<TMatrixID>();
        /// <summary>
        /// Filled by LoadMatrixOrder with 18 ids. midJACKVARWAX, midJACKVARPAX, midJACKSIGNIFP and
        /// midJACKSIGNIFW are in both this list and lstYKO.
        /// </summary>
        internal List<TMatrixID> lstXKO = new List<TMatrixID>();
        /// <summary>
        /// Filled by LoadMatrixOrder with 25 ids, including midYRAW, which is also in lstRowKO.
        /// </summary>
        internal List<TMatrixID> lstYKO = new List<TMatrixID>();

        /// <summary>
        /// Fills lstTranspose only when it holds no entries. A second call changes nothing, and if
        /// other code has already put any name into the list, none of these defaults are added.
        /// </summary>
        internal void LoadTransposeMatrices()
        {
            // The guard tests only that the list is empty and does not check its contents, so one
            // foreign entry is enough to block every default below.
            if (lstTranspose.Count == 0)
            {
                lstTranspose.Add("scores");
                lstTranspose.Add("hotellingt2");
                lstTranspose.Add("hotellingt2lim");
                lstTranspose.Add("resxcalsamp");
                lstTranspose.Add("sampleleverage");
                lstTranspose.Add("resxvalsamp");
                lstTranspose.Add("resyvalsamp");
                lstTranspose.Add("expxvalsamp");
                lstTranspose.Add("expxcalsamp");
                lstTranspose.Add("expyvalsamp");
                lstTranspose.Add("expycalsamp");
                lstTranspose.Add("Total residuals");
                lstTranspose.Add("Variable residuals");
                lstTranspose.Add("resycalsamp");
                lstTranspose.Add("yscores");
                lstTranspose.Add("vResPCA");
                lstTranspose.Add("tResPCA");
                lstTranspose.Add("S0");
                lstTranspose.Add("mahadist");
                lstTranspose.Add("inlierlim");
                lstTranspose.Add("jackvarbw");
                lstTranspose.Add("jackvarscores");
                lstTranspose.Add("jacksignifB");
            }
        }

        /// <summary>
        /// Adds two names under the same empty-list guard, so repeated calls leave the list at two
        /// entries.
        /// </summary>
        internal void Load3DTransposeMatrices()
        {
            if (lst3DTranspose.Count == 0)
            {
                lst3DTranspose.Add("jackbw");
                lst3DTranspose.Add("jackrotscores");
            }
        }

        /// <summary>
        /// Adds twelve keys in ascending order under the empty-list guard. Because the values only
        /// grow, a caller could compare against the first and last values, 1000 and 1063, but the
        /// list itself holds just these twelve values and none of the keys between the two runs.
        /// </summary>
        internal void LoadDataDesMatrices()
        {
            if (lstDataDesign.Count == 0)
            {
                lstDataDesign.Add(1000);
                lstDataDesign.Add(1001);
                lstDataDesign.Add(1002);
                lstDataDesign.Add(1003);
                lstDataDesign.Add(1004);
                lstDataDesign.Add(1005);
                lstDataDesign.Add(1006);
                lstDataDesign.Add(1007);
                lstDataDesign.Add(1060);
                lstDataDesign.Add(1061);
                lstDataDesign.Add(1062);
                lstDataDesign.Add(1063);
            }
        }

        /// <summary>
        /// Fills four collections at once, lstMatrixOrder and the three TMatrixID lists, and each
        /// one has its own empty check. If only lstRowKO already has entries, the other three are
        /// still filled and lstRowKO is left as it is.
        /// </summary>
        internal void LoadMatrixOrder()
        {
            // The order of these Add calls fixes each name's index in lstMatrixOrder; for example
            // "x" becomes 0, "y" 1 and "modeldistance" 80.
            if (lstMatrixOrder.Count == 0)
            {
                lstMatrixOrder.Add("x");
                lstMatrixOrder.Add("y");
                lstMatrixOrder.Add("xmeans");
                lstMatrixOrder.Add("xweights");
                lstMatrixOrder.Add("ymeans");
                lstMatrixOrder.Add("yweights");
                lstMatrixOrder.Add("xloadings");
                lstMatrixOrder.Add("loadingweights");
                lstMatrixOrder.Add("yloadings");
                lstMatrixOrder.Add("scores");
                lstMatrixOrder.Add("yscores");
                lstMatrixOrder.Add("qreslim");
                lstMatrixOrder.Add("hotellingt2");
                lstMatrixOrder.Add("hotellingt2lim");
                lstMatrixOrder.Add("betaweighted");
                lstMatrixOrder.Add("beta");
                lstMatrixOrder.Add("sampleleverage");
                lstMatrixOrder.Add("variableleverage");
                lstMatrixOrder.Add("xcorrelation");
                lstMatrixOrder.Add("ycorrelation");
                lstMatrixOrder.Add("squsum");
                lstMatrixOrder.Add("rotation");
                lstMatrixOrder.Add("xresiduals");
                lstMatrixOrder.Add("resxtot");
                lstMatrixOrder.Add("resxcaltot");
                lstMatrixOrder.Add("resxcalvar");
                lstMatrixOrder.Add("resxvalvar");
                lstMatrixOrder.Add("resxcalsamp");
                lstMatrixOrder.Add("resxvalsamp");
                lstMatrixOrder.Add("yresiduals");
                lstMatrixOrder.Add("studtresiduals");
                lstMatrixOrder.Add("resytot");
                lstMatrixOrder.Add("resycaltot");
                lstMatrixOrder.Add("resycalvar");
                lstMatrixOrder.Add("resyvalvar");
                lstMatrixOrder.Add("resycalsamp");
                lstMatrixOrder.Add("resyvalsamp");
                lstMatrixOrder.Add("ypredcal");
                lstMatrixOrder.Add("ypredval");
                lstMatrixOrder.Add("ypredstderr");
                lstMatrixOrder.Add("multcorrcal");
                lstMatrixOrder.Add("multcorrval");
                lstMatrixOrder.Add("rmsecal");
                lstMatrixOrder.Add("rmseval");
                lstMatrixOrder.Add("expxtotal");
                lstMatrixOrder.Add("expxcaltot");
                lstMatrixOrder.Add("expxcalvar");
                lstMatrixOrder.Add("expxvalvar");
                lstMatrixOrder.Add("expxcalsamp");
                lstMatrixOrder.Add("expxvalsamp");
                lstMatrixOrder.Add("expytotal");
                lstMatrixOrder.Add("expycalvar");
                lstMatrixOrder.Add("expyvalvar");
                lstMatrixOrder.Add("expycalsamp");
                lstMatrixOrder.Add("expyvalsamp");
                lstMatrixOrder.Add("precentilmeas");
                lstMatrixOrder.Add("percentilpred");
                lstMatrixOrder.Add("extraval");
                lstMatrixOrder.Add("jackrotscores");
                lstMatrixOrder.Add("jackrotloadings");
                lstMatrixOrder.Add("jackrotloadingwts");
                lstMatrixOrder.Add("jackrotyloadings");
                lstMatrixOrder.Add("jackbw");
                lstMatrixOrder.Add("jackvarscores");
                lstMatrixOrder.Add("jackvarloadings");
                lstMatrixOrder.Add("jackvarloadingwts");
                lstMatrixOrder.Add("jackvaryloadings");
                lstMatrixOrder.Add("jackvarbw");
                lstMatrixOrder.Add("jacksignifloadings");
                lstMatrixOrder.Add("jacksignifloadingwts");
                lstMatrixOrder.Add("jacksignifyloadings");
                lstMatrixOrder.Add("jacksignifB");
                lstMatrixOrder.Add("Component spectra");
                lstMatrixOrder.Add("Component concentrations");
                lstMatrixOrder.Add("membership");
                lstMatrixOrder.Add("TrainDist");
                lstMatrixOrder.Add("S0");
                lstMatrixOrder.Add("SampDist");
                lstMatrixOrder.Add("discrpower");
                lstMatrixOrder.Add("modpower");
                lstMatrixOrder.Add("modeldistance");
            }
            // Adds 22 ids, including every id from lstValOriginal and lstValTest, and it checks
            // only this list, so it does not depend on whether LoadValidationNames has run.
            if (lstRowKO.Count == 0)
            {
                lstRowKO.Add(TMatrixID.midXRAW);
                lstRowKO.Add(TMatrixID.midYRAW);
                lstRowKO.Add(TMatrixID.midRESXCALSAMP);
                lstRowKO.Add(TMatrixID.midSTUDENTRES);
                lstRowKO.Add(TMatrixID.midRESYCALSAMP);
                lstRowKO.Add(TMatrixID.midYPREDCAL);
                lstRowKO.Add(TMatrixID.midEXPXCALSAMP);
                lstRowKO.Add(TMatrixID.midEXPYCALSAMP);
                lstRowKO.Add(TMatrixID.midRESXVALSAMP);
                lstRowKO.Add(TMatrixID.midRESYVALSAMP);
                lstRowKO.Add(TMatrixID.midYPREDVAL);
                lstRowKO.Add(TMatrixID.midEXPXVALSAMP);
                lstRowKO.Add(TMatrixID.midEXPYVALSAMP);
                lstRowKO.Add(TMatrixID.midTAI);
                lstRowKO.Add(TMatrixID.midHOTELLINGT2);
                lstRowKO.Add(TMatrixID.midHI);
                lstRowKO.Add(TMatrixID.midEIX);
                lstRowKO.Add(TMatrixID.midUAI);
                lstRowKO.Add(TMatrixID.midFIY);
                lstRowKO.Add(TMatrixID.midYPREDSTDERR);
                lstRowKO.Add(TMatrixID.midJACKROTTAI);
                lstRowKO.Add(TMatrixID.midJACKVARTAI);
            }
            // Adds 18 ids under an independent guard; an id appearing here does not keep it out of
            // lstRowKO or lstYKO.
            if (lstXKO.Count == 0)
            {
                lstXKO.Add(TMatrixID.midXRAW);
                lstXKO.Add(TMatrixID.midXCENT);
                lstXKO.Add(TMatrixID.midXWEIGHT);
                lstXKO.Add(TMatrixID.midPAX);
                lstXKO.Add(TMatrixID.midWAX);
                lstXKO.Add(TMatrixID.midHX);
                lstXKO.Add(TMatrixID.midPCXVARCORR);
                lstXKO.Add(TMatrixID.midEIX);
                lstXKO.Add(TMatrixID.midRESXCALVAR);
                lstXKO.Add(TMatrixID.midRESXVALVAR);
                lstXKO.Add(TMatrixID.midEXPXCALVAR);
                lstXKO.Add(TMatrixID.midEXPXVALVAR);
                lstXKO.Add(TMatrixID.midJACKROTPAX);
                lstXKO.Add(TMatrixID.midJACKROTWAX);
                lstXKO.Add(TMatrixID.midJACKVARWAX);
                lstXKO.Add(TMatrixID.midJACKVARPAX);
                lstXKO.Add(TMatrixID.midJACKSIGNIFP);
                lstXKO.Add(TMatrixID.midJACKSIGNIFW);
            }
            // Adds 25 ids under an independent guard, and several of them are also added to lstXKO
            // or lstRowKO above.
            if (lstYKO.Count == 0)
            {
                lstYKO.Add(TMatrixID.midYRAW);
                lstYKO.Add(TMatrixID.midYCENT);
                lstYKO.Add(TMatrixID.midYWEIGHT);
                lstYKO.Add(TMatrixID.midQAY);
                lstYKO.Add(TMatrixID.midPCYVARCORR);
                lstYKO.Add(TMatrixID.midFIY);
                lstYKO.Add(TMatrixID.midSTUDENTRES);
                lstYKO.Add(TMatrixID.midRESYCALVAR);
                lstYKO.Add(TMatrixID.midRESYVALVAR);
                lstYKO.Add(TMatrixID.midEXPYCALVAR);
                lstYKO.Add(TMatrixID.midEXPYVALVAR);
                lstYKO.Add(TMatrixID.midYPREDCAL);
                lstYKO.Add(TMatrixID.midYPREDVAL);
                lstYKO.Add(TMatrixID.midYPREDSTDERR);
                lstYKO.Add(TMatrixID.midJACKROTQAY);
                lstYKO.Add(TMatrixID.midJACKVARWAX);
                lstYKO.Add(TMatrixID.midJACKVARPAX);
                lstYKO.Add(TMatrixID.midJACKVARQAY);
                lstYKO.Add(TMatrixID.midJACKSIGNIFP);
                lstYKO.Add(TMatrixID.midJACKSIGNIFW);
                lstYKO.Add(TMatrixID.midMULTCORRCAL);
                lstYKO.Add(TMatrixID.midMULTCORRVAL);
                lstYKO.Add(TMatrixID.midRMSECAL);
                lstYKO.Add(TMatrixID.midRMSEVAL);
                lstYKO.Add(TMatrixID.midJACKSIGNIFQ);
            }
        }

        /// <summary>
        /// Adds 30 keys in ascending order under the empty-list guard. The values 65 and 66 are
        /// included even though neither name dictionary has an entry for them.
        /// </summary>
        internal void Load3DMatrices()
        {
            if (lst3DMatrices.Count == 0)
            {
                lst3DMatrices.Add(25);
                lst3DMatrices.Add(37);
                lst3DMatrices.Add(38);
                lst3DMatrices.Add(39);
                lst3DMatrices.Add(40);
                lst3DMatrices.Add(41);
                lst3DMatrices.Add(42);
                lst3DMatrices.Add(43);
                lst3DMatrices.Add(44);
                lst3DMatrices.Add(45);
                lst3DMatrices.Add(46);
                lst3DMatrices.Add(50);
                lst3DMatrices.Add(51);
                lst3DMatrices.Add(56);
                lst3DMatrices.Add(57);
                lst3DMatrices.Add(65);
                lst3DMatrices.Add(66);
                lst3DMatrices.Add(68);
                lst3DMatrices.Add(69);
                lst3DMatrices.Add(70);
                lst3DMatrices.Add(75);
                lst3DMatrices.Add(76);
                lst3DMatrices.Add(79);
                lst3DMatrices.Add(80);
                lst3DMatrices.Add(84);
                lst3DMatrices.Add(86);
                lst3DMatrices.Add(87);
                lst3DMatrices.Add(89);
                lst3DMatrices.Add(90);
                lst3DMatrices.Add(96);
            }
        }

        /// <summary>
        /// Adds the two keys under the empty-list guard, so the list holds exactly 61 and 62 after
        /// any number of calls on a fresh instance.
        /// </summary>
        internal void Load3Dto2DMatrices()
        {
            if (lst3Dto2DMatrices.Count == 0)
            {
                lst3Dto2DMatrices.Add(61);
                lst3Dto2DMatrices.Add(62);
            }
        }

        /// <summary>
        /// Adds five input names under the empty-list guard. As with the other loaders, a name
        /// tested before this runs is reported as absent.
        /// </summary>
        internal void LoadInputNames()
        {
            if (lstInput.Count == 0)
            {
                lstInput.Add("x");
                lstInput.Add("y");
                lstInput.Add("yrefpred");
                lstInput.Add("xtest");
                lstInput.Add("ytest");
            }
        }

        /// <summary>
        /// Fills three collections, and each has its own empty check: the name list lstValidation
        /// and the two TMatrixID lists lstValOriginal and lstValTest.
        /// </summary>
        internal void LoadValidationNames()
        {
            if (lstValidation.Count == 0)
            {
                lstValidation.Add("X-Residuals");
                lstValidation.Add("resxtot");
                lstValidation.Add("resxcaltot");
                lstValidation.Add("resxcalvar");
                lstValidation.Add("resxvalvar");
                lstValidation.Add("resxcalsamp");
                lstValidation.Add("resxvalsamp");
                lstValidation.Add("resytot");
                lstValidation.Add("resycaltot");
                lstValidation.Add("resycalvar");
                lstValidation.Add("resyvalvar");
                lstValidation.Add("resycalsamp");
                lstValidation.Add("resyvalsamp");
                lstValidation.Add("ypredcal");
                lstValidation.Add("ypredval");
                lstValidation.Add("ypredstderr");
                lstValidation.Add("multcorrcal");
                lstValidation.Add("multcorrval");
                lstValidation.Add("xresiduals");
                lstValidation.Add("yresiduals");
                lstValidation.Add("rmsecal");
                lstValidation.Add("rmseval");
                lstValidation.Add("expxcaltot");
                lstValidation.Add("expxtotal");
                lstValidation.Add("expytotal");
                lstValidation.Add("expxcalvar");
                lstValidation.Add("expxvalvar");
                lstValidation.Add("expycalvar");
                lstValidation.Add("expyvalvar");
                lstValidation.Add("expxcalsamp");
                lstValidation.Add("expxvalsamp");
                lstValidation.Add("expycalsamp");
                lstValidation.Add("expyvalsamp");
                lstValidation.Add("precentilmeas");
                lstValidation.Add("percentilpred");
                lstValidation.Add("extraval");
                lstValidation.Add("jackrotloadingwts");
                lstValidation.Add("jackrotloadings");
                lstValidation.Add("jackrotyloadings");
                lstValidation.Add("jackrotscores");
                lstValidation.Add("jackbw");
                lstValidation.Add("jackvarloadingwts");
                lstValidation.Add("jackvarloadings");
                lstValidation.Add("jackvaryloadings");
                lstValidation.Add("jackvarscores");
                lstValidation.Add("jackvarbw");
                lstValidation.Add("jacksignifloadingwts");
                lstValidation.Add("jacksignifloadings");
                lstValidation.Add("jacksignifyloadings");
                lstValidation.Add("jacksignifB");
                lstValidation.Add("ExpXValTotalCVS");
                lstValidation.Add("ExpYValTotalCVS");
                lstValidation.Add("ExpSecXCalVar");
                lstValidation.Add("ExpPriXCalVar");
                lstValidation.Add("ExpSecXValVar");
                lstValidation.Add("ExpPriXValVar");
                lstValidation.Add("studtresiduals");
            }

            // Adds six ids. Its guard is independent of lstValidation's, so if either list already
            // has entries, the other is still filled.
            if (lstValOriginal.Count == 0)
            {
                lstValOriginal.Add(TMatrixID.midRESXCALSAMP);
                lstValOriginal.Add(TMatrixID.midSTUDENTRES);
                lstValOriginal.Add(TMatrixID.midRESYCALSAMP);
                lstValOriginal.Add(TMatrixID.midYPREDCAL);
                lstValOriginal.Add(TMatrixID.midEXPXCALSAMP);
                lstValOriginal.Add(TMatrixID.midEXPYCALSAMP);
            }
            // Adds five ids under its own guard. midSTUDENTRES appears in lstValOriginal and has
            // no entry here, so the two lists differ in length.
            if (lstValTest.Count == 0)
            {
                lstValTest.Add(TMatrixID.midRESXVALSAMP);
                lstValTest.Add(TMatrixID.midRESYVALSAMP);
                lstValTest.Add(TMatrixID.midYPREDVAL);
                lstValTest.Add(TMatrixID.midEXPXVALSAMP);
                lstValTest.Add(TMatrixID.midEXPYVALSAMP);
            }
        }

        /// <summary>
        /// Unlike the other loaders, this one has no empty check. It clears the list and re-adds
        /// the same fourteen keys on every call, so the result is fixed no matter what the list
        /// held before, and anything another caller had added is thrown away.
        /// </summary>
        internal void LoadNotAddlist()
        {
            // Clearing first keeps repeated calls from stacking duplicates: without this, two
            // calls would leave 28 entries.
            lstNotAddinList.Clear();
            // The negative keys come first, then the positive keys in ascending order. For
            // example, key -23 is "ExpXValTotalCVS" in matixNames and key 162 is "sResPCA" in both
            // dictionaries.
            lstNotAddinList.Add(-23);
            lstNotAddinList.Add(-24);

            lstNotAddinList.Add(7);
            lstNotAddinList.Add(8);
            lstNotAddinList.Add(23);
            lstNotAddinList.Add(24);
            lstNotAddinList.Add(26);
            lstNotAddinList.Add(35);
            lstNotAddinList.Add(36);
            lstNotAddinList.Add(41);
            lstNotAddinList.Add(44);
            lstNotAddinList.Add(162);
            lstNotAddinList.Add(163);
            lstNotAddinList.Add(164);

        }

        /// <summary>
        /// Fills matixNames under an empty-dictionary guard. The guard matters because
        /// Dictionary.Add throws ArgumentException on a key that already exists, so without it a
        /// second call would fail at the first entry. If any other entry were already present, none
        /// of these entries would be added.
        /// </summary>
        internal void LoadMatrixNames()
        {
            // Dictionary.Add also throws if two lines inside this block use the same key, so a new
            // entry must use a key that does not yet appear here.
            if (matixNames.Count == 0)
            {
                // Negative keys -11 through -28 hold the explained-variance group. Display texts
                // repeat in pairs for -11/-12 and -13/-14, while the internal names for those keys
                // differ.
                matixNames.Add(-11, "Explained X Total Variance");
                matixNames.Add(-12, "Explained X Total Variance");
                matixNames.Add(-13, "Explained Y Total Variance");
                matixNames.Add(-14, "Explained Y Total Variance");
                matixNames.Add(-15, "Explained X Variable Variance");
                matixNames.Add(-16, "Explained X Variable Validation Variance");
                matixNames.Add(-17, "Explained Y Variable Variance");
                matixNames.Add(-18, "Explained Y Variable Validation Variance");
                matixNames.Add(-19, "Explained X Sample Variance");
                matixNames.Add(-20, "Explained X Sample Validation Variance");
                matixNames.Add(-21, "Explained Y Sample Variance");
                matixNames.Add(-22, "Explained Y Sample Validation Variance");
                matixNames.Add(-23, "ExpXValTotalCVS");
                matixNames.Add(-24, "ExpYValTotalCVS");
                matixNames.Add(-25, "ExpSecXCalVar");
                matixNames.Add(-26, "ExpPriXCalVar");
                matixNames.Add(-27, "ExpSecXValVar");
                matixNames.Add(-28, "ExpPriXValVar");

                // Positive keys run from 1 to 62 without gaps. After that there are gaps, such as
                // 63 to 66, 77, 105 to 106 and 123 to 142, and looking up one of those keys with
                // the indexer throws KeyNotFoundException, whereas TryGetValue returns false.
                matixNames.Add(1, "X");
                matixNames.Add(2, "Y");
                matixNames.Add(3, "Category Variables");
                matixNames.Add(4, "Y Reference");
                matixNames.Add(5, "X Weights");
                matixNames.Add(6, "Y Weights");
                matixNames.Add(7, "Sample Weighted");
                matixNames.Add(8, "Variable Weighted");
                matixNames.Add(9, "X Means");
                matixNames.Add(10, "Y Means");
                matixNames.Add(11, "X Cal Total Variance");
                matixNames.Add(12, "X Val Total Residual");
                matixNames.Add(13, "Y Total Residuals");
                matixNames.Add(14, "Y Total Residuals");
                matixNames.Add(15, "X Variable Residuals");
                matixNames.Add(16, "X Variable Validation Residuals");
                matixNames.Add(17, "Y Variable Residuals");
                matixNames.Add(18, "Y Variable Validation Residuals");
                matixNames.Add(19, "X Sample Residuals");
                matixNames.Add(20, "X Sample Validation Residuals");
                matixNames.Add(21, "Y Sample Residuals");
                matixNames.Add(22, "Y Sample Validation Residuals");
                matixNames.Add(23, "Cross Validation X Residuals");
                matixNames.Add(24, "Cross Validation Y Residuals");
                matixNames.Add(25, "Prediction diagnostics");
                matixNames.Add(26, "Mean Leverage");
                matixNames.Add(27, "X Loadings");
                matixNames.Add(28, "Loading Weights");
                matixNames.Add(29, "Y Loadings");
                matixNames.Add(30, "Scores");
                matixNames.Add(31, "Y Scores");
                matixNames.Add(32, "Square Sums");
                matixNames.Add(33, "Sample Leverage");
                matixNames.Add(34, "Variable Leverage");
                matixNames.Add(35, "X Bias");
                matixNames.Add(36, "Y Bias");
                matixNames.Add(37, "X Residuals");
                matixNames.Add(38, "Y Residuals");
                matixNames.Add(39, "Beta Coefficients");
                matixNames.Add(40, "B0");
                matixNames.Add(41, "B diagnosis");
                matixNames.Add(42, "Beta Coefficients (weighted)");
                matixNames.Add(43, "Beta 0 (weighted)");
                matixNames.Add(44, "B diagnosis (weighted)");
                matixNames.Add(45, "Y Predicted Calibration");
                matixNames.Add(46, "Y Predicted Validation");
                matixNames.Add(47, "RMS Error of Calibration");
                matixNames.Add(48, "RMS Error of Validation");
                matixNames.Add(49, "X Correlation Loadings");
                matixNames.Add(50, "Studentized Residuals");
                matixNames.Add(51, "Standard error");
                matixNames.Add(52, "Multiple Correlation Calibration");
                matixNames.Add(53, "Multiple Correlation Validation");
                matixNames.Add(54, "Standard error of Beta  Coefficients");
                matixNames.Add(55, "Standard error of B0");
                matixNames.Add(56, "Significance matrix");
                matixNames.Add(57, "Significance matrix, B0");
                matixNames.Add(58, "Number of Samples");
                matixNames.Add(59, "Variable means");
                matixNames.Add(60, "Standard deviation");
                matixNames.Add(61, "Variable Correlations");
                matixNames.Add(62, "Percentiles");
                matixNames.Add(67, "Effects");
                matixNames.Add(68, "F-values");
                matixNames.Add(69, "p-values");
                matixNames.Add(70, "Significance Effects Levels");
                matixNames.Add(71, "Curvature");
                matixNames.Add(72, "p-values (curvature)");
                matixNames.Add(73, "Prediction Percentiles");
                matixNames.Add(74, "Y Reference Percentiles");
                matixNames.Add(75, "ANOVA");
                matixNames.Add(76, "Anova(0)");
                matixNames.Add(78, "B offset");
                matixNames.Add(79, "Model Significance");
                matixNames.Add(80, "Lack of fit");
                matixNames.Add(81, "X coordinates of extreme point");
                matixNames.Add(82, "Extreme point Predicted Y");
                matixNames.Add(83, "Extreme point indicator");
                matixNames.Add(84, "Canonical directions");
                matixNames.Add(85, "Eigen Values");
                matixNames.Add(86, "Y Predicted");
                matixNames.Add(87, "Y Deviation");
                matixNames.Add(88, "Y");
                matixNames.Add(89, "ANOVA summary");
                matixNames.Add(90, "Prediction diagnostics");
                matixNames.Add(91, "Classification table");
                matixNames.Add(92, "S0");
                matixNames.Add(93, "Sample distance to model");
                matixNames.Add(94, "Ratio Sample Distance to Average Calibration");
                matixNames.Add(95, "Model power");
                matixNames.Add(96, "Discrimination power");
                matixNames.Add(97, "Distance between models");
                matixNames.Add(98, "MSCMean");
                matixNames.Add(99, "MSCMeanVar");
                matixNames.Add(100, "MSC_A-coeff");
                matixNames.Add(101, "MSC_B-coeff");
                matixNames.Add(102, "I&S Weights");
                matixNames.Add(103, "I&S Means");
                matixNames.Add(104, "Class membership");
                matixNames.Add(107, "Rotated Loading Weights");
                matixNames.Add(108, "Rotated X Loadings");
                matixNames.Add(109, "Rotated Y Loadings");
                matixNames.Add(110, "Rotated Scores");
                matixNames.Add(111, "Segment B Coefficients");
                matixNames.Add(112, "Loading Weights Variance");
                matixNames.Add(113, "X Loadings Variance");
                matixNames.Add(114, "Y Loadings Variance");
                matixNames.Add(115, "Scores Variance");
                matixNames.Add(116, "Weighted Beta Coefficients Variance");
                matixNames.Add(117, "p-values for Loading Weights");
                matixNames.Add(118, "p-values for X Loadings");
                matixNames.Add(119, "p-values for Y Loadings");
                matixNames.Add(120, "p-values for Beta Coefficients");
                matixNames.Add(121, "Hotelling's T²");
                matixNames.Add(122, "Hotelling's T² limits");

                // From key 146 on, the display texts are identical to the internal names in
                // matixIntNames for most keys, for example 158 "Component spectra". The exceptions
                // are 180 and 181, whose internal names are "inlierlim" and "mahadist".
                matixNames.Add(143, "Y Correlation Loadings");
                matixNames.Add(146, "Offset Coeffs");
                matixNames.Add(147, "Channel Coeffs");
                matixNames.Add(148, "Squared Channel Coeffs");
                matixNames.Add(150, "Bad Spectrum Coeffs");
                matixNames.Add(151, "Good Spectrum Coeffs");
                matixNames.Add(152, "Slope Coeffs");
                matixNames.Add(153, "Reference Spectrum");
                matixNames.Add(154, "Good Spectrum");
                matixNames.Add(155, "Bad Spectrum");
                matixNames.Add(156, "Channel Weights Spectrum");
                matixNames.Add(157, "Component concentrations");
                matixNames.Add(158, "Component spectra");
                matixNames.Add(159, "Sample residuals");
                matixNames.Add(160, "Variable residuals");
                matixNames.Add(161, "Total residuals");
                matixNames.Add(162, "sResPCA");
                matixNames.Add(163, "vResPCA");
                matixNames.Add(164, "tResPCA");
                matixNames.Add(166, "Rotated Matrix");
                matixNames.Add(180, "Inlier Limits");
                matixNames.Add(181, "Min Mahalanobis Distance");
                // The three largest keys, 1000, 1100 and 1200, each end in "(1)" in the text. Of
                // lstDataDesign's twelve keys, only 1000 has a name here.
                matixNames.Add(1000, "ModDist(1)");
                matixNames.Add(1100, "TaiClass(1)");
                matixNames.Add(1200, "HiClass(1)");
            }
        }
        /// <summary>
        /// Fills matixIntNames under the same empty-dictionary guard and for the same reason:
        /// Dictionary.Add would throw on the first duplicate key if the method were called a second
        /// time without it.
        /// </summary>
        internal void LoadMatrixInternalNames()
        {
            // The entries below use exactly the key set of matixNames, which is what lets a caller
            // turn a display name into an internal name through a shared key. Adding a key to only
            // one dictionary breaks that pairing for that key.
            if (matixIntNames.Count == 0)
            {
                // Most internal names here are lowercase. The comparisons in the lists are
                // case-sensitive, so "expxvaltotalcvs" at -23 does not equal lstValidation's
                // "ExpXValTotalCVS", while "ExpSecXCalVar" at -25 matches exactly.
                matixIntNames.Add(-11, "expxcaltot");
                matixIntNames.Add(-12, "expxvaltot");
                matixIntNames.Add(-13, "expycaltot");
                matixIntNames.Add(-14, "expyvaltot");
                matixIntNames.Add(-15, "expxcalvar");
                matixIntNames.Add(-16, "expxvalvar");
                matixIntNames.Add(-17, "expycalvar");
                matixIntNames.Add(-18, "expyvalvar");
                matixIntNames.Add(-19, "expxcalsamp");
                matixIntNames.Add(-20, "expxvalsamp");
                matixIntNames.Add(-21, "expycalsamp");
                matixIntNames.Add(-22, "expyvalsamp");
                matixIntNames.Add(-23, "expxvaltotalcvs");
                matixIntNames.Add(-24, "expyvaltotalcvs");
                matixIntNames.Add(-25, "ExpSecXCalVar");
                matixIntNames.Add(-26, "ExpPriXCalVar");
                matixIntNames.Add(-27, "ExpSecXValVar");
                matixIntNames.Add(-28, "ExpPriXValVar");

                // Some internal names are shared by two keys, for example "extraval" for 25 and
                // 90, so a reverse search from internal name to key finds more than one key.
                matixIntNames.Add(1, "x");
                matixIntNames.Add(2, "y");
                matixIntNames.Add(3, "category");
                matixIntNames.Add(4, "yreference");
                matixIntNames.Add(5, "xweights");
                matixIntNames.Add(6, "yweights");
                matixIntNames.Add(7, "xweighted");
                matixIntNames.Add(8, "yweighted");
                matixIntNames.Add(9, "xmeans");
                matixIntNames.Add(10, "ymeans");
                matixIntNames.Add(11, "resxcaltot");
                matixIntNames.Add(12, "resxvaltot");
                matixIntNames.Add(13, "resycaltot");
                matixIntNames.Add(14, "resyvaltot");
                matixIntNames.Add(15, "resxcalvar");
                matixIntNames.Add(16, "resxvalvar");
                matixIntNames.Add(17, "resycalvar");
                matixIntNames.Add(18, "resyvalvar");
                matixIntNames.Add(19, "resxcalsamp");
                matixIntNames.Add(20, "resxvalsamp");
                matixIntNames.Add(21, "resycalsamp");
                matixIntNames.Add(22, "resyvalsamp");
                matixIntNames.Add(23, "resxvaltotcvs");
                matixIntNames.Add(24, "resyvaltotcvs");
                matixIntNames.Add(25, "extraval");
                matixIntNames.Add(26, "hicalmean");
                matixIntNames.Add(27, "xloadings");
                matixIntNames.Add(28, "loadingweights");
                matixIntNames.Add(29, "yloadings");
                matixIntNames.Add(30, "scores");
                matixIntNames.Add(31, "yscores");
                matixIntNames.Add(32, "squsum");
                matixIntNames.Add(33, "sampleleverage");
                matixIntNames.Add(34, "variableleverage");
                matixIntNames.Add(35, "xbias");
                matixIntNames.Add(36, "ybias");
                matixIntNames.Add(37, "xresiduals");
                matixIntNames.Add(38, "yresiduals");
                matixIntNames.Add(39, "beta");
                matixIntNames.Add(40, "B0");
                matixIntNames.Add(41, "bdiagnosis");
                matixIntNames.Add(42, "betaweighted");
                matixIntNames.Add(43, "B0W");
                matixIntNames.Add(44, "bdiagnosisw");
                matixIntNames.Add(45, "ypredcal");
                matixIntNames.Add(46, "ypredval");
                matixIntNames.Add(47, "rmsecal");
                matixIntNames.Add(48, "rmseval");
                matixIntNames.Add(49, "xcorrelation");
                matixIntNames.Add(50, "studtresiduals");
                matixIntNames.Add(51, "ypredstderr");
                matixIntNames.Add(52, "multcorrcal");
                matixIntNames.Add(53, "multcorrval");
                matixIntNames.Add(54, "bstderror");
                matixIntNames.Add(55, "bstderror0");
                matixIntNames.Add(56, "tfpvalues");
                matixIntNames.Add(57, "tfpvalues0");
                matixIntNames.Add(58, "statnsamp");
                matixIntNames.Add(59, "statmean");
                matixIntNames.Add(60, "statsdev");
                matixIntNames.Add(61, "correlation");
                matixIntNames.Add(62, "percentile");
                matixIntNames.Add(67, "effects");
                matixIntNames.Add(68, "fvaleff");
                matixIntNames.Add(69, "pvaleff");
                matixIntNames.Add(70, "sigleveleff");
                matixIntNames.Add(71, "tvalcurv");
                matixIntNames.Add(72, "pvalcurv");
                matixIntNames.Add(73, "percentilpred");
                matixIntNames.Add(74, "precentilmeas");
                matixIntNames.Add(75, "anovatab");
                matixIntNames.Add(76, "anovatab0");
                matixIntNames.Add(78, "b0uncentlinmod");
                matixIntNames.Add(79, "modcheck");
                matixIntNames.Add(80, "lackoffit");
                matixIntNames.Add(81, "mmsptcoord");
                matixIntNames.Add(82, "mmsypred");
                matixIntNames.Add(83, "mmscode");
                matixIntNames.Add(84, "canondir");
                matixIntNames.Add(85, "eigenvalues");
                matixIntNames.Add(86, "ypredicted");
                matixIntNames.Add(87, "ydeviation");
                matixIntNames.Add(88, "yrefpred");
                matixIntNames.Add(89, "anovasum");
                matixIntNames.Add(90, "extraval");
                matixIntNames.Add(91, "mosihi");
                matixIntNames.Add(92, "S0");
                matixIntNames.Add(93, "si");
                matixIntNames.Add(94, "sibys0");
                matixIntNames.Add(95, "modpower");
                matixIntNames.Add(96, "discrpower");
                matixIntNames.Add(97, "modeldistance");
                matixIntNames.Add(98, "MSCMean");
                matixIntNames.Add(99, "MSCMeanVar");
                matixIntNames.Add(100, "MSC_A-coeff");
                matixIntNames.Add(101, "MSC_B-coeff");
                matixIntNames.Add(102, "weightis");
                matixIntNames.Add(103, "centis");
                matixIntNames.Add(104, "membership");
                matixIntNames.Add(107, "jackrotloadingwts");
                matixIntNames.Add(108, "jackrotloadings");
                matixIntNames.Add(109, "jackrotyloadings");
                matixIntNames.Add(110, "jackrotscores");
                matixIntNames.Add(111, "jackbw");
                matixIntNames.Add(112, "jackvarloadingwts");
                matixIntNames.Add(113, "jackvarloadings");
                matixIntNames.Add(114, "jackvaryloadings");
                matixIntNames.Add(115, "jackvarscores");
                matixIntNames.Add(116, "jackvarbw");
                matixIntNames.Add(117, "jacksignifloadingwts");
                matixIntNames.Add(118, "jacksignifloadings");
                matixIntNames.Add(119, "jacksignifyloadings");
                matixIntNames.Add(120, "jacksignifB");
                matixIntNames.Add(121, "hotellingt2");
                matixIntNames.Add(122, "hotellingt2lim");

                // Unlike the lowercase names above, these internal names keep spaces and capitals.
                // For example, "Total residuals" at 161 matches its lstTranspose entry only as
                // written.
                matixIntNames.Add(143, "ycorrelation");
                matixIntNames.Add(146, "Offset Coeffs");
                matixIntNames.Add(147, "Channel Coeffs");
                matixIntNames.Add(148, "Squared Channel Coeffs");
                matixIntNames.Add(150, "Bad Spectrum Coeffs");
                matixIntNames.Add(151, "Good Spectrum Coeffs");
                matixIntNames.Add(152, "Slope Coeffs");
                matixIntNames.Add(153, "Reference Spectrum");
                matixIntNames.Add(154, "Good Spectrum");
                matixIntNames.Add(155, "Bad Spectrum");
                matixIntNames.Add(156, "Channel Weights Spectrum");
                matixIntNames.Add(157, "Component concentrations");
                matixIntNames.Add(158, "Component spectra");
                matixIntNames.Add(159, "Sample residuals");
                matixIntNames.Add(160, "Variable residuals");
                matixIntNames.Add(161, "Total residuals");
                matixIntNames.Add(162, "sResPCA");
                matixIntNames.Add(163, "vResPCA");
                matixIntNames.Add(164, "tResPCA");
                matixIntNames.Add(166, "Rotated Matrix");
                // These two internal names differ from their display texts in matixNames, and they
                // are the spellings found in lstTranspose.
                matixIntNames.Add(180, "inlierlim");
                matixIntNames.Add(181, "mahadist");
                // These match the display texts exactly, so for keys 1000, 1100 and 1200 the two
                // dictionaries give the same string.
                matixIntNames.Add(1000, "ModDist(1)");
                matixIntNames.Add(1100, "TaiClass(1)");
                matixIntNames.Add(1200, "HiClass(1)");
            }
        }
    }
}
