// Stand-in for Visual Studio: a UI thread with Windows Forms, the services that the package and the
// Visual Studio shell library ask for, a solution of projects opened from folders, selection and
// build events, and the Build output pane (written to standard output). It loads the real package
// as Visual Studio does and plays the user's part.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DalraBex.Extensions.VisualStudio.Packager;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IAsyncServiceProvider = Microsoft.VisualStudio.Shell.Interop.COMAsyncServiceProvider.IAsyncServiceProvider;

namespace VisualStudio
{
    public sealed class Host : IOleServiceProvider
    {
        private readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
        private readonly List<IVsSelectionEvents> selectionSinks = new List<IVsSelectionEvents>();
        private readonly List<IVsUpdateSolutionEvents> buildSinks = new List<IVsUpdateSolutionEvents>();
        private readonly StringBuilder pane = new StringBuilder();
        private SynchronizationContext ui;
        private TaskScheduler uiScheduler;

        private Host() { }

        /// <summary>The one host of this process: the shell's global service provider is set once.</summary>
        public static Host Instance { get; private set; }
        public MainPackage Package { get; private set; }
        public List<ProjectStand> Projects { get; } = new List<ProjectStand>();
        public object ActiveSolutionProjects { get; private set; } = new object[0];
        /// <summary>Everything written to the Build pane so far.</summary>
        public string BuildPane { get { lock (pane) return pane.ToString(); } }

        /// <summary>
        /// Starts the UI thread, opens the projects in the given folders as the solution and loads
        /// the package, as Visual Studio does when a solution with projects opens.
        /// </summary>
        public static Host Start(params string[] folders)
        {
            if (Instance != null) return Instance;
            Host host = new Host();
            Exception error = null;
            using (ManualResetEventSlim ready = new ManualResetEventSlim())
            {
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    try { host.Load(folders); }
                    catch (Exception e) { error = e; }
                    ready.Set();
                    if (error == null) Application.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.Wait();
            }
            if (error != null) throw new InvalidOperationException("The package failed to load: " + error.Message, error);
            return Instance = host;
        }

        private void Load(string[] folders)
        {
            ui = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            JoinableTaskContext context = new JoinableTaskContext(System.Threading.Thread.CurrentThread, ui);

            services[typeof(SVsTaskSchedulerService).GUID] = Stand.Of<IVsTaskSchedulerService>(new TaskSchedulerService(context, uiScheduler), typeof(IVsTaskSchedulerService2));
            services[typeof(SVsActivityLog).GUID] = Stand.Of<IVsActivityLog>(this);
            services[typeof(SAsyncServiceProvider).GUID] = Stand.Of<IAsyncServiceProvider>(this);
            services[typeof(SDTE).GUID] = Stand.Of<DTE2>(this, typeof(DTE));
            services[typeof(SVsSolution).GUID] = Stand.Of<IVsSolution>(this);
            services[typeof(SVsShellMonitorSelection).GUID] = Stand.Of<IVsMonitorSelection>(this);
            services[typeof(SVsSolutionBuildManager).GUID] = Stand.Of<IVsSolutionBuildManager>(this);
            services[typeof(SVsOutputWindow).GUID] = Stand.Of<IVsOutputWindow>(this);
            Open(folders);

            ServiceProvider.CreateFromSetSite(this);
            Package = new MainPackage();
            ((IVsPackage)Package).SetSite(this);
            Task<IVsTask> initialize = Task.Run(() => ((IAsyncLoadablePackageInitialize)Package).Initialize(
                (IAsyncServiceProvider)services[typeof(SAsyncServiceProvider).GUID], Stand.Of<IProfferAsyncService>(this), Stand.Of<IAsyncProgressCallback>(this)));
            while (!initialize.IsCompleted || !initialize.Result.IsCompleted)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
            initialize.Result.GetResult();
        }

        /// <summary>Runs action on the UI thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            Exception error = null;
            ui.Send(_ => { try { action(); } catch (Exception e) { error = e; } }, null);
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Opens the projects in these folders as the solution (UI thread).</summary>
        public void Open(params string[] folders)
        {
            Projects.Clear();
            Projects.AddRange(folders.Select(f => new ProjectStand(this, f)));
            ActiveSolutionProjects = new object[0];
        }

        /// <summary>Selects the project in Solution Explorer and raises the selection event (UI thread).</summary>
        public void Select(ProjectStand project)
        {
            ActiveSolutionProjects = new object[] { project.Proxy };
            foreach (IVsSelectionEvents sink in selectionSinks.ToList())
                sink.OnSelectionChanged(null, 0, null, null, null, 0, null, null);
        }

        /// <summary>The package's Run command, from its own menu command service.</summary>
        public MenuCommand RunCommand
        {
            get { return ((IMenuCommandService)((System.IServiceProvider)Package).GetService(typeof(IMenuCommandService))).FindCommand(DalraBex.Extensions.VisualStudio.Packager.Globals.RunCommandID); }
        }

        /// <summary>Builds the whole solution, as Build > Build Solution does (UI thread).</summary>
        public bool BuildSolution() => Build(Projects);

        internal bool Build(IEnumerable<ProjectStand> projects)
        {
            int cancel = 0;
            foreach (IVsUpdateSolutionEvents sink in buildSinks.ToList()) sink.UpdateSolution_Begin(ref cancel);
            bool succeeded = projects.ToList().Aggregate(true, (ok, p) => p.Build(p.Configuration) && ok);
            foreach (IVsUpdateSolutionEvents sink in buildSinks.ToList()) sink.UpdateSolution_Done(succeeded ? 1 : 0, 1, 0);
            return succeeded;
        }

        /// <summary>Runs a program to its end, writing its output to the Build pane; gives its exit code.</summary>
        public int Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
            {
                OutputStringThreadSafe(process.StandardOutput.ReadToEnd());
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        // OLE IServiceProvider: every service is handed out as the managed object's IUnknown.
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            if (!services.TryGetValue(guidService, out object service)) return VSConstants.E_NOINTERFACE;
            IntPtr unknown = Marshal.GetIUnknownForObject(service);
            if (riid == VSConstants.IID_IUnknown) { ppvObject = unknown; return VSConstants.S_OK; }
            int hr = Marshal.QueryInterface(unknown, ref riid, out ppvObject);
            Marshal.Release(unknown);
            return hr;
        }

        // SDTE
        public Solution Solution => Stand.Of<Solution>(new SolutionStand(this), typeof(_Solution));

        // SVsShellMonitorSelection
        public int AdviseSelectionEvents(IVsSelectionEvents sink, out uint cookie)
        {
            selectionSinks.Add(sink);
            cookie = (uint)selectionSinks.Count;
            return VSConstants.S_OK;
        }

        // SVsSolutionBuildManager
        public int AdviseUpdateSolutionEvents(IVsUpdateSolutionEvents sink, out uint cookie)
        {
            buildSinks.Add(sink);
            cookie = (uint)buildSinks.Count;
            return VSConstants.S_OK;
        }

        // SVsOutputWindow: one pane, Build.
        public int GetPane(ref Guid guid, out IVsOutputWindowPane pane)
        {
            pane = guid == VSConstants.OutputWindowPaneGuid.BuildOutputPane_guid ? Stand.Of<IVsOutputWindowPane>(this) : null;
            return pane == null ? VSConstants.E_INVALIDARG : VSConstants.S_OK;
        }

        public int OutputStringThreadSafe(string text)
        {
            lock (pane) pane.Append(text);
            Console.Write(text);
            return VSConstants.S_OK;
        }
    }

    /// <summary>The solution, its project list and its SolutionBuild.</summary>
    internal sealed class SolutionStand
    {
        private readonly Host host;
        public SolutionStand(Host host) { this.host = host; }
        public EnvDTE.Projects Projects => Stand.Of<EnvDTE.Projects>(this);
        public System.Collections.IEnumerator GetEnumerator() => host.Projects.Select(p => p.Proxy).ToList().GetEnumerator();
        public SolutionBuild SolutionBuild => Stand.Of<SolutionBuild>(this);

        public void BuildProject(string solutionConfiguration, string projectUniqueName, bool waitForBuildToFinish)
        {
            host.Build(host.Projects.Where(p => p.UniqueName == projectUniqueName));
        }
    }
}
