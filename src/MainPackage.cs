/*
 * Visual Studio package that loads in the background once a solution with one or more projects is
 * open. InitializeAsync switches to the main thread, looks up the automation object and shell
 * services, and publishes them through Common so the rest of the package can reach them. It then
 * creates the selection and solution event handlers, registers the run command, and installs an
 * assembly resolver for the current AppDomain.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using Task = System.Threading.Tasks.Task;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    /// <summary>
    /// With background loading InitializeAsync can start off the UI thread, which is why it
    /// switches to the main thread before touching services.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideAutoLoad(UIContextGuids80.SolutionHasSingleProject, PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideAutoLoad(UIContextGuids80.SolutionHasMultipleProjects, PackageAutoLoadFlags.BackgroundLoad)]
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid(PackageGuidString)]
    public sealed class MainPackage : AsyncPackage
    {
        /// <summary>
        /// The Guid attribute on the class reads this constant, so it fixes the package's identity
        /// in Visual Studio registration.
        /// </summary>
        public const string PackageGuidString = "42b408db-4b1b-4fbe-ac83-dba568bdb154";

        private EnvDTE80.DTE2 _dte;
        private IVsSolution _solutionInterface;
        private IVsMonitorSelection _selectionInterface;
        private IVsSolutionBuildManager _buildManagerInterface;
        private IVsOutputWindowPane _buildOutput;
        public EnvDTE80.DTE2 DTE
        {
            get { return _dte; }
            set { _dte = value; }
        }
        public IVsSolution SolutionInterface
        {
            get { return _solutionInterface; }
            set { _solutionInterface = value; }
        }
        public IVsMonitorSelection SelectionInterface
        {
            get { return _selectionInterface; }
            set { _selectionInterface = value; }
        }
        public IVsSolutionBuildManager BuildManagerInterface
        {
            get { return _buildManagerInterface; }
            set { _buildManagerInterface = value; }
        }
        public IVsOutputWindowPane BuildOutput
        {
            get { return _buildOutput; }
            set { _buildOutput = value; }
        }

        public MainPackage() { }

        protected override async System.Threading.Tasks.Task InitializeAsync(System.Threading.CancellationToken cancellationToken, System.IProgress<Microsoft.VisualStudio.Shell.ServiceProgressData> progress)
        {

            // The service lookups and DTE access below need the main thread.
            await this.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
 
            DTE = GetGlobalService(typeof(SDTE)) as EnvDTE80.DTE2;
            SolutionInterface = GetGlobalService(typeof(SVsSolution)) as IVsSolution;
            SelectionInterface = GetGlobalService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
            BuildManagerInterface = GetGlobalService(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
            IVsOutputWindow buildWindow = GetGlobalService(typeof(SVsOutputWindow)) as IVsOutputWindow;
            Guid buildPaneGuid = VSConstants.OutputWindowPaneGuid.BuildOutputPane_guid;
            // The pane comes from the Output window's Build pane; Common.BuildOutput is assigned
            // below only when it is non-null.
            buildWindow.GetPane(ref buildPaneGuid, out IVsOutputWindowPane buildPane);
            BuildOutput = buildPane;

            Common.Instance.Package = this;
            Common.Instance.Solution = DTE.Solution;

            if (BuildOutput != null) Common.Instance.BuildOutput = BuildOutput;
            // Each handler is created only if its related service was found, and only after Common
            // already holds the package and solution.
            if (SolutionInterface != null) Common.Instance.SelectionHandler = new SelectionEventHandler();
            if (BuildManagerInterface != null) Common.Instance.SolutionHandler = new SolutionEventHandler();

            // The run command is registered before the resolver is hooked up.
            await RunCommand.InitializeAsync(this);

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

        }

        /// <summary>
        /// Returns an assembly already loaded in the requesting domain whose full name matches
        /// exactly, or null so the load fails as usual; an assembly loaded earlier, for example by
        /// path, can thus satisfy a later request by name.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return ((AppDomain)sender).GetAssemblies().FirstOrDefault(x => x.FullName == args.Name);
        }

    }
}
