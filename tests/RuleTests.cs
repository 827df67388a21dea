using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using VisualStudio;
using Xunit;
using static DalraBex.Extensions.VisualStudio.Packager.Tests.Plugins;

namespace DalraBex.Extensions.VisualStudio.Packager.Tests
{
    /// <summary>otex.config: Arguments and Options create, repair and round-trip the file.</summary>
    public class SettingsFileTests
    {
        /// <summary>
        /// Loads the file from disk on each call, so an assertion sees what was actually written
        /// rather than what is in memory. A missing element makes `Element` return null and
        /// `.Value` throw, which fails the test.
        /// </summary>
        private static XElement Read(string folder, string element, string name)
        {
            return XDocument.Load(Path.Combine(folder, Globals.XMLFileName)).Root.Element(element).Element(name);
        }

        [Fact]
        public void Save_CreatesAMissingFileWithTheDefaults()
        {
            string folder = Create("NoConfig");
            ProjectStand project = Open(folder);

            // The folder has no otex.config, so the saved file must come from the defaults.
            Vs.Invoke(() => Common.Instance.Handler.SaveProject());

            Assert.Equal("NoConfig", Read(folder, "Arguments", "ExtensionName").Value);
            // The default product code is the project's AssemblyGuid. `Create` writes a fresh Guid
            // attribute for every project, so a value copied from another project would not match.
            Assert.Equal(project.Proxy.Properties.Item("AssemblyGuid").Value, Read(folder, "Arguments", "ProductCode").Value);
            Assert.All(new[] { "AutoBuild", "AutoOverwrite", "AutoOpen", "AutoRun" }, s => Assert.Equal("false", Read(folder, "Settings", s).Value));
        }

        [Theory]
        [InlineData("Partial", "<Arguments><ExtensionName>Kept</ExtensionName><ProductCode></ProductCode></Arguments><Settings><AutoBuild>true</AutoBuild></Settings>", true)]
        [InlineData("Empty", "", false)]
        public void Load_RepairsAnIncompleteFile(string name, string xml, bool autoBuild)
        {
            // The Partial case keeps a name and AutoBuild true but has an empty ProductCode. The
            // Empty case writes only the bare root element, because `Config` wraps the text.
            string folder = Create(name);
            Config(folder, xml);

            // Only `Open` runs before the asserts, so selecting the project alone must write the
            // repaired file.
            ProjectStand project = Open(folder);

            Assert.Equal(project.Proxy.Properties.Item("AssemblyGuid").Value, Read(folder, "Arguments", "ProductCode").Value);
            // The comparison ignores case: bool.ToString gives "True" or "False", while the file
            // holds lower-case text.
            Assert.Equal(autoBuild.ToString(), Read(folder, "Settings", "AutoBuild").Value, true);
            Assert.All(new[] { "AutoOverwrite", "AutoOpen", "AutoRun" }, s => Assert.Equal("false", Read(folder, "Settings", s).Value));
            Vs.Invoke(() =>
            {
                Assert.Equal(autoBuild, Common.Instance.ProjectOptions.AutoBuild);
                // After the repair a saved switch survives the next Load of the same settings.
                Common.Instance.ProjectOptions.AutoOpen = true;
                Common.Instance.ProjectOptions.Save();
                Common.Instance.ProjectOptions.Load();
                Assert.True(Common.Instance.ProjectOptions.AutoOpen);
            });
        }

        [Fact]
        public void SaveThenLoad_KeepsArgumentsAndOptions()
        {
            Open(Create("RoundTrip"));
            string code = Guid.NewGuid().ToString();

            Vs.Invoke(() =>
            {
                Common.Instance.ProjectArguments.ExtensionName.Value = "Round Trip";
                Common.Instance.ProjectArguments.ProductCode.Value = code;
                // The chained assignment sets both switches; AutoBuild and AutoOpen keep their
                // false defaults, which is checked below.
                Common.Instance.ProjectOptions.AutoOverwrite = Common.Instance.ProjectOptions.AutoRun = true;
                // Save and Load run in one UI call, so the values asserted are the ones
                // `LoadProject` read back.
                Common.Instance.Handler.SaveProject();
                Common.Instance.Handler.LoadProject();

                Assert.Equal("Round Trip", Common.Instance.ProjectArguments.ExtensionName.Value);
                Assert.Equal(code, Common.Instance.ProjectArguments.ProductCode.Value);
                Assert.True(Common.Instance.ProjectOptions.AutoOverwrite && Common.Instance.ProjectOptions.AutoRun);
                Assert.False(Common.Instance.ProjectOptions.AutoBuild || Common.Instance.ProjectOptions.AutoOpen);
            });
        }

        [Fact]
        public void Save_AddsTheFileToTheProjectOnlyOnce()
        {
            ProjectStand project = Open(Create("Once"));

            // The second save finds the file already present and must not add a second project
            // item.
            Vs.Invoke(() => { Common.Instance.Handler.SaveProject(); Common.Instance.Handler.SaveProject(); });

            Assert.Single(project.ItemNames, n => n == Globals.XMLFileName);
        }
    }

    /// <summary>The dialog's field checks, on every keystroke.</summary>
    public class FieldCheckTests
    {
        /// <summary>
        /// The cases are a 2-character name (the minimum is 3), a name containing '/', text that is
        /// not a GUID, an all-zero GUID and a valid pair. An empty tip means the field passed.
        /// </summary>
        [Theory]
        [InlineData("ab", "5c1f4a4e-2b7d-4f0e-9d6a-3e8b2f7c9a10", "Name can not be fewer than 3 characters in length", "")]
        [InlineData("a/b", "5c1f4a4e-2b7d-4f0e-9d6a-3e8b2f7c9a10", "Name can not contain invalid characters", "")]
        [InlineData("Valid", "not a guid", "", "Must match the format 'XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX'")]
        [InlineData("Valid", "00000000-0000-0000-0000-000000000000", "", "Product code can not consist of only zeros")]
        [InlineData("Valid", "5c1f4a4e-2b7d-4f0e-9d6a-3e8b2f7c9a10", "", "")]
        public void Keystrokes_SetTheColoursTooltipsAndApply(string name, string code, string nameTip, string codeTip)
        {
            Open(Create("Checks"));

            Vs.Invoke(() =>
            {
                // The form is never shown. Setting `Text` raises the change handlers that run the
                // checks, and `Field` reads the private controls by name.
                using (RunForm form = new RunForm())
                {
                    TextBox extensionName = Field<TextBox>(form, "tbExtensionName"), productCode = Field<TextBox>(form, "tbProductCode");
                    ToolTip tips = Field<ToolTip>(form, "ttMain");
                    extensionName.Text = name;
                    productCode.Text = code;

                    Assert.Equal(nameTip, tips.GetToolTip(extensionName));
                    Assert.Equal(codeTip, tips.GetToolTip(productCode));
                    // A failing field is tinted (255, 230, 230); a passing one is white.
                    Assert.Equal(nameTip == "" ? Color.FromArgb(255, 255, 255) : Color.FromArgb(255, 230, 230), extensionName.BackColor);
                    Assert.Equal(codeTip == "" ? Color.FromArgb(255, 255, 255) : Color.FromArgb(255, 230, 230), productCode.BackColor);
                    // Apply is enabled only when both fields pass.
                    Assert.Equal(nameTip == "" && codeTip == "", Field<Button>(form, "btnApply").Enabled);
                }
            });
        }
    }

    /// <summary>The add-in check that the dialog and packaging on build rest on.</summary>
    public class AddInCheckTests
    {
        private static bool HasAddIn()
        {
            // The value comes from the call made on the UI thread. Starting at true means a false
            // result can only come from `HasAddIn` itself.
            bool found = true;
            Vs.Invoke(() => found = Common.Instance.Project.HasAddIn());
            return found;
        }

        [Fact]
        public void WithoutASystemAddInReference_IsFalse()
        {
            string folder = Copy("NoReference");
            string project = Path.Combine(folder, "Good.csproj");
            // The built output still holds the add-in class, so only the removed reference can
            // make the check fail.
            File.WriteAllText(project, File.ReadAllText(project).Replace("<Reference Include=\"System.AddIn\" />", ""));
            Open(folder);

            Assert.False(HasAddIn());
        }

        [Theory]
        [InlineData("NoView")]
        [InlineData("NoAttribute")]
        public void WithoutAViewClassMarkedAsAddIn_IsFalse(string name)
        {
            // NoView copies Good and then overwrites Good.dll with the assembly that holds
            // Packager. NoAttribute builds a class that derives from IndependentView but has no
            // AddIn attribute.
            string folder = name == "NoView" ? Copy(name) : Build(name, "public class Plain : DalraBex.Extensions.SDK.IndependentView { }");
            if (name == "NoView") File.Copy(typeof(global::DalraBex.Extensions.Packager.Packager).Assembly.Location, Path.Combine(Output(folder), "Good.dll"), true);
            Open(folder);

            Assert.False(HasAddIn());
            // The private flag must stay false, so a false result comes from inspecting the types
            // and not from a load error.
            Vs.Invoke(() => Assert.False(Field<bool>(Common.Instance, "LoaderExceptionsThrown")));
        }

        [Fact]
        public void AMissingOutputAssembly_IsBuiltFirst()
        {
            // `Create` does not build, so there is no output assembly until the check builds one.
            string folder = Create("Unbuilt");
            Open(folder);

            Assert.True(HasAddIn());
            Assert.True(File.Exists(Path.Combine(Output(folder), "Unbuilt.dll")));
        }
    }

    /// <summary>Packaging after a solution build: each check, overwrite and the builds that package nothing.</summary>
    public class PackagingOnBuildTests
    {
        /// <summary>Raises a solution build's events, as the build manager does; gives what the Build pane got.</summary>
        private static string BuildEvents(bool succeeded)
        {
            // The pane length is taken first so that only the text this build adds is returned.
            int before = Vs.BuildPane.Length, cancel = 0;
            Vs.Invoke(() =>
            {
                Common.Instance.SolutionHandler.UpdateSolution_Begin(ref cancel);
                // A first argument of 1 reports a successful build and 0 a failed one.
                Common.Instance.SolutionHandler.UpdateSolution_Done(succeeded ? 1 : 0, 1, 0);
            });
            return Vs.BuildPane.Substring(before);
        }

        [Theory]
        [InlineData("NoAssemblies", "Project output directory does not contain any assemblies (.dll)")]
        [InlineData("NoOwnAssembly", "Project output directory does not contain the project's output assembly (.dll)")]
        [InlineData("NoSdk", "Project output directory does not contain DalraBex.Extensions.SDK")]
        [InlineData("NoAddIn", "Project output directory must contain an assembly (class library .dll file) containing a class that inherits")]
        [InlineData("ShortName", "Extension name can not be fewer than 3 characters in length")]
        [InlineData("ZeroCode", "Product code value is not a valid guid")]
        public void EachFailedCheck_ReportsItsOwnLineAndCountsAsFailed(string name, string message)
        {
            // Each case breaks exactly one precondition. AutoBuild is on, so packaging runs after
            // the build.
            string folder = Copy(name), output = Output(folder);
            // ShortName uses a 2-character name; ZeroCode writes Guid.Empty. All other cases get a
            // fresh valid GUID.
            string arguments = name == "ShortName" ? "<ExtensionName>ab</ExtensionName><ProductCode>5c1f4a4e-2b7d-4f0e-9d6a-3e8b2f7c9a10</ProductCode>"
                             : "<ExtensionName>Good</ExtensionName><ProductCode>" + (name == "ZeroCode" ? Guid.Empty : Guid.NewGuid()) + "</ProductCode>";
            Config(folder, "<Arguments>" + arguments + "</Arguments>" + Settings(autoBuild: true));
            if (name == "NoAssemblies") foreach (string dll in Directory.GetFiles(output, "*.dll")) File.Delete(dll);
            if (name == "NoOwnAssembly") File.Delete(Path.Combine(output, "Good.dll"));
            if (name == "NoSdk") File.Delete(Path.Combine(output, "DalraBex.Extensions.SDK.dll"));
            if (name == "NoAddIn") File.Copy(typeof(global::DalraBex.Extensions.Packager.Packager).Assembly.Location, Path.Combine(output, "Good.dll"), true);
            Open(folder);

            string pane = BuildEvents(true);

            // Each failure line carries the project's build number and name before the message.
            Assert.Contains("1>  Good -> Packaging failed: " + message, pane);
            Assert.EndsWith("Packaging: 0 succeeded, 1 failed, 0 skipped ==========", pane);
        }

        [Theory]
        [InlineData(false, "0 succeeded, 0 failed, 1 skipped")]
        [InlineData(true, "1 succeeded, 0 failed, 0 skipped")]
        public void AnExistingPackage_IsSkippedOrReplacedWithAutoOverwrite(bool autoOverwrite, string tally)
        {
            // Adding the bool to the name gives the two cases separate folders, ExistingFalse and
            // ExistingTrue.
            string folder = Copy("Existing" + autoOverwrite), package = Path.Combine(Output(folder), "Good.otex");
            Config(folder, Settings(autoBuild: true, autoOverwrite: autoOverwrite));
            // This placeholder is not a zip file, so its text shows whether the package was left
            // alone.
            File.WriteAllText(package, "old package");
            Open(folder);

            string pane = BuildEvents(true);

            Assert.EndsWith("Packaging: " + tally + " ==========", pane);
            Assert.Equal(!autoOverwrite, File.ReadAllText(package) == "old package");
            // `OpenRead` throws on data that is not a valid zip, so this proves a real package
            // replaced the placeholder.
            if (autoOverwrite) using (ZipFile.OpenRead(package)) { }
        }

        [Fact]
        public void AFailedBuild_SetsRecentBuildFailedAndPackagesNothing()
        {
            string folder = Copy("BuildFailed");
            Config(folder, Settings(autoBuild: true));
            Open(folder);

            // A failed build adds nothing to the pane.
            Assert.Equal("", BuildEvents(false));
            Vs.Invoke(() => Assert.True(Field<bool>(Common.Instance, "RecentBuildFailed")));
            Assert.False(File.Exists(Path.Combine(Output(folder), "Good.otex")));
        }

        [Fact]
        public void ABuildStartedFromTheDialog_PackagesNothing()
        {
            string folder = Copy("FromDialog");
            Config(folder, Settings(autoBuild: true));
            Open(folder);

            // The build is started through the project object rather than the solution events.
            // Even with AutoBuild on, no package may appear.
            Vs.Invoke(() => Common.Instance.Project.Build(true));

            Assert.False(File.Exists(Path.Combine(Output(folder), "Good.otex")));
        }
    }

    /// <summary>Project selection: a project that cannot be packaged hides the Run command.</summary>
    public class SelectionTests
    {
        [Theory]
        [InlineData("Application", "Exe", true)]
        [InlineData("NoSdkReference", "Library", false)]
        public void AProjectThatCannotBePackaged_IsNotKeptAndHidesTheCommand(string name, string outputType, bool sdk)
        {
            // A packageable project is opened first so that the command is visible, which lets the
            // test see it being hidden.
            Open(Create("Pluggable"));
            Vs.Invoke(() => Assert.True(Vs.RunCommand.Visible));

            // Either an Exe project that has the SDK reference, or a Library project without it.
            Open(Create(name, sdk: sdk, outputType: outputType));

            Vs.Invoke(() =>
            {
                Assert.Null(Common.Instance.Project);
                Assert.False(Vs.RunCommand.Visible);
            });
        }
    }
}
