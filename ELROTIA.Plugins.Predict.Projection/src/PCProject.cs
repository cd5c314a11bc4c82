/*
 * Projects a new X matrix onto an existing PCA or PLS model through native routines in
 * corenumeric.dll, then builds a result tree that pairs each model matrix with its projected
 * counterpart. PCProject.Predict shows the frmProject dialog. It can re-apply the model's
 * registered pretreatments, trims X by keepouts or a column range, and hands it to
 * ProjectionWrapper.projection. projection converts the model's weights, means, loadings and
 * scores to TMatrix form and runs PROJ_Init, PROJ_SetLoadings and PROJ_Project. It then reads
 * results back through the PROJ_Get* calls, which take only output buffers and so read state the
 * native side keeps from that projection. PROJ_ComputeResiduals has to run before the residual
 * getters, and every getter has to come after a successful PROJ_Project.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using ELROTIA.Plugins.Predict.Properties;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Predict
{
    /// <summary>
    /// Wraps the native projection routines and turns their output buffers into read-only,
    /// header-labelled IMatrix objects grouped under a single IResult.
    /// </summary>
    public class ProjectionWrapper
    {
        private IApplication app;
        [DllImport("corenumeric.dll", EntryPoint = "PCA_Project")]
        private static extern int PCA_Project(TMatrix X, TMatrix Means, TMatrix Scores, TMatrix Loads, TMatrix Project, TMatrix Tsquare, uint center, uint pcs);
        [DllImport("corenumeric.dll", EntryPoint = "PLS_Project")]
        private static extern int PLS_Project(TMatrix X, TMatrix Means, TMatrix Scores, TMatrix Loads, TMatrix Rotation, TMatrix Project, TMatrix Tsq, uint center, uint pcs);

        /// <summary>
        /// Prepares the native projection state; projection treats a return of 0 as success and
        /// otherwise skips the projection.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "PROJ_Init")]
        private static extern int PROJ_Init();

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_Terminate")]
        private static extern int PROJ_Terminate();

        /// <summary>
        /// usepcs receives the requested component count and center receives the model's "center"
        /// metadata. Loadings receives the loading weights for PLS and the loadings for PCA, while
        /// Scores holds the calibration scores.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "PROJ_Project")]
        private static extern int PROJ_Project(TMatrix X,
                                                TMatrix wgts,
                                                TMatrix XMean,
                                                TMatrix Loadings,
                                                TMatrix Scores,
                                                int usepcs,
                                                int center);


        /// <summary>
        /// For PLS this receives the loading weights and the loadings; for PCA both arguments are
        /// the same loadings matrix.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "PROJ_SetLoadings")]
        private static extern int PROJ_SetLoadings(TMatrix loadWts, TMatrix loads);

        /// <summary>
        /// Fills a caller-allocated buffer; projection sizes it as new samples × pc.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetScores")]
        private static extern int PROJ_GetScores(TMatrix scores);

        /// <summary>
        /// Must run after PROJ_Project and before any of the residual getters below, which read
        /// what it computes.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "PROJ_ComputeResiduals")]
        private static extern int PROJ_ComputeResiduals();

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetResiduals")]
        private static extern int PROJ_GetResiduals(TMatrix res);

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetCalibrationSampleResiduals")]
        private static extern int PROJ_GetCalibrationSampleResiduals(TMatrix res);

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetCalibrationVariableResiduals")]
        private static extern int PROJ_GetCalibrationVariableResiduals(TMatrix res);

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetTotalResiduals")]
        private static extern int PROJ_GetTotalResiduals(TMatrix res);

        /// <summary>
        /// Fills both buffers in one call: sample leverage sized samples × pc and variable leverage
        /// sized pc × variables.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetLeverages")]
        private static extern int PROJ_GetLeverages(TMatrix SLev, TMatrix VLev);

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetHotellingTSquare")]
        private static extern int PROJ_GetHotellingTSquare(TMatrix Hotellings);

        [DllImport("corenumeric.dll", EntryPoint = "PROJ_GetCorrelationLoadings")]
        private static extern int PROJ_GetCorrelationLoadings(TMatrix Corr);

        /// <summary>
        /// Rewrites the given matrix in place; ResToExplVar relies on this and wraps the same
        /// buffer afterwards.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "restoexplvar")]
        private static extern int restoexplvar(TMatrix matrix);

        [DllImport("corenumeric.dll", EntryPoint = "restoexplsam")]
        private static extern int restoexplsam(TMatrix matrix);

        /// <summary>
        /// Fills a 6 × numPCs buffer; projection labels the six rows with significance levels from
        /// 0.1% to 25%.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "calculateHotellingT2Limits")]
        private static extern int calculateHotellingT2Limits(uint numSams, uint numPCs, TMatrix limits);

        /// <summary>
        /// Converts a per-sample residual matrix to explained variance. It does this by letting
        /// restoexplsam overwrite the converted buffer in place, then wraps that buffer as a
        /// read-only REAL matrix that keeps the input's row and column headers.
        /// </summary>
        public IMatrix ResToExplSam(IMatrix resMatrix)
        {
            TMatrix m = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplsam(m);

            IMatrix retVal = Matrix.ConvertTMatrixToIMatrix(m);
            retVal.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, retVal);
            Matrix.CopyRowHeaders(resMatrix, retVal);
            retVal.SetDataType(DataType.REAL);
            return retVal;
        }

        /// <summary>
        /// Per-variable counterpart of ResToExplSam, going through restoexplvar. projection uses it
        /// for both the total and the per-variable projected residuals.
        /// </summary>
        public IMatrix ResToExplVar(IMatrix resMatrix)
        {
            TMatrix m = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplvar(m);

            IMatrix retVal = Matrix.ConvertTMatrixToIMatrix(m);
            retVal.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, retVal);
            Matrix.CopyRowHeaders(resMatrix, retVal);
            retVal.SetDataType(DataType.REAL);
            return retVal;
        }

        public ProjectionWrapper(string path, IApplication application)
        {
            app = application;             
        }

         /// <summary>
         /// Projects X onto the first pc components of model and returns a new result, or null when
         /// PROJ_Init or PROJ_Project returns nonzero. When the model's "unsfile" metadata is
         /// "true", unscModelVarKeepout removes columns from the weights, means, loadings and
         /// loading weights, and unscModelSampKeepout removes rows from the scores.
         /// </summary>
         public IResult projection(IResult model, IMatrix X, int pc, string unscModelVarKeepout,
            string unscModelSampKeepout)
        {          
            // The "center" value read next goes through Convert.ToInt16, so missing metadata gives
            // 0 and a non-numeric string throws.
            TMatrix xMat = Matrix.ConvertIMatrixToTMatrix(X);

            //center
            int center = Convert.ToInt16(model.GetMetadata("center"));
           
            //wts
            IMatrix wts = model.GetMatrix("xweights");

            // The keepout goes on dimension 1, so whole variables (columns) are dropped. The
            // matrix is then rebuilt without them, and the means, loadings and loading weights
            // below get the same treatment from the same keepout string.
            if (model.GetMetadata("unsfile") == "true") // check for unscrambled file
            {
                wts.AddKeepOut(unscModelVarKeepout, 1, false);
                wts = wts.GetMatrixWithoutKeepouts();
            }

            TMatrix wtMat = Matrix.ConvertIMatrixToTMatrix(wts);

            //means
            IMatrix means = model.GetMatrix("xmeans");

            if (model.GetMetadata("unsfile") != null &&
                model.GetMetadata("unsfile") == "true") // check for unscrambled file
            {
                means.AddKeepOut(unscModelVarKeepout, 1, false);
                means = means.GetMatrixWithoutKeepouts();
            }

            TMatrix meanMat = Matrix.ConvertIMatrixToTMatrix(means);

            //xloadings
            IMatrix loads = model.GetMatrix("xloadings");
            if (model.GetMetadata("unsfile") != null &&
                model.GetMetadata("unsfile") == "true") // check for unscrambled file
            {
                loads.AddKeepOut(unscModelVarKeepout, 1, false);
                loads = loads.GetMatrixWithoutKeepouts();
            }

            TMatrix loadMat = Matrix.ConvertIMatrixToTMatrix(loads);

            //scores
            IMatrix scores = model.GetMatrix("scores");

            if (model.GetMetadata("unsfile") != null &&
                model.GetMetadata("unsfile") == "true") // check for unscrambled file
            {
                // Scores hold one row per calibration sample, so the sample keepout goes on
                // dimension 0 (rows) rather than on columns.
                scores.AddKeepOut(unscModelSampKeepout, 0, false);
                scores = scores.GetMatrixWithoutKeepouts();
            }

            TMatrix scrMat = Matrix.ConvertIMatrixToTMatrix(scores);

            //we make sure to apply the correct project function depending on the 
            //type of model being used
            string modeltype = model.GetMetadata("modeltype");
            

            //we create a projection model based is it is a pca or pls model
            int ret = PROJ_Init();
            // Stays null unless both native calls succeed, which is what Predict checks to detect
            // failure.
            IResult proj = null;
            if (ret == 0)
            {
                // String.Compare is exact and case-sensitive, so only "pls" takes this branch;
                // "PLS", any other value or a null model type all go the PCA way.
                if (String.Compare(modeltype, "pls") == 0)
                {
                    IMatrix rots = model.GetMatrix("loadingweights");

                    if (model.GetMetadata("unsfile") != null &&
                        model.GetMetadata("unsfile") == "true") // check for unscrambled file
                    {
                        rots.AddKeepOut(unscModelVarKeepout, 1, false);
                        rots = rots.GetMatrixWithoutKeepouts();
                    }

                    TMatrix rotmat = Matrix.ConvertIMatrixToTMatrix(rots);
                    // The PLS loading weights become the rotation used by the projection. The same
                    // rotation matrix is then passed as the Loadings argument of PROJ_Project.
                    PROJ_SetLoadings(rotmat, loadMat);
                    if (model.GetMetadata("unsfile") != null &&
                        model.GetMetadata("unsfile") == "true") // check for unscrambled file
                    {
                        ret = PROJ_Project(xMat, wtMat, meanMat, rotmat, scrMat, pc, center);
                    }
                    else
                    {
                        ret = PROJ_Project(xMat, wtMat, meanMat, rotmat, scrMat, pc, center);
                    }
                }
                else
                {
                    // PCA has no separate rotation, so the loadings fill both slots here and in
                    // PROJ_Project.
                    PROJ_SetLoadings(loadMat, loadMat);
                    ret = PROJ_Project(xMat, wtMat, meanMat, loadMat, scrMat, pc, center);
                }
            }

            // A nonzero return from PROJ_Init or PROJ_Project skips the whole result tree and the
            // method returns null. PCProject.Predict then returns null as well.
            if (ret == 0) //then transfer to IMatrix and build result
            {
                // The title comes from the model type, e.g. "pca" gives "PCA Projection".
                string modeltitle = model.GetMetadata("modeltype").ToUpper();
                modeltitle += " Projection";
                proj = new Result(modeltitle);
                
                proj.SetMetadata("center", Convert.ToString(center));
                // maxpcs records the component count actually projected, which sets the width of
                // the projected matrices below.
                proj.SetMetadata("maxpcs", Convert.ToString(pc));
                proj.SetMetadata("creator", "ELROTIA.Plugins.Predict.PCProject");

                //other metadata to copy 
                proj.SetMetadata("modeltype", "projection");
                proj.SetMetadata("viewer", "projectionviewer");

                //set the root node for the results
                proj.GetRootNode().Item = proj;

                // "Raw data" groups a clone of the model's calibration x and a clone of the new X,
                // renamed to "X New"/"xnew" so the two are told apart.
                Node inputnode = new Node();
                inputnode.Name = "Raw data";
                inputnode.Item = null;

                inputnode.Children = new List<Node>();
                Node tmpnode = new Node(model.GetMatrix("x").Clone(true));
                inputnode.Children.Add(tmpnode);

                proj.AddChildNode(proj.GetRootNode(), inputnode);

                //the original X that was used
                IMatrix tmpmat = X.Clone(true);
                tmpmat.SetName("X New","xnew");
                tmpnode = new Node(tmpmat);
                inputnode.Children.Add(tmpnode);

                Node outnode = new Node();
                outnode.Name = "Outputs";
                outnode.Item = null;

                outnode.Children = new List<Node>();

                //projected model params
                proj.AddChildNode( proj.GetRootNode(), outnode);
                // The Outputs node alternates each model matrix with its projected counterpart:
                // loadings, scores, projected scores, model T², projected T², T² limits, sample
                // leverage, projected sample leverage, variable leverage and correlation loadings.
                tmpnode = new Node(model.GetMatrix("xloadings").Clone());
                outnode.Children.Add(tmpnode);

                tmpnode = new Node(model.GetMatrix("scores").Clone(true));
                outnode.Children.Add(tmpnode);


                // The native side writes into this buffer, so it must be allocated with X's row
                // count and pc columns before PROJ_GetScores is called.
                TMatrix scoresProj = Matrix.AllocateTMatrix(X.GetSize(0), pc);
                PROJ_GetScores(scoresProj);
                IMatrix scoresProjMat = Matrix.ConvertTMatrixToIMatrix(scoresProj);
                scoresProjMat.SetName("Projected Scores", "xscoresproj");
                Matrix.CopyRowHeaders(X, scoresProjMat);
                // Columns are labelled by component. PLS matrices pass the "Factor-" prefix to
                // AddColHeaders, and PCA ones use the default labels, a pattern repeated for each
                // projected matrix below.
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(scoresProjMat, false, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(scoresProjMat, false);
                }
            
                scoresProjMat.SetEditable(false);

                tmpnode = new Node(scoresProjMat.Clone(true));
                outnode.Children.Add(tmpnode);

                tmpnode = new Node(model.GetMatrix("hotellingt2").Clone(true));
                outnode.Children.Add(tmpnode);

                 //Hotelling's T2

                IMatrix hotellingsTProjMat;
                // Same shape as the projected scores, new samples × pc, and row headers are copied
                // from X.
                TMatrix hotellingsTProj = Matrix.AllocateTMatrix(X.GetSize(0), pc);
                PROJ_GetHotellingTSquare(hotellingsTProj);
                hotellingsTProjMat = Matrix.ConvertTMatrixToIMatrix(hotellingsTProj);
                hotellingsTProjMat.SetName("Projected Hotelling's T²", "hotellingt2proj");
                hotellingsTProjMat.SetEditable(false);
                Matrix.CopyRowHeaders(X, hotellingsTProjMat);

                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(hotellingsTProjMat, false, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(hotellingsTProjMat, false);
                }
                hotellingsTProjMat.SetDataType(DataType.REAL);
                
                tmpnode = new Node(hotellingsTProjMat.Clone(true));
                outnode.Children.Add(tmpnode);


                //calculate the hotelling T2 limits
                IMatrix limsTprojMat;
                // Six rows, one per significance level labelled below, and one column per
                // component; for pc = 3 the buffer is 6 × 3.
                TMatrix limsTproj = Matrix.AllocateTMatrix(6, pc);
                // The limits are computed from the calibration sample count and pc, not from the
                // number of new samples.
                calculateHotellingT2Limits((uint)scores.GetSize(0), (uint)pc, limsTproj);
                limsTprojMat = Matrix.ConvertTMatrixToIMatrix(limsTproj);
                limsTprojMat.SetName("Hotelling's T² limits", "hotellingt2lim");
                limsTprojMat.SetEditable(false);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(limsTprojMat, false, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(limsTprojMat, false);
                }

                //set the row headers manually
                object[] rowHdrs = new string[6]{"0.1%", "0.5%", "1%", "5%", "10%", "25%"};
                // Dimension 0 takes the six significance labels as row headers, in the same order
                // as the rows calculateHotellingT2Limits fills.
                limsTprojMat.SetHeaders(0, 0, rowHdrs);
                limsTprojMat.SetDataType(DataType.REAL);

                tmpnode = new Node(limsTprojMat.Clone(true));
                outnode.Children.Add(tmpnode);

                // transfer lev data to results
                TMatrix lev_src = Matrix.AllocateTMatrix(X.GetSize(0), pc);
                IMatrix lev_src_matrix;

                TMatrix lev_var = Matrix.AllocateTMatrix(pc, X.GetSize(1));
                IMatrix lev_var_matrix;

                // include the original sample leverage
                tmpnode = new Node(model.GetMatrix("sampleleverage").Clone(true));
                outnode.Children.Add(tmpnode);

                // get leverage for the projected model
                PROJ_GetLeverages(lev_src, lev_var);
                // Rows line up with X's samples, so X's row headers are copied; the variable
                // leverage below takes X's column headers instead.
                lev_src_matrix = Matrix.ConvertTMatrixToIMatrix(lev_src);
                lev_src_matrix.SetName("Sample Leverage Projected", "sampleleverageproj");
                lev_src_matrix.SetEditable(false);
                Matrix.CopyRowHeaders(X, lev_src_matrix);

                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(lev_src_matrix, false, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(lev_src_matrix, false);
                }

                lev_src_matrix.SetDataType(DataType.REAL);
                tmpnode = new Node(lev_src_matrix);
                outnode.Children.Add(tmpnode);

                lev_var_matrix = Matrix.ConvertTMatrixToIMatrix(lev_var);
                lev_var_matrix.SetName("Variable Leverage", "variableleverage");
                lev_var_matrix.SetEditable(false);
                Matrix.CopyColumnHeaders(X, lev_var_matrix);

                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddRowHeaders(lev_var_matrix, false, "Factor-");
                }
                else
                {
                    Matrix.AddRowHeaders(lev_var_matrix, false);
                }
                lev_var_matrix.SetDataType(DataType.REAL);
                tmpnode = new Node(lev_var_matrix.Clone(true));
                outnode.Children.Add(tmpnode);

                // get Cum correlation loadings
                //Corr
                IMatrix corr_matrix;
                // Correlation loadings share the variable leverage layout, pc rows by X's columns,
                // so X's column headers fit and the rows get component labels.
                TMatrix corr = Matrix.AllocateTMatrix(pc, X.GetSize(1));
                corr.id = 13;
                PROJ_GetCorrelationLoadings(corr);
                corr_matrix = Matrix.ConvertTMatrixToIMatrix(corr);
                corr_matrix.SetName("X Correlation Loadings", "xcorrelation");
                corr_matrix.SetEditable(false);
                Matrix.CopyColumnHeaders(X, corr_matrix);

                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddRowHeaders(corr_matrix, false, "Factor-");
                }
                else
                {
                    Matrix.AddRowHeaders(corr_matrix, false);    
                }
                tmpnode = new Node(corr_matrix.Clone(true));
                outnode.Children.Add(tmpnode);

                // validation residuals
                //residuals
                IMatrix res_matrix;
                // Three-dimensional buffer of new samples × variables × (pc + 1); for pc = 2 it
                // holds three slices.
                TMatrix res = Matrix.AllocateTMatrix(X.GetSize(0), X.GetSize(1), pc+1);
                res.id = 14;

                //res total
                IMatrix res_tot_matrix;
                // The total and per-variable and per-sample residual buffers also use pc + 1 along
                // the component axis; for pc = 2, res_calvar is 3 × variables and res_calsam is
                // samples × 3.
                TMatrix res_tot = Matrix.AllocateTMatrix(pc+1, 1);
                res_tot.id = 15;

                // calval
                //res var
                IMatrix res_calvar_matrix;
                TMatrix res_calvar = Matrix.AllocateTMatrix(pc + 1, X.GetSize(1));
                res_calvar.id = 17;

                //res sam
                IMatrix res_calsam_matrix;
                TMatrix res_calsam = Matrix.AllocateTMatrix(X.GetSize(0), pc + 1);
                res_calsam.id = 19;

                // Validation Outputs follows the same pairing as Outputs: each model residual or
                // explained-variance matrix comes first, then the projected one if there is one.
                Node valnode = new Node();
                valnode.Name = "Validation Outputs";
                valnode.Item = null;

                valnode.Children = new List<Node>();
                proj.AddChildNode(proj.GetRootNode(), valnode);
               
                // Fills the native residual state that all four PROJ_Get*Residuals calls below
                // read, so it must stay ahead of them.
                ret = PROJ_ComputeResiduals();
                tmpnode = new Node(model.GetMatrix("xresiduals").Clone(true));
                valnode.Children.Add(tmpnode);

                PROJ_GetResiduals(res);
                // This is the only conversion called with the extra true argument, and it is the
                // one made from the three-dimensional residual buffer.
                res_matrix = Matrix.ConvertTMatrixToIMatrix(res, true);
                res_matrix.SetName("Projected X Residuals", "xresidualsproj");
                res_matrix.SetEditable(false);
                Matrix.CopyColumnHeaders(X, res_matrix);
                Matrix.CopyRowHeaders(X, res_matrix);
                tmpnode = new Node(res_matrix.Clone(true));
                
                valnode.Children.Add(tmpnode);

                //total original mat
                tmpnode = new Node(model.GetMatrix("resxtot").Clone(true));
                valnode.Children.Add(tmpnode);

                PROJ_GetTotalResiduals(res_tot);
                res_tot_matrix = Matrix.ConvertTMatrixToIMatrix(res_tot);
                res_tot_matrix.SetName("Projected X Total Residuals", "resxtotproj");
                res_tot_matrix.SetEditable(false);
                // Row headers here are made with true, unlike the pc-row matrices above, and this
                // also holds for the per-variable and per-sample residuals that follow.
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddRowHeaders(res_tot_matrix, true, "Factor-");
                }
                else
                {
                    Matrix.AddRowHeaders(res_tot_matrix, true);
                }
                string[] colHdrs = new string[1] { "Calibration" };
                // Dimension 1 sets the column header here, where the limits matrix used dimension
                // 0 for its row headers.
                res_tot_matrix.SetHeaders(1, 0, colHdrs);
                tmpnode = new Node(res_tot_matrix.Clone(true));
                
                valnode.Children.Add(tmpnode);

                //X calvar
                tmpnode = new Node(model.GetMatrix("resxcalvar").Clone(true));
                valnode.Children.Add(tmpnode);

                // Rows are component counts and columns are X's variables, so column headers come
                // from X.
                PROJ_GetCalibrationVariableResiduals(res_calvar);
                res_calvar_matrix = Matrix.ConvertTMatrixToIMatrix(res_calvar);
                res_calvar_matrix.SetName("Projected X Variable Residuals", "resxcalvarproj");
                res_calvar_matrix.SetEditable(false);
                Matrix.CopyColumnHeaders(X, res_calvar_matrix);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddRowHeaders(res_calvar_matrix, true, "Factor-");
                }
                else
                {
                    Matrix.AddRowHeaders(res_calvar_matrix, true);
                }

                tmpnode = new Node(res_calvar_matrix.Clone(true));                
                valnode.Children.Add(tmpnode);

                //X valvar
                tmpnode = new Node(model.GetMatrix("resxvalvar").Clone(true));
                valnode.Children.Add(tmpnode);

                //X calsam
                tmpnode = new Node(model.GetMatrix("resxcalsamp").Clone(true));
                valnode.Children.Add(tmpnode);

                // Rows are X's samples and columns are component counts, so row headers come from
                // X.
                PROJ_GetCalibrationSampleResiduals(res_calsam);
                res_calsam_matrix = Matrix.ConvertTMatrixToIMatrix(res_calsam);
                res_calsam_matrix.SetName("Projected X Sample Residuals", "resxcalsampproj");
                res_calsam_matrix.SetEditable(false);
                Matrix.CopyRowHeaders(X, res_calsam_matrix);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(res_calsam_matrix, true, "Factor");
                }
                else
                {
                    Matrix.AddColHeaders(res_calsam_matrix, true);
                }
                tmpnode = new Node(res_calsam_matrix.Clone(true));
                valnode.Children.Add(tmpnode);

                //X valsam
                tmpnode = new Node(model.GetMatrix("resxvalsamp").Clone(true));
                valnode.Children.Add(tmpnode);

                //X explained var org mats
                //er x total
                tmpnode = new Node(model.GetMatrix("expxtotal").Clone(true));
                valnode.Children.Add(tmpnode);

                // Explained variance is derived from the projected total residuals through
                // ResToExplVar, which keeps their headers.
                IMatrix outMat = this.ResToExplVar(res_tot_matrix);
                outMat.SetName("Projected Explained X Total Variance", "expxtotalproj");
                tmpnode = new Node(outMat.Clone(true));
                valnode.Children.Add(tmpnode);

                //er x calvar
                tmpnode = new Node(model.GetMatrix("expxcalvar").Clone(true));
                valnode.Children.Add(tmpnode);

                // The per-variable explained variance also goes through ResToExplVar, taking the
                // projected per-variable residuals as input.
                outMat = this.ResToExplVar(res_calvar_matrix);
                outMat.SetName("Projected Explained X Variable Variance", "expxcalvarproj");
                tmpnode = new Node(outMat.Clone(true));
                valnode.Children.Add(tmpnode);

                //er x valvar
                tmpnode = new Node(model.GetMatrix("expxvalvar").Clone(true));
                valnode.Children.Add(tmpnode);

                //er x calsam
                tmpnode = new Node(model.GetMatrix("expxcalsamp").Clone(true));
                valnode.Children.Add(tmpnode);

                // The per-sample residuals take the sample variant, so ResToExplSam is used
                // instead of ResToExplVar.
                outMat = this.ResToExplSam(res_calsam_matrix);
                outMat.SetName("Projected Explained X Sample Variance", "expxcalsampproj");
                tmpnode = new Node(outMat.Clone(true));
                valnode.Children.Add(tmpnode);

                //er x valsam
                tmpnode = new Node(model.GetMatrix("expxvalsamp").Clone(true));
                valnode.Children.Add(tmpnode);

                proj.SetMetadata("viewer", "projectionviewer");            

            }
            return proj;
        }
    }

    /// <summary>
    /// Plugin entry point that the host application drives through Initialize, Activate and
    /// Predict.
    /// </summary>
    public class PCProject : IPlugin, IPredict
    {
        private IApplication app;

        #region Iplugin interface

        /// <summary>
        /// Returns null when the dialog is cancelled, when pretreatment fails or when the
        /// projection fails. The dialog's values are all read inside the using block, before it is
        /// disposed.
        /// </summary>
        public IResult Predict(Dictionary<string, string> parameter)
        {
            using (frmProject dlg = new frmProject(app))
            {

                DialogResult result = dlg.ShowDialog();

                if (result == DialogResult.OK)
                {
                    // The wait cursor and status text are shown before the projection work starts.
                    Cursor.Current = Cursors.WaitCursor;
                    app.SetStatusBarText("Performing projection on data, please wait...", 0);
                    app.Refresh();
                
                    // pretreatment stuff for when model pretreatments were registered with the model   
                    bool pretreated = dlg.IsPretreatmentApplied;
                    string sXKO = dlg.XKeepOut;
                    string sRetVars = dlg.XRange;
                    string modeltype = dlg.UsedModelType;
                    IResult model = dlg.Model;
                    // A clone is taken so the keepouts and pretreatment below don't touch the
                    // matrix selected in the dialog.
                    IMatrix matXused = dlg.SelectedX.Clone();

                    if (pretreated)
                    {
                        // build new parm dictionary from metadata
                        Dictionary<string, string> parms = new Dictionary<string, string>();
                        // Only keys starting with "numpretreat", "pretreatment" or
                        // "pretreatregistered" are copied, compared with the current culture and
                        // ignoring case. That way ApplyPretreatment gets only the pretreatment
                        // settings stored with the model.
                        Dictionary<string, string> metadict = model.GetAllMetadata();
                        foreach (string key in metadict.Keys)
                        {
                            if (key.StartsWith("numpretreat", StringComparison.CurrentCultureIgnoreCase)
                                || key.StartsWith("pretreatment", StringComparison.CurrentCultureIgnoreCase)
                                || key.StartsWith("pretreatregistered", StringComparison.CurrentCultureIgnoreCase))
                            {
                                parms.Add(key, metadict[key]);
                            }
                        }

                        IResult result_ = matXused.ApplyPretreatment(parms, app);
                        // The pretreated matrix replaces the copy only when the result's root item
                        // is a matrix; otherwise the copy is dropped and the failure check below
                        // returns null.
                        if (result_ != null && result_.GetRootNode().Item is IMatrix)
                            matXused = (IMatrix)result_.GetRootNode().Item;
                        else
                            matXused = null;

                        // make sure transform was successful
                        if (matXused == null || matXused.GetMetadata("type") == "warnings")
                        {
                            app.SetStatusBarTextBlink("Failed to apply autopretreatment", 0);
                            return null;  // return if no transformed matrix result of x pretreat
                        }

                    }

                    // apply keepouts to selected x not predicted (sampleset keepouts go in the plugin)
                    if (pretreated)
                    {
                        // After pretreatment the column keepout is only marked, not removed. The
                        // column range below, applied with GetAsMatrix(true), decides which
                        // columns go on to the projection.
                        if (sXKO != string.Empty)
                            matXused.AddKeepOut(sXKO, 1, false);  // add column keepouts for new pretreated x

                        if (sRetVars != string.Empty)
                        {
                            // Builds a matrix holding just the variables listed in XRange,
                            // replacing the pretreated matrix.
                            MatrixColumnRange mcrange = new MatrixColumnRange();
                            mcrange.Range = sRetVars;
                            mcrange.Matrix = matXused;
                            matXused = mcrange.GetAsMatrix(true); // use selected range vars only
                        }
                    }
                    else
                    {
                        // no pretreatment so we don't need to worry about K.O rangs and just copy keepouts
                        if (sXKO != string.Empty)
                        {
                            // Without pretreatment there is no range to apply, so the kept-out
                            // columns are removed right away.
                            matXused.AddKeepOut(sXKO, 1, false);
                            matXused = Matrix.GetMatrixWithoutKeepOut(matXused);  // remove autopretreat KOED vars here
                        }
                    }

                    
                    ProjectionWrapper proj_wrapper;
                    IResult proj;

                    proj_wrapper = new ProjectionWrapper(app.GetPath(), app);
                    // NumComps from the dialog becomes pc, which sizes every projected buffer in
                    // projection.
                    proj = proj_wrapper.projection(model, matXused, dlg.NumComps, dlg.unscModelVarKeepout,
                        dlg.unscModelSampKeepout);    
                    if (proj == null)
                        return null;
                    // Records the dialog's model type, because the result's own "modeltype"
                    // metadata is overwritten with "projection".
                    proj.SetMetadata("usedmodeltype", modeltype);

                    app.SetStatusBarText("Performing projection on data, please wait...", 0);
                    app.Refresh();

                    // An audit entry is written only after a non-null projection result.
                    app.Audit("Performed Projection");
                    
                    return proj;
                }
            }

            return null;
        }

        public string GetShortName()
        {
            return "PCA/PLS projection";
        }

        public string GetDescription()
        {
            return "Projects samples to model score space";
        }

        public string GetMenuText()
        {
            return "&Projection...";
        }

        public string GetHintText()
        {
            return "Project samples to model score space";
        }

        /// <summary>
        /// Predict uses the application stored here for the dialog, status bar and auditing, so
        /// Initialize has to be called first.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return Resources.pca_proj_16;
        }

        /// <summary>
        /// Always reports success; this plugin has no activation condition.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion
    }
}
