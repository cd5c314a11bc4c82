/*
 * Shows the variables of a shared Design and lets the user choose a response surface type (three
 * central composite variants or Box-Behnken) and edit the star point distance. The constructor
 * builds the controls, fills a fixed comparison table through an InfoPresenter, then validates.
 * displayDesign copies the design's state into the radio buttons, the table highlight and the
 * alpha box. The event handlers write the user's choices back into the design and then call
 * displayDesign again. Alpha edits are parsed on each text change, and a parse failure restores
 * the shown value.
 */
namespace XPeriment
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// panel for selecting the type of response surface design and the
    /// star point distance of central composite designs
    /// </summary>
    public class DetailsResponseSurfacePanel : DetailsPanel
    {
        /// <summary>
        /// required designer variable.
        /// </summary>
        private IContainer components;

        private Label variablesLbl;
        private ListView variablesLsv;
        private ColumnHeader idChdr;
        private ColumnHeader nameChdr;
        private ColumnHeader typeChdr;
        private ColumnHeader constraintsChdr;
        private ColumnHeader levelCountChdr;
        private ListView infoTable;
        private GroupBox repsonseSurfaceTypeGbx;
        private TextBox alphaTxt;
        private Label alphaLbl;
        private PictureBox cciPbx;
        private PictureBox ccfPbx;
        private PictureBox cccPbx;
        private RadioButton typeCCFRbt;
        private RadioButton typeCCIRbt;
        private RadioButton typeCCCRbt;
        private PictureBox bbPbx;
        private RadioButton typeBBRbt;
        /// <summary>
        /// The three CCD radio buttons sit inside this box, while the Box-Behnken button sits in
        /// the outer box. WinForms only unchecks sibling radio buttons in the same container, so
        /// the handlers clear the other group by hand.
        /// </summary>
        private GroupBox ccdGbx;
        private ToolTip starPointDistanceTip;

        /// <summary>
        /// clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // components stays null when the parameterless constructor is used, because that
            // constructor never calls InitializeComponent.
            if ( disposing && ( this.components != null ) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager( typeof( DetailsResponseSurfacePanel ) );

            this.variablesLbl = new Label();
            this.variablesLsv = new ListView();
            this.idChdr = new ColumnHeader();
            this.nameChdr = new ColumnHeader();
            this.typeChdr = new ColumnHeader();
            this.constraintsChdr = new ColumnHeader();
            this.levelCountChdr = new ColumnHeader();

            this.infoTable = new ListView();

            this.repsonseSurfaceTypeGbx = new GroupBox();
            this.ccdGbx = new GroupBox();
            this.cccPbx = new PictureBox();
            this.typeCCCRbt = new RadioButton();
            this.typeCCIRbt = new RadioButton();
            this.alphaTxt = new TextBox();
            this.typeCCFRbt = new RadioButton();
            this.alphaLbl = new Label();
            this.ccfPbx = new PictureBox();
            this.cciPbx = new PictureBox();
            this.bbPbx = new PictureBox();
            this.typeBBRbt = new RadioButton();
            this.starPointDistanceTip = new ToolTip( this.components );

            this.repsonseSurfaceTypeGbx.SuspendLayout();
            this.ccdGbx.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.cccPbx ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.ccfPbx ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.cciPbx ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.bbPbx ) ).BeginInit();
            this.SuspendLayout();
            // 
            // variablesLbl
            // 
            this.variablesLbl.AutoSize = true;
            this.variablesLbl.Location = new Point( 15, 23 );
            this.variablesLbl.Name = "variablesLbl";
            this.variablesLbl.Size = new Size( 88, 13 );
            this.variablesLbl.TabIndex = 0;
            this.variablesLbl.Text = "&Design variables:";
            this.variablesLbl.Click += new EventHandler(this.variablesLbl_Click);
            // 
            // variablesLsv
            // 
            this.variablesLsv.AutoArrange = false;
            this.variablesLsv.Columns.AddRange( new ColumnHeader[] {
            this.idChdr,
            this.nameChdr,
            this.typeChdr,
            this.constraintsChdr,
            this.levelCountChdr} );
            this.variablesLsv.FullRowSelect = true;
            this.variablesLsv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.variablesLsv.Location = new Point( 18, 39 );
            this.variablesLsv.MultiSelect = false;
            this.variablesLsv.Name = "variablesLsv";
            this.variablesLsv.Size = new Size( 385, 196 );
            this.variablesLsv.TabIndex = 1;
            this.variablesLsv.TabStop = false;
            this.variablesLsv.UseCompatibleStateImageBehavior = false;
            this.variablesLsv.View = View.Details;
            this.variablesLsv.SelectedIndexChanged += new EventHandler(this.variablesLsv_SelectedIndexChanged);
            // 
            // idChdr
            // 
            this.idChdr.Text = "ID";
            this.idChdr.Width = 42;
            // 
            // nameChdr
            // 
            this.nameChdr.Text = "Name";
            this.nameChdr.Width = 87;
            // 
            // typeChdr
            // 
            this.typeChdr.Text = "AnalyzisType";
            this.typeChdr.Width = 86;
            // 
            // constraintsChdr
            // 
            this.constraintsChdr.Text = "Constraints";
            this.constraintsChdr.Width = 81;
            // 
            // levelCountChdr
            // 
            this.levelCountChdr.Text = "No. of Levels";
            this.levelCountChdr.Width = 85;
            // 
            // infoTable
            // 
            this.infoTable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.infoTable.Location = new Point( 18, 254 );
            this.infoTable.MultiSelect = false;
            this.infoTable.Name = "infoTable";
            this.infoTable.Size = new Size( 853, 103 );
            this.infoTable.TabIndex = 3;
            this.infoTable.UseCompatibleStateImageBehavior = false;
            // 
            // repsonseSurfaceTypeGbx
            // 
            this.repsonseSurfaceTypeGbx.Controls.Add( this.ccdGbx );
            this.repsonseSurfaceTypeGbx.Controls.Add( this.bbPbx );
            this.repsonseSurfaceTypeGbx.Controls.Add( this.typeBBRbt );
            this.repsonseSurfaceTypeGbx.Location = new Point( 427, 23 );
            this.repsonseSurfaceTypeGbx.Name = "repsonseSurfaceTypeGbx";
            this.repsonseSurfaceTypeGbx.Size = new Size( 444, 212 );
            this.repsonseSurfaceTypeGbx.TabIndex = 2;
            this.repsonseSurfaceTypeGbx.TabStop = false;
            this.repsonseSurfaceTypeGbx.Text = "Select response s&urface type:";
            // 
            // ccdGbx
            // 
            this.ccdGbx.Controls.Add( this.cccPbx );
            this.ccdGbx.Controls.Add( this.typeCCCRbt );
            this.ccdGbx.Controls.Add( this.typeCCIRbt );
            this.ccdGbx.Controls.Add( this.alphaTxt );
            this.ccdGbx.Controls.Add( this.typeCCFRbt );
            this.ccdGbx.Controls.Add( this.alphaLbl );
            this.ccdGbx.Controls.Add( this.ccfPbx );
            this.ccdGbx.Controls.Add( this.cciPbx );
            this.ccdGbx.Location = new Point( 30, 19 );
            this.ccdGbx.Name = "ccdGbx";
            this.ccdGbx.Size = new Size( 384, 149 );
            this.ccdGbx.TabIndex = 16;
            this.ccdGbx.TabStop = false;
            this.ccdGbx.Text = "Central Composite (CCD):";
            // 
            // cccPbx
            // 
            this.cccPbx.Image = ((Image)( resources.GetObject( "cccPbx.Image" ) ));
            this.cccPbx.Location = new Point( 6, 19 );
            this.cccPbx.Name = "cccPbx";
            this.cccPbx.Size = new Size( 32, 32 );
            this.cccPbx.SizeMode = PictureBoxSizeMode.CenterImage;
            this.cccPbx.TabIndex = 11;
            this.cccPbx.TabStop = false;
            // 
            // typeCCCRbt
            // 
            this.typeCCCRbt.AutoSize = true;
            this.typeCCCRbt.Location = new Point( 42, 27 );
            this.typeCCCRbt.Name = "typeCCCRbt";
            this.typeCCCRbt.Size = new Size( 121, 17 );
            this.typeCCCRbt.TabIndex = 0;
            this.typeCCCRbt.TabStop = true;
            this.typeCCCRbt.Text = "&Circumscribed (CCC)";
            this.typeCCCRbt.UseVisualStyleBackColor = true;
            this.typeCCCRbt.Click += new EventHandler(this.setCCType);
            // 
            // typeCCIRbt
            // 
            this.typeCCIRbt.AutoSize = true;
            this.typeCCIRbt.Location = new Point( 42, 71 );
            this.typeCCIRbt.Name = "typeCCIRbt";
            this.typeCCIRbt.Size = new Size( 94, 17 );
            this.typeCCIRbt.TabIndex = 1;
            this.typeCCIRbt.TabStop = true;
            this.typeCCIRbt.Text = "&Inscribed (ICC)";
            this.typeCCIRbt.UseVisualStyleBackColor = true;
            this.typeCCIRbt.Click += new EventHandler(this.setCCType);
            // 
            // alphaTxt
            // 
            this.alphaTxt.Location = new Point( 307, 24 );
            this.alphaTxt.Name = "alphaTxt";
            this.alphaTxt.Size = new Size( 62, 20 );
            this.alphaTxt.TabIndex = 5;
            this.alphaTxt.TextAlign = HorizontalAlignment.Right;
            this.alphaTxt.TextChanged += new EventHandler(this.setAlpha);
            // 
            // typeCCFRbt
            // 
            this.typeCCFRbt.AutoSize = true;
            this.typeCCFRbt.Location = new Point( 42, 115 );
            this.typeCCFRbt.Name = "typeCCFRbt";
            this.typeCCFRbt.Size = new Size( 84, 17 );
            this.typeCCFRbt.TabIndex = 2;
            this.typeCCFRbt.TabStop = true;
            this.typeCCFRbt.Text = "&Faced (FCC)";
            this.typeCCFRbt.UseVisualStyleBackColor = true;
            this.typeCCFRbt.Click += new EventHandler(this.setCCType);
            // 
            // alphaLbl
            // 
            this.alphaLbl.AutoSize = true;
            this.alphaLbl.Location = new Point( 203, 29 );
            this.alphaLbl.Name = "alphaLbl";
            this.alphaLbl.Size = new Size( 98, 13 );
            this.alphaLbl.TabIndex = 4;
            this.alphaLbl.Text = "&Star point distance:";
            this.starPointDistanceTip.SetToolTip( this.alphaLbl, "double-click to reset value" );
            this.alphaLbl.DoubleClick += new EventHandler(this.resetAlpha);
            // 
            // ccfPbx
            // 
            this.ccfPbx.Image = ((Image)( resources.GetObject( "ccfPbx.Image" ) ));
            this.ccfPbx.Location = new Point( 6, 107 );
            this.ccfPbx.Name = "ccfPbx";
            this.ccfPbx.Size = new Size( 32, 32 );
            this.ccfPbx.SizeMode = PictureBoxSizeMode.CenterImage;
            this.ccfPbx.TabIndex = 12;
            this.ccfPbx.TabStop = false;
            // 
            // cciPbx
            // 
            this.cciPbx.Image = ((Image)( resources.GetObject( "cciPbx.Image" ) ));
            this.cciPbx.Location = new Point( 6, 63 );
            this.cciPbx.Name = "cciPbx";
            this.cciPbx.Size = new Size( 32, 32 );
            this.cciPbx.SizeMode = PictureBoxSizeMode.CenterImage;
            this.cciPbx.TabIndex = 13;
            this.cciPbx.TabStop = false;
            // 
            // bbPbx
            // 
            this.bbPbx.Image = ((Image)( resources.GetObject( "bbPbx.Image" ) ));
            this.bbPbx.Location = new Point( 36, 170 );
            this.bbPbx.Name = "bbPbx";
            this.bbPbx.Size = new Size( 32, 32 );
            this.bbPbx.SizeMode = PictureBoxSizeMode.CenterImage;
            this.bbPbx.TabIndex = 15;
            this.bbPbx.TabStop = false;
            // 
            // typeBBRbt
            // 
            this.typeBBRbt.AutoSize = true;
            this.typeBBRbt.Location = new Point( 72, 178 );
            this.typeBBRbt.Name = "typeBBRbt";
            this.typeBBRbt.Size = new Size( 112, 17 );
            this.typeBBRbt.TabIndex = 3;
            this.typeBBRbt.TabStop = true;
            this.typeBBRbt.Text = "Bo&x-Behnken (BB)";
            this.typeBBRbt.UseVisualStyleBackColor = true;
            this.typeBBRbt.Click += new EventHandler(this.setBB);
            // 
            // DetailsResponseSurfacePanel
            // 
            this.Controls.Add( this.repsonseSurfaceTypeGbx );
            this.Controls.Add( this.infoTable );
            this.Controls.Add( this.variablesLbl );
            this.Controls.Add( this.variablesLsv );
            this.Name = "DetailsResponseSurfacePanel";
            this.Size = new Size( 888, 380 );
            this.repsonseSurfaceTypeGbx.ResumeLayout( false );
            this.repsonseSurfaceTypeGbx.PerformLayout();
            this.ccdGbx.ResumeLayout( false );
            this.ccdGbx.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.cccPbx ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.ccfPbx ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.cciPbx ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.bbPbx ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        /// <summary>
        /// creates a panel with a sized table and grid with a design
        /// </summary>
        /// <param name="design">the design to be displayed</param>
        public DetailsResponseSurfacePanel( Design design )
            : base( design )
        {
            // Controls must exist before displayInfo wraps infoTable, because displayDesign
            // depends on the info presenter that displayInfo creates.
            this.InitializeComponent();

            // now resize the panel;
            this.displayInfo();
            this.Size = this.Size;
            this.ResumeLayout( false );
            this.PerformLayout();

            this.validateDesign();
        }

        /// <summary>
        /// dummy constructor for design purposes only
        /// </summary>
        public DetailsResponseSurfacePanel()
            : base()
        {
        }

        /// <summary>
        /// displays the variables and the selected response surface type
        /// in the controls
        /// </summary>
        protected override void displayDesign()
        {
            // Fills the variables list in viewer mode on every redisplay, so it follows changes to
            // the design.
            design.presentVariables( this.variablesLsv, ListViewType.viewer );

            // allow a box-behnken desing only for more than 2 design variables

            this.typeBBRbt.Enabled = design.countVariables( VariableType.design ) >= 3;
            // A Box-Behnken choice made earlier is dropped once there are fewer than three design
            // variables. For example, with 2 variables the type becomes unknown and the switch
            // below clears every button.
            if ( !this.typeBBRbt.Enabled && design.responseSurface.type == ResponseSurfaceType.boxBehnken )
                design.responseSurface.type = ResponseSurfaceType.unknown;

            // allow a box-behnken desing only for certain design variables

            int cnt = design.countVariables( VariableType.design );
            // && binds tighter than ||, so the allowed counts are up to 7, 9 to 12, or exactly 16.
            // For example, 8 or 13 variables disable the button. This assignment keeps the
            // at-least-three check made above.
            this.typeBBRbt.Enabled = this.typeBBRbt.Enabled && ( cnt <= 7 || cnt >= 9 && cnt <= 12 || cnt == 16 );

            // The highlight indexes match the row order built in displayInfo: 0 is CCC, 1 is ICC,
            // 2 is FCC and 3 is Box-Behnken.
            switch ( design.responseSurface.type )
            {
                case ResponseSurfaceType.unknown:
                    this.info.noHighlight();
                    this.typeCCCRbt.Checked = false;
                    this.typeCCFRbt.Checked = false;
                    this.typeCCIRbt.Checked = false;
                    this.typeBBRbt.Checked = false;
                    break;
                case ResponseSurfaceType.ccc:
                    this.info.highlight( 0 );
                    this.typeCCCRbt.Checked = true;
                    break;
                case ResponseSurfaceType.icc:
                    this.info.highlight( 1 );
                    this.typeCCIRbt.Checked = true;
                    break;
                case ResponseSurfaceType.fcc:
                    this.info.highlight( 2 );
                    this.typeCCFRbt.Checked = true;
                    break;
                case ResponseSurfaceType.boxBehnken:
                    this.info.highlight( 3 );
                    this.typeBBRbt.Checked = true;
                    break;
            }
            // Setting Text raises TextChanged, so setAlpha runs and stores the four-decimal value
            // back into alpha. For example, a distance of 1.68179 is shown and stored as 1.6818.
            this.alphaTxt.Text = string.Format( "{0:0.0000}", design.getStarPointDistance() );
        }

        /// <summary>
        /// These are filled once by displayInfo. info stays null if displayInfo never ran, as with
        /// the parameterless constructor.
        /// </summary>
        private string[] infoHeaders;
        private int[] infoColumnWidths;
        private string[][] infoText;
        private InfoPresenter info;

        /// <summary>
        /// displays a table which shows some of the properties of the different
        /// response surface designs
        /// </summary>
        private void displayInfo()
        {
            // Each row of infoText holds one entry per header, in this column order.
            this.infoHeaders = new string[] { "Design:", "No. of Levels:", "Uses Points Outside +/- 1:", "Accuracy of Estimates:" };

            this.infoColumnWidths = new int[] { 120, 70, 160, -1 };

            // The rows must stay in the order used by displayDesign's highlight indexes.
            this.infoText = new string[4][];
            this.infoText[0] = new string[4];
            this.infoText[0][0] = "Circumscribed (CCC)";
            this.infoText[0][1] = "5";
            this.infoText[0][2] = "Yes";
            this.infoText[0][3] = "Good over entire design space";
            this.infoText[1] = new string[4];
            this.infoText[1][0] = "Inscribed (ICC)";
            this.infoText[1][1] = "5";
            this.infoText[1][2] = "No";
            this.infoText[1][3] = "Good over central subset of design space";
            this.infoText[2] = new string[4];
            this.infoText[2][0] = "Faced (FCC)";
            this.infoText[2][1] = "3";
            this.infoText[2][2] = "No";
            this.infoText[2][3] = "Fair over entire design space, but poor for pure quadratic coefficients";
            this.infoText[3] = new string[4];
            this.infoText[3][0] = "Box-Behnken (BB)";
            this.infoText[3][1] = "3";
            this.infoText[3][2] = "No";
            this.infoText[3][3] = "Good over entire design space, but more uncertainty on the edges of the design space";

            this.info = new InfoPresenter( this.infoTable, true );
            this.info.show( this.infoHeaders, this.infoColumnWidths, this.infoText );
        }

        //---------------------------------------------
        // component-specific actions
        //---------------------------------------------


        /// <summary>
        /// the settings of this panel are always valid
        /// </summary>
        /// <returns>always true</returns>
        protected override bool validateThis()
        {
            // There is nothing to check here, because displayDesign already keeps the type
            // consistent with the variable count.
            bool res = true;

            return res;
        }


        private void setBB( object sender, EventArgs e )
        {
            // Click can fire without the button being checked, so the design changes only when it
            // is checked. The CCD buttons are in another container, so they are cleared here.
            if ( this.typeBBRbt.Checked )
            {
                design.setCentralCompositeType( ResponseSurfaceType.boxBehnken );
                this.typeCCCRbt.Checked = false;
                this.typeCCFRbt.Checked = false;
                this.typeCCIRbt.Checked = false;
            }
            this.displayDesign();
            // Box-Behnken is the only type choice whose handler regenerates the design here, and
            // it does so after redisplaying.
            design.regenerate();
        }

        /// <summary>
        /// This handler is shared by all three CCD buttons. Within ccdGbx at most one is checked,
        /// so the first match decides the type and Box-Behnken is unchecked. If none is checked,
        /// the design is untouched and only the view is refreshed.
        /// </summary>
        private void setCCType( object sender, EventArgs e )
        {
            if ( this.typeCCCRbt.Checked )
            {
                this.typeBBRbt.Checked = false;
                design.setCentralCompositeType( ResponseSurfaceType.ccc );
            }
            else if ( this.typeCCFRbt.Checked )
            {
                this.typeBBRbt.Checked = false;
                design.setCentralCompositeType( ResponseSurfaceType.fcc );
            }
            else if ( this.typeCCIRbt.Checked )
            {
                this.typeBBRbt.Checked = false;
                design.setCentralCompositeType( ResponseSurfaceType.icc );
            }
            this.displayDesign();
        }

        private void setAlpha( object sender, EventArgs e )
        {
            // This runs on every keystroke and on every programmatic Text change made by
            // displayDesign.
            string newValue = this.alphaTxt.Text;
            try
            {
                // Empty or partial input such as "-" throws FormatException. A value such as "1."
                // parses and forces regeneration at once.
                design.responseSurface.alpha = Convert.ToDouble( newValue );
                design.forceRegeneration( true );
            }

            catch ( FormatException exc )
            {
                // invalid number, restore old value
                Console.WriteLine( exc.Message );
                // Writing Text here re-enters setAlpha with a parseable value, so alpha is set
                // again from the displayed number.
                this.alphaTxt.Text = string.Format( "{0:0.0000}", design.getStarPointDistance() );
            }
        }



        private void variablesLsv_SelectedIndexChanged( object sender, EventArgs e )
        {
        }

        private void variablesLbl_Click( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// resests the star point distance alpha to the default value
        /// </summary>
        /// <param name="sender">sender of the signal</param>
        /// <param name="e">event arguments</param>
        private void resetAlpha( object sender, EventArgs e )
        {
            // Zero is stored first, and the value displayed afterwards comes from
            // getStarPointDistance. If that text differs from the box's current text, setAlpha
            // stores it back into alpha. If it is the same, alpha stays at zero.
            design.responseSurface.alpha = 0.0;
            this.displayDesign();
        }
    }
}
