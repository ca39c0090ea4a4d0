using System;
using System.Net;

namespace DraneVio.Content
{
    /// <summary>
    /// Interface for the web source.
    /// <para>This interface is kept so the graphics engine and the applications can set web specific properties.</para>
    /// </summary>
    public interface ISourceWeb
    {
        /// <summary>
        /// Address of the resource to retrieve
        /// </summary>
        System.Uri Address { get; set; }

        /// <summary>
        /// The credentials used by the source when connecting to the Internet resource
        /// </summary>
        System.Net.ICredentials Credentials { get; set; }

        /// <summary>
        /// The proxy used by the source when connecting to the Internet resource
        /// </summary>
        System.Net.IWebProxy Proxy { get; set; }

        /// <summary>
        /// Request method, either GET or POST
        /// </summary>
        string RequestMethod { get; set; }

    }
}
