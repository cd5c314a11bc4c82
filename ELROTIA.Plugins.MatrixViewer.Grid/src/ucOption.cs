/*
 * Presents and persists the grid editor's display settings (colors, fonts, number and date
 * formats, preview and read-only sizes, category limit, undo size) as a tabbed options page. The
 * public constructor loads a string-to-string configuration from the application under one fixed
 * key, creating and saving defaults if none exist, and pushes each value into the controls through
 * SetSettingValue. Every edit handler raises ApplyEnable and sets the shared isChange flag. Save
 * later runs only when that flag is set: SaveConfiguration serializes the controls back into the
 * same keys and stores them, and the result goes to the editor's ApplyConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using ELROTIA.Interfaces;
using FlexGrid.Properties;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class ucOption : UserControl, IOption
    {
        /// <summary>
        /// Sample number shown in the numeric format preview; for example "0.0000" renders it as
        /// 1.2346 and "#.###e+00" as 1.235e+00, with the current culture's decimal separator.
        /// </summary>
        private const double DOUBLEPREVIEW = 1.2345678;
        /// <summary>
        /// Default identity returned by GetID and GetName until SetID or SetName overrides them.
        /// </summary>
        private int Id = 11;
        private string name = "Editor";

        private Image img;
        /// <summary>
        /// Only builds the designer controls; the public constructor chains here so every control
        /// exists before InitializeControl writes to it.
        /// </summary>
        private ucOption() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app">IApplication</param>
        /// <param name="editor">ucGridEditor</param>
        public ucOption(IApplication app, ucGridEditor editor)
            : this()
        {
            // The application must be stored before InitializeControl, which reads and may write
            // configuration through it.
            this.app = app;

            // Fills the controls and sets doubleFormat and datetimeFormat, so it must run before
            // the combo boxes are assigned below.
            InitializeControl();

            // Save depends on this reference; it is set only by this constructor.
            this.editor = editor;

            // Because doubleFormat already equals the text being assigned, cmbDouble_TextChanged
            // sees no difference and leaves isChange false. When the key was absent, selecting
            // index 0 makes the handler treat "0.0000" as a new format and mark the page changed.
            if (doubleFormat != null)
                cmbDouble.Text = doubleFormat;
            else
                cmbDouble.SelectedIndex = 0;

            // Same ordering as the numeric format: a loaded format matches the handler's stored
            // value, while the fallback to the first list entry counts as a change.
            if (datetimeFormat != null)
                cmbDateTime.Text = datetimeFormat;
            else
                cmbDateTime.SelectedIndex = 0;

            // Set explicitly because the TextChanged handler skips its preview update when the
            // text equals the stored format; unlike that handler, this call has no FormatException
            // guard.
            lblDateTimePreview.Text = DateTime.Now.ToString(cmbDateTime.Text);

            lblDoubleFormatPreview.Text = DOUBLEPREVIEW.ToString(cmbDouble.Text);

            img = Resources.EditorLogo;
        }

        /// <summary>
        /// Loads the stored configuration, or on first use builds the defaults and saves them under
        /// the same key that SaveConfiguration writes, then applies the values to the controls.
        /// </summary>
        private void InitializeControl()
        {
            Dictionary<string, string> configuration = this.app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");

            if (configuration == null)
            {
                configuration = CreateDefaultConfig();

                this.app.SaveConfiguration("ELROTIA.Plugins.MatrixViewer.Editor", configuration);
            }

            SetSettingValue(configuration);
            
        }

        /// <summary>
        /// Public and static so other code can get the same defaults; the keys here are the same
        /// set that SetSettingValue reads and SaveConfiguration writes.
        /// </summary>
        public static Dictionary<string, string> CreateDefaultConfig()
        {
            Dictionary<string, string> configuration = new Dictionary<string, string>();

            // Colors use strings the Color type converter accepts: a hex "#RRGGBB" form or a
            // comma-separated red,green,blue triple.
            configuration.Add("CategoryColor", "#FFCC99");              //Category Color
            configuration.Add("MatrixNameColor", "#990033");            //Matrix name
            configuration.Add("RowHeaderColor", "238,232,170");         //Row header
            configuration.Add("ColumnHeaderColor", "238,232,170");      //Column header
            // Font strings use the Font type converter's "family, size" form, read with the
            // invariant culture.
            configuration.Add("MatrixNameFont", "Arial,  8.25pt");      //Matrix name
            configuration.Add("RowHeaderFont", "Microsoft Sans Serif, 8.25pt");     //Row header
            configuration.Add("ColumnHeaderFont", "Microsoft Sans Serif, 8.25pt");  //Column header
            configuration.Add("DoubleFormat", "0.0000"); //Double
            configuration.Add("DateTimeFormat", "dd/MM/yyyy"); //Date time
            // Sizes are stored as "rows" + "X" + "columns" and split on the literal capital X when
            // loaded.
            configuration.Add("PreviewShowSize", "500X500");
            configuration.Add("ReadOnlyEditorShowSize", "500X500");
            configuration.Add("CategoryMaxNumber", "50");
            configuration.Add("UndoSize", "10");

            return configuration;
        }

        /// <summary>
        /// Each key is optional; a missing key leaves its control at the designer default.
        /// Assigning to a numeric control raises its ValueChanged only as the NumericControl type
        /// defines, and the designer wires that event to numericControl_ValueChanged, which sets
        /// isChange.
        /// </summary>
        public void SetSettingValue(Dictionary<string, string> settingData)
        {
            if (settingData.ContainsKey("CategoryColor"))
            {
                // The string is parsed with the invariant culture so it reads the same text that
                // TypeToString writes in SaveConfiguration.
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                lblCCategory.BackColor = (Color)colorConverter.ConvertFromInvariantString(settingData["CategoryColor"]);
                // The label shows the color's Name, which is the known name for a named color and
                // ARGB hex digits for one built from components.
                lblCCategory.Text = lblCCategory.BackColor.Name;
            }

            if (settingData.ContainsKey("MatrixNameColor"))
            {
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                // The matrix name color is kept as the label's text color, while the header and
                // category colors are kept as background colors; SaveConfiguration reads the same
                // properties back.
                lblCMatrixName.ForeColor = (Color)colorConverter.ConvertFromInvariantString(settingData["MatrixNameColor"]);
                lblCMatrixName.Text = lblCMatrixName.ForeColor.Name;
            }

            if (settingData.ContainsKey("RowHeaderColor"))
            {
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                lblCRowHeader.BackColor = (Color)colorConverter.ConvertFromInvariantString(settingData["RowHeaderColor"]);
                lblCRowHeader.Text = lblCRowHeader.BackColor.Name;
            }

            if (settingData.ContainsKey("ColumnHeaderColor"))
            {
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                lblCColumnHeader.BackColor = (Color)colorConverter.ConvertFromInvariantString(settingData["ColumnHeaderColor"]);
                lblCColumnHeader.Text = lblCColumnHeader.BackColor.Name;
            }
            
            if (settingData.ContainsKey("MatrixNameFont"))
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                // The label's own Font holds the setting, and SaveConfiguration serializes it from
                // there.
                lblFMatrixName.Font = (Font)fontConverter.ConvertFromInvariantString(settingData["MatrixNameFont"]);
                lblFMatrixName.Text = lblFMatrixName.Font.Name;
            }

            if (settingData.ContainsKey("RowHeaderFont"))
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                lblFRowHeader.Font = (Font)fontConverter.ConvertFromInvariantString(settingData["RowHeaderFont"]);
                lblFRowHeader.Text = lblFRowHeader.Font.Name;
            }

            if (settingData.ContainsKey("ColumnHeaderFont"))
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                lblFColumnHeader.Font = (Font)fontConverter.ConvertFromInvariantString(settingData["ColumnHeaderFont"]);
                lblFColumnHeader.Text = lblFColumnHeader.Font.Name;
            }
 
            if(settingData.ContainsKey("DoubleFormat"))
            {
                // Kept in the field, not pushed to the combo box; the constructor assigns the
                // combo text afterwards so the TextChanged comparison sees no change.
                doubleFormat = settingData["DoubleFormat"];
            }

            if (settingData.ContainsKey("DateTimeFormat"))
            {
                datetimeFormat = settingData["DateTimeFormat"];
            }

            if (settingData.ContainsKey("PreviewShowSize"))
            {
                string previewShowSize = settingData["PreviewShowSize"];
                // For "500X500" this gives ["500", "500"], the first part being rows and the
                // second columns.
                string[] v = previewShowSize.Split(new string[] { "X" }, StringSplitOptions.None); 

                ncRowPreview.Value = Convert.ToInt32(v[0]);
                ncColumnPreview.Value = Convert.ToInt32(v[1]);
            }

            if (settingData.ContainsKey("ReadOnlyEditorShowSize"))
            {
                string editorShowSize = settingData["ReadOnlyEditorShowSize"];
                string[] v = editorShowSize.Split(new string[] { "X" }, StringSplitOptions.None); 

                ncRowEditor.Value = Convert.ToInt32(v[0]);
                ncColumnEditor.Value = Convert.ToInt32(v[1]);
            }

            if (settingData.ContainsKey("CategoryMaxNumber"))
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, so a malformed value
                // stops the rest of the load.
                nupdnCategoryMaxNo.Value = Convert.ToInt32(settingData["CategoryMaxNumber"]);
            }

            if (settingData.ContainsKey("UndoSize"))
            {
                nupdnUndoSize.Value = Convert.ToInt32(settingData["UndoSize"]);
            }
        }

        /// <summary>
        /// Convert Type to String
        /// </summary>
        /// <param name="type">System.Type</param>
        /// <param name="value">object</param>
        /// <returns>string</returns>
        private string TypeToString(Type type, object value)
        {
            // Serializes with the invariant culture, the inverse of the ConvertFromInvariantString
            // calls in SetSettingValue, so colors and fonts read back the same whatever the UI
            // culture.
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            
            string conStr = converter.ConvertToInvariantString(value);

            return conStr;
        }

        /// <summary>
        /// Save configurations
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> SaveConfiguration()
        {
            // Add configuration to dictionary
            Dictionary<string, string> configuration = new Dictionary<string, string>();

            // Reads the same label properties SetSettingValue wrote, so an unchanged page writes
            // back equivalent values.
            configuration.Add("CategoryColor", TypeToString(typeof(Color), lblCCategory.BackColor));
            configuration.Add("MatrixNameColor", TypeToString(typeof(Color), lblCMatrixName.ForeColor));
            configuration.Add("RowHeaderColor", TypeToString(typeof(Color), lblCRowHeader.BackColor));
            configuration.Add("ColumnHeaderColor", TypeToString(typeof(Color), lblCColumnHeader.BackColor));
            configuration.Add("MatrixNameFont", TypeToString(typeof(Font), lblFMatrixName.Font));
            configuration.Add("RowHeaderFont", TypeToString(typeof(Font), lblFRowHeader.Font));
            configuration.Add("ColumnHeaderFont", TypeToString(typeof(Font), lblFColumnHeader.Font));
            configuration.Add("DoubleFormat", cmbDouble.Text);
            configuration.Add("DateTimeFormat", cmbDateTime.Text);

            // Decimal values format without a fraction here, so rows 500 and columns 500 give
            // "500X500", which the load code splits again.
            configuration.Add("PreviewShowSize", string.Format("{0}X{1}", ncRowPreview.Value, ncColumnPreview.Value));
            configuration.Add("ReadOnlyEditorShowSize", string.Format("{0}X{1}", ncRowEditor.Value, ncColumnEditor.Value));
            configuration.Add("CategoryMaxNumber", nupdnCategoryMaxNo.Value.ToString());
            configuration.Add("UndoSize", nupdnUndoSize.Value.ToString());
            
            // Save to configure store
            this.app.SaveConfiguration("ELROTIA.Plugins.MatrixViewer.Editor", configuration);

            // The same dictionary is handed to the editor by Save.
            return configuration;
        }  
      
        /// <summary>
        /// Browser Row color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRow_Click(object sender, EventArgs e)
        {
            // The pattern shared by all four color handlers: seed the dialog with the current
            // color, and act only when the user confirms with OK and picks a different color.
            using (ColorDialog colorDlg = new ColorDialog())
            {
                colorDlg.AllowFullOpen = true;
                colorDlg.Color = lblCRowHeader.BackColor;
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblCRowHeader.BackColor != colorDlg.Color)
                    {
                        lblCRowHeader.BackColor = colorDlg.Color;
                        lblCRowHeader.Text = colorDlg.Color.Name;

                        // Tells the host that there is something to apply; isChange is what makes
                        // a later Save actually persist.
                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Browser Column color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCol_Click(object sender, EventArgs e)
        {
            using (ColorDialog colorDlg = new ColorDialog())
            {
                colorDlg.AllowFullOpen = true;
                colorDlg.Color = lblCColumnHeader.BackColor;
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblCColumnHeader.BackColor != colorDlg.Color)
                    {
                        lblCColumnHeader.BackColor = colorDlg.Color;
                        lblCColumnHeader.Text = colorDlg.Color.Name;

                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Browser MarixName color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCMatrixName_Click(object sender, EventArgs e)
        {
            using (ColorDialog colorDlg = new ColorDialog())
            {
                colorDlg.AllowFullOpen = true;
                // Seeded from ForeColor because this setting is the label's text color, matching
                // SetSettingValue and SaveConfiguration.
                colorDlg.Color = lblCMatrixName.ForeColor;
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblCMatrixName.ForeColor != colorDlg.Color)
                    {
                        lblCMatrixName.ForeColor = colorDlg.Color;
                        lblCMatrixName.Text = colorDlg.Color.Name;

                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Browser Category color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCCategory_Click(object sender, EventArgs e)
        {
            using (ColorDialog colorDlg = new ColorDialog())
            {
                colorDlg.AllowFullOpen = true;
                colorDlg.Color = lblCCategory.BackColor;
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblCCategory.BackColor != colorDlg.Color)
                    {
                        lblCCategory.BackColor = colorDlg.Color;
                        lblCCategory.Text = colorDlg.Color.Name;

                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Browser Row Font
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFRowHeader_Click(object sender, EventArgs e)
        {
            // The font handlers follow the color pattern but update only the label's Font; the
            // label text is not refreshed with the new name.
            using (FontDialog fontDlg = new FontDialog())
            {
                fontDlg.Font = lblFRowHeader.Font;
                if (fontDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblFRowHeader.Font != fontDlg.Font)
                    {
                        lblFRowHeader.Font = fontDlg.Font;

                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Browser Column Font
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFColumnHeader_Click(object sender, EventArgs e)
        {
            using (FontDialog fontDlg = new FontDialog())
            {
                fontDlg.Font = lblFColumnHeader.Font;
                if (fontDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblFColumnHeader.Font != fontDlg.Font)
                    {
                        lblFColumnHeader.Font = fontDlg.Font;

                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Browser MarixName Font
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFMatrixName_Click(object sender, EventArgs e)
        {
            using (FontDialog fontDlg = new FontDialog())
            {
                fontDlg.Font = lblFMatrixName.Font;
                if (fontDlg.ShowDialog() == DialogResult.OK)
                {
                    if (lblFMatrixName.Font != fontDlg.Font)
                    {
                        lblFMatrixName.Font = fontDlg.Font;

                        if (ApplyEnable != null)
                            ApplyEnable(this, true);

                        isChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Raised with true after every user edit on this page; the null checks let the page work
        /// with no subscriber.
        /// </summary>
        public event ApplyChangedHandler ApplyEnable;

        public void SetID(int i)
        {
            Id = i;
        }

        public int GetID()
        {
            return Id;
        }

        public void SetName(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        public void SetImage(Image img)
        {
            this.img =  img;
        }

        public Image GetImage()
        {
            return img;
        }

        /// <summary>
        /// Save configure
        /// </summary>
        public void Save()
        {
            // Without an edit since the last Save nothing is written or sent to the editor, so an
            // unchanged page costs nothing.
            if (isChange)
            {
                Dictionary<string, string> table = SaveConfiguration();   //Save config
                // Requires editor to be set, which only the public constructor does.
                editor.ApplyConfiguration(table);

                // Cleared only after both storing and applying succeed, so an exception leaves the
                // page still marked changed.
                isChange = false;
            }
        }

        private IApplication app;
        private bool isChange;
        /// <summary>
        /// Last format applied to the combo box or loaded from configuration; the TextChanged
        /// handlers compare against it to ignore assignments that change nothing.
        /// </summary>
        private string doubleFormat;
        private string datetimeFormat;

        /// <summary>
        /// User Defined Double Format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDouble_TextChanged(object sender, EventArgs e)
        {
            // TextChanged also fires when the text is set from code, so this comparison keeps
            // reloads of the same format from flagging a change.
            if (doubleFormat != cmbDouble.Text)
            {
                // A custom numeric format string does not throw on odd text, so this preview needs
                // no try block.
                lblDoubleFormatPreview.Text = DOUBLEPREVIEW.ToString(cmbDouble.Text);
                doubleFormat = cmbDouble.Text;

                if (ApplyEnable != null)
                    ApplyEnable(this, true);

                isChange = true;
            }
        }

        /// <summary>
        /// User Defined DateTime Format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDateTime_TextChanged(object sender, EventArgs e)
        {
            if (datetimeFormat != cmbDateTime.Text)
            {
                try
                {
                    // DateTime.ToString throws FormatException for an invalid format, for example
                    // a single-letter specifier it does not know.
                    lblDateTimePreview.Text = DateTime.Now.ToString(cmbDateTime.Text);
                }
                catch (FormatException)
                {
                    lblDateTimePreview.Text = string.Empty;
                }
                // Stored even when the preview failed, so the typed text is what SaveConfiguration
                // writes.
                datetimeFormat = cmbDateTime.Text;

                if (ApplyEnable != null)
                    ApplyEnable(this, true);

                isChange = true;
            }
        }

        private ucGridEditor editor;
        /// <summary>
        /// Shared by all six numeric controls; it does not check which control changed or whether
        /// the value really differs.
        /// </summary>
        private void numericControl_ValueChanged(object sender, EventArgs e)
        {
            if (ApplyEnable != null)
                ApplyEnable(this, true);

            isChange = true;
        }     
    }
}
