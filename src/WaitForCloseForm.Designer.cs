namespace Updater
{
    partial class WaitForCloseForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.buCloseAll = new System.Windows.Forms.Button();
            this.buTryAgain = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "您必须关闭以下程序才能继续操作：";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(23, 45);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(287, 88);
            this.listBox1.TabIndex = 1;
            // 
            // buCloseAll
            // 
            this.buCloseAll.Location = new System.Drawing.Point(235, 146);
            this.buCloseAll.Name = "buCloseAll";
            this.buCloseAll.Size = new System.Drawing.Size(75, 23);
            this.buCloseAll.TabIndex = 2;
            this.buCloseAll.Text = "强制关闭";
            this.buCloseAll.UseVisualStyleBackColor = true;
            this.buCloseAll.Click += new System.EventHandler(this.buCloseAll_Click);
            // 
            // buTryAgain
            // 
            this.buTryAgain.Location = new System.Drawing.Point(154, 146);
            this.buTryAgain.Name = "buTryAgain";
            this.buTryAgain.Size = new System.Drawing.Size(75, 23);
            this.buTryAgain.TabIndex = 3;
            this.buTryAgain.Text = "重试";
            this.buTryAgain.UseVisualStyleBackColor = true;
            this.buTryAgain.Click += new System.EventHandler(this.buTryAgain_Click);
            // 
            // WaitForCloseForm
            // 
            this.AcceptButton = this.buTryAgain;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 181);
            this.Controls.Add(this.buTryAgain);
            this.Controls.Add(this.buCloseAll);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitForCloseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "等待关闭";
            this.Load += new System.EventHandler(this.WaitForCloseForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button buCloseAll;
        private System.Windows.Forms.Button buTryAgain;
        private System.Collections.Generic.List<bool> closeStatus = new System.Collections.Generic.List<bool>();


        public System.Collections.Generic.List<System.Diagnostics.Process> Procceses { get; set; } // 需要关闭的进程
    }
}
