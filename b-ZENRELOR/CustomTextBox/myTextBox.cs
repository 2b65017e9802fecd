/*
 * A TextBox that, after the native control handles its paint and print messages, draws a one-pixel
 * frame in its own background color over the client-area edge.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CustomTextBox
{
    public class myTextBox : TextBox
    {
        public myTextBox()
        {
        }
        protected override void WndProc(ref Message m)
        {
            // The native control must draw first so the frame covers its edge pixels.
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case 0xF:
                case 0x317:
                case 0x318:
                    // DrawRectangle covers Width+1 pixels, so the size subtracts one to keep the
                    // frame inside the client area.
                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    using (Brush brush = new SolidBrush(this.BackColor))
                    using (Pen pen = new Pen(brush, 1f))
                    g.DrawRectangle(pen, new Rectangle(0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1));
                    break;
            }
        }
    }
}
