using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VisualStudio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalraBex.Extensions.VisualStudio.Packager.Tests
{
    /// <summary>
    /// Plug-in projects written into a temporary folder, built against the stubs as the example is,
    /// and the one Visual Studio stand-in of this process, which has the package loaded.
    /// </summary>
    public static class Plugins
    {
        public const string AddIn = "[System.AddIn.AddIn(\"Sample\")] public class Sample : DalraBex.Extensions.SDK.IndependentView { }";
        private static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Plugins).Assembly.Location), "../../../.."));
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "otex-tests-" + Guid.NewGuid().ToString("N"));
        private static string built;
        private static Host host;

        public static Host Vs => host ?? (host = Host.Start(Create("Start")));

        /// <summary>Writes a plug-in project named after its folder; nothing is built.</summary>
        public static string Create(string name, string code = AddIn, bool sdk = true, bool addIn = true, string outputType = "Library", string more = "")
        {
            string folder = Path.Combine(Root, name);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".csproj"),
                "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net48</TargetFramework><OutputType>" + outputType + "</OutputType></PropertyGroup>" +
                "<ItemGroup><PackageReference Include=\"Microsoft.NETFramework.ReferenceAssemblies\" Version=\"1.0.3\" PrivateAssets=\"all\" />" +
                (addIn ? "<Reference Include=\"System.AddIn\" />" : "") +
                (sdk ? "<ProjectReference Include=\"" + Repo + "/stubs/DalraBex.Extensions.SDK/DalraBex.Extensions.SDK.csproj\" />" : "") +
                more + "</ItemGroup></Project>");
            File.WriteAllText(Path.Combine(folder, name + ".cs"), "[assembly: System.Runtime.InteropServices.Guid(\"" + Guid.NewGuid() + "\")]\n" + code);
            return folder;
        }

        /// <summary>Creates the plug-in and builds it with dotnet build, outside the stand-in.</summary>
        public static string Build(string name, string code = AddIn, string more = "")
        {
            string folder = Create(name, code, more: more);
            using (Process build = Process.Start(new ProcessStartInfo("dotnet", "build -nologo -v q \"" + folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = build.StandardOutput.ReadToEnd();
                build.WaitForExit();
                Assert.True(build.ExitCode == 0, output);
            }
            return folder;
        }

        /// <summary>A copy, built output included, of one built add-in plug-in named Good.</summary>
        public static string Copy(string name)
        {
            built = built ?? Build("Good");
            string folder = Path.Combine(Root, name);
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                string target = folder + file.Substring(built.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }

        public static string Output(string folder) => Path.Combine(folder, "bin", "Debug", "net48");

        public static void Config(string folder, string xml)
        {
            File.WriteAllText(Path.Combine(folder, Globals.XMLFileName), "<DalraBexExtension>" + xml + "</DalraBexExtension>");
        }

        public static string Settings(bool autoBuild = false, bool autoOverwrite = false)
        {
            return $"<Settings><AutoBuild>{autoBuild}</AutoBuild><AutoOverwrite>{autoOverwrite}</AutoOverwrite><AutoOpen>False</AutoOpen><AutoRun>False</AutoRun></Settings>";
        }

        /// <summary>Opens the folders as the solution and selects the first project, as a user does.</summary>
        public static ProjectStand Open(params string[] folders)
        {
            ProjectStand project = null;
            Vs.Invoke(() =>
            {
                Vs.Open(folders);
                project = Vs.Projects[0];
                Vs.Select(project);
            });
            return project;
        }

        /// <summary>
        /// Runs work on the UI thread. Each modal form that it opens goes, once it is shown, to the next
        /// answer (or is closed); gives the message box texts and form names in the order they came.
        /// </summary>
        public static List<string> Ui(Action work, params Action<Form>[] answers)
        {
            List<string> seen = new List<string>();
            HashSet<Form> handled = new HashSet<Form>();
            Exception failure = null;
            Vs.Invoke(() =>
            {
                using (Timer timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                        string text = Field<string>(form, "msgbox_text");
                        if (form == null || !form.Visible || (text == null && !Field<bool>(form, "shown_raised", typeof(Form))) || !handled.Add(form)) return;
                        seen.Add(text ?? form.GetType().Name);
                        Action<Form> answer = seen.Count <= answers.Length ? answers[seen.Count - 1] : f => f.Close();
                        // Posted, not run in the tick: Mono fires no timer inside a modal loop that a tick opened.
                        form.BeginInvoke((Action)(() =>
                        {
                            try { answer(form); }
                            catch (Exception failed) { failure = failure ?? failed; form.Close(); }
                        }));
                    };
                    timer.Start();
                    work();
                }
            });
            if (failure != null) throw new Xunit.Sdk.XunitException("An answer failed: " + failure);
            return seen;
        }

        public static T Field<T>(object target, string name, Type type = null)
        {
            FieldInfo field = (type ?? target?.GetType())?.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? default(T) : (T)field.GetValue(target);
        }

        public static void Click(Form form, string button) => Field<Button>(form, button).PerformClick();
        public static void Answer(Form form, DialogResult result) => form.DialogResult = result;
    }
}
