using System;
using System.Collections.Specialized;
using System.Net;

namespace Ralrero
{
    /// <summary>
    /// Sends a short log to the program's log page.
    /// </summary>
    public class OLog
    {
        /// <summary>
        /// Posts subject and body as form fields; a url without a scheme gets "http://". It
        /// never throws: the log is sent while the program closes, and a failed send must not
        /// stop that.
        /// </summary>
        public static void quickSend(string url, string subject, string body)
        {
            try
            {
                if (!url.Contains("://"))
                {
                    url = "http://" + url;
                }
                using (WebClient client = new WebClient())
                {
                    client.UploadValues(url, new NameValueCollection() { { "subject", subject }, { "body", body } });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
