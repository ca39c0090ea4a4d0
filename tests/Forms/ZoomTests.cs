using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Windows.Forms;
using Xunit;

namespace DraneVio.Tests.Forms
{
    public class ZoomTests
    {
        /// <summary>
        /// Lets a test click and paint the control as the form does.
        /// </summary>
        private class UserZoom : Zoom
        {
            public void Click(int x, int y)
            {
                this.OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public Bitmap Paint()
            {
                Bitmap image = new Bitmap(this.Width, this.Height);
                using (Graphics g = Graphics.FromImage(image))
                    this.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height)));
                return image;
            }
        }

        [Fact]
        public void AClickOnANotchSelectsItsScaleAndTheNotchesAreDrawn()
        {
            UserZoom zoom = new UserZoom();
            zoom.Scales = new List<double> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            double scale = 0;
            zoom.ZoomChanged += delegate(object sender, ZoomChangedEventArgs e) { scale = e.Scale; };

            zoom.Click(zoom.Width / 2, 3 * 14 + 7);
            Assert.Equal(4, scale);
            Assert.Equal(3, zoom.SelectedScaleNotch);
            // Between two notches the image is transparent, and a click there is dropped.
            zoom.Click(zoom.Width / 2, 5 * 14);
            Assert.Equal(3, zoom.SelectedScaleNotch);

            using (Bitmap image = zoom.Paint())
            {
                Assert.Equal(255, image.GetPixel(zoom.Width / 2, 7 * 14 + 7).A);
                Assert.Equal(0, image.GetPixel(zoom.Width / 2, 7 * 14).A);
            }
            // Back to no notch, the declared default: nothing is selected and no scale is sent.
            zoom.SelectedScaleNotch = -1;
            Assert.Equal(-1, zoom.SelectedScaleNotch);
            Assert.Equal(4, scale);
        }
    }
}
