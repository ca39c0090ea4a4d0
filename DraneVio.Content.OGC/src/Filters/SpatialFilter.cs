using System;
using System.Text;
using System.Xml;
using DraneVio.Content.OGC.GML;
using DraneVio.Geometries;

namespace DraneVio.Content.OGC.Filters
{
    /// <summary>
    /// A filter that represents a spatial operator from OGC.
    /// </summary>
    /// <remarks>A spatial operator is a type of comparison filter which
    /// simply states that its two operands either are (equal) or are not (not equal)
    /// or compare to each other in some way specified by the comparison type.
    /// </remarks>
    [Serializable()]
    public class SpatialFilter : IFilter
    {
        #region Members fields

        private IOperand operand;
        private IGeometryBase geometry;
        private SpatialOperators spatialOperator;
        /// <summary>
        /// Used only by the Beyond and DWithin operators, where it is required; other operators
        /// ignore it.
        /// </summary>
        private Distance distance;

        #endregion

        #region Constructors

        public SpatialFilter(SpatialOperators spatialOperator)
        {
            Operator = spatialOperator;
        }

        public SpatialFilter(IOperand operand, IGeometryBase geometry, SpatialOperators spatialOperator)
        {
            Operand = operand;
            Geometry = geometry;
            Operator = spatialOperator;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the left side operand of the expression.
        /// </summary>
        public IOperand Operand
        {
            get { return operand; }
            set { operand = value; }
        }

        /// <summary>
        /// Gets the right side operand of the expression. 
        /// </summary>
        public IGeometryBase Geometry
        {
            get { return geometry; }
            set { geometry = value; }
        }

        /// <summary>
        /// Gets or sets the operator to be used.
        /// </summary>
        public SpatialOperators Operator
        {
            get { return spatialOperator; }
            set { spatialOperator = value; }
        }

        /// <summary>
        /// Gets or sets the distance of the point from a geometry.
        /// </summary>
        public Distance Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        /// <summary>
        /// Gets the xml for the specified filter like spec.
        /// </summary>
        /// <remarks>The xml is build using <b><a href="resource://FE">Filter Encoding specification</a></b>.</remarks>
        /// <returns>A string with the xml for the specified OGC spatial filter spec.</returns>
        /// <exception cref="InvalidOperationException">Thrown when either the Operator1 or Geometry are not set.</exception>
        public string GetXml(GmlVersions version)
        {
            if (Operand == null)
                throw new InvalidOperationException("The Operand must not be null.");
            if (Geometry == null)
                throw new InvalidOperationException("The Geometry must not be null.");

            // The distance is checked before anything is built, so a missing distance never yields
            // a partial element.
            if (Operator == SpatialOperators.Beyond || Operator == SpatialOperators.DWithin)
            {
                if (Distance == null)
                    throw new InvalidOperationException(
                        "The Distance must not be null when used in conjunction with the Beyond or DWithin operators.");
            }

            StringBuilder builder = new StringBuilder();

            //Get the xml tag info according to the Operator.
            XmlTagInfo tagInfo = GetXmlTagInfo(Operator);

            builder.Append(tagInfo.OpenTag);

            builder.Append(Operand.GetXml());

            //Add GML to the XML.
            XmlNode gml = null;

            // The geometry encoding follows the version passed in: GML2 uses one encoder, and GML3
            // and GML3_2 share the other.
            if (version == GmlVersions.GML2)
            {
                gml = FeaturesToGML.GetGML(Geometry);
            }
            else if (version == GmlVersions.GML3 || version == GmlVersions.GML3_2)
            {
                gml = FeaturesToGML.GetGML3(Geometry);
            }

            // If the version matches neither branch, or the encoder returns null, the whole filter
            // becomes an empty string instead of an exception. Callers should test for an empty
            // result.
            if (gml == null) return string.Empty;

            builder.Append(gml.OuterXml);

            //Add the distance to the XML.
            if (Operator == SpatialOperators.Beyond || Operator == SpatialOperators.DWithin)
            {
                // The distance comes after the geometry, as the element layout for Beyond and
                // DWithin requires.
                builder.Append(Distance.GetXml());
            }
            
            builder.Append(tagInfo.CloseTag);

            return builder.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the xml tag info for a specified spatial operator.
        /// </summary>
        /// <param name="spatialOperator">A <see cref="SpatialOperators"/> that specifies the type of the operator.</param>
        /// <returns><see cref="XmlTagInfo"/>The open and close xml tags.</returns>
        private static XmlTagInfo GetXmlTagInfo(SpatialOperators spatialOperator)
        {
            // An operator value not listed in this switch leaves both tags null, and only the
            // contents are written.
            XmlTagInfo tagInfo = new XmlTagInfo();

            switch (spatialOperator)
            {
                case SpatialOperators.BBox:
                    tagInfo.OpenTag = "<ogc:BBOX>";
                    tagInfo.CloseTag = "</ogc:BBOX>";
                    break;
                case SpatialOperators.Beyond:
                    tagInfo.OpenTag = "<ogc:Beyond>";
                    tagInfo.CloseTag = "</ogc:Beyond>";
                    break;
                case SpatialOperators.Contain:
                    tagInfo.OpenTag = "<ogc:Contains>";
                    tagInfo.CloseTag = "</ogc:Contains>";
                    break;
                case SpatialOperators.Cross:
                    tagInfo.OpenTag = "<ogc:Crosses>";
                    tagInfo.CloseTag = "</ogc:Crosses>";
                    break;
                case SpatialOperators.Disjoint:
                    tagInfo.OpenTag = "<ogc:Disjoint>";
                    tagInfo.CloseTag = "</ogc:Disjoint>";
                    break;
                case SpatialOperators.Equal:
                    tagInfo.OpenTag = "<ogc:Equals>";
                    tagInfo.CloseTag = "</ogc:Equals>";
                    break;
                case SpatialOperators.Intersect:
                    tagInfo.OpenTag = "<ogc:Intersects>";
                    tagInfo.CloseTag = "</ogc:Intersects>";
                    break;
                case SpatialOperators.Overlap:
                    tagInfo.OpenTag = "<ogc:Overlaps>";
                    tagInfo.CloseTag = "</ogc:Overlaps>";
                    break;
                case SpatialOperators.Touch:
                    tagInfo.OpenTag = "<ogc:Touches>";
                    tagInfo.CloseTag = "</ogc:Touches>";
                    break;
                case SpatialOperators.Within:
                    tagInfo.OpenTag = "<ogc:Within>";
                    tagInfo.CloseTag = "</ogc:Within>";
                    break;
                case SpatialOperators.DWithin:
                    tagInfo.OpenTag = "<ogc:DWithin>";
                    tagInfo.CloseTag = "</ogc:DWithin>";
                    break;
            }

            return tagInfo;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Parses the specified node and returns a Binary if the xml node represent an OGC filter spatial spec.
        /// </summary>
        /// <param name="node">The node to be parsed.</param>
        /// <param name="nsmgr">The xml namespace manager.</param>
        /// <returns>FilterBinary</returns>
        internal static IFilter Parse(XmlNode node, XmlNamespaceManager nsmgr, GmlVersions gmlVersion)
        {
            //Local variables definitions.
            SpatialFilter output = null;

            //The valid operators.
            string[] operatorsArray = new string[]
            {
                "BBOX", "Beyond", "Contains", "Crosses", "Disjoint", "DWithin",
                "Equals", "Intersects", "Overlaps", "Touches", "Within"
            };

            // Aligned by position with operatorsArray: "BBOX" maps to BBox, "Contains" maps to
            // Contain, and so on. The two arrays must be changed together.
            string[] operatorsEnum = new string[]
            {
                "BBox", "Beyond", "Contain", "Cross", "Disjoint", "DWithin",
                "Equal", "Intersect", "Overlap", "Touch", "Within"
            };

            try
            {
                //Get the operator to be used.
                int operatorPos = FilterParser.ArrayContainsString(operatorsArray, node.LocalName);

                SpatialOperators spaOp =
                    (SpatialOperators)Enum.Parse(typeof(SpatialOperators), operatorsEnum[operatorPos]);

                //Create the binary.
                output = new SpatialFilter(spaOp);

                //Add the operands.
                output.Operand = FilterParser.ParseOperand(node.ChildNodes[0], nsmgr);

                if (gmlVersion == GmlVersions.GML3_2)
                {
                    // The second child node is re-read from its own XML text as a GML 3.2
                    // geometry.
                    output.Geometry = Parse3_2.ParseGeometry(node.ChildNodes[1].OuterXml, false);
                }
                else
                {
                    // Any other version throws here. The catch then logs the error and returns
                    // null, so these versions cannot be parsed.
                    throw new DraneVioException("Only gml version 3_2 supported at this time.");
                }
            }
            catch (Exception ex)
            {
                output = null;

                MessagesLog.Add(ex);
            }

            return output;
        }

        #endregion

        #region IFilter Members

        public FilterTypes FilterType
        {
            get { return FilterTypes.Spatial; }
        }

        #endregion
    }
}
