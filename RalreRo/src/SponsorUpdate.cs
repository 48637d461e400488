/*
 * Fetches a sponsor list and its images from a web server into a local cache folder, then shows
 * them as image-and-link panels in a welcome window. Update reads the local version and starts a
 * background version check. The worker's completion handler compares the versions and either
 * re-downloads everything through the same worker or shows the cached data. Work goes to the
 * worker as a 'COMMAND|value' string and comes back in the same form, so DoWork and
 * RunWorkerCompleted must agree on that format. A failed check or download ends by showing
 * whatever is cached, or a no-data message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace Ralrero
{
    class SponsorUpdate
    {
        /// <summary>
        /// Command keys that prefix the worker's argument and result strings; ERROR appears only in
        /// results.
        /// </summary>
        public struct SP_Commands
        {
            public const string GET_ONLINE_VERSION = "ONLINE_VERSION";
            public const string GET_ONLINE_DATA = "ONLINE_DATA";
            public const string ERROR = "Error";
        }

        public const string C_URL_TEXTFILE = "http://sponsors.example/sp/sp.txt";
        public const string C_URL_IMG_ROT = "http://sponsors.example/sp/";
        public const string C_FILE_SP_NAME = "sp.txt";
        public const string C_DIR_SP = "sp\\";
        public const string C_IMG_MISSING = "/Ralrero;icons/missing_image.png";

        public WelcomeWindowNew p_window;
        BackgroundWorker bg_update;
        public List<Sponsor> SponsorList;
        /// <summary>
        /// These hold the first line of the cached sponsor file and of the online one;
        /// CheckUpdateData treats any difference between them as a reason to re-download.
        /// </summary>
        string local_version = "";
        string online_version = "";
        /// <summary>
        /// Cache folder path ending in a backslash, so file names are appended to it directly.
        /// </summary>
        string local_file_path;

        /// <summary>
        /// Creates the cache folder if needed and wires the worker. DoWork runs off the UI thread;
        /// the completed handler, which builds controls, runs on the starting thread when the
        /// worker is started from the UI thread.
        /// </summary>
        public SponsorUpdate(WelcomeWindowNew ww)
        {
            this.p_window = ww;
            this.local_file_path = ProgramManager.This.Program_Settings.Program_ApplicationData_Directrory + "\\CalveTia\\RalreRo\\" + C_DIR_SP;
            if (!Directory.Exists(this.local_file_path))
            {
                Directory.CreateDirectory(this.local_file_path);
            }

            this.bg_update = new BackgroundWorker();
            this.bg_update.WorkerReportsProgress = true;
            this.bg_update.ProgressChanged += new ProgressChangedEventHandler(this.bg_update_ProgressChanged);
            this.bg_update.WorkerSupportsCancellation = true;
            this.bg_update.DoWork += bg_update_DoWork;
            this.bg_update.RunWorkerCompleted += bg_update_RunWorkerCompleted;
        }

        /// <summary>
        /// Entry point. If the worker is already busy, the call only re-reads the local version and
        /// starts nothing.
        /// </summary>
        public void Update()
        {
            GetLocaltVersion();


            if (!bg_update.IsBusy)
            {
                bg_update.RunWorkerAsync(SP_Commands.GET_ONLINE_VERSION + "|");
            }
        }

        /// <summary>
        /// Runs once the online version is known. A differing version, including an empty cached
        /// version compared against any online one, wipes the cache and starts the full download,
        /// while equal versions show the cache directly. With differing versions and a busy worker,
        /// nothing happens.
        /// </summary>
        public void CheckUpdateData()
        {
            if (online_version != local_version)
            {
                if (!bg_update.IsBusy)
                {
                    Delete_Local_Data();
                    this.bg_update.RunWorkerAsync(SP_Commands.GET_ONLINE_DATA + "|" + local_file_path);
                }
            }
            else
            {
                Show_Local_Data();
            }
        }

        /// <summary>
        /// Deletes every file directly in the cache folder, so no stale images or old sponsor file
        /// remain once the download starts.
        /// </summary>
        private void Delete_Local_Data()
        {
            System.IO.DirectoryInfo downloadedMessageInfo = new DirectoryInfo(local_file_path);

            foreach (FileInfo file in downloadedMessageInfo.GetFiles())
            {
                file.Delete();
            }

        }

        /// <summary>
        /// Loads the cached list into SponsorList and shows it, or shows the no-data message when
        /// the file is missing or holds no records.
        /// </summary>
        private void Show_Local_Data()
        {
            this.SponsorList = Import_Data(this.local_file_path + C_FILE_SP_NAME);

            if (SponsorList.Count > 0)
            {
                Show();
            }
            else
            {
                Show_No_Data();
            }

        }

        /// <summary>
        /// A line starting with ';' begins a record, and the next three lines are the image file
        /// name, the link target and the link text. Other lines, such as the version on the first
        /// line, are skipped. For example, ';', 'logo.png', a link line and 'Shop' give one Sponsor
        /// with those three fields. A missing file gives an empty list.
        /// </summary>
        public List<Sponsor> Import_Data(string file_path)
        {
            List<Sponsor> spl = new List<Sponsor>();

            if (File.Exists(file_path))
            {
                StreamReader sr = new StreamReader(file_path);
                if (sr != null)
                {
                    while (!sr.EndOfStream)
                    {
                        string tempreadline = sr.ReadLine();
                        if (tempreadline.Length > 0 && tempreadline[0] == ';')
                        {
                            Sponsor t_sp = new Sponsor();
                            t_sp.img_filename = sr.ReadLine();
                            t_sp.img_href = sr.ReadLine();
                            t_sp.img_hrefname = sr.ReadLine();

                            spl.Add(t_sp);
                        }
                    }
                }
                sr.Close();
            }
            return spl;
        }

        /// <summary>
        /// For each sponsor, adds a 120-pixel-high image with a centred hyperlink below it to the
        /// window's SP_Content. When the cached image file is missing, the packed missing_image
        /// icon is shown instead.
        /// </summary>
        private void Show()
        {
            foreach (Sponsor sp in this.SponsorList)
            {
                StackPanel t_stackpanel = new StackPanel();
                Image t_sponsor_Image = new Image();

                t_stackpanel.Margin = new Thickness() { Top = 8, Bottom = 8, Left = 8, Right = 8 };

                if (File.Exists(local_file_path + sp.img_filename))
                {
                    t_sponsor_Image.Source = new BitmapImage(new Uri(local_file_path + sp.img_filename, UriKind.Absolute));
                }
                else
                {
                    t_sponsor_Image.Source = new BitmapImage(new Uri("pack://application:,,,/icons/missing_image.png"));
                }
                t_sponsor_Image.Height = 120;

                TextBlock t_sponsor_Label = new TextBlock();
                Hyperlink t_sponsor_imglink = new Hyperlink();

                t_sponsor_Label.HorizontalAlignment = HorizontalAlignment.Center;
                t_sponsor_imglink.Inlines.Add(sp.img_hrefname);
                t_sponsor_imglink.NavigateUri = new Uri(sp.img_href);
                t_sponsor_imglink.Click += new RoutedEventHandler(this.Hyperlink_sp_RequestNavigate);
                t_sponsor_imglink.FontSize = 18;

                t_sponsor_Label.Inlines.Add(t_sponsor_imglink);

                t_stackpanel.VerticalAlignment = VerticalAlignment.Center;
                t_stackpanel.Children.Add(t_sponsor_Image);
                t_stackpanel.Children.Add(t_sponsor_Label);

                this.p_window.SP_Content.Children.Add(t_stackpanel);
            }
        }

        private void Show_No_Data()
        {
            StackPanel t_stackpanel = new StackPanel();

            Label t_l_nodata = new Label();
            t_l_nodata.Content = "Can’t access online resources…";
            t_l_nodata.Margin = new Thickness() { Top = 30, Bottom = 0, Left = 0, Right = 0 };
            t_l_nodata.FontSize = 24;

            t_stackpanel.VerticalAlignment = VerticalAlignment.Center;
            t_stackpanel.Children.Add(t_l_nodata);

            this.p_window.SP_Content.Children.Add(t_stackpanel);
        }

        /// <summary>
        /// Opens only http and https targets through the shell; the click is marked handled in
        /// every case.
        /// </summary>
        public void Hyperlink_sp_RequestNavigate(object sender, RoutedEventArgs e)
        {
            Uri target = ((Hyperlink)sender).NavigateUri;
            if (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
            {
                Process.Start(new ProcessStartInfo(target.ToString()));
            }
            e.Handled = true;
        }

        

        /// <summary>
        /// Reads only the first line of the online sponsor file, as its version; network errors
        /// propagate to the caller.
        /// </summary>
        private static string GetOnlineVersion()
        {
            string re_version = "";

            WebClient wc_client = new WebClient();
            StreamReader sr_temp = new StreamReader(wc_client.OpenRead(C_URL_TEXTFILE));
            re_version = sr_temp.ReadLine();

            sr_temp.Close();

            return re_version;
        }

        /// <summary>
        /// Leaves local_version unchanged when no cached file exists.
        /// </summary>
        private void GetLocaltVersion()
        {
            if (File.Exists(local_file_path + C_FILE_SP_NAME))
            {
                StreamReader sr_temp = new StreamReader(local_file_path + C_FILE_SP_NAME);
                if (sr_temp != null)
                {
                    local_version = sr_temp.ReadLine();
                }
                sr_temp.Close();
            }
        }

        #region Back

        private void bg_update_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Splits the argument at '|' into command and value. For GET_ONLINE_DATA the value is the
        /// cache folder: the sponsor file is downloaded and parsed, and each listed image is saved
        /// under its bare file name. An exception there escapes DoWork and reaches the completed
        /// handler as e.Error. For GET_ONLINE_VERSION the value becomes the fetched version. On
        /// failure the command becomes 'Error|ONLINE_VERSION' and the value the message, so the
        /// result 'Error|ONLINE_VERSION|msg' splits with Error first.
        /// </summary>
        private void bg_update_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] stringsplit = ((string)e.Argument).Split('|');
            string Command = stringsplit[0];
            // Update passes 'ONLINE_VERSION|', so this second element exists as an empty string.
            string Value_1 = stringsplit[1];

            switch (Command)
            {
                case SP_Commands.GET_ONLINE_DATA:
                    {
                        string FilePath = Value_1;

                        using (WebClient tempclient = new WebClient())
                        {
                            tempclient.DownloadFile(C_URL_TEXTFILE, FilePath + C_FILE_SP_NAME);
                        }

                        List<Sponsor> spl = Import_Data(FilePath + C_FILE_SP_NAME);

                        if (spl.Count > 0)
                        {
                            foreach (Sponsor sp in spl)
                            {
                                using (WebClient tempclient = new WebClient())
                                {
                                    tempclient.DownloadFile(C_URL_IMG_ROT + sp.img_filename, FilePath + Path.GetFileName(sp.img_filename));
                                }
                            }
                        }
                        
                        break;
                    }
                case SP_Commands.GET_ONLINE_VERSION:
                    try
                    {
                        Value_1 = GetOnlineVersion();
                    }
                    catch (Exception ex)
                    {
                        Command = SP_Commands.ERROR + "|" + Command;
                        Value_1 = ex.Message;
                    }
                    break;
            }

            e.Result = Command +"|"+ Value_1;
        }

        /// <summary>
        /// Dispatches on the first '|' field of the result. A version result stores the online
        /// version and goes on to CheckUpdateData; a finished download and any error both show the
        /// cached data.
        /// </summary>
        private void bg_update_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A download that threw leaves no result; it is shown as an error.
            string[] stringsplit = (e.Error == null ? (string)e.Result : SP_Commands.ERROR).Split('|');

            string Command = stringsplit[0];

            switch (Command)
            {
                case SP_Commands.GET_ONLINE_VERSION:
                    this.online_version = stringsplit[1];
                    CheckUpdateData();
                    break;
                case SP_Commands.GET_ONLINE_DATA:
                    Show_Local_Data();
                    break;
                case SP_Commands.ERROR:
                    Show_Local_Data();
                    break;
            }
        }

        #endregion
    }
}
