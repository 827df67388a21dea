namespace DalraBex.Extensions.VisualStudio.Packager
{
    partial class RunForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnDefaults = new System.Windows.Forms.Button();
            btnApply = new System.Windows.Forms.Button();
            btnRun = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            prgStatus = new System.Windows.Forms.ProgressBar();
            lblStatus = new System.Windows.Forms.Label();
            lblCpStatic = new System.Windows.Forms.Label();
            lblCp = new System.Windows.Forms.Label();
            tbProductCode = new System.Windows.Forms.TextBox();
            lblPc = new System.Windows.Forms.Label();
            tbExtensionName = new System.Windows.Forms.TextBox();
            lblEn = new System.Windows.Forms.Label();
            ttMain = new System.Windows.Forms.ToolTip(components);
            btnDefaultPc = new System.Windows.Forms.Button();
            btnDefaultEn = new System.Windows.Forms.Button();
            btnNewGuid = new System.Windows.Forms.Button();
            btnOptions = new System.Windows.Forms.Button();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            imgTitle = new System.Windows.Forms.PictureBox();
            pnlMain = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            pnlStatus = new System.Windows.Forms.TableLayoutPanel();
            pnlButtons = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)imgTitle).BeginInit();
            pnlMain.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            pnlStatus.SuspendLayout();
            pnlButtons.SuspendLayout();
            SuspendLayout();
            // 
            // btnDefaults
            // 
            btnDefaults.Anchor = System.Windows.Forms.AnchorStyles.Left;
            btnDefaults.Location = new System.Drawing.Point(3, 15);
            btnDefaults.Name = "btnDefaults";
            btnDefaults.Size = new System.Drawing.Size(75, 23);
            btnDefaults.TabIndex = 0;
            btnDefaults.Text = "Defaults";
            btnDefaults.UseVisualStyleBackColor = true;
            btnDefaults.Click += new System.EventHandler(btnDefaults_Click);
            // 
            // btnApply
            // 
            btnApply.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnApply.Enabled = false;
            btnApply.Location = new System.Drawing.Point(374, 15);
            btnApply.Name = "btnApply";
            btnApply.Size = new System.Drawing.Size(75, 23);
            btnApply.TabIndex = 1;
            btnApply.Text = "Apply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += btnApply_Click;
            // 
            // btnRun
            // 
            btnRun.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnRun.Enabled = false;
            btnRun.Location = new System.Drawing.Point(455, 15);
            btnRun.Name = "btnRun";
            btnRun.Size = new System.Drawing.Size(75, 23);
            btnRun.TabIndex = 2;
            btnRun.Text = "Run";
            btnRun.UseVisualStyleBackColor = true;
            btnRun.Click += btnRun_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(536, 15);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // prgStatus
            // 
            prgStatus.Dock = System.Windows.Forms.DockStyle.Top;
            prgStatus.Location = new System.Drawing.Point(3, 34);
            prgStatus.MarqueeAnimationSpeed = 20;
            prgStatus.Name = "prgStatus";
            prgStatus.Size = new System.Drawing.Size(608, 23);
            prgStatus.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            prgStatus.TabIndex = 1;
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Dock = System.Windows.Forms.DockStyle.Top;
            lblStatus.Location = new System.Drawing.Point(3, 10);
            lblStatus.Margin = new System.Windows.Forms.Padding(3, 0, 3, 8);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(608, 13);
            lblStatus.TabIndex = 2;
            lblStatus.Text = "Running DalraBex Extension Packager...";
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCpStatic
            // 
            lblCpStatic.AutoSize = true;
            lblCpStatic.Dock = System.Windows.Forms.DockStyle.Top;
            lblCpStatic.Location = new System.Drawing.Point(0, 13);
            lblCpStatic.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            lblCpStatic.Name = "lblCpStatic";
            lblCpStatic.Size = new System.Drawing.Size(79, 13);
            lblCpStatic.TabIndex = 8;
            lblCpStatic.Text = "Current project:";
            // 
            // lblCp
            // 
            lblCp.AutoSize = true;
            lblCp.Dock = System.Windows.Forms.DockStyle.Top;
            lblCp.Location = new System.Drawing.Point(85, 13);
            lblCp.Margin = new System.Windows.Forms.Padding(3);
            lblCp.Name = "lblCp";
            lblCp.Size = new System.Drawing.Size(462, 13);
            lblCp.TabIndex = 9;
            lblCp.Text = "Project Name";
            // 
            // tbProductCode
            // 
            tbProductCode.Dock = System.Windows.Forms.DockStyle.Top;
            tbProductCode.Location = new System.Drawing.Point(3, 108);
            tbProductCode.Name = "tbProductCode";
            tbProductCode.Size = new System.Drawing.Size(544, 20);
            tbProductCode.TabIndex = 2;
            tbProductCode.TextChanged += tbProductCode_TextChanged;
            // 
            // lblPc
            // 
            lblPc.AutoSize = true;
            lblPc.Location = new System.Drawing.Point(0, 91);
            lblPc.Margin = new System.Windows.Forms.Padding(0, 3, 3, 1);
            lblPc.Name = "lblPc";
            lblPc.Size = new System.Drawing.Size(74, 13);
            lblPc.TabIndex = 2;
            lblPc.Text = "Product code:";
            // 
            // tbExtensionName
            // 
            tbExtensionName.Dock = System.Windows.Forms.DockStyle.Top;
            tbExtensionName.Location = new System.Drawing.Point(3, 59);
            tbExtensionName.Name = "tbExtensionName";
            tbExtensionName.Size = new System.Drawing.Size(544, 20);
            tbExtensionName.TabIndex = 0;
            tbExtensionName.TextChanged += tbExtensionName_TextChanged;
            // 
            // lblEn
            // 
            lblEn.AutoSize = true;
            lblEn.Location = new System.Drawing.Point(0, 42);
            lblEn.Margin = new System.Windows.Forms.Padding(0, 3, 3, 1);
            lblEn.Name = "lblEn";
            lblEn.Size = new System.Drawing.Size(85, 13);
            lblEn.TabIndex = 0;
            lblEn.Text = "Extension name:";
            // 
            // ttMain
            // 
            ttMain.AutomaticDelay = 0;
            ttMain.AutoPopDelay = 10000;
            ttMain.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            ttMain.InitialDelay = 0;
            ttMain.ReshowDelay = 100;
            ttMain.ShowAlways = true;
            ttMain.StripAmpersands = true;
            // 
            // btnDefaultPc
            // 
            btnDefaultPc.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnDefaultPc.FlatAppearance.BorderSize = 0;
            btnDefaultPc.Image = Properties.Resources.Refresh32;
            btnDefaultPc.Location = new System.Drawing.Point(585, 108);
            btnDefaultPc.Name = "btnDefaultPc";
            btnDefaultPc.Size = new System.Drawing.Size(26, 26);
            btnDefaultPc.TabIndex = 4;
            ttMain.SetToolTip(btnDefaultPc, "Resets the product code to its default value");
            btnDefaultPc.Click += btnDefaultPc_Click;
            // 
            // btnDefaultEn
            // 
            btnDefaultEn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnDefaultEn.FlatAppearance.BorderSize = 0;
            btnDefaultEn.Image = Properties.Resources.Refresh32;
            btnDefaultEn.Location = new System.Drawing.Point(585, 59);
            btnDefaultEn.Name = "btnDefaultEn";
            btnDefaultEn.Size = new System.Drawing.Size(26, 26);
            btnDefaultEn.TabIndex = 1;
            ttMain.SetToolTip(btnDefaultEn, "Reset the extension name to its default value");
            btnDefaultEn.Click += btnDefaultEn_Click;
            // 
            // btnNewGuid
            // 
            btnNewGuid.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnNewGuid.FlatAppearance.BorderSize = 0;
            btnNewGuid.Image = Properties.Resources.Key32;
            btnNewGuid.Location = new System.Drawing.Point(553, 108);
            btnNewGuid.Name = "btnNewGuid";
            btnNewGuid.Size = new System.Drawing.Size(26, 26);
            btnNewGuid.TabIndex = 3;
            ttMain.SetToolTip(btnNewGuid, "Generate a new product code");
            btnNewGuid.Click += btnNewGuid_Click;
            // 
            // btnOptions
            // 
            btnOptions.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnOptions.FlatAppearance.BorderSize = 0;
            btnOptions.Image = Properties.Resources.Options32;
            btnOptions.Location = new System.Drawing.Point(579, 45);
            btnOptions.Name = "btnOptions";
            btnOptions.Size = new System.Drawing.Size(32, 32);
            btnOptions.TabIndex = 0;
            ttMain.SetToolTip(btnOptions, "Open the Options window");
            btnOptions.Click += btnOptions_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(btnOptions, 1, 0);
            tableLayoutPanel1.Controls.Add(imgTitle, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(614, 122);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // imgTitle
            // 
            imgTitle.Image = Properties.Resources.Logo;
            imgTitle.Location = new System.Drawing.Point(3, 3);
            imgTitle.Name = "imgTitle";
            imgTitle.Size = new System.Drawing.Size(480, 116);
            imgTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            imgTitle.TabIndex = 0;
            imgTitle.TabStop = false;
            // 
            // pnlMain
            // 
            pnlMain.AutoSize = true;
            pnlMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlMain.ColumnCount = 3;
            pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            pnlMain.Controls.Add(tableLayoutPanel2, 0, 0);
            pnlMain.Controls.Add(lblEn, 0, 1);
            pnlMain.Controls.Add(lblPc, 0, 3);
            pnlMain.Controls.Add(btnDefaultPc, 2, 4);
            pnlMain.Controls.Add(tbExtensionName, 0, 2);
            pnlMain.Controls.Add(btnDefaultEn, 2, 2);
            pnlMain.Controls.Add(tbProductCode, 0, 4);
            pnlMain.Controls.Add(btnNewGuid, 1, 4);
            pnlMain.Dock = System.Windows.Forms.DockStyle.Top;
            pnlMain.Location = new System.Drawing.Point(10, 132);
            pnlMain.Name = "pnlMain";
            pnlMain.RowCount = 5;
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            pnlMain.Size = new System.Drawing.Size(614, 137);
            pnlMain.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(lblCpStatic, 0, 0);
            tableLayoutPanel2.Controls.Add(lblCp, 1, 0);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(0, 10, 0, 10);
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.Size = new System.Drawing.Size(550, 39);
            tableLayoutPanel2.TabIndex = 9;
            // 
            // pnlStatus
            // 
            pnlStatus.AutoSize = true;
            pnlStatus.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlStatus.ColumnCount = 1;
            pnlStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pnlStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            pnlStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            pnlStatus.Controls.Add(lblStatus, 0, 0);
            pnlStatus.Controls.Add(prgStatus, 0, 1);
            pnlStatus.Dock = System.Windows.Forms.DockStyle.Top;
            pnlStatus.Location = new System.Drawing.Point(10, 269);
            pnlStatus.Name = "pnlStatus";
            pnlStatus.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            pnlStatus.RowCount = 2;
            pnlStatus.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pnlStatus.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pnlStatus.Size = new System.Drawing.Size(614, 60);
            pnlStatus.TabIndex = 8;
            pnlStatus.Visible = false;
            // 
            // pnlButtons
            // 
            pnlButtons.AutoSize = true;
            pnlButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlButtons.ColumnCount = 4;
            pnlButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pnlButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            pnlButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            pnlButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            pnlButtons.Controls.Add(btnDefaults, 0, 0);
            pnlButtons.Controls.Add(btnCancel, 3, 0);
            pnlButtons.Controls.Add(btnApply, 1, 0);
            pnlButtons.Controls.Add(btnRun, 2, 0);
            pnlButtons.Dock = System.Windows.Forms.DockStyle.Top;
            pnlButtons.Location = new System.Drawing.Point(10, 329);
            pnlButtons.Name = "pnlButtons";
            pnlButtons.Padding = new System.Windows.Forms.Padding(0, 12, 0, 0);
            pnlButtons.RowCount = 1;
            pnlButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pnlButtons.Size = new System.Drawing.Size(614, 41);
            pnlButtons.TabIndex = 2;
            // 
            // RunForm
            // 
            AcceptButton = btnRun;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(634, 375);
            Controls.Add(pnlButtons);
            Controls.Add(pnlStatus);
            Controls.Add(pnlMain);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(650, 39);
            Name = "RunForm";
            Padding = new System.Windows.Forms.Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Shown += RunForm_Shown;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)imgTitle).EndInit();
            pnlMain.ResumeLayout(false);
            pnlMain.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            pnlStatus.ResumeLayout(false);
            pnlStatus.PerformLayout();
            pnlButtons.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDefaults;
        private System.Windows.Forms.ProgressBar prgStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.PictureBox imgTitle;
        private System.Windows.Forms.TextBox tbProductCode;
        private System.Windows.Forms.Label lblPc;
        private System.Windows.Forms.TextBox tbExtensionName;
        private System.Windows.Forms.Label lblEn;
        private System.Windows.Forms.Label lblCp;
        private System.Windows.Forms.Label lblCpStatic;
        private System.Windows.Forms.Button btnDefaultEn;
        private System.Windows.Forms.Button btnDefaultPc;
        private System.Windows.Forms.Button btnNewGuid;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.ToolTip ttMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel pnlMain;
        private System.Windows.Forms.TableLayoutPanel pnlStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel pnlButtons;
    }
}
