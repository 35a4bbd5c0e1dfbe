/*
 * Loads an update manifest XML from a URL and turns it into a description of the available
 * package, measured against a local version given by the caller. Create does the fetch and
 * parsing, and reads each element text or attribute through GetNodeValue with a fallback value.
 * UpdateAvailable then compares the two versions.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace Updater.Core
{
    public class PackageInfo
    {
        public string Subject { get; set; }
        public string AppName { get; set; }
        public Version LocalVersion { get; set; }
        public Version LatestVersion { get; set; }
        public string FriendlyVersionName { get; set; }

        public string PackUrl { get; set; }
        public string Description { get; set; }


        public bool UpdateAvailable
        {
            get
            {
                return LatestVersion > LocalVersion;
            }
        }

        public string TargetAppPath { get; set; }

        /// <summary>
        /// Both versions start at 0.0, so UpdateAvailable is false if Create fails before it
        /// assigns them.
        /// </summary>
        private PackageInfo()
        {
            this.LocalVersion = new Version();
            this.LatestVersion = new Version();
        }

        public static PackageInfo Create(string localVersion, string updateUrl, string targetAppPath)
        {
            PackageInfo ret = new PackageInfo();
            XmlDocument doc = new XmlDocument();
            // With no resolver and DTDs ignored, the manifest is parsed without fetching any
            // external entity or DTD that it references.
            doc.XmlResolver = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                using (XmlReader reader = XmlReader.Create(updateUrl, settings))
                {
                    doc.Load(reader);
                }
                ret.Subject = GetNodeValue(doc, "//update/subject", "");
                ret.AppName = GetNodeValue(doc, "//update/appname", "");
                // A malformed version string throws FormatException here, and the catch below
                // handles it the same way as an unreachable manifest.
                ret.LocalVersion = new Version(localVersion);
                ret.LatestVersion = new Version(GetNodeValue(doc, "//update/latest", "0.0.0.0"));
                ret.FriendlyVersionName = GetNodeValue(doc, "//update/latest", "1", "friendlyname");
                ret.PackUrl = GetNodeValue(doc, "//update/packurl", "");
                ret.Description = GetNodeValue(doc, "//update/description", "");

                ret.TargetAppPath = targetAppPath;
                if (!Directory.Exists(ret.TargetAppPath))
                {
                    Directory.CreateDirectory(ret.TargetAppPath);
                }
            }
            catch
            {
                // Application.Exit does not stop this method: it still returns ret, holding
                // whatever fields were set before the failure.
                if (!Program.IsSilence)
                {
                    MessageBox.Show("更新包信息错误，无法更新。");
                }
                Application.Exit();
            }
            return ret;
        }

        /// <summary>
        /// Returns the named attribute when attributeName is given, otherwise the first child
        /// node's value, which is the text for an element that holds text; a missing node, a
        /// missing attribute, an empty element or an element whose first child is another element
        /// yields defaultValue.
        /// </summary>
        private static string GetNodeValue(XmlDocument xml, string xPath, string defaultValue, string attributeName = "")
        {
            string ret = null;
            XmlNode node = xml.SelectSingleNode(xPath);
            if (node != null)
            {
                if (!string.IsNullOrEmpty(attributeName))
                {
                    XmlAttribute attr = node.Attributes[attributeName];
                    if (attr != null)
                    {
                        ret = attr.Value;
                    }
                }
                else
                {
                    if (node.HasChildNodes)
                    {
                        ret = node.FirstChild.Value;
                    }
                }
            }
            if (ret == null)
            {
                return defaultValue;
            }
            return ret;
        }
    }
}
