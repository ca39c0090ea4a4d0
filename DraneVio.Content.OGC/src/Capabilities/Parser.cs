/*
 * Reads an OGC capabilities XML document (WMS, WFS, WCS, WMTS or CSW) forward-only through one
 * XmlTextReader and fills a DataOGCCapabilities instance with service metadata, request endpoints,
 * filter support and layer items. Parse walks the top-level elements and hands the same reader to
 * a section method chosen by the lowercased local name. Each section method reads forward until
 * its own end tag and then returns, so the caller's loop resumes right after that section. Deeper
 * helpers for layers, styles, bounding boxes and tile matrices follow the same read-until-end-tag
 * pattern. The root element sets the service type that later sections branch on, and WMTS tile
 * matrix sets gathered in a per-thread dictionary are attached to the layers only when the
 * Contents section closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DraneVio;
using System.Collections.Specialized;

namespace DraneVio.Content.OGC.Capabilities
{
    /// <summary>
    /// Besides the invariant number format, the tile matrix set dictionary is the only field, so
    /// apart from the DataOGCCapabilities argument it is the only data carried between the methods.
    /// Each section method takes the reader positioned on the start tag of the element it handles.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Invariant number format used for the double and most int parses, so a value like "0.5"
        /// reads as one half whatever the current culture's decimal separator is. The integer
        /// parses of tile limits, tile sizes and matrix sizes further down do not pass it and use
        /// the current culture.
        /// </summary>
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>
        /// Tile matrix sets are keyed by identifier. Each call to Parse starts a new dictionary on
        /// the calling thread, so a set parsed from one document is not visible to other documents,
        /// and the last set read under an identifier replaces any earlier one.
        /// </summary>
        [ThreadStatic]
        static Dictionary<string, DraneVio.Content.OGC.WMTS.TileMatrixSet> tileMatrixSets = new Dictionary<string, DraneVio.Content.OGC.WMTS.TileMatrixSet>();

        /// <summary>
        /// Parses the capabilities file retrieved with a WMS, WFS, WCS or WMTS request
        /// </summary>
        /// <param name="stream">Stream to xml capabilities file</param>
        /// <param name="data">Instance of DataOGCCapabilities where parsed data will go</param>
        public static void Parse(Stream stream, DataOGCCapabilities data)
        {
            // The reader is built directly on the caller's stream and is neither closed nor
            // disposed here, so the stream remains the caller's to close. The same reader instance
            // is passed to every helper below, and all of them share its single forward position.
            XmlTextReader reader = new XmlTextReader(stream);
            // Replaces the thread's dictionary at the start of each parse. Besides dropping sets
            // from an earlier document, this matters because a ThreadStatic field initializer runs
            // only on the first thread that touches the class; on any other thread the field
            // starts as null and ParseTileMatrixSet would fail without this assignment.
            tileMatrixSets = new Dictionary<string, DraneVio.Content.OGC.WMTS.TileMatrixSet>();
            // With no resolver the reader does not try to load external resources the document
            // refers to, such as a DTD, so reading stays within the given stream.
            reader.XmlResolver = null;
            // Set when a ServiceException start tag is met; the first text node read after it is
            // written to MessagesLog and the flag is cleared, so a service exception with several
            // text nodes logs only the first.
            bool expectServiceException = false;
            // Top-level loop. Elements not listed in the switch fall through to default without
            // being skipped, so their children are still visited here; that is how the root
            // element's children, such as Service or Capability, are reached after the root case
            // reads only its attributes.
            while (reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Matching uses the lowercased local name, so prefixes and case are ignored:
                    // wms:Capability, Capability and CAPABILITY all select the same case.
                    string element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        // The plain Service element and the OWS-style ServiceIdentification share
                        // one reader because ParseService accepts either name as its closing tag.
                        case "service":
                        case "serviceidentification":
                            ParseService(reader, data);
                            break;
                        case "serviceprovider":
                            ParseServiceProvider( reader, data);
                            break;
                        case "contents":
                            ParseContents(reader,data);
                            break;
                        case "capability":
                            ParseCapability(reader, data);
                            break;
                        case "featuretypelist":
                            ParseFeatureTypeList(reader, data);
                            break;
                        case "contentmetadata":
                            ParseContentMetadata(reader, data);
                            break;
                        case "operationsmetadata":
                            ParseOperationsMetadata(reader, data);
                            break;
                        case "filter_capabilities":
                            ParseFilterCapabilities(reader, data);
                            break;
                        // Root elements of the service-specific forms carry the service type in
                        // their name; only the version attribute is read, and Version becomes null
                        // when it is absent, since GetAttribute returns null for a missing
                        // attribute.
                        case "wmt_ms_capabilities":
                        case "wms_capabilities":
                            data.Version = reader.GetAttribute("version");
                            data.ServiceType = OGCServiceTypes.WMS;
                            break;
                        case "wfs_capabilities":
                            data.Version = reader.GetAttribute("version");
                            data.ServiceType = OGCServiceTypes.WFS;
                            break;
                        case "wcs_capabilities":
                            data.Version = reader.GetAttribute("version");
                            data.ServiceType = OGCServiceTypes.WCS;
                            break;
                        // A generic Capabilities root names no service, so the type is taken from
                        // the namespace URI: for a namespace whose path contains /wmts, IndexOf
                        // finds it at a positive position and WMTS is chosen. The test is greater
                        // than zero, so a match at position 0 does not count, and when no pattern
                        // matches ServiceType keeps its prior value. The /wms test cannot catch a
                        // /wmts namespace, because the two differ at their fourth character.
                        case "capabilities":
                            if (reader.NamespaceURI.IndexOf("/wms") > 0)
                                data.ServiceType = OGCServiceTypes.WMS;
                            else if (reader.NamespaceURI.IndexOf("/wmts") > 0)
                                data.ServiceType = OGCServiceTypes.WMTS;
                            else if (reader.NamespaceURI.IndexOf("/wfs") > 0)
                                data.ServiceType = OGCServiceTypes.WFS;
                            else if (reader.NamespaceURI.IndexOf("/wcs") > 0)
                                data.ServiceType = OGCServiceTypes.WCS;
                            else if (reader.NamespaceURI.IndexOf("/csw")>0)
                                data.ServiceType = OGCServiceTypes.CSW;

                            data.Version = reader.GetAttribute("version");
                            break;
                        case "serviceexception":
                            expectServiceException = true;
                            break;
                        default:
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    // Only the first text node read after a ServiceException start tag is logged;
                    // any other text reached by this loop is ignored.
                    if (expectServiceException)
                    {
                        MessagesLog.Add(reader.Value);
                        expectServiceException = false;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // The error is raised at the end tag of the report, not at its start, so every
                    // ServiceException message inside it has already been logged by the time the
                    // exception is thrown.
                    if (reader.LocalName.ToLower() == "serviceexceptionreport")
                        throw new DraneVioException("Service returned an XML error");
                }
            }
        }

        /// <summary>
        /// Copies service metadata into data.Info. The element variable remembers the last start
        /// tag so that each text node is assigned by its enclosing element; it is set to null at
        /// every end tag so text following a closing tag is not taken for the previous element's
        /// value. Later occurrences overwrite earlier ones, so if Title appears twice the second
        /// wins.
        /// </summary>
        private static void ParseService(XmlTextReader reader, DataOGCCapabilities data)
        {
            // A self-closing Service element has no end tag; without this return the loop would
            // read on through the following sections looking for one.
            if (reader.IsEmptyElement) return;

            string element = "service";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "onlineresource":
                            // The address is taken from the XLink href attribute; an
                            // OnlineResource without it sets WebAddress to null.
                            data.Info.WebAddress = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                            break;
                        case "keywords":
                        case "keywordlist":
                            // ParseKeywords reads through the keyword list's own end tag, so the
                            // loop here resumes after it and Keyword children are never seen by
                            // this method.
                            data.Info.Keywords = ParseKeywords(reader);                           
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "abstract":
                            data.Info.Abstract = reader.Value;
                            break;
                        case "name":
                            data.Info.Name = reader.Value;
                            break;
                        // Label and Title both write Info.Title, so whichever is read last is
                        // kept; AccessConstraints text goes to Info.Comments.
                        case "label":
                        case "title":
                            data.Info.Title = reader.Value;
                            break;
                        case "fees":
                            data.Info.Fees = reader.Value;
                            break;
                        case "accessconstraints":
                            data.Info.Comments = reader.Value;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Both closing names end the section, matching the two element names Parse
                    // routes here; any other end tag only clears element.
                    if (reader.LocalName.ToLower() == "service" || reader.LocalName.ToLower() == "serviceidentification")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Fills contact details into data.Info and its Address. ProviderName text becomes Company,
        /// IndividualName becomes Name only when Name is still null or empty, and the address parts
        /// go to Address fields. Because Name is checked at the moment the text is read, a Service
        /// section read earlier keeps its Name, while a Name read later in a Service section
        /// overwrites the individual's name.
        /// </summary>
        private static void ParseServiceProvider(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "serviceprovider";

            // An existing Address object is reused and only the fields found here are overwritten;
            // a new one is created only when none exists, so the field assignments below never
            // meet a null Address.
            if (data.Info.Address == null)
                data.Info.Address = new Address();

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    // ProviderSite carries its link as an XLink href attribute rather than text,
                    // so it is handled at the start tag and replaces any WebAddress set before it.
                    if (element == "providersite")
                        data.Info.WebAddress = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "providername":
                            data.Info.Company = reader.Value;
                            break;
                        case "individualname":
                            if (String.IsNullOrEmpty(data.Info.Name))
                                data.Info.Name = reader.Value;
                            break;
                        case "deliverypoint":
                            data.Info.Address.Street = reader.Value;
                            break;
                        case "city":
                            data.Info.Address.City = reader.Value;
                            break;
                        case "administrativearea":
                            data.Info.Address.County = reader.Value; // not exactly
                            break;
                        case "postalcode":
                            data.Info.Address.ZipCode = reader.Value;
                            break;
                        case "country":
                            data.Info.Address.Country = reader.Value;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the ServiceProvider end tag ends the method; end tags of nested contact
                    // and address groups just clear element.
                    if (reader.LocalName.ToLower() == "serviceprovider")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Returns keywords as one string in either of two forms. Text placed directly in Keywords
        /// or KeywordList is returned as it stands, while each Keyword child is appended wrapped in
        /// double quotes and followed by a space: Keyword children roads and rivers give "roads"
        /// "rivers" with a trailing space. An empty list element returns the empty string, and null
        /// is returned only when the document ends before the closing tag.
        /// </summary>
        private static string ParseKeywords(XmlTextReader reader)
        {
            // keywords starts empty so the appends below have a string to extend, and a list with
            // no text returns "" rather than null.
            string element = "keywordlist", keywords = "";
            if (reader.IsEmptyElement) return keywords;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "keywords":
                        case "keywordlist":
                            // Direct text replaces whatever was collected so far, so in a list
                            // mixing plain text with Keyword children, text that comes after the
                            // children discards them.
                            keywords = reader.Value;
                            break;
                        case "keyword":
                            keywords += "\"" + reader.Value + "\" ";
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // The closing tag is compared by lowercased local name, so both the Keywords
                    // and KeywordList spellings end the list, whichever one started it.
                    element = reader.LocalName.ToLower();
                    if (element == "keywordlist" || element == "keywords")
                        return keywords;
                    element = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the OWS OperationsMetadata section; each Operation child is handed to
        /// ParseOperation, which adds one RequestItem per operation to data.RequestItems. Other
        /// children of the section are walked by this loop and ignored.
        /// </summary>
        private static void ParseOperationsMetadata(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "operationsmetadata";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "operation":
                            ParseOperation(reader, data);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "operationsmetadata")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads the Contents section. Layers are read with the WMS or WMTS layer reader according
        /// to data.ServiceType, CoverageSummary elements become WCS layer items, and TileMatrixSet
        /// elements are stored in the thread's dictionary. The counter i is passed by reference
        /// through every nested reader, so ids stay unique across all layers and coverages of the
        /// section: two top-level layers with one child each get ids 0, 1, 2, 3 in document order.
        /// </summary>
        private static void ParseContents(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "contents";
            int i = 0; // to keep track of current layer
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        // A Layer under a service type other than WMS or WMTS is not read as a
                        // layer; the loop then walks its children like any other unknown element.
                        case "layer":
                            if ( data.ServiceType == OGCServiceTypes.WMS)
                                ParseLayerWMS(reader, data, null, ref i);
                            else if (data.ServiceType == OGCServiceTypes.WMTS)
                                ParseLayerWMTS(reader, data, null, ref i);
                            break;
                        case "coveragesummary":
                            ParseCoverageSummary(reader, data, null, ref i);
                            break;
                        // Only a TileMatrixSet met directly by this loop is stored as a set; a
                        // TileMatrixSet inside a WMTS layer is consumed by the layer reader and
                        // never reaches this case.
                        case "tilematrixset":
                            ParseTileMatrixSet(reader);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "contents")
                    {
                        // Every WMTS layer item receives a reference to the same dictionary,
                        // holding all sets of the document, including those declared after the
                        // layers. The foreach casts each entry to LayerItemWMTS, so at this point
                        // data.LayerItems must hold only WMTS layer items or the cast throws.
                        if (data.ServiceType == OGCServiceTypes.WMTS) // update LayerItemWMTS
                        {
                            foreach(LayerItemWMTS layerItem in data.LayerItems){
                                layerItem.TileMatrixSetList = tileMatrixSets;
                            }
                        }
                        return;
                    }
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads the WMS Capability section: request endpoints, user-defined symbolization flags,
        /// vendor-specific content and the layer tree. Layer ids restart at 0 for this section,
        /// independent of the counter used in Contents.
        /// </summary>
        private static void ParseCapability(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "capability";
            int i = 0; // to keep track of current layer
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "vendorspecificcapabilities":
                            // ReadOuterXml returns the whole element, children included, as markup
                            // text and moves the reader to the node after its end tag, so its
                            // children are never seen by this loop.
                            data.VendorSpecificCapabilities = reader.ReadOuterXml();
                            break;
                        case "userdefinedsymbolization":
                            // Only the attributes are read and the reader does not move, so any
                            // children of the element are walked by this loop and ignored.
                            ParseUserDefinedSymbolization(reader, data);
                            break;
                        case "request":
                            ParseRequest(reader, data);
                            break;
                        case "layer":
                            ParseLayerWMS(reader, data, null, ref i);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "capability")
                        return;
                    element = null;
                }
            }
        }
        #region FILTER CAPABILITIES

        /// <summary>
        /// Reads the filter capabilities into a new FilteringCapabilities object, replacing any
        /// object from an earlier Filter_Capabilities element. The four sub-readers write into
        /// data.Filtering, so they depend on this assignment; they are reached only through this
        /// method, so it always runs before them. Sub-element names are accepted in both the
        /// underscored and the joined spelling.
        /// </summary>
        private static void ParseFilterCapabilities(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "filter_capabilities";
            data.Filtering = new Filtering.FilteringCapabilities();
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "spatial_capabilities":
                            ParseSpatialFilterCapabilities(reader, data);
                            break;
                        case "scalar_capabilities":
                            ParseScalarFilterCapabilities(reader, data);
                            break;
                        case "id_capabilities":
                            ParseIdFilterCapabilities(reader, data);
                            break;
                        case "temporal_capabilities":
                            ParseTemporalFilterCapabilities(reader, data);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "filter_capabilities")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads temporal operands and operators through the two helpers below. The method returns
        /// at the Temporal_Capabilities end tag; other end tags only clear element.
        /// </summary>
        private static void ParseTemporalFilterCapabilities(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "temporal_capabilities";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "temporal_operands":
                        case "temporaloperands":
                            ParseTemporalOperands(reader, data);
                            break;
                        case "temporal_operators":
                        case "temporaloperators":
                            ParseTemporalOperators(reader, data);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "temporal_capabilities")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads spatial support: geometry operand names go to GeometryOperands.Operands and
        /// operator names to SpatialOperators.Operators, through two helpers that each stop at
        /// their own end tag.
        /// </summary>
        private static void ParseSpatialFilterCapabilities(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "spatial_capabilities";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "geometry_operands":
                        case "geometryoperands":

                            ParseGeometryOperands(reader, data);

                            break;
                        case "spatial_operators":
                        case "spatialoperators":
                            ParseSpatialOperators(reader, data);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "spatial_capabilities")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads scalar support. The presence of a logical operators element alone sets
        /// SupportsLogical; its content is not read, so an empty element counts the same as a full
        /// one. Comparison and arithmetic operators go to their own helpers.
        /// </summary>
        private static void ParseScalarFilterCapabilities(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "scalar_capabilities";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "logical_operators":
                        case "logicaloperators":
                            data.Filtering.ScalarFiltering.SupportsLogical = true;
                            break;
                        case "comparison_operators":
                        case "comparisonoperators":
                            ParseComparisonOperators(reader, data);
                            break;
                        case "arithmetic_operators":
                        case "arithmeticoperators":
                            ParseArithmeticOperators(reader, data);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "scalar_capabilities")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Id filter support is recorded by the mere presence of child elements: an FID element
        /// sets SupportsFid and an EID element sets SupportsGmlObjectId. Their attributes and
        /// content are not read.
        /// </summary>
        private static void ParseIdFilterCapabilities(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "id_capabilities";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        case "fid":
                            data.Filtering.IdFiltering.SupportsFid = true;
                            break;
                        case "eid":
                            data.Filtering.IdFiltering.SupportsGmlObjectId = true;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "id_capabilities")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads arithmetic operators: a simple arithmetic element sets SupportsSimpleArithmetic,
        /// and a Functions element hands over to ParseScalarFunctions, which reads through its end
        /// tag and appends one FunctionFiltering per function name.
        /// </summary>
        private static void ParseArithmeticOperators(XmlTextReader reader, DataOGCCapabilities data)
        {
            string element = string.Empty;
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "simple_arithmetic":
                        case "simplearithmetic":
                            data.Filtering.ScalarFiltering.ArithmeticOperators.SupportsSimpleArithmetic = true;                            
                            break;
                        case "functions":
                            ParseScalarFunctions(reader, data);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "arithmetic_operators" || reader.LocalName.ToLower() == "arithmeticoperators")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Collects comparison operator names in two encodings. In one, each operator is its own
        /// element and its local name is added, so an empty LessThan element adds "LessThan". In
        /// the other, ComparisonOperator wrapper elements are skipped and their text is added, so
        /// wrappers containing LessThan and Between add "LessThan" and "Between". Names keep their
        /// original case, and a repeated name is added again.
        /// </summary>
        private static void ParseComparisonOperators(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The wrapper test ignores case through the invariant culture, so
                    // ComparisonOperator in any capitalization is skipped rather than added as an
                    // operator name.
                    if (String.Compare(reader.LocalName, "comparisonoperator", true, CultureInfo.InvariantCulture) == 0) continue;

                    data.Filtering.ScalarFiltering.ComparisonFiltering.Operators.Add(reader.LocalName);
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    data.Filtering.ScalarFiltering.ComparisonFiltering.Operators.Add(reader.Value);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "comparison_operators" || reader.LocalName.ToLower() == "comparisonoperators")
                        return;                    
                }
            }
        }

        /// <summary>
        /// Turns each function name in a Functions list into a FunctionFiltering. nArgs is read
        /// from the attribute of a Function_Name or FunctionName start tag and kept for the text
        /// node that follows: an element with nArgs="2" and text min yields
        /// FunctionFiltering("min", 2). Any text node inside the list uses the most recent count,
        /// which is 0 before the first name element.
        /// </summary>
        private static void ParseScalarFunctions(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "functions";
            int nArgs = 0;
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    if (element == "function_name" || element == "functionname")
                    {
                       // int.Parse throws ArgumentNullException when the nArgs attribute is absent
                       // and FormatException for a non-numeric value; neither is caught here or in
                       // Parse, so either propagates to Parse's caller.
                       nArgs = int.Parse(reader.GetAttribute("nArgs"),nfi);
                    }
                    
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    DraneVio.Content.OGC.Capabilities.Filtering.FunctionFiltering fFilter = new Filtering.FunctionFiltering(reader.Value, nArgs);
                    data.Filtering.ScalarFiltering.ArithmeticOperators.Functions.Add(fFilter);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "functions")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Collects geometry operand names in the same two encodings as comparison operators:
        /// either each operand is an element named after it, or GeometryOperand wrappers, skipped
        /// case-insensitively, hold the name as text. Text such as gml:Point is added with its
        /// prefix.
        /// </summary>
        private static void ParseGeometryOperands(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (string.Compare(reader.LocalName, "geometryoperand", true, CultureInfo.InvariantCulture) == 0) continue;

                    data.Filtering.SpatialFiltering.GeometryOperands.Operands.Add(reader.LocalName);
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    data.Filtering.SpatialFiltering.GeometryOperands.Operands.Add(reader.Value);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "geometry_operands" || reader.LocalName.ToLower() == "geometryoperands")
                        return;                    
                }
            }
        }

        /// <summary>
        /// Collects spatial operator names. Every start tag inside the list adds one entry: the
        /// value of its name attribute when the element has any attributes, otherwise its local
        /// name. So a SpatialOperator element with name="BBOX" adds "BBOX", and an empty BBOX
        /// element without attributes adds "BBOX" as well.
        /// </summary>
        private static void ParseSpatialOperators(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string operatorName = reader.LocalName;

                    if (reader.HasAttributes)
                        operatorName = reader.GetAttribute("name");

                    data.Filtering.SpatialFiltering.SpatialOperators.Operators.Add(operatorName);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "spatial_operators" || reader.LocalName.ToLower() == "spatialoperators")
                        return;                    
                }
            }
        }

        /// <summary>
        /// Collects temporal operand names into TemporalOperators.Operands from element names, name
        /// attributes or text, in the same way as the spatial and comparison readers, skipping
        /// TemporalOperands start tags. Returns at either spelling of the operands end tag.
        /// </summary>
        private static void ParseTemporalOperands(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (string.Compare(reader.LocalName, "temporaloperands", true, CultureInfo.InvariantCulture) == 0) continue;

                    string operandName = reader.LocalName;

                    if (reader.HasAttributes)
                        operandName = reader.GetAttribute("name");

                    data.Filtering.TemporalFiltering.TemporalOperators.Operands.Add(operandName);
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    data.Filtering.TemporalFiltering.TemporalOperators.Operands.Add(reader.Value);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "temporaloperands" || reader.LocalName.ToLower() == "temporal_operands")
                        return;                    
                }
            }
        }

        /// <summary>
        /// Collects temporal operator names: each start tag inside the list adds its name attribute
        /// when it has attributes, otherwise its local name. Text content is not read.
        /// </summary>
        private static void ParseTemporalOperators(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string operatorName = reader.LocalName;

                    if (reader.HasAttributes)
                        operatorName = reader.GetAttribute("name");

                    data.Filtering.TemporalFiltering.TemporalOperators.Operators.Add(operatorName);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "temporal_operators" || reader.LocalName.ToLower() == "temporaloperators")
                        return;                    
                }
            }
        }
        #endregion
        /// <summary>
        /// Each flag is true only when its attribute is exactly "1"; a missing attribute or a value
        /// such as "true" gives false.
        /// </summary>
        private static void ParseUserDefinedSymbolization(XmlTextReader reader, DataOGCCapabilities data)
        {
            data.SupportSLD = (reader.GetAttribute("SupportSLD") == "1");
            data.UserLayer = (reader.GetAttribute("UserLayer") == "1");
            data.UserStyle = (reader.GetAttribute("UserStyle") == "1");
            data.RemoteWFS = (reader.GetAttribute("RemoteWFS") == "1");
        }

        /// <summary>
        /// Treats every start tag met here inside Request as one operation, named by the element's
        /// local name. ParseRequestItem reads through that operation's end tag, so the next start
        /// tag seen here is the next operation: GetMap followed by GetFeatureInfo gives two
        /// RequestItems with those names, in document order.
        /// </summary>
        private static void ParseRequest(XmlTextReader reader, DataOGCCapabilities data)
        {
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    data.RequestItems.Add(ParseRequestItem(reader, reader.LocalName));
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "request")
                        return;
                }
            }
        }

        /// <summary>
        /// Builds one RequestItem from an OWS Operation element, taking its name from the name
        /// attribute and its endpoints from each DCP child. The item is added to data.RequestItems
        /// only when the Operation end tag is reached, so a document that ends inside an operation
        /// adds nothing for it.
        /// </summary>
        private static void ParseOperation(XmlTextReader reader, DataOGCCapabilities data)
        {
            RequestItem item = new RequestItem();
            item.Name = reader.GetAttribute("name");

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName.ToLower() == "dcp")
                    {
                        ParseDCP2Item(reader, item);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "operation")
                    {
                        data.RequestItems.Add(item);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one request element whose local name is requestName, until the end tag with the
        /// same name ignoring case. DCPType children give endpoints, ResultFormat children give
        /// format names, and each Format element adds its text or child names to item.Formats.
        /// Returns null only when the document ends first.
        /// </summary>
        private static RequestItem ParseRequestItem(XmlTextReader reader, string requestName)
        {
            string element = requestName.ToLower();
            RequestItem item = new RequestItem();
            item.Name = requestName;
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "dcptype":
                            ParseDCPItem(reader, item);
                            break;
                        case "resultformat":
                            ParseResultFormat(reader, item);
                            break;
                        case "format":
                            ParseFormat(reader, item);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Comparing against requestName rather than a fixed tag lets one method serve
                    // every operation name found under Request.
                    if (reader.LocalName.ToLower() == requestName.ToLower())
                        return item;
                    element = null;
                }
            }
            return null;
        }
        //WMTS - WMS - WFS - WCS
        private static void ParseDCPItem(XmlTextReader reader, RequestItem item)
        {
            string element = "dcptype";
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Both values are reset at every start tag, so a Post element without an
                    // address never reuses the Get address from an earlier element.
                    string address = null, dcpType = null;
                    string thisElement = reader.LocalName.ToLower();
                    if (thisElement != "onlineresource")  //avoid overwriting the parent tag
                        element = thisElement;

                    switch (element)
                    {
                        case "get":
                            if (thisElement == "onlineresource")
                            {
                                address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                            }
                            else
                                address = reader.GetAttribute("onlineResource");

                            dcpType = "Get";
                            break;
                        case "post":

                            if (thisElement == "onlineresource")
                            {
                                address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                            }
                            else
                                address = reader.GetAttribute("onlineResource");

                            dcpType = "Post";
                            break;
                    }
                    // An endpoint is registered only when both a method and a non-empty address
                    // were found; HTTP, Get and Post start tags themselves register nothing in the
                    // child layout.
                    if (!string.IsNullOrEmpty(dcpType) && !string.IsNullOrEmpty(address))
                    {
                        // get to next item
                        reader.Read();
                        reader.MoveToContent();

                        // Looks one node ahead for a Constraint. When it holds AllowedValues, each
                        // Value text is appended to the method after a slash, so a Post with
                        // allowed values A and B is registered as "Post/A/B".
                        if (reader.LocalName.ToLower() == "constraint")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            if (reader.LocalName.ToLower() == "allowedvalues")
                            {                                
                                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName.ToLower() == "allowedvalues"))
                                {
                                    reader.MoveToContent();                                    
                                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToLower() == "value")
                                    {
                                        // Value content is read by stepping onto its text node and
                                        // then onto its end tag, so the loop's next Read moves on
                                        // to the following Value or to the AllowedValues end tag.
                                        reader.Read();
                                        dcpType += "/" + reader.Value;
                                        reader.Read();
                                    }
                                }
                            }
                            reader.Read();
                        }
                        item.SetDCPOnlineResource("HTTP", dcpType, address);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "dcptype")
                        return;
                    element = null;
                }
            }
        }
        // WFS
        private static void ParseDCP2Item(XmlTextReader reader, RequestItem item)
        {
            string element = "dcp";
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string address = null, dcpType = null;
                    string thisElement = reader.LocalName.ToLower();
                    if (thisElement != "onlineresource")  //avoid overwriting the parent tag
                        element = thisElement;

                    switch (element)
                    {
                        case "get":                           
                                address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");                            
                            dcpType = "Get";
                            break;
                        case "post":
                            address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");                            
                            dcpType = "Post";
                            break;
                    }
                    // A Get or Post without an href registers nothing; otherwise
                    // SetDCPOnlineResource receives protocol "HTTP", the method with any allowed
                    // values appended, and the address.
                    if (!string.IsNullOrEmpty(dcpType) && !string.IsNullOrEmpty(address))
                    {
                        // get to next item
                        if (reader.IsEmptyElement == false)
                        {
                            reader.Read();
                            reader.MoveToContent();

                            if (reader.LocalName.ToLower() == "constraint")
                            {
                                reader.Read();
                                reader.MoveToContent();
                                if (reader.LocalName.ToLower() == "allowedvalues")
                                {
                                    while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName.ToLower() == "allowedvalues") && reader.Read())
                                    {
                                        reader.MoveToContent();
                                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToLower() == "value")
                                        {
                                            reader.Read();
                                            dcpType += "/" + reader.Value;
                                            reader.Read();
                                        }
                                    }
                                }
                            }
                        }
                        item.SetDCPOnlineResource("HTTP", dcpType, address);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the DCP end tag ends the method; the HTTP, Get and Post end tags inside
                    // just clear element.
                    if (reader.LocalName.ToLower() == "dcp")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Adds the local name of every element inside ResultFormat as a format, so an empty GML2
        /// element inside it adds "GML2". Text is not read.
        /// </summary>
        private static void ParseResultFormat(XmlTextReader reader, RequestItem item)
        {
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    item.Formats.Add(reader.LocalName);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "resultformat")
                        return;
                }
            }
        }

        /// <summary>
        /// Adds both kinds of format content: text, as in Format image/png adding "image/png", and
        /// child element names, as in empty PNG and JPEG elements adding "PNG" and "JPEG". Returns
        /// at the first Format end tag, so each Format element needs its own call.
        /// </summary>
        private static void ParseFormat(XmlTextReader reader, RequestItem item)
        {
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Text) item.Formats.Add(reader.Value);
                if (reader.NodeType == XmlNodeType.Element)
                {
                    item.Formats.Add(reader.LocalName);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "format")
                        return;
                }
            }
        }

        /// <summary>
        /// Reads a WFS FeatureTypeList into LayerItemWFS items. A list-level Operations element
        /// fills commonOps, which is copied into each feature type read after it; feature types
        /// before it get no shared operations. Layer ids count from 0 in document order, separately
        /// from the WMS and Contents counters.
        /// </summary>
        private static void ParseFeatureTypeList(XmlTextReader reader, DataOGCCapabilities data)
        {
            string element = "featuretypelist";
            // Remains null until a list-level Operations element is read; ParseFeatureType treats
            // null as no shared operations.
            StringCollection commonOps = null;
            LayerItemWFS layerItem;
            int layerID = 0;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    reader.MoveToContent();
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "operations":
                            commonOps = new StringCollection();
                            ParseWFSOperations(reader, commonOps, null);
                            break;
                        case "featuretype":
                            layerItem = ParseFeatureType(reader, commonOps);
                            layerItem.Id = layerID++;
                            if (layerItem != null)
                            {                                
                                data.LayerItems.Add(layerItem);
                            }
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "featuretypelist")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Collects operation names either into the given collection, when item is null, or into
        /// the layer through AddOperation. Both element names, such as empty Query and Insert
        /// elements, and Operation wrappers holding text are accepted; the wrappers themselves are
        /// skipped. Names stored in the collection are lowercased, and text is trimmed, while names
        /// passed to AddOperation keep their case.
        /// </summary>
        private static void ParseWFSOperations(XmlTextReader reader, StringCollection operations, LayerItemWFS item)
        {
            // A self-closing Operations element has no end tag, so returning here stops the loop
            // from consuming the following elements while looking for one.
            if (reader.IsEmptyElement) return;
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToLower() != "operation")
                {
                    if (item == null)
                        operations.Add(reader.LocalName.ToLower());
                    else
                        item.AddOperation(reader.LocalName);
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    if (item == null)
                        operations.Add(reader.Value.Trim().ToLower());
                    else
                        item.AddOperation(reader.Value.Trim());
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "operations")
                        return;
                }
            }
        }

        /// <summary>
        /// Builds a LayerItemWFS from one FeatureType element. The namespace comes first from the
        /// element's first xmlns: attribute and can later be replaced from the prefix of the Name.
        /// Operations start as a copy of the list-level ones and are extended by the feature type's
        /// own Operations element. Returns null only when the document ends before the FeatureType
        /// end tag.
        /// </summary>
        private static LayerItemWFS ParseFeatureType(XmlTextReader reader, StringCollection globalOperations)
        {
            LayerItemWFS layer = new LayerItemWFS();
            string element = "featuretype";
            string crs = "";

            // MoveToNextAttribute walks the start tag's attributes; at the first one whose name
            // contains "xmlns:" the namespace is stored in the form xmlns:ns="URI" and the scan
            // stops. The reader is left on that attribute, and the next Read continues with the
            // element's following node.
            while (reader.MoveToNextAttribute())
            {
                // Namespace declaration
                if (reader.Name.IndexOf("xmlns:") >= 0)
                {
                    layer.Namespace = reader.Name + "=\"" + reader.Value + "\"";
                    break;
                }
            }

            // The shared operations are copied into a new collection, so changes to this layer's
            // list cannot reach the list shared by the other feature types.
            layer.Operations = new StringCollection();
            if (globalOperations != null && globalOperations.Count > 0)
            {
                string[] operations = new string[globalOperations.Count];
                globalOperations.CopyTo(operations, 0);
                layer.Operations.AddRange(operations);

            }

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        // The lat/long box takes its CRS from the most recent SRS or DefaultSRS
                        // text read before it within this feature type, falling back to lat/long
                        // when none was seen; an SRS given after the box does not apply to it. A
                        // missing corner attribute makes double.Parse throw.
                        case "latlongboundingbox":
                        case "latlonboundingbox":
                            BoundingBox bbox = new BoundingBox();
                            bbox.MinX = double.Parse(reader.GetAttribute("minx"), nfi);
                            bbox.MinY = double.Parse(reader.GetAttribute("miny"), nfi);
                            bbox.MaxX = double.Parse(reader.GetAttribute("maxx"), nfi);
                            bbox.MaxY = double.Parse(reader.GetAttribute("maxy"), nfi);
                            if (!String.IsNullOrEmpty(crs))
                                bbox.CRS.SetSRS(crs);
                            else
                                bbox.CRS.SetToLatLong();
                            layer.AddBoundingBox(bbox);
                            break;
                        // For a WGS84 box the CRS is replaced by the SRS string GetSupportedSRS
                        // returns for "urn:" and 4326; when it returns null, SetToLatLong is
                        // applied only if the box's current SRS string does not end in 4326.
                        case "wgs84boundingbox":
                            BoundingBox bbox2 = ParseWGS84BoundingBox(reader);
                            string aux = layer.GetSupportedSRS("urn:", 4326);
                            if (aux != null)
                                bbox2.CRS.SetSRS(aux);
                            else if( !bbox2.CRS.GetSRS().EndsWith("4326") ) 
                                bbox2.CRS.SetToLatLong();
                            layer.AddBoundingBox(bbox2);
                            break;
                        case "operations":
                            ParseWFSOperations(reader, null, layer);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "abstract":
                            layer.Abstract = reader.Value;
                            break;
                        case "keywords":
                            layer.Keywords = reader.Value;
                            break;
                        // Name text such as ns:roads has its prefix ns resolved against the
                        // namespace declarations in scope at this node, including those on
                        // ancestor elements; when found, the result replaces the namespace taken
                        // from the attributes. A name without a colon keeps the earlier namespace.
                        case "name":
                            layer.Name = reader.Value;
                            // XMLNamespace
                            int separator = layer.Name.IndexOf(':');
                            if (separator >= 0)
                            {
                                string prefix = layer.Name.Substring(0, separator);
                                string nss = reader.LookupNamespace(prefix);
                                if (!string.IsNullOrEmpty(nss))
                                    layer.Namespace = "xmlns:" + prefix + "=\"" + nss + "\"";                                
                            }
                            
                            break;
                        case "title":
                            layer.Title = reader.Value;
                            break;
                        // DefaultSRS and SRS both register the SRS and become the CRS for bounding
                        // boxes read later, while OtherSRS is only registered. DefaultSRS also
                        // sets DefaultSRS, so a later SRS element changes the box CRS but not the
                        // default.
                        case "defaultsrs":
                            layer.AddSRS(reader.Value);
                            layer.DefaultSRS = reader.Value;
                            crs = reader.Value;
                            break;
                        case "srs":
                            layer.AddSRS(reader.Value);
                            crs = reader.Value;
                            break;
                        case "othersrs":
                            layer.AddSRS(reader.Value);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "featuretype")
                        return layer;
                    element = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads one WMS Layer and, recursively, its child layers. Each attribute is taken from the
        /// element when present and otherwise inherited from the parent, so queryable="1" on a
        /// parent makes children without the attribute queryable too; on a root layer an absent
        /// attribute leaves the LayerItemWMS default. Ids are given on entry, but a layer is added
        /// to data.LayerItems only at its end tag: a root with id 0 and children with ids 1 and 2
        /// is listed as 1, 2, 0.
        /// </summary>
        private static void ParseLayerWMS(XmlTextReader reader, DataOGCCapabilities data, LayerItemWMS parent, ref int id)
        {
            string element = "layer";
            LayerItemWMS layer = new LayerItemWMS();
            layer.Id = id++;
            layer.Parent = parent;
            string str;
            // Boolean attributes are true only for the exact string "1"; "0", "true" or any other
            // present value gives false and does not fall back to the parent.
            str = reader.GetAttribute("queryable");
            if (str != null)
                layer.Queryable = ("1" == str);
            else if (parent != null)
                layer.Queryable = parent.Queryable;

            // Numeric attributes go through int.Parse with the invariant format; a non-numeric
            // value throws, and nothing between here and Parse's caller catches it.
            str = reader.GetAttribute("cascaded");
            if (str != null)
                layer.Cascaded = int.Parse(str, nfi);
            else if (parent != null)
                layer.Cascaded = parent.Cascaded;

            str = reader.GetAttribute("opaque");
            if (str != null)
                layer.Opaque = ("1" == str);
            else if (parent != null)
                layer.Opaque = parent.Opaque;

            str = reader.GetAttribute("noSubsets");
            if (str != null)
                layer.NoSubsets = ("1" == str);
            else if (parent != null)
                layer.NoSubsets = parent.NoSubsets;

            str = reader.GetAttribute("fixedWidth");
            if (str != null)
                layer.FixedWidth = int.Parse(str, nfi);
            else if (parent != null)
                layer.FixedWidth = parent.FixedWidth;

            str = reader.GetAttribute("fixedHeight");
            if (str != null)
                layer.FixedHeight = int.Parse(str, nfi);
            else if (parent != null)
                layer.FixedHeight = parent.FixedHeight;

            // Scale hints are inherited first and replaced only if this layer has its own
            // ScaleHint element.
            if (parent != null)
            {
                layer.ScaleHintMin = parent.ScaleHintMin;
                layer.ScaleHintMax = parent.ScaleHintMax;
            }

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    BoundingBox bbox;
                    switch (element)
                    {
                        // The lat/lon box is stored only as LLBoundingBox with CRS EPSG:4326;
                        // unlike the other boxes it is not added to the layer's bounding box list.
                        case "latlongboundingbox":
                        case "latlonboundingbox":
                            bbox = new BoundingBox();
                            bbox.MinX = double.Parse(reader.GetAttribute("minx"), nfi);
                            bbox.MinY = double.Parse(reader.GetAttribute("miny"), nfi);
                            bbox.MaxX = double.Parse(reader.GetAttribute("maxx"), nfi);
                            bbox.MaxY = double.Parse(reader.GetAttribute("maxy"), nfi);
                            bbox.CRS.SetSRS("EPSG:4326");
                            layer.LLBoundingBox = bbox;
                            break;
                        case "boundingbox":
                            bbox = new BoundingBox();
                            bbox.MinX = double.Parse(reader.GetAttribute("minx"), nfi);
                            bbox.MinY = double.Parse(reader.GetAttribute("miny"), nfi);
                            bbox.MaxX = double.Parse(reader.GetAttribute("maxx"), nfi);
                            bbox.MaxY = double.Parse(reader.GetAttribute("maxy"), nfi);
                            // The CRS attribute is looked up as SRS, then CRS, then srsName; when
                            // none is present SetSRS receives null.
                            string crs = reader.GetAttribute("SRS");
                            if (crs == null)
                                crs = reader.GetAttribute("CRS"); // wms 1.3.
                            if (crs == null)
                                crs = reader.GetAttribute("srsName");
                            bbox.CRS.SetSRS(crs);
                            layer.AddBoundingBox(bbox);
                            // A box whose SRS resolves to id 4326 serves as LLBoundingBox only
                            // when none has been set yet; a LatLonBoundingBox or
                            // EX_GeographicBoundingBox read later still replaces it.
                            if (layer.LLBoundingBox == null && bbox.CRS.GetSpatialReferenceId() == 4326)
                                layer.LLBoundingBox = bbox;
                            break;
                        // The geographic box always replaces LLBoundingBox and is also added to
                        // the bounding box list, so it wins over any earlier 4326 or lat/lon box.
                        case "ex_geographicboundingbox":
                            bbox = ParseEX_GeographicBoundingBox(reader);
                            layer.AddBoundingBox(bbox);
                            layer.LLBoundingBox = bbox;
                            break;
                        case "style":
                            layer.AddStyle(ParseStyle(reader));
                            break;
                        // A missing or malformed attribute makes float.Parse throw, and the catch
                        // keeps the parse going. Min is assigned before max is parsed, so if only
                        // max fails, min takes the new value while max keeps the inherited one.
                        case "scalehint":
                            try
                            {
                                layer.ScaleHintMin = float.Parse(reader.GetAttribute("min"), nfi);
                                layer.ScaleHintMax = float.Parse(reader.GetAttribute("max"), nfi);
                            }
                            catch
                            {
                            }
                            break;
                        case "attribution":
                            // A new LogoInfo replaces any earlier one for this layer and is filled
                            // in place by ParseAttribution; the method's return value is not used.
                            layer.Logo = new LogoInfo();
                            ParseAttribution(reader, layer.Logo);
                            break;
                        // The same id counter is passed on, so the child's whole subtree takes the
                        // next ids before this layer reads its remaining elements.
                        case "layer":
                            ParseLayerWMS(reader, data, layer, ref id);
                            break;
                        case "keywordlist":
                        case "keywords":
                            layer.Keywords = ParseKeywords(reader);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    // Name, Title and Abstract text inside nested Style, Attribution, KeywordList
                    // or Layer elements is consumed by their own readers, so it never reaches
                    // these cases for this layer.
                    switch (element)
                    {
                        case "abstract":
                            layer.Abstract = reader.Value;
                            break;
                        case "name":
                            layer.Name = reader.Value;
                            // XMLNamespace
                            int separator = layer.Name.IndexOf(':');
                            if (separator >= 0)
                            {
                                string prefix = layer.Name.Substring(0, separator);
                                string nss = reader.LookupNamespace(prefix);
                                if (!string.IsNullOrEmpty(nss))
                                    layer.Namespace = "xmlns:" + prefix + "=\"" + nss + "\"";
                            }
                            break;
                        case "title":
                            layer.Title = reader.Value;
                            break;
                        // Each CRS or SRS element adds one SRS to this layer; the parent's SRS
                        // values are not copied here.
                        case "crs":
                        case "srs":
                            layer.AddSRS(reader.Value);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "layer")
                    {
                        data.LayerItems.Add(layer);
                        return;
                    }
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads one WMTS Layer, recursively handling nested layers with the same id counter and
        /// the same children-before-parent list order as the WMS reader. Besides titles and boxes
        /// it collects styles, formats, info formats, dimensions and tile matrix set links,
        /// creating each list only when its first entry appears, so a layer without formats keeps
        /// Formats null.
        /// </summary>
        private static void ParseLayerWMTS(XmlTextReader reader, DataOGCCapabilities data, LayerItemWMTS parent, ref int id)
        {
            string element = "layer";
            LayerItemWMTS layer = new LayerItemWMTS();
            layer.Id = id++;
            layer.Parent = parent;
            BoundingBox bbox = null;
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        // The WGS84 box is forced to lat/long after parsing and always replaces
                        // LLBoundingBox.
                        case "wgs84boundingbox":
                            bbox = ParseWGS84BoundingBox(reader);
                            bbox.CRS.SetToLatLong();
                            layer.LLBoundingBox = bbox;
                            break;
                        // The box is first tried from minx, miny, maxx and maxy attributes; any
                        // parse failure, including a missing attribute, is caught and leaves bbox
                        // null. Then LowerCorner and UpperCorner children are tried through
                        // ParseWGS84BoundingBox, which also stops at a BoundingBox end tag. When
                        // the attribute form succeeds, the reader stays on the start tag and the
                        // box's children are walked by this loop and ignored.
                        case "boundingbox":
                            bbox = null;
                            string crs = reader.GetAttribute("SRS");
                            if (crs == null)
                                crs = reader.GetAttribute("srsName");
                            if (crs == null)
                                crs = reader.GetAttribute("crs");
                            try
                            {
                                double minx = double.Parse(reader.GetAttribute("minx"), nfi);
                                double miny = double.Parse(reader.GetAttribute("miny"), nfi);
                                double maxx = double.Parse(reader.GetAttribute("maxx"), nfi);
                                double maxy = double.Parse(reader.GetAttribute("maxy"), nfi);
                                bbox = new BoundingBox(minx, miny, maxx, maxy);
                            }
                            catch
                            {
                            }
                            if (bbox == null)
                            {
                                try
                                {
                                    bbox = ParseWGS84BoundingBox(reader);
                                }
                                catch
                                {
                                }
                            }
                            // A box read in either form gets the CRS from the SRS, srsName or crs
                            // attribute and becomes LLBoundingBox only if that CRS resolves to id
                            // 4326 and no box was set as LLBoundingBox before it.
                            if (bbox != null)
                            {
                                bbox.CRS.SetSRS(crs);
                                layer.AddBoundingBox(bbox);
                                if (layer.LLBoundingBox == null && bbox.CRS.GetSpatialReferenceId() == 4326)
                                    layer.LLBoundingBox = bbox;
                            }
                            break;
                        case "style":
                            layer.AddStyle(ParseStyle(reader));
                            break;                        
                        case "layer":
                            ParseLayerWMTS(reader, data, layer, ref id);
                            break;
                        case "keywordlist":
                        case "keywords":
                            layer.Keywords = ParseKeywords(reader);
                            break;
                        // ParseMimeFormat returns an extension and a MIME type, for example "png"
                        // and "image/png" for the text image/png, and the pair is stored as a
                        // FileFormat.
                        case "format":
                            string fileextension;
                            string mimetype;
                            ParseMimeFormat(reader, out fileextension, out mimetype);
                            DraneVio.FileFormat fileFormat = new FileFormat(fileextension, mimetype);

                            if (layer.Formats == null)
                                layer.Formats = new List<FileFormat>();

                            layer.Formats.Add(fileFormat);
                            break;
                        case "infoformat":
                            string infofileextension;
                            string infomimetype;
                            ParseMimeFormat(reader, out infofileextension, out infomimetype);

                            if (layer.InfoFormat == null)
                                layer.InfoFormat = new List<FileFormat>();

                            layer.InfoFormat.Add(new FileFormat(infofileextension, infomimetype));
                            break;
                        // Each Dimension element adds or replaces one entry in this layer's
                        // dictionary, keyed by the dimension's identifier.
                        case "dimension":
                            if (layer.Dimensions == null)
                                layer.Dimensions = new Dictionary<string, List<string>>();
                            ParseDimensions(reader, layer.Dimensions);
                            break;
                        // A TileMatrixSetLink is read completely by ParseTileMatrixSetLink, so its
                        // TileMatrixSet text never reaches the text case below.
                        case "tilematrixsetlink":
                            if (layer.TileMatrixSetLinkList == null)
                                layer.TileMatrixSetLinkList = new List<DraneVio.Content.OGC.WMTS.TileMatrixSetLink>();

                            layer.TileMatrixSetLinkList.Add( ParseTileMatrixSetLink(reader));
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "abstract":
                            layer.Abstract = reader.Value;
                            break;
                        // Identifier text becomes the layer name, and its prefix is resolved to a
                        // namespace as in the WMS reader.
                        case "identifier":
                            layer.Name = reader.Value;
                            // XMLNamespace
                            int separator = layer.Name.IndexOf(':');
                            if (separator >= 0)
                            {
                                string prefix = layer.Name.Substring(0, separator);
                                string nss = reader.LookupNamespace(prefix);
                                if (!string.IsNullOrEmpty(nss))
                                    layer.Namespace = "xmlns:" + prefix + "=\"" + nss + "\"";
                            }
                            break;
                        case "title":
                            layer.Title = reader.Value;
                            break;
                        // A TileMatrixSet given directly as text under the Layer produces a link
                        // that holds only the set name and no limits.
                        case "tilematrixset":
                            if (layer.TileMatrixSetLinkList == null)
                                layer.TileMatrixSetLinkList = new List<DraneVio.Content.OGC.WMTS.TileMatrixSetLink>();
                            DraneVio.Content.OGC.WMTS.TileMatrixSetLink tml = new DraneVio.Content.OGC.WMTS.TileMatrixSetLink();
                            tml.TileMatrixSetName = reader.Value;
                            layer.TileMatrixSetLinkList.Add(tml);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "layer")
                    {
                        data.LayerItems.Add(layer);
                        return;
                    }
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads one Dimension element, stopping at the end tag whose local name equals, with exact
        /// case, the one it started on. Every Value text is collected into one list, and the
        /// Identifier text maps to that same list object, so values read after the identifier still
        /// show up under it: Identifier time with Values a and b gives dimensions["time"] = [a, b].
        /// Other children, such as a default value, are ignored.
        /// </summary>
        private static void ParseDimensions(XmlTextReader reader, Dictionary<string, List<string>> dimensions)
        {
            string parentTag = reader.LocalName;
            List<string> values = new List<string>();

            // The end test runs before each Read, and on entry the reader is on the start tag, so
            // the first pass always reads. A child element is handled by reading one node ahead to
            // its text.
            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == parentTag) && reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string element = reader.LocalName.ToLower();
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                    {
                        if (element == "identifier")
                            dimensions[reader.Value] = values;
                        else if (element == "value")
                            values.Add(reader.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one TileMatrixSetLink: the TileMatrixSet text names the set, and an optional
        /// TileMatrixSetLimits element supplies per-matrix row and column limits. A link without
        /// limits leaves TileMatrixSetLimits unset.
        /// </summary>
        private static DraneVio.Content.OGC.WMTS.TileMatrixSetLink ParseTileMatrixSetLink(XmlTextReader reader)
        {
            DraneVio.Content.OGC.WMTS.TileMatrixSetLink tileMatrixSetLink = new DraneVio.Content.OGC.WMTS.TileMatrixSetLink();

            string parentTag = reader.LocalName;
            string element = parentTag;

            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == parentTag) && reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    //Get the next element
                    element = reader.LocalName.ToLower();
                    if (element == "tilematrixset")
                    {
                        // The set name is taken from the node right after the start tag, which
                        // must be its text.
                        reader.Read();
                        tileMatrixSetLink.TileMatrixSetName = reader.Value;
                    }
                    else if (element == "tilematrixsetlimits")
                    {
                        tileMatrixSetLink.TileMatrixSetLimits = ParseTileMatrixLimitsList(reader);
                    }
                }
            }
            return tileMatrixSetLink;
        }

        /// <summary>
        /// Collects one TileMatrixLimits per child of that name until the TileMatrixSetLimits end
        /// tag, matched with exact case; the list is empty when no such children are present.
        /// </summary>
        private static List<DraneVio.Content.OGC.WMTS.TileMatrixLimits> ParseTileMatrixLimitsList(XmlTextReader reader)
        {
            List<DraneVio.Content.OGC.WMTS.TileMatrixLimits> limitsList = new List<DraneVio.Content.OGC.WMTS.TileMatrixLimits>();
            string parentTag = reader.LocalName;
            string element = parentTag;

            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == parentTag) && reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    //Get the next element
                    element = reader.LocalName.ToLower();
                    if (element == "tilematrixlimits")
                    {
                        limitsList.Add(ParseTileMatrixLimits(reader));
                    }
                }
            }
            return limitsList;
        }

        /// <summary>
        /// Reads one TileMatrixLimits element: the TileMatrix name and the four tile row and column
        /// bounds, so MinTileRow text 0 and MaxTileRow text 3 limit the rows to 0 through 3. The
        /// bounds use long.Parse in the current culture, and a missing child leaves the
        /// TileMatrixLimits default.
        /// </summary>
        private static DraneVio.Content.OGC.WMTS.TileMatrixLimits ParseTileMatrixLimits(XmlTextReader reader)
        {
            DraneVio.Content.OGC.WMTS.TileMatrixLimits tileMatrixLimits = new DraneVio.Content.OGC.WMTS.TileMatrixLimits();
            string parentTag = reader.LocalName;
            string element = parentTag;

            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == parentTag) && reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                    {
                        switch (element)
                        {
                            case "tilematrix":
                                tileMatrixLimits.TileMatrixName = reader.Value;
                                break;
                            case "mintilerow":
                                tileMatrixLimits.MinTileRow = long.Parse(reader.Value);
                                break;
                            case "maxtilerow":
                                tileMatrixLimits.MaxTileRow = long.Parse(reader.Value);
                                break;
                            case "mintilecol":
                                tileMatrixLimits.MinTileCol = long.Parse(reader.Value);
                                break;
                            case "maxtilecol":
                                tileMatrixLimits.MaxTileCol = long.Parse(reader.Value);
                                break;
                        }
                    }
                }
            }
            return tileMatrixLimits;
        }

        /// <summary>
        /// Reads a format in either of two shapes. Plain text such as image/png sets mime to the
        /// whole text and the extension to what follows the first slash, here png; text without a
        /// slash, or with one at position 0, becomes both values. In the structured shape,
        /// FileExtension and Mime children set the two values separately. Both stay empty strings
        /// when neither shape is found.
        /// </summary>
        private static void ParseMimeFormat(XmlTextReader reader, out string fileextension, out string mime)
        {
            string parentTag = reader.LocalName;
            fileextension = "";
            mime = "";

            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == parentTag) && reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string element = reader.LocalName.ToLower();
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (element == "fileextension")
                            fileextension = reader.Value;
                        else if (element == "mime")
                            mime = reader.Value;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    mime = reader.Value;
                    int pos = mime.IndexOf("/");
                    fileextension = pos > 0 ? mime.Remove(0, pos + 1) : mime;
                    // After plain text the method reads one node further, onto the element's end
                    // tag, and returns, so the caller's next Read continues after the element.
                    reader.Read();
                    return;
                }
            }
        }

        /// <summary>
        /// Reads one TileMatrixSet and stores it in the thread's dictionary at its end tag.
        /// reverseCoords is derived from the CRS text, and the bounding box is swapped whichever of
        /// the two comes first. Tile matrices take the flag as it stands when each one is read, so
        /// the CRS must appear before the TileMatrix elements for their corners to be swapped.
        /// </summary>
        private static void ParseTileMatrixSet(XmlTextReader reader)
        {
            DraneVio.Content.OGC.WMTS.TileMatrixSet tileMatrixSet = new DraneVio.Content.OGC.WMTS.TileMatrixSet();
            tileMatrixSet.TileMatrixes = new List<DraneVio.Content.OGC.WMTS.TileMatrix>();
            bool reverseCoords = false;

            string element = "tilematrixset";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "keywords":
                            tileMatrixSet.Keywords = ParseKeywords(reader);
                            break;
                        case "boundingbox":
                            tileMatrixSet.BBox = ParseWGS84BoundingBox(reader);
                            // The swap builds a new box with X and Y exchanged: corners -90 -180
                            // and 90 180 read under a URN ending in :4326 become MinX -180, MinY
                            // -90, MaxX 180, MaxY 90.
                            if (tileMatrixSet.BBox != null && reverseCoords)
                                tileMatrixSet.BBox = new BoundingBox(tileMatrixSet.BBox.MinY, tileMatrixSet.BBox.MinX, tileMatrixSet.BBox.MaxY, tileMatrixSet.BBox.MaxX);
                            break;
                        case "tilematrix":
                            DraneVio.Content.OGC.WMTS.TileMatrix tm = ParseTileMatrix(reader, reverseCoords);
                            // A matrix is kept only when both its matrix width and height are
                            // above zero; any other matrix is dropped.
                            if (tm.MatrixHeight > 0 && tm.MatrixWidth > 0)
                                tileMatrixSet.TileMatrixes.Add(tm);
                            break;

                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "abstract":
                            tileMatrixSet.Abstract = reader.Value;
                            break;
                        case "identifier":
                            // This is the set's own identifier; the identifiers of its TileMatrix
                            // children are consumed by ParseTileMatrix and do not overwrite it.
                            tileMatrixSet.Identifier = reader.Value;
                            break;
                        case "title":
                            tileMatrixSet.Title = reader.Value;
                            break;
                        case "wellknownscaleset":
                            tileMatrixSet.WellKnownScaleSet = reader.Value;
                            break;
                        case "crs": // version 1.3+
                        case "supportedcrs": // version 1.2-
                            // Both the CRS and SupportedCRS spellings set the set's CRS and
                            // recompute the flag used for the box and for matrices read
                            // afterwards.
                            tileMatrixSet.CRS = new DraneVio.CoordinateReferenceSystem(reader.Value);
                            reverseCoords = ReverseCoordsFromCRS(reader.Value);
                            if (tileMatrixSet.BBox != null && reverseCoords)
                                tileMatrixSet.BBox = new BoundingBox(tileMatrixSet.BBox.MinY, tileMatrixSet.BBox.MinX, tileMatrixSet.BBox.MaxY, tileMatrixSet.BBox.MaxX);

                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {

                    if (reader.LocalName.ToLower() == "tilematrixset")
                    {
                        // The set is stored under its identifier, replacing a previous set with
                        // the same one; Dictionary rejects a null key, so a set without an
                        // Identifier makes this throw.
                        tileMatrixSets[tileMatrixSet.Identifier] = tileMatrixSet;
                        return;
                    }
                    element = null;
                }
            }
        }

        /// <summary>
        /// Decides whether coordinates come latitude first: true only when the CRS starts with
        /// "urn:" in any case and ends with ":4326". urn:ogc:def:crs:EPSG::4326 gives true, while
        /// EPSG:4326 and a URN ending in :3857 give false.
        /// </summary>
        private static bool ReverseCoordsFromCRS(string crs)
        {
            // WMTS 1.x +
            if (crs.ToLower().StartsWith("urn:") && crs.EndsWith(":4326"))
                return true;
            return false;
        }

        /// <summary>
        /// Reads one TileMatrix: identifier, title, abstract, scale denominator, tile size, matrix
        /// size and the top-left corner. The corner comes as two numbers, either as text of a
        /// TopLeftCorner element or in a pos element inside TopLeftPoint. If the document ends
        /// before the TileMatrix end tag, the exception reports the reader's line and position.
        /// </summary>
        private static DraneVio.Content.OGC.WMTS.TileMatrix ParseTileMatrix(XmlTextReader reader, bool reverseCoords)
        {
            DraneVio.Content.OGC.WMTS.TileMatrix tileMatrix = new DraneVio.Content.OGC.WMTS.TileMatrix();

            string element = "tilematrix";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    switch (element)
                    {
                        // The TopLeftPoint scan stops at its end tag, and only an element whose
                        // local name is exactly "pos" is read.
                        case "topleftpoint":// special treatment
                            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName.ToLower() == "topleftpoint") && reader.Read())
                            {
                                reader.MoveToContent();
                                if (reader.LocalName == "pos")
                                {
                                    reader.Read();
                                    string[] coords = reader.Value.Trim().Split(' ');
                                    // When reverseCoords is set the first number is taken as Y:
                                    // text 90 -180 becomes Point(-180, 90); without it, -180 90
                                    // gives the same point.
                                    if (reverseCoords)
                                        tileMatrix.TopLeftCorner = new DraneVio.Geometries.Point(double.Parse(coords[1], nfi), double.Parse(coords[0], nfi));
                                    else
                                        tileMatrix.TopLeftCorner = new DraneVio.Geometries.Point(double.Parse(coords[0], nfi), double.Parse(coords[1], nfi));
                                    reader.Read();
                                }
                            }
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "abstract":
                            tileMatrix.Abstract = reader.Value;
                            break;
                        case "identifier":
                            tileMatrix.Identifier = reader.Value;
                            break;
                        case "title":
                            tileMatrix.Title = reader.Value;
                            break;
                        case "scaledenominator":
                            tileMatrix.ScaleDenominator = double.Parse(reader.Value, nfi);
                            break;
                        // The two values must be separated by exactly one space, since Split with
                        // a single space yields an empty string for repeated spaces and
                        // double.Parse then fails.
                        case "topleftcorner": // just for safety as it is expected a topleftpoint element
                            string[] coords = reader.Value.Trim().Split(' ');
                            if (reverseCoords)
                                tileMatrix.TopLeftCorner = new DraneVio.Geometries.Point(double.Parse(coords[1], nfi), double.Parse(coords[0], nfi));
                            else
                                tileMatrix.TopLeftCorner = new DraneVio.Geometries.Point(double.Parse(coords[0], nfi), double.Parse(coords[1], nfi));
                            break;
                        case "tilewidth":
                            // Tile and matrix sizes use int.Parse and long.Parse without the
                            // invariant format.
                            tileMatrix.TileWidth = int.Parse(reader.Value);
                            break;
                        case "tileheight":
                            tileMatrix.TileHeight = int.Parse(reader.Value);
                            break;
                        case "matrixwidth":
                            tileMatrix.MatrixWidth = long.Parse(reader.Value);
                            break;
                        case "matrixheight":
                            tileMatrix.MatrixHeight = long.Parse(reader.Value);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "tilematrix")
                        return tileMatrix;
                    element = null;
                }
            }
            throw new DraneVioException("Error reading TileMatrix at line #" + reader.LineNumber + " position " + reader.LinePosition);
        }
        
        /// <summary>
        /// Reads a geographic bounding box from four child elements, each holding a bare number:
        /// westBoundLongitude to MinX, southBoundLatitude to MinY, eastBoundLongitude to MaxX and
        /// northBoundLatitude to MaxY. The CRS is always EPSG:4326. A missing child leaves that
        /// value at the BoundingBox default, and null is returned only when the document ends
        /// first.
        /// </summary>
        private static BoundingBox ParseEX_GeographicBoundingBox(XmlTextReader reader)
        {
            BoundingBox bbox = new BoundingBox();
            bbox.CRS.SetSRS("EPSG:4326");

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "westboundlongitude":
                            // One Read plus MoveToContent steps from the start tag onto its text,
                            // whose value is parsed with the invariant format.
                            reader.Read();
                            reader.MoveToContent();
                            bbox.MinX = double.Parse(reader.Value, nfi);
                            break;
                        case "southboundlatitude":
                            reader.Read();
                            reader.MoveToContent();
                            bbox.MinY = double.Parse(reader.Value, nfi);
                            break;
                        case "eastboundlongitude":
                            reader.Read();
                            reader.MoveToContent();
                            bbox.MaxX = double.Parse(reader.Value, nfi);
                            break;
                        case "northboundlatitude":
                            reader.Read();
                            reader.MoveToContent();
                            bbox.MaxY = double.Parse(reader.Value, nfi);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "ex_geographicboundingbox")
                        return bbox;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads LowerCorner and UpperCorner, each holding two numbers, into MinX MinY and MaxX
        /// MaxY in the order given: LowerCorner -180 -90 sets MinX -180 and MinY -90. It stops at a
        /// WGS84BoundingBox or a BoundingBox end tag, which lets the WMTS layer and tile matrix set
        /// readers use it for plain BoundingBox elements too. The CRS starts as EPSG:4326 and
        /// callers may change it or swap axes.
        /// </summary>
        private static BoundingBox ParseWGS84BoundingBox(XmlTextReader reader)
        {
            BoundingBox bbox = new BoundingBox();
            bbox.CRS.SetSRS("EPSG:4326");
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "lowercorner":
                            reader.Read();
                            reader.MoveToContent();
                            string[] min = reader.Value.Trim().Split(' ');
                            // Anything other than exactly two tokens after trimming, including two
                            // numbers separated by more than one space, raises an exception rather
                            // than producing a partial box.
                            if (min.Length != 2)
                                throw new DraneVioException("Capabilities parsing error: expected 2 space separated coordinates");
                            
                            bbox.MinX = double.Parse(min[0], nfi);
                            bbox.MinY = double.Parse(min[1], nfi);                            
                            break;
                        case "uppercorner":
                            reader.Read();
                            reader.MoveToContent();
                            string[] max = reader.Value.Trim().Split(' ');
                            if (max.Length != 2)
                                throw new DraneVioException("Capabilities parsing error: expected 2 space separated coordinates");
                            bbox.MaxX = double.Parse(max[0], nfi);
                            bbox.MaxY = double.Parse(max[1], nfi);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "wgs84boundingbox" || reader.LocalName.ToLower() == "boundingbox")
                        return bbox;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Reads one Style: name or identifier, title, abstract and any number of legends. A
        /// LegendURL start tag creates a Legend with optional width and height; while includeLegend
        /// is set, a nested OnlineResource sets its address and Format text sets its format, and
        /// the legend is added at the LegendURL end tag. Returns null only if the document ends
        /// before the Style end tag.
        /// </summary>
        private static MapStyle ParseStyle(XmlTextReader reader)
        {
            MapStyle style = new MapStyle();
            Legend legend=null;
            bool includeLegend = false;
            string element = "style";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    if (element == "legendurl")
                    {
                        includeLegend = true;
                        legend = new Legend();
                        // Width and height are optional; when absent the Legend keeps its
                        // defaults, and when present they must be integers or int.Parse throws.
                        string newvalue = reader.GetAttribute("width");
                        if (newvalue != null)
                            legend.Width = int.Parse(newvalue, nfi);
                        newvalue = reader.GetAttribute("height");
                        if (newvalue != null)
                            legend.Height = int.Parse(newvalue, nfi);
                        if (reader.IsEmptyElement)
                        {
                            // A self-closing LegendURL (WMTS) carries its address and format as
                            // attributes and has no end tag.
                            legend.Address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                            legend.Format = reader.GetAttribute("format");
                            style.Legends.Add(legend);
                            // Clearing the flag stops Format text later in the style from being
                            // written into a legend already added.
                            includeLegend = false;
                        }
                    }
                    else if (includeLegend && element == "onlineresource") // wms 1.3.
                        legend.Address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    // Format text outside a legend is ignored, and a later Name or Identifier
                    // overwrites the style name.
                    switch (element)
                    {
                        case "abstract":
                            style.Abstract = reader.Value;
                            break;
                        case "name":
                        case "identifier":
                            style.Name = reader.Value;
                            break;
                        case "title":
                            style.Title = reader.Value;
                            break;
                        case "format":
                            if (includeLegend)
                                legend.Format = reader.Value;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "style")
                        return style;
                    else if (reader.LocalName.ToLower() == "legendurl")
                    {
                        style.Legends.Add(legend);
                        includeLegend = false;
                    }
                    element = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the given LogoInfo from an Attribution element and returns the same object.
        /// isLayer turns on at LogoURL and stays on, which splits the OnlineResource links: one
        /// read before LogoURL sets ProviderAddress, one read after sets Address. Title text
        /// becomes Provider, and Format text is taken only after LogoURL.
        /// </summary>
        private static LogoInfo ParseAttribution(XmlTextReader reader, LogoInfo logo)
        {
            bool isLayer = false;
            string element = "attribution";

            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    if (element == "onlineresource")
                    {
                        if (isLayer)
                            logo.Address = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                        else
                            logo.ProviderAddress = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                    }
                    else if (element == "logourl")
                    {
                        isLayer = true;
                        // LogoURL must carry width and height; a missing attribute makes int.Parse
                        // throw ArgumentNullException, which is not caught.
                        logo.Width = int.Parse(reader.GetAttribute("width"), nfi);
                        logo.Height = int.Parse(reader.GetAttribute("height"), nfi);
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "title":
                            logo.Provider = reader.Value;
                            break;
                        case "format":
                            if (isLayer)
                                logo.Format = reader.Value;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "attribution")
                        return logo;
                    else if(isLayer && element == "logourl")
                        isLayer = true;
                    element = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads one WCS CoverageSummary and, recursively, nested ones with the parent link set.
        /// Ids are taken on entry from the shared counter while items are added at the end tag, so
        /// nested summaries precede their parent in data.LayerItems. The WGS84 box becomes
        /// LLBoundingBox with the EPSG:4326 CRS set by ParseWGS84BoundingBox.
        /// </summary>
        private static void ParseCoverageSummary(XmlTextReader reader, DataOGCCapabilities data, LayerItemWCS parent, ref int id)
        {
            string element = "coveragesummary";
            LayerItemWCS layer = new LayerItemWCS();
            layer.Id = id++;
            layer.Parent = parent;

            while (reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                    switch (element)
                    {
                        case "wgs84boundingbox":
                            BoundingBox bbox = ParseWGS84BoundingBox(reader);
                            layer.LLBoundingBox = bbox;
                            break;
                        case "coveragesummary":
                            ParseCoverageSummary(reader, data, layer, ref id);
                            break;
                        case "keywords":
                            layer.Keywords = ParseKeywords(reader);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "abstract":
                            layer.Abstract = reader.Value;                            
                            break;
                        // Identifier text gives the coverage name, and a prefix such as ns in
                        // ns:dem is resolved to a namespace declaration in scope, as for layer
                        // names.
                        case "identifier":
                            layer.Name = reader.Value;
                            // XMLNamespace
                            int separator = layer.Name.IndexOf(':');
                            if (separator >= 0)
                            {
                                string prefix = layer.Name.Substring(0, separator);
                                string nss = reader.LookupNamespace(prefix);
                                if (!string.IsNullOrEmpty(nss))
                                    layer.Namespace = "xmlns:" + prefix + "=\"" + nss + "\"";
                            }
                            break;
                        case "title":
                            layer.Title = reader.Value;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "coveragesummary")
                    {
                        data.LayerItems.Add(layer);
                        return;
                    }
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads the WCS ContentMetadata section; each CoverageOfferingBrief becomes a LayerItemWCS
        /// with an id counted from 0 in document order, separately from the other counters.
        /// </summary>
        private static void ParseContentMetadata(XmlTextReader reader, DataOGCCapabilities data)
        {
            if (reader.IsEmptyElement) return;

            string element = "contentmetadata";
            LayerItemWCS layerItem;
            int layerID = 0;

            while (reader.Read())
            {
                // If node type is an element then parse node
                if (reader.NodeType == XmlNodeType.Element)
                {
                    reader.MoveToContent();
                    element = reader.LocalName.ToLower();

                    if (element == "coverageofferingbrief")
                    {
                        layerItem = ParseCoverageOfferingBrief(reader);
                        layerItem.Id = layerID++;
                        if (layerItem != null)
                        {
                            data.LayerItems.Add(layerItem);
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "contentmetadata")
                        return;
                    element = null;
                }
            }
        }

        /// <summary>
        /// Reads one CoverageOfferingBrief: name with its namespace prefix resolved, label as
        /// title, description as abstract, keywords, and a lonLatEnvelope that supplies the
        /// lat/long box and the time span. Returns null only when the document ends before the end
        /// tag.
        /// </summary>
        private static LayerItemWCS ParseCoverageOfferingBrief(XmlTextReader reader)
        {
            LayerItemWCS layer = new LayerItemWCS();
            string element = "coverageofferingbrief";

            while (reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();

                    // ParseEnvelope reads through the envelope's end tag and returns null when
                    // fewer than two positions were read, in which case LLBoundingBox is set to
                    // null.
                    if (element == "lonlatenvelope")
                    {
                        string fromTime, toTime;
                        BoundingBox bbox = ParseEnvelope(reader, out fromTime, out toTime);
                        layer.TimespanFrom = fromTime;
                        layer.TimespanTo = toTime;
                        layer.LLBoundingBox = bbox;
                    }
                    else if (element == "keywords")
                    {
                        layer.Keywords = ParseKeywords(reader);
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    switch (element)
                    {
                        case "description":
                            layer.Abstract = reader.Value;
                            break;
                        case "name":
                            layer.Name = reader.Value;
                            // XMLNamespace
                            int separator = layer.Name.IndexOf(':');
                            if (separator >= 0)
                            {
                                string prefix = layer.Name.Substring(0, separator);
                                string nss = reader.LookupNamespace(prefix);
                                if (!string.IsNullOrEmpty(nss))
                                    layer.Namespace = "xmlns:" + prefix + "=\"" + nss + "\"";
                            }
                            break;
                        case "label":
                            layer.Title = reader.Value;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "coverageofferingbrief")
                        return layer;
                    element = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a lonLatEnvelope. The first valid pos gives the minimum corner and every later one
        /// overwrites the maximum; the first timePosition gives fromTime and later ones overwrite
        /// toTime. Positions -180 -90 and 180 90 produce a box from (-180, -90) to (180, 90) in
        /// EPSG:4326.
        /// </summary>
        private static BoundingBox ParseEnvelope(XmlTextReader reader, out string fromTime, out string toTime)
        {
            string element = "lonlatenvelope";
            fromTime = "";
            toTime = "";
            double minX = 0.0;
            double minY = 0.0;
            double maxX = 0.0;
            double maxY = 0.0;
            short coordinateCounter = 0;
            while (reader.Read())
            {
                // If node type is an element then parse node
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    element = reader.LocalName.ToLower();
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {

                    switch (element)
                    {
                        case "pos":
                            string[] coordinates = reader.Value.Trim().Split(' ');
                            // A pos without exactly two space-separated values is logged and
                            // skipped without counting, so it does not shift which of the
                            // following positions becomes the minimum.
                            if (coordinates.Length != 2)
                            {
                                DraneVio.MessagesLog.Add("[DraneVio.Content.OGC.Capabilities.Parser.ParseEnvelope] Could not parse coordinate in envelope (" + reader.Value + ")");
                                break;
                            }
                            if (coordinateCounter == 0)
                            {
                                minX = double.Parse(coordinates[0], nfi);
                                minY = double.Parse(coordinates[1], nfi);
                            }
                            else
                            {
                                maxX = double.Parse(coordinates[0], nfi);
                                maxY = double.Parse(coordinates[1], nfi);
                            }

                            coordinateCounter++;
                            break;
                        case "timeposition":
                            if (fromTime.Length == 0)
                                fromTime = reader.Value;
                            else
                                toTime = reader.Value;

                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName.ToLower() == "lonlatenvelope")
                    {
                        // With fewer than two valid positions the envelope is logged as unreadable
                        // and null is returned, while any time span already read still reaches the
                        // caller through the out parameters.
                        if (coordinateCounter < 2)
                        {
                            DraneVio.MessagesLog.Add("[DraneVio.Content.OGC.Capabilities.Parser.ParseEnvelope] Could not parse envelope");
                            return null;
                        }

                        return new BoundingBox(minX, minY, maxX, maxY, "EPSG:4326");
                    }
                    element = null;
                }
            }
            return null;
        }
    }
}
