/*
 * Adds a navigation toolbar to a histogram plot so it can step through the slices of a
 * three-dimensional diagnostics matrix, one at a time. SetMatrixYresidualsDOE stores the matrix,
 * builds the toolbar, fills the combo box from the dimension-2 headers and selects the first
 * entry. Each selection change sets the back and next buttons and plots a one-column matrix built
 * from column 3 of the chosen slice. GetToolBars includes the toolbar only once it exists, so it
 * is left out before SetMatrixYresidualsDOE runs. In this mode the selection is the combo index
 * kept in selectedPoints[1].
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;
using System.Drawing;

namespace ELROTIA.Plugins.ResultViewer
{
    public class CustomHistogramplot : ELROTIA.Plugins.MatrixViewer.FlexHistogramPlot
    {
        ToolStrip navToolbar;
        private ToolStripButton xback;
        private ToolStripButton xnext;
        protected ToolStripComboBox cmbNavigate;

        private List<IMatrix> matList;
        /// <summary>
        /// Set to true only by SetMatrixYresidualsDOE and never reset here; it routes selection
        /// changes, SetSelection and GetSelection to the slice logic.
        /// </summary>
        private bool plotTypeYresidualDOE = false;
        private IMatrix matDiagnostics;

        public void SetMatrixYresidualsDOE (IMatrix diagnostics) {

            matDiagnostics = diagnostics;
            this.matrixData = diagnostics;

            plotTypeYresidualDOE = true;

            // This call must come before the combo box is filled, because cmbNavigate is created
            // here; each call builds a new toolbar.
            CreateNavigationToolbar ();
            navToolbar.Visible = true;

            this.cmbNavigate.Items.Clear ();
            var cmbObjects = diagnostics.GetHeaders (2, 0);
            for (int i = 0; i < cmbObjects.Length; i++) {
                this.cmbNavigate.Items.Add (cmbObjects[i]);
            }
            if (this.cmbNavigate.Items.Count > 0) {
                // Setting the index raises SelectedIndexChanged, which plots the first slice at
                // once. With no headers nothing is selected, and the full diagnostics matrix stays
                // in matrixData.
                this.cmbNavigate.SelectedIndex = 0;
            }

        }

        public override void ChangePlotColumns () {
            base.ChangePlotColumns ();
        }


        private void CreateNavigationToolbar () {

            // TOOL STRIP

            navToolbar = new ToolStrip ();
            navToolbar.GripStyle = ToolStripGripStyle.Hidden;

            // BACK
            xback = new ToolStripButton (null, FlexPlotResources.ArrowLeft_24, new EventHandler (XBack_OnClick));
            xback.ToolTipText = "Previous";
            xback.Name = "sXBack";
            xback.Enabled = true;

            navToolbar.Items.Add (xback);


            // NAVIGATE
            cmbNavigate = new ToolStripComboBox ();
            cmbNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbNavigate.Size = new Size (20, 20);
            cmbNavigate.MouseEnter += new EventHandler (cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new EventHandler (cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new EventHandler (cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new EventHandler (cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new EventHandler (cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new EventHandler (cmbNavigate_Enter);
            cmbNavigate.Leave += new EventHandler (cmbNavigate_Leave);

            navToolbar.Items.Add (cmbNavigate);

            // NEXT
            xnext = new ToolStripButton (null, FlexPlotResources.ArrowRight_24, new EventHandler (XNext_OnClick));
            xnext.ToolTipText = "Next";
            xnext.Name = "sXNext";
            xnext.Enabled = true;

            navToolbar.Items.Add (xnext);

        }


        public override List<ToolStrip> GetToolBars () {

            var list = base.GetToolBars ();

            if (navToolbar != null) {

                strpNavigate.Visible = true;

                navToolbar.Text = "Navigate";
                navToolbar.Name = "strpNavigation";
                navToolbar.GripStyle = ToolStripGripStyle.Visible;

                // With at least three base toolbars the navigation strip becomes the third one
                // (with four base strips it lands at index 2 and the rest shift down); otherwise
                // it goes last.
                if (list.Count >= 3) {
                    list.Insert (2, navToolbar);
                } else {
                    list.Add (navToolbar);
                }
            }


            return list;

        }

        private void cmbNavigate_SelectedIndexChanged (object sender, EventArgs e) {

            // At index 0 back is off. If there is only one item, index 0 is also the last, so next
            // is switched off as well and both buttons end disabled.
            if (cmbNavigate.SelectedIndex == 0) {

                this.xback.Enabled = false;
                this.xnext.Enabled = true;

                if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1) {
                    this.xnext.Enabled = false;
                }

            } else if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1) {

                this.xback.Enabled = true;
                this.xnext.Enabled = false;

            } else {

                this.xback.Enabled = true;
                this.xnext.Enabled = true;

            }

            if (plotTypeYresidualDOE) {
                SetYresidualDOE ();
            }

        }


        /// <summary>
        /// Builds an nRows × 1 matrix from the elements [r, 3, k], where k is the selected combo
        /// index. For example, with 5 rows and k = 2 it copies [0..4, 3, 2], and keeps the row
        /// headers of dimension 0.
        /// </summary>
        private void SetYresidualDOE () {

            IMatrix matOrig = matDiagnostics;

            var nRows = Convert.ToInt32 (matOrig.GetSize (0));

            var matCur = new Matrix ("Y-residual", DataType.real, nRows, 1);
            matCur.SetHeaderCount (0, 1);
            matCur.SetHeaderCount (1, 1);
            for (int r = 0; r < nRows; r++) {

                // copy from Y-residuals
                matCur.SetElement (matOrig.GetElement (new long[] { r, 3, cmbNavigate.SelectedIndex }), new long[] { r, 0 });

            }
            matCur.SetHeaders (0, 0, matOrig.GetHeaders (0, 0));
            matCur.SetHeader (1, 0, 0, "Y-residual");

            SetMatrix (matCur);
            SetXAxisText ("Y-residual");
            // SelectedItem is read without a null check; this method runs only after a selection
            // change.
            this.SetPlotTitle ("Y-residuals (" + cmbNavigate.SelectedItem.ToString () + ")");

            // Records the shown slice as the selection and raises the event, so listeners learn
            // which object is displayed.
            this.selectedPoints [1].Clear ();
            if (cmbNavigate.SelectedIndex != -1) {
                this.selectedPoints [1].Add (cmbNavigate.SelectedIndex);
            }

            InvokePointSelectedEvent ();

        }


        private void cmbNavigate_DropDown (object sender, EventArgs e) {
            this.cmbFocused = true;
        }

        private void cmbNavigate_DropDownClosed (object sender, EventArgs e) {
            // Gives focus back to the chart after the list closes, while cmbFocused stays true.
            this.flexChart.Focus ();
            this.cmbFocused = true;
        }

        private void cmbNavigate_Leave (object sender, EventArgs e) {
            this.cmbFocused = false;
        }

        private void cmbNavigate_Enter (object sender, EventArgs e) {
            this.cmbFocused = true;
        }

        private void cmbNavigate_MouseLeave (object sender, EventArgs e) {
            this.cmbFocused = false;
        }

        private void cmbNavigate_MouseEnter (object sender, EventArgs e) {
            this.cmbFocused = true;
        }

        private void XBack_OnClick (object sender, EventArgs e) {

            XBack ();

        }

        private void XNext_OnClick (object sender, EventArgs e) {

            XNext ();

        }

        public void XNext () {

            // Moves only when another item exists: with 4 items at index 3 the test 4 > 4 fails
            // and nothing changes. A change here updates the plot in the same way as a pick from
            // the list.
            if (cmbNavigate.Items.Count > cmbNavigate.SelectedIndex + 1) {
                cmbNavigate.SelectedIndex++;
            }

        }

        public void XBack () {

            // At index 0, or with nothing selected (-1), the selection does not move.
            if (cmbNavigate.SelectedIndex > 0) {
                cmbNavigate.SelectedIndex--;
            }

        }

        public override void SetSelection (List<int>[] list) {

            if (plotTypeYresidualDOE) {

                // Select Row
                if (list [1].Count > 0) {

                    int nIndex = list [1] [0];
                    if (nIndex < cmbNavigate.Items.Count) {
                        cmbNavigate.SelectedIndex = nIndex;
                    } else {
                        cmbNavigate.SelectedIndex = 0;
                    }

                }

            } else {

                base.SetSelection (list);

            }

        }

        public override List<int>[] GetSelection () {

            if (plotTypeYresidualDOE) {

                // Returns the field array itself, holding the slice index written by
                // SetYresidualDOE.
                return selectedPoints;

            }

            return base.GetSelection ();

        }


    }
}
