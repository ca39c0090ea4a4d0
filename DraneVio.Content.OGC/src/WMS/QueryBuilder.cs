/*
 * Builds WMS GET query URLs from a SourceWMS. BuildGetMap and BuildGetFeatureInfo choose a
 * separator for the base address and write the request name in the form the source version needs;
 * both then append the shared map parameters from BuildCommonWMSQuery. Feature info adds the query
 * layers, pixel position, info format, feature count and exception format. Numbers are written
 * with the invariant culture, so decimals always use a dot.
 */
using System;
using System.Text;
using System.Globalization;

namespace DraneVio.Content.OGC.WMS
{
    /// <summary>
    /// WMS query/request builder 
    /// </summary>
    public static class QueryBuilder
    {
        /// <summary>
        /// Invariant number format used for every numeric part, so a culture with comma decimals
        /// cannot produce "10,5" inside BBOX.
        /// </summary>
        private static NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>
        /// WMS Get Map URL from source
        /// </summary>
        /// <param name="source">WMS Source</param>
        /// <returns>Get Map query</returns>
        public static string BuildGetMap(SourceWMS source)
        {
            // Joining rule: a base without "?" gets "?", one ending in "?" or "&" gets nothing,
            // and any other gets "&". For example, a base ending "wms?map=x" continues as
            // "wms?map=x&REQUEST=...".
            string tmpStr = source.Address.AbsoluteUri;
            StringBuilder queryString = new StringBuilder(tmpStr);
            if (tmpStr.IndexOf('?') < 0)
                queryString.Append("?");
            else if (!tmpStr.EndsWith("&") && !tmpStr.EndsWith("?"))
                queryString.Append("&");
            // Exact string comparison: only "1.0.0" uses WMTVER and the request name "map"; every
            // other version, including "1.0", uses VERSION and GetMap.
            if (source.Version == "1.0.0") // version part is different in older specs
                queryString.Append("WMTVER=1.0.0&REQUEST=map");
            else
                queryString.AppendFormat("REQUEST=GetMap&SERVICE=WMS&VERSION={0}", source.Version);
            queryString.Append(BuildCommonWMSQuery(source));
            return queryString.ToString();
        }

        public static string BuildGetFeatureInfo(SourceWMS source)
        {
            // Uses the source address as the base URL; the overload below accepts another base
            // with the same joining rule.
            return BuildGetFeatureInfo(source, source.Address.AbsoluteUri);
        }

        public static string BuildGetFeatureInfo(SourceWMS source, string url)
        {
            string tmpStr = url;
            StringBuilder queryString = new StringBuilder(tmpStr);
            if (tmpStr.IndexOf('?') < 0)
                queryString.Append("?");
            else if (!tmpStr.EndsWith("&") && !tmpStr.EndsWith("?"))
                queryString.Append("&");
            if (source.Version == "1.0.0") //version part is different in older specs
                queryString.Append("WMTVER=1.0.0&REQUEST=feature_info");
            else
                queryString.AppendFormat("REQUEST=GetFeatureInfo&SERVICE=WMS&VERSION={0}", source.Version);
            queryString.Append(BuildCommonWMSQuery(source));
            queryString.Append("&QUERY_LAYERS=");

            // An empty InfoQueryLayers list means every map layer is queried; for example, layers
            // "roads" and "rivers" give QUERY_LAYERS=roads,rivers.
            if (source.InfoQueryLayers.Count == 0)
            {
                for (int i = 0; i < source.Layers.Count; i++)
                {
                    if (i == 0)
                        queryString.Append(source.Layers[i].Name);
                    else
                        queryString.AppendFormat(",{0}", source.Layers[i].Name);
                }
            }
            else
            {
                for (int i = 0; i < source.InfoQueryLayers.Count; i++)
                {
                    if (i == 0)
                        queryString.Append(source.InfoQueryLayers[i]);
                    else
                        queryString.AppendFormat(",{0}", source.InfoQueryLayers[i]);
                }
            }
            if (source.InfoFormat != null)
                queryString.AppendFormat("&INFO_FORMAT={0}", source.InfoFormat);
            // X and Y (I and J from version 1.3) are written in invariant format, for example 10.5.
            int[] infoVersionParts = Helper.VersionParts(source.Version);
            // Versions from 1.3 use I/J, older ones X/Y: "1.3.0" parses to [1,3,0] and takes I/J,
            // while "1.1.1" parses to [1,1,1] and takes X/Y. A part that fails to parse stays
            // zero.
            if (infoVersionParts[0] > 1 || infoVersionParts[1] >= 3)
                queryString.AppendFormat("&I={0}&J={1}", source.InfoX.ToString(formatInfo), source.InfoY.ToString(formatInfo));
            else
                queryString.AppendFormat("&X={0}&Y={1}", source.InfoX.ToString(formatInfo), source.InfoY.ToString(formatInfo));
            // FEATURE_COUNT is sent only when it differs from 1.
            if (source.InfoFeatureCount != 1)
                queryString.AppendFormat("&FEATURE_COUNT={0}", source.InfoFeatureCount.ToString(formatInfo));
            if (source.InfoExceptionFormat != null)
                queryString.AppendFormat("&EXCEPTIONS={0}", source.InfoExceptionFormat);
 
            return queryString.ToString();
        }

        #region Helpers

        /// <summary>
        /// Shared tail of both queries, beginning with "&amp;": layers, styles, format, background
        /// colour, transparency, CRS and box, size, exceptions, dimensions, SLD, WFS and any extra
        /// annex text.
        /// </summary>
        private static string BuildCommonWMSQuery(SourceWMS source)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("&LAYERS=");
            for (int i = 0; i < source.Layers.Count; i++)
            {
                if (i == 0)
                    queryString.Append(source.Layers[i].Name);
                else
                    queryString.AppendFormat(",{0}", source.Layers[i].Name);
            }
            queryString.Append("&STYLES=");
            string stylesQuery = "";
            // Styles are joined in layer order, one per layer, so empty styles keep their comma
            // positions; for example, styles "" and "dark" give ",dark".
            for (int i = 0; i < source.Layers.Count; i++)
            {
                if (i == 0)
                    stylesQuery = source.Layers[i].Style;
                else
                    stylesQuery = stylesQuery + "," + source.Layers[i].Style;
            }
            // The style list is escaped as one string after joining.
            stylesQuery = Uri.EscapeDataString(stylesQuery);
            queryString.Append(stylesQuery);
            queryString.AppendFormat("&FORMAT={0}", source.Format);
            // Writes the ARGB value as hex padded to at least six digits; for example, blue gives
            // "FF", padded to "0000FF", so BGCOLOR=0x0000FF.
            queryString.AppendFormat("&BGCOLOR=0x{0,6}", source.BgColor.ToArgb().ToString("X", formatInfo).PadLeft(6, '0'));
            // bool.ToString gives "True" or "False", which is upper-cased to TRUE or FALSE.
            queryString.AppendFormat("&TRANSPARENT={0}", source.Transparent.ToString().ToUpper());
            int[] versionParts = Helper.VersionParts(source.Version);
            // From version 1.3 the parameter is CRS with the full SRS text; earlier versions use
            // SRS with the short form.
            if (versionParts[0] > 1 || versionParts[1] >= 3)
            {
                queryString.AppendFormat("&CRS={0}", source.BBox.CRS.GetSRS());
                if (source.BBox.CRS.IsEPSG4326)
                {
                    // WMS 1.3 uses latitude/longitude axis order for EPSG:4326
                    queryString.AppendFormat("&BBOX={1},{0},{3},{2}", source.BBox.MinX.ToString(formatInfo), source.BBox.MinY.ToString(formatInfo),
                        source.BBox.MaxX.ToString(formatInfo), source.BBox.MaxY.ToString(formatInfo));
                }
                else
                {
                    queryString.AppendFormat("&BBOX={0},{1},{2},{3}", source.BBox.MinX.ToString(formatInfo), source.BBox.MinY.ToString(formatInfo),
                        source.BBox.MaxX.ToString(formatInfo), source.BBox.MaxY.ToString(formatInfo));
                }
            }
            else
            {
                queryString.AppendFormat("&SRS={0}", source.BBox.CRS.GetSRSShort());
                queryString.AppendFormat("&BBOX={0},{1},{2},{3}", source.BBox.MinX.ToString(formatInfo), source.BBox.MinY.ToString(formatInfo),
                    source.BBox.MaxX.ToString(formatInfo), source.BBox.MaxY.ToString(formatInfo));
            }
            // The pixel size is the source's Width and Height as last set.
            queryString.AppendFormat("&WIDTH={0}&HEIGHT={1}", source.Width.ToString(formatInfo), source.Height.ToString(formatInfo));
            // The default "SE_XML" is never sent; any other non-null format is.
            if (source.ExceptionFormat != null && source.ExceptionFormat != "SE_XML")
                queryString.AppendFormat("&EXCEPTIONS={0}", source.ExceptionFormat);
            // Each dimension is appended unescaped as name=value, in list order.
            foreach (WMSDimensionType x in source.Dimensions)
            {
                queryString.Append("&");
                queryString.Append(x.Dimension);
                queryString.Append("=");
                queryString.Append(x.Value);
            }
            // The SLD and WFS URLs are escaped so their own query characters stay inside one
            // parameter.
            if (source.SLD != null)
                queryString.AppendFormat("&SLD={0}", Uri.EscapeDataString(source.SLD));
            if (source.WFS != null)
                queryString.AppendFormat("&WFS={0}", Uri.EscapeDataString(source.WFS));
            // The annex is appended raw after "&", so it must already be a valid query fragment.
            if (source.QueryAnnex != null && source.QueryAnnex != "")
                queryString.AppendFormat("&{0}", source.QueryAnnex);
            return queryString.ToString();
        }
        #endregion
    }
}
