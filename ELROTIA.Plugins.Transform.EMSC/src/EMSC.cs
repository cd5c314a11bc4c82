/*
 * Applies MSC or EMSC scatter correction to a chosen block of a data matrix through EMSCWrapper.
 * It runs either interactively from frmEMSC or automatically, by replaying a model already stored
 * in the project, and ApplyTransform picks the path. Both paths build a Params, and Compute turns
 * its matrices into TMatrix buffers and calls the wrapper in the order Init, setters,
 * Emsc_Compute, getters, Terminate. In dialog mode the recovered coefficient and reference
 * matrices become a model Result handed to the application, and setMetaData stores the settings
 * that SetParams later reads back. Only the corrected matrix, kept in outputMatrix, is returned to
 * the caller.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.Transform.Properties;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// One instance serves both interfaces and keeps the last computation's matrices in fields
    /// between calls, until Terminate clears them.
    /// </summary>
    public class EMSC : ITransform, IPlugin
    {


        #region Fields

        /// <summary>
        /// Set by Initialize and used by the dialog, the audit call and the project lookup, so
        /// Initialize has to run before ApplyTransform.
        /// </summary>
        private IApplication app;
        private frmEMSC frm = null;
        /// <summary>
        /// Settings of the last dialog run; ApplyTransform replaces this with frmEMSC.GetParams
        /// before calling Compute.
        /// </summary>
        private Params par = new Params();


        #region Matrices Used
        private IMatrix refSpectra = null;
        private IMatrix goodSpectra = null;
        private IMatrix badSpectra = null;
        private IMatrix chWgts = null;
        /// <summary>
        /// Corrected matrix from the latest Compute, set in both modes; ApplyAutoPretreatment
        /// returns it and SetAllMetadata writes its records onto it.
        /// </summary>
        private IMatrix outputMatrix;
        private IMatrix badCoeffs = null;
        private IMatrix chCoeffs = null;
        private IMatrix mscMean = null;
        private IMatrix goodSpecCoeffs = null;
        private IMatrix offsetCoeffs = null;
        private IMatrix slopeCoeffs = null;
        private IMatrix sqChannelCoeffs = null;
        private IMatrix sqSpectrumCoeffs = null;
        #endregion

        #region TMatrices (EMSClib ones) Used
        /// <summary>
        /// Native inputs handed to the wrapper's setters; TbadSpectra, TgoodSpectra and TrefSpectra
        /// are also passed to getters, so after Emsc_Compute they are read back as outputs.
        /// </summary>
        private TMatrix TbadSpectra = null;
        private TMatrix TchWgts = null;
        private TMatrix TgoodSpectra = null;
        private TMatrix TtestSamples = null;
        private TMatrix TomitVariables = null;
        private TMatrix TrefSpectra = null;
        #endregion

        /// <summary>
        /// Model result created by the latest Compute; SetAllMetadata and GetUserLogString take its
        /// names, so they only make sense after Compute has run.
        /// </summary>
        private IResult result;

        /// <summary>
        /// Created anew in ApplyTransform on each call before Compute, which calls Init and
        /// Terminate on it.
        /// </summary>
        private EMSCWrapper wrapper;
        #endregion

        /// <summary>
        /// Native output buffers sized in Compute: the per-sample coefficient buffers are rows × 1
        /// and TMSCMean is 1 × 1.
        /// </summary>
        private TMatrix TbadCoeffs = null;
        private TMatrix TgoodSpecCoeffs = null;
        private TMatrix TchCoeffs = null;
        private TMatrix ToffsetCoeffs = null;
        private TMatrix TslopeCoeffs = null;
        private TMatrix TsqChannelCoeffs = null;
        private TMatrix TsqSpectrumCoeffs = null;
        private TMatrix TMSCMean = null;

        #region ITransform
        /// <summary>
        /// Returns null when matrix is null, when the dialog is cancelled or gives no input matrix,
        /// or when the automatic path finds a model but has no usable row or column range;
        /// otherwise a Result holding the corrected matrix or a warning matrix.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult returnResult = null;
            IMatrix returnMatrix = null;

            String s = this.GetType().FullName;
            string version = GetVersion();

            if (matrix != null)
            {

                // Only the literal value "true" opens the dialog; any other value, or no
                // showdialog key at all, takes the automatic path.
                if ((DictionaryContains("showdialog", parameter) &&
                    parameter["showdialog"] == "true"))
                {
                    wrapper = new EMSCWrapper();

                    // The form is disposed when this block ends. On this path the matrix argument
                    // is not used; the input comes from the form's Params.
                    using (frm = new frmEMSC(app))
                    {
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            par = frm.GetParams();
                            if (par.fInputMatrix != null)
                            {
                                // Compute in GUI mode hands the model result to the application
                                // itself and returns a Result holding only the corrected matrix.
                                returnResult = Compute(par, true);

                                // Must follow Compute, since it writes onto outputMatrix and reads
                                // the names of the model result that Compute creates.
                                SetAllMetadata(par);
                                app.Audit(GetUserLogString(par));
                            }
                        }
                        else
                        {
                            returnResult = null;
                        }
                    }
                }
                else
                {
                    wrapper = new EMSCWrapper();
                    // ApplyAutoPretreatment returns a bare matrix, either corrected or a warning
                    // matrix, which is wrapped in a Result below.
                    returnMatrix = this.ApplyAutoPretreatment(matrix, parameter);
                }

            }


            if (returnMatrix != null)
            {
                // The wrapping Result is named after the returned matrix and holds it as its only
                // root node.
                returnResult = new Result(returnMatrix.GetName());
                Node node = new Node(returnMatrix);
                returnResult.AddRootNode(node);
            }

            return returnResult;
        }

        public bool IsDimensionChanged()
        {
            return false;
        }

        /// <summary>
        /// Reports that the transform can be reapplied without the dialog, through the branch of
        /// ApplyTransform that calls ApplyAutoPretreatment.
        /// </summary>
        public bool IsAutopretreatment()
        {
            return true;
        }

        /// <summary>
        /// Rebuilds an earlier model's Params and corrects the selected block of matrix. The model
        /// is found by its internal name under MODEL, or by scanning the project for an msc or emsc
        /// result whose modelpath metadata equals MODELPATH; MODEL takes precedence when both are
        /// given. ROWRANGE and COLRANGE are parsed by RangeParserControl.GetList, and a null or
        /// empty list on either side skips the computation. A model that cannot be found yields a
        /// warning matrix instead of null.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            IMatrix returnMatrix = null;

            string modelname = string.Empty;
            // DictionaryContains accepts an empty value, so this empty-string test is what sends
            // an empty MODEL on to the MODELPATH branch.
            if (DictionaryContains("MODEL", parameters) &&
                    parameters["MODEL"] != string.Empty)
            {
                modelname = parameters["MODEL"];
                IProject project = app.GetProject();
                IResult usedModel =
                    project.GetResultByInternalName(modelname);

                // A found model whose ranges are missing, or parse to null or an empty list,
                // leaves returnMatrix null, so ApplyTransform returns null rather than a warning.
                if (usedModel != null)
                {
                    if (DictionaryContains("ROWRANGE", parameters) &&
                        DictionaryContains("COLRANGE", parameters))
                    {

                        string rowRangeString = parameters["ROWRANGE"];
                        string colRangeString = parameters["COLRANGE"];

                        List<int> rowRange =
                            RangeParserControl.GetList(rowRangeString);
                        List<int> colRange =
                            RangeParserControl.GetList(colRangeString);

                        if (rowRange != null && colRange != null &&
                            rowRange.Count > 0 && colRange.Count > 0)
                        {
                            Params par = SetParams(usedModel, matrix,
                                    rowRange, colRange);
                            // The model Result that Compute returns is ignored; only outputMatrix
                            // is used, and in this mode Compute adds nothing to the application.
                            Compute(par, false);

                            returnMatrix = this.outputMatrix;
                        }
                    }


                }
                else
                {
                    returnMatrix = Matrix.CreateWarningMatrix(
                        "EMSC model not found");
                }
            }
            else if (DictionaryContains("MODELPATH", parameters) &&
                parameters["MODELPATH"] != string.Empty)
            {
                IProject project = app.GetProject();

                // Scans the results in project order; the first msc or emsc result whose path
                // matches and whose ranges parse returns its corrected matrix at once.
                for (int i = 0; i < project.GetResultCount(); i++)
                {
                    IResult usedModel = project.GetResult(i);

                    // modeltype holds the value Compute stores, "emsc" or "msc".
                    if (usedModel.GetMetadata("modeltype") == "msc" ||
                        usedModel.GetMetadata("modeltype") == "emsc")
                    {
                        string pathFromResult = usedModel.GetMetadata("modelpath");

                        if (parameters["MODELPATH"] == pathFromResult)
                        {
                            if (DictionaryContains("ROWRANGE", parameters) &&
                        DictionaryContains("COLRANGE", parameters))
                            {

                                string rowRangeString = parameters["ROWRANGE"];
                                string colRangeString = parameters["COLRANGE"];

                                List<int> rowRange =
                                    RangeParserControl.GetList(rowRangeString);
                                List<int> colRange =
                                    RangeParserControl.GetList(colRangeString);

                                if (rowRange != null && colRange != null &&
                                    rowRange.Count > 0 && colRange.Count > 0)
                                {
                                    Params par = SetParams(usedModel, matrix,
                                            rowRange, colRange);
                                    Compute(par, false);

                                    returnMatrix = this.outputMatrix;
                                    return returnMatrix;
                                }
                            }
                        }
                        else
                        {
                            // A model of the right type but with another path stores a warning
                            // here, yet the loop goes on, so a later matching model still returns
                            // its corrected matrix.
                            returnMatrix = Matrix.CreateWarningMatrix(
                                "EMSC model not found");
                        }
                    }
                }


                // Reached when the loop never returned a corrected matrix and no warning was
                // stored yet, for example when the project holds no msc or emsc result.
                if (returnMatrix == null)
                {
                    returnMatrix = Matrix.CreateWarningMatrix(
                        "EMSC model not found");
                }
            }
            else
            {
                returnMatrix = Matrix.CreateWarningMatrix(
                    "EMSC model name not specified or specified model not found");
            }

            return returnMatrix;
        }

        /// <summary>
        /// Rebuilds a stored model's Params from the metadata keys setMetaData writes and from the
        /// model's child matrices, found by the node names Compute gives them, then cuts the
        /// selected block out of inputMatrix.
        /// </summary>
        private Params SetParams(IResult usedModel, IMatrix inputMatrix,
                List<int> rowRange, List<int> colRange)
        {
            Params par = new Params();

            // Keys and their spelling must match setMetaData exactly, including mixed forms such
            // as "modelOffset" beside "ModelSlope".
            par.isEMSC = Convert.ToBoolean(usedModel.GetMetadata("IsEMSC"));

            par.fBadSpectra = usedModel.GetMatrix("Bad Spectrum");
            // Weights are parsed with the invariant culture, as setMetaData writes them, so a
            // stored "0.5" reads the same under any system locale.
            par.fBadWgt = (float)Convert.ToDouble(usedModel.GetMetadata("BadWeight"),
                System.Globalization.CultureInfo.InvariantCulture);

            par.fGoodSpectra = usedModel.GetMatrix("Good Spectrum");
            par.fGoodWgt = (float)Convert.ToDouble(usedModel.GetMetadata("GoodWeight"),
                System.Globalization.CultureInfo.InvariantCulture);

            par.fChNumber = Convert.ToInt32(usedModel.GetMetadata("ChNumber"));

            // Compute names the recovered reference "Reference Spectrum" in EMSC mode and
            // "MSCMeanVar" in MSC mode, so the mode decides which child matrix is read.
            if (par.isEMSC)
            {
                par.fRefSpectra = usedModel.GetMatrix("Reference Spectrum");
            }
            else
            {
                par.fRefSpectra = usedModel.GetMatrix("MSCMeanVar");
            }
            par.fModOffset = Convert.ToInt32(usedModel.GetMetadata("modelOffset"));
            par.fModSlope = Convert.ToInt32(usedModel.GetMetadata("ModelSlope"));



            // These are the range strings setMetaData wrote with
            // RangeParserControl.GetRangeString; it writes BadRange, GoodRange and RefRange only
            // when they were set.
            par.fRangeBad = RangeParserControl.GetList(usedModel.GetMetadata("BadRange"));
            par.fRangeGood = RangeParserControl.GetList(usedModel.GetMetadata("GoodRange"));
            par.fRangeRef = RangeParserControl.GetList(usedModel.GetMetadata("RefRange"));



            par.fChWgts = usedModel.GetMatrix("Channel Weights Spectrum");
            par.fSqChNumber = Convert.ToInt32(usedModel.GetMetadata("SqChNumber"));
            par.fSqSpectrum = Convert.ToInt32(usedModel.GetMetadata("SqSpectrum"));
            par.fWeightIter = Convert.ToInt32(usedModel.GetMetadata("WeightIter"));


            // Test samples and omitted variables come back as index lists and are packed into 1 ×
            // n matrices, one index per column, because the wrapper takes them as TMatrix inputs.
            List<int> testSampleList = RangeParserControl.GetList(usedModel.GetMetadata("TestSamples"));
            IMatrix tempTest = new Matrix("TestSamples", DataType.Real, 1L, testSampleList.Count);
            for (int i = 0; i < testSampleList.Count; i++)
            {
                tempTest.SetElement(testSampleList[i], 0L, i);
            }
            par.fTestSamples = tempTest;

            List<int> omitVarList = RangeParserControl.GetList(usedModel.GetMetadata("OmitVars"));
            IMatrix tempOmitVars = new Matrix("OmitVariables", DataType.Real, 1L, omitVarList.Count);
            for (int i = 0; i < omitVarList.Count; i++)
            {
                tempOmitVars.SetElement(omitVarList[i], 0L, i);
            }
            par.fOmitVariables = tempOmitVars;

            // The full matrix is kept beside the block: Compute takes its name and builds the
            // output with its CopySubsetMatrix, and SetAllMetadata records its size.
            par.fullInputMatrix = inputMatrix;

            // MatrixRange over both lists selects the chosen rows and columns of inputMatrix, and
            // GetAsMatrix turns that selection into the matrix Compute corrects.
            MatrixRange inputRange = new MatrixRange("selected", new List<int>[] { rowRange, colRange }, inputMatrix);
            par.fInputMatrix = inputRange.GetAsMatrix(false, false);

            
            par.fRowRange = rowRange;
            par.fColRange = colRange;


            return par;
        }


        /// <summary>
        /// True only when the dictionary exists, has the key and the value is not null; an empty
        /// string still counts, so callers test for it themselves.
        /// </summary>
        private bool DictionaryContains(string key,
            Dictionary<string, string> parameter)
        {
            if (parameter != null &&
                    parameter.ContainsKey(key) &&
                        parameter[key] != null)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Stamps the corrected matrix with its source, a numbered pretreatment record and a
        /// readable origin text; the record names the model result, so Compute must have created
        /// it.
        /// </summary>
        private void SetAllMetadata(Params param)
        {
            outputMatrix.SetMetadata("source",
                param.fInputMatrix.GetInternalName());

            // ROWS and COLS in the record give the size of the full input, not of the corrected
            // block.
            int originalRows  = (int)param.fullInputMatrix.GetSize(0);
            int originalCols  = (int)param.fullInputMatrix.GetSize(1);
            int dataRows = (int)param.fInputMatrix.GetSize(0);
            int dataCols = (int)param.fInputMatrix.GetSize(1);
            
            string rows = string.Empty;
            string cols = string.Empty;
            // Without a range the whole block is described from 1 to its size, e.g. a block of 12
            // rows gives "1-12".
            if (param.fRowRange == null)
            {
                rows = "1-" + dataRows;
            }
            else
            {
                rows = RangeParserControl.GetRangeString(par.fRowRange);
            }

            if (par.fColRange == null)
            {
                cols = "1-" + dataCols;
            }
            else
            {
                cols = RangeParserControl.GetRangeString(par.fColRange);
            }

            string trans = string.Empty;
            if (par.isEMSC)
            {
                trans = "EMSC";
            }
            else
            {
                trans = "MSC";
            }

            // ---------------------------------------------------
            // Stack Pretreatment Approach to generalize history.
            // ---------------------------------------------------
            Dictionary<string, string> mat_md_ref =
                    outputMatrix.GetAllMetadata();
            // Pretreatments stack as numbered entries: with no numpretreat yet the count is 1, and
            // if the matrix already carries numpretreat "2", copied from the input by Compute, it
            // becomes 3 and this record goes under "pretreatment3".
            int numPreTreat = 1;
            if (mat_md_ref != null &&
                 mat_md_ref.ContainsKey("numpretreat") &&
                  Int32.TryParse(mat_md_ref["numpretreat"], out numPreTreat))
            {
                numPreTreat++;
            }
            outputMatrix.SetMetadata("numpretreat", numPreTreat.ToString());

            string mdPreTreatKey = "pretreatment" + numPreTreat.ToString();
            // Entries are KEY=value pairs joined by ";"; ROWRANGE, COLRANGE and MODEL use the same
            // key names that ApplyAutoPretreatment reads as parameters.
            string mdPreTreatVal = "TRANS=" + trans + ";" +
                                    "CREATOR=" + this.GetType().FullName + ";" +
                                    "VERSION=" + this.GetVersion() + ";" +
                                    "ROWRANGE=" + rows + ";" +
                                    "COLRANGE=" + cols + ";" +
                                    "ROWS=" + originalRows + ";" +
                                    "COLS=" + originalCols + ";" +
                                    "MODEL=" + result.GetInternalName();
            outputMatrix.SetMetadata(mdPreTreatKey, mdPreTreatVal);


            // Readable summary for display; DateTime.Now.ToString follows the current culture.
            string origin = "Name : " + outputMatrix.GetName() + System.Environment.NewLine +
                             "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + System.Environment.NewLine +
                             "Created : " + DateTime.Now.ToString() + System.Environment.NewLine +
                             "Applied Transformation : " + this.GetType().FullName + System.Environment.NewLine +
                             "Model Name : " + result.GetName() + System.Environment.NewLine;
            outputMatrix.SetMetadata("origin", origin);
        }


        /// <summary>
        /// Builds the audit line as ";"-separated fields naming the method, the function type, both
        /// ranges and the model.
        /// </summary>
        private string GetUserLogString(Params param)
        {
            string logLine = string.Empty;


            string trans = string.Empty;
            if (param.isEMSC)
            {
                trans = "EMSC";
            }
            else
            {
                trans = "MSC";
            }

            int origRows = (int)param.fInputMatrix.GetSize(0);
            int origCols = (int)param.fInputMatrix.GetSize(1);
            string rows = string.Empty;
            string cols = string.Empty;
            if (param.fRowRange == null)
            {
                rows = "1-" + origRows;
            }
            else
            {
                rows = RangeParserControl.GetRangeString(par.fRowRange);
            }

            if (par.fColRange == null)
            {
                cols = "1-" + origCols;
            }
            else
            {
                cols = RangeParserControl.GetRangeString(par.fColRange);
            }

            string functionType = string.Empty;
            // Maps the two model switches to a name: offset 1 with slope 1 gives "Full MSC",
            // offset 0 with slope 1 "Common amplification", and any other pair, such as offset 1
            // with slope 0, "Common offset".
            if (param.fModOffset == 1 && param.fModSlope == 1)
            {
                functionType = "Full MSC";
            }
            else if (param.fModOffset == 0 && param.fModSlope == 1)
            {
                functionType = "Common amplification";
            }
            else
            {
                functionType = "Common offset";
            }

            // Create an entry in the user log.

            logLine += "Applied " + trans + " transformation on \"" + param.fullInputMatrix.GetName() + "\"";
            logLine += ";Function Name : " + functionType;
            logLine += ";Row range : " + rows;
            logLine += ";Column range : " + cols;
            logLine += ";Model Name : " + result.GetName();

            return logLine;
        }
        #endregion

        #region helper methods


        /// <summary>
        /// Writes the model settings onto the model result under the keys SetParams reads back;
        /// rows and cols give the size of the corrected block. Only Compute calls it, in dialog
        /// mode, just before the result goes to the application.
        /// </summary>
        private void  setMetaData(IResult result)
        {

            result.SetMetadata("rows", par.fInputMatrix.GetSize(0).ToString());
            result.SetMetadata("cols", par.fInputMatrix.GetSize(1).ToString());
            result.SetMetadata("modelOffset", Convert.ToString(par.fModOffset));
            result.SetMetadata("ChNumber",Convert.ToString(par.fChNumber));
            result.SetMetadata("SqChNumber", Convert.ToString(par.fSqChNumber));
            result.SetMetadata("SqSpectrum", Convert.ToString(par.fSqSpectrum));
            result.SetMetadata("ModelSlope", Convert.ToString(par.fModSlope));
            // Floats are written with the invariant culture, so a weight of 0.5 is stored as "0.5"
            // and never with a locale's decimal comma.
            result.SetMetadata("GoodWeight", Convert.ToString(par.fGoodWgt,
                System.Globalization.CultureInfo.InvariantCulture));
            result.SetMetadata("BadWeight", Convert.ToString(par.fBadWgt,
                System.Globalization.CultureInfo.InvariantCulture));
            result.SetMetadata("WeightIter", Convert.ToString(par.fWeightIter));

            result.SetMetadata("IsEMSC",Convert.ToString(par.isEMSC));
            

            if (par.fRangeGood != null)
            {
                result.SetMetadata("GoodRange",
                    RangeParserControl.GetRangeString(par.fRangeGood));
            }
            if (par.fRangeBad != null)
            {
                result.SetMetadata("BadRange",
                    RangeParserControl.GetRangeString(par.fRangeBad));
            }
            if (par.fRangeRef != null)
            {
                result.SetMetadata("RefRange",
                    RangeParserControl.GetRangeString(par.fRangeRef));
            }

            // fLstRange becomes a comma-joined list, e.g. entries 2, 5 and 9 give "2,5,9"; with no
            // entries the key is written with null.
            if (par.fLstRange != null &&
                par.fLstRange.Count > 0)
            {
                string ranges = string.Empty;
                for (int i = 0; i < par.fLstRange.Count; i++)
                {
                    if (i == 0)
                    {
                        ranges = par.fLstRange[i].ToString();
                    }
                    else
                    {
                        ranges += "," + par.fLstRange[i].ToString();
                    }
                }
                result.SetMetadata("ranges", ranges);
            }
            else
            {
                result.SetMetadata("ranges", null);
            }

            result.SetMetadata("OmitVars", par.omitVarRange);
            result.SetMetadata("TestSamples", par.testSamplerange);
        }

        /// <summary>
        /// Runs one MSC or EMSC computation on par.fInputMatrix. The wrapper calls keep a fixed
        /// order: Init, a Set call for each supplied input, Emsc_Compute on the data buffer, Get
        /// calls into preallocated buffers, then Terminate. A Get that returns 0 lets its matrix
        /// into the model; the codes start at -1, so a Get that never runs leaves its matrix out.
        /// With guiMode false the bare model result is returned; with guiMode true the model is
        /// filled and handed to the application, and a Result holding only the corrected matrix is
        /// returned.
        /// </summary>
        private IResult Compute(Params par, Boolean guiMode)
        {
            // Initialize EMSC library wrapper
            wrapper.Init();

            // Specify variables of StatusCode type
            Node n;
            // inputClone refers to the same object as par.fInputMatrix, so this renames the
            // selected block after the full input, and that name then feeds the result and output
            // names.
            IMatrix inputClone = par.fInputMatrix;
            inputClone.SetName(par.fullInputMatrix.GetName());

            int chCoeffs_rc = -1;
            int chWgtsCoeffs_rc = -1;
            int refSpectraCoeffs_rc = -1;
            int goodCoeffs_rc = -1;
            int offsetCoeffs_rc = -1;
            int slopeCoeffs_rc = -1;
            int sqChCoeffs_rc = -1;
            int sqSpectrumCoeffs_rc = -1;
            int msc_mean_rc = -1;

            // Setting up input matrices for processing
            if (par.fBadSpectra != null)
            {
                TbadSpectra =
                    Matrix.ConvertIMatrixToTMatrix(par.fBadSpectra);
                wrapper.SetBadSpectra(TbadSpectra,
                    par.fBadWgt);
                // Each coefficient buffer has one row per sample of the block and a single column.
                TbadCoeffs =
                    Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
            }

            if (par.fGoodSpectra != null)
            {
                TgoodSpectra =
                    Matrix.ConvertIMatrixToTMatrix(par.fGoodSpectra);
                wrapper.SetGoodSpectra(TgoodSpectra,
                    par.fGoodWgt);
                TgoodSpecCoeffs =
                    Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
            }

            if (par.fRefSpectra != null)
            {
                TrefSpectra =
                    Matrix.ConvertIMatrixToTMatrix(par.fRefSpectra);
                wrapper.SetRefSpectra(TrefSpectra);

            }
            else
            {
                // Without a supplied reference, a 1 × columns buffer is still allocated, because
                // GetReferenceSpectra is called in every mode after the computation.
                TrefSpectra =
                    Matrix.AllocateTMatrix(1, inputClone.GetSize(1));
            }
            
            if (par.fTestSamples != null)
            {
                TtestSamples =
                    Matrix.ConvertIMatrixToTMatrix(par.fTestSamples);
                // SetParams always supplies both test samples and omitted variables, possibly as
                // matrices with no columns.
                wrapper.SetTestset(TtestSamples);
            }
            
            if (par.fOmitVariables != null)
            {
                TomitVariables =
                    Matrix.ConvertIMatrixToTMatrix(par.fOmitVariables);
               wrapper.SetOmitVars(TomitVariables);
            }
            

            if (par.fChWgts != null)
            {
                TchWgts =
                    Matrix.ConvertIMatrixToTMatrix(par.fChWgts);
                // Supplied channel weights go in together with the iteration count
                // par.fWeightIter.
                wrapper.SetChWgts(TchWgts, par.fWeightIter);
            }
            else if(par.isEMSC)
            {
                // EMSC without given channel weights still needs a 1 × columns buffer, as
                // GetChannelWeights runs in EMSC mode.
                TchWgts = Matrix.AllocateTMatrix(1, inputClone.GetSize(1));
            }

            // The same condition guards GetChannelCoeffs and the squared-term getters below, so
            // these buffers exist whenever they are read.
            if (par.fGoodSpectra != null ||
                 par.fBadSpectra != null ||
                 par.fRefSpectra != null ||
                 par.isEMSC)
            {
                TchCoeffs = Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
                TsqChannelCoeffs = Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
                TsqSpectrumCoeffs = Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
            }
            // Offset and slope buffers are allocated in every mode because their getters always
            // run.
            ToffsetCoeffs = Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
            TslopeCoeffs = Matrix.AllocateTMatrix(inputClone.GetSize(0), 1);
            
            if (!par.isEMSC)
            {
                // MSC mode needs a 1 × 1 buffer for GetMSCMean.
                TMSCMean = Matrix.AllocateTMatrix(1, 1);
            }


            // Convert IMatrix to TMatrix. This is required for interaction with EMSC DLL library
            TMatrix tmpmat = Matrix.ConvertIMatrixToTMatrix(inputClone);

            // Execute EMSC function
            wrapper.Emsc_Compute(tmpmat,
                par.fModOffset,
                par.fChNumber,
                par.fSqChNumber,
                par.fSqSpectrum,
                par.fModSlope);

            // Recovering results
            if (par.fBadSpectra != null)
            {
                // The bad spectrum buffer is read back after the computation, so the model shows
                // what the wrapper returns there.
                wrapper.GetBadSpectra(TbadSpectra);
                wrapper.GetBadSpectrumCoeffs(TbadCoeffs);
            }

            if (par.fGoodSpectra != null)
            {
                wrapper.GetGoodSpectra(TgoodSpectra);
                // Only some getters report a code; the bad spectrum calls are not checked, and
                // their nodes are added whenever bad spectra were supplied.
                goodCoeffs_rc = 
                    wrapper.GetGoodSpectrumCoeffs(TgoodSpecCoeffs);
            }

            if (par.isEMSC)
            {
                chWgtsCoeffs_rc = wrapper.GetChannelWeights(TchWgts);

            }

            if (par.fGoodSpectra != null ||
                 par.fBadSpectra != null ||
                 par.fRefSpectra != null ||
                 par.isEMSC)
            {
                chCoeffs_rc = wrapper.GetChannelCoeffs(TchCoeffs);
                sqChCoeffs_rc = wrapper.GetSqChannelCoeffs(TsqChannelCoeffs);
                sqSpectrumCoeffs_rc = wrapper.GetSqSpectrumCoeffs(TsqSpectrumCoeffs);
            }

            if (!par.isEMSC)
            {
                msc_mean_rc = wrapper.GetMSCMean(TMSCMean);
            }

            refSpectraCoeffs_rc = wrapper.GetReferenceSpectra(TrefSpectra);

            offsetCoeffs_rc = wrapper.GetOffsetCoeffs(ToffsetCoeffs);
            slopeCoeffs_rc = wrapper.GetSlopeCoeffs(TslopeCoeffs);

            // Unload and free exported library and dynamically allocated ressources
            wrapper.Terminate();

            // Convert TMatrix returned by EMSC routine into a ELROTIA matrix
            this.outputMatrix = null;
            // Converted from tmpmat after Emsc_Compute, so the corrected values are whatever the
            // computation left in that buffer.
            this.outputMatrix = Matrix.ConvertTMatrixToIMatrix(tmpmat);

            // Without ranges the output takes the block's headers and all its metadata except
            // internalname, so it does not share the input's internal name. With ranges the full
            // input's CopySubsetMatrix combines it with the computed block and both range lists.
            if (par.fRowRange == null &&
                par.fColRange == null)
            {
                Matrix.CopyRowHeaders(inputClone, outputMatrix);
                Matrix.CopyColumnHeaders(inputClone, outputMatrix);

                Dictionary<string, string> mdDict =
                            par.fInputMatrix.GetAllMetadata();
                foreach (string md_key in mdDict.Keys)
                {
                    if (md_key.CompareTo("internalname") != 0)
                    {
                        outputMatrix.SetMetadata(md_key, mdDict[md_key]);
                    }
                }
            }
            else
            {
                outputMatrix = (par.fullInputMatrix).CopySubsetMatrix(outputMatrix,
                    par.fRowRange, par.fColRange);
            }

            // The modeltype set here is what the MODELPATH scan in ApplyAutoPretreatment tests;
            // the result gets an EMSC_ or MSC_ prefix and the output a matching suffix.
            if (par.isEMSC)
            {
                result = new Result("EMSC_" + inputClone.GetName());
                result.SetMetadata("modeltype", "emsc");
                outputMatrix.SetName(inputClone.GetName() + "_EMSC");
            }
            else
            {
                result = new Result("MSC_" + inputClone.GetName());
                result.SetMetadata("modeltype", "msc");
                outputMatrix.SetName(inputClone.GetName() + "_MSC");
            }

            if (!guiMode)
            {
                // Automatic mode returns before any model node is built; its caller reads
                // outputMatrix instead of this result.
                return result;
            }
            else
            {
                // Set internal name as the time stamp to the millisec level to make
                // the risk of collision almost impossible
                string internalnameStr = DateTime.Now.Year.ToString() +
                                          DateTime.Now.Month.ToString() +
                                          DateTime.Now.Day.ToString() +
                                          DateTime.Now.Hour.ToString() +
                                          DateTime.Now.Minute.ToString() +
                                          DateTime.Now.Second.ToString() +
                                          DateTime.Now.Millisecond.ToString();
                result.SetMetadata("internalname",
                 internalnameStr);

                // Model root
                Node rootNode = new Node();
                // Every model matrix hangs under this "Model" node, which sits below the result's
                // own root.
                rootNode.Name = "Model";

                // Construct result model out of returned EMSC matrices
                result.AddChildNode(result.GetRootNode(), rootNode);

                // Bad Spectrum
                if (par.fBadSpectra != null)
                {
                    badSpectra =
                        Matrix.ConvertTMatrixToIMatrix(TbadSpectra);
                    badSpectra.SetEditable(false);
                    // SetParams looks up the bad spectra by this exact name, so renaming it would
                    // keep stored models from being replayed.
                    badSpectra.SetName("Bad Spectrum", "Bad Spectrum");
                    Matrix.CopyColumnHeaders(inputClone, badSpectra);

                    // With a bad-spectrum range each row is labelled with the input header of the
                    // sample it came from; otherwise the input's row headers are copied.
                    if (par.fRangeBad != null)
                    {
                        SetRangeHeaders(par.fRangeBad,
                            par.fInputMatrix, badSpectra);
                    }
                    else
                    {
                        Matrix.CopyRowHeaders(inputClone, badSpectra);
                    }

                    n = new Node(badSpectra);
                    result.AddChildNode(rootNode, n);

                    badCoeffs =
                        Matrix.ConvertTMatrixToIMatrix(TbadCoeffs);
                    badCoeffs.SetEditable(false);
                    badCoeffs.SetName("Bad Spectrum Coeffs", "Bad Spectrum Coeffs");
                    Matrix.CopyRowHeaders(inputClone, badCoeffs);
                    // Coefficient matrices have one row per sample: sample names as row headers
                    // and the matrix name as the single column header.
                    badCoeffs.SetHeader(1, 0, 0, badCoeffs.GetName());

                    n = new Node(badCoeffs);
                    result.AddChildNode(rootNode, n);
                }

                // Channel coeffs
                if (chCoeffs_rc == 0)
                {
                    chCoeffs =
                        Matrix.ConvertTMatrixToIMatrix(TchCoeffs);
                    chCoeffs.SetEditable(false);
                    chCoeffs.SetName("Channel Coeffs", "Channel Coeffs");
                    Matrix.CopyRowHeaders(inputClone, chCoeffs);
                    chCoeffs.SetHeader(1, 0, 0, chCoeffs.GetName());

                    n = new Node(chCoeffs);
                    result.AddChildNode(rootNode, n);
                }

                // The MSC mean is a single value, labelled with the matrix name on both axes.
                if (msc_mean_rc == 0 && !par.isEMSC)
                {
                    mscMean =
                        Matrix.ConvertTMatrixToIMatrix(TMSCMean);
                    mscMean.SetEditable(false);
                    mscMean.SetName("MSCMean", "MSCMean");
                    mscMean.SetHeader(1, 0, 0, mscMean.GetName());
                    mscMean.SetHeader(0, 0, 0, mscMean.GetName());

                    n = new Node(mscMean);
                    result.AddChildNode(rootNode, n);
                }

                // Channel weights
                if (chWgtsCoeffs_rc == 0 && par.isEMSC)
                {
                    chWgts =
                        Matrix.ConvertTMatrixToIMatrix(TchWgts);
                    chWgts.SetEditable(false);
                    // Named as SetParams expects for channel weights; the column headers follow
                    // the input's variables.
                    chWgts.SetName("Channel Weights Spectrum", "Channel Weights Spectrum");
                    Matrix.CopyColumnHeaders(inputClone, chWgts);
                    chWgts.SetHeader(0, 0, 0, chWgts.GetName());

                    n = new Node(chWgts);
                    result.AddChildNode(rootNode, n);
                }

                // Good Spectrum
                if (par.fGoodSpectra != null)
                {
                    goodSpectra =
                        Matrix.ConvertTMatrixToIMatrix(TgoodSpectra);
                    goodSpectra.SetEditable(false);
                    // SetParams finds the good spectra by this name when a model is replayed.
                    goodSpectra.SetName("Good Spectrum", "Good Spectrum");
                    Matrix.CopyColumnHeaders(inputClone, goodSpectra);

                    if (par.fRangeGood != null)
                    {
                        SetRangeHeaders(par.fRangeGood,
                             par.fInputMatrix, goodSpectra);
                    }
                    else
                    {
                        Matrix.CopyRowHeaders(inputClone, goodSpectra);
                    }

                    n = new Node(goodSpectra);
                    result.AddChildNode(rootNode, n);

                
                    if (goodCoeffs_rc == 0)
                    {
                        goodSpecCoeffs =
                            Matrix.ConvertTMatrixToIMatrix(TgoodSpecCoeffs);
                        goodSpecCoeffs.SetEditable(false);
                        goodSpecCoeffs.SetName("Good Spectrum Coeffs", "Good Spectrum Coeffs");
                        Matrix.CopyRowHeaders(inputClone, goodSpecCoeffs);
                        goodSpecCoeffs.SetHeader(1, 0, 0, goodSpecCoeffs.GetName());

                        n = new Node(goodSpecCoeffs);
                        result.AddChildNode(rootNode, n);
                    }
                }

                // Offset Coeffs
                if (offsetCoeffs_rc == 0)
                {
                    offsetCoeffs =
                            Matrix.ConvertTMatrixToIMatrix(ToffsetCoeffs);
                    offsetCoeffs.SetEditable(false);
                    // In MSC mode the offset and slope coefficients are named MSC_A-coeff and
                    // MSC_B-coeff instead.
                    if (par.isEMSC)
                    {
                        offsetCoeffs.SetName("Offset Coeffs", "Offset Coeffs");
                    }
                    else
                    {
                        offsetCoeffs.SetName("MSC_A-coeff", "MSC_A-coeff");
                    }
                 
                    Matrix.CopyRowHeaders(inputClone, offsetCoeffs);
                    offsetCoeffs.SetHeader(1, 0, 0, offsetCoeffs.GetName());

                    n = new Node(offsetCoeffs);
                    result.AddChildNode(rootNode, n);
                }


                // Reference Spectrum
                if (refSpectraCoeffs_rc == 0)
                {
                    refSpectra =
                        Matrix.ConvertTMatrixToIMatrix(TrefSpectra);
                    refSpectra.SetEditable(false);
                    // The name differs by mode because SetParams reads the reference from
                    // "Reference Spectrum" for EMSC and from "MSCMeanVar" for MSC.
                    if (par.isEMSC)
                    {
                        refSpectra.SetName("Reference Spectrum", "Reference Spectrum");
                    }
                    else
                    {

                        // For MSC the omitted variables are set to NaN in every row of the mean
                        // spectrum, each index from par.omitVarRange being used directly as a
                        // column index.
                        List<int> listOmitVars =
                            RangeParserControl.GetList(par.omitVarRange);
                        if (listOmitVars != null)
                        {
                            int[] idxOmitVars = listOmitVars.ToArray();
                            for (int i = 0; i < refSpectra.GetSize(0); i++)
                            {
                                for (int j = 0; j < idxOmitVars.Length; j++)
                                {
                                    int omitVar = idxOmitVars[j];
                                    refSpectra.SetElement(float.NaN, i, omitVar);
                                }
                            }
                        }
                      
                        refSpectra.SetName("MSCMeanVar", "MSCMeanVar");
                    }
                    refSpectra.SetHeader(0, 0, 0, refSpectra.GetName());
                    Matrix.CopyColumnHeaders(inputClone, refSpectra);

                    // With a reference range the rows are relabelled from the headers of the
                    // selected samples.
                    if (par.fRangeRef != null)
                    {
                        SetRangeHeaders(par.fRangeRef,
                            par.fInputMatrix, refSpectra);
                    }

                    n = new Node(refSpectra);
                    result.AddChildNode(rootNode, n);
                }
                

                // Slope Coeffs
                if (slopeCoeffs_rc == 0)
                {
                    slopeCoeffs =
                            Matrix.ConvertTMatrixToIMatrix(TslopeCoeffs);
                    slopeCoeffs.SetEditable(false);
                    if (par.isEMSC)
                    {
                        slopeCoeffs.SetName("Slope Coeffs", "Slope Coeffs");
                    }
                    else
                    {
                        slopeCoeffs.SetName("MSC_B-coeff", "MSC_B-coeff");
                    }
                    Matrix.CopyRowHeaders(inputClone, slopeCoeffs);
                    slopeCoeffs.SetHeader(1, 0, 0, slopeCoeffs.GetName());

                    n = new Node(slopeCoeffs);
                    result.AddChildNode(rootNode, n);
                }


                // Squared Channel Coeffs
                if (sqChCoeffs_rc == 0)
                {
                    sqChannelCoeffs =
                        Matrix.ConvertTMatrixToIMatrix(TsqChannelCoeffs);
                    sqChannelCoeffs.SetEditable(false);
                    sqChannelCoeffs.SetName("Squared Channel Coeffs", "Squared Channel Coeffs");
                    Matrix.CopyRowHeaders(inputClone, sqChannelCoeffs);
                    sqChannelCoeffs.SetHeader(1, 0, 0, sqChannelCoeffs.GetName());

                    n = new Node(sqChannelCoeffs);
                    result.AddChildNode(rootNode, n);
                }

                // Squared Spectrum Coeffs
                if (sqSpectrumCoeffs_rc == 0)
                {
                    sqSpectrumCoeffs =
                          Matrix.ConvertTMatrixToIMatrix(TsqSpectrumCoeffs);
                    sqSpectrumCoeffs.SetEditable(false);
                    sqSpectrumCoeffs.SetName("Squared Spectrum Coeffs", "Squared Spectrum Coeffs");
                    Matrix.CopyRowHeaders(inputClone, sqSpectrumCoeffs);
                    sqSpectrumCoeffs.SetHeader(1, 0, 0, sqSpectrumCoeffs.GetName());

                    n = new Node(sqSpectrumCoeffs);
                    result.AddChildNode(rootNode, n);
                }

                // setMetaData runs before AddResult, so the model reaches the application with its
                // settings already in place.
                setMetaData(result);

                // The model result goes to the application here; the corrected matrix is returned
                // separately in a new Result below.
                app.AddResult(result);

                // Construction of results in a result object
                Result resultOut = new Result();
                n = new Node(outputMatrix);
                resultOut.AddRootNode(n);

                return resultOut;
            }
        }


        /// <summary>
        /// Labels row i of dest with the source row header at index ranges[i]; for ranges [4, 7],
        /// dest row 0 gets source row 4's header and row 1 gets row 7's.
        /// </summary>
        private void SetRangeHeaders(List<int> ranges, IMatrix source, IMatrix dest)
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                dest.SetHeader(0, 0, i, source.GetHeader(0, 0, ranges[i]));
            }
        }


        /// <summary>
        /// Copies in order the row headers of the source rows whose indices are not in lstRange, so
        /// dest row i gets the i-th kept header; with 5 source rows and lstRange [1, 3], the
        /// headers of rows 0, 2 and 4 are used.
        /// </summary>
        public void CopyRowHeaders(List<int> lstRange, IMatrix sourceMatrix, IMatrix destMatrix)
        {
            int destRows = Convert.ToInt32(destMatrix.GetSize(0));
            List<object> headerRows = new List<object>();

            for (int i = 0; i < sourceMatrix.GetSize(0); i++)
            {
                if (!lstRange.Contains(i))
                {
                    headerRows.Add(sourceMatrix.GetHeader(0, 0, i));
                }
            }

            for (int i = 0; i < destRows; i++)
            {
                destMatrix.SetHeader(0, 0, i, headerRows[i]);
            }
        }

        private IMatrix RemoveBgSpectra(IMatrix input, List<int> lstItems)
        {
            IMatrix output = null;
            int rows = Convert.ToInt32(input.GetSize(0)) - lstItems.Count;
            int cols = Convert.ToInt32(input.GetSize(1));
            int depth = Convert.ToInt32(input.GetSize(2));

            if (input.GetSize(2) > 1)
            {
                output =
                    new Matrix(input.GetName(), input.GetDataType(), rows, cols, depth);
            }
            else
            {
                output =
                    new Matrix(input.GetName(), input.GetDataType(), rows, cols);
            }
            output.SetHeaderCount(0, input.GetHeaderCount(0));
            output.SetHeaderCount(1, input.GetHeaderCount(1));
            if (depth > 1)
            {
                output.SetHeaderCount(2, 1);
            }

            List<object> oldSpectrum = new List<object>();
            for (int currDepth = 0; currDepth <= depth; currDepth++)
            {
                for (int j = 0; j < cols; j++)
                {
                    oldSpectrum.Clear();
                    for (int k = 0; k < input.GetSize(0); k++)
                    {
                        if (!lstItems.Contains(k))
                        {
                            oldSpectrum.Add(input.GetElement(k, j));
                        }
                    }


                    for (int m = 0; m < rows; m++)
                    {
                        if (depth > 1)
                        {
                            output.SetElement(input.GetElement(m, j, currDepth),
                                m, j, currDepth);
                        }
                        else
                        {
                            output.SetElement(oldSpectrum[m], m, j);
                        }
                    }
                }
            }
            return output;
        }

        private void SetHeaders(IMatrix mat, String name)
        {
            for (int i = 0; i < mat.GetSize(1); i++)
            {
                mat.SetHeader(1, 0, i, name);
            }
        }

        #endregion

        #region IPlugin interface implementation
        public string GetShortName()
        {
            return "EMSC Transform";
        }

        public string GetDescription()
        {
            return "EMSC Transformation";
        }

        public string GetMenuText()
        {
            // The ampersand marks M as the menu's access key.
            return "&MSC/EMSC...";
        }

        public string GetHintText()
        {
            return "Corrects your samples for scatter effects";
        }

        /// <summary>
        /// Stores the application and reports success without other checks.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Clears the matrices and native buffers kept from the last Compute; app, par and wrapper
        /// stay set.
        /// </summary>
        public void Terminate()
        {
            badCoeffs = null;
            badSpectra = null;
            chCoeffs = null;
            chWgts = null;
            goodSpecCoeffs = null;
            goodSpectra = null;
            mscMean = null;
            offsetCoeffs = null;
            outputMatrix = null;
            result = null;
            slopeCoeffs = null;
            sqChannelCoeffs = null;
            sqSpectrumCoeffs = null;
            TbadCoeffs = null;
            TbadSpectra = null;
            TchCoeffs = null;
            TchWgts = null;
            TgoodSpecCoeffs = null;
            TgoodSpectra = null;
            TMSCMean = null;
            ToffsetCoeffs = null;
            TomitVariables = null;
            TrefSpectra = null;
            TslopeCoeffs = null;
            TsqChannelCoeffs = null;
            TsqSpectrumCoeffs = null;
            TtestSamples = null;
        }

        /// <summary>
        /// The VERSION entry of the pretreatment record comes from this value.
        /// </summary>
        public String GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return Resources.emsc_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
        #endregion
    }
}
