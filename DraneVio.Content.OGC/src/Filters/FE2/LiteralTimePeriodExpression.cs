using System;
using System.Globalization;

using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.Filters.FE2
{
    /// <summary>
    /// A literal time period. The begin and end time positions are inclusive.
    /// Assuming a global default Calendar - Gregorian.
    /// Assuming a global default Clock - 24-hour PrimeMeridian: Greenwich.
    /// UTC should be default.
    /// </summary>
    [Serializable()]
    public class LiteralTimePeriodExpression : LiteralExpression
    {
        public LiteralTimePeriodExpression()
        {
        }

        public LiteralTimePeriodExpression(DateTime beginPosition, DateTime endPosition)
        {
            this.BeginPosition = beginPosition;
            this.EndPosition = endPosition;
        }

        /// <summary>
        /// A null or empty string leaves that end of the period open (null) and it is written as an
        /// empty element.
        /// </summary>
        public LiteralTimePeriodExpression(string beginPosition, string endPosition)
        {
            if (String.IsNullOrEmpty(beginPosition))
            {
                this.BeginPosition = null;
            }
            else
            {
                // Parsed with the invariant culture so the date format does not depend on the
                // machine locale.
                this.BeginPosition = DateTime.Parse(beginPosition, CultureInfo.InvariantCulture);
            }

            if (String.IsNullOrEmpty(endPosition))
            {
                this.EndPosition = null;
            }
            else
            {
                this.EndPosition = DateTime.Parse(endPosition, CultureInfo.InvariantCulture);
            }
        }

        public override string Value
        {
            get
            {
                // Times are converted to UTC and written in round-trip "o" format; an Unspecified
                // kind is treated as local time by ToUniversalTime.
                string dtBegin = BeginPosition == null ? null : ((DateTime)BeginPosition).ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
                string dtEnd = EndPosition == null ? null : ((DateTime)EndPosition).ToUniversalTime().ToString("o", CultureInfo.InvariantCulture); ;

                return "<gml:TimePeriod>" +
                   "<gml:beginPosition>" + dtBegin + "</gml:beginPosition>" +
                   "<gml:endPosition>" + dtEnd + "</gml:endPosition>" +
                  "</gml:TimePeriod>";
            }
            // The setter ignores assigned values; the XML is always built from BeginPosition and
            // EndPosition.
            set { }
        }

        /// <summary>
        /// A start time instant.
        /// </summary>
        public virtual DateTime? BeginPosition { get; set; }

        /// <summary>
        /// An end time instant.
        /// </summary>
        public virtual DateTime? EndPosition { get; set; }
    }

}
