using System.Collections.Generic;
using System.IO;
using System.Threading;
using Updater.Core;
using Xunit;

namespace Updater.Tests
{
    public class WorkerTests
    {
        private static Worker NewWorker(string packUrl, out PackageInfo info)
        {
            // The new temp folder holds "app" as the target of the update and "work" as the
            // Worker's second argument.
            string folder = Feed.TempFolder();
            info = Feed.Package("1.0.0.0", "1.1.0.0", packUrl, Path.Combine(folder, "app"));
            return new Worker(info, Path.Combine(folder, "work"));
        }

        [Fact]
        public void DownloadPackageSavesTheBytesAndReportsProgress()
        {
            using (Feed feed = new Feed())
            {
                feed.Files["pack.zip"] = new byte[5000];
                // The fixed seed gives the same non-zero bytes on every run, so the comparison
                // checks the content and not only the length.
                new System.Random(1).NextBytes(feed.Files["pack.zip"]);
                PackageInfo info;
                Worker worker = NewWorker(feed.Url + "pack.zip", out info);
                // Only the last progress event is kept. After a full download it must report 5000
                // of 5000 bytes.
                Worker.DownloadProgressUpdatedEventArgs last = null;
                worker.DownloadProgressUpdated += (s, e) => last = e;
                string saved = Path.Combine(Feed.TempFolder(), "pack.zip");

                Assert.True(worker.DownloadPackage(feed.Url + "pack.zip", saved));
                Assert.Equal(feed.Files["pack.zip"], File.ReadAllBytes(saved));
                Assert.Equal(5000, last.BytesTotal);
                Assert.Equal(5000, last.BytesGot);

                // The Feed answers 404 for missing.zip, so DownloadPackage must return false.
                Assert.False(worker.DownloadPackage(feed.Url + "missing.zip", saved + ".2"));
            }
        }

        [Fact]
        public void DownloadStopsWhenCancelIsRequired()
        {
            using (Feed feed = new Feed())
            {
                feed.Files["pack.zip"] = new byte[5000];
                PackageInfo info;
                Worker worker = NewWorker(feed.Url + "pack.zip", out info);
                string reason = null;
                worker.Exited += (s, e) => reason = e.ExitedReason;
                // Cancel is requested before the download starts. DownloadPackage must then fail
                // and report the cancel through Exited.
                worker.CancelRequired = true;

                Assert.False(worker.DownloadPackage(feed.Url + "pack.zip", Path.Combine(Feed.TempFolder(), "pack.zip")));
                Assert.Equal("用户取消", reason);
            }
        }

        [Fact]
        public void UnZipFileKeepsTheTreeAndRefusesEntriesOutsideTheTarget()
        {
            PackageInfo info;
            Worker worker = NewWorker("", out info);
            string folder = Feed.TempFolder();
            string zip = Path.Combine(folder, "good.zip");
            // "sub/" and "sub/deeper/" are explicit folder entries, but "loose/c.txt" has none.
            // UnZipFile must therefore create missing folders itself.
            File.WriteAllBytes(zip, Feed.Zip("top.txt", "sub/", "sub/a.txt", "sub/deeper/", "sub/deeper/b.txt", "loose/c.txt"));
            string target = Path.Combine(folder, "good");

            Assert.True(worker.UnZipFile(zip, target));
            Assert.Equal("content of top.txt", File.ReadAllText(Path.Combine(target, "top.txt")));
            Assert.Equal("content of sub/a.txt", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
            Assert.Equal("content of sub/deeper/b.txt", File.ReadAllText(Path.Combine(target, "sub", "deeper", "b.txt")));
            Assert.Equal("content of loose/c.txt", File.ReadAllText(Path.Combine(target, "loose", "c.txt")));

            string evil = Path.Combine(folder, "evil.zip");
            // "../outside.txt" would land in folder, beside the "evil" target. UnZipFile must
            // return false and write nothing there.
            File.WriteAllBytes(evil, Feed.Zip("../outside.txt"));
            Assert.False(worker.UnZipFile(evil, Path.Combine(folder, "evil")));
            Assert.False(File.Exists(Path.Combine(folder, "outside.txt")));
        }

        [Fact]
        public void DoUpdateInstallsThePackageOrReportsTheFailedDownload()
        {
            using (Feed feed = new Feed())
            {
                feed.Files["pack.zip"] = Feed.Zip("Core.dll", "docs/", "docs/readme.txt");
                PackageInfo info;
                Worker worker = NewWorker(feed.Url + "pack.zip", out info);
                Assert.Equal("OK", Run(worker));
                Assert.Equal("content of Core.dll", File.ReadAllText(Path.Combine(info.TargetAppPath, "Core.dll")));
                Assert.Equal("content of docs/readme.txt", File.ReadAllText(Path.Combine(info.TargetAppPath, "docs", "readme.txt")));

                // A 404 for the package must end the update with the download-failure reason as
                // its only reason.
                Assert.Equal("下载补丁失败", Run(NewWorker(feed.Url + "missing.zip", out info)));
            }
        }

        [Fact]
        public void DoUpdateReportsOnlyTheCancelWhenCancelledDuringDownloadOrUnzip()
        {
            using (Feed feed = new Feed())
            {
                feed.Files["pack.zip"] = Feed.Zip("Core.dll");
                PackageInfo info;
                Worker worker = NewWorker(feed.Url + "pack.zip", out info);
                worker.CancelRequired = true;
                // The single expected reason shows that a cancel produces no second, failure
                // reason.
                Assert.Equal("用户取消", Run(worker));

                worker = NewWorker(feed.Url + "pack.zip", out info);
                // Cancelling once the download completes makes the cancel take effect during
                // unzip. Core.dll must then not be installed.
                worker.DownloadCompleted += (s, e) => worker.CancelRequired = true;
                Assert.Equal("用户取消", Run(worker));
                Assert.False(File.Exists(Path.Combine(info.TargetAppPath, "Core.dll")));
            }
        }

        // Returns every exit reason the update reports, after its thread has ended.
        private static string Run(Worker worker)
        {
            // The list is filled on the worker's thread and read only after both waits below.
            List<string> reasons = new List<string>();
            Thread thread = null;
            ManualResetEvent exited = new ManualResetEvent(false);
            // The handler records the thread that raises Exited. Joining it later catches any
            // reason reported after the first.
            worker.Exited += (s, e) => { reasons.Add(e.ExitedReason); thread = Thread.CurrentThread; exited.Set(); };
            worker.DoUpdate();
            // A 30 second limit turns a hung update into a failed assertion instead of a hung test
            // run.
            Assert.True(exited.WaitOne(30000), "the worker did not exit");
            Assert.True(thread.Join(30000), "the worker did not end");
            // Reasons are joined with "|", so two reasons A and B give "A|B" and fail an equality
            // check against a single reason.
            return string.Join("|", reasons);
        }
    }
}
