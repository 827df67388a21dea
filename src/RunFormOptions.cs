/*
 * Edits the four per-project packaging switches (package on build, overwrite, open folder, run
 * package) in a fixed dialog. The constructor copies the values from
 * Common.Instance.ProjectOptions into private fields and into the checkboxes. Each checkbox writes
 * its field as it changes. Only Save copies the fields back and persists them, so Cancel or
 * closing the dialog drops the edits.
 */
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

namespace DalraBex.Extensions.VisualStudio.Packager
{
	public class RunFormOptions : Form 
    {
        /// <summary>
        /// Pending values edited by the dialog; they reach the shared ProjectOptions only through
        /// SaveOptions.
        /// </summary>
        bool AutoBuild, AutoOverwrite, AutoRun, AutoOpen;
        #region Windows Form Designer controls

        private System.ComponentModel.IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private CheckBox chkAutoBuild;
        private CheckBox chkAutoOverwrite;
        private CheckBox chkAutoRun;
        private CheckBox chkAutoOpen;

        #endregion

        #region Control Event Handlers

        public RunFormOptions()
        {
            // The controls must exist before Init sets their Checked state.
            InitializeComponent();
            Init();
        }

        void Init()
        {
            LoadOptions();

            Text = "DalraBex Extension Packager for Visual Studio Options";

            Font = Globals.AppFont;

            // Setting Checked fires the CheckedChanged handlers wired in InitializeComponent,
            // which write the same loaded value back into the fields.
            chkAutoBuild.Checked = AutoBuild;
            chkAutoOverwrite.Checked = AutoOverwrite;
            chkAutoOpen.Checked = AutoOpen;
            chkAutoRun.Checked = AutoRun;
        }

        void LoadOptions()
        {
            AutoBuild = Common.Instance.ProjectOptions.AutoBuild;
            AutoOverwrite = Common.Instance.ProjectOptions.AutoOverwrite;
            AutoRun = Common.Instance.ProjectOptions.AutoRun;
            AutoOpen = Common.Instance.ProjectOptions.AutoOpen;
        }

        void SaveOptions()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            Common.Instance.ProjectOptions.AutoBuild = AutoBuild;
            Common.Instance.ProjectOptions.AutoOverwrite = AutoOverwrite;
            Common.Instance.ProjectOptions.AutoRun = AutoRun;
            Common.Instance.ProjectOptions.AutoOpen = AutoOpen;

            // Save runs after all four assignments, so the persisted settings include every edit
            // made in the dialog.
            Common.Instance.ProjectOptions.Save();
        }

        void btnOk_Click(object sender, System.EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            SaveOptions();

            Close();
        }

        /// <summary>
        /// Bound to the Cancel button; it closes without calling SaveOptions, so the shared options
        /// stay as loaded.
        /// </summary>
        void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        
        void chkAutoBuild_CheckedChanged(object sender, System.EventArgs e)
        {
            AutoBuild = chkAutoBuild.Checked;
        }

        void chkAutoOverwrite_CheckedChanged(object sender, System.EventArgs e)
        {
            AutoOverwrite = chkAutoOverwrite.Checked;
        }

        void chkAutoRun_CheckedChanged(object sender, System.EventArgs e)
        {
            AutoRun = chkAutoRun.Checked;
        }

        void chkAutoOpen_CheckedChanged(object sender, System.EventArgs e)
        {
            AutoOpen = chkAutoOpen.Checked;
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Save is the AcceptButton and Cancel is the CancelButton, so Enter saves and Esc closes
        /// without saving.
        /// </summary>
        void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkAutoBuild = new System.Windows.Forms.CheckBox();
            this.chkAutoOverwrite = new System.Windows.Forms.CheckBox();
            this.chkAutoRun = new System.Windows.Forms.CheckBox();
            this.chkAutoOpen = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(280, 130);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "Save";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(361, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkAutoBuild
            // 
            this.chkAutoBuild.AutoSize = true;
            this.chkAutoBuild.Location = new System.Drawing.Point(12, 10);
            this.chkAutoBuild.Name = "chkAutoBuild";
            this.chkAutoBuild.Size = new System.Drawing.Size(301, 17);
            this.chkAutoBuild.TabIndex = 0;
            this.chkAutoBuild.Text = "Automatically package this project when the project is built";
            this.chkAutoBuild.UseVisualStyleBackColor = true;
            this.chkAutoBuild.CheckedChanged += new System.EventHandler(chkAutoBuild_CheckedChanged);
            // 
            // chkAutoOverwrite
            // 
            this.chkAutoOverwrite.AutoSize = true;
            this.chkAutoOverwrite.Location = new System.Drawing.Point(12, 33);
            this.chkAutoOverwrite.Name = "chkAutoOverwrite";
            this.chkAutoOverwrite.Size = new System.Drawing.Size(361, 17);
            this.chkAutoOverwrite.TabIndex = 1;
            this.chkAutoOverwrite.Text = "Automatically overwrite this project\'s existing .otex file before packaging";
            this.chkAutoOverwrite.UseVisualStyleBackColor = true;
            this.chkAutoOverwrite.CheckedChanged += new System.EventHandler(chkAutoOverwrite_CheckedChanged);
            // 
            // chkAutoRun
            // 
            this.chkAutoRun.AutoSize = true;
            this.chkAutoRun.Location = new System.Drawing.Point(12, 79);
            this.chkAutoRun.Name = "chkAutoRun";
            this.chkAutoRun.Size = new System.Drawing.Size(298, 17);
            this.chkAutoRun.TabIndex = 2;
            this.chkAutoRun.Text = "Automatically run this project\'s new .otex file after success";
            this.chkAutoRun.UseVisualStyleBackColor = true;
            this.chkAutoRun.CheckedChanged += new System.EventHandler(chkAutoRun_CheckedChanged);
            // 
            // chkAutoOpen
            // 
            this.chkAutoOpen.AutoSize = true;
            this.chkAutoOpen.Location = new System.Drawing.Point(12, 56);
            this.chkAutoOpen.Name = "chkAutoOpen";
            this.chkAutoOpen.Size = new System.Drawing.Size(304, 17);
            this.chkAutoOpen.TabIndex = 5;
            this.chkAutoOpen.Text = "Automatically open this project\'s output folder after success";
            this.chkAutoOpen.UseVisualStyleBackColor = true;
            this.chkAutoOpen.CheckedChanged += new System.EventHandler(chkAutoOpen_CheckedChanged);
            // 
            // RunFormOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(448, 165);
            this.Controls.Add(this.chkAutoOpen);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.chkAutoBuild);
            this.Controls.Add(this.chkAutoOverwrite);
            this.Controls.Add(this.chkAutoRun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunFormOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
