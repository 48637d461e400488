using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;

namespace Ralrero
{
    /// <summary>
    /// Looks for a newer version: the first line of the info text at the url is the latest
    /// version, compared with the running one.
    /// </summary>
    public class Update
    {
        private string url;
        private string version;
        private BackgroundWorker bg_update;

        public Update(string url, string version)
        {
            this.url = url;
            this.version = version;
        }

        /// <summary>
        /// Help > Update: tells the user the result either way, errors included.
        /// </summary>
        public void CheckForUpdate()
        {
            Check(false);
        }

        /// <summary>
        /// At start: tells the user only when a newer version exists.
        /// </summary>
        public void CheckForUpdate_Silent()
        {
            Check(true);
        }

        /// <summary>
        /// Compares dotted version numbers by their parts (so 1.10 is newer than 1.9). Throws
        /// when either is not a version number.
        /// </summary>
        public static bool IsNewer(string latest_version, string running_version)
        {
            return Version.Parse(latest_version) > Version.Parse(running_version);
        }

        private void Check(bool silent)
        {
            bg_update = new BackgroundWorker();
            bg_update.DoWork += (sender, e) =>
            {
                string latest_version;
                using (WebClient client = new WebClient())
                using (StringReader sr = new StringReader(client.DownloadString(url)))
                {
                    latest_version = (sr.ReadLine() ?? "").Trim();
                }
                // The result is the newer version, or null when the running one is the latest.
                e.Result = IsNewer(latest_version, version) ? latest_version : null;
            };
            bg_update.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    if (!silent)
                        MessageBox.Show("Can't check for updates: " + e.Error.Message, "Update", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (e.Result != null)
                {
                    MessageBox.Show("Version " + e.Result + " is available (you have " + version + ")." + Environment.NewLine + ProgramSetting.C_CALVETIA_RALRERO_URL, "Update");
                }
                else if (!silent)
                {
                    MessageBox.Show("You have the latest version (" + version + ").", "Update");
                }
            };
            bg_update.RunWorkerAsync();
        }
    }
}
