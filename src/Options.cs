/*
 * Keeps four boolean packaging flags in a Settings node of an XML file whose path joins the
 * selected project's FullPath() with Globals.XMLFileName. Load and Save both check the file first
 * with Exists and IsValid. IsValid lists missing or empty flags in AbsentElements, and Default
 * then rewrites the file so every flag has a value while keeping those already set. Load parses
 * the flags from the file, while Save writes the current field values back and adds the file to
 * the project if it is not yet an item.
 */
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    public class Options
    {
        private const string OptionsNodeName = "Settings";

        /// <summary>
        /// Filled by IsValid and read by Default; it is only allocated when a project is selected
        /// at construction.
        /// </summary>
        private List<String> AbsentElements;
        public bool AutoBuild, AutoOverwrite, AutoRun, AutoOpen;

        public Options()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            if (Common.Instance.Project != null)
            {
                AbsentElements = new List<String>();
                AutoBuild = AutoOverwrite = AutoRun = AutoOpen = false;

                Load();
            }
        }

        public void Load()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // With no file there is nothing to read, so the flags keep their current values; the
            // file is only created through Save.
            if (!Exists()) { return; }
            // IsValid must run before Default so that AbsentElements is current; Default then
            // rewrites the file, so the parsing below sees a value for each flag.
            if (IsValid() == false) { Default(); }

            XDocument xml = XDocument.Load(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName));

            // Boolean.TryParse accepts true or false in any letter case and sets the field to
            // false for any other text, so a value such as yes reads as false.
            Boolean.TryParse(
                    xml.Root.Element(OptionsNodeName)?.Element("AutoBuild")?.Value,
                    out AutoBuild
                );

            Boolean.TryParse(
                    xml.Root.Element(OptionsNodeName)?.Element("AutoOverwrite")?.Value,
                    out AutoOverwrite
                );

            Boolean.TryParse(
                    xml.Root.Element(OptionsNodeName)?.Element("AutoOpen")?.Value,
                    out AutoOpen
                );

            Boolean.TryParse(
                    xml.Root.Element(OptionsNodeName)?.Element("AutoRun")?.Value,
                    out AutoRun
                );
        }

        public void Save()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // Exists is checked first, so IsValid is reached only when the file is there; for a
            // missing file Default builds a new one with all flags false before it is reopened
            // below.
            if (!Exists() || IsValid() == false) { Default(); }

            XDocument xml = XDocument.Load(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName));

            // ReplaceAll drops any other content of Settings and writes the current fields;
            // XElement stores each bool as true or false, which Load can parse back.
            xml.Root.Element(OptionsNodeName).ReplaceAll(
                    new XElement("AutoBuild", AutoBuild),
                    new XElement("AutoOverwrite", AutoOverwrite),
                    new XElement("AutoOpen", AutoOpen),
                    new XElement("AutoRun", AutoRun)
                );

            xml.Save(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName));

            // The file is added only when no top-level project item already has its name, so
            // repeated saves do not add it twice.
            foreach (ProjectItem item in Common.Instance.Project.ProjectItems)
            {
                if (item.Name.Equals(Globals.XMLFileName))
                {
                    return;
                }
            }

            Common.Instance.Project.ProjectItems.AddFromFile(Common.Instance.Project.FullPath() + Globals.XMLFileName);
        }

        private void Default()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            XDocument xml = null;

            if(Exists())
            {
                xml = XDocument.Load(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName));
            } else
            {
                xml = new XDocument(new XElement(Globals.XMLRootName));
            }

            // When Settings exists it is rebuilt with exactly the four flags, so any other
            // children or attributes are dropped. For example, AutoBuild true with an empty
            // AutoRun keeps AutoBuild true and writes AutoRun false.
            if (xml.Root.Element(OptionsNodeName) != null)
            {
                XElement settings = new XElement(OptionsNodeName);

                if (AbsentElements.Contains("AutoBuild"))
                {
                    settings.Add(new XElement("AutoBuild", false));
                }
                else
                {
                    settings.Add(xml.Root.Element(OptionsNodeName).Element("AutoBuild"));
                }

                if (AbsentElements.Contains("AutoOverwrite"))
                {
                    settings.Add(new XElement("AutoOverwrite", false));
                }
                else
                {
                    settings.Add(xml.Root.Element(OptionsNodeName).Element("AutoOverwrite"));
                }

                if (AbsentElements.Contains("AutoOpen"))
                {
                    settings.Add(new XElement("AutoOpen", false));
                }
                else
                {
                    settings.Add(xml.Root.Element(OptionsNodeName).Element("AutoOpen"));
                }

                if (AbsentElements.Contains("AutoRun"))
                {
                    settings.Add(new XElement("AutoRun", false));
                }
                else
                {
                    settings.Add(xml.Root.Element(OptionsNodeName).Element("AutoRun"));
                }

                xml.Root.Element(OptionsNodeName).ReplaceWith(settings);
            }
            else
            {
                xml.Root.Add(
                        new XElement(OptionsNodeName,
                            new XElement("AutoBuild", false),
                            new XElement("AutoOverwrite", false),
                            new XElement("AutoOpen", false),
                            new XElement("AutoRun", false)
                        )
                    );
            }

            xml.Save(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName));
        }

        /// <summary>
        /// Records every missing or empty entry in AbsentElements for Default to fill, dropping
        /// those of an earlier call.
        /// </summary>
        private bool IsValid()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            AbsentElements.Clear();
            XDocument xml = null;

            // A missing file returns false with the list left empty; Default then takes its
            // new-document path and does not consult the list.
            if (Exists()) { xml = XDocument.Load(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName)); }
            else { return false; }

            // When Settings itself is absent every chain yields null, so all four names are
            // recorded.
            if (String.IsNullOrEmpty(xml.Root.Element(OptionsNodeName)?.Element("AutoBuild")?.Value)) { AbsentElements.Add("AutoBuild"); }
            if (String.IsNullOrEmpty(xml.Root.Element(OptionsNodeName)?.Element("AutoOverwrite")?.Value)) { AbsentElements.Add("AutoOverwrite"); }
            if (String.IsNullOrEmpty(xml.Root.Element(OptionsNodeName)?.Element("AutoOpen")?.Value)) { AbsentElements.Add("AutoOpen"); }
            if (String.IsNullOrEmpty(xml.Root.Element(OptionsNodeName)?.Element("AutoRun")?.Value)) { AbsentElements.Add("AutoRun"); }

            return AbsentElements.Count == 0;
        }

        public bool Exists()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            return File.Exists(String.Concat(Common.Instance.Project.FullPath(), Globals.XMLFileName));
        }
    }
}
