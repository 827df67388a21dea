/*
 * Extension methods that read Visual Studio project properties through the automation model, build
 * a project, and check whether its built library contains an add-in class. HasAddIn ties them
 * together: it locates the output file with FullOutputPath and OutputFileName, builds the selected
 * project if that file is missing, then inspects the assembly in a temporary AppDomain through
 * ProxyDomain and copies the loader diagnostics back into Common. Default supplies the fallback
 * values that Arguments writes to its config file. Most methods require the UI thread, and the
 * property readers return null or a fallback value when the project is null.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using VSLangProj;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.IO;
using System.Reflection;
using System.AddIn;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    public static class Extensions
    {
        /// <summary>
        /// Build the project
        /// </summary>
        /// <param name="project"></param>
        public static void Build(this EnvDTE.Project project, bool ignoreOptions)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            // A null project is ignored and the flag is left untouched.
            if (project != null)
            {
                Common.Instance.IgnoreProjectSpecificOptions = ignoreOptions;
                try
                {
                    // The third argument makes the call wait until the build finishes, so the
                    // caller can check the output right after it returns.
                    Common.Instance.Solution.SolutionBuild.BuildProject(project.ConfigurationName(),
                                                                        project.UniqueName, true);
                }
                finally
                {
                    // now that we're done, even when the build threw, reset this to the default so
                    // that we don't cause any unexpected behavior
                    Common.Instance.IgnoreProjectSpecificOptions = false;
                }
            }
        }

        /// <summary>
        /// Gets the Project Type
        /// </summary>
        /// <returns>True if Project is a Library</returns>
        public static bool IsClassLibrary(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            if (project != null)
            {
                string name = project?.Properties?.Item("OutputFileName")?.Value?.ToString();
                // Matched by substring: an OutputFileName of Foo.dll gives true, Foo.exe gives
                // false, and an empty or missing name gives false.
                if (name != null)
                    if (name.Length > 0) return name.Contains(".dll");
            }
            return false;
        }

        /// <summary>
        /// Gets the FullPath of the Project
        /// </summary>
        public static string FullPath(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            return project?.Properties?.Item("FullPath")?.Value?.ToString();
        }

        /// <summary>
        /// Gets FullOutputPath of the project
        /// </summary>
        public static string FullOutputPath(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            if (project != null)
            {
                string folder = project?.FullPath();
                string output = project?.ConfigurationManager?.ActiveConfiguration?.Properties?.Item("OutputPath")?.Value?.ToString();
                // GetFullPath normalizes the combined path: a project folder C:\src\Proj\ with
                // OutputPath bin\Debug\ gives C:\src\Proj\bin\Debug\, while a rooted OutputPath
                // replaces the folder entirely.
                return Path.GetFullPath(Path.Combine(folder, output));
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the AssemblyName of the project
        /// </summary>
        public static string AssemblyName(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            return project?.Properties?.Item("AssemblyName")?.Value?.ToString();
        }

        /// <summary>
        /// Gets the AssemblyGuid of the Project
        /// </summary>
        public static Guid AssemblyGuid(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            // A missing or unparsable AssemblyGuid property leaves result at its default value
            // instead of throwing.
            Guid.TryParse(project?.Properties?.Item("AssemblyGuid")?.Value?.ToString(), out Guid result);
            return result;
        }

        /// <summary>
        /// Gets the Active Configuration Name
        /// </summary>
        public static string ConfigurationName(this EnvDTE.Project project)
        {
            // Reads the active configuration, so the value changes as the user switches
            // configurations.
            return project?.ConfigurationManager?.ActiveConfiguration?.ConfigurationName;
        }

        /// <summary>
        /// Gets the Active Platform Name
        /// </summary>
        public static string PlatformName(this EnvDTE.Project project)
        {
            return project?.ConfigurationManager?.ActiveConfiguration?.PlatformName;
        }

        /// <summary>
        /// Gets the FileName of the Project
        /// </summary>
        public static string FileName(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            return project?.Properties?.Item("FileName")?.Value?.ToString();
        }

        /// <summary>
        /// Gets the OutputFileName of the Project
        /// </summary>
        public static string OutputFileName(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            return project?.Properties?.Item("OutputFileName")?.Value?.ToString();
        }

        /// <summary>
        /// Verify if project has an DalraBex SDK Reference
        /// </summary>
        /// <param name="project">Project to verify</param>
        /// <returns>True if it has reference</returns>
        public static bool HasDalraBexSDK(this EnvDTE.Project project)
        {
            var projectRef = "DalraBex.Extensions.SDK";
            // Any reference whose name contains the SDK name counts, including a longer name that
            // merely includes it.
            foreach (Reference item in (project?.Object as VSProject)?.References)
                if (item.Name.Contains(projectRef)) return true;
            return false;
        }

        /// <summary>
        /// Verify if it has AddIn Attribute
        /// </summary>
        /// <param name="project"></param>
        public static bool HasAddIn(this EnvDTE.Project project)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            if (project != null)
            {
                // Clear all exceptions
                Common.Instance.LoaderExceptions.Clear();
                Common.Instance.LoaderFailedAssemblies.Clear();
                Common.Instance.LoaderExceptionsThrown = false;

                // The file is looked up in the active configuration's output folder, so switching
                // configurations changes which file is checked.
                string fileDll = Path.Combine(project.FullOutputPath(), project.OutputFileName());
                if (!File.Exists(fileDll))
                {
                    try
                    {
                        // Builds the project currently selected in Common with project-specific
                        // options ignored; build errors are swallowed and the file check below
                        // decides the result.
                        Common.Instance.Project.Build(true);
                    }
                    catch (Exception) { }
                    if (!File.Exists(fileDll)) return false;
                }

                bool addinRef = false;
                string addinReference = "System.AddIn";
                // A project without a System.AddIn reference is rejected before any assembly is
                // loaded.
                foreach (Reference item in (project?.Object as VSProject)?.References)
                    if (item.Name.Contains(addinReference)) { addinRef = true; break; }
                if (!addinRef) return false;

                // The assembly is inspected in a separate domain so it is released when that
                // domain is unloaded in finally instead of staying loaded in the Visual Studio
                // process; ApplicationBase is this package's folder so ProxyDomain's own assembly
                // can load there.
                AppDomain tempDomain = AppDomain.CreateDomain("tempDomain", AppDomain.CurrentDomain.Evidence,
                                        new AppDomainSetup()
                                        {
                                            ApplicationBase = Path.GetDirectoryName(typeof(ProxyDomain).Assembly.Location),
                                            PrivateBinPath = project.FullOutputPath()
                                        });
                try
                {
                    ProxyDomain proxy = (ProxyDomain)tempDomain.CreateInstanceAndUnwrap(typeof(ProxyDomain).Assembly.FullName,
                                                                    typeof(ProxyDomain).FullName);
                    // ProxyDomain wraps load failures in InvalidOperationException, which the
                    // catch below turns into false without copying any diagnostics.
                    bool found = proxy.HasAddinAttribute(fileDll);
                    // The loader failures were recorded in the temporary domain's Common; copy them here.
                    Common.Instance.LoaderExceptionsThrown = proxy.LoaderExceptionsThrown;
                    Common.Instance.LoaderExceptions.AddRange(proxy.LoaderExceptions);
                    return found;
                }
                catch (Exception) { return false; }
                finally { AppDomain.Unload(tempDomain); }
            }
            return false;
        }

        /// <summary>
        /// Find a type in an assembly
        /// </summary>
        /// <param name="dll">Assembly to find</param>
        /// <param name="baseType">Type to find</param>
        /// <returns>The type</returns>
        private static Type HasType(this Assembly dll, Type baseType)
        {
            Type[] types;
            try
            {
                types = dll.GetTypes();
                // A successful load clears the flag, so it reflects only the latest call.
                Common.Instance.LoaderExceptionsThrown = false;
            }
            catch (ReflectionTypeLoadException ex)
            {
                // A failed load records the assembly and its loader exceptions in Common and
                // reports no match.
                Common.Instance.LoaderExceptionsThrown = true;
                Common.Instance.LoaderFailedAssemblies.Add(dll);
                Common.Instance.LoaderExceptions.AddRange(ex.LoaderExceptions);
                return null;
            }
            catch (Exception ex)
            {
                Common.Instance.LoaderExceptionsThrown = true;
                Common.Instance.LoaderFailedAssemblies.Add(dll);
                Common.Instance.LoaderExceptions.Add(ex);
                return null;
            }
            // Only the direct base type is compared, and by full name rather than Type identity: a
            // class deriving from BillingView matches, a class deriving from that class does not.
            foreach (Type t in types)
                if (t.IsPublic && !t.IsAbstract)
                    if (t.BaseType?.FullName == baseType?.FullName)
                        return t;
            return null;
        }
        #region Arguments
        /// <summary>
        /// Default configuration
        /// </summary>
        /// <param name="arg">Argument</param>
        /// <returns>Argument value</returns>
        public static string Default(this Argument arg)
        {
            Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread();
            if (Common.Instance.Project != null)
            {
                // Only the name and product code have defaults; the folder types, and any type
                // when no project is selected, yield null.
                switch (arg.Type)
                {
                    case Argument.ArgumentType.EXTENSION_NAME: return Common.Instance.Project.AssemblyName();
                    // The GUID is written in its standard hyphenated text form.
                    case Argument.ArgumentType.PRODUCT_CODE: return Common.Instance.Project.AssemblyGuid().ToString();
                }
            }
            return null;
        }

        #endregion
    }
}
