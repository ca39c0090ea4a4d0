/*
 * Serializable holder of proxy choices: whether to use one, the default one, local bypass,
 * authentication and its credentials.
 */
namespace Gaia {
    using System;

    [Serializable]
    public class ProxySettings {
        public bool useProxy;
        public bool useDefaultProxy;
        public bool bypassProxyForLocalAddresses;
        public bool useProxyAuthentication;
        public string proxyAddress = "";
        public string authenticationUsername = "";
        public string authenticationPassword = "";
    }
}
