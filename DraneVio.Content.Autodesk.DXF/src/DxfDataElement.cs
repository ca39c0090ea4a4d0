/*
 * Represents one DXF group-code/value pair and works out the value's type from the numeric range
 * the group code falls in. The two-argument constructor classifies the type at once. The
 * parameterless one leaves a sentinel code and an Empty type; DataType fills the type in lazily
 * once a code has been set. The static instances hold common code-0 markers, and the == operator
 * compares code and text, so an element that has been read can be tested against a marker such as
 * EndOfFile.
 */
using System;

namespace DraneVio.Content.Autodesk.DXF
{
	#region classes that read/write to the stream and break/compose the stream into usable units
	#region DxfDataElement
		// Holds a (groupcode,value) pair
		internal class DxfDataElement
		{
			#region instance vars
			private int m_groupCode;
			private string m_valueAsString;
			private TypeCode m_dataType;
			#endregion

			#region Common (groupcode,value) pairs
			/// <summary>
			/// Each marker has group code 0. An element built from code 0 and "EOF" compares equal
			/// to EndOfFile under ==, even though it is a different instance.
			/// </summary>
			public static readonly DxfDataElement EndOfFile			= new DxfDataElement(  0,"EOF");
			public static readonly DxfDataElement StartOfSection	= new DxfDataElement(  0,"SECTION");
			public static readonly DxfDataElement EndOfSection		= new DxfDataElement(  0,"ENDSEC");
			public static readonly DxfDataElement StartOfTable		= new DxfDataElement(  0,"TABLE");
			public static readonly DxfDataElement EndOfTable		= new DxfDataElement(  0,"ENDTAB");
			public static readonly DxfDataElement EndOfBlock		= new DxfDataElement(  0,"ENDBLK");
			public static readonly DxfDataElement EndOfSequence 	= new DxfDataElement(  0,"SEQEND");
			#endregion

			public DxfDataElement()
			{
				Initialize();
			}
			public DxfDataElement(int groupCode,string valueAsString)
			{
				m_groupCode  = groupCode;
				m_valueAsString = valueAsString;
				m_dataType = GetDataType(groupCode);
			}


			private void Initialize()
			{
				// -9999 lies in none of GetDataType's ranges, so DataType keeps resolving to Empty
				// until GroupCode is given a real code.
				m_groupCode  = -9999;
				m_dataType	= TypeCode.Empty;
				m_valueAsString = null;
			}

			#region accessors
			public int GroupCode
			{
				get
				{
					return m_groupCode;
				}
				set
				{
					m_groupCode = value;
				}
			}
			public string ValueAsString
			{
				get
				{
					return m_valueAsString;
				}
				set
				{
					m_valueAsString = value;
				}
			}
			public TypeCode DataType
			{
				get
				{
					//data type is normally set at construction time, 
					//but in some circumstances we might not have a value for groupcode when a new instance is created.
					if (m_dataType==TypeCode.Empty)
						m_dataType = GetDataType(m_groupCode);
					// Only Empty triggers a recompute. Once a real type is cached, changing
					// GroupCode through its setter does not update the cached type.
					return m_dataType;
				}
			}
			#endregion

			#region == and !=
			public static bool operator == (DxfDataElement  a , DxfDataElement  b)
			{
				if (ReferenceEquals(a, b))
					return true;
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
					return false;
				// String == compares by value and is case-sensitive, so code 0 with "eof" does not
				// equal EndOfFile.
				if (a.m_groupCode == b.m_groupCode && a.m_valueAsString==b.m_valueAsString)  
					return true;
				return false;
			}

			public static bool operator != (DxfDataElement a , DxfDataElement b)
			{
				return !(a==b);
			}


			public override bool Equals(object obj)
			{
				return base.Equals (obj);
			}

			public override int GetHashCode()
			{
				return m_valueAsString.GetHashCode() + m_groupCode.GetHashCode();
			}
			#endregion

			/// <summary>
			/// Every element with group code 0 counts as a delimiter, whatever its value. SECTION,
			/// ENDSEC and EOF all return true here.
			/// </summary>
			public bool IsTokenDelimiter()
			{
				if  (this.GroupCode != 0) return false;
				return true;
			}

			/// <summary>
			/// The ranges are checked in the order string, double, int, and they do not overlap.
			/// For example, 8 gives String, 10 gives Double, 70 gives Int32 and 1005 gives String.
			/// A code in a gap, such as 85 or 200, gives Empty.
			/// </summary>
			private TypeCode GetDataType(int groupCode)
			{
				if ( ( (groupCode >= 0  	 
					&&  groupCode <= 9)
					|| groupCode == 100
					|| groupCode == 102
					|| groupCode == 105
					|| (groupCode >= 300
					&&  groupCode <= 369)
					|| (groupCode >= 390
					&&  groupCode <= 399)
					|| (groupCode >= 410
					&& groupCode <= 419)
					|| (groupCode >= 999
					&& groupCode <= 1009)) )
					return TypeCode.String;
				if ((groupCode >= 10 
					&& groupCode <= 59)
					|| (groupCode >= 140
					&& groupCode <= 147)
					|| (groupCode >= 1010
					&& groupCode <= 1059))
					return TypeCode.Double;
				if ((groupCode >= 60
					&& groupCode <= 79)
					|| (groupCode >= 90
					&& groupCode <= 99)
					|| (groupCode >= 170
					&& groupCode <= 175)
					|| (groupCode >= 280
					&& groupCode <= 289)
					|| (groupCode >= 370
					&& groupCode <= 389)
					|| (groupCode >= 400
					&& groupCode <= 409)
					|| (groupCode >= 1060
					&& groupCode <= 1071))
					return TypeCode.Int32;
				return TypeCode.Empty;
			}
		}
		#endregion

	#endregion classes that read/write to the stream and break/compose the stream into usable units
}
