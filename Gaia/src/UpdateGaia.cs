/*
 * Checks in the background for a newer release and offers to open its download page. The
 * constructor starts a thread that only queues an asynchronous string download. The completion
 * handler deserializes the reply into GaiaOnlineData and compares its LatestVersion with the
 * constructor's version through GetVersionAsNumber. If the remote version is higher, it shows a
 * Yes/No prompt. Each method catches and drops every exception, so a failed check produces no
 * prompt.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.IO;

namespace Gaia
{
    class UpdateGaia
    {
        public UpdateGaia(string version, Form main)
        {
            try
            {
                this.version = version;
                this.main = main;
                // The thread ends once the download is queued, and the reply arrives later in the
                // completion handler.
                updateThreadCaller = new System.Threading.Thread(new System.Threading.ThreadStart(UpdateThread));
                updateThreadCaller.Start();
            }
            catch { }
        }

        private void UpdateThread()
        {
            try
            {
                WebClient wc = new WebClient();
                wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
                wc.DownloadStringAsync(new Uri("http://www.map-updates.example/Gaia/GaiaOnlineData.xml"));
            }
            catch { } //Ignore all of the errors
        }

        /// <summary>
        /// Runs on a worker thread because the download was started from a thread with no
        /// synchronization context, so closing the form has to go through BeginInvoke.
        /// </summary>
        private void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(GaiaOnlineData));
                // Reading Result throws when the download failed or was cancelled, and the catch
                // below turns that into no prompt.
                TextReader sr = new StringReader(e.Result);
                GaiaOnlineData gaiaOnlineData = serializer.Deserialize(sr) as GaiaOnlineData;

                // A reply that lacks a message or a download page is ignored, even when it names a
                // newer version.
                if (gaiaOnlineData == null || String.IsNullOrEmpty(gaiaOnlineData.Message) || String.IsNullOrEmpty(gaiaOnlineData.DownloadPage))
                {
                    return;
                }

                // Turns the literal backslash-n pairs in the XML text into real line breaks.
                gaiaOnlineData.Message = gaiaOnlineData.Message.Replace("\\n", Environment.NewLine);
                gaiaOnlineData.Message = gaiaOnlineData.Message + Environment.NewLine + Environment.NewLine + "Would you like to update now?";

                if (GetVersionAsNumber(gaiaOnlineData.LatestVersion) > GetVersionAsNumber(version))
                {
                    if (System.Windows.Forms.MessageBox.Show(gaiaOnlineData.Message, "New Gaia Version Available", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    {
                        Uri downloadUri;
                        // Only an absolute http or https address is opened; anything else launches
                        // nothing and leaves the form open.
                        if (Uri.TryCreate(gaiaOnlineData.DownloadPage, UriKind.Absolute, out downloadUri) &&
                            (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                        {
                            System.Diagnostics.Process.Start(downloadUri.AbsoluteUri);
                            // Close is queued to the form's own thread after the browser is
                            // started.
                            main.BeginInvoke(new MethodInvoker(main.Close));
                        }
                    }
                }
            }
            catch { }
        }

        int GetVersionAsNumber(string version)
        {
            int versionNumber = 0;
            string[] bytes = version.Split('.');

            for (int i = 0; i < bytes.Length; i++)
            {
                versionNumber <<= 8;
                versionNumber  += int.Parse(bytes[i]);
            }

            return versionNumber;
        }

        #region Member Variables
        private string version;
        private Form main;
        private System.Threading.Thread updateThreadCaller;

        #endregion
    }

    /// <summary>
    /// The shape of the downloaded XML document, with root element Gaia, which the completion
    /// handler deserializes.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot("Gaia")]
    public class GaiaOnlineData
    {
        #region Member Variables

        private string _latestVersion;
        private string _message;
        private string _downloadPage;

        #endregion

        #region Public Methods

        /// <summary>
        /// The latest version of gaia on the website. Example 1.2.2.2
        /// </summary>
        public string LatestVersion
        {
            get { return _latestVersion; }
            set { _latestVersion = value; }
        }

        /// <summary>
        /// The message is displayed when a new version is available. Use a \\n for 
        /// a carriage return.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// The web page when the Yes button is pressed on the message box.
        /// </summary>
        public string DownloadPage
        {
            get { return _downloadPage; }
            set { _downloadPage = value; }
        }

        #endregion
    }
}
