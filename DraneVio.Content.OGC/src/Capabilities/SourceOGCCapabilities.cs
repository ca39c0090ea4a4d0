/*
 * Holds the settings for a GetCapabilities request, read by the Capabilities QueryBuilder: service
 * type, version (default 1.1.1), request method, update sequence and extra query parameters.
 */
using System;

namespace DraneVio.Content.OGC.Capabilities
{
	[Serializable()]
	public class SourceOGCCapabilities : SourceWeb
	{
		private OGCServiceTypes serviceType;
		private string version = "1.1.1";
		private string requestMethod;
		private string queryAnnex;
		private string updateSequence;

		public SourceOGCCapabilities()  { }

		public OGCServiceTypes ServiceType
		{
			get { return serviceType; }
			set { serviceType = value; }
		}

		public string Version
		{
			get { return version; }
			set { version = value; }
		}

		public override string RequestMethod
		{
			get
			{
				// An unset method reads as GET.
				if (requestMethod == null) return "GET";
				return requestMethod;
			}
			set
			{
                // Any casing of 'restful' is accepted only when ServiceType is already WMTS, so
                // ServiceType must be set first. It is stored as 'RESTful', the exact form the
                // query builder tests. Null becomes GET, and an empty string throws.
                if (!string.IsNullOrEmpty(value) && value.ToUpper() == "RESTFUL" && this.serviceType== OGCServiceTypes.WMTS)
                {
                    requestMethod = "RESTful";
                }
                else if (value == null || value.ToUpper() == "GET")
                {
					requestMethod = "GET";
				}
				else
				{
                    throw new DraneVioException("OGC Capabilities handler supports only 'GET' or 'RESTful' (for WMTS) type requests");
				}
			}
		}

		public string QueryAnnex
		{
			get { return queryAnnex; }
			set { queryAnnex = value; }
		}

		public string UpdateSequence
		{
			get { return updateSequence; }
			set { updateSequence = value; }
		}
	}
}
