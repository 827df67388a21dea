/*
 * Rescales an image by the display's DPI factor so it appears at the intended size on high-DPI
 * screens.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    public static class HighDPISupport
    {
        /// <summary>
        /// Resizes the current image to fit well in High DPI Displays
        /// </summary>
        /// <param name="imageIn">Current Image</param>
        /// <param name="desiredHeight">Desired height of the resulted image</param>
        /// <param name="desiredWidth">Desired width of the resulted image</param>
        /// <returns>Resulted image</returns>
        public static Image GetImageScaledByDPI(this Image imageIn, int desiredHeight = 0, int desiredWidth = 0)
        {
            int sourceHeight, sourceWidth;
            // A zero size means the image's own dimension; either way it is multiplied by the
            // factor and rounded, so a 16-pixel edge becomes 24 at factor 1.5 and 20 at 1.25.
            if (desiredHeight == 0)
                sourceHeight = System.Convert.ToInt32(imageIn.Height * Globals.DPIScalingFactor);
            else
                sourceHeight = System.Convert.ToInt32(desiredHeight * Globals.DPIScalingFactor);

            if (desiredWidth == 0)
                sourceWidth = System.Convert.ToInt32(imageIn.Width * Globals.DPIScalingFactor);
            else
                sourceWidth = System.Convert.ToInt32(desiredWidth * Globals.DPIScalingFactor);

            // Globals.DPIScalingFactor must be set above zero first, since a zero width or height
            // makes the Bitmap constructor throw.
            Bitmap boundedImage = new Bitmap(sourceWidth, sourceHeight);
            using (Graphics graph = Graphics.FromImage(boundedImage))
            {
                InterpolationMode interpolation = InterpolationMode.HighQualityBicubic;
                // At factor 2 or above nearest-neighbor keeps edges sharp instead of blurring
                // them.
                if (Globals.DPIScalingFactor >= 2) interpolation = InterpolationMode.NearestNeighbor;

                graph.InterpolationMode = interpolation;
                graph.DrawImage(imageIn, new Rectangle(0, 0, sourceWidth, sourceHeight));
            }

            // The input image is disposed, so callers must use only the returned bitmap.
            imageIn.Dispose();
            return boundedImage;
        }

    }
}
