/*
 * Builds the matrix that the scatter plot's numerical grid shows, choosing its layout from the
 * plot-type flags, the combo-box selections and the toolbar check states. SetNumericalGridData
 * first makes sure a grid exists, then walks an else-if chain of plot-type flags, and the first
 * flag that is set picks the branch. That branch either stacks wrapped views of existing matrices
 * in a VirtualMatrix, or copies values into a new Matrix with headers, then hands the result to
 * the grid through IMatrixViewer.SetMatrix and returns. The base FlexScatterPlot implementation
 * runs only when no flag is set and the plot is neither InlierVsHotT2 nor a Scores/Loadings plot
 * with stability shown. The branches read state shared with the rest of the class (xMatrix,
 * yMatrix, matList, xArr1/yArr1, xArr2/yArr2 and others), so that state must be filled before this
 * is called; the scatter-effects branch also replaces yMatrix.
 */
using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Subclassed FlexScatterPlot so we can customize the imatrix that we attach to the grid
    /// (instead of attaching the raw x and y matrices).
    /// </summary>
    public partial class CustomScatterPlot : ELROTIA.Plugins.MatrixViewer.FlexScatterPlot
    {
        #region Methods
        /// <summary>
        /// Takes no arguments; every input is instance state. Each branch makes at most one
        /// SetMatrix call, so the grid shows the matrix of the first matching flag only. Because
        /// the flags are tested in a fixed order, if several are set, only the earliest in the
        /// chain has any effect.
        /// </summary>
        public override void SetNumericalGridData()
        {
            // Creates the grid on first use. Later branches still test grid before using it, and
            // the branches that do not test it rely on this call having produced one.
            if (grid == null)
                CreateNumericalGrid();
            // These four influence plot types share one layout: a wrapped view of xMatrix stacked
            // with a wrapped view of yMatrix.
            if (plotTypeInfluence || plotTypeXYRelationOutliers || plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes)
            {
                // Both combo boxes must have items because their selections build the wrapper
                // text. If either is empty, the method ends and the grid keeps whatever matrix it
                // already had.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    // The parts go into the VirtualMatrix in the order they are added, x first and
                    // then y. The one-based selection text is SelectedIndex + 1, so index 2
                    // becomes "3".
                    VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);

                    // Create the wrapped matrices for x and y and add them
                    MatrixTransWrapper xw = new MatrixTransWrapper(xMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                    MatrixTransWrapper yw = new MatrixTransWrapper(yMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                    vMat.AddMatrix(xw);
                    vMat.AddMatrix(yw);
                    ((IMatrixViewer)grid).SetMatrix(vMat);
                    return;
                }
            }
            else if (plotTypeXYInfluence)
            {
                // XY influence uses the same guard and the same x-then-y layout as the influence
                // types above.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);

                    // Create the wrapped matrices for x and y and add them
                    MatrixTransWrapper xw = new MatrixTransWrapper(xMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                    MatrixTransWrapper yw = new MatrixTransWrapper(yMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                    vMat.AddMatrix(xw);
                    vMat.AddMatrix(yw);
                    ((IMatrixViewer)grid).SetMatrix(vMat);
                    return;
                }
            }
            else if (plotTypeScatterEffects)
            {
                string hDir;
                // With a custom range, or with nothing selected (SelectedIndex -1), the navigate
                // box's text is passed on as typed. Otherwise it becomes the one-based index, so
                // index 2 gives "3".
                if (customRange || cmbNavigate.SelectedIndex == -1)
                {
                    hDir = cmbNavigate.Text;
                }
                else
                {
                    hDir = (cmbNavigate.SelectedIndex + 1).ToString();
                }
                // "ALL" overrides both cases with a range over every column of yScatterMatrix
                // dimension 1, so a size of 5 gives "1-5".
                if (cmbNavigate.Text == "ALL")
                    hDir = "1-" + yScatterMatrix.GetSize(1);

                // Replaces the yMatrix field with a view over the navigated columns, so any other
                // code of the class that reads yMatrix later gets this wrapper instead of the
                // matrix it held before.
                yMatrix = new MatrixTransWrapper(yScatterMatrix, null, hDir);

                VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);

                // The count comes from the new wrapper's dimension 1, so it follows the navigate
                // selection rather than the full yScatterMatrix.
                long numCols = yMatrix.GetSize(1);

                // Pairs xMatrix with each column of the wrapped yMatrix. With 3 columns the grid
                // gets six parts: x, y column 1, x, y column 2, x, y column 3. The j + 1 text goes
                // to a wrapper built around the wrapper from above, not around yScatterMatrix.
                for (int j = 0; j < numCols; j++)
                {
                    // Create the wrapped matrices for x and y and add them
                    vMat.AddMatrix(xMatrix);
                    vMat.AddMatrix(new MatrixTransWrapper(yMatrix, null, (j + 1).ToString()));
                }
                ((IMatrixViewer)grid).SetMatrix(vMat);
                return;
            }
            else if (plotTypeLPLS)
            {
                // Besides the combos and the grid, this needs a non-null, non-empty matList.
                // Otherwise the method ends without changing the grid.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null && matList != null && matList.Count > 0)
                {
                    VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);

                    //  Sort by number of variables / sample - the one with the most should be at
                    //  the top.
                    IMatrix one = matList[0];
                    // Finds the matrix with the largest dimension 0. The strict < keeps the first
                    // of equal sizes, so sizes 4, 7, 7 pick index 1.
                    long size = matList[0].GetSize(0);
                    for (int i = 1; i < matList.Count; i++)
                    {
                        IMatrix two = matList[i];
                        if (size < two.GetSize(0))
                        {
                            size = two.GetSize(0);
                            one = two;
                        }
                    }
                    
                    // Records the position so the list can be restored, and removes the largest
                    // matrix so the loop below does not add it a second time.
                    int idx = matList.IndexOf(one);
                    matList.Remove(one);
                    // Both combo selections are joined one-based, so X index 0 and Y index 2 give
                    // "1,3". The largest matrix goes first, and the rest follow in list order.
                    MatrixTransWrapper firstSubMat = new MatrixTransWrapper(one, null, (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString());
                    vMat.AddMatrix(firstSubMat);

                    foreach (IMatrix subMat in matList)
                    {
                        MatrixTransWrapper wmat = new MatrixTransWrapper(subMat, null, (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString());
                        vMat.AddMatrix(wmat);
                    }

                    // Putting the matrix back at its old index restores matList's original order
                    // for the rest of the class.
                    matList.Insert(idx, one);

                    // The VirtualMatrix gets a fixed display name for this plot.
                    vMat.SetName("Correlation loadings from L-PLS regression");

                    ((IMatrixViewer)grid).SetMatrix(vMat);
                    return;
                }
            }
            else if (plotTypeCoomans)
            {
                // The table has six columns, and its row count is the larger of the two
                // dimension-0 sizes. With 10 and 8 it has 10 rows, and rows 8 and 9 of columns 0
                // to 3 are never written by the loops.
                long xCols = xMatrix.GetSize(0);
                // cmbVector1.SelectedIndex serves both as an index into matList and as a column
                // index. This requires matList to hold entries at both combo indices and both
                // combos to have a selection.
                long modelCols = matList[cmbVector1.SelectedIndex].GetSize(0);
                long maxCols = Math.Max(xCols, modelCols);

                Matrix tempMat = new Matrix("Coomans", xMatrix.GetDataType(), new long[] { maxCols, 6 });

                // Setup Coomans data to show in the grid
                for (int row = 0; row < modelCols; row++)
                {
                    // Columns 0 to 3 hold the (vector1, vector2) columns of model matrix vector1,
                    // then the same two columns of model matrix vector2. The row count comes from
                    // matList[vector1], so matList[vector2] needs at least that many rows.
                    tempMat.SetElement(matList[cmbVector1.SelectedIndex].GetElement(new long[] { row, cmbVector1.SelectedIndex }), new long[] { row, 0 });
                    tempMat.SetElement(matList[cmbVector1.SelectedIndex].GetElement(new long[] { row, cmbVector2.SelectedIndex }), new long[] { row, 1 });
                    tempMat.SetElement(matList[cmbVector2.SelectedIndex].GetElement(new long[] { row, cmbVector1.SelectedIndex }), new long[] { row, 2 });
                    tempMat.SetElement(matList[cmbVector2.SelectedIndex].GetElement(new long[] { row, cmbVector2.SelectedIndex }), new long[] { row, 3 });
                }

                for (int row = 0; row < xCols; row++)
                {
                    // Columns 4 and 5 take the vector1 and vector2 columns of si over xMatrix's
                    // rows, so si needs at least xCols rows.
                    tempMat.SetElement(si.GetElement(new long[] { row, cmbVector1.SelectedIndex }), new long[] { row, 4 });
                    tempMat.SetElement(si.GetElement(new long[] { row, cmbVector2.SelectedIndex }), new long[] { row, 5 });
                }

                // Row labels come from xMatrix's first dimension-0 header level for every row,
                // including rows filled from the model matrices.
                object[] activeHeaders = xMatrix.GetHeaders(0, 0);

                // One header level per dimension is declared before SetHeaders and SetHeader write
                // to level 0.
                tempMat.SetHeaderCount(0, 1);
                tempMat.SetHeaderCount(1, 1);
                tempMat.SetHeaders(0, 0, activeHeaders);

                // Each column is labelled with a combo item's text plus a suffix, so columns 0 and
                // 2 share one label, and so do columns 1 and 3.
                tempMat.SetHeader(1, 0, 0, cmbVector1.SelectedItem.ToString() + " (Model Samples)");
                tempMat.SetHeader(1, 0, 1, cmbVector2.SelectedItem.ToString() + " (Model Samples)");
                tempMat.SetHeader(1, 0, 2, cmbVector1.SelectedItem.ToString() + " (Model Samples)");
                tempMat.SetHeader(1, 0, 3, cmbVector2.SelectedItem.ToString() + " (Model Samples)");
                tempMat.SetHeader(1, 0, 4, cmbVector1.SelectedItem.ToString() + " (Samples)");
                tempMat.SetHeader(1, 0, 5, cmbVector2.SelectedItem.ToString() + " (Samples)");

                ((IMatrixViewer)grid).SetMatrix(tempMat);

                return;
            }
            else if (plotTypeSIvsHI)
            {
                // Only the X combo and the grid are checked here.
                if (cmbColumnX.Items.Count > 0 && grid != null)
                {
                    // Rows follow xMatrix dimension 0, so xArr1 and yArr1 must hold at least that
                    // many values.
                    long ySize = xMatrix.GetSize(0);
                    Matrix tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { ySize, 2 });

                    for (int idx = 0; idx < ySize; idx++)
                    {
                        tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                        tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                    }
                    object[] activeHeaders = xMatrix.GetHeaders(0, 0);
                    tempMat.SetHeaderCount(0, 1);
                    tempMat.SetHeaderCount(1, 1);
                    tempMat.SetHeaders(0, 0, activeHeaders);
                    // Column 0 takes its label from the X combo and column 1 from the first vector
                    // combo.
                    tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString() + " (Samples)");
                    tempMat.SetHeader(1, 0, 1, cmbVector1.SelectedItem.ToString() + " (Samples)");
                    ((IMatrixViewer)grid).SetMatrix(tempMat);
                    return;
                }
            }
            else if (plotTypeYResvsYPredDOE)
            {
                // The only guard is a non-empty vector combo, and the grid is not tested.
                if (cmbVector1.Items.Count > 0)
                {
                    int ySize = Convert.ToInt32(matrixData.GetSize(0));
                    string name = "Y-residuals vs. Y-predicted (" + cmbVector1.SelectedItem.ToString() + ")";

                    // Rows are sized by the rowCount field, and the loop uses the same bound, so
                    // xArr1 and yArr1 need at least rowCount entries. Row headers still come from
                    // matrixData.
                    Matrix tempMat = new Matrix(name, DataType.Real, new long[] { rowCount, 2 });

                    for (int idx = 0; idx < rowCount; idx++)
                    {
                        tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                        tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                    }
                    object[] activeHeaders = matrixData.GetHeaders(0, 0);
                    tempMat.SetHeaderCount(0, 1);
                    tempMat.SetHeaderCount(1, 1);
                    tempMat.SetHeaders(0, 0, activeHeaders);
                    // Column 0 holds xArr1 and column 1 holds yArr1, each with its fixed label.
                    tempMat.SetHeader(1, 0, 0, "Y-Residual");
                    tempMat.SetHeader(1, 0, 1, "Y-Predicted");

                    ((IMatrixViewer)grid).SetMatrix(tempMat);

                    return;
                }
            }
            else if (plotTypeDOEPredvsMeasured)
            {
                // Mirrors the branch above, but the guard and the title come from the Y combo.
                if (cmbColumnY.Items.Count > 0)
                {
                    int ySize = Convert.ToInt32(matrixData.GetSize(0));
                    string name = "Predicted vs. Measured (" + cmbColumnY.SelectedItem.ToString() + ")";

                    Matrix tempMat = new Matrix(name, DataType.Real, new long[] { rowCount, 2 });

                    for (int idx = 0; idx < rowCount; idx++)
                    {
                        tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                        tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                    }

                    object[] activeHeaders = matrixData.GetHeaders(0, 0);
                    tempMat.SetHeaderCount(0, 1);
                    tempMat.SetHeaderCount(1, 1);
                    tempMat.SetHeaders(0, 0, activeHeaders);
                    // Here xArr1 is labelled as the predicted values and yArr1 as the reference
                    // values.
                    tempMat.SetHeader(1, 0, 0, "Predicted Y");
                    tempMat.SetHeader(1, 0, 1, "Reference Y");
                    ((IMatrixViewer)grid).SetMatrix(tempMat);
                    return;
                }
            }
            else if (plotTypeXYLoadings)
            {
                // The xStrip and yStrip toggles decide which of xMatrix and yMatrix appear. Both
                // use the same "X,Y" one-based selection text.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    // With both toggles checked the two views are stacked, x first. With only one
                    // checked, that single wrapper is given to the grid directly, without a
                    // VirtualMatrix. With neither checked, no case matches and the grid keeps its
                    // previous matrix.
                    if (xStrip.Checked && yStrip.Checked)
                    {
                        VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);
                        vMat.AddMatrix(new MatrixTransWrapper(xMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString()));
                        vMat.AddMatrix(new MatrixTransWrapper(yMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString()));
                        ((IMatrixViewer)grid).SetMatrix(vMat);
                        return;
                    }
                    else if (xStrip.Checked && !yStrip.Checked)
                    {
                        ((IMatrixViewer)grid).SetMatrix(new MatrixTransWrapper(xMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString()));
                        return;
                    }
                    else if (yStrip.Checked && !xStrip.Checked)
                    {
                        ((IMatrixViewer)grid).SetMatrix(new MatrixTransWrapper(yMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString()));
                        return;
                    }
                }
            }
            else if (plotTypeBi)
            {
                // The biplot matrix built elsewhere in the class is shown as it is, and the combos
                // only gate this step.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    ((IMatrixViewer)grid).SetMatrix(biPlotMatrix);
                    return;
                }
            }
            else if (plotTypeyResvsScores)
            {
                // Only the X combo is tested, although the headers also read the Y combo's
                // selected item.
                if (cmbColumnX.Items.Count > 0)
                {
                    long xSize = xMatrix.GetSize(0);
                    Matrix tempMat = null;
                    // The first array pair is used only when residual is checked and explained is
                    // not. Every other combination (explained only, both, neither) uses xArr2 and
                    // yArr2.
                    if (residualStrip.Checked && !explStrip.Checked)
                    {
                        tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { xSize, 2 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        // The second column label joins the Y item text with the X item text in
                        // parentheses.
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString() + "(" + cmbColumnX.SelectedItem.ToString() + ")");

                        // Columns 0 and 1 are filled by separate loops, and both are bounded by
                        // xMatrix dimension 0, so the chosen arrays need that many entries.
                        for (int idx = 0; idx < xSize; idx++)
                        {
                            tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                        }

                        for (int idx = 0; idx < xSize; idx++)
                        {
                            tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                        }
                    }
                    else
                    {
                        tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { xSize, 2 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString() + "(" + cmbColumnX.SelectedItem.ToString() + ")");

                        for (int idx = 0; idx < xSize; idx++)
                        {
                            tempMat.SetElement(xArr2[idx], new long[] { idx, 0 });
                        }

                        for (int idx = 0; idx < xSize; idx++)
                        {
                            tempMat.SetElement(yArr2[idx], new long[] { idx, 1 });
                        }
                    }

                    ((IMatrixViewer)grid).SetMatrix(tempMat);

                    return;
                }
            }
            else if (plotTypeyResvsyPred)
            {
                // Calibration values come from xArr1 and yArr1, sized by xMatrix dimension 0.
                // Validation values come from xArr2 and yArr2, sized by yMatrix dimension 0.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    long calSize = xMatrix.GetSize(0);
                    long valSize = yMatrix.GetSize(0);
                    // The table height covers the longer set. With 20 calibration and 12
                    // validation rows it has 20 rows, and rows 12 to 19 of the validation columns
                    // are never written.
                    long maxSize = Math.Max(calSize, valSize);

                    Matrix tempMat = null;

                    //if cal and val both checked - show both
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        // Four columns hold calibration X and Y, then validation X and Y. The row
                        // labels come from xMatrix even beside the validation values.
                        tempMat = new Matrix(".", xMatrix.GetDataType(), new long[] { maxSize, 4 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 2, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 3, cmbColumnY.SelectedItem.ToString());

                        // Values are written only when exactly one of residual and explained is
                        // checked. With both or neither checked, the matrix has headers but no
                        // element is set.
                        if (residualStrip.Checked && !explStrip.Checked || !residualStrip.Checked && explStrip.Checked)
                        {
                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                            }

                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                            }

                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(xArr2[idx], new long[] { idx, 2 });
                            }

                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(yArr2[idx], new long[] { idx, 3 });
                            }
                        }
                    }
                    else if (calStrip.Checked && !valStrip.Checked)
                    {
                        // Calibration only: two columns, still maxSize rows tall, so rows past
                        // calSize stay unwritten.
                        tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { maxSize, 2 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());

                        if (residualStrip.Checked && !explStrip.Checked || !residualStrip.Checked && explStrip.Checked)
                        {
                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                            }

                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                            }
                        }
                    }
                    else if (valStrip.Checked && !calStrip.Checked)
                    {
                        // Validation only: the validation arrays fill columns 0 and 1.
                        tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { maxSize, 2 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());

                        if (residualStrip.Checked && !explStrip.Checked || !residualStrip.Checked && explStrip.Checked)
                        {
                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(xArr2[idx], new long[] { idx, 0 });
                            }

                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(yArr2[idx], new long[] { idx, 1 });
                            }
                        }
                    }
                    ((IMatrixViewer)grid).SetMatrix(tempMat);
                    return;
                }
            }
            else if (plotTypeMLRyResvsyPred)
            {
                // Builds the same table, from the same fields and with the same strip logic, as
                // the y-residuals vs y-predicted branch.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    long calSize = xMatrix.GetSize(0);
                    long valSize = yMatrix.GetSize(0);
                    long maxSize = Math.Max(calSize, valSize);

                    Matrix tempMat = null;

                    //if cal and val both checked - show both
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        tempMat = new Matrix(".", xMatrix.GetDataType(), new long[] { maxSize, 4 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 2, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 3, cmbColumnY.SelectedItem.ToString());

                        // The same exactly-one-of-two rule as above decides whether any values are
                        // copied.
                        if (residualStrip.Checked && !explStrip.Checked || !residualStrip.Checked && explStrip.Checked)
                        {
                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                            }

                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                            }

                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(xArr2[idx], new long[] { idx, 2 });
                            }

                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(yArr2[idx], new long[] { idx, 3 });
                            }
                        }
                    }
                    else if (calStrip.Checked && !valStrip.Checked)
                    {
                        tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { maxSize, 2 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());

                        if (residualStrip.Checked && !explStrip.Checked || !residualStrip.Checked && explStrip.Checked)
                        {
                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(xArr1[idx], new long[] { idx, 0 });
                            }

                            for (int idx = 0; idx < calSize; idx++)
                            {
                                tempMat.SetElement(yArr1[idx], new long[] { idx, 1 });
                            }
                        }
                    }
                    else if (valStrip.Checked && !calStrip.Checked)
                    {
                        tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { maxSize, 2 });
                        tempMat.SetHeaderCount(0, 1);
                        tempMat.SetHeaderCount(1, 1);
                        tempMat.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
                        tempMat.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
                        tempMat.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());

                        if (residualStrip.Checked && !explStrip.Checked || !residualStrip.Checked && explStrip.Checked)
                        {
                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(xArr2[idx], new long[] { idx, 0 });
                            }

                            for (int idx = 0; idx < valSize; idx++)
                            {
                                tempMat.SetElement(yArr2[idx], new long[] { idx, 1 });
                            }
                        }
                    }

                    ((IMatrixViewer)grid).SetMatrix(tempMat);
                    return;
                }
            }
            else if (plotTypePredvsMeasured)
            {
                // Stacks one-based column views of the calibration pair (xMatrix, yMatrix) and the
                // validation pair (x1Matrix, y1Matrix), with the column chosen by the Y combo. The
                // y-side wrappers also receive the X combo index, and the x-side wrappers receive
                // false.
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);

                    if (calStrip.Checked && valStrip.Checked)
                    {
                        // Only when both sets are shown is each part's dimension-1 header replaced
                        // by a single fixed label. The single-set cases keep the wrappers' own
                        // headers.
                        string[] calvalXHeaders = new string[] { "YRaw" };
                        string[] calvalYHeaders = new string[] { "YPredicted" };
                        string[] val1XHeaders = new string[] { "YRaw" };
                        string[] val1YHeaders = new string[] { "YMeasured" };

                        MatrixTransWrapper wmat1 = new MatrixTransWrapper(xMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), false);
                        wmat1.SetCustomHeaders(1, calvalXHeaders);
                        vMat.AddMatrix(wmat1);

                        MatrixTransWrapper wmat2 = new MatrixTransWrapper(yMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), cmbColumnX.SelectedIndex);
                        wmat2.SetCustomHeaders(1, calvalYHeaders);
                        vMat.AddMatrix(wmat2);

                        MatrixTransWrapper wmat3 = new MatrixTransWrapper(x1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), false);
                        wmat3.SetCustomHeaders(1, val1XHeaders);
                        vMat.AddMatrix(wmat3);

                        MatrixTransWrapper wmat4 = new MatrixTransWrapper(y1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), cmbColumnX.SelectedIndex);
                        wmat4.SetCustomHeaders(1, val1YHeaders);
                        vMat.AddMatrix(wmat4);
                    }
                    else if (calStrip.Checked && !valStrip.Checked)
                    {
                        // Calibration only: xMatrix first, then yMatrix.
                        MatrixTransWrapper wmat1 = new MatrixTransWrapper(xMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), false);
                        vMat.AddMatrix(wmat1);

                        MatrixTransWrapper wmat2 = new MatrixTransWrapper(yMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), cmbColumnX.SelectedIndex);
                        vMat.AddMatrix(wmat2);
                    }
                    else if (valStrip.Checked && !calStrip.Checked)
                    {
                        // Validation only: x1Matrix first, then y1Matrix.
                        MatrixTransWrapper wmat2 = new MatrixTransWrapper(x1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), false);
                        vMat.AddMatrix(wmat2);

                        MatrixTransWrapper wmat3 = new MatrixTransWrapper(y1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), cmbColumnX.SelectedIndex);
                        vMat.AddMatrix(wmat3);
                    }
                    ((IMatrixViewer)grid).SetMatrix(vMat);
                    return;
                }
            }
            else if (plotTypeRegPrediction)
            {
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    // Uses the same strip choices as above, but every wrapper gets only the Y
                    // selection. With neither strip checked, an empty VirtualMatrix is passed on.
                    VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        vMat.AddMatrix(new MatrixTransWrapper(xMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                        vMat.AddMatrix(new MatrixTransWrapper(yMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                        vMat.AddMatrix(new MatrixTransWrapper(x1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                        vMat.AddMatrix(new MatrixTransWrapper(y1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                    }
                    else if (calStrip.Checked && !valStrip.Checked)
                    {
                        vMat.AddMatrix(new MatrixTransWrapper(xMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                        vMat.AddMatrix(new MatrixTransWrapper(yMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                    }
                    else if (!calStrip.Checked && valStrip.Checked)
                    {
                        vMat.AddMatrix(new MatrixTransWrapper(x1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                        vMat.AddMatrix(new MatrixTransWrapper(y1Matrix, null, (cmbColumnY.SelectedIndex + 1).ToString()));
                    }

                    ((IMatrixViewer)grid).SetMatrix(vMat);
                    return;
                }
            }
            else if (plotTypePredvsReference)
            {
                // Repeats the grid creation done at the start, so the guard below sees the grid
                // that was just created.
                if (grid == null)
                    CreateNumericalGrid();
                if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                {
                    // The x view gets only the Y selection, and the y view also gets the X combo
                    // index.
                    MatrixTransWrapper tempXMat = new MatrixTransWrapper(xMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString());
                    MatrixTransWrapper tempYMat = new MatrixTransWrapper(yMatrix, null, (cmbColumnY.SelectedIndex + 1).ToString(), cmbColumnX.SelectedIndex);

                    VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);
                    vMat.AddMatrix(tempXMat);
                    vMat.AddMatrix(tempYMat);

                    ((IMatrixViewer)grid).SetMatrix(vMat);

                    return;
                }
            }
            else if (plotTypeMLRInfluence)
            {
                // Copies column 0 of xMatrix and of yMatrix side by side. The rows follow xMatrix
                // dimension 0, so yMatrix needs at least that many rows. There is no grid or combo
                // guard in this branch.
                long ySize = xMatrix.GetSize(0);
                Matrix tempMat = new Matrix(plotProperties.header, xMatrix.GetDataType(), new long[] { ySize, 2 });

                for (int idx = 0; idx < ySize; idx++)
                {
                    tempMat.SetElement(xMatrix.GetElement(new long[] { idx, 0 }), new long[] { idx, 0 });
                }

                for (int idx = 0; idx < ySize; idx++)
                {
                    tempMat.SetElement(yMatrix.GetElement(new long[] { idx, 0 }), new long[] { idx, 1 });
                }

                object[] activeHeaders = xMatrix.GetHeaders(0, 0);
                // Only the dimension-0 header level is declared and filled, so the columns get no
                // header text here.
                tempMat.SetHeaderCount(0, 1);
                tempMat.SetHeaders(0, 0, activeHeaders);
                ((IMatrixViewer)grid).SetMatrix(tempMat);
                return;
            }
            else
            {
                // Reached when no flag above is set. Scores and Loadings plots with stability
                // shown and a rotated matrix present are handled here, and all other plots
                // continue to the checks below.
                if (plotType == PlotType.Scores || plotType == PlotType.Loadings)
                {

                    if (strpStability.Checked && rotatedMatrix != null)
                    {
                        if (grid == null)
                            CreateNumericalGrid();
                        if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                        {
                            VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);
                            // Both combos are joined one-based, so indices 0 and 1 give "1,2".
                            String hDir = (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString();
                            IMatrix wmat = new MatrixTransWrapper(matrixData, null, hDir);
                            vMat.AddMatrix(wmat);

                            // Adds one part per index of rotatedMatrix dimension 2 after the
                            // matrixData view, so 3 rotations give 4 parts. The selection text is
                            // the same on every pass, and j is passed as the extra argument.
                            for (int j = 0; j < rotatedMatrix.GetSize(2); j++)
                            {
                                hDir = (cmbColumnX.SelectedIndex + 1).ToString() + "," + (cmbColumnY.SelectedIndex + 1).ToString();
                                wmat = new MatrixTransWrapper(rotatedMatrix, null, hDir, j);

                                vMat.AddMatrix(wmat);
                            }

                            ((IMatrixViewer)grid).SetMatrix(vMat);
                            return;
                        }
                        // A failed guard still returns here, so stability plots never reach the
                        // base implementation.
                        return;
                    }
                }
                // Also reached by Scores or Loadings without stability (or with no rotated
                // matrix), which then fall to the base call.
                if (plotType == PlotType.InlierVsHotT2)
                {
                    if (cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0 && grid != null)
                    {
                        VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.Y_Axis_Vertical);
                        // The HotT2 view goes first and the inlier view second, and both use the X
                        // combo's one-based selection.
                        MatrixTransWrapper wmat = new MatrixTransWrapper(hotT2Matrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                        MatrixTransWrapper wmat1 = new MatrixTransWrapper(inlierMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                        vMat.AddMatrix(wmat);
                        vMat.AddMatrix(wmat1);
                        ((IMatrixViewer)grid).SetMatrix(vMat);
                        return;
                    }
                }
                else
                {
                    // Every remaining plot type uses the FlexScatterPlot implementation, which
                    // attaches the plot's matrices to the grid in its own way.
                    base.SetNumericalGridData();
                }
            }
        }
        #endregion
    }
}
