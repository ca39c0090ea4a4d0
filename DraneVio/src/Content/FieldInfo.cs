using System;

namespace DraneVio.Content
{ // namespace DraneVio.Content

	/// <summary>
	/// Data type of a field
	/// </summary>
	public struct FieldInfo
	{
		public TypeCode DataType;
		public int Length;
		public int Decimals;
		public String Name;

		/// <summary>
		/// Sets the fields back to the defaults of a new struct: TypeCode.Empty, null name and zero
		/// sizes. Because this is a struct, calling Reset on a copy leaves the original unchanged.
		/// </summary>
		public void Reset()
		{
			DataType = TypeCode.Empty;
			Name = null;
			Length = Decimals = 0;
		}

	} // FieldInfo

} // namespace DraneVio.Content
