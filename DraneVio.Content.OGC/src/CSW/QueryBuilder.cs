/*
 * Turns the settings of a SourceCSW into a CSW GetRecords request. The request is either a
 * key-value query string appended to the source address or an XML document for an HTTP POST body.
 * BuildGetRecordsGET only forwards to BuildGetRecords. BuildGetRecordsPOST writes the same
 * settings as attributes and child elements and calls SourceCSW.GetFilter for a structured
 * constraint. Optional parameters are written only when set: null strings and non-positive counts
 * are skipped.
 */
using System;
using System.Globalization;
using System.Text;

namespace DraneVio.Content.OGC.CSW
{
	public static class QueryBuilder
	{
		/// <summary>
		/// Invariant number format, so STARTPOSITION and MAXRECORDS are written as plain digits
		/// whatever the current culture is.
		/// </summary>
		private static NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;

		public static string BuildGetRecords(SourceCSW source)
		{
			string uri = source.Address.AbsoluteUri;

			StringBuilder sbQuery = new StringBuilder(uri);

			if (uri.IndexOf('?')<0)
			{
				sbQuery.Append("?");
			}
			else if (!uri.EndsWith("&") && !uri.EndsWith("?"))
			{
				sbQuery.Append("&");
			}
			sbQuery.AppendFormat("REQUEST=GetRecords&SERVICE=CSW&VERSION={0}", source.Version);

			if (source.Namespace!=null)
			{
				sbQuery.AppendFormat("&NAMESPACE={0}", source.Namespace);
			}

			if (source.ResultType!=null)
			{
				sbQuery.AppendFormat("&RESULTTYPE={0}", source.ResultType);
			}

			if (source.OutputFormat!=null)
			{
				sbQuery.AppendFormat("&OUTPUTFORMAT={0}", source.OutputFormat);
			}

			if (source.OutputSchema!=null)
			{
				sbQuery.AppendFormat("&OUTPUTSCHEMA={0}", source.OutputSchema);
			}

			// Zero, the field default, or a negative value leaves the parameter out.
			if (source.StartPosition>0)
			{
				sbQuery.AppendFormat("&STARTPOSITION={0}", source.StartPosition.ToString(formatInfo));
			}

			if (source.MaxRecords>0)
			{
				sbQuery.AppendFormat("&MAXRECORDS={0}", source.MaxRecords.ToString(formatInfo));
			}

			// TYPENAMES is always written, even when TypeNames still holds its default empty
			// string.
			sbQuery.AppendFormat("&TYPENAMES={0}", source.TypeNames);

			// ElementSetName takes precedence; ElementName is sent only when no set name is given.
			if (source.ElementSetName!=null)
			{
				sbQuery.AppendFormat("&ELEMENTSETNAME={0}", source.ElementSetName);
			}
			else if (source.ElementName!=null)
			{
				sbQuery.AppendFormat("&ELEMENTNAME={0}", source.ElementName);
			}

			if (source.ConstraintLanguage!=null)
			{
				sbQuery.AppendFormat("&CONSTRAINTLANGUAGE={0}", source.ConstraintLanguage);
			}

			if (source.ConstraintLanguageVersion!=null)
			{
				sbQuery.AppendFormat("&CONSTRAINT_LANGUAGE_VERSION={0}", source.ConstraintLanguageVersion);
			}

			if (source.Constraint!=null)
			{
				sbQuery.AppendFormat("&CONSTRAINT={0}", source.Constraint);
			}

			if (source.SortBy!=null)
			{
				sbQuery.AppendFormat("&SORTBY={0}", source.SortBy);
			}

			// Only true is sent, and bool formatting yields '&DISTRIBUTEDSEARCH=True'.
			if (source.DistributedSearch)
			{
				sbQuery.AppendFormat("&DISTRIBUTEDSEARCH={0}", source.DistributedSearch);
			}

			// Two is the default hop count held by SourceCSW, so it is omitted; any other value,
			// including zero, is written.
			if (source.HopCount!=2)
			{
				sbQuery.AppendFormat("&HOPCOUNT={0}", source.HopCount);
			}

			// Extra raw parameters are appended after '&' only when non-empty.
			if (source.QueryAnnex!=null && source.QueryAnnex!="")
			{
				sbQuery.AppendFormat("&{0}", source.QueryAnnex);
			}

			return sbQuery.ToString();
		}

		public static string BuildGetRecordsGET(SourceCSW source)
		{
			return BuildGetRecords(source);
		}

		public static string BuildGetRecordsPOST(SourceCSW source)
		{
			StringBuilder sbQuery = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			sbQuery.Append("<GetRecords xmlns=\"http://www.opengis.net/cat/csw\" ");
			// Here Namespace is written inside the opening GetRecords tag as raw text, so it must
			// be attribute markup such as an xmlns declaration, unlike the query-string form where
			// it is a parameter value.
			if (source.Namespace!=null)
			{
				sbQuery.Append(source.Namespace);
			}
			sbQuery.Append(" xmlns:ogc=\"http://www.opengis.net/ogc\" xmlns:gml=\"http://www.opengis.net/gml\" ");

			sbQuery.Append("service=\"CSW\" version=\"" + source.Version + "\" ");

			if (source.MaxRecords>0) sbQuery.Append("maxRecords=\"" + source.MaxRecords + "\" ");
			if (source.StartPosition>0) sbQuery.Append("startPosition=\"" + source.StartPosition + "\" ");
			if (source.ResultType!=null) sbQuery.Append("resultType=\"" + source.ResultType + "\" ");
			if (source.OutputSchema!=null) sbQuery.Append("outputSchema=\"" + source.OutputSchema + "\" ");
			if (source.OutputFormat!=null) sbQuery.Append("outputFormat=\"" + source.OutputFormat + "\"");

			sbQuery.Append(">");

			sbQuery.Append("<Query typeNames=\"" + source.TypeNames + "\">");

			if (source.ElementSetName!=null)
			{
				sbQuery.Append("<ElementSetName typeNames=\"" + source.TypeNames + "\">" + source.ElementSetName + "</ElementSetName>");
			}
			else if (source.ElementName!=null)
			{
                sbQuery.Append("<ElementName>" + source.ElementName + "</ElementName>");
			}

			// A structured filter wins over the Constraint string, and when both are absent no
			// Constraint element is written; ConstraintLanguage is not used in this form.
			if (source.StructuredFilter!=null)
			{
				if (source.ConstraintLanguageVersion!=null)
				{
					sbQuery.Append("<Constraint version=\""+source.ConstraintLanguageVersion+"\">");
				}
				else
				{
					sbQuery.Append("<Constraint>");
				}
				
				sbQuery.Append("<ogc:Filter>");
				// GetFilter renders the filter for the source's StructuredFilterGmlVersion, and
				// the result is wrapped in ogc:Filter here.
				sbQuery.Append(source.GetFilter());
				sbQuery.Append("</ogc:Filter>");
				sbQuery.Append("</Constraint>");
			}
			else if (!string.IsNullOrEmpty(source.Constraint))
			{
				if (source.ConstraintLanguageVersion != null)
				{
					sbQuery.Append("<Constraint version=\"" + source.ConstraintLanguageVersion + "\">");
				}
				else
				{
					sbQuery.Append("<Constraint>");
				}
				// The constraint text is inserted unchanged, so it must already be filter XML.
				sbQuery.Append(source.Constraint);
				sbQuery.Append("</Constraint>");
			}

			sbQuery.Append("</Query></GetRecords>");

			return sbQuery.ToString();
		}
	}
}
