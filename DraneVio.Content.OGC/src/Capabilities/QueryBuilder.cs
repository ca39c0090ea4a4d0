/*
 * Builds the GetCapabilities request URL for an OGC service from a SourceOGCCapabilities. WMTS in
 * RESTful mode gets a path ending in the version folder and 'WMTSCapabilities.xml'. Every other
 * case gets key-value parameters appended to the address, with the WMTVER form for WMS 1.0.0.
 */
using System;
using System.Text;
using System.Globalization;

namespace DraneVio.Content.OGC.Capabilities
{
	public static class QueryBuilder
	{
		private static NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;

		/// <summary>
		/// Create a GetCapabilities HTTP GET request URL.
		/// </summary>
		/// <param name="source">SourceOGCCapabilities object containing information about the request..</param>
		/// <returns>The GetCapabilities request URL.</returns>
		public static string BuildGetCapabilities(SourceOGCCapabilities source)
		{
			string uri = source.Address.AbsoluteUri;

            StringBuilder sbQuery = new StringBuilder(uri);

            // RequestMethod reads exactly 'RESTful' only when it was set that way on a WMTS
            // source, because the SourceOGCCapabilities setter normalises it.
            if (source.ServiceType == OGCServiceTypes.WMTS && source.RequestMethod=="RESTful")
            {
                // WMTS - RESTful

                if (!uri.EndsWith("WMTSCapabilities.xml"))
                {
                    if (uri.EndsWith("/"))
                    {
                        if (!uri.EndsWith(source.Version + '/'))
                        {
                            sbQuery.Append(source.Version);
                        }
                        sbQuery.Append("/");
                    }
                    else if (!uri.EndsWith(source.Version))
                    {
                        sbQuery.Append("/");
                        sbQuery.Append(source.Version);
                        sbQuery.Append("/");
                    }
                    else
                    {
                        sbQuery.Append("/");
                    }
                    sbQuery.Append("WMTSCapabilities.xml");
                }
            }
            else
            {
                // WMS, WFS, WMTS - KVP
                
                if (uri.IndexOf('?')<0)
                {
                    sbQuery.Append("?");
                }
                else if (!uri.EndsWith("&") && !uri.EndsWith("?"))
                {
                    sbQuery.Append("&");
                }
                if (source.ServiceType == OGCServiceTypes.WMS && source.Version == "1.0.0")
                {
                    sbQuery.Append("WMTVER=1.0.0&REQUEST=capabilities");
                }
                else
                {
                    // ServiceType is written by its enum name, for example SERVICE=WFS.
                    sbQuery.AppendFormat("REQUEST=GetCapabilities&SERVICE={0}&VERSION={1}", source.ServiceType, source.Version);
                }
                if (source.UpdateSequence!=null && source.UpdateSequence!="")
				{
					sbQuery.AppendFormat("&UPDATESEQUENCE={0}", source.UpdateSequence);
				}
				// Only null skips the annex; otherwise it is appended after '&' as it stands.
				if (source.QueryAnnex!=null)
				{
					sbQuery.AppendFormat("&{0}", source.QueryAnnex);
				}
            }

			return sbQuery.ToString();
		}
	}
}
