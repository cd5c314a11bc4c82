/*
 * Find-and-replace input panel with three overlapping pairs of editors: text combo boxes, number
 * combo boxes and date pickers. SelectionMode shows one pair, and FindText and ReplaceText read
 * and write the pair that the stored mode selects. In number mode the combos filter keystrokes. On
 * validation they accept only text that parses as a float or is empty, and they add accepted
 * values to their dropdown lists. The text combos add every validated entry. Cut, Copy, Paste and
 * Delete act only when the focused child is a combo box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{

    public class ucSimpleFinder : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Decimal separator accepted in number mode; it stays empty until Load fills it from the
        /// current culture, and while empty no keystroke matches it, so separators are swallowed.
        /// </summary>
        private string decimalchar = string.Empty;

        public ucSimpleFinder()
        {
            InitializeComponent();
        }

        public string DateFormat
        {
            get
            {
                return dtpFindWhat.CustomFormat;
            }
            set
            {
                // Both pickers share one custom format, while the getter reads only the find
                // picker; because the pickers use Format Custom, this string controls their
                // display.
                dtpFindWhat.CustomFormat = dtpReplaceWith.CustomFormat = value;
            }
        }
        
        /// <summary>
        /// Holds the result of the most recent ValidationText call on either number combo, so it
        /// reflects whichever one was validated last; it is false until one runs.
        /// </summary>
        [DefaultValue(false)]
        public bool IsValid
        {
            get
            {
                return isValid;
            }
        }

        #region Edit
        public void Cut()
        {
            // ActiveControl is not a ComboBox when a date picker or nothing has focus, and then
            // the method does nothing.
            ComboBox comboBox = this.ActiveControl as ComboBox;

            if (comboBox != null)
            {
                if (comboBox.SelectedText != string.Empty)
                {
                    if (selectionMoade == 0)
                    {
                        Clipboard.SetText(comboBox.SelectedText);
                    }
                    else if (selectionMoade == 1)
                    {
                        Clipboard.SetText(comboBox.SelectedText);
                    }

                    int iStart = comboBox.SelectionStart;
                    int iLen = comboBox.SelectionLength;
                    string sData = comboBox.Text;

                    // Example: text "12345" with selection start 1 and length 2 becomes "145", and
                    // the caret moves to the end, position 3.
                    sData = sData.Remove(iStart, iLen);
                    comboBox.Text = sData;
                    comboBox.SelectionStart = sData.Length;
                }
            }
        }

        public void Copy()
        {
            ComboBox comboBox = this.ActiveControl as ComboBox;

            if (comboBox != null)
            {
                if (comboBox.SelectedText != string.Empty)
                {
                    if (selectionMoade == 0)
                    {
                        Clipboard.SetText(comboBox.SelectedText);
                    }
                    else if (selectionMoade == 1)
                    {
                        Clipboard.SetText(comboBox.SelectedText);
                    }
                }
            }
        }

        public void Paste()
        {
            ComboBox comboBox = this.ActiveControl as ComboBox;

            if (comboBox != null)
            {
                if (selectionMoade == 0)
                {
                    // Replaces the whole text rather than inserting at the caret.
                    comboBox.Text = Clipboard.GetText();
                }
                else if (selectionMoade == 1)
                {
                    string text = Clipboard.GetText();
                    float val;

                    // Clipboard text that does not parse leaves the box unchanged. Parsed text is
                    // rewritten with current-culture defaults, so "3.50" becomes "3.5" where '.'
                    // is the separator. Date mode pastes nothing.
                    if (float.TryParse(text, out val))
                    {
                        comboBox.Text = string.Format("{0}", val);
                    }
                }
            }
        }

        public void Delete()
        {
            ComboBox comboBox = this.ActiveControl as ComboBox;

            if (comboBox != null)
            {
                // Same removal as Cut, but nothing goes to the clipboard.
                if (comboBox.SelectedText != string.Empty)
                {
                    int iStart = comboBox.SelectionStart;
                    int iLen = comboBox.SelectionLength;
                    string sData = comboBox.Text;

                    sData = sData.Remove(iStart, iLen);
                    comboBox.Text = sData;
                    comboBox.SelectionStart = sData.Length;
                }
            }
        }
        #endregion

        private bool isValid = false;
        /// <summary>
        /// Empty text counts as valid but is not stored. Any parsed float is added to Items once,
        /// as a boxed float, so "2.0" and "2" both map to the same item 2.
        /// </summary>
        private bool ValidationText(ComboBox comboBox)
        {
            string text = comboBox.Text;
            float val;

            if (float.TryParse(text, out val) || text == string.Empty)
            {
                isValid = true;

                if (!comboBox.Items.Contains(val) && text != string.Empty)
                {
                    comboBox.Items.Add(val);
                }

                return true;
            }
            else
            {
                isValid = false;
                return false;
            }
        }

        /// <summary>
        /// 0 = Text, 1 = Number, 2 = Date.
        /// </summary>
        private int selectionMoade;

        [DefaultValue(0)]
        public int SelectionMode
        {
            set
            {
                // Stored first so the edit methods and text properties follow it. Modes 0 and 1
                // clear the pair they show; mode 2 keeps the picker values. Any other value is
                // stored but changes no visibility.
                selectionMoade = value;

                if (value == 0)
                {
                    cmbFindWhatNumber.Hide();
                    cmbReplaceWithNumber.Hide();
                    cmbFindWhatText.Show();
                    cmbReplaceWithText.Show();

                    dtpFindWhat.Hide();
                    dtpReplaceWith.Hide();
                    cmbFindWhatText.Text = string.Empty;
                    cmbReplaceWithText.Text = string.Empty;
                }
                else if (value == 1)
                {
                    cmbFindWhatNumber.Show();
                    cmbReplaceWithNumber.Show();
                    cmbFindWhatText.Hide();
                    cmbReplaceWithText.Hide();
                    dtpFindWhat.Hide();
                    dtpReplaceWith.Hide();
                    cmbFindWhatNumber.Text = string.Empty;
                    cmbReplaceWithNumber.Text = string.Empty;
                }
                else if (value == 2)
                {
                    cmbFindWhatNumber.Hide();
                    cmbReplaceWithNumber.Hide();
                    cmbFindWhatText.Hide();
                    cmbReplaceWithText.Hide();

                    dtpFindWhat.Show();
                    dtpReplaceWith.Show();
                }
            }
        }

        public string FindText
        {
            get
            {
                // Date mode returns Value.ToString() in the current culture's default format, not
                // in DateFormat. An unknown mode gives an empty string here, while the setter
                // throws.
                if (selectionMoade == 0)
                    return cmbFindWhatText.Text;
                else if (selectionMoade == 1)
                    return cmbFindWhatNumber.Text;
                else if (selectionMoade == 2)
                    return dtpFindWhat.Value.ToString();
                else
                    return string.Empty;
            }
            set
            {
                if (selectionMoade == 0)
                {
                    cmbFindWhatText.Text = value;
                }
                else if (selectionMoade == 1)
                {
                    cmbFindWhatNumber.Text = value;
                }
                else if (selectionMoade == 2)
                {
                    dtpFindWhat.Text = value;
                }
                else
                {
                    throw new Exception("Wrong selection mode.");
                }
            }
        }

        /// <summary>
        /// Mirrors FindText for the replace-with pair, with the same handling of an unknown mode.
        /// </summary>
        public string ReplaceText
        {
            get
            {
                if (selectionMoade == 0)
                    return cmbReplaceWithText.Text;
                else if (selectionMoade == 1)
                    return cmbReplaceWithNumber.Text;
                else if (selectionMoade == 2)
                    return dtpReplaceWith.Value.ToString();
                else
                    return string.Empty;
            }
            set
            {
                if (selectionMoade == 0)
                {
                    cmbReplaceWithText.Text = value;
                }
                else if (selectionMoade == 1)
                {
                    cmbReplaceWithNumber.Text = value;
                }
                else if (selectionMoade == 2)
                {
                    dtpReplaceWith.Text = value;
                }
                else
                {
                    throw new Exception("Wrong selection mode.");
                }
            }
        }

        /// <summary>
        /// Acts only in number mode. Any Unicode numeric character, the decimal separator, Enter,
        /// (char)8 and Esc pass through; anything else, such as '-', is marked handled and never
        /// reaches the text.
        /// </summary>
        private void ComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (selectionMoade == 1)
            {
                if (!Char.IsNumber(e.KeyChar))
                {
                    if ((decimalchar.CompareTo(e.KeyChar.ToString()) != 0) &&
                        (e.KeyChar != '\r') && (e.KeyChar != (char)8))
                    {
                        if (e.KeyChar == (char)27) //'esc' keys
                        {
                            return;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        #region Validating event
        private void cmbFindWhatNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            // Cancelling marks the text as invalid, but with AutoValidate set to
            // EnableAllowFocusChange the focus can still leave the box.
            if (!ValidationText(comboBox))
            {
                e.Cancel = true;
            }
        }

        private void cmbReplaceWithNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (!ValidationText(comboBox))
            {
                e.Cancel = true;
            }
        }

        private void cmbFindWhatText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            // Each distinct validated string joins the dropdown once, building a history of
            // entries.
            if (!comboBox.Items.Contains(comboBox.Text))
            {
                comboBox.Items.Add(comboBox.Text);
            }
        }

        private void cmbReplaceWithText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (!comboBox.Items.Contains(comboBox.Text))
            {
                comboBox.Items.Add(comboBox.Text);
            }
        }
        #endregion

        #region KeyPress event
        /// <summary>
        /// Both number combos share ComboBox_KeyPress; the text combos have no keystroke filter.
        /// </summary>
        private void cmbFindWhatNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            ComboBox_KeyPress(sender, e);
        }

        private void cmbReplaceWithNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            ComboBox_KeyPress(sender, e);
        }
        #endregion

        private void ucSimpleFinder_Load(object sender, System.EventArgs e)
        {
            // For example, a culture that uses "," makes ',' the accepted separator and '.' a
            // swallowed key.
            decimalchar = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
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

        #region Windows Form Designer generated code
        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFind = new System.Windows.Forms.Label();
            this.lblReplace = new System.Windows.Forms.Label();
            this.cmbReplaceWithNumber = new System.Windows.Forms.ComboBox();
            this.cmbFindWhatNumber = new System.Windows.Forms.ComboBox();
            this.dtpFindWhat = new System.Windows.Forms.DateTimePicker();
            this.dtpReplaceWith = new System.Windows.Forms.DateTimePicker();
            this.cmbFindWhatText = new System.Windows.Forms.ComboBox();
            this.cmbReplaceWithText = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblFind
            // 
            this.lblFind.AutoSize = true;
            this.lblFind.Location = new System.Drawing.Point(8, 5);
            this.lblFind.Name = "lblFind";
            this.lblFind.Size = new System.Drawing.Size(56, 13);
            this.lblFind.TabIndex = 0;
            this.lblFind.Text = "Find what:";
            // 
            // lblReplace
            // 
            this.lblReplace.AutoSize = true;
            this.lblReplace.Location = new System.Drawing.Point(8, 46);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Size = new System.Drawing.Size(72, 13);
            this.lblReplace.TabIndex = 2;
            this.lblReplace.Text = "Replace with:";
            // 
            // cmbReplaceWithNumber
            // 
            this.cmbReplaceWithNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReplaceWithNumber.FormattingEnabled = true;
            this.cmbReplaceWithNumber.Location = new System.Drawing.Point(26, 62);
            this.cmbReplaceWithNumber.MaxDropDownItems = 10;
            this.cmbReplaceWithNumber.Name = "cmbReplaceWithNumber";
            this.cmbReplaceWithNumber.Size = new System.Drawing.Size(393, 21);
            this.cmbReplaceWithNumber.TabIndex = 3;
            this.cmbReplaceWithNumber.Validating += new System.ComponentModel.CancelEventHandler(this.cmbReplaceWithNumber_Validating);
            this.cmbReplaceWithNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbReplaceWithNumber_KeyPress);
            // 
            // cmbFindWhatNumber
            // 
            this.cmbFindWhatNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFindWhatNumber.FormattingEnabled = true;
            this.cmbFindWhatNumber.Location = new System.Drawing.Point(26, 22);
            this.cmbFindWhatNumber.MaxDropDownItems = 10;
            this.cmbFindWhatNumber.Name = "cmbFindWhatNumber";
            this.cmbFindWhatNumber.Size = new System.Drawing.Size(393, 21);
            this.cmbFindWhatNumber.TabIndex = 1;
            this.cmbFindWhatNumber.Validating += new System.ComponentModel.CancelEventHandler(this.cmbFindWhatNumber_Validating);
            this.cmbFindWhatNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbFindWhatNumber_KeyPress);
            // 
            // dtpFindWhat
            // 
            this.dtpFindWhat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpFindWhat.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpFindWhat.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFindWhat.Location = new System.Drawing.Point(26, 22);
            this.dtpFindWhat.Name = "dtpFindWhat";
            this.dtpFindWhat.Size = new System.Drawing.Size(393, 21);
            this.dtpFindWhat.TabIndex = 6;
            // 
            // dtpReplaceWith
            // 
            this.dtpReplaceWith.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpReplaceWith.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpReplaceWith.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpReplaceWith.Location = new System.Drawing.Point(26, 62);
            this.dtpReplaceWith.Name = "dtpReplaceWith";
            this.dtpReplaceWith.Size = new System.Drawing.Size(393, 21);
            this.dtpReplaceWith.TabIndex = 7;
            // 
            // cmbFindWhatText
            // 
            this.cmbFindWhatText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFindWhatText.FormattingEnabled = true;
            this.cmbFindWhatText.Location = new System.Drawing.Point(26, 22);
            this.cmbFindWhatText.MaxDropDownItems = 10;
            this.cmbFindWhatText.Name = "cmbFindWhatText";
            this.cmbFindWhatText.Size = new System.Drawing.Size(393, 21);
            this.cmbFindWhatText.TabIndex = 4;
            this.cmbFindWhatText.Validating += new System.ComponentModel.CancelEventHandler(this.cmbFindWhatText_Validating);
            // 
            // cmbReplaceWithText
            // 
            this.cmbReplaceWithText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReplaceWithText.FormattingEnabled = true;
            this.cmbReplaceWithText.Location = new System.Drawing.Point(26, 62);
            this.cmbReplaceWithText.MaxDropDownItems = 10;
            this.cmbReplaceWithText.Name = "cmbReplaceWithText";
            this.cmbReplaceWithText.Size = new System.Drawing.Size(393, 21);
            this.cmbReplaceWithText.TabIndex = 5;
            this.cmbReplaceWithText.Validating += new System.ComponentModel.CancelEventHandler(this.cmbReplaceWithText_Validating);
            // 
            // ucSimpleFinder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.Controls.Add(this.cmbFindWhatText);
            this.Controls.Add(this.cmbReplaceWithText);
            this.Controls.Add(this.lblFind);
            this.Controls.Add(this.lblReplace);
            this.Controls.Add(this.dtpFindWhat);
            this.Controls.Add(this.dtpReplaceWith);
            this.Controls.Add(this.cmbFindWhatNumber);
            this.Controls.Add(this.cmbReplaceWithNumber);
            this.Name = "ucSimpleFinder";
            this.Size = new System.Drawing.Size(422, 103);
            this.Load += new System.EventHandler(this.ucSimpleFinder_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// In each row the text, number and date editors share one location, (26, 22) for find and
        /// (26, 62) for replace, and SelectionMode hides the two that are not in use.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label lblFind;
        private ComboBox cmbReplaceWithNumber;
        private Label lblReplace;
        private ComboBox cmbFindWhatNumber;
        private DateTimePicker dtpReplaceWith;
        private DateTimePicker dtpFindWhat;
        private ComboBox cmbFindWhatText;
        private ComboBox cmbReplaceWithText;
        #endregion Designer generated code
    }
}
