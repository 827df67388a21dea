/*
 * Creates or clears the per-project settings objects held by Common.Instance as the selected
 * project changes, and saves both on request.
 */
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel.Design;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    public class ProjectHandler
    {
        public ProjectHandler()
        {

        }

        public void LoadProject()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            if (Common.Instance.Project != null)
            {
                Common.Instance.ProjectArguments = new Arguments();
                Common.Instance.ProjectArguments.Load();

                Common.Instance.ProjectOptions = new Options();
                Common.Instance.ProjectOptions.Load();
            }
            else
            {
                // Clearing both keeps a previous project's settings from being used when nothing
                // is selected.
                Common.Instance.ProjectArguments = null;
                Common.Instance.ProjectOptions = null;
            }
        }

        public void SaveProject()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // Both objects must have been created by LoadProject with a project selected;
            // Arguments is saved before Options.
            Common.Instance.ProjectArguments.Save();
            Common.Instance.ProjectOptions.Save();
        }
    }
}
