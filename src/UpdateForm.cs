/*
 * Drives the update or install dialog: it fills the labels from the package info, builds a Worker
 * on a temp working directory, and turns each Worker event into a UI change posted back to the
 * thread that built the form. Clicking update first calls the Worker's WaitForClose, then starts
 * the update. When the Worker exits, the form either launches the main app and closes, or shows
 * the failure and re-enables the update button. Closing the form sets the Worker's cancel flag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Updater.Core;
using System.Threading;

namespace Updater
{
    public partial class UpdateForm : Form
    {
        public UpdateForm(PackageInfo _packageInfo)
        {
            InitializeComponent();
            this.packageInfo = _packageInfo;
            // Captured after InitializeComponent because Windows Forms installs its
            // synchronization context on this thread when the first control is created, so the
            // form must be constructed on the UI thread for later posts to land there.
            this.uiSynchronizationContext = SynchronizationContext.Current;  //获取当前线程的同步context对象
        }

        private PackageInfo packageInfo;         //包信息
        private Worker worker;                     //后台工作对象
        private string workingDirectory;          //工作目录
        private SynchronizationContext uiSynchronizationContext;  //SynchronizationContext是一个线程的同步机制， 一个SynchronizationContext对象与一个线程相关联， 我们可以通过这个对象的Post(), Send()来调度执行一个函数Method1


        /// <summary>
        ///  初始化主窗体 
        /// </summary>
        private void MainForm_Load(object sender, EventArgs args)
        {
            // Both the Worker and the cleanup in the Exited handler use this expanded temp path,
            // and it is deleted recursively after every Worker exit.
            this.workingDirectory = Environment.ExpandEnvironmentVariables("%TEMP%\\AltaTor\\");
            // Install mode hides the local version labels and loads a guide page by URL. Update
            // mode shows both versions and renders the package description as HTML.
            if (Program.IsInstall)
            {
                this.Text = packageInfo.AppName + " 在线安装包";
                this.lbSubject.Text = packageInfo.AppName + " 安装向导";
                this.lbLatestVer.Text = packageInfo.LatestVersion.ToString();
                this.lbLocalVerTxt.Visible = false;
                this.lbLocalVer.Visible = false;
                this.buUpdate.Text = "下载并安装";
                this.buClose.Text = "关闭，以后安装";
                this.webBrowser1.Navigate(Program.InstallGuideUrl);
            }
            else
            {
                this.Text = string.Format("自动更新：{0}", packageInfo.AppName);
                this.lbSubject.Text = packageInfo.Subject;
                this.lbLatestVer.Text = packageInfo.LatestVersion.ToString();
                this.lbLocalVer.Text = packageInfo.LocalVersion.ToString();
                this.webBrowser1.DocumentText = packageInfo.Description;
            }

            //实例化Worker类  设置各事件响应
            this.worker = new Worker(this.packageInfo, this.workingDirectory);
            // Every Worker handler below routes its control changes through DoEvents instead of
            // touching controls directly, so they run on the captured UI context whichever thread
            // raises the event.
            this.worker.DownloadProgressUpdated += (s, e) =>
            {
                this.DoEvents<object>((x) =>
                {
                    this.lbUpdateStates.Text = string.Format("正在下载补丁...{0:f2}K/{1:f2}K", e.BytesGot / 1024.0, e.BytesTotal / 1024.0);
                    // Maximum is set before Value so Value stays inside the bar's range. For
                    // example, 512000 of 1024000 bytes shows "500.00K/1000.00K" and a half-full
                    // bar.
                    this.loadingbar.Maximum = e.BytesTotal;
                    this.loadingbar.Value = e.BytesGot;
                }, null);
            };
            //下载补丁包完成后的事件响应  重新设置下lbUpdateStates.Text
            this.worker.DownloadCompleted += (s, e) =>
            {
                this.DoEvents<object>((x) =>
                {
                    this.lbUpdateStates.Text = "下载完成，准备安装补丁...";
                }, null);
            };
            //设置解压过程中的事件响应    重新设置下lbUpdateStates.Text
            this.worker.UnZiping += (s, e) =>
            {
                this.DoEvents<object>((x) =>
                {
                    this.lbUpdateStates.Text = string.Format("展开文件：{0}...", e.FileName);
                    // Once extraction starts, the bar switches to marquee because these events
                    // carry a file name but no byte counts.
                    if (this.loadingbar.Style != ProgressBarStyle.Marquee)
                        this.loadingbar.Style = ProgressBarStyle.Marquee;
                }, null);
            };
            //解压完成后的事件响应  重新设置下lbUpdateStates.Text
            this.worker.UnZipComplete += (s, e) =>
            {
                this.DoEvents<object>((x) =>
                {
                    this.lbUpdateStates.Text = "展开文件成功";
                }, null);
            };
            //worker退出时的响应 ExitedReason为OK时启动主程序
            this.worker.Exited += (s, e) =>
            {
                this.DoEvents<object>((x) =>
                {
                    // Only the exact string "OK" counts as success. On failure, an empty reason
                    // falls back to the Worker's ExitState, which relies on the sender being the
                    // Worker.
                    if (e.ExitedReason == "OK")
                    {
                        Program.StartMainApp();
                        this.Close();
                    }
                    else
                    {
                        this.lbUpdateStates.Text = "更新失败：" + (string.IsNullOrEmpty(e.ExitedReason) ? ((Worker)s).ExitState.ToString() : e.ExitedReason);
                        this.buUpdate.Enabled = true;
                    }

                    //删除workingDirectory目录
                    if (Directory.Exists(workingDirectory))
                    {
                        // Runs on success and failure alike, so nothing from this attempt stays in
                        // the working directory before a retry.
                        Directory.Delete(workingDirectory, true);
                    }

                }, null);
            };
            this.FormClosing += (s, e) =>
            {
                // Only sets a flag; the form does not wait for the Worker to stop before it
                // closes.
                this.worker.CancelRequired = true;
            };
        }

        private void buClose_Click(object sender, EventArgs e)
        {
            // The main app is started on close only in plain update mode, never when running as an
            // add-in or when installing.
            if (Program.OpenAsAddin == false && (Program.IsInstall == false))
                Program.StartMainApp();
            this.Close();
        }


        /// <summary>
        /// 执行更新 界面处理 具体更新操作moved out for thread safe
        /// </summary>
        private void buUpdate_Click(object sender, EventArgs e)
        {
            this.plUpdateInfo.Visible = true;    //更新详细信息可见
            this.buUpdate.Enabled = false;       //更新按钮不可用
            // The update starts only if WaitForClose returns true. Otherwise the progress panel
            // stays shown and the update button stays disabled.
            bool isClose = this.worker.WaitForClose();
            if (isClose)
            {
                this.worker.DoUpdate();
            }

        }

        /// <summary>
        /// 更新界面信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action"></param>
        /// <param name="para"></param>
        private void DoEvents<T>(Action<T> action, T para)
        {
            //将action投递到UI线程的同步上下文中执行，按调用的先后次序
            uiSynchronizationContext.Post(x => { action.Invoke(para); Thread.Sleep(0); }, null);
        }
    }
}
