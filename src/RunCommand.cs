/*
 * Registers a menu command that, when invoked, makes sure a project is selected, checks that it
 * builds a class library and references the required SDK, and only then shows the packaging
 * dialog. InitializeAsync must run once to create the single instance, whose constructor ties the
 * command ID to Execute. A failure raised while opening the dialog is reported in a message box
 * instead of escaping the command.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class RunCommand
    {
        /// <summary>
        /// Set from InitializeAsync; it is null if the package's menu command service is not an
        /// OleMenuCommandService.
        /// </summary>
        public OleMenuCommandService CommandService;

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static RunCommand Instance
        {
            get;
            // Only InitializeAsync assigns it, so it is null before that call.
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RunCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private RunCommand(AsyncPackage package, OleMenuCommandService cmdService)
        {
            CommandService = cmdService;

            var menuCommandID = Globals.RunCommandID;
            // Execute runs each time the command with Globals.RunCommandID is invoked.
            var menuItem = new MenuCommand(this.Execute, menuCommandID);
            CommandService.AddCommand(menuItem);
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static async Task InitializeAsync(AsyncPackage package)
        {
            OleMenuCommandService commandService = await package.GetServiceAsync((typeof(IMenuCommandService))) as OleMenuCommandService;
            Instance = new RunCommand(package, commandService);
        }

        private void Execute(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // With no selection yet, the first of the solution's active projects becomes the
            // selection through UpdateProjectSelection.
            if (Common.Instance.Project == null)
            {
                var projects = Common.Instance.Package.DTE.ActiveSolutionProjects as Array;

                // The null-conditional length is null when ActiveSolutionProjects is not an array,
                // and null compared with zero is false, so that case is skipped.
                if (projects?.Length > 0)
                {
                    EnvDTE.Project selProj = projects.GetValue(0) as EnvDTE.Project;

                    if (selProj != null)
                    {
                        Common.Instance.UpdateProjectSelection(selProj);
                    }
                }
            }

            // Checked again because the block above can leave Project null, for example when no
            // projects are active.
            if (Common.Instance.Project != null)
            {
                // The two checks run in order and each ends the command after its message, so the
                // dialog opens only when both pass.
                if (!Extensions.IsClassLibrary(Common.Instance.Project))
                {
                    System.Windows.Forms.MessageBox.Show(
                            Common.Instance.Project.Name + " must compile and output as a class library (.dll) in order to be packaged by the DalraBex Extension Packager.",
                            Globals.AppName,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Exclamation
                        );

                    return;
                }

                if (!Extensions.HasDalraBexSDK(Common.Instance.Project))
                {
                    System.Windows.Forms.MessageBox.Show(
                            Common.Instance.Project.Name + " must reference the DalraBex SDK (DalraBex.Extensions.SDK.dll) in order to be packaged by the DalraBex Extension Packager.",
                            Globals.AppName,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Exclamation
                        );

                    return;
                }

                // Only exceptions from creating or showing the dialog are caught here; the using
                // block disposes the form when the dialog closes or throws.
                try
                {
                    using (RunForm frmRun = new RunForm())
                    {
                        frmRun.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(
                            "An exception occurred while attempting to package " + Common.Instance.Project.Name + "." + Environment.NewLine + Environment.NewLine +
                            "Details: " + ex.Message,
                            Globals.AppName,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error
                        );
                }
            }
        }
    }
}
