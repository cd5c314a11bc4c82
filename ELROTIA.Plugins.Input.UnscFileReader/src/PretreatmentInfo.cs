/*
 * Turns XML transformation descriptions into numbered "pretreatmentN" metadata strings on the
 * IResult. It also builds "originalrange" and "mappedrange" metadata from set, variable-property
 * and sample-property arrays. SetPretreatmentInfo stores the XML strings and writes the count. For
 * each string it parses the action text and param values into lstAllInfo, then dispatches on the
 * action name to a builder. Each builder assembles a semicolon-separated key=value string and
 * stores it through EndMetaData under the current index. SetRangeMetaDataInfo reads those
 * pretreatment strings back for their COLRANGE, and it only does so once SetPretreatmentInfo has
 * filled transInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
    public class PretreatmentInfo
    {
        private long fileTypeCode = 0;
        /// <summary>
        /// One entry per parsed transformation. Element 0 is the action text and the rest are param
        /// values in document order. The builders read fixed positions: 4 rows, 5 row range, 7
        /// cols, 8 column range, and 9 onward for method-specific parameters.
        /// </summary>
        private List<List<string>> lstAllInfo = new List<List<string>>();
        /// <summary>
        /// Receives every metadata value written here, and is read back for the pretreatment
        /// COLRANGE values in SetRangeMetaDataInfo.
        /// </summary>
        private IResult result;
        /// <summary>
        /// Null until SetPretreatmentInfo runs. Its length sets how many pretreatmentN keys are
        /// written and later read back.
        /// </summary>
        private string[] transInfo;
        /// <summary>
        /// Set by SetAllInfo before dispatch. Every builder, SetBasicMetaInfo and EndMetaData read
        /// it, so it must point at the entry being built.
        /// </summary>
        private int currIndex = 0;
        private IApplication app;

        public PretreatmentInfo(long fileType, IResult res, IApplication mainapp)
        {
            fileTypeCode = fileType;
            result = res;
            app = mainapp;
        }

        /// <summary>
        /// Empty pieces are dropped, so "A=1;;B=2;" gives ["A=1","B=2"]. A null input gives null,
        /// which GetParameterValue treats as no match.
        /// </summary>
        private string[] ParsePretreatmentString(string preatmentString)
        {
            if (preatmentString != null)
            {
                //split info by ';'
                string[] allparameters = preatmentString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                return allparameters;
            }

            return null;
        }

        /// <summary>
        /// Returns the text after the first "name=" prefix found, ignoring case under the current
        /// culture. For "COLRANGE" in ["TRANS=SNV","COLRANGE=0-9"], the substring starts at 8+1 and
        /// gives "0-9". A null parameter, a null or empty array, or no match returns null.
        /// </summary>
        private string GetParameterValue(string parameter, string[] paramArray)
        {
            string value = null;

            if (parameter != null && paramArray != null)
            {
                if (paramArray.Length > 0)
                {
                    //search for this parameter and grab the value from it
                    foreach (string result in paramArray)
                    {
                        if (result.Trim().StartsWith(parameter + "=", StringComparison.CurrentCultureIgnoreCase))
                        {
                            value = result.Substring(parameter.Length + 1);
                            break;
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// lstTSet must hold at least one array, because lstTSet[0] is indexed without a check; the
        /// other sets and both property lists are optional. The second set (held in yVarSet) gives
        /// the X column count. The third (held in sampleSet) gives the Y count. Kept-out flags come
        /// from lstTVarProps[0] for X, lstTVarProps[1] for Y and SamProps for rows.
        /// </summary>
        public void SetRangeMetaDataInfo(List<TSet[]> lstTSet, List<TVarProps[]> lstTVarProps, TSampleProps[] SamProps, IMatrix matX, IMatrix matY)
        {
            TSet[] sampleSet = null;
            TVarProps[] xVarInfo = null;
            TVarProps[] yVarInfo = null;
            TSet[] yVarSet = null;

            //Get Sample Set
            TSet[] xVarSet = lstTSet[0];

            //Get Variable Sample
            if (lstTSet.Count > 1)
            {
                yVarSet = lstTSet[1];
            }

            //Get Variable Sample
            if (lstTVarProps.Count > 0)
            {
                xVarInfo = lstTVarProps[0];
            }

            //Get Sample Set
            if (lstTSet.Count >= 3)
            {
                sampleSet = lstTSet[2];
            }

            //Get Variable Sample
            if (lstTVarProps.Count > 1)
            {
                yVarInfo = lstTVarProps[1];
            }

            // Rows are renumbered 0..n-1 from the size of the first set's interval, so only how
            // many indexes it holds matters, not their values. An interval yielding 5 indexes
            // gives the list 0,1,2,3,4.
            string intval = xVarSet[0].Interval;
            List<int> rows = RangeParserControl.GetList(intval);
            List<int> lst = new List<int>();
            for (int i = 0; i < rows.Count; i++)
            {
                lst.Add(i);
            }
            int numOfRows = lst.Count;
            string strRow = RangeParserControl.GetRangeString(lst);

            List<int> lstsampleset = null;
            List<int> lstyvarset = null;
            if (yVarSet != null)
            {
                lstyvarset = RangeParserControl.GetList(yVarSet[0].Interval);
            }
            if (sampleSet != null)
            {
                lstsampleset = RangeParserControl.GetList(sampleSet[0].Interval);
            }

            // Both counts stay 0 when their set is missing, so numOfCols is the sum of whichever
            // of the second and third sets exist.
            int count = 0;
            int ycount = 0;
            if (lstyvarset != null)
            {
                count = lstyvarset.Count;
            }
            if (lstsampleset != null)
            {
                ycount = lstsampleset.Count;
            }
            int numOfCols = 0;

            numOfCols = count + ycount;
            int Y = ycount;

            string strCol = string.Empty;
            string XRange = string.Empty;
            string YRange = string.Empty;

            List<int> lstVarKO = new List<int>();

            // An index is collected only when its flag equals 1; any other value counts as kept
            // in. The same rule holds for the Y and sample loops below.
            if (xVarInfo != null)
            {
                for (int i = 0; i < xVarInfo.Length; i++)
                {
                    if (xVarInfo[i].lKeptOut == 1)
                    {
                        lstVarKO.Add(i);
                    }
                }
            }

            List<int> lstVarKO2 = new List<int>();

            if (yVarInfo != null)
            {
                for (int i = 0; i < yVarInfo.Length; i++)
                {
                    if (yVarInfo[i].lKeptOut == 1)
                    {
                        lstVarKO2.Add(i);
                    }
                }
            }

            List<int> lstSampleKO = new List<int>();

            if (SamProps != null)
            {
                for (int i = 0; i < SamProps.Length; i++)
                {
                    if (SamProps[i].lKeptOut == 1)
                    {
                        lstSampleKO.Add(i);
                    }
                }
            }

            // The compact range counts only kept-in positions. A count of 10 with 2 kept out gives
            // XRange "1-8". With a count of 0 the range stays empty.
            if (count > 0)
            {
                XRange = "1-" + (count - lstVarKO.Count).ToString();
            }
            if (ycount > 0)
            {
                YRange = "1-" + (ycount - lstVarKO2.Count).ToString();
            }

            // The row total and the Y total drop by their kept-out counts. The X total is reduced
            // separately where the mapped string is built.
            numOfRows = numOfRows - lstSampleKO.Count;
            Y = Y - lstVarKO2.Count;

            string XKO = RangeParserControl.GetRangeString(lstVarKO);
            string YKO = RangeParserControl.GetRangeString(lstVarKO2);
            string SampleKO = RangeParserControl.GetRangeString(lstSampleKO);

            // Widens the column span to cover every stored pretreatment's COLRANGE and the second
            // set's interval; without a second set there is nothing to widen. Column indexes are
            // 0-based, so 1 is added to each.
            if (transInfo != null && transInfo.Length >= 1 && yVarSet != null)
            {
                // Both ends start at 1, so the widened span always includes column 1. An entry can
                // only push min below 1 or max above 1.
                int min = 1;
                int max = 1;

                string colRange = string.Empty;
                // Keys run from 1 to the array length because EndMetaData stores each entry under
                // its 0-based index plus one.
                for (int i = 1; i <= transInfo.Length; i++)
                {
                    string meta = result.GetMetadata("pretreatment" + i);
                    string[] pretreatment = this.ParsePretreatmentString(meta);
                    string value = this.GetParameterValue("COLRANGE", pretreatment);
                    // An entry whose string has no COLRANGE, or that was never written, is skipped
                    // and leaves min and max unchanged.
                    if (value == null)
                    {
                        continue;
                    }
                    colRange = value;
                    List<int> testList = RangeParserControl.GetList(colRange);
                    // The first and last elements of the parsed list are taken as its ends, each
                    // shifted to 1-based.
                    if (testList[0] + 1 < min)
                    {
                        min = testList[0] + 1;
                    }
                    if (testList[testList.Count - 1] + 1 > max)
                    {
                        max = testList[testList.Count - 1] + 1;
                    }
                }
                // colRange starts as an empty string, not null, so this block also runs when no
                // entry had a COLRANGE. The span is then set by the second set's interval and the
                // starting value 1. For example, a first index 0 and last 99 give "1-100".
                if (colRange != null)
                {
                    List<int> lstColList = RangeParserControl.GetList(yVarSet[0].Interval);
                    int tempMin = lstColList[0] + 1;
                    int tempMax = lstColList[lstColList.Count - 1] + 1;

                    if (tempMin < min)
                    {
                        min = tempMin;
                    }

                    if (tempMax > max)
                    {
                        max = tempMax;
                    }

                    colRange = min + "-" + max;

                    List<int> newList = RangeParserControl.GetList(colRange);
                    int lstcount = newList.Count;

                    // strCol becomes the number of entries GetList yields for the combined span.
                    strCol = lstcount.ToString();
                }
            }
            else
            {
                strCol = numOfCols.ToString();
            }

            // The reported X count is the larger of the widened span and count+ycount. If strCol
            // does not parse, TryParse leaves 0, so numOfCols is used.
            int tempoNumOfCol = 0;
            int.TryParse(strCol, out tempoNumOfCol);

            if (numOfCols > tempoNumOfCol)
            {
                strCol = numOfCols.ToString();
            }

            // Kept-out samples are subtracted from the renumbered row range. SampleKO is then
            // cleared, so ROWKO is written empty and the matrices get an empty row keep-out.
            strRow = RangeParserControl.GetSubtractedRange(strRow, SampleKO);
            SampleKO = string.Empty;

            // Keys are written in a fixed order: ROWS, ROWRANGE, ROWKO, X, XRANGE, XKO, Y, YRANGE,
            // YKO, ending with ';'.
            StringBuilder sbOri = new StringBuilder();
            sbOri.Append("ROWS=" + numOfRows.ToString());
            sbOri.Append(";ROWRANGE=" + strRow);
            sbOri.Append(";ROWKO=" + SampleKO);
            sbOri.Append(";X=" + strCol);
            // The X range here is built from the second set's interval after the kept-out X
            // columns are removed; without that set it is empty, as XRange is. XKO is then
            // cleared, so XKO and the column keep-out on matX are empty.
            sbOri.Append(";XRANGE=" + (yVarSet != null ? RangeParserControl.RemoveIndexedRanges(yVarSet[0].Interval, XKO) : XRange));
            XKO = string.Empty;

            sbOri.Append(";XKO=" + XKO);
            
            // A zero Y count is written as "Y=" with no value rather than "Y=0".
            if (Y != 0)
            {
                sbOri.Append(";Y=" + Y.ToString());
            }
            else
            {
                sbOri.Append(";Y=");
            }
            // YRANGE in the original string has kept-out Y positions removed from the compact
            // range. YKO is then cleared for the mapped string and the matrix.
            sbOri.Append(";YRANGE=" + RangeParserControl.RemoveIndexedRanges(YRange, YKO));
            YKO = string.Empty;

            sbOri.Append(";YKO=" + YKO);
            sbOri.Append(";");

            // Same key order as the original string. Here X counts only kept-in columns, and the
            // ranges are the compact "1-n" forms.
            StringBuilder sbMap = new StringBuilder();
            sbMap.Append("ROWS=" + numOfRows.ToString());
            sbMap.Append(";ROWRANGE=" + strRow);
            sbMap.Append(";ROWKO=" + SampleKO);
            // The mapped X count is the second set's size (0 without that set) minus the kept-out
            // X variables.
            sbMap.Append(";X=" + (count - lstVarKO.Count).ToString());

            string xKO = string.Empty;

            sbMap.Append(";XRANGE=" + XRange);
            sbMap.Append(";XKO=" + xKO);

            if (Y != 0)
            {
                sbMap.Append(";Y=" + Y.ToString());
            }
            else
            {
                sbMap.Append(";Y=");
            }
            sbMap.Append(";YRANGE=" + YRange);
            sbMap.Append(";YKO=" + YKO);
            sbMap.Append(";");

            // Each matrix gets the row keep-out with 0 as second argument and the column keep-out
            // with 1. All of these strings are empty by this point.
            if (matX != null)
            {
                matX.AddKeepOut(SampleKO, 0, true);
                matX.AddKeepOut(XKO, 1, true);
            }
            if (matY != null)
            {
                matY.AddKeepOut(SampleKO, 0, true);
                matY.AddKeepOut(YKO, 1, true);
            }
           
            // Both range strings are stored only after the matrices are updated, overwriting any
            // earlier values under these keys.
            result.SetMetadata("originalrange", sbOri.ToString());
            result.SetMetadata("mappedrange", sbMap.ToString());
        }

        /// <summary>
        /// transvalues must not be null, because SetInfo reads its Length first. Call this before
        /// SetRangeMetaDataInfo so the COLRANGE widening has entries to read.
        /// </summary>
        public void SetPretreatmentInfo(string[] transvalues)
        {
            this.transInfo = transvalues;
            SetInfo();
        }

        private void SetInfo()
        {
            // Each string is parsed and then built at the same index. "pretreatregistered" is
            // written empty after the loop ends.
            result.SetMetadata("numpretreat", transInfo.Length.ToString());
            for (int i = 0; i < transInfo.Length; i++)
            {
                this.ParseXML(transInfo[i]);
                this.SetPretreatMetadataInfo(i);
            }
            result.SetMetadata("pretreatregistered", string.Empty);
        }

        private void SetPretreatMetadataInfo(int index)
        {
            this.SetAllInfo(index);
        }

        /// <summary>
        /// The action text is split at '('. "Derivation(S.Golay)" gives name "Derivation" and
        /// subName "S.Golay", with the last character dropped and the rest trimmed. For Smoothing,
        /// subName is taken again by trimming only trailing ')' characters, without trimming
        /// spaces.
        /// </summary>
        private void SetAllInfo(int index)
        {
            currIndex = index;
           
            string strName = lstAllInfo[index][0];
            string[] strColon = strName.Split(new char[] { '(' });
            string name = strColon[0].Trim();
            string subName = string.Empty;

            if(strColon.Length > 1)
                subName = strColon[1].Remove(strColon[1].Length - 1, 1).Trim();

            if (name == "Smoothing")
                subName = strColon[1].TrimEnd(new char[] { ')' });

            // A name matching no case writes no pretreatmentN key for that index, even though
            // numpretreat still counts it.
            switch (name)
            {
                case "Baseline":
                    this.SetBaseLine(name, subName);
                    break;
                case "Smoothing":
                    this.SetSmoothing(name, subName);
                    break;
                case "Normalize":
                    this.SetNormalize(name, subName);
                    break;
                case "Derivation":
                    this.SetDerivation(name, subName);
                    break;
                case "SNV":
                    this.SetSNV(name, subName);
                    break;
                case "Spectroscopic":
                    this.SetSpectroscopic(name, subName);
                    break;
                case "De-Trending":
                    this.SetDeTrending(name, subName);
                    break;
                case "Multiplicative Scatter Correction":
                    this.SetMSC(name, subName);
                    break;
                case "Extended Multiplicative Scatter Correction":
                    this.SetEMSC(name, subName);
                    break;
                case "Add Noise":
                    this.SetNoise(name, subName);
                    break;
            }
        }

        /// <summary>
        /// Ignores its arguments and writes TRANS=ComputeGeneral with creator
        /// "ELROTIA.Plugins.Transform.ComputeGeneral", plus the basic row and column fields.
        /// </summary>
        private void SetComputeGeneral(string name, string subName)
        {
            name = "ComputeGeneral";
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// Same pattern as SetComputeGeneral, with both names replaced by "CenterAndScale".
        /// </summary>
        private void SetCenterAndScale(string name, string subName)
        {
            name = "CenterAndScale";
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// Proportional noise is read from index 9 and additive noise from index 10. Both are
        /// written as keys and repeated in the URS text.
        /// </summary>
        private void SetNoise(string name, string subName)
        {
            string urs = string.Empty;
            name = "Noise";
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);

            strTran.Append(";PROPNOISE=" + lstAllInfo[currIndex][9]);
            strTran.Append(";ADDNOISE=" + lstAllInfo[currIndex][10]);
            urs = ";URS=Proportional Noise : " + lstAllInfo[currIndex][9] + ", Additive Noise : " + lstAllInfo[currIndex][10];

            strTran.Append(urs);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// Writes only TRANS, CREATOR, ROWS and COLS. It skips SetBasicMetaInfo, so there is no
        /// VERSION or range keys.
        /// </summary>
        private void SetTranspose(string name, string subName)
        {
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            strTran.Append(";ROWS=" + lstAllInfo[currIndex][4]);
            strTran.Append(";COLS=" + lstAllInfo[currIndex][7]);
            
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// DIRECTION comes from the caller's type argument rather than the parsed entry. FACTOR is
        /// read from index 9.
        /// </summary>
        private void SetReduce(string name, string subName, int type)
        {
            string urs = string.Empty;
            name = "ReduceAverage";
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);
            strTran.Append(";DIRECTION=" + Convert.ToString(type));
            strTran.Append(";FACTOR=" + lstAllInfo[currIndex][9]);
            urs = "URS=Direction : " + Convert.ToString(type) + ", Factor : " + lstAllInfo[currIndex][9];
            strTran.Append(urs);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// The name becomes "Detrend" for both TRANS and the creator. The polynomial order is read
        /// from index 9.
        /// </summary>
        private void SetDeTrending(string name, string subName)
        {
            string urs = string.Empty;
            name = "Detrend";
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);
            strTran.Append(";POLORDER=" + lstAllInfo[currIndex][9]);
            urs = ";URS=Polynomial Order : " + lstAllInfo[currIndex][9];
            strTran.Append(urs);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// "Abs2Ref", "Ref2Abs" and "Ref2KM" map to TYPE 1, 2 and 3. Any other subName keeps TYPE 0
        /// and an empty URS text. The creator is "ELROTIA.Plugins.Transform.Spectroscopic".
        /// </summary>
        private void SetSpectroscopic(string name, string subName)
        {
            string urs = string.Empty;
            int type = 0;
            if (subName == "Abs2Ref")
            {
                type = 1;
                urs += "Type : Absorbance to reflactance or Absorbance to transmittance";
            }
            else if (subName == "Ref2Abs")
            {
                type = 2;
                urs += "Type : Reflactance to absorbance or Transmittance to absorbance";
            }
            else if (subName == "Ref2KM")
            {
                type = 3;
                urs += "Type : Reflactance to Kubelka-Munk units";
            }
            subName = name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);
            strTran.Append(";TYPE=" + Convert.ToString(type));
            strTran.Append(";URS=" + urs);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// With cType 0, the action "SNV" without brackets gives TRANS=SNV and CREATOR
        /// "ELROTIA.Plugins.Transform.SNV". A bracketed subName replaces TRANS and is appended to
        /// the creator.
        /// </summary>
        private void SetSNV(string name, string subName)
        {
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 0));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 0));
            SetBasicMetaInfo(ref strTran);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// For the gap methods, TRANS is the short name and CREATOR uses subName through cType 2.
        /// Norris-Gap gives TRANS=NorrisGap and creator
        /// "ELROTIA.Plugins.Transform.DerivativeNorrisGap". An unrecognised subName keeps type 0,
        /// so it is handled like Norris-Gap with the raw name and subName.
        /// </summary>
        private void SetDerivation(string name, string subName)
        {
            string urs = string.Empty;
            int type = 0;
            if (subName == "Norris-Gap")
            {
                type = 0;
                name = "NorrisGap";
                subName = "DerivativeNorrisGap";
            }
            else if (subName == "Gap-Segment")
            {
                type = 1;
                name = "GapSegment";
                subName = "DerivativeGapSegment";
            }
            else if (subName == "S.Golay")
            {
                type = 2;
                name = "DerivativeSGolay";
                subName = name;
            }
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            if (type == 2)
                strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            else
                strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 2));

            SetBasicMetaInfo(ref strTran);
            strTran.Append(";DERIVORDER=" + lstAllInfo[currIndex][9]);
            urs = urs + "Derivative Order :" + lstAllInfo[currIndex][9];

            if (type == 0 || type == 1)
            {
                strTran.Append(";GAPSIZE=" + lstAllInfo[currIndex][10]);
                urs = urs + ", Gapsize: " + lstAllInfo[currIndex][10];
                if (type == 1)
                {
                    strTran.Append(";SEGSIZE=" + lstAllInfo[currIndex][11]);
                    urs = urs + ", Segment Size: " + lstAllInfo[currIndex][11];
                }
            }
            else
            {
                // The smoothing window is left + right + 1, so 3 left and 3 right points give
                // SMOOTHPOINTS=7. Convert.ToInt32 throws if either value is not an integer string.
                int finalPoint = Convert.ToInt32(lstAllInfo[currIndex][10]) + Convert.ToInt32(lstAllInfo[currIndex][11]) + 1;
                strTran.Append(";POLORDER=" + lstAllInfo[currIndex][12]);
                strTran.Append(";SMOOTHPOINTS=" + finalPoint.ToString());
                strTran.Append(";LEFT=" + lstAllInfo[currIndex][10]);
                strTran.Append(";RIGHT=" + lstAllInfo[currIndex][11]);
                urs = urs + ", Polynomial Order: " + lstAllInfo[currIndex][12];
                urs = urs + ", Left Points: " + lstAllInfo[currIndex][10];
                urs = urs + ", Right Points: " + lstAllInfo[currIndex][11];
            }
            strTran.Append(";URS=" + urs);
            this.EndMetaData(strTran);
        }
        private void SetNormalize(string name, string subName)
        {
            //default 
            string urs = string.Empty;
            // An unrecognised subName keeps the default type 1, the same as "Area". It still
            // appears as written in the URS text, for example "Type : Area Normalize".
            int type = 1;
            if (subName == "Area")
            {
                type = 1;
            }
            else if (subName == "Unit")
            {
                type = 2;
            }
            else if (subName == "Mean")
            {
                type = 3;
            }
            else if (subName == "Maximum")
            {
                type = 4;
            }
            else if (subName == "Range")
            {
                type = 5;
            }
            else if (subName == "Peak")
            {
                type = 6;
            }
            //reset name
            name = "Normalize";
            urs = "Type : " + subName + " " + name;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            SetBasicMetaInfo(ref strTran);
            strTran.Append(";TYPE=" + Convert.ToString(type));
            strTran.Append(";URS=" + urs);
            // Only the Peak type carries a PEAK value, read from index 9.
            if (type == 6)
            {
                strTran.Append(";PEAK=" + lstAllInfo[currIndex][9]);
            }
            this.EndMetaData(strTran);
        }
        private void SetSmoothing(string name, string subName)
        {
            string urs = string.Empty;
            int type = 0;

            // The spaced subNames are joined into class names. TRANS comes from subName through
            // cType 0, and the creator also comes from subName through cType 2, so "Moving
            // Average" gives CREATOR "ELROTIA.Plugins.Transform.MovingAverage".
            if (subName == "Moving Average")
                subName = "MovingAverage";
            else if (subName == "Gaussian Filter")
                subName = "GaussianFilter";
            else if (subName == "Median Filter")
                subName = "MedianFilter";
            else if (subName == "S.Golay")
            {
                name = "SmoothingSGolay";
                subName = "SmoothingSGolay";
                type = 1;
            }
            StringBuilder strTran = new StringBuilder();
            if (type != 1)
            {
                strTran.Append("TRANS=" + this.GetTransName(name, subName, 0));
                strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 2));
            }
            else
            {
                strTran.Append("TRANS=" + this.GetTransName(name, subName, 1));
                strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 1));
            }
            SetBasicMetaInfo(ref strTran);
            if (type != 1)
            {
                strTran.Append(";SEGSIZE=" + lstAllInfo[currIndex][9]);
                urs = urs + "Segment Size : " + lstAllInfo[currIndex][9];
            }
            else
            {
                // For S.Golay smoothing, the parameter order is left at 9, right at 10 and
                // polynomial order at 11. This differs from the derivative, where the order sits
                // at 12.
                strTran.Append(";POLORDER=" + lstAllInfo[currIndex][11]);
                strTran.Append(";LEFT=" + lstAllInfo[currIndex][9]);
                strTran.Append(";RIGHT=" + lstAllInfo[currIndex][10]);
                urs = urs + "Polynomial Order : " + lstAllInfo[currIndex][11];
            }

            strTran.Append(";URS=" + urs);
            this.EndMetaData(strTran);
        }
        private void SetBaseLine(string name, string subName)
        {
            string urs = string.Empty;
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 0));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 0));
            SetBasicMetaInfo(ref strTran);

            // The method code at index 9 drives both keys and text. "0" writes TYPE=1 with no
            // variable range. Any other code is written as TYPE together with FIRSTVAR and LASTVAR
            // from indexes 10 and 11.
            if(lstAllInfo[currIndex][9] == "0")
            {
                strTran.Append(";TYPE=1");
            }
            else
            {
                strTran.Append(";TYPE=" + lstAllInfo[currIndex][9]);
                strTran.Append(";FIRSTVAR=" + lstAllInfo[currIndex][10]);
                strTran.Append(";LASTVAR=" + lstAllInfo[currIndex][11]);
            }

            // Any code other than "0" or "1" is described as the combined offset and linear
            // correction.
            if (lstAllInfo[currIndex][9] == "0")
            {
                urs += "Method : Baseline Offset";
            }
            else if (lstAllInfo[currIndex][9] == "1")
            {
                urs = urs + "Method : Linear Baseline Correction, First Variable : " + lstAllInfo[currIndex][10];
                urs = urs + ", Last Variable : " + lstAllInfo[currIndex][11];
            }
            else
            {
                urs = urs + "Method : Baseline Offset & Linear Baseline Correction, First Variable : " + lstAllInfo[currIndex][10];
                urs = urs + ", Last Variable : " + lstAllInfo[currIndex][11];
            }
            strTran.Append(";URS=" + urs);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// TRANS is the subName when one is present, otherwise "EMSC". MODEL is written empty and
        /// MODELPATH is read from index 9.
        /// </summary>
        private void SetEMSC(string name, string subName)
        {
            name = "EMSC";
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 0));
            strTran.Append(";CREATOR=" + this.GetCreator(name, subName, 0));
            SetBasicMetaInfo(ref strTran);
            strTran.Append(";MODEL=");
            strTran.Append(";MODELPATH=" + lstAllInfo[currIndex][9]);
            this.EndMetaData(strTran);
        }
        /// <summary>
        /// TRANS is built from "MSC", but the creator is built from "EMSC", so MSC shares the EMSC
        /// creator prefix.
        /// </summary>
        private void SetMSC(string name, string subName)
        {
            name = "MSC";
            StringBuilder strTran = new StringBuilder();
            strTran.Append("TRANS=" + this.GetTransName(name, subName, 0));
            strTran.Append(";CREATOR=" + this.GetCreator("EMSC", subName, 0));
            SetBasicMetaInfo(ref strTran);
            strTran.Append(";MODEL=");
            strTran.Append(";MODELPATH=" + lstAllInfo[currIndex][9]);
            this.EndMetaData(strTran);
        }

        /// <summary>
        /// Only cType 0 lets a non-empty subName replace the name. Every other cType returns the
        /// name.
        /// </summary>
        private string GetTransName(string name, string subName, int cType)
        {
            if (cType == 0)
            {
                if (subName == string.Empty)
                    return name;
                else
                    return subName;
            }
            else
                return name;
        }
        /// <summary>
        /// cType 0 appends name+subName, or the name alone when subName is empty. cType 1 uses the
        /// name and cType 2 uses the subName. Any other value returns null, which the string
        /// concatenation writes as nothing.
        /// </summary>
        private string GetCreator(string name, string subName, int cType)
        {
            if (cType == 0)
            {
                if (subName == string.Empty)
                    return "ELROTIA.Plugins.Transform." + name;
                else
                    return "ELROTIA.Plugins.Transform." + name + subName;
            }
            else if (cType == 1)
            {
                return "ELROTIA.Plugins.Transform." + name;
            }
            else if (cType == 2)
            {
                return "ELROTIA.Plugins.Transform." + subName;
            }
            else
                return null;
        }
        /// <summary>
        /// Appends VERSION, then row range (5), column range (8), rows (4) and cols (7) from the
        /// current entry, always in that key order.
        /// </summary>
        private void SetBasicMetaInfo(ref StringBuilder strTran)
        {
            strTran.Append(";VERSION=1.0");
            strTran.Append(";ROWRANGE=" + lstAllInfo[currIndex][5]);
            strTran.Append(";COLRANGE=" + lstAllInfo[currIndex][8]);
            strTran.Append(";ROWS=" + lstAllInfo[currIndex][4]);
            strTran.Append(";COLS=" + lstAllInfo[currIndex][7]);
        }
        /// <summary>
        /// Closes the string with ';' and stores it under a 1-based key, so currIndex 0 is written
        /// as "pretreatment1".
        /// </summary>
        private void EndMetaData(StringBuilder strTran)
        {
            strTran.Append(";");
            result.SetMetadata("pretreatment" + Convert.ToString(currIndex + 1), strTran.ToString());
        }
        private void ParseXML(string tString)
        {
            List<string> lstInfo = new List<string>();
            XmlDocument navdoc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while loading.
            navdoc.XmlResolver = null;
            navdoc.LoadXml(tString);

            XPathNavigator navigator = navdoc.CreateNavigator();

            //Get root action
            XPathExpression expression = navigator.Compile("//transformation/action");
            // If no action node exists, SelectSingleNode returns null and reading its Value
            // throws.
            XPathNavigator node = navigator.SelectSingleNode(expression);
            lstInfo.Add(node.Value);

            //Get values of parameter nodes
            XPathNodeIterator iter = navigator.Select("//transformation/param");
            // Each param contributes its text value, in document order, which fixes the positions
            // the builders read.
            while (iter.MoveNext())
            {
                lstInfo.Add(iter.Current.Value.ToString());
            }

            lstAllInfo.Add(lstInfo);
        }
    }
}
