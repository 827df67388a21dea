/*
 * Packages add-in projects after each solution build and writes the results to the build output
 * pane. The constructor subscribes to solution build events and stores the cookie on
 * Common.Instance. UpdateSolution_Begin snapshots the solution's projects and clears the failed
 * flag. UpdateSolution_Done then walks that snapshot and selects each project through
 * Common.Instance.UpdateProjectSelection. For each project with AutoBuild set, it validates the
 * output folder and arguments, deletes the old package if asked, calls Packager.CreatePackage, and
 * may open the folder or run the new file. It ends with a tally of succeeded, failed and skipped
 * packages.
 */
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using DalraBex.Extensions.Packager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.Shell;

namespace DalraBex.Extensions.VisualStudio.Packager
{
	public class SolutionEventHandler : IVsUpdateSolutionEvents
    {
        /// <summary>
        /// Set by UpdateSolution_Begin and walked by UpdateSolution_Done.
        /// </summary>
        List<Project> Projects;

        public SolutionEventHandler()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            Common.Instance.Package.BuildManagerInterface.AdviseUpdateSolutionEvents(this, out var cookie);

            Common.Instance.SolutionEventsCookie = cookie;
        }

        public int UpdateSolution_Begin(ref int pfCancelUpdate)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // Solution.Projects yields the top-level projects; ToList copies them into a list at
            // the moment the build begins.
            Projects = Common.Instance.Package.DTE.Solution.Projects.Cast<Project>().ToList();

            // Reset for each build so a failure from an earlier build does not carry over; Done
            // sets it again if this build fails.
            Common.Instance.RecentBuildFailed = false;

            return VSConstants.S_OK;
        }

        public int UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // Any value other than 1 counts as a failure, and no packaging is attempted for that
            // build.
            if (fSucceeded != 1)
            {
                Common.Instance.RecentBuildFailed = true;
            }
            //PackageCommand: auto packager, project configs, batch build uses UpdateSolution_Done, Rebuild All uses UpdateSolution_Done twice.
            //RunCommand: auto runner, project config, UpdateSolution_Done is protected against multiple calls with IgnoreProjectSpecificOptions, hit from single and batch build.
            else if (!Common.Instance.IgnoreProjectSpecificOptions && Projects.Count > 0)
            {
                // count numbers only the projects that are packaged, so two AutoBuild projects get
                // the prefixes 1> and 2>.
                int succeeded = 0;
                int failed = 0;
                int skipped = 0;
                int count = 0;

                // Separates the packaging lines from the build's own output.
                Common.Instance.BuildOutput.OutputStringThreadSafe(Environment.NewLine);

                foreach (Project project in Projects)
                {
                    // This call comes before every read of Common.Instance.Project, ProjectOptions
                    // or ProjectArguments in this iteration. A project left with a null Project is
                    // passed over without being tallied.
                    Common.Instance.UpdateProjectSelection(project);

                    if (Common.Instance.Project != null && Common.Instance.ProjectOptions.AutoBuild)
                    {
                        // ++count fixes this project's number here; the later lines for the same
                        // project reuse count without incrementing it.
                        Common.Instance.BuildOutput.OutputStringThreadSafe(
                            $"{++count}>------ Packaging started: Project: {Common.Instance.Project.Name}, " +
                            "Configuration: " + Common.Instance.Project.ConfigurationName() + " " + Common.Instance.Project.PlatformName() + $" -------{Environment.NewLine}");

                        // Stays null unless CreatePackage returns a value; a null return is
                        // tallied as skipped, not failed.
                        ExtensionInfo result = null;

                        // Any exception in this block, whether a validation throw or a file access
                        // error, ends packaging for this project. It is logged as Packaging failed
                        // with its message and tallied as failed, and the loop moves on to the
                        // next project.
                        try
                        {
                            //bad arguments, continue to next project
                            if (Directory.GetFiles(Path.GetFullPath(Common.Instance.ProjectArguments.SourceFolder.Value), "*.dll").Length == 0)
                            {
                                // The checks run in order and the first failure wins: any .dll at
                                // all, then AssemblyName plus .dll, then the SDK assembly, then an
                                // add-in class. Directory.GetFiles throws when the source folder
                                // is missing, and the outer catch reports that as a failure too.
                                throw new Exception("Project output directory does not contain any assemblies (.dll)");
                            }
                            else if (Directory.GetFiles(Path.GetFullPath(Common.Instance.ProjectArguments.SourceFolder.Value), Common.Instance.Project.AssemblyName() + ".dll").Length == 0)
                            {
                                throw new Exception("Project output directory does not contain the project's output assembly (.dll)");
                            }
                            else if (Directory.GetFiles(Path.GetFullPath(Common.Instance.ProjectArguments.SourceFolder.Value), "DalraBex.Extensions.SDK.dll").Length == 0)
                            {
                                throw new Exception("Project output directory does not contain DalraBex.Extensions.SDK");
                            }
                            else if (Common.Instance.Project.HasAddIn() == false)
                            {
                                throw new Exception("Project output directory must contain an assembly (class library .dll file) containing a class that inherits IndependentView, TrackingView, or BillingView and is decorated with System.AddIn.AddInAttribute.");
                            }

                            // new Guid() is Guid.Empty. TryParse below overwrites it, and the
                            // check rejects unparsable text as well as Guid.Empty.
                            Guid productCode = new Guid();
                            if (!Directory.Exists(Path.GetFullPath(Common.Instance.ProjectArguments.SourceFolder.Value)))
                            {
                                throw new Exception("Project output directory value is an invalid path");
                            }
                            else if (!Directory.Exists(Path.GetFullPath(Common.Instance.ProjectArguments.DestinationFolder.Value)))
                            {
                                throw new Exception("Project output directory value is an invalid path");
                            }
                            else if (!Guid.TryParse(Common.Instance.ProjectArguments.ProductCode.Value, out productCode) || productCode == Guid.Empty)
                            {
                                throw new Exception("Product code value is not a valid guid");
                            }
                            else if (Common.Instance.ProjectArguments.ExtensionName.Value.Length < 3)
                            {
                                // The raw value is measured: "ab" fails and "abc" passes.
                                throw new Exception("Extension name can not be fewer than 3 characters in length");
                            }
                            else if (Common.Instance.ProjectArguments.ExtensionName.Value.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                            {
                                // The name becomes the package's file name, so characters that are
                                // invalid in a file name are rejected.
                                throw new Exception("Extension name contains invalid characters");
                            }
                            else
                            {
                                // Deletes DestinationFolder\ExtensionName.otex; for example,
                                // C:\out and MyExt give C:\out\MyExt.otex. File.Delete raises no
                                // error when that file does not exist.
                                if (Common.Instance.ProjectOptions.AutoOverwrite)
                                {
                                    File.Delete(Common.Instance.ProjectArguments.DestinationFolder.Value + "\\" + Common.Instance.ProjectArguments.ExtensionName.Value + ".otex");
                                }

                                Common.Instance.BuildOutput.OutputStringThreadSafe(
                                    $"{count}>  {Common.Instance.Project.Name} -> {Common.Instance.ProjectArguments.DestinationFolder.Value + "\\"}{Common.Instance.ProjectArguments.ExtensionName.Value + ".otex"} {Environment.NewLine}");

                                // The raw text values are passed through. A null return is tallied
                                // as skipped, and any exception is tallied as failed.
                                result = DalraBex.Extensions.Packager.Packager.CreatePackage(Common.Instance.ProjectArguments.ExtensionName.Value, new Guid(Common.Instance.ProjectArguments.ProductCode.Value), Common.Instance.ProjectArguments.SourceFolder.Value, Common.Instance.ProjectArguments.DestinationFolder.Value);

                                if (result == null)
                                {
                                    ++skipped;
                                }
                                else
                                {
                                    ++succeeded;
                                }

                                // Open and run each catch their own exceptions, so a failure there
                                // is only logged and the project keeps its succeeded or skipped
                                // tally.
                                if (Common.Instance.ProjectOptions.AutoOpen)
                                {
                                    try
                                    {
                                        if (result != null)
                                        {
                                            Common.Instance.BuildOutput.OutputStringThreadSafe($"{count}>  {Common.Instance.Project.Name} -> Opening {Common.Instance.Project.Name} output directory ...{Environment.NewLine}");

                                            // Process.Start on a folder path opens the folder
                                            // through the shell.
                                            System.Diagnostics.Process.Start(Common.Instance.ProjectArguments.DestinationFolder.Value);
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        Common.Instance.BuildOutput.OutputStringThreadSafe($"{count}>  {Common.Instance.Project.Name} -> Error opening output folder: {exception.Message}{Environment.NewLine}");
                                    }
                                }

                                if (Common.Instance.ProjectOptions.AutoRun)
                                {
                                    try
                                    {
                                        if(result != null)
                                        {
                                            Common.Instance.BuildOutput.OutputStringThreadSafe(
                                            $"{count}>  {Common.Instance.Project.Name} -> Running {Common.Instance.ProjectArguments.ExtensionName.Value + ".otex"} ...{Environment.NewLine}");

                                            // Starts the new .otex through the shell, so the
                                            // handler registered for that file extension runs it.
                                            System.Diagnostics.Process.Start(Common.Instance.ProjectArguments.DestinationFolder.Value + "\\" + Common.Instance.ProjectArguments.ExtensionName.Value + ".otex");
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        Common.Instance.BuildOutput.OutputStringThreadSafe($"{count}>  {Common.Instance.Project.Name} -> Error creating process: {exception.Message}{Environment.NewLine}");
                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            Common.Instance.BuildOutput.OutputStringThreadSafe($"{count}>  {Common.Instance.Project.Name} -> Packaging failed: {exception.Message}{Environment.NewLine}");

                            ++failed;
                        }
                    }
                }
                
                //don't add a line if nothing happened... and Rebuild All is a bit late to the party.
                if (succeeded + skipped + failed > 0)
                {
                    // Only AutoBuild projects are tallied, and this line ends without a newline.
                    Common.Instance.BuildOutput.OutputStringThreadSafe($"========== Packaging: {succeeded} succeeded, {failed} failed, {skipped} skipped ==========");
                }
            }
            
            // S_OK is returned in every case, including a failed build or failed packaging.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The remaining IVsUpdateSolutionEvents callbacks only return S_OK.
        /// </summary>
        public int UpdateSolution_StartUpdate(ref int pfCancelUpdate)
        {
            return VSConstants.S_OK;
        }

        public int UpdateSolution_Cancel()
        {
            return VSConstants.S_OK;
        }

        public int OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
        {
            return VSConstants.S_OK;
        }


    }
}
