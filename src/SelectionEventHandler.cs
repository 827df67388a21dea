/*
 * Shows the package's run command only while the active project is a class library that references
 * the DalraBex SDK. The constructor subscribes this object to shell selection events and stores the
 * subscription cookie on Common.Instance; the shell's UnadviseSelectionEvents takes that cookie to
 * end the subscription. Each selection change then re-points the shared project selection and
 * recomputes whether the menu item is visible.
 */
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

namespace DalraBex.Extensions.VisualStudio.Packager
{
	public class SelectionEventHandler : IVsSelectionEvents
	{
        public SelectionEventHandler()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            Common.Instance.Package.SelectionInterface.AdviseSelectionEvents(this, out var cookie);

            Common.Instance.SelectionEventsCookie = cookie;
        }

        public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // The hierarchies passed in are ignored. The project comes from DTE's active projects,
            // and only the first one is used. With no active project, the selection and the menu
            // visibility are left as they were.
            if (Common.Instance.Package.DTE.ActiveSolutionProjects is System.Array activeSolutionProjects && activeSolutionProjects.Length > 0)
            {
                if (activeSolutionProjects.GetValue(0) is Project project)
                {
                    // Common.Instance.Project is read right after this call, so the checks below
                    // apply to the newly selected project.
                    Common.Instance.UpdateProjectSelection(project);

                    var menuItem = RunCommand.Instance.CommandService.FindCommand(Globals.RunCommandID);

                    if (Common.Instance.Project.IsClassLibrary())
                    {
                        if (Common.Instance.Project.HasDalraBexSDK())
                        {
                            menuItem.Visible = true;
                        }
                        else
                        {
                            menuItem.Visible = false;
                        }
                    }
                    else
                    {
                        menuItem.Visible = false;
                    }
                }
            }

            return VSConstants.S_OK;
        }

        public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
        {
            return VSConstants.S_OK;
        }

        public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
        {
            return VSConstants.S_OK;
        }
    }
}
