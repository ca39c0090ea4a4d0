using System;
using System.Collections.Generic;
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
        private static Dictionary<string, WebHeaderCollection> domainWebHeaders = new Dictionary<string, WebHeaderCollection>(StringComparer.OrdinalIgnoreCase);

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
        /// </summary>
        public static void AddGlobalDomainSpecificWebHeadersToCollection(Uri address, WebHeaderCollection headers)
        {
            WebHeaderCollection domainHeaders;
            lock (domainWebHeaders)
            {
                if (address != null && domainWebHeaders.TryGetValue(address.Host, out domainHeaders))
                    headers.Add(domainHeaders);
            }
        }
    }
}
