/*
 * Wraps a borderless, right-aligned TextBox inside a bordered UserControl and passes the control's
 * text, selection and edit commands through to that inner box. Validating, KeyDown and KeyPress
 * are redeclared, so subscribers attach to private delegates. The inner box's handlers raise those
 * delegates with the inner box as sender. The handlers then add Ctrl+Z undo, swallow Enter and
 * Esc, and clear the undo history after validation. ProcessCmdKey records in IsTabPress whether
 * the last key was a plain Tab, for callers to read.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class DoubleTextBox : UserControl
    {
        /// <summary>
        /// bool variable for tab pressing
        /// </summary>
        private bool isTabPress = false;

        public DoubleTextBox()
        {
            InitializeComponent();
        }

        #region Declare Event Handler

        /// <summary>
        /// Backing delegates for the redeclared events; they stay null until someone subscribes, so
        /// each raise site checks for null first. Because the events use new, a handler added
        /// through a Control or UserControl reference attaches to the base event instead and is not
        /// raised from the inner box.
        /// </summary>
        private event CancelEventHandler _validating;
        private event KeyEventHandler _keyDown;
        private event KeyPressEventHandler _keyPress;

        /// <summary>
        /// Validating event
        /// </summary>
        public new event CancelEventHandler Validating
        {
            add { _validating += value; }
            remove { _validating -= value; }
        }

        /// <summary>
        /// KeyDown event
        /// </summary>
        public new event KeyEventHandler KeyDown
        {
            add { _keyDown += value; }
            remove { _keyDown -= value; }
        }

        /// <summary>
        /// KeyPress event
        /// </summary>
        public new event KeyPressEventHandler KeyPress
        {
            add { _keyPress += value; }
            remove { _keyPress -= value; }
        }
        #endregion

        #region Assign text
        public override string Text
        {
            get
            {
                return txtDouble.Text;
            }
            set
            {
                txtDouble.Text = value;
                // Puts the caret after the last character, so assigning "12.5" leaves
                // SelectionStart at 4 and typing continues at the end.
                txtDouble.SelectionStart = txtDouble.Text.Length;
            }
        }

        /// <summary>
        /// ProcessCmdKey sets this to true when the last key was Tab and to false for any other
        /// key; the setter lets a caller reset it.
        /// </summary>
        public bool IsTabPress
        {
            get { return isTabPress; }
            set { isTabPress = value; }
        }

        /// <summary>
        /// Property of the start point of the selected text 
        /// </summary>
        public int SelectionStart
        {
            get { return txtDouble.SelectionStart; }
            set { txtDouble.SelectionStart = value; }
        }

        /// <summary>
        /// Property of the length of the selected text 
        /// </summary>
        public int SelectionLength
        {
            get { return txtDouble.SelectionLength; }
            set { txtDouble.SelectionLength = value; }
        }
        #endregion

        public void Clear()
        {
            txtDouble.Clear();
        }

        /// <summary>
        /// Method that hides the object.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Method that shows the object.
        /// </summary>
        public new void Show()
        {
            // Centres the inner box vertically; with the designer sizes, height 48 and inner
            // height 13, y = (48 - 13) / 2 = 17 by integer division.
            txtDouble.Location = new Point(0, (Height - txtDouble.Height) / 2); ;
            base.Show();
        }

        #region Edit method
        /// <summary>
        /// This method cut the selected text on the NumberTextBox.
        /// </summary>
        public void Cut()
        {
            txtDouble.Cut();
        }

        /// <summary>
        /// This method copy the selected text on the NumberTextBox.
        /// </summary>
        public void Copy()
        {
            txtDouble.Copy();
        }

        /// <summary>
        /// This method paste the selected text on the NumberTextBox.
        /// </summary>
        public void Paste()
        {
            txtDouble.Paste();
        }

        /// <summary>
        /// This method undo the text on the NumberTextBox.
        /// </summary>
        public void Undo()
        {
            // Skipped when there is nothing to undo, for example right after validation has
            // cleared the history.
            if (txtDouble.CanUndo)
            {
                txtDouble.Undo();
            }
        }

        /// <summary>
        /// This method delete the selected text on the NumberTextBox.
        /// </summary>
        public void Delete()
        {
            txtDouble.Cut();
        }
        #endregion


        private void txtDouble_Validating(object sender, CancelEventArgs e)
        {
            if (_validating != null)
            {
                _validating(sender, e);
            }

            // The history is cleared after subscribers run, whether or not they set Cancel, so
            // Undo cannot step back past the last validation.
            txtDouble.ClearUndo();
        }

        private void txtDouble_KeyDown(object sender, KeyEventArgs e)
        {
            if (_keyDown != null)
            {
                _keyDown(sender, e);
            }

            // Runs after subscribers have seen the key; Modifiers must equal Control exactly, so
            // Ctrl+Shift+Z does not match. SuppressKeyPress keeps the keystroke from reaching the
            // box as a character.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.Z)
            {
                txtDouble.Undo();
                e.SuppressKeyPress = true;
            }
        }

        private string deleteText = string.Empty;
        private void txtDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (_keyPress != null)
            {
                // Enter and Esc are marked handled before subscribers see them, so the inner box
                // ignores them; this happens only when a KeyPress subscriber exists.
                if (e.KeyChar == '\r' || e.KeyChar == (char)27) //'enter' and 'esc' keys
                {
                    e.Handled = true;
                }
                _keyPress(sender, e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Reapplies the inner box's current selection range before the base mouse handling
            // runs.
            txtDouble.Select(txtDouble.SelectionStart, txtDouble.SelectionLength);
            base.OnMouseDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData carries modifier flags, so only an unmodified Tab equals Keys.Tab, and
            // Shift+Tab sets the flag to false; other message codes leave it unchanged.
            if (msg.Msg == 0x100 || msg.Msg == 260)
            {
                Keys keyCode = keyData;

                if (keyCode == Keys.Tab)
                {
                    isTabPress = true;
                }
                else
                {
                    isTabPress = false;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region  Component Designer generated code
        /// <summary>
        /// This object contains all the components placed in the control.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Necessary method to support Visual Studio business. Do not modify the contents of the method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDouble = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtDouble
            // 
            this.txtDouble.AcceptsTab = true;
            this.txtDouble.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDouble.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDouble.Location = new System.Drawing.Point(3, 14);
            this.txtDouble.Margin = new System.Windows.Forms.Padding(0);
            this.txtDouble.Name = "txtDouble";
            this.txtDouble.Size = new System.Drawing.Size(215, 13);
            this.txtDouble.TabIndex = 0;
            this.txtDouble.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDouble.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDouble_KeyPress);
            this.txtDouble.Validating += new System.ComponentModel.CancelEventHandler(this.txtDouble_Validating);
            this.txtDouble.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDouble_KeyDown);
            // 
            // DoubleTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.txtDouble);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DoubleTextBox";
            this.Size = new System.Drawing.Size(221, 48);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// The inner TextBox that every text, selection and edit member uses; it is created and
        /// wired to the three handlers in InitializeComponent.
        /// </summary>
        private TextBox txtDouble;
        #endregion Component Designer generated code
    }
}
