/*
 * Holds a distance value with its unit and writes it as an ogc:Distance element.
 */
using System;
using System.Globalization;

namespace DraneVio.Content.OGC.Filters
{
	[Serializable()]
	public class Distance
	{
		private string unit;
		private double distanceValue;

		public Distance(string unit, double value)
		{
			Unit = unit;
			Value = value;
		}

		public string Unit
		{
			get { return unit; }
			set { unit = value; }
		}

		public double Value
		{
			get { return distanceValue; }
			set { distanceValue = value; }
		}

		public string GetXml()
		{
			// The 'F' format with the invariant culture gives two decimals and a '.' separator, so
			// 1234.5 is written as 1234.50.
			return "<ogc:Distance unit=\"" + Unit + "\">" + Value.ToString("F", CultureInfo.InvariantCulture) + "</ogc:Distance>";
		}
	}
}
