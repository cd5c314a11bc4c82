using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Oblevex
{
    public class eglPictureBox : Panel
    {
        private const int imgW = 32;
        private const int imgH = 32;
        private const int textPosition = 40;
        
        /// <summary>
        /// System IContainer object to use in collecting 
        /// object's resources
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        private Rectangle imgRect = Rectangle.Empty;
        private Image img;
        /// <summary>
        /// Text appeared at the bottom of the the control
        /// </summary>
        private string text = String.Empty;
        private Brush activeBrush;
        private SizeF txtSize = Size.Empty;

        /// <summary>
        /// OnClick Event which is raised when a user click on 
        /// this control
        /// </summary>
        private MouseEventHandler clickHandlers;
        /// <summary>
        /// This hides Control.Click. Only code that holds the reference as eglPictureBox subscribes
        /// here, while code that holds it as Control or Panel gets the base event.
        /// </summary>
        public new event MouseEventHandler Click
        {
            // The add and remove accessors lock on the instance, so handlers can be added or
            // removed from several threads without losing an update to the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                clickHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                clickHandlers -= value;
            }
        }

        private bool isActive = false;
        private Control con = null; // a control to show when this control is clicked on
        
        private int Id; // an identity assigned to a picture box

        /// <summary>
        /// User can initialize a label with text and an image
        /// </summary>
        /// <param name="text"></param>
        /// <param name="img"></param>
        public eglPictureBox(string text, Image img) : this()
        {
            // A null caption is stored as String.Empty, so the paint code can compare text without
            // a null check. The measurement below uses the parameter as passed.
            this.text = (text == null) ? String.Empty : text;
            this.img = img;

            // get size
            this.txtSize = CreateGraphics().MeasureString(text, Font);
        }

        /// <summary>
        /// User can only create this tab user control, then 
        /// add a picture image later
        /// </summary>
        public eglPictureBox()
        {
            // Each instance creates its own brush, and Dispose does not release it.
            activeBrush = new SolidBrush(Color.FromArgb(60, Color.DimGray));
        }

        private bool onMouseHover = false; // a flag to paint this picture box with dimgray color

        /// <summary>
        /// Class clean up function
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region public area
        /// <summary>
        /// Gets or sets the contained text in this control
        /// </summary>
        [DefaultValue("eglPictureBox")]
        public string TabText
        {
            get
            {
                return text;
            }
            set
            {
                // The cached txtSize is refreshed on every text change. It is measured with the
                // Font in use at that moment, so a later Font change leaves it stale.
                this.text = (value == null) ? string.Empty : value;

                // update size
                this.txtSize = CreateGraphics().MeasureString(text, Font);
            }
        }

        /// <summary>
        /// Gets or sets the image to display on this control
        /// </summary>
        public Image Image
        {
            get
            {
                return this.img;
            }

            set
            {
                this.img = value;
            }
        }

        /// <summary>
        /// Gets or sets the current state of this control
        /// (such as whether a user is viewing it or not)
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
            }
        }

        /// <summary>
        /// Gets or sets a control
        /// </summary>
        public Control Control
        {
            get
            {
                return con;
            }
            set
            {
                con = value;
            }
        }

        #endregion public area

        #region private area

        private Point ImageDisplayRect()
        {
            // For a 100 by 92 tile this gives x = (100 - 32) / 2 = 34 and y = (92 - 20 - 32) / 2 =
            // 20, which centres the 32 by 32 image horizontally.
            int x = (Width - imgW) / 2;
            int y = (Height - 20 - imgH) / 2;

            return new Point(x, y);
        }

        private PointF TextPostion()
        {
            // The caption is measured again on every paint with the current Font, so this position
            // follows font changes even when txtSize is older.
            SizeF textSize;
            using (Graphics g = CreateGraphics())
            {
                textSize = g.MeasureString(text, Font);
            }

            float x = (Width - textSize.Width) / 2f;
            float y = textPosition + (Width - textPosition - textSize.Height) / 2f;

            return new PointF(x, y);
        }

        /// <summary>
        /// Raised when user click on this control
        /// Overrides OnMouseClick to cast a select event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Handlers added to the new Click event are called before the base click handling, and
            // they receive the mouse arguments of the click.
            if (clickHandlers != null)
            {
                clickHandlers(this, e);
            }

            // IsActive is set here but nothing in this class ever clears it, so the tile stays
            // shaded until the owner sets IsActive to false.
            isActive = true;

            base.OnMouseClick(e);
            // Invalidate(false) repaints only this control and not its child controls. This is
            // enough because the hover and active state affect only this control's own drawing.
            Invalidate(false);
        }

        /// <summary>
        /// Gets or sets the specific identity of each picture box
        /// </summary>
        public int ID
        {
            get
            {
                return Id;
            }
            set
            {
                Id = value;
            }
        }

        /// <summary>
        /// Raised when mouse hover on this control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            onMouseHover = true;

            base.OnMouseEnter(e);
            Invalidate(false);
        }

        /// <summary>
        /// Raised when mouse move away from this control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            onMouseHover = false;

            base.OnMouseLeave(e);
            Invalidate(false);
        }

        /// <summary>
        /// Responsible for painting this control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // design mode -> this only draws text at the center of the 'canvas'
            if (DesignMode)
            {
                // In design mode the caption is drawn alone, centred from the cached txtSize, and
                // no image or hover shade is drawn.
                e.Graphics.DrawString(text, Font, Brushes.Black, new PointF((Width - txtSize.Width) / 2, (Height - txtSize.Height) / 2));
            }
            // runtime mode
            else
            {
                // if an image is provided than draw it
                if (img != null && text.CompareTo(String.Empty) != 0)
                {
                    Point imgPostion = ImageDisplayRect();
                    PointF txtPostion = TextPostion();

                    e.Graphics.DrawImage(img, imgPostion.X, imgPostion.Y, imgW, imgH);
                    e.Graphics.DrawString(text, Font, Brushes.Black, txtPostion);
                }
                // img is provided but text is not provided
                else if (img != null && text.CompareTo(String.Empty) == 0)
                {
                    e.Graphics.DrawImage(img, ClientRectangle);
                }
                // the contrary to the previous one
                else if (img == null && text.CompareTo(String.Empty) != 0)
                {
                    e.Graphics.DrawString(text, Font, Brushes.Black, new PointF((Width - txtSize.Width) / 2, (Height - txtSize.Height) / 2));
                }
                
                // tab events
                if (onMouseHover == true || isActive == true)
                {
                    // The shade is painted after the image and caption so that its translucent
                    // gray (alpha 60) tints them. Both hovering and being selected give the same
                    // shade.
                    e.Graphics.FillRectangle(activeBrush, 0, 0, Width, Height);
                }
            }

            base.OnPaint(e);
        }

        #endregion private area

        public override string ToString()
        {
            return String.Format("ID: {0} Name: {1}", Id, text);
        }
    }

}
