/*
 * Runs one update on a background thread. It downloads the package named by PackUrl into a
 * randomly named file in the working directory, unpacks it into a sibling folder with the same
 * base name, and copies that folder over the target path with xcopy. Each stage sets ExitState
 * first and reports through its own events, and Exited fires when the run ends, carrying a reason
 * string. A stage that sees CancelRequired raises Exited itself, so dowork skips its own exit call
 * in that case.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace Updater.Core
{
    class Worker
    {
        /// <summary>
        /// Manifest data for this run; it supplies PackUrl and TargetAppPath to dowork.
        /// </summary>
        private PackageInfo package;
        /// <summary>
        /// Folder that receives the downloaded archive and its unpacked copy; dowork creates it on
        /// demand.
        /// </summary>
        private string workingDirectory;

        public event EventHandler<ExitedEventArts> Exited;
        public event EventHandler UnZipComplete;
        public event EventHandler<UnZipingEvengArgs> UnZiping;
        public event EventHandler DownloadCompleted;
        public event EventHandler<DownloadProgressUpdatedEventArgs> DownloadProgressUpdated;

        public ExitState ExitState { get; private set; }
        /// <summary>
        /// Set by callers and read between buffer chunks in DownloadPackage and UnZipFile;
        /// CopyingFiles does not check it.
        /// </summary>
        public bool CancelRequired { get; set; }
        /// <summary>
        /// True from the start of dowork until ExitWork runs; a cancelled stage clears it through
        /// its own ExitWork call.
        /// </summary>
        public bool IsBusy { get; private set; }

        public Worker(PackageInfo _package, string _workingDirectory)
        {
            package = _package;
            this.ExitState = ExitState.Inited;
            workingDirectory = _workingDirectory;
        }

        /// <summary>
        /// Returns at once. The whole run, including every event it raises, happens on the new
        /// thread, so handlers that touch forms must marshal back to the UI thread.
        /// </summary>
        public void DoUpdate()
        {
            Thread thread = new Thread(new ThreadStart(dowork));
            thread.Start();
        }

        private void dowork()
        {
            bool result = false;
            IsBusy = true;
            // With no PackUrl every stage is skipped, and the run ends as Success with reason
            // "OK".
            if (!string.IsNullOrEmpty(package.PackUrl))
            {
                if (!Directory.Exists(workingDirectory))
                {
                    Directory.CreateDirectory(workingDirectory);
                }
                // GetRandomFileName gives a name such as "k3j2x1zq.abc", so each run writes a
                // fresh file.
                string packFile = Path.Combine(workingDirectory, Path.GetRandomFileName());
                result = DownloadPackage(package.PackUrl, packFile);
                if (!result)
                {
                    // A cancelled download has already raised Exited inside DownloadPackage, so
                    // Exited is raised here only for a real failure.
                    if (!CancelRequired) ExitWork("下载补丁失败");
                    return;
                }
                // Strips the random extension: the archive "k3j2x1zq.abc" unpacks into "k3j2x1zq"
                // in the same working directory.
                string unzipFolder = Path.Combine(Path.GetDirectoryName(packFile), Path.GetFileNameWithoutExtension(packFile));
                result = UnZipFile(packFile, unzipFolder);
                if (!result)
                {
                    if (!CancelRequired) ExitWork("展开补丁文本失败");
                    return;
                }
                result = CopyingFiles(unzipFolder, package.TargetAppPath);
                if (!result)
                {
                    // Raised unconditionally because CopyingFiles never reacts to CancelRequired.
                    ExitWork("文件覆盖失败");
                    return;
                }
            }
            this.ExitState = ExitState.Success;
            ExitWork("OK");
        }

        /// <summary>
        /// Single exit point for the normal flow; it clears IsBusy before raising Exited, so a
        /// handler that checks IsBusy sees the run as finished.
        /// </summary>
        private void ExitWork(string exitReason = "")
        {
            IsBusy = false;
            EventHandler<ExitedEventArts> handler = Exited;
            if (handler != null)
            {
                handler(this, new ExitedEventArts() { ExitedReason = exitReason });
            }
        }

        /// <summary>
        /// Extracts each archive entry under targetDirectory in stream order. It returns false
        /// after a cancellation (having raised Exited) or on any exception, including an entry that
        /// GetEntryPath rejects, and then UnZipComplete is not raised.
        /// </summary>
        public bool UnZipFile(string zipFile, string targetDirectory)
        {
            this.ExitState = ExitState.UnZiping;
            int size = 2048;
            byte[] buffer = new byte[size];
            ZipEntry entry = null;
            try
            {
                using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipFile)))
                {
                    if (!Directory.Exists(targetDirectory))
                    {
                        Directory.CreateDirectory(targetDirectory);
                    }
                    if (!targetDirectory.EndsWith("\\"))
                    {
                        targetDirectory += "\\";
                    }
                    while ((entry = zipStream.GetNextEntry()) != null)
                    {
                        // Checked once per entry here and once per buffer below, so a cancellation
                        // takes effect partway through a file.
                        if (CancelRequired)
                        {
                            zipStream.Close();
                            zipStream.Dispose();
                            ExitWork("用户取消");
                            return false;
                        }
                        if (entry.IsDirectory)
                        {
                            string entryDirectory = GetEntryPath(targetDirectory, entry.Name);
                            if (!Directory.Exists(entryDirectory))
                            {
                                Directory.CreateDirectory(entryDirectory);
                            }
                        }
                        else if (entry.Name != string.Empty)
                        {
                            string entryFile = GetEntryPath(targetDirectory, entry.Name);
                            // Parent folders are created here because an archive may list a file
                            // without a preceding directory entry.
                            Directory.CreateDirectory(Path.GetDirectoryName(entryFile));
                            EventHandler<UnZipingEvengArgs> unziping = UnZiping;
                            if (unziping != null)
                            {
                                unziping(this, new UnZipingEvengArgs(entry.Name, targetDirectory));
                            }
                            using (FileStream output = File.Create(entryFile))
                            {
                                while (true)
                                {
                                    if (CancelRequired)
                                    {
                                        output.Close();
                                        output.Dispose();
                                        zipStream.Close();
                                        zipStream.Dispose();
                                        ExitWork("用户取消");
                                        return false;
                                    }
                                    // Reads up to 2048 bytes; a result of 0 marks the end of the
                                    // current entry, not of the whole archive.
                                    size = zipStream.Read(buffer, 0, buffer.Length);
                                    if (size <= 0)
                                    {
                                        break;
                                    }
                                    output.Write(buffer, 0, size);
                                    Application.DoEvents();
                                }
                                output.Close();
                            }
                        }
                    }
                    zipStream.Close();
                }
                // Raised with null event args, so handlers must not dereference e.
                EventHandler complete = UnZipComplete;
                if (complete != null)
                {
                    complete(this, null);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves an entry name against the extraction root and throws when the result lies
        /// outside it. For root "C:\w\x\", the name "a\b.dll" gives "C:\w\x\a\b.dll", while
        /// "..\b.dll" resolves to "C:\w\b.dll" and throws.
        /// </summary>
        private static string GetEntryPath(string targetDirectory, string entryName)
        {
            string root = Path.GetFullPath(targetDirectory);
            // The separator is appended before the prefix test so that a sibling such as "C:\w\x2"
            // cannot match the root "C:\w\x".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(root, entryName));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Zip entry is outside the target directory: " + entryName);
            }
            return fullPath;
        }

        /// <summary>
        /// Looks up each ID in Program.ProcessIDs and shows WaitForCloseForm modally if any of
        /// those processes still runs. It returns true when nothing is running or the dialog ends
        /// with OK; otherwise it raises Exited with a cancel reason and returns false.
        /// </summary>
        public bool WaitForClose()
        {
            if (Program.ProcessIDs.Count > 0)
            {
                List<Process> procs = new List<Process>();
                for (int i = 0; i < Program.ProcessIDs.Count; i++)
                {
                    try
                    {
                        // GetProcessById throws ArgumentException for an ID with no running
                        // process, and such IDs are skipped.
                        Process proc = Process.GetProcessById(Program.ProcessIDs[i]);
                        if (proc != null && !proc.HasExited)
                        {
                            procs.Add(proc);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                if (procs.Count > 0)
                {
                    DialogResult result = new WaitForCloseForm() { Procceses = procs }.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        return true;
                    }
                    EventHandler<ExitedEventArts> handler = Exited;
                    if (handler != null)
                    {
                        handler(this, new ExitedEventArts() { ExitedReason = "用户取消" });
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the unpacked tree onto targetPath with xcopy and returns true only when xcopy
        /// exits with code 0. Non-empty stderr shows a message box as well, but it does not by
        /// itself change the result.
        /// </summary>
        public bool CopyingFiles(string sourcePath, string targetPath)
        {
            this.ExitState = ExitState.CopyingFiles;
            bool result = false;
            Process copyOperation = new Process();
            copyOperation.StartInfo.FileName = "xcopy.exe";
            // The xcopy switches work as follows: /s copies subfolders, /e includes empty ones, /q
            // hides file names, /r overwrites read-only files and /y skips overwrite prompts. The
            // paths are quoted so that spaces survive.
            copyOperation.StartInfo.Arguments = "\"" + sourcePath + "\" \"" + targetPath + "\" /s /e /q /r /y";
            copyOperation.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            copyOperation.StartInfo.CreateNoWindow = true;
            copyOperation.StartInfo.UseShellExecute = false;
            copyOperation.StartInfo.RedirectStandardInput = true;
            copyOperation.StartInfo.RedirectStandardOutput = true;
            copyOperation.StartInfo.RedirectStandardError = true;
            bool started = copyOperation.Start();
            if (started)
            {
                copyOperation.StandardOutput.ReadToEnd();
                // Standard output is discarded; standard error is kept to decide whether to show
                // the warning below.
                string stderr = copyOperation.StandardError.ReadToEnd();
                copyOperation.WaitForExit();
                if (copyOperation.HasExited)
                {
                    if (!string.IsNullOrEmpty(stderr))
                    {
                        MessageBox.Show("复制文件失败，请关闭所有已打开的 AltaTor 客户端程序以及 Visual Studio 重试。", "更新失败", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    result = copyOperation.ExitCode == 0;
                }
                else
                {
                    result = false;
                }
                copyOperation.Close();
            }
            else
            {
                MessageBox.Show("升级失败");
            }
            return result;
        }

        /// <summary>
        /// Streams the response in 1 KB chunks into savefilepath, raising DownloadProgressUpdated
        /// after each chunk and DownloadCompleted at the end. It returns true only for an HTTP 200
        /// response read to its end, and false on cancellation, on any other status or on any
        /// exception.
        /// </summary>
        public bool DownloadPackage(string url, string savefilepath)
        {
            this.ExitState = ExitState.Downloading;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response != null && response.StatusCode == HttpStatusCode.OK && request.HaveResponse)
                    {
                        // ContentLength is -1 when the server sends no length, so BytesTotal can
                        // be -1 and progress handlers need to allow for it.
                        int total = (int)response.ContentLength;
                        byte[] buffer = new byte[1024];
                        using (FileStream file = new FileStream(savefilepath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            using (Stream responseStream = response.GetResponseStream())
                            {
                                int got = 0;
                                int read = responseStream.Read(buffer, 0, buffer.Length);
                                while (read > 0)
                                {
                                    file.Write(buffer, 0, read);
                                    file.Flush();
                                    got += read;
                                    EventHandler<DownloadProgressUpdatedEventArgs> progress = DownloadProgressUpdated;
                                    if (progress != null)
                                    {
                                        progress(this, new DownloadProgressUpdatedEventArgs(got, total));
                                    }
                                    // Checked after the chunk is written and reported, so handlers
                                    // may see one last progress event before Exited.
                                    if (CancelRequired)
                                    {
                                        file.Close();
                                        file.Dispose();
                                        ExitWork("用户取消");
                                        return false;
                                    }
                                    read = responseStream.Read(buffer, 0, buffer.Length);
                                }
                                EventHandler completed = DownloadCompleted;
                                if (completed != null)
                                {
                                    completed(this, null);
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            catch
            {
            }
            // Reached on a non-200 status or after any swallowed exception, and DownloadCompleted
            // is not raised then.
            return false;
        }

        /// <summary>
        /// Carries the reason string passed to ExitWork or raised by WaitForClose; "OK" marks
        /// success.
        /// </summary>
        public class ExitedEventArts : EventArgs
        {
            public string ExitedReason { get; set; }
        }

        /// <summary>
        /// FolderName is the extraction root with a trailing backslash, not the entry's own folder.
        /// </summary>
        public class UnZipingEvengArgs : EventArgs
        {
            public string FileName { get; private set; }
            public string FolderName { get; private set; }

            public UnZipingEvengArgs(string file, string folder)
            {
                FileName = file;
                FolderName = folder;
            }
        }

        /// <summary>
        /// Byte counts for one progress report: BytesGot is the running total so far, and
        /// BytesTotal is the response ContentLength.
        /// </summary>
        public class DownloadProgressUpdatedEventArgs : EventArgs
        {
            public DownloadProgressUpdatedEventArgs(int got, int total)
            {
                BytesGot = got;
                BytesTotal = total;
            }

            public int BytesGot { get; private set; }
            public int BytesTotal { get; private set; }
        }
    }
}
