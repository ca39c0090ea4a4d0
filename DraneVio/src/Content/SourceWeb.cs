/*
 * Holds the settings for fetching data over the web (target URI, credentials, proxy and HTTP
 * method) on top of the vendor info and extent inherited from SourceObject. Setting Credentials
 * also records whether any were given, which CredentialsUsed reports.
 */
using System;
using System.Net;

namespace DraneVio.Content
{ /// <summary>
  /// web request information,
  /// defines an data source from the web (ISourceWeb interface)
  /// </summary>
    [Serializable]
    public class SourceWeb : SourceObject, ISourceWeb
	{
        #region Protected members

        private Uri     address         = null;
        /// <summary>
        /// Credentials are not serialized, so a deserialized instance has null Credentials, while
        /// credentialsUsed keeps its stored value.
        /// </summary>
        [NonSerialized]
        private ICredentials credentials = null;
        private IWebProxy    proxy       = null;
        private string requestMethod = "GET";
        /// <summary>
        /// Stays null until Credentials is first assigned; CredentialsUsed reads both null and
        /// false as false.
        /// </summary>
        private Nullable<bool> credentialsUsed = null;
        #endregion

        #region CTors

        /// <summary>
        /// Default CTor
        /// </summary>
        public SourceWeb()
		{}        

        #endregion

        #region Public members/properties

        /// <summary>
        /// Gets/sets the data sources URI information.
        /// </summary>
        public Uri Address
        {
            set { address = value; }
            get { return address; }
        }

        public virtual bool CredentialsUsed
        {
            get { 
                if (credentialsUsed != null)
                {
                    return credentialsUsed == true;
                }
                else
                {
                    return false;
                }
            }
        }

        public ICredentials Credentials
        {
            set { 
                credentials = value;
                // Example: assigning null after real credentials sets this to false, so
                // CredentialsUsed returns false again.
                credentialsUsed = (credentials != null);
            }
            get { return credentials; }
        }

        public IWebProxy Proxy
        {
            set { proxy = value; }
            get { return proxy; }
        }

        public virtual string RequestMethod
        {
            set { requestMethod = value; }
            get { return requestMethod; }
        }

        #endregion
	}
}
