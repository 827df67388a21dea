// Small working replacement for the DalraBex packaging library: writes an .otex package as a zip of
// the source folder's files plus a manifest holding the extension's name and product code.
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace DalraBex.Extensions.Packager
{
    /// <summary>What a successful packaging produced.</summary>
    public class ExtensionInfo
    {
        public string Name { get; set; }
        public string Destination { get; set; }
    }

    public static class Packager
    {
        public const string ManifestName = "extension.manifest";

        /// <summary>
        /// Writes destinationFolder/name.otex. Returns null, writing nothing, when that file exists
        /// already; throws when either folder does not exist.
        /// </summary>
        public static ExtensionInfo CreatePackage(string name, Guid productCode, string sourceFolder, string destinationFolder)
        {
            if (!Directory.Exists(sourceFolder)) throw new DirectoryNotFoundException("Source folder not found: " + sourceFolder);
            if (!Directory.Exists(destinationFolder)) throw new DirectoryNotFoundException("Destination folder not found: " + destinationFolder);

            string package = Path.Combine(destinationFolder, name + ".otex");
            if (File.Exists(package)) return null;

            string root = Path.GetFullPath(sourceFolder);
            string[] files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            using (ZipArchive zip = new ZipArchive(File.Create(package), ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    if (string.Equals(Path.GetExtension(file), ".otex", StringComparison.OrdinalIgnoreCase)) continue;
                    string entry = file.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    using (Stream target = zip.CreateEntry(entry.Replace('\\', '/')).Open())
                    using (Stream source = File.OpenRead(file))
                        source.CopyTo(target);
                }
                using (Stream manifest = zip.CreateEntry(ManifestName).Open())
                    new XDocument(new XElement("Extension", new XElement("Name", name),
                                                            new XElement("ProductCode", productCode))).Save(manifest);
            }
            return new ExtensionInfo { Name = name, Destination = destinationFolder };
        }
    }
}
