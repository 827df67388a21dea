// Part of the stand-in for Visual Studio: a project opened from a folder, answering what the package
// reads from EnvDTE and VSLangProj out of the project file in that folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using EnvDTE;
using VSLangProj;

namespace VisualStudio
{
    public sealed class ProjectStand
    {
        private readonly Host host;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly List<ProjectItem> items;

        public ProjectStand(Host host, string folder)
        {
            this.host = host;
            folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            UniqueName = Directory.GetFiles(folder, "*.csproj").Single();
            Name = Path.GetFileNameWithoutExtension(UniqueName);
            XDocument file = XDocument.Load(UniqueName);
            string Read(string name) => file.Descendants(name).FirstOrDefault()?.Value;

            string assemblyName = Read("AssemblyName") ?? Name;
            string outputType = Read("OutputType") ?? "Library";
            Match guid = Directory.GetFiles(folder, "*.cs", SearchOption.AllDirectories)
                .Select(f => Regex.Match(File.ReadAllText(f), @"\[assembly:\s*(?:System\.Runtime\.InteropServices\.)?Guid\(""([^""]*)""\)\]"))
                .FirstOrDefault(m => m.Success);
            properties["FullPath"] = folder;
            properties["FileName"] = Path.GetFileName(UniqueName);
            properties["AssemblyName"] = assemblyName;
            properties["OutputFileName"] = assemblyName + (outputType.Equals("Library", StringComparison.OrdinalIgnoreCase) ? ".dll" : ".exe");
            properties["AssemblyGuid"] = guid?.Groups[1].Value ?? "";
            OutputPath = Path.Combine("bin", Configuration, Read("TargetFramework") ?? "") + Path.DirectorySeparatorChar;

            References = file.Descendants("Reference").Select(r => r.Attribute("Include").Value.Split(',')[0])
                .Concat(file.Descendants("ProjectReference").Select(r => Path.GetFileNameWithoutExtension(r.Attribute("Include").Value.Replace('\\', '/'))))
                .ToList();
            items = Directory.GetFiles(folder).Select(f => Item(Path.GetFileName(f))).ToList();
            Proxy = Stand.Of<Project>(this);
        }

        public Project Proxy { get; }
        public string Name { get; }
        public string UniqueName { get; }
        /// <summary>
        /// The active configuration is fixed at Debug in this stub, whereas in Visual Studio it
        /// follows the configuration chosen for the solution; OutputPath and ConfigurationStand
        /// both take it from here.
        /// </summary>
        public string Configuration => "Debug";
        public string OutputPath { get; }
        public List<string> References { get; }
        /// <summary>Names of the project's items, in order; AddFromFile appends.</summary>
        public IEnumerable<string> ItemNames => items.Select(i => i.Name);

        public Properties Properties => Values(properties);
        public ProjectItems ProjectItems => Stand.Of<ProjectItems>(this);
        public object Object => Stand.Of<VSProject>(new VSProjectStand(this));
        public ConfigurationManager ConfigurationManager => Stand.Of<ConfigurationManager>(new ConfigurationStand(this));

        // ProjectItems
        public IEnumerator GetEnumerator() => items.ToList().GetEnumerator();

        /// <summary>
        /// Only appends the file's name to the in-memory item list and returns the new item; Visual
        /// Studio's AddFromFile also adds the file to the project, while here the project file
        /// stays untouched.
        /// </summary>
        public ProjectItem AddFromFile(string fileName)
        {
            ProjectItem item = Item(Path.GetFileName(fileName));
            items.Add(item);
            return item;
        }

        /// <summary>Runs dotnet build on the project file; true when it succeeds.</summary>
        public bool Build(string configuration)
        {
            return host.Run("dotnet", $"build \"{UniqueName}\" -c {configuration} -nologo -v q") == 0;
        }

        private static ProjectItem Item(string name) => Stand.Of<ProjectItem>(new Named(name));

        public static Properties Values(Dictionary<string, object> values) => Stand.Of<Properties>(new PropertiesStand(values));

        public sealed class Named
        {
            public Named(string name) { Name = name; }
            public string Name { get; }
        }

        private sealed class PropertiesStand
        {
            private readonly Dictionary<string, object> values;
            public PropertiesStand(Dictionary<string, object> values) { this.values = values; }
            public Property Item(object index) => Stand.Of<Property>(new ValueStand(values[(string)index]));
        }

        private sealed class ValueStand
        {
            public ValueStand(object value) { Value = value; }
            public object Value { get; }
        }

        private sealed class VSProjectStand
        {
            private readonly ProjectStand project;
            public VSProjectStand(ProjectStand project) { this.project = project; }
            public References References => Stand.Of<References>(this);
            public IEnumerator GetEnumerator() => project.References.Select(n => Stand.Of<Reference>(new Named(n))).GetEnumerator();
        }

        private sealed class ConfigurationStand
        {
            private readonly ProjectStand project;
            public ConfigurationStand(ProjectStand project) { this.project = project; }
            public Configuration ActiveConfiguration => Stand.Of<Configuration>(this);
            public string ConfigurationName => project.Configuration;
            /// <summary>
            /// The platform is fixed at Any CPU in this stub, unlike Visual Studio, where it
            /// follows the active solution platform.
            /// </summary>
            public string PlatformName => "Any CPU";
            public Properties Properties => Values(new Dictionary<string, object> { ["OutputPath"] = project.OutputPath });
        }
    }
}
