/*
 * Holds the state shared across the package in one lazily created instance: Visual Studio services
 * and event handlers set during package initialization, the currently selected project with its
 * options and arguments, and diagnostics gathered while inspecting the project's built assembly.
 * UpdateProjectSelection decides which project the rest of the package works on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.VisualStudio.Shell.Interop;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    /// <summary>
    /// Package Commons
    /// </summary>
    public sealed class Common
    {
        private static Common _instance;
        /// <summary>
        /// Extensions.Build sets this for the span of one build and resets it to false afterwards.
        /// </summary>
        internal bool IgnoreProjectSpecificOptions;
        internal bool RecentBuildFailed;

        /// <summary>
        /// Common properties static instance
        /// </summary>
        public static Common Instance
        {
            get
            {
                // Created on first access with no locking; static state is per AppDomain, so a
                // separate domain gets its own instance.
                if (_instance == null)
                    _instance = new Common();
                return _instance;
            }
        }

        public uint SelectionEventsCookie { get; set; }
        public uint SolutionEventsCookie { get; set; }
        public MainPackage Package { get; set; }
        public EnvDTE.Solution Solution { get; set; }
        public EnvDTE.Project Project { get; set; }
        public SelectionEventHandler SelectionHandler { get; set; }
        public SolutionEventHandler SolutionHandler { get; set; }
        public ProjectHandler Handler { get; set; }
        public IVsOutputWindowPane BuildOutput { get; set; }
        public Options ProjectOptions { get; set; }
        public Arguments ProjectArguments { get; set; }

        internal static Type[] ValidTypes
        {
            get
            {
                // A new array is built on each access; an add-in class must derive directly from
                // one of these types to be detected.
                return new[] { typeof(DalraBex.Extensions.SDK.BillingView), typeof(DalraBex.Extensions.SDK.TrackingView),
                           typeof(DalraBex.Extensions.SDK.IndependentView) };
            }
        }
        /// <summary>
        /// Filled by HasType on type-load failures and cleared at the start of each HasAddIn check.
        /// </summary>
        internal readonly List<Assembly> LoaderFailedAssemblies = new List<Assembly>();
        internal readonly List<Exception> LoaderExceptions = new List<Exception>();
        internal bool LoaderExceptionsThrown;

        private Common()
        {
            Handler = new ProjectHandler();
        }

        /// <summary>
        /// Project Selection changed
        /// </summary>
        /// <param name="project"></param>
        public void UpdateProjectSelection(EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            // A null project leaves the previous selection in place, while a non-null project that
            // is not an SDK class library clears it.
            if (project != null)
            {
                if (project.IsClassLibrary() && project.HasDalraBexSDK())
                {
                    Instance.Project = project;
                    // LoadProject runs only after Project has been assigned.
                    Instance.Handler.LoadProject();
                    return;
                }
                Instance.Project = null;
            }
        }
    }
}
