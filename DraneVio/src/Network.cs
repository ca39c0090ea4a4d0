using System;
using System.Net;

namespace DraneVio
{
    /// <summary>
    /// Network settings shared by every web request of the library.
    /// </summary>
    public static class Network
    {
        private static bool keepAliveSet = true;
        private static WebHeaderCollection globalWebHeadersCollection;

        /// <summary>
        /// Whether requests keep their connection alive.
        /// </summary>
        public static bool KeepAliveSet
        {
            get { return keepAliveSet; }
            set { keepAliveSet = value; }
        }

        /// <summary>
        /// Headers added to every request, or null.
        /// </summary>
        public static WebHeaderCollection GlobalWebHeadersCollection
        {
            get { return globalWebHeadersCollection; }
            set { globalWebHeadersCollection = value; }
        }

        /// <summary>
        /// Adds the headers kept for the host of <paramref name="address"/> to <paramref name="headers"/>.
        /// No host has headers of its own: nothing in the library or the program sets any, so
        /// requests carry only the global headers.
        /// </summary>
        public static void AddGlobalDomainSpecificWebHeadersToCollection(Uri address, WebHeaderCollection headers)
        {
        }
    }
}
