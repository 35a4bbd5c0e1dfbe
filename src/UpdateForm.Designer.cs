namespace Updater
{
    partial class UpdateForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.lbSubject = new System.Windows.Forms.Label();
            this.lbLatestVerTxt = new System.Windows.Forms.Label();
            this.lbLocalVerTxt = new System.Windows.Forms.Label();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.buClose = new System.Windows.Forms.Button();
            this.buUpdate = new System.Windows.Forms.Button();
            this.lbLocalVer = new System.Windows.Forms.Label();
            this.lbLatestVer = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.plUpdateInfo = new System.Windows.Forms.Panel();
            this.lbUpdateStates = new System.Windows.Forms.Label();
            this.loadingbar = new System.Windows.Forms.ProgressBar();
            this.panel1.SuspendLayout();
            this.plUpdateInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbSubject
            // 
            this.lbSubject.BackColor = System.Drawing.Color.DodgerBlue;
            this.lbSubject.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbSubject.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbSubject.ForeColor = System.Drawing.Color.White;
            this.lbSubject.Location = new System.Drawing.Point(0, 0);
            this.lbSubject.Name = "lbSubject";
            this.lbSubject.Padding = new System.Windows.Forms.Padding(15);
            this.lbSubject.Size = new System.Drawing.Size(457, 73);
            this.lbSubject.TabIndex = 0;
            this.lbSubject.Text = "检测到程序更新";
            // 
            // lbLatestVerTxt
            // 
            this.lbLatestVerTxt.AutoSize = true;
            this.lbLatestVerTxt.BackColor = System.Drawing.Color.DodgerBlue;
            this.lbLatestVerTxt.ForeColor = System.Drawing.Color.White;
            this.lbLatestVerTxt.Location = new System.Drawing.Point(17, 43);
            this.lbLatestVerTxt.Name = "lbLatestVerTxt";
            this.lbLatestVerTxt.Size = new System.Drawing.Size(65, 12);
            this.lbLatestVerTxt.TabIndex = 2;
            this.lbLatestVerTxt.Text = "最新版本：";
            // 
            // lbLocalVerTxt
            // 
            this.lbLocalVerTxt.AutoSize = true;
            this.lbLocalVerTxt.BackColor = System.Drawing.Color.DodgerBlue;
            this.lbLocalVerTxt.ForeColor = System.Drawing.Color.White;
            this.lbLocalVerTxt.Location = new System.Drawing.Point(171, 43);
            this.lbLocalVerTxt.Name = "lbLocalVerTxt";
            this.lbLocalVerTxt.Size = new System.Drawing.Size(65, 12);
            this.lbLocalVerTxt.TabIndex = 3;
            this.lbLocalVerTxt.Text = "本地版本：";
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(0, 73);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(457, 238);
            this.webBrowser1.TabIndex = 7;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // buClose
            // 
            this.buClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buClose.Location = new System.Drawing.Point(338, 18);
            this.buClose.Name = "buClose";
            this.buClose.Size = new System.Drawing.Size(107, 23);
            this.buClose.TabIndex = 8;
            this.buClose.Text = "关闭，暂不更新";
            this.buClose.UseVisualStyleBackColor = true;
            this.buClose.Click += new System.EventHandler(this.buClose_Click);
            // 
            // buUpdate
            // 
            this.buUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buUpdate.Location = new System.Drawing.Point(257, 18);
            this.buUpdate.Name = "buUpdate";
            this.buUpdate.Size = new System.Drawing.Size(75, 23);
            this.buUpdate.TabIndex = 9;
            this.buUpdate.Text = "立即更新";
            this.buUpdate.UseVisualStyleBackColor = true;
            this.buUpdate.Click += new System.EventHandler(this.buUpdate_Click);
            // 
            // lbLocalVer
            // 
            this.lbLocalVer.AutoSize = true;
            this.lbLocalVer.BackColor = System.Drawing.Color.DodgerBlue;
            this.lbLocalVer.ForeColor = System.Drawing.Color.White;
            this.lbLocalVer.Location = new System.Drawing.Point(242, 43);
            this.lbLocalVer.Name = "lbLocalVer";
            this.lbLocalVer.Size = new System.Drawing.Size(47, 12);
            this.lbLocalVer.TabIndex = 5;
            this.lbLocalVer.Text = "0.0.0.0";
            // 
            // lbLatestVer
            // 
            this.lbLatestVer.AutoSize = true;
            this.lbLatestVer.BackColor = System.Drawing.Color.DodgerBlue;
            this.lbLatestVer.ForeColor = System.Drawing.Color.White;
            this.lbLatestVer.Location = new System.Drawing.Point(88, 43);
            this.lbLatestVer.Name = "lbLatestVer";
            this.lbLatestVer.Size = new System.Drawing.Size(47, 12);
            this.lbLatestVer.TabIndex = 6;
            this.lbLatestVer.Text = "0.0.0.0";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.plUpdateInfo);
            this.panel1.Controls.Add(this.buUpdate);
            this.panel1.Controls.Add(this.buClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 311);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(457, 53);
            this.panel1.TabIndex = 10;
            // 
            // plUpdateInfo
            // 
            this.plUpdateInfo.Controls.Add(this.lbUpdateStates);
            this.plUpdateInfo.Controls.Add(this.loadingbar);
            this.plUpdateInfo.Dock = System.Windows.Forms.DockStyle.Left;
            this.plUpdateInfo.Location = new System.Drawing.Point(0, 0);
            this.plUpdateInfo.Name = "plUpdateInfo";
            this.plUpdateInfo.Size = new System.Drawing.Size(251, 53);
            this.plUpdateInfo.TabIndex = 12;
            this.plUpdateInfo.Visible = false;
            // 
            // lbUpdateStates
            // 
            this.lbUpdateStates.AutoSize = true;
            this.lbUpdateStates.Location = new System.Drawing.Point(17, 13);
            this.lbUpdateStates.Name = "lbUpdateStates";
            this.lbUpdateStates.Size = new System.Drawing.Size(95, 12);
            this.lbUpdateStates.TabIndex = 11;
            this.lbUpdateStates.Text = "正在下载补丁...";
            // 
            // loadingbar
            // 
            this.loadingbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.loadingbar.Location = new System.Drawing.Point(19, 28);
            this.loadingbar.Name = "loadingbar";
            this.loadingbar.Size = new System.Drawing.Size(217, 10);
            this.loadingbar.Step = 1;
            this.loadingbar.TabIndex = 10;
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(457, 364);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbLatestVer);
            this.Controls.Add(this.lbLocalVer);
            this.Controls.Add(this.lbLocalVerTxt);
            this.Controls.Add(this.lbLatestVerTxt);
            this.Controls.Add(this.lbSubject);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自动更新";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.panel1.ResumeLayout(false);
            this.plUpdateInfo.ResumeLayout(false);
            this.plUpdateInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbSubject;
        private System.Windows.Forms.Label lbLatestVerTxt;
        private System.Windows.Forms.Label lbLocalVerTxt;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.Button buClose;
        private System.Windows.Forms.Button buUpdate;
        private System.Windows.Forms.Label lbLatestVer;
        private System.Windows.Forms.Label lbLocalVer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel plUpdateInfo;
        private System.Windows.Forms.Label lbUpdateStates;
        private System.Windows.Forms.ProgressBar loadingbar;

    }
}
