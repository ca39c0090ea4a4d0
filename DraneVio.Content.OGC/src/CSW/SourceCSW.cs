/*
 * Holds the settings of one CSW GetRecords request, which the CSW QueryBuilder reads to build
 * either a query string or a POST body. Most properties only store a value. ResultType and
 * ConstraintLanguage convert to upper case and reject values outside a fixed set, and
 * RequestMethod accepts only GET. The defaults are version 2.0.0, an empty TypeNames, hop count 2,
 * GML3 for the structured filter, and zero counts that the builder omits.
 */
using System;
using DraneVio.Content.OGC.Filters;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.CSW
{
	[Serializable()]
	public class SourceCSW : SourceWeb
	{
		private string version = "2.0.0";
		private string queryAnnex;
		private string namespaceVal;
		private string resultType;
		private string outputFormat;
		private string outputSchema;
		/// <summary>
		/// Both counts default to zero, which the query builder treats as unset.
		/// </summary>
		private int startPosition;
		private int maxRecords;
		private string typeNames = "";
		private string elementName;
		private string elementSetName;
		private string constraintLanguage;
		private string constraintLanguageVersion;
		private string constraint;
		private string sortBy;
		private bool distributedSearch;
		/// <summary>
		/// The query builder treats two as the default and leaves it out of the query string.
		/// </summary>
		private int hopCount = 2;

		private IFilter structuredFilter;
		/// <summary>
		/// Selects the GML flavour that GetFilter asks the structured filter to emit.
		/// </summary>
		private GmlVersions structuredFilterGmlVersion = GmlVersions.GML3;

		public SourceCSW()  { }

		public string Version
		{
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Always reports GET. The setter stores nothing and only checks the value
		/// case-insensitively, so 'get' is accepted and 'POST' throws DraneVioException; a null
		/// value throws from ToUpper.
		/// </summary>
		public override string RequestMethod
		{
			get { return "GET"; }
			set
			{
				if (value.ToUpper()!="GET")
				{
                    throw new DraneVioException("Only 'GET' type requests are supported");
				}
			}
		}

		/// <summary>
		/// Parameters at the end of the query string.
		/// </summary>
		public string QueryAnnex
		{
			get { return queryAnnex; }
			set { queryAnnex = value; }
		}

		public string Namespace
		{
			get { return namespaceVal; }
			set { namespaceVal = value; }
		}

		/// <summary>
		/// "HITS", "RESULTS", "VALIDATE"
		/// </summary>
		public string ResultType
		{
			get { return resultType; }
			set
			{
				// Upper-casing first makes the check case-insensitive, so 'hits' is stored as
				// 'HITS'; a null value throws from ToUpper.
				resultType = value.ToUpper();
				if (resultType!="HITS" && resultType!="RESULTS" && resultType!="VALIDATE")
				{
                    throw new DraneVioException("Value must be one of: \"HITS\", \"RESULTS\", \"VALIDATE\"");
				}
			}
		}

		public string OutputFormat
		{
			get { return outputFormat; }
			set { outputFormat = value; }
		}

		public string OutputSchema
		{
			get { return outputSchema; }
			set { outputSchema = value; }
		}

		public int StartPosition
		{
			get { return startPosition; }
			set { startPosition = value; }
		}

		public int MaxRecords
		{
			get { return maxRecords; }
			set { maxRecords = value; }
		}

		/// <summary>
		/// The Catalogue Services Specification V 2.0.0 in Figure 2 -- Annex A (informative): 
		/// Profile-specific TypeNames values shows the values that should be assigned as value of this parameter.
		/// </summary>
		public string TypeNames
		{
			get { return typeNames; }
			set { typeNames = value; }
		}

		public string ElementName
		{
			get { return elementName; }
			set { elementName = value; }
		}

		public string ElementSetName
		{
			get { return elementSetName; }
			set { elementSetName = value; }
		}

		/// <summary>
		/// "CQL_TEXT", "FILTER"
		/// </summary>
		public string ConstraintLanguage
		{
			get { return constraintLanguage; }
			set
			{
				// Likewise 'cql_text' is stored as 'CQL_TEXT', and any other word throws
				// DraneVioException.
				constraintLanguage = value.ToUpper();
				if (constraintLanguage!="CQL_TEXT" && constraintLanguage!="FILTER")
				{
                    throw new DraneVioException("Value must be one of: \"CQL_TEXT\", \"FILTER\"");
				}
			}
		}

		public string ConstraintLanguageVersion
		{
			get { return constraintLanguageVersion; }
			set { constraintLanguageVersion = value; }
		}

		public string Constraint
		{
			get { return constraint; }
			set { constraint = value; }
		}

		public string SortBy
		{
			get { return sortBy; }
			set { sortBy = value; }
		}

		public bool DistributedSearch
		{
			get { return distributedSearch; }
			set { distributedSearch = value; }
		}

		public int HopCount
		{
			get { return hopCount; }
			set { hopCount = value; }
		}

		public IFilter StructuredFilter
		{
			get { return structuredFilter; }
			set { structuredFilter = value; }
		}

		public GmlVersions StructuredFilterGmlVersion
		{
			get { return structuredFilterGmlVersion; }
			set { structuredFilterGmlVersion = value; }
		}

		/// <summary>
		/// Returns the structured filter as XML for StructuredFilterGmlVersion, or an empty string
		/// when none is set; the POST builder calls it only when a filter exists.
		/// </summary>
		public string GetFilter()
		{
			if (structuredFilter != null)
			{
				return structuredFilter.GetXml(structuredFilterGmlVersion);
			}
			return string.Empty;
		}
	}
}
