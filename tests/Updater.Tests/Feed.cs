using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Updater.Core;

namespace Updater.Tests
{
    /// <summary>
    /// An update server on 127.0.0.1 for the tests: it answers each request with the bytes that
    /// Files holds for its path, and 404 otherwise. Also writes update.xml and zips.
    /// </summary>
    sealed class Feed : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string Url { get; private set; }

        public Feed()
        {
            // Port 0 makes the OS pick a free port. The probe is stopped so the HttpListener can
            // take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    // GetContext blocks until a request arrives. When it fails with
                    // HttpListenerException, for example after Dispose closes the listener, the
                    // serving thread ends.
                    return;
                }
                byte[] body;
                // "/pack.zip" becomes the key "pack.zip", the form the tests use when they fill
                // Files.
                if (Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body))
                {
                    // Setting the length lets the client learn the total size. The download test
                    // expects that size as BytesTotal 5000.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    // An unknown path gets a 404 with no body, which the tests use to make a
                    // download fail.
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public static string TempFolder()
        {
            // "N" gives 32 hex digits without hyphens. Each call therefore gets its own folder,
            // and tests do not share files.
            string folder = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes update.xml to a file and reads it as Program.Main does.</summary>
        public static PackageInfo Package(string localVersion, string latest, string packUrl, string targetAppPath)
        {
            string xml = Path.Combine(TempFolder(), "update.xml");
            // The description is escaped, so XML parsing yields "<p>notes</p>".
            File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"utf-8\"?><update><subject>新版本</subject><appname>Client</appname>"
                + "<latest friendlyname=\"Client " + latest + "\">" + latest + "</latest><packurl>" + packUrl + "</packurl>"
                + "<description>&lt;p&gt;notes&lt;/p&gt;</description></update>");
            return PackageInfo.Create(localVersion, xml, targetAppPath);
        }

        /// <summary>A zip holding the given entries; a name ending in '/' is a folder entry.</summary>
        public static byte[] Zip(params string[] names)
        {
            MemoryStream memory = new MemoryStream();
            using (ZipOutputStream zip = new ZipOutputStream(memory))
            {
                foreach (string name in names)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    // Folder entries carry no data. Each file holds "content of " plus its name,
                    // for example "content of sub/a.txt", which the tests compare against.
                    if (!name.EndsWith("/"))
                    {
                        byte[] content = System.Text.Encoding.UTF8.GetBytes("content of " + name);
                        zip.Write(content, 0, content.Length);
                    }
                }
            }
            // Disposing the zip stream finishes the archive. MemoryStream.ToArray still returns
            // the bytes even if the memory stream was closed.
            return memory.ToArray();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
