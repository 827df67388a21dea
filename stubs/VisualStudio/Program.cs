// Stand-in for Visual Studio: the start. `run <project folder>` opens the project, loads the package,
// selects the project and invokes the Run command, so the packager dialog opens for the user.
// `build <project folder>...` opens the projects, loads the package and builds the solution; the
// Build pane goes to standard output.
using System;
using System.Linq;
using System.Windows.Forms;

namespace VisualStudio
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2 || (args[0] != "run" && args[0] != "build"))
            {
                Console.Error.WriteLine("usage: VisualStudio.exe run <project folder> | build <project folder>...");
                return 2;
            }
            Host host = Host.Start(args.Skip(1).ToArray());
            bool succeeded = true;
            host.Invoke(() =>
            {
                if (args[0] == "run")
                {
                    host.Select(host.Projects[0]);
                    Console.WriteLine("Run command visible: " + host.RunCommand.Visible);
                    // Mono's Windows Forms shrinks an auto-sized form below its MinimumSize; give
                    // such a dialog the width that Windows would, centred again.
                    Application.Idle += (s, e) =>
                    {
                        foreach (Form form in Application.OpenForms)
                            if (form.AutoSize && form.Width < form.MinimumSize.Width)
                            {
                                int left = form.Left - (form.MinimumSize.Width - form.Width) / 2;
                                form.AutoSize = false;
                                form.SetBounds(left, form.Top, form.MinimumSize.Width, form.Height);
                            }
                    };
                    host.RunCommand.Invoke();
                }
                else
                {
                    succeeded = host.BuildSolution();
                    Console.WriteLine();
                }
            });
            return succeeded ? 0 : 1;
        }
    }
}
