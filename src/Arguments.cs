/*
 * Keeps the packaging arguments for the selected project and persists two of them, extension name
 * and product code, in an XML file at the project's FullPath. The constructor seeds every argument
 * from project defaults and then calls Load, which overrides the two persisted values from the
 * file when it exists. Load and Save both go through IsValid and Default, so a file lacking either
 * value is rewritten with project defaults before it is read or updated. Each method checks for
 * the UI thread because the values come from the Visual Studio automation model.
 */
using System.IO;
using System.Xml.Linq;
using Microsoft.VisualStudio.Shell;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    public class Arguments
    {
        public Argument ExtensionName { get; }
        public Argument ProductCode { get; }
        public Argument SourceFolder { get; }
        public Argument DestinationFolder { get; }

        private const string ArgsNodeName = "Arguments";

        public Arguments()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            ExtensionName = new Argument(Argument.ArgumentType.EXTENSION_NAME);
            ProductCode = new Argument(Argument.ArgumentType.PRODUCT_CODE);
            SourceFolder = new Argument(Argument.ArgumentType.SOURCE_FOLDER);
            DestinationFolder = new Argument(Argument.ArgumentType.DESTINATION_FOLDER);

            // Without a selected project all four values stay empty and no file is read or
            // written.
            if (Common.Instance.Project != null)
            {
                ExtensionName.Value = ExtensionName.Default();
                ProductCode.Value = ProductCode.Default();
                // Source and destination both start at the build output folder; they are never
                // written to the config file, so each construction resets them to this.
                SourceFolder.Value = Common.Instance.Project.FullOutputPath();
                DestinationFolder.Value = Common.Instance.Project.FullOutputPath();
                Load();
            }
        }

        /// <summary>
        /// Load Arguments from Project Directory
        /// </summary>
        public void Load()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            if (!Exists()) return;

            // Default rewrites both elements, not only the bad one: a file with an empty
            // ProductCode gets both values reset to the assembly name and assembly GUID before
            // they are read back below.
            if (!IsValid())
                Default();

            // The path is built by plain concatenation, so it relies on FullPath ending with a
            // directory separator.
            XDocument doc = XDocument.Load(Common.Instance.Project.FullPath() + Globals.XMLFileName);
            ExtensionName.Value = doc.Root.Element(ArgsNodeName).Element(Globals.ExtensionNamePropertyName).Value;
            ProductCode.Value = doc.Root.Element(ArgsNodeName).Element(Globals.ProductCodePropertyName).Value;
        }

        /// <summary>
        /// Save Arguments in Project directory
        /// </summary>
        public void Save()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // Makes sure the file and its Arguments element exist; defaults written here are
            // overwritten at once with the current values.
            if (!Exists() || !IsValid()) Default();

            XDocument doc = XDocument.Load(Common.Instance.Project.FullPath() + Globals.XMLFileName);
            // ReplaceAll removes any other children of the Arguments element, so only these two
            // values survive a save.
            doc.Root.Element(ArgsNodeName).ReplaceAll(new XElement(Globals.ExtensionNamePropertyName, ExtensionName.Value),
                                                        new XElement(Globals.ProductCodePropertyName, ProductCode.Value));
            doc.Save(Common.Instance.Project.FullPath() + Globals.XMLFileName);

            // Only the project's top-level items are searched; the file is added only when no item
            // of that name is listed, so repeated saves do not add it twice.
            foreach (EnvDTE.ProjectItem item in Common.Instance.Project.ProjectItems)
                if (item.Name.Equals(Globals.XMLFileName)) return;

            Common.Instance.Project.ProjectItems.AddFromFile(Common.Instance.Project.FullPath() + Globals.XMLFileName);
        }

        /// <summary>
        /// Fix OTEX Config document
        /// </summary>
        private void Default()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            XDocument doc = null;
            // An existing file keeps its root and other content; otherwise a new document with the
            // expected root is created.
            if (Exists()) doc = XDocument.Load(Common.Instance.Project.FullPath() + Globals.XMLFileName);
            else doc = new XDocument(new XElement(Globals.XMLRootName));

            if (doc.Root.Element(ArgsNodeName) != null)
                doc.Root.Element(ArgsNodeName).ReplaceAll(new XElement(Globals.ExtensionNamePropertyName, ExtensionName.Default()),
                                                        new XElement(Globals.ProductCodePropertyName, ProductCode.Default()));
            else doc.Root.Add(new XElement(ArgsNodeName, new XElement(Globals.ExtensionNamePropertyName, ExtensionName.Default()),
                                                            new XElement(Globals.ProductCodePropertyName, ProductCode.Default())));
            doc.Save(Common.Instance.Project.FullPath() + Globals.XMLFileName);
        }

        /// <summary>
        /// Check if the config lile is valid with all arguments;
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            if (!Exists()) return false;

            // Malformed XML makes XDocument.Load throw here rather than return false.
            XDocument doc = XDocument.Load(Common.Instance.Project.FullPath() + Globals.XMLFileName);
            // A missing Arguments node or child element becomes null through the null-conditional
            // chain and counts as invalid, like an empty value.
            if (string.IsNullOrEmpty(doc.Root.Element(ArgsNodeName)?.Element(Globals.ExtensionNamePropertyName)?.Value)) return false;
            if (string.IsNullOrEmpty(doc.Root.Element(ArgsNodeName)?.Element(Globals.ProductCodePropertyName)?.Value)) return false;

            return true;
        }

        /// <summary>
        /// Check if config file exists
        /// </summary>
        /// <returns></returns>
        private bool Exists()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            return File.Exists(Common.Instance.Project.FullPath() + Globals.XMLFileName);
        }
    }
}
