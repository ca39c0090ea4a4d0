using System;
using System.Globalization;

namespace DraneVio.Content.OGC.Filters.FE2
{
	[Serializable()]
	public class LiteralExpression : IExpression
	{
		public LiteralExpression() { }

		public LiteralExpression(string value)
		{
			Value = value;
		}

		public virtual string Value
		{
			get;
			set;
		}

		public string GetXml()
		{
			string value = Value;
			// A time instant or period is GML markup built from dates, so it is written as is.
			if (this is LiteralTimeInstantExpression || this is LiteralTimePeriodExpression)
				return "<fes:Literal>" + value + "</fes:Literal>";

			// "&" is replaced first so the entities added afterwards are not escaped again. For
			// example, "a<b" becomes "a&lt;b". A null Value throws here.
			value = value.Replace("&", "&amp;");
			value = value.Replace("<", "&lt;");
			value = value.Replace(">", "&gt;");
			value = value.Replace("\"", "&quot;");
			value = value.Replace("'", "&apos;");

			return "<fes:Literal>" + value + "</fes:Literal>";
		}
	}

	[Serializable()]
	public class LiteralTimeInstantExpression : LiteralExpression
	{
		public LiteralTimeInstantExpression() { }

		public LiteralTimeInstantExpression(DateTime timePosition)
		{
			TimePosition = timePosition;
		}

		/// <summary>
		/// Derived from TimePosition on every read. Assignments to Value are ignored.
		/// </summary>
		public override string Value
		{
			get
			{
				#region WFS 2.0 example
				/*
				  <fes:Literal>
				   <gml:TimeInstant>
					<gml:timePosition>1970-01-01T00:00:00Z</gml:timePosition>
				   </gml:TimeInstant>
				  </fes:Literal>
				*/
				#endregion
				string timePosition = (TimePosition.HasValue ? TimePosition.Value.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) : null);
				// An Unspecified DateTime is treated as local by ToUniversalTime. The "o" format
				// gives, for example, "1970-01-01T00:00:00.0000000Z". A null TimePosition leaves
				// the position element empty.
				return "<gml:TimeInstant><gml:timePosition>" + timePosition + "</gml:timePosition></gml:TimeInstant>";
			}
			set
			{
				
			}
		}

		public virtual DateTime? TimePosition
		{
			get;
			set;
		}
	}
}
