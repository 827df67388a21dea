using System.Drawing;
using System.IO;

namespace DalraBex.Extensions.VisualStudio.Packager.Properties
{
    /// <summary>
    /// The dialog's images, embedded from the Resources folder. Each read gives a new image, since
    /// GetImageScaledByDPI disposes the one it is given.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Logo => Load("Logo");
        internal static Bitmap Options32 => Load("Options32");
        internal static Bitmap Refresh32 => Load("Refresh32");
        internal static Bitmap Key32 => Load("Key32");

        private static Bitmap Load(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("DalraBex.Extensions.VisualStudio.Packager.Resources." + name + ".png"))
            using (Image image = Image.FromStream(stream))
                return new Bitmap(image);
        }
    }
}
