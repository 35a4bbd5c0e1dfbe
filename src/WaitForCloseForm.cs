/*
 * A modal dialog that lists the still-running processes in Procceses by window title and returns
 * OK only after a retry finds them all exited or after they are force-killed. Any other way of
 * closing leaves the Cancel result set in the constructor.
 */
using System;
using System.Windows.Forms;

namespace Updater
{
    /// <summary>
    /// 该窗体用于等待进程关闭
    /// </summary>
    public partial class WaitForCloseForm : Form
    {
        public WaitForCloseForm()
        {
            InitializeComponent();
            // Cancel is the default, so closing with the window's close box reports Cancel to the
            // caller.
            this.DialogResult = DialogResult.Cancel;
        }

        private void WaitForCloseForm_Load(object sender, EventArgs e)
        {
            LoadProcesses();
        }

        /// <summary>
        /// 载入要关闭的进程
        /// </summary>
        private void LoadProcesses()
        {
            if (this.Procceses != null && this.Procceses.Count > 0)
            {
                listBox1.Items.Clear();
                this.closeStatus.Clear();
                for (int i = 0; i < this.Procceses.Count; i++)
                {
                    if (this.Procceses[i].HasExited == false)
                    {
                        listBox1.Items.Add(this.Procceses[i].MainWindowTitle);
                    }
                    else
                    {
                        // closeStatus counts only exited processes, while running ones go to the
                        // list box instead.
                        closeStatus.Add(true);
                    }
                }
            }
        }

        /// <summary>
        /// 再次尝试
        /// </summary>
        private void buTryAgain_Click(object sender, EventArgs e)
        {
            LoadProcesses();
            // Succeeds only when every process has exited. With 3 processes and 2 exited, 2 ≠ 3
            // and the dialog stays open; an empty list gives 0 = 0 and returns OK.
            if (closeStatus.Count == this.Procceses.Count)
            {
                //没有关闭的进程时，返回true
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// 强制关闭所有选中的进程
        /// </summary>
        private void buCloseAll_Click(object sender, EventArgs e)
        {
            // Only Yes proceeds; No and Cancel leave the dialog open with nothing killed.
            if (MessageBox.Show("注意：此操作会关闭您打开此插件的 Visual Studio 窗口，请确保您的文件已经保存！\r\n\r\n要继续强制关闭吗？", "警告", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                if (this.Procceses != null && this.Procceses.Count > 0)
                {
                    listBox1.Items.Clear();
                    foreach (var item in this.Procceses)
                    {
                        if (item.HasExited == false)
                        {
                            item.Kill();
                        }
                    }
                }
                // OK is returned right after the Kill calls, without rescanning whether the
                // processes have actually exited.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
