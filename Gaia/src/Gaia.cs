using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace Gaia
{
    /// <summary>
    /// Represents a Gaia session file that
    /// can be started as a standalone file.
    /// </summary>
    [Serializable()]
    [XmlRoot("GaiaSession")]
    public class GaiaSessionStart
    {
        public GaiaSessionStart()
        {
            Links = new List<string>();
        }

        /// <summary>
        /// The session id can be specified in the Gaia
        /// session file and it overrides the session id
        /// in the command line parameters.
        /// </summary>
        [XmlAttribute("id")] public String SessionId { get; set; }

        /// <summary>
        /// Web links stored in the session file.
        /// </summary>
        [XmlArrayItem(ElementName = "Link")] public List<string> Links { get; set; }

        /// <summary>
        /// A list of services stored in the session file.
        /// </summary>
        [XmlArrayItem(ElementName = "Services")] public List<ServiceItem> Services { get; set; }

        /// <summary>
        /// Load the GSF from disk.
        /// </summary>
        /// <returns>The GSF file.</returns>
        public static GaiaSessionStart Load(String filename)
        {
            GaiaSessionStart result = null;

            try
            {
                Stream stream = null;
                using (stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    XmlSerializer xmlLayerPackage = new XmlSerializer(typeof(GaiaSessionStart));
                    result = xmlLayerPackage.Deserialize(stream) as GaiaSessionStart;
                }
            }
            catch (Exception ex)
            {
                DraneVio.MessagesLog.Add("Error reading session file (" + ex.Message + ").");
                return null;
            }

            return result;
        }
    }

    [Serializable()]
    public class ServiceItem
    {
        public String Name { get; set; }

        public String Url { get; set; }

        public String ServiceType { get; set; }

        public String Version { get; set; }

        public String Description { get; set; }

        public String Username { get; set; }

        public String Password { get; set; }
    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the Gaia application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Mono hands web responses to the UI thread's context when one is installed, so a
            // synchronous request made on the UI thread (WCS DescribeCoverage, the WFS probe)
            // would wait for itself; the controls marshal with BeginInvoke and need no context.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            if (args != null && args.Length > 0) // if there are arguments
            {
                try
                {
                    string linuxSessionId = null;

                    if (args[0][0] != '-' && args[0].EndsWith(".gaia")) // the first argument is a gaia session file
                    {
                        FormGaiaMain.GSS = GaiaSessionStart.Load(args[0]);
                    }

                    if (FormGaiaMain.GSS != null && !String.IsNullOrEmpty(FormGaiaMain.GSS.SessionId)) // assign session id in the gaia session file (highest priotiry)
                    {
                        linuxSessionId = FormGaiaMain.GSS.SessionId;
                    }

                    if (linuxSessionId == null) // if there is no session id assigned
                    {
                        for (int i = 0; i < args.Length - 1; i++)
                        {
                            if (args[i] == "-gsid") // get the session id from the next parameter
                            {
                                linuxSessionId = args[i + 1];
                                break;
                            }
                        }
                    }

                    // if we have a session id then load the gaia form with its setting
                    if (linuxSessionId != null)
                    {
                        mutex = new Mutex(true, mutexHeader + linuxSessionId);

                        if (mutex.WaitOne(TimeSpan.Zero, true))
                        {
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);
                            Application.Run(new FormGaiaMain(args));
                            mutex.ReleaseMutex();
                        }
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error:" + ex.Message, "Gaia Error");
                    return;
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormGaiaMain(args));
        }

        #region Member Variables

        private static string mutexHeader = "A4A4E92871CF44e3ACDFA78C7EA58199_";
        private static Mutex mutex = null;

        #endregion
    }
}
