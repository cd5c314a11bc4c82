using System.Windows.Forms;
using System;
namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Codigo relativo a interface de edicao da celula actual do grid control.
    /// </summary>
	public class CategoryComboBox : UserControl
	{
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.cmbCategory = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cmbCategory
            // 
            this.cmbCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbCategory.FormattingEnabled = true;
            this.cmbCategory.Location = new System.Drawing.Point(0, 19);
            this.cmbCategory.Name = "cmbCategory";
            this.cmbCategory.Size = new System.Drawing.Size(205, 21);
            this.cmbCategory.TabIndex = 0;
            this.cmbCategory.Leave += new System.EventHandler(this.cmbCategory_Leave);
            this.cmbCategory.Validating += new System.ComponentModel.CancelEventHandler(this.cmbCategory_Validating);
            this.cmbCategory.SelectedIndexChanged += new System.EventHandler(this.cmbCategory_SelectedIndexChanged);
            this.cmbCategory.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbCategory_KeyPress);
            this.cmbCategory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbCategory_KeyDown);
            // 
            // CategoryComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbCategory);
            this.Name = "CategoryComboBox";
            this.Size = new System.Drawing.Size(205, 58);
            this.Enter += new System.EventHandler(this.CategoryComboBox_Enter);
            this.ResumeLayout(false);

		}

		#endregion

        #region Delegate Events
        /// <summary>
        /// Delegate que implementa os eventos da interface.
        /// </summary>
        public new event System.ComponentModel.CancelEventHandler Validating
        {
            add { Validating_Delegate += value; }
            remove { Validating_Delegate -= value; }
        }
        private System.ComponentModel.CancelEventHandler Validating_Delegate;

        public new event KeyEventHandler KeyDown
        {
            add { KeyDown_Delegate += value; }
            remove { KeyDown_Delegate -= value; }

        }

        private KeyEventHandler KeyDown_Delegate;


        public new event System.Windows.Forms.KeyPressEventHandler KeyPress
        {
            add { KeyPress_Delegate += value; }
            remove { KeyPress_Delegate -= value; }

        }

        private KeyPressEventHandler KeyPress_Delegate;

        public new event EventHandler SelectedIndexChanged
        {
            add { SelectedIndexChanged_Delegate += value; }
            remove { SelectedIndexChanged_Delegate -= value; }

        }

        private EventHandler SelectedIndexChanged_Delegate;



        #endregion


        private System.ComponentModel.IContainer components = null;
        private ComboBox cmbCategory;
        private string deleteText = string.Empty;
        

        public CategoryComboBox()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Mostra o controle.
        /// </summary>
        public new void Show()
        {
            cmbCategory.Location = new System.Drawing.Point(0, ((this.Height - cmbCategory.Height) / 2));
            cmbCategory.Show();
            base.Show();

        }

        /// <summary>
        /// Esconde o controle.
        /// </summary>
        public new void Hide()
        {
            cmbCategory.DroppedDown = false;
            cmbCategory.Hide();
            base.Hide();

        }
        /// <summary>
        /// Propriedade que retorna o texto do combobox.
        /// </summary>
        public new string Text
        {
            get
            {
                return cmbCategory.Text;
            }
            set
            {
                cmbCategory.Text = value;
                cmbCategory.SelectionStart = cmbCategory.Text.Length;
            }
        }
        /// <summary>
        /// Propriedade relativa ao selectionStart
        /// </summary>
        public int SelectionStart
        {
            get
            {
                return cmbCategory.SelectionStart;
            }
            set
            {
                cmbCategory.SelectionStart = value;
            }
        }

        /// <summary>
        /// Propriedade que retorna o seleectionLength.
        /// </summary>
        public int SelectionLength
        {
            get
            {
                return cmbCategory.SelectionLength;
            }
            set
            {
                cmbCategory.SelectionLength = value;
            }
        }
        /// <summary>
        /// Define o texto como empty.
        /// </summary>
        public void Clear()
        {
            cmbCategory.Text = string.Empty;
        }
        /// <summary>
        /// Metodo que valida o modo de funcionamento do Cut.
        /// </summary>
        public void Cut()
        {
            string txt = cmbCategory.SelectedText;
            if (string.IsNullOrEmpty(txt)) return;
            Clipboard.SetText(txt, TextDataFormat.UnicodeText);
            cmbCategory.Text = cmbCategory.Text.Remove(cmbCategory.SelectionStart, cmbCategory.SelectionLength);
        }
        /// <summary>
        /// Metodo que valida o modo de funcionamento do chamado Copy
        /// </summary>
        public void Copy()
        {
            string txt = cmbCategory.SelectedText;
            if (string.IsNullOrEmpty(txt)) return;
            Clipboard.SetText(txt, TextDataFormat.UnicodeText);
        }
        /// <summary>
        /// Metodo que valida o modo de funcionamento do Paste
        /// </summary>
        public void Paste()
        {
            string start = cmbCategory.Text.Substring(0, cmbCategory.SelectionStart);
            string end = cmbCategory.Text.Substring(cmbCategory.SelectionStart + cmbCategory.SelectionLength);
            string txt = start + Clipboard.GetText() + end;
            cmbCategory.Text = txt;
            cmbCategory.SelectionStart = txt.Length;
            cmbCategory.SelectionLength = 0;

        }
        /// <summary>
        /// Metodo que valida o modo de funcionamento do Delete.
        /// </summary>
        public void Delete()
        {
            cmbCategory.Text = cmbCategory.Text.Remove(cmbCategory.SelectionStart, cmbCategory.SelectionLength);
        }
        /// <summary>
        /// Metodo que define e retorna o DataSource.
        /// </summary>
        public object DataSource
        {
            get
            {
                return cmbCategory.DataSource;
            }
            set
            {
                cmbCategory.DataSource = value;
            }
        }
        /// <summary>
        /// Metodo que define e retorna o DisplyMember.
        /// </summary>
        public string DisplayMember
        {
            get
            {
                return cmbCategory.DisplayMember;
            }
            set
            {
                cmbCategory.DisplayMember = value;
            }
        }
        /// <summary>
        /// Metodo que define e retorna o dropDownStyle.
        /// </summary>
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return cmbCategory.DropDownStyle;
            }
            set
            {
                cmbCategory.DropDownStyle = value;
            }
        }
        /// <summary>
        /// Metodo que define e retorna o selectedIndex.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return cmbCategory.SelectedIndex;
            }
            set
            {
                cmbCategory.SelectedIndex = value;
            }
        }
        /// <summary>
        /// Metodo que define e retorna o dropdown.
        /// </summary>
        public bool DroppedDown
        {
            get
            {
                return cmbCategory.DroppedDown;
            }
            set
            {
                cmbCategory.DroppedDown = value;
            }
        }
        /// <summary>
        /// Metodo que define e retorna o selectedItem.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return cmbCategory.SelectedItem;
            }
            set
            {
                cmbCategory.SelectedItem = value;
            }
        }

        bool isTabPress = false;
        /// <summary>
        /// Metodo que define e retorna o isTabPress.
        /// </summary>
        public bool IsTabPress
        {
            get { return isTabPress; }
            set { isTabPress = value; }
        }

        private void cmbCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged_Delegate != null)
            {
                SelectedIndexChanged_Delegate(sender, e);
            }
        }

        private void cmbCategory_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (KeyPress_Delegate != null)
            {
                KeyPress_Delegate(sender, e);
            }

        }

        private void cmbCategory_KeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown_Delegate != null)
            {
                KeyDown_Delegate(sender, e);
            }

        }

        private void cmbCategory_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Validating_Delegate != null)
            {
                Validating_Delegate(sender, e);
            }

        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

        }

        private void cmbCategory_Leave(object sender, EventArgs e)
        {
            cmbCategory.Hide();

        }

        private void CategoryComboBox_Enter(object sender, EventArgs e)
        {
            if (!cmbCategory.Focused) { cmbCategory.Focus(); }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == 256 || msg.Msg == 260)
            { // WM_KEYDOWN & WM_SYSKEYDOWN
                Keys key = keyData;
                if (key == Keys.Tab)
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

    }
}
