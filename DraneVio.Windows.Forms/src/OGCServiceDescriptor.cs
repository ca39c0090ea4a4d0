using DraneVio.Content.OGC;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// A service of the services list. Two descriptors are equal when they have the same address,
	/// type and version, so a service is listed only once.
	/// </summary>
	public class OGCServiceDescriptor
	{
		public string name;
		public string address;
		public OGCServiceTypes serviceType;
		public string version;
		/// <summary>
		/// Null stands for GET.
		/// </summary>
		public string requestMethod;
		public string description;
		public bool authenticationNeeded;
		public string username;
		public string password;

		public static bool operator ==(OGCServiceDescriptor item1, OGCServiceDescriptor item2)
		{
			if (object.ReferenceEquals(item1, item2))
				return true;
			if ((object)item1 == null || (object)item2 == null)
				return false;
			return item1.address == item2.address && item1.serviceType == item2.serviceType && item1.version == item2.version;
		}

		public static bool operator !=(OGCServiceDescriptor item1, OGCServiceDescriptor item2)
		{
			return !(item1 == item2);
		}

		public override bool Equals(object obj)
		{
			return this == obj as OGCServiceDescriptor;
		}

		public override int GetHashCode()
		{
			return (this.address + this.serviceType + this.version).GetHashCode();
		}
	}
}
