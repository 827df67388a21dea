/*
 * Shows a dialog for the current project where the user edits the extension name and product code,
 * checks them on every edit, saves them to the project and then builds and packages it. The
 * constructor loads the stored values from Common.Instance.ProjectArguments, and each TextChanged
 * handler calls ArgumentsAreValid, which colours the boxes and turns Run and Apply on or off. Run
 * saves the values and may delete the old .otex file first. It then builds, packages, reports the
 * result and may open the output folder or file. The Shown handler checks the project for an
 * add-in class and sets AssemblyError, which keeps Run and Apply disabled.
 */
using Microsoft.VisualStudio.Shell;
using DalraBex.Extensions.Packager;
using DalraBex.Extensions.SDK;
using System;
using System.AddIn;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    public partial class RunForm : Form
    {
        /// <summary>
        /// Only RunForm_Shown sets this, and only to true; nothing in this class clears it, so once
        /// set, every later ArgumentsAreValid call returns false and leaves Run and Apply disabled.
        /// </summary>
        private bool AssemblyError = false;
        /// <summary>
        /// Backgrounds that ArgumentsAreValid paints on the text boxes: pale red for a rejected
        /// value and white for an accepted one.
        /// </summary>
        private Color ErrorColor = Color.FromArgb(255, 230, 230);
        private Color WarningColor = Color.FromArgb(255, 255, 230);
        private Color ValidColor = Color.FromArgb(255, 255, 255);

        /// <summary>
        /// Must be created on the UI thread. InitializeComponent has to come first because every
        /// control field is null until it runs.
        /// </summary>
        public RunForm()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            InitializeComponent();
            this.Font = Globals.AppFont;
            this.Text = Globals.AppName;
            using (Graphics g = this.CreateGraphics())
            {
                // DpiY is a float, so this divides in floating point; for example, 144 dpi gives
                // 1.5 and 96 dpi gives 1. It is computed before the GetImageScaledByDPI calls
                // below.
                Globals.DPIScalingFactor = g.DpiY / 96;
            }
            imgTitle.Image = Properties.Resources.Logo.GetImageScaledByDPI(58, 240);
            btnOptions.Image = Properties.Resources.Options32.GetImageScaledByDPI(16, 16);
            btnDefaultEn.Image = Properties.Resources.Refresh32.GetImageScaledByDPI(16, 16);
            btnNewGuid.Image = Properties.Resources.Key32.GetImageScaledByDPI(16, 16);
            btnDefaultPc.Image = Properties.Resources.Refresh32.GetImageScaledByDPI(16, 16);

            lblCp.Text = Common.Instance.Project.AssemblyName();
            // The chained assignment gives both labels the same bold Font instance.
            lblStatus.Font = lblCp.Font = new Font(Globals.AppFont, FontStyle.Bold);
            // Setting Text fires the TextChanged handlers wired in InitializeComponent, so
            // ArgumentsAreValid runs here and sets both Run and Apply from the loaded values.
            tbExtensionName.Text = Common.Instance.ProjectArguments.ExtensionName.Value;
            tbProductCode.Text = Common.Instance.ProjectArguments.ProductCode.Value;
            // Turns Apply back off after the validation above, so it lights only after the user
            // edits something; Run keeps whatever state validation gave it.
            btnApply.Enabled = false;
        }

        /// <summary>
        /// Both checks run even when the first one fails, so each box gets its own colour and
        /// tooltip. Besides returning the result, it enables or disables Run and Apply, which is
        /// why the TextChanged handlers call it and ignore the return value.
        /// </summary>
        private bool ArgumentsAreValid()
        {
            bool isValid = true;
            try
            {
                // This checks the length of the trimmed text, the value SaveArgumentsToProject
                // stores.
                if (tbExtensionName.Text.Trim().Length < 3)
                {
                    tbExtensionName.BackColor = ErrorColor;
                    ttMain.SetToolTip(tbExtensionName, "Name can not be fewer than 3 characters in length");
                    isValid = false;
                }
                else if (tbExtensionName.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    tbExtensionName.BackColor = ErrorColor;
                    ttMain.SetToolTip(tbExtensionName, "Name can not contain invalid characters");
                    isValid = false;
                }
                else
                {
                    tbExtensionName.BackColor = ValidColor;
                    ttMain.SetToolTip(tbExtensionName, string.Empty);
                }

                // Guid.TryParse also accepts other standard layouts, such as 32 digits without
                // hyphens or a braced form, so these pass as well as the hyphenated layout named
                // in the tooltip.
                bool parsed = Guid.TryParse(tbProductCode.Text, out Guid g);
                if (!parsed || g == Guid.Empty)
                {
                    tbProductCode.BackColor = ErrorColor;
                    // A string that parses to Guid.Empty gets its own message; any string that
                    // does not parse gets the format message.
                    if (parsed && g == Guid.Empty)
                    {
                        ttMain.SetToolTip(tbProductCode, "Product code can not consist of only zeros");
                    }
                    else
                    {
                        ttMain.SetToolTip(tbProductCode, "Must match the format 'XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX'");
                    }
                    isValid = false;
                }
                else
                {
                    tbProductCode.BackColor = ValidColor;
                    ttMain.SetToolTip(tbProductCode, string.Empty);
                }

                // Both buttons follow the result returned below, so neither is enabled while it
                // would do nothing.
                btnRun.Enabled = btnApply.Enabled = isValid && !AssemblyError;
            }
            catch
            {
                // On an exception, the colours and the Run/Apply states stay as they were last set
                // before the failure.
                return false;
            }
            return isValid && !AssemblyError;
        }

        /// <summary>
        /// Writes the trimmed text to the stored arguments and then persists the project. Package
        /// and the .otex paths in btnRun_Click read these stored values, not the text boxes, so
        /// this has to run before them.
        /// </summary>
        private void SaveArgumentsToProject()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            Common.Instance.ProjectArguments.ExtensionName.Value = tbExtensionName.Text.Trim();
            Common.Instance.ProjectArguments.ProductCode.Value = tbProductCode.Text.Trim();
            Common.Instance.Handler.SaveProject();
        }

        /// <summary>
        /// btnRun_Click checks Common.Instance.RecentBuildFailed right after this call to decide
        /// whether to package.
        /// </summary>
        private void Build()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            Common.Instance.Project.Build(true);
        }

        /// <summary>
        /// new Guid throws if the stored product code does not parse; btnRun_Click catches that
        /// along with any packaging failure.
        /// </summary>
        private ExtensionInfo Package()
        {
            return DalraBex.Extensions.Packager.Packager.CreatePackage(
                Common.Instance.ProjectArguments.ExtensionName.Value,
                new Guid(Common.Instance.ProjectArguments.ProductCode.Value),
                Common.Instance.ProjectArguments.SourceFolder.Value,
                Common.Instance.ProjectArguments.DestinationFolder.Value);
        }

        private void btnDefaultEn_Click(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // Changing Text fires TextChanged, so the restored value is checked again at once.
            tbExtensionName.Text = Common.Instance.ProjectArguments.ExtensionName.Default();
        }

        private void btnDefaultPc_Click(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            tbProductCode.Text = Common.Instance.ProjectArguments.ProductCode.Default();
        }

        private void btnNewGuid_Click(object sender, EventArgs e)
        {
            // Like the reset buttons, this goes through TextChanged and so is checked again.
            tbProductCode.Text = Guid.NewGuid().ToString();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // Apply turns itself off after a successful save, and the next edit turns it back on
            // through validation.
            if (ArgumentsAreValid())
            {
                SaveArgumentsToProject();
                btnApply.Enabled = false;
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread: it validates, saves, optionally deletes the old
        /// package, builds, packages, reports, then optionally opens the folder and the package.
        /// Each failure path shows a message, leaves the status panel showing the error and
        /// re-enables the inputs with Apply off, because the values are already saved.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (ArgumentsAreValid())
            {
                lblStatus.Text = "Running DalraBex Extension Packager...";
                prgStatus.Style = ProgressBarStyle.Marquee;
                prgStatus.MarqueeAnimationSpeed = 20;
                pnlStatus.Visible = true;
                pnlMain.Enabled = false;
                pnlButtons.Enabled = false;
                // Build and packaging block the UI thread, so Refresh paints the status panel and
                // the disabled inputs before that work starts.
                Refresh();

                SaveArgumentsToProject();

                if (Common.Instance.ProjectOptions.AutoOverwrite)
                {
                    try
                    {
                        // This path must match the file Package writes: destination folder,
                        // extension name, ".otex". File.Delete does not throw when the file is
                        // absent, and a missing folder is skipped, so a first run passes through.
                        if (Directory.Exists(Common.Instance.ProjectArguments.DestinationFolder.Value))
                            File.Delete(Common.Instance.ProjectArguments.DestinationFolder.Value + "\\" + Common.Instance.ProjectArguments.ExtensionName.Value + ".otex");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                            "Failed to remove existing DalraBex Extension package for " + Common.Instance.Project.Name +
                            ". Ensure package file is not being accessed by another process and try again." +
                            Environment.NewLine + Environment.NewLine + "Details: " + ex.Message,
                            Globals.AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                        lblStatus.Text = "Packaging Error: Failed to remove existing DalraBex Extension package for " + Common.Instance.Project.Name;
                        prgStatus.Style = ProgressBarStyle.Continuous;
                        prgStatus.Value = prgStatus.Maximum;
                        pnlMain.Enabled = true;
                        pnlButtons.Enabled = true;
                        // The arguments were saved above, so Apply stays off until the next edit.
                        btnApply.Enabled = false;
                        return;
                    }
                }

                Build();

                // If the build failed, nothing is packaged and the else branch reports it.
                if (!Common.Instance.RecentBuildFailed)
                {
                    ExtensionInfo info = null;
                    try
                    {
                        info = Package();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                            "An exception occurred while attempting to package " + Common.Instance.Project.Name + "." +
                            Environment.NewLine + Environment.NewLine + "Details: " + ex.Message,
                            Globals.AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                        lblStatus.Text = "Packaging Error: An exception occurred while attempting to package " + Common.Instance.Project.Name;
                        prgStatus.Style = ProgressBarStyle.Continuous;
                        prgStatus.Value = prgStatus.Maximum;
                        pnlMain.Enabled = true;
                        pnlButtons.Enabled = true;
                        btnApply.Enabled = false;
                        return;
                    }

                    // A null result skips all reporting and goes straight to reloading the boxes
                    // below.
                    if (info != null)
                    {
                        lblStatus.Text = "Packaging Completed";
                        prgStatus.Style = ProgressBarStyle.Continuous;
                        prgStatus.Value = prgStatus.Maximum;
                        MessageBox.Show(
                            this,
                            "Packaging complete." + Environment.NewLine +
                            Environment.NewLine +
                            "\"" + info.Name + ".otex\" successfully saved to:" +
                            Environment.NewLine +
                            Environment.NewLine +
                            "\"" + info.Destination + "\"",
                            Globals.AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1);

                        // Close is requested but the method keeps running: the AutoOpen and
                        // AutoRun steps below still execute, and so does the reload at the end.
                        Close();

                        if (Common.Instance.ProjectOptions.AutoOpen)
                        {
                            try
                            {
                                // Process.Start is given a folder path here, which opens it
                                // through the shell.
                                Process.Start(Common.Instance.ProjectArguments.DestinationFolder.Value);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(
                                    "Failed to open the " + Common.Instance.Project.Name + " project output directory." +
                                    Environment.NewLine + Environment.NewLine + "Details: " + ex.Message,
                                    Globals.AppName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                                lblStatus.Text = "Packaging Error: Failed to open the " + Common.Instance.Project.Name + " project output directory.";
                                prgStatus.Style = ProgressBarStyle.Continuous;
                                prgStatus.Value = prgStatus.Maximum;
                                pnlMain.Enabled = true;
                                pnlButtons.Enabled = true;
                                btnApply.Enabled = false;
                                return;
                            }
                        }

                        if (Common.Instance.ProjectOptions.AutoRun)
                        {
                            try
                            {
                                // Builds the same destination, name and ".otex" path as the
                                // AutoOverwrite delete, and hands it to the shell to open.
                                Process.Start(Common.Instance.ProjectArguments.DestinationFolder.Value + "\\" + Common.Instance.ProjectArguments.ExtensionName.Value + ".otex");
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(
                                    "Failed to open the " + Common.Instance.Project.Name + " project's .otex file." +
                                    Environment.NewLine + Environment.NewLine + "Details: " + ex.Message,
                                    Globals.AppName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                                lblStatus.Text = "Packaging Error: Failed to open the " + Common.Instance.Project.Name + " project's .otex file.";
                                prgStatus.Style = ProgressBarStyle.Continuous;
                                prgStatus.Value = prgStatus.Maximum;
                                pnlMain.Enabled = true;
                                pnlButtons.Enabled = true;
                                btnApply.Enabled = false;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    lblStatus.Text = "Packaging Failed";
                    prgStatus.Style = ProgressBarStyle.Continuous;
                    prgStatus.Value = prgStatus.Maximum;
                    MessageBox.Show(
                        "The most recent build for " + Common.Instance.Project.Name + " has failed. The project can not be packaged. Resolve all compilation errors and try again.",
                        Globals.AppName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                // Reloads the boxes from the stored values, which SaveArgumentsToProject trimmed,
                // so surrounding spaces typed by the user disappear; this also fires TextChanged
                // and revalidates.
                tbExtensionName.Text = Common.Instance.ProjectArguments.ExtensionName.Value;
                tbProductCode.Text = Common.Instance.ProjectArguments.ProductCode.Value;
                pnlStatus.Visible = false;
                pnlMain.Enabled = true;
                pnlButtons.Enabled = true;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Unlike the per-field reset buttons, which use the stored Default() values, this takes
        /// the name and GUID straight from the project's assembly. It only fills the boxes; nothing
        /// is saved until Apply or Run.
        /// </summary>
        private void btnDefaults_Click(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (MessageBox.Show(
                          @"Are you sure you want to reset all of the arguments to their default values?",
                          Globals.AppName,
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                tbExtensionName.Text = Common.Instance.Project.AssemblyName();
                tbProductCode.Text = Common.Instance.Project.AssemblyGuid().ToString();
            }
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            // The options dialog is modal, and the using block disposes it when the dialog closes.
            using (RunFormOptions frmOptions = new RunFormOptions())
            {
                frmOptions.ShowDialog();
            }
        }

        /// <summary>
        /// Runs on every keystroke, so colours, tooltips and button states always reflect the
        /// current text.
        /// </summary>
        private void tbExtensionName_TextChanged(object sender, EventArgs e)
        {
            ArgumentsAreValid();
        }

        private void tbProductCode_TextChanged(object sender, EventArgs e)
        {
            ArgumentsAreValid();
        }

        /// <summary>
        /// Runs after the form is first displayed. Refresh paints it before the HasAddIn check and
        /// any message box, and a failed check sets AssemblyError so later validations keep Run and
        /// Apply disabled.
        /// </summary>
        private void RunForm_Shown(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            Refresh();
            if (!Common.Instance.Project.HasAddIn())
            {
                AssemblyError = true;
                btnRun.Enabled = false;
                StringBuilder sb = new StringBuilder();
                if (Common.Instance.LoaderExceptionsThrown)
                {
                    sb.AppendFormat("The {0} assembly (class library .dll file) failed to load, and its types could not be examined by the {1}.",
                        Common.Instance.Project.Name, Globals.AppName).AppendLine().AppendLine();
                    sb.AppendLine("As a result, a class that inherits from IndependentView, TrackingView, or BillingView and is decorated with System.AddIn.AddInAttribute could not be found.").AppendLine();
                    if (Common.Instance.LoaderExceptions.Count > 0)
                    {
                        sb.AppendLine("Exception Details:").AppendLine();
                        foreach (Exception ex in Common.Instance.LoaderExceptions)
                        {
                            if (ex != null)
                            {
                                // Deduplicates by searching all text built so far. An exception
                                // whose inner message already appears is skipped; for example, two
                                // loader exceptions with the same inner message produce one
                                // bullet. An inner message is preferred over the outer one.
                                if (ex.InnerException != null && !sb.ToString().Contains(ex.InnerException.Message))
                                {
                                    sb.AppendFormat("• {0} -> '{1}'", ex.Message, ex.InnerException.Message).AppendLine().AppendLine();
                                }
                                else if (!sb.ToString().Contains(ex.Message))
                                {
                                    sb.Append('•').Append(' ').AppendLine(ex.Message).AppendLine();
                                }
                            }
                        }
                    }
                    sb.Append("For more information, refer to 'DalraBex Extensions' -> 'Build an Extension' within the DalraBex SDK documentation.");

                    MessageBox.Show(sb.ToString(),
                            Globals.AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Output directory for " + Common.Instance.Project.Name +
                        " must contain an assembly (class library .dll file) containing a class that inherits IndependentView, TrackingView, or BillingView and is decorated with System.AddIn.AddInAttribute. " +
                        "\n\nModify your project to include this missing information, build your project, then try again.\n\nFor more information, refer to 'DalraBex Extensions' -> 'Build an Extension' within the DalraBex SDK documentation.",
                            Globals.AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                }
            }
        }
    }
}
