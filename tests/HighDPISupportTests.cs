/*
 * Checks that GetImageScaledByDPI scales either the size it is given or the image's own size by
 * Globals.DPIScalingFactor, and that it disposes the source image.
 */
using System.Drawing;
using Xunit;

namespace DalraBex.Extensions.VisualStudio.Packager.Tests
{
    public class HighDPISupportTests
    {
        [Fact]
        public void GetImageScaledByDPI_ScalesByFactorAndDisposesSource()
        {
            Globals.DPIScalingFactor = 1.5f;
            Bitmap source = new Bitmap(32, 32);

            Image scaled = source.GetImageScaledByDPI(16, 20);
            Image ownSize = new Bitmap(10, 8).GetImageScaledByDPI();

            // At a factor of 1.5, the 16 and 20 passed in become a 30 by 24 image, and a 10 by 8
            // image becomes 15 by 12.
            Assert.Equal(new Size(30, 24), scaled.Size);
            Assert.Equal(new Size(15, 12), ownSize.Size);
            Assert.Throws<System.ArgumentException>(() => source.Width);
        }
    }
}
