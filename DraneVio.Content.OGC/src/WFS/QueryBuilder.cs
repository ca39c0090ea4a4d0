/*
 * Turns a SourceWFS into POST bodies for WFS GetFeature, GetFeatureWithLock, wfs-g
 * GetFeatureRequest and DescribeFeatureType. It builds them by plain string concatenation, so
 * Namespaces, AttributeAnnex, filters and QueryAnnex go in verbatim. The three feature builders
 * share one root-element pattern: declaration, namespaces, version-dependent outputFormat,
 * optional maxFeatures and handle, then one Query element per layer from BuildFeatureTypeQueryXML.
 * That helper picks a single filter source per layer in a fixed precedence and may AND the source
 * filter with a bounding-box constraint. Numbers are written through the invariant-culture
 * formatInfo field.
 */
using System;
using System.Text;
using ctools = DraneVio;
using cgeo = DraneVio.Geometries;
using DraneVio.Content.OGC.Filters;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.WFS
{
    /// <summary>
    /// Provides functionality for building WFS queries from source information
    /// </summary>
    public static class QueryBuilder
    {
        /// <summary>
        /// Builds a <code>GetFeature</code> WFS query using the supplied <seealso cref="SourceWFS"/> object.
        /// </summary>
        /// <param name="source">Source object with all the necessary information to build the query.</param>
        /// <returns>A full xml query for using on a WFS service</returns>
        public static string BuildGetFeature(SourceWFS source)
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // The root element uses WFS as its default namespace. source.Namespaces is inserted
            // raw, so it must already be attribute text such as xmlns:app="..."; it may be empty,
            // in which case only the fixed declarations follow.
            sb.Append("<GetFeature xmlns=\"http://www.opengis.net/wfs\" ");
            sb.Append(source.Namespaces);
            sb.Append(" xmlns:ogc=\"http://www.opengis.net/ogc\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
            // GML 3.2 gets its own namespace URI; every other format, GML2 and GML3 included,
            // binds gml to the older shared URI.
            if (source.Format == GmlVersions.GML3_2) {
                sb.Append("xmlns:gml=\"http://www.opengis.net/gml/3.2\" ");
            } else {
                sb.Append("xmlns:gml=\"http://www.opengis.net/gml\" ");
            }
            sb.AppendFormat("service=\"WFS\" version=\"{0}\" ", source.Version);
            // Version is compared as an exact string. For 1.0.0 the enum name itself becomes
            // outputFormat (e.g. GML2). Later versions get a MIME subtype, and a Format outside
            // the three listed values writes no outputFormat at all.
            if (source.Version == "1.0.0") {
                 sb.AppendFormat("outputFormat=\"{0}\" ", source.Format.ToString());
            } else {
                 if (source.Format == GmlVersions.GML2) sb.Append("outputFormat=\"text/xml; subtype=gml/2.1.2\" ");
                 else if (source.Format == GmlVersions.GML3) sb.Append("outputFormat=\"text/xml; subtype=gml/3.1.1\" ");
                 else if (source.Format == GmlVersions.GML3_2) sb.Append("outputFormat=\"text/xml; subtype=gml/3.2.1\" ");
            }

            // MaxFeatures defaults to -1, which leaves the attribute out; zero and positive values
            // are written, so 0 is sent as a real limit.
            if (source.MaxFeatures >= 0)
            {
                sb.AppendFormat("maxFeatures=\"{0}\" ", source.MaxFeatures.ToString(formatInfo));
            }

            // The handle attribute ends the root start tag, so everything appended after this goes
            // into the element body.
            sb.AppendFormat("handle=\"{0}\" >", source.Handle);
            //Iterate the included featuretypes
            for (int i = 0; i < source.Layers.Count; i++)
            {
                // One Query element per layer, in list order; an empty layer list yields a root
                // with no queries.
                sb.Append(BuildFeatureTypeQueryXML(source, i));
            }
            sb.Append("</GetFeature>");
            
            return sb.ToString();
        }

        /// <summary>
        /// Builds a <code>GetFeatureWithLock</code> WFS query using the supplied <seealso cref="SourceWFS"/> object.
        /// </summary>
        /// <param name="source">Source object with all the necessary information to build the query.</param>
        /// <returns>A full xml query for using on a WFS service</returns>
        public static string BuildGetFeatureWithLock(SourceWFS source)
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // Same layout as BuildGetFeature with only the root element name differing, so
            // attribute handling has to be kept in step between the two.
            sb.Append("<GetFeatureWithLock xmlns=\"http://www.opengis.net/wfs\" ");
            sb.Append(source.Namespaces);
            sb.Append(" xmlns:ogc=\"http://www.opengis.net/ogc\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
            if (source.Format == GmlVersions.GML3_2) {
                sb.Append("xmlns:gml=\"http://www.opengis.net/gml/3.2\" ");
            } else {
                sb.Append("xmlns:gml=\"http://www.opengis.net/gml\" ");
            }
            sb.AppendFormat("service=\"WFS\" version=\"{0}\" ", source.Version);
            if (source.Version == "1.0.0") {
                 sb.AppendFormat("outputFormat=\"{0}\" ", source.Format.ToString());
            } else {
                 if (source.Format == GmlVersions.GML2) sb.Append("outputFormat=\"text/xml; subtype=gml/2.1.2\" ");
                 else if (source.Format == GmlVersions.GML3) sb.Append("outputFormat=\"text/xml; subtype=gml/3.1.1\" ");
                 else if (source.Format == GmlVersions.GML3_2) sb.Append("outputFormat=\"text/xml; subtype=gml/3.2.1\" ");
            }

            if (source.MaxFeatures >= 0)
            {
                sb.AppendFormat("maxFeatures=\"{0}\" ", source.MaxFeatures.ToString(formatInfo));
            }

            sb.AppendFormat("handle=\"{0}\" >", source.Handle);
            //Iterate the included featuretypes
            for (int i = 0; i < source.Layers.Count; i++)
            {
                sb.Append(BuildFeatureTypeQueryXML(source, i));
            }
            sb.Append("</GetFeatureWithLock>");

            return sb.ToString();
        }

        /// <summary>
        /// Builds a <code>GetFeatureRequest</code> request for a newer WFS
        /// using the supplied <seealso cref="SourceWFS"/> object.
        /// </summary>
        /// <param name="source">Source object with all the necessary information to build the query.</param>
        /// <returns>A full xml query for using on a WFS service</returns>
        public static string BuildGetFeatureRequest(SourceWFS source)
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // The root is in the wfs-g namespace, while WFS stays the default namespace for the
            // child Query elements.
            sb.Append("<wfs-g:GetFeatureRequest xmlns:wfs-g=\"http://www.opengis.net/wfs-g\" xmlns=\"http://www.opengis.net/wfs\" ");
            sb.Append(source.Namespaces);
            // Unlike the other two builders, gml is bound to the pre-3.2 namespace here even when
            // Format is GML3_2.
            sb.Append(" xmlns:ogc=\"http://www.opengis.net/ogc\" xmlns:gml=\"http://www.opengis.net/gml\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
            sb.AppendFormat("service=\"WFS\" version=\"{0}\" ", source.Version);
            if (source.Version == "1.0.0") {
                 sb.AppendFormat("outputFormat=\"{0}\" ", source.Format.ToString());
            } else {
                 if (source.Format == GmlVersions.GML2) sb.Append("outputFormat=\"text/xml; subtype=gml/2.1.2\" ");
                 else if (source.Format == GmlVersions.GML3) sb.Append("outputFormat=\"text/xml; subtype=gml/3.1.1\" ");
                 else if (source.Format == GmlVersions.GML3_2) sb.Append("outputFormat=\"text/xml; subtype=gml/3.2.1\" ");
            }

            if (source.MaxFeatures >= 0)
            {
                sb.AppendFormat("maxFeatures=\"{0}\" ", source.MaxFeatures.ToString(formatInfo));
            }

            sb.AppendFormat("handle=\"{0}\" >", source.Handle);
            //Iterate the included featuretypes
            for (int i = 0; i < source.Layers.Count; i++)
            {
                sb.Append(BuildFeatureTypeQueryXML(source, i));
            }
            sb.Append("</wfs-g:GetFeatureRequest>");

            return sb.ToString();
        }

        /// <summary>
        /// Builds a <code>Query</code> element for the selected FeatureType from a source object.
        /// </summary>
        /// <param name="source">A source object containing FeatureCollections</param>
        /// <param name="index">Index of the layer in the source's layer list.</param>
        /// <returns>The query element xml</returns>
        private static string BuildFeatureTypeQueryXML(SourceWFS source, int index)
        {
            // A null layer list or a negative index throws DraneVioException before any XML is
            // built.
            if (source.Layers == null || index < 0 || index > source.Layers.Count) {
                throw new ctools.DraneVioException("Illegal layer access");
            }
            WFSLayerType featureType = source.Layers[index];

            // The Query start tag is left open so srsName, the attribute annex and the chosen
            // filter branch can add to it; each branch below closes it.
            StringBuilder sb = new StringBuilder("<Query ");
            sb.AppendFormat("typeName=\"{0}\" ", featureType.Name);
            // BBox and its CRS may be unset, in which case no srsName is written.
            if (source.BBox != null && source.BBox.CRS != null &&
                !String.IsNullOrEmpty(source.BBox.CRS.GetSRS())) {
                sb.AppendFormat("srsName=\"{0}\" ", source.BBox.CRS.GetSRS());
            }
            // AttributeAnnex lands inside the Query start tag, so it must be attribute syntax.
            if (featureType.AttributeAnnex != null) {
                sb.Append(featureType.AttributeAnnex);
            }

            //Layer explicit filter has a priority
            string layerFilter = featureType.GetFilter(source.Format);
            // A layer-level filter wins: it is wrapped in ogc:Filter, and the source filter and
            // bounding box are ignored for this layer.
            if (!String.IsNullOrEmpty(layerFilter)) {
                sb.Append("><ogc:Filter>");
                sb.Append(layerFilter);
                sb.Append("</ogc:Filter>");
                sb.Append("</Query>");
            }
            else if (!String.IsNullOrEmpty(source.GetFilter()))
            {
                // Create a combined query with the filters
                bool hasBbFilter = source.UseBoundingBoxFilter &&
                    source.BBox != null;
                // GetFilter returns the string filter if it is non-empty, otherwise the structured
                // filter's XML. Trimming lets the prefix and suffix tests below find the tags
                // despite surrounding whitespace.
                string filterXml = source.GetFilter().Trim();
                string tagF = null;
                string tagE = null;
                // A caller-supplied string starting with a fes prefix keeps a FES 2.0 wrapper;
                // everything else, structured filters included, is rewrapped in ogc:Filter.
                if (source.StringFilter != null &&
                    filterXml.StartsWith("<fes:Filter")) {
                    tagF = "<fes:Filter xmlns:fes=\"http://www.opengis.net/fes/2.0\">";
                    tagE = "</fes:Filter>";
                } else {
                    tagF = "<ogc:Filter>";
                    tagE = "</ogc:Filter>";
                }
                // Strips one outer wrapper whose first tag mentions Filter, attributes included.
                // Example: for
                // <ogc:Filter><ogc:PropertyIsNull>…</ogc:PropertyIsNull></ogc:Filter>, fEnd is 11
                // and Filter is found at 5. The substring then runs from 12 up to the last '<',
                // leaving only the PropertyIsNull element.
                if (filterXml.EndsWith("Filter>")) {
                    int fEnd = filterXml.IndexOf('>');
                    if (fEnd > 6 &&
                        filterXml.IndexOf("Filter", 1,
                            fEnd, StringComparison.InvariantCulture) >= 0) {
                        int len = filterXml.LastIndexOf('<') - fEnd - 1;
                        filterXml = filterXml.Substring(fEnd + 1, len);
                    }
                }
                // Removes a further exact wrapper if one is still present. The length subtracts
                // the opening and closing tags together: 12 + 13 = 25 characters for ogc:Filter,
                // which is the opening tag length doubled plus one for the slash.
                if (filterXml.StartsWith("<ogc:Filter>") &&
                    filterXml.EndsWith("</ogc:Filter>")) {
                    filterXml = filterXml.Substring("<ogc:Filter>".Length,
                        filterXml.Length - "<ogc:Filter>".Length * 2 - 1);
                } else if (filterXml.StartsWith("<Filter>") &&
                    filterXml.EndsWith("</Filter>")) {
                    filterXml = filterXml.Substring("<Filter>".Length,
                        filterXml.Length - "<Filter>".Length * 2 - 1);
                } else if (filterXml.StartsWith("<fes:Filter>") && 
                    filterXml.EndsWith("</fes:Filter>")) {
                    filterXml = filterXml.Substring("<fes:Filter>".Length,
                        filterXml.Length - "<fes:Filter>".Length * 2 - 1);
                }

                // Closes the Query start tag and opens the wrapper chosen above.
                sb.Append(">");
                sb.Append(tagF);
                // With a bounding box in use, the user filter and the BBOX constraint become
                // siblings under ogc:And.
                if (hasBbFilter) {
                    sb.Append("<ogc:And>");
                }
                sb.Append(filterXml);
                if (hasBbFilter) {
                    // constrain with bounding box
                    if (source.Version == "1.0.0") {
                        // Predefined WFS syntax for everything
                        sb.Append("<ogc:BBOX>");
				        // For WFS 1.0.0 the BBOX targets the geometry property named by
				        // FilterProperty and is written directly as gml:Box.
				        sb.AppendFormat("<ogc:PropertyName>{0}</ogc:PropertyName>", source.FilterProperty);
                        // srsName is read from BBox.CRS without the null check used for the Query
                        // srsName, so this branch needs a CRS to be set.
                        sb.AppendFormat("<gml:Box srsName=\"{0}\">", source.BBox.CRS.GetSRS());
                        // Corners are written as minX,minY maxX,maxY, e.g. 10.5,60 11.25,61, with
                        // invariant-culture decimals.
                        sb.AppendFormat("<gml:coordinates>{0},{1} {2},{3}</gml:coordinates>",
                            source.BBox.MinX.ToString(formatInfo), source.BBox.MinY.ToString(formatInfo),
                            source.BBox.MaxX.ToString(formatInfo), source.BBox.MaxY.ToString(formatInfo));
                        sb.Append("</gml:Box></ogc:BBOX></ogc:And>");
                    } else {
                        // Create a spatial filter from the bounding box
                        cgeo.Envelope bbc = new cgeo.Envelope();
                        // Later versions build an Envelope from the box corners and CRS.
                        // SpatialFilter then emits it with BoundingBoxSpatialOperator, which is
                        // Within unless set.
                        bbc.AddCoord(source.BBox.MinX, source.BBox.MinY,
                            source.BBox.MaxX, source.BBox.MaxY);
                        bbc.CRS = source.BBox.CRS;
                        PropertyOperand operand = new PropertyOperand(source.FilterProperty);
                        SpatialFilter bbfilter = new SpatialFilter(operand, bbc,
                            source.BoundingBoxSpatialOperator);
                        // The spatial part is always rendered as GML3, whatever source.Format is.
                        sb.Append(bbfilter.GetXml(GmlVersions.GML3));
                        sb.Append("</ogc:And>");
                    }
                }
                sb.Append(tagE);
                sb.Append("</Query>");
            }
            else if (featureType.Filter != null)
            {
               // Reached only when there is neither a layer GetFilter result nor a source filter.
               // Filter is appended as is, and no ogc:Filter wrapper is added here.
               sb.Append(">");
               sb.Append(featureType.Filter);
               sb.Append("</Query>");
            }
            else if (source.UseBoundingBoxFilter && source.BBox != null)
            {
            // Bounding box alone: the same two encodings as in the combined case, wrapped directly
            // in ogc:Filter without ogc:And.
            if (source.Version == "1.0.0") {
                sb.Append("><ogc:Filter><ogc:BBOX>");
				sb.AppendFormat("<ogc:PropertyName>{0}</ogc:PropertyName>", source.FilterProperty);
                sb.AppendFormat("<gml:Box srsName=\"{0}\">", source.BBox.CRS.GetSRS());
                sb.AppendFormat("<gml:coordinates>{0},{1} {2},{3}</gml:coordinates>", 
                    source.BBox.MinX.ToString(formatInfo), source.BBox.MinY.ToString(formatInfo),
                    source.BBox.MaxX.ToString(formatInfo), source.BBox.MaxY.ToString(formatInfo));
                sb.Append("</gml:Box></ogc:BBOX></ogc:Filter>");
                sb.Append("</Query>");
              } else {
                sb.Append("><ogc:Filter>");
                // Create a spatial filter from the bounding box
                cgeo.Envelope bbc = new cgeo.Envelope();
                bbc.AddCoord(source.BBox.MinX, source.BBox.MinY,
                    source.BBox.MaxX, source.BBox.MaxY);
                bbc.CRS = source.BBox.CRS;
                PropertyOperand operand = new PropertyOperand(source.FilterProperty);
                SpatialFilter bbfilter = new SpatialFilter(operand, bbc,
                    source.BoundingBoxSpatialOperator);
                sb.Append(bbfilter.GetXml(GmlVersions.GML3));
                sb.Append("</ogc:Filter></Query>");
              }
            }
            else
            {
                // No filter of any kind, so the Query element is self-closed and the layer is
                // requested without constraint.
                sb.Append(" />");
            }

            // QueryAnnex goes after the closed Query, so it is repeated as a sibling of every
            // layer's Query inside the root.
            if (source.QueryAnnex != null && source.QueryAnnex.Length > 0)
            {
               sb.Append(source.QueryAnnex);
            }
                        
            return sb.ToString();
        }

        /// <summary>
        /// Builds a "default" DescribeFeatureType request, which requests for
        /// GML version 3.1.1 or 1.0.0 (in case of WFS 1.0.0) output.
        /// If you need custom output format, use the <see cref="BuildDescribeFeatureType(SourceWFS, String)"/> which accepts
        /// an extra output format parameter.
        /// </summary>
        /// <param name="source">Source instance for the WFS layers.</param>
        /// <returns>An xml string for POSTing.</returns>
        public static string BuildDescribeFeatureType(SourceWFS source)
        {
            // Null means no outputFormat attribute, which is what WFS 1.0.0 gets. Other versions
            // get XMLSCHEMA for GML2 and the GML 3.1.1 subtype for any other format, GML3_2
            // included.
            string outputFormat = null;
            if (source.Version != "1.0.0") {
                if (source.Format == GmlVersions.GML2) {
                    outputFormat = "XMLSCHEMA";
                } else {
                    outputFormat = "text/xml; subtype=gml/3.1.1";
                }
            }
            // Note! For WFS 1.0.0 this should be null of outputFormat = "XMLSCHEMA"!
            // Response is the same with either one always GML2 content I guess,
            // and the output format parameter doesn't exist in 1.0.0.
            return BuildDescribeFeatureType(source, outputFormat); 
        }

        /// <summary>
        /// Writes the DescribeFeatureType body. An empty or null outputFormat omits the attribute,
        /// and each layer name becomes one TypeName element in list order.
        /// </summary>
        public static string BuildDescribeFeatureType(SourceWFS source, string outputFormat)
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<DescribeFeatureType ");
            sb.Append(source.Namespaces);
            sb.Append(" xmlns=\"http://www.opengis.net/wfs\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
            
            if (String.IsNullOrEmpty(outputFormat)) {
                sb.AppendFormat("service=\"WFS\" version=\"{0}\">", source.Version);
            } else {
                sb.AppendFormat("service=\"WFS\" version=\"{0}\" outputFormat=\"{1}\">",
                    source.Version, outputFormat);
            }

            for (int i = 0; i < source.Layers.Count; i++)
            {
                sb.AppendFormat("<TypeName>{0}</TypeName>", source.Layers[i].Name);
            }
            sb.Append("</DescribeFeatureType>");

            return sb.ToString();
        }

        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator. A comma-decimal culture would turn
        /// 10.5 into 10,5 and break the comma-separated gml:coordinates pairs.
        /// </summary>
        private static System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
    }
}
