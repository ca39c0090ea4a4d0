using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Xml.Schema;
using ctools = DraneVio;
using DraneVio.Geometries;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.Filters;

namespace DraneVio.Content.OGC.WFS
{
    /// <summary>
    /// The schema set is not serialized, so it is null after the object is deserialized and must be
    /// set again if it is needed.
    /// </summary>
    [Serializable]
    public class SourceWFS : SourceWeb
    {
        #region Declarations

        private Uri addressTransactions;
        /// <summary>
        /// The query builder compares this against "1.0.0" exactly. Any other string, including
        /// "1.0", is treated as a later version.
        /// </summary>
        private string version = "1.0.0";
        /// <summary>
        /// Turned on by default, so a source filter is joined with the bounding box using ogc:And
        /// unless this is turned off.
        /// </summary>
        private bool useBBoxFilter = true;
        /// <summary>
        /// An empty string means no extra namespace declarations are added to the request root.
        /// </summary>
        private string namespaces = "";
        private List<WFSLayerType> layers = new List<WFSLayerType>();
        private GmlVersions format;
        /// <summary>
        /// For WFS 1.1 usage
        /// </summary>
        private string filterProperty;
        /// <summary>
        /// For WFS 1.1 usage. Please give methods to set, not directly.
        /// </summary>
        private SpatialOperators? bboxSpatialOp;
        /// <summary>
        /// Filter given as an encoded OGC filter xml string.
        /// </summary>
        private string stringFilter;
        /// <summary>
        /// If filter is given as a filter element structure.
        /// </summary>
        private IFilter structuredFilter;
        /// <summary>
        /// Clients can choose to use XmlSchemaSet to add the schemas for validating DescribeFeatureType responses
        /// </summary>
        [NonSerialized]
        private XmlSchemaSet schemas;
        /// <summary>
        /// Any additional stuff for queries. Currently only used for storing
        /// GeoServer styled queries.
        /// </summary>
        private string queryAnnex = null;

        #endregion

        #region Constructors

        public SourceWFS() {}

        #endregion

        #region XmlProperties

        public Uri AddressTransactions
        {
            get { return addressTransactions; }
            set { addressTransactions = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        #region newParameters
        // Parameters that may or may not be taken into account depending on the version

        public override string RequestMethod
        {
            get { return "POST"; }
            // The only allowed value is "POST", checked without regard to case. Other values
            // throw, and a null value throws on ToUpper. The value is never stored, since the
            // getter always returns "POST".
            set
            {
                if (value.ToUpper() != "POST")
                    throw new ctools.DraneVioException("WFS hanlder supports only 'POST' type requests");
            }
        }

        public GmlVersions Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        ///The property to filter by, if WFS version > 1.0.0.
        /// Syntax should be: Namespace[:Element/Element[/Element]],
        /// which would e.g transform to [<code>ogc:PropertyName</code> 
        /// (e.g <code>app:the_geom</code>)]
        /// </summary>
        public string FilterProperty
        {
            get { return filterProperty; }
            set { filterProperty = value; }
        }

        /// <summary>
        /// A flag to use BBOX in Filter-element. If set to false, filters are taken
        /// as is without combining a filter. Default value = true.
        /// </summary>
        public bool UseBoundingBoxFilter
        {
            get { return useBBoxFilter; }
            set { useBBoxFilter = value; }
        }

        /// <summary>
        /// Getter for the bounding box's spatial operator.
        /// If value is not set, will return
        /// default <see cref="SpatialOperators.Within"/>.
        /// Bounding box operator is used to constraint the query with
        /// the <c>BBox</c> property.
        /// </summary>
        public SpatialOperators BoundingBoxSpatialOperator
        {
            get
            {
                // When no operator has been set, Within is used. The operator only affects WFS
                // versions after 1.0.0.
                if (bboxSpatialOp.HasValue) {
                    return bboxSpatialOp.Value;
                } else {
                    return SpatialOperators.Within;
                }
            }
            set
            {
                bboxSpatialOp = value;
            }
        }
        #endregion

        public string StringFilter
        {
            get { return stringFilter; }
            set { stringFilter = value; }
        }
        public IFilter StructuredFilter {
            get { return structuredFilter; }
            set { structuredFilter = value; }
        }

        /// <summary>
        /// Return the filter, if any. This is used by the WFS methods
        /// This is recommended way to access the filter as this may
        /// be changed in the future.
        /// </summary>
        public string GetFilter()
        {
            // A non-empty string filter takes priority over a structured one. The structured
            // filter is written in the source's current Format, and an empty string means no
            // filter.
            if (!String.IsNullOrEmpty(stringFilter)) {
                return stringFilter;
            } else if (structuredFilter != null) {
                return structuredFilter.GetXml(format);
            } else {
                return String.Empty;
            }
        }


        public string Namespaces
        {
            get { return namespaces; }
            set { namespaces = value; }
        }

        /// <summary>
        /// The setter accepts null, but the request builders iterate over Layers without a check,
        /// so it must hold a list before any query is built.
        /// </summary>
        public List<WFSLayerType> Layers
        {
            get { return layers; }
            set { layers = value; }
        }

        public string QueryAnnex {
            get { return queryAnnex; }
            set { queryAnnex = value; }
        }

        public System.Net.DecompressionMethods AutomaticDecompression {
            get; set;
        }

        /// <summary>
        /// The value -1 means no limit, and any negative value leaves out maxFeatures.
        /// </summary>
        private int maxFeatures = -1;
        public int MaxFeatures
        {
            get { return maxFeatures; }
            set { maxFeatures = value; }
        }

        /// <summary>
        /// The handle is always written as an attribute, so an empty string produces handle="".
        /// </summary>
        private string handle = "";
        public string Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        /// <summary>
        /// Currently only used in GetRequestOverviewParameters for WFS
        /// If set before get* of an source OverviewParameter the schema
        /// for layer can be prefetched.
        /// </summary>
        public XmlSchemaSet Schemas
        {
            get { return schemas; }
            set { schemas = value; }
        }

        /// <summary>
        /// Is GetFeatureWithLock in use with this source?
        /// </summary>
        public bool UseLock {
            get;
            set;
        }

        #endregion
    }
}
