/*
 * Entry point of the updater. It reads command-line switches, takes the installed version from an
 * assembly's metadata and fetches the manifest through PackageInfo.Create. It then either opens
 * UpdateForm or goes straight to launching the main application. Paths and URLs come from
 * appSettings with built-in fallbacks, and the static state set in Main is read later by
 * PackageInfo, Worker and StartMainApp.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;
using Updater.Core;

namespace Updater
{
    static class Program
    {
        public static bool IsSilence { get; private set; }
        public static List<int> ProcessIDs { get; private set; }
        public static string ExcutablePath { get; private set; }
        public static bool OpenAsAddin { get; private set;  }
        public static bool IsInstall { get; private set; }

        /// <summary>
        /// The appSettings value or, when it is missing or empty, the folder this executable runs
        /// from; it serves as both the install root and the update target.
        /// </summary>
        public static string PatchRoot
        {
            get
            {
                string r = ConfigurationManager.AppSettings["PatchRoot"];
                if (String.IsNullOrEmpty(r))
                {
                    r = Application.StartupPath;
                }
                return r;
            }
        }

        /// <summary>
        /// Path.Combine returns a rooted setting unchanged; with the default value and a PatchRoot
        /// of "C:\App", this is "C:\App\Core.dll".
        /// </summary>
        public static string AppVersionFile
        {
            get
            {
                string r = ConfigurationManager.AppSettings["AppVersionFile"];
                if (String.IsNullOrEmpty(r))
                {
                    r = "Core.dll";
                }
                return Path.Combine(PatchRoot, r);
            }
        }

        private const string LauncherName = "Launcher.exe";
        private const string ClientName = "Client.exe";

        public static string StartupExecutablePath
        {
            get
            {
                string r = ConfigurationManager.AppSettings["StartupExecutablePath"];
                if (String.IsNullOrEmpty(r))
                {
                    r = ClientName;
                }
                return Path.Combine(PatchRoot, r);
            }
        }

        /// <summary>
        /// The manifest address; the fallback is used only when the setting is missing or empty.
        /// </summary>
        public static string UpdateUrl
        {
            get
            {
                string r = ConfigurationManager.AppSettings["UpdateUrl"];
                if (String.IsNullOrEmpty(r))
                {
                    r = "http://updates.example/addin/live/update.xml";
                }
                return r;
            }
        }

        public static string InstallGuideUrl
        {
            get
            {
                string r = ConfigurationManager.AppSettings["InstallGuideUrl"];
                if (String.IsNullOrEmpty(r))
                {
                    r = "http://updates.example/addin/live/InstallGuide.php";
                }
                return r;
            }
        }

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Program.IsSilence = false;
            Program.ProcessIDs = new List<int>();
            Program.ExcutablePath = String.Empty;
            Program.OpenAsAddin = false;
            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the updater's own path, so any extra argument switches on add-in mode.
            // Only an exact "+silence" (in any case) as the first argument suppresses the message
            // boxes.
            if (args.Length > 1) //add-in mode,  add-in will first invoke updatetool to do the version checking
            {
                OpenAsAddin = true;
                IsSilence = args[1].ToLower() == "+silence";
                if (args.Length > 2 && args[2].Length >= 6)
                {
                    // Drops the first six characters of the lowercased argument and splits the
                    // rest on commas. For a remainder of "12,,x,34" the IDs are 12 and 34, because
                    // empty and non-numeric parts are skipped.
                    string[] procs = args[2].ToLower().Remove(0, 6).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    int pid = 0;
                    foreach(string p in procs)
                    {
                        if (Int32.TryParse(p, out pid))
                        {
                            ProcessIDs.Add(pid);
                        }
                    }
                }
                if (args.Length > 3)
                {
                    ExcutablePath = args[3];
                }
            }

            string localversion = "0.0.0.0";
            if (File.Exists(AppVersionFile))
            {
                try
                {
                    localversion = AssemblyName.GetAssemblyName(AppVersionFile).Version.ToString();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // A missing version file means nothing is installed yet, which forces UpdateForm
                // even when the manifest reports no newer version.
                IsInstall = true;
            }

            PackageInfo info = PackageInfo.Create(localversion, UpdateUrl, PatchRoot);
            if (!IsInstall && !info.UpdateAvailable)
            {
                if (!OpenAsAddin)
                {
                    StartMainApp();
                }
                // No message loop is running here, so Main simply returns afterwards.
                Application.Exit();
            }
            else
            {
                Application.Run(new UpdateForm(info));
            }
        }

        /// <summary>
        /// Starts the executable passed as the third argument with no arguments, or else the
        /// configured client with "-open".
        /// </summary>
        public static void StartMainApp()
        {
            string filename;
            string arguments = string.Empty;
            if (!string.IsNullOrEmpty(ExcutablePath))
            {
                filename = ExcutablePath;
            }
            else
            {
                filename = StartupExecutablePath;
                arguments = "-open";
            }

            string currName = Path.GetFileName(Application.ExecutablePath);
            // Renames the running updater to Launcher.exe in its own folder through cmd's move /y.
            // This happens on a first install, or whenever the updater runs under another name,
            // and the name comparison ignores case.
            if (IsInstall || currName.ToLower() != LauncherName.ToLower())
            {
                Process moveOperation = new Process();
                moveOperation.StartInfo.FileName = "cmd.exe";
                moveOperation.StartInfo.Arguments = string.Format(" /c move /y \"{0}\" \"{1}\" ", Application.ExecutablePath, Path.Combine(Application.StartupPath, LauncherName));
                moveOperation.StartInfo.CreateNoWindow = true;
                moveOperation.StartInfo.UseShellExecute = false;
                moveOperation.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                moveOperation.StartInfo.ErrorDialog = false;
                moveOperation.StartInfo.RedirectStandardError = true;
                moveOperation.StartInfo.RedirectStandardOutput = true;
                moveOperation.StartInfo.RedirectStandardInput = true;
                moveOperation.Start();
                moveOperation.StandardOutput.ReadToEnd();
                moveOperation.StandardError.ReadToEnd();
                moveOperation.Close();
            }

            if (!String.IsNullOrEmpty(filename))
            {
                Process client = new Process();
                client.StartInfo.FileName = filename;
                client.StartInfo.Arguments = arguments;
                client.Start();
            }
        }
    }
}
