/*
 * Shows a print preview for a PrintDocument and prints it from a toolbar button. The image
 * constructor first builds the form around a fresh document and then attaches PrintImages.
 * PrintImages draws one image over the whole margin area, or two images stacked in halves, each
 * scaled to fit.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>Print preview with a Print button, for a viewer's document or for one or two images printed one above the other.</summary>
    public class frmPrint : Form
    {
        private PrintDocument document;
        private Image img1, img2;

        public bool isPrintAvailable
        {
            get { return PrinterSettings.InstalledPrinters.Count > 0; }
        }

        public frmPrint(IApplication app, Image img1, Image img2)
            : this(app, new PrintDocument())
        {
            this.img1 = img1;
            this.img2 = img2;
            document.PrintPage += PrintImages;
        }

        public frmPrint(IApplication app, PrintDocument document)
        {
            this.document = document;
            Text = "Print";
            ClientSize = new Size(600, 700);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            PrintPreviewControl preview = new PrintPreviewControl { Dock = DockStyle.Fill, Document = document };
            ToolStrip bar = new ToolStrip();
            // Printing sets DialogResult to OK, which closes the form when it is shown modally.
            bar.Items.Add("Print", null, (s, e) => { document.Print(); DialogResult = DialogResult.OK; });
            Controls.Add(preview);
            Controls.Add(bar);
        }

        public bool IsPrinterValid()
        {
            return document.PrinterSettings.IsValid;
        }

        private void PrintImages(object sender, PrintPageEventArgs e)
        {
            Rectangle area = e.MarginBounds;
            // Example: a margin area 700 high holds one image 700 high, or two images 350 high
            // each, with the second starting 350 lower.
            int height = img2 == null ? area.Height : area.Height / 2;
            DrawFitted(e.Graphics, img1, new Rectangle(area.X, area.Y, area.Width, height));
            if (img2 != null)
                DrawFitted(e.Graphics, img2, new Rectangle(area.X, area.Y + height, area.Width, height));
        }

        private static void DrawFitted(Graphics g, Image img, Rectangle box)
        {
            if (img == null)
                return;
            // The smaller ratio keeps the aspect ratio: a 1200×400 image in a 600×400 box scales
            // by 0.5 to 600×200 and is drawn from the box's top-left corner.
            float scale = System.Math.Min((float)box.Width / img.Width, (float)box.Height / img.Height);
            g.DrawImage(img, box.X, box.Y, img.Width * scale, img.Height * scale);
        }
    }
}
