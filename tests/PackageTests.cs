/*
 * Drives the packager package from the outside, as a user would: each test opens plug-in project
 * folders, then invokes the Run command and works the RunForm dialog, its options form and its
 * message boxes, or builds the solution. Results are checked in three places. The first is
 * Common.Instance, the object the package keeps for the selected project and its settings. The
 * second is the settings file named by Globals.XMLFileName in the project folder, and the third is
 * the .otex file in the project's output folder.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using VisualStudio;
using Xunit;
using static DalraBex.Extensions.VisualStudio.Packager.Tests.Plugins;

namespace DalraBex.Extensions.VisualStudio.Packager.Tests
{
    /// <summary>One test a job, through the package as the Visual Studio stand-in loads it.</summary>
    public class PackageTests
    {
        /// <summary>
        /// Loading alone is expected to attach the selection and solution-event handlers, set up
        /// the Build output and register the Run command, with Common.Instance pointing at the
        /// loaded package.
        /// </summary>
        [Fact]
        public void Load_AttachesTheHandlersAndRegistersTheRunCommand()
        {
            Vs.Invoke(() =>
            {
                Assert.Same(Vs.Package, Common.Instance.Package);
                Assert.NotNull(Common.Instance.SelectionHandler);
                Assert.NotNull(Common.Instance.SolutionHandler);
                Assert.NotNull(Common.Instance.BuildOutput);
                Assert.NotNull(Vs.RunCommand);
            });
        }

        [Fact]
        public void Select_KeepsAPlugInProjectWithItsSettingsAndShowsTheCommand()
        {
            string folder = Create("Selected");
            // The settings written here hold an extension name and a product code under Arguments,
            // plus options with autoBuild on; opening the project is expected to read all three
            // back into Common.Instance.
            Config(folder, "<Arguments><ExtensionName>Chosen</ExtensionName><ProductCode>11111111-2222-3333-4444-555555555555</ProductCode></Arguments>" + Settings(autoBuild: true));

            Open(folder);

            Vs.Invoke(() =>
            {
                Assert.Equal("Selected", Common.Instance.Project.Name);
                Assert.Equal("Chosen", Common.Instance.ProjectArguments.ExtensionName.Value);
                Assert.Equal("11111111-2222-3333-4444-555555555555", Common.Instance.ProjectArguments.ProductCode.Value);
                Assert.True(Common.Instance.ProjectOptions.AutoBuild);
                // A plug-in project that is selected is expected to make the Run command visible.
                Assert.True(Vs.RunCommand.Visible);
            });
        }

        [Fact]
        public void RunCommand_OpensTheDialogForTheSelectedProject()
        {
            Open(Copy("Command"));

            Assert.Equal(new[] { "RunForm" }, Ui(() => Vs.RunCommand.Invoke(), form => form.Close()));
        }

        [Fact]
        public void DialogFields_ShowTheSettingsCheckEachKeystrokeAndApplySaves()
        {
            string folder = Copy("Fields");
            ProjectStand project = Open(folder);

            Ui(() => Vs.RunCommand.Invoke(), form =>
            {
                TextBox name = Field<TextBox>(form, "tbExtensionName");
                // The copied project is named Good, and both lblCp and tbExtensionName are
                // expected to show that name.
                Assert.Equal("Good", Field<Label>(form, "lblCp").Text);
                Assert.Equal("Good", name.Text);
                // The product code field is expected to match the AssemblyGuid that the project
                // reads from its [assembly: Guid] attribute.
                Assert.Equal(project.Proxy.Properties.Item("AssemblyGuid").Value, Field<TextBox>(form, "tbProductCode").Text);

                // Validation runs on each change of the text, not only on Apply: the two-letter
                // name is rejected and disables Apply, and a longer name enables it again.
                name.Text = "ab";
                Assert.False(Field<Button>(form, "btnApply").Enabled);
                name.Text = "Renamed";
                Assert.True(Field<Button>(form, "btnApply").Enabled);
                Click(form, "btnApply");
                form.Close();
            });

            // Apply is expected to write the new name into the settings file in the project
            // folder.
            Assert.Contains("<ExtensionName>Renamed</ExtensionName>", File.ReadAllText(Path.Combine(folder, Globals.XMLFileName)));
        }

        [Fact]
        public void AddInCheck_ShowsTheLoaderExceptionsAndDisablesRun()
        {
            // Broken's Helper derives from Missing, which lives in a referenced project; deleting
            // Missing.dll from Broken's output after the build makes loading Broken's types fail,
            // and the add-in check has to report that failure.
            Create("Missing", "public class Missing { }", sdk: false, addIn: false);
            string folder = Build("Broken", AddIn + " public class Helper : Missing { }", "<ProjectReference Include=\"../Missing/Missing.csproj\" />");
            File.Delete(Path.Combine(Output(folder), "Missing.dll"));
            Open(folder);
            bool runEnabled = true;

            var seen = Ui(() => Vs.RunCommand.Invoke(),
                box => Answer(box, DialogResult.OK),
                form => { runEnabled = Field<Button>(form, "btnRun").Enabled; form.Close(); });

            // The first message is expected to name both the load failure and the missing
            // assembly, and Run is expected to stay disabled.
            Assert.Contains("failed to load", seen[0]);
            Assert.Contains("Missing", seen[0]);
            Assert.False(runEnabled);
        }

        [Fact]
        public void Run_BuildsAndWritesThePackageThenCloses()
        {
            string folder = Copy("Packaged");
            Open(folder);
            bool closed = false;

            var seen = Ui(() => Vs.RunCommand.Invoke(),
                form => { Click(form, "btnRun"); closed = form.IsDisposed || !form.Visible; },
                box => Answer(box, DialogResult.OK));

            // Run is expected to build the project, report success in the second message and close
            // the dialog, leaving Good.otex with Good.dll inside in the output folder.
            Assert.StartsWith("Packaging complete.", seen[1]);
            Assert.True(closed);
            using (ZipArchive package = ZipFile.OpenRead(Path.Combine(Output(folder), "Good.otex")))
                Assert.Contains("Good.dll", package.Entries.Select(e => e.FullName));
        }

        [Fact]
        public void Run_ReportsAFailedBuildAndStaysOpen()
        {
            string folder = Copy("Failing");
            // Text that is not C# makes dotnet build fail, so Run must report the failed build,
            // keep the dialog open and write no package.
            File.WriteAllText(Path.Combine(folder, "Error.cs"), "this is not C#");
            Open(folder);
            bool open = false;

            var seen = Ui(() => Vs.RunCommand.Invoke(),
                form => { Click(form, "btnRun"); open = form.Visible; form.Close(); },
                box => Answer(box, DialogResult.OK));

            Assert.StartsWith("The most recent build for Good has failed.", seen[1]);
            Assert.True(open);
            Assert.False(File.Exists(Path.Combine(Output(folder), "Good.otex")));
        }

        [Fact]
        public void Options_SaveWritesTheSwitchesAndCancelDropsTheEdits()
        {
            string folder = Copy("Switches");
            Open(folder);

            // The options form is opened twice. The first time, AutoBuild is ticked and OK saves
            // it. The second time, the saved tick must show and the AutoRun tick is dropped by
            // Cancel.
            Ui(() => Vs.RunCommand.Invoke(),
                form => { Click(form, "btnOptions"); Click(form, "btnOptions"); form.Close(); },
                options => { Field<CheckBox>(options, "chkAutoBuild").Checked = true; Click(options, "btnOk"); },
                options => { Assert.True(Field<CheckBox>(options, "chkAutoBuild").Checked); Field<CheckBox>(options, "chkAutoRun").Checked = true; Click(options, "btnCancel"); });

            string config = File.ReadAllText(Path.Combine(folder, Globals.XMLFileName));
            Assert.Contains("<AutoBuild>true</AutoBuild>", config);
            Assert.Contains("<AutoRun>false</AutoRun>", config);
            // Cancel must also leave the options held in memory unchanged, not only the file.
            Vs.Invoke(() => Assert.False(Common.Instance.ProjectOptions.AutoRun));
        }

        [Fact]
        public void SolutionBuild_PackagesEachAutoBuildProjectAndTallies()
        {
            string folder = Copy("OnBuild");
            Config(folder, Settings(autoBuild: true));
            Open(folder);
            // Only the pane text added after this point is checked, so output from earlier builds
            // in the same run does not count.
            int before = Vs.BuildPane.Length;

            Vs.Invoke(() => Vs.BuildSolution());

            string pane = Vs.BuildPane.Substring(before);
            // With autoBuild set, building the solution is expected to package the project after
            // its build, numbering it 1 in the pane and ending with a tally of one success.
            Assert.Contains("1>------ Packaging started: Project: Good, Configuration: Debug Any CPU -------", pane);
            Assert.EndsWith("========== Packaging: 1 succeeded, 0 failed, 0 skipped ==========", pane);
            Assert.True(File.Exists(Path.Combine(Output(folder), "Good.otex")));
        }
    }
}
