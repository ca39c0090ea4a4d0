/*
 * Describes one operation offered by a service: its name, its output formats and its DCP entries,
 * each pairing a platform and method with an address. DCPResource equality ignores case and the
 * address, and treats a slash-separated method list as a set; the lookup and store methods rely on
 * this. RequestItemCollection finds items by exact name.
 */
using System;
using System.Collections.Generic;

namespace DraneVio.Content.OGC.Capabilities
{
	[Serializable()]
	public class RequestItem : ICloneable
	{
		private string name;
		private List<string> formats = new List<string>();
		private List<DCPResource> dcpResources = new List<DCPResource>();

		public RequestItem() { }

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public List<string> Formats
		{
			get { return formats; }
		}

		public List<DCPResource> DCPResources
		{
			get { return dcpResources; }
		}

		public string GetDCPOnlineResource(string platform, string method)
		{
			// The address is not part of equality, so null serves in the search key. The first
			// entry equal under DCPResource.Equals wins, and null is returned when none matches.
			DCPResource dcpKey = new DCPResource(platform, method, null);
			int pos = dcpResources.IndexOf(dcpKey);

			if (pos < 0) return null;

			return dcpResources[pos].address;
		}

		public List<DCPResource> GetDCPResources(string platform, string method)
		{
			DCPResource searchObj = new DCPResource(platform, method, null);

			// Equals is called on the search key with each entry. An entry matches when every
			// slash-separated part of its method appears in the requested method: a request for
			// 'GET/POST' matches entries 'GET', 'POST' and 'Post/Get'.
			return dcpResources.FindAll(dcpr => { return searchObj.Equals(dcpr); });
		}

		public void SetDCPOnlineResource(string platform, string method, string address)
		{
			DCPResource dcpKey = new DCPResource(platform, method, address);
			int pos = dcpResources.IndexOf(dcpKey);

			// An entry already equal under DCPResource.Equals is kept, and its address is not
			// replaced.
			if (pos >= 0) return;

			dcpResources.Add(dcpKey);
		}

		public override string ToString()
		{
			return Name;
		}

		public object Clone()
		{
			// Shallow copy: the clone shares the Formats and DCPResources lists with the original.
			return this.MemberwiseClone();
		}
	}

	[Serializable()]
	public struct DCPResource
	{
		public string platform;
		public string method;
		public string address;

		public DCPResource(string platform, string method, string address)
		{
			this.platform = platform;
			this.method = method;
			this.address = address;
		}

		public override int GetHashCode()
		{
			string hashStr = platform + ":" + method;
			return hashStr.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is DCPResource)) return false;
			// Platform is compared case-insensitively and the address is ignored; a null platform
			// or method throws from ToUpper.
			return platform.ToUpper() == ((DCPResource)obj).platform.ToUpper()
				&& CompareDCPResourceMethod(((DCPResource)obj).method.ToUpper(), method.ToUpper());
		}

		/// <summary>
		/// Returns true when every slash-separated part of the first argument also appears in the
		/// second: 'GET' against 'GET/POST' is true, while 'GET/PUT' against 'GET/POST' is false.
		/// </summary>
		private bool CompareDCPResourceMethod(string methodsrc, string methodtarget)
		{
			string[] methodsSrc = methodsrc.Split('/');
			string[] methodsTarget = methodtarget.Split('/');

			for (int i = 0; i < methodsSrc.Length; i++)
			{
				bool finded = true;
				for (int j = 0; j < methodsTarget.Length; j++)
				{
					if (methodsTarget[j] == methodsSrc[i])
					{
						finded = false;
						break;
					}
				}
				if (finded) return false;
			}

			return true;
		}
	}

	[Serializable()]
	public class RequestItemCollection : List<RequestItem>, ICloneable
	{
		public RequestItem Find(string name)
		{
			foreach (RequestItem ri in this)
			{
				if (ri.Name == name) return ri;
			}
			return null;
		}

		public object Clone()
		{
			// The new list holds the same RequestItem instances, so edits to an item show in both
			// lists.
			RequestItemCollection result = new RequestItemCollection();
			foreach (RequestItem ri in this)
			{
				result.Add(ri);
			}
			return result;
		}
	}
}
