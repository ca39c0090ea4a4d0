using System;
using System.Text;

namespace DraneVio.Content.OGC.WMTS
{
    /// <summary>A class for construction complete WMTS request query URL.</summary>
    public static class QueryBuilder
    {
        /// <summary>
        /// Invariant number format, so doubles formatted through it print with a dot decimal
        /// separator whatever the thread culture.
        /// </summary>
        private static System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>Builds an GetTile request query using the WMTS source specifications and tile locations.</summary>
        /// <remarks>This method requires a WMTS source.</remarks>
        /// <returns>A URL string that contains the encoded GetTile request parameters.</returns>
        public static string BuildGetTile(SourceWMTS source, string tileMatrix, int tileRow, int tileCol)
        {
            // Exact, case-sensitive match; the RequestMethod setter normalises any RESTful
            // spelling to this form, so other values fall through to KVP.
            if (source.RequestMethod == "GET/RESTful")
            {
                return BuildRESTGetTile(source, tileMatrix, tileRow, tileCol);
            }
            return BuildKVPGetTile(source, tileMatrix, tileRow, tileCol);
        }

        /// <summary>Builds an KVP version of GetTile request query using the WMTS source specifications and tile locations.</summary>
        /// <remarks>This method requires a WMTS source.</remarks>
        /// <returns>A URL string that contains the encoded GetTile request parameters.</returns>
        public static string BuildKVPGetTile(SourceWMTS source, string tileMatrix, int tileRow, int tileCol)
        {
            // AbsoluteUri already carries any query the address has, so parameters are appended
            // rather than starting a new query.
            string baseUrl = source.Address.AbsoluteUri;
            StringBuilder url = new StringBuilder(baseUrl);
            if (!baseUrl.EndsWith("?") && !baseUrl.EndsWith("&"))
            {
                url.Append(baseUrl.Contains("?") ? "&" : "?");
            }
            // Values are appended as they are, with no URL encoding, so names containing "&", "="
            // or spaces pass through unescaped.
            url.Append("service=WMTS&request=GetTile&version=" + source.Version);
            url.Append("&layer=" + source.LayerName);
            url.Append("&style=" + source.Style);
            url.Append("&format=" + source.MimeType);
            url.Append("&TileMatrixSet=" + source.TileMatrixSet.Identifier);
            url.Append("&TileMatrix=" + tileMatrix);
            // Row and column print in the current culture, which for int gives plain digits.
            url.Append("&TileRow=" + tileRow);
            url.Append("&TileCol=" + tileCol);

            // Add dimensions (TIME usually)
            if (source.Dimensions != null)
            {
                // Each dimension becomes its own pair, named by the dimension and in list order;
                // an empty list adds nothing.
                foreach (WMS.WMSDimensionType dim in source.Dimensions)
                {
                    url.Append("&" + dim.Dimension + "=" + dim.Value);
                }
            }

            return url.ToString();
        }

        /// <summary>Builds an REST version of GetTile request query using the WMTS source specifications and tile locations.</summary>
        /// <remarks>This method requires a WMTS source.</remarks>
        /// <returns>A URL string that contains the encoded GetTile request parameters.</returns>
        public static string BuildRESTGetTile(SourceWMTS source, string tileMatrix, int tileRow, int tileCol)
        {
            // Path form: layer/[style/][dimension values/]matrixset/matrix/row/col.extension.
            string baseUrl = source.Address.AbsoluteUri;
            StringBuilder url = new StringBuilder(baseUrl);
            // Ensures exactly one separator before the layer when the address already ends in a
            // slash.
            if (!baseUrl.EndsWith("/"))
            {
                url.Append("/");
            }
            url.Append(source.LayerName);
            url.Append("/");

            // Style
            if (!string.IsNullOrEmpty(source.Style) && source.Style.ToLower() != "default")
            {
                // A null, empty or "default" style (any case) leaves no path segment, so such a
                // style is never sent.
                url.Append(source.Style);
                url.Append("/");
            }

            // Add dimensions (TIME usually)
            if (source.Dimensions != null)
            {
                foreach (WMS.WMSDimensionType dim in source.Dimensions)
                {
                    // Only dimension values go into the path, not their names, so the list order
                    // must match the order the server's template expects.
                    url.Append(dim.Value);
                    url.Append("/");
                }
            }

            // TileMatrixSet
            url.Append(source.TileMatrixSet.Identifier);
            url.Append("/");

            // TileMatrix
            url.Append(tileMatrix);
            url.Append("/");

            // TileRow
            url.Append(tileRow);
            url.Append("/");

            // TileCol
            url.Append(tileCol);

            // Format
            if (!source.Format.Extension.StartsWith("."))
            {
                // Accepts extensions given with or without a leading dot, e.g. "png" and ".png"
                // both end as ".png".
                url.Append(".");
            }
            url.Append(source.Format.Extension);

            return url.ToString();
        }

        /// <summary>Builds an GetTile request query using the WMTS source specifications and tile location.</summary>
        /// <remarks>Finds a matching TileMatrixIdentifier using the scale denomintor parameter.</remarks>
        /// <param name="source"></param>
        /// <param name="scaleDenominator">Scale that should match one of the TileMatrix in this source.</param>
        /// <param name="tileRow">Tile row index.</param>
        /// <param name="tileCol">Tile column index.</param>
        /// <returns>A URL string that contains the encoded GetTile request parameters.</returns>
        public static string BuildGetTile(SourceWMTS source, double scaleDenominator, int tileRow, int tileCol)
        {
            // Exact floating-point equality: the value must come from the same matrix set, not be
            // recomputed; the first equal match wins.
            foreach (TileMatrix matrix in source.TileMatrixSet.TileMatrixes)
            {
                if (matrix.ScaleDenominator == scaleDenominator)
                {
                    return BuildGetTile(source, matrix.Identifier, tileRow, tileCol);
                }
            }
            // Thrown when no matrix has exactly this scale denominator, including when the set has
            // no matrices.
            throw new DraneVioException("The scale denominator value was not found in the associated tile matrix set");
        }

        /// <summary>Builds an KVP version of GetTile request query using the WMTS source specifications and tile location.</summary>
        /// <remarks>Finds a matching TileMatrixIdentifier using the scale denomintor parameter.</remarks>
        /// <param name="source"></param>
        /// <param name="scaleDenominator">Scale that should match one of the TileMatrix in this source.</param>
        /// <param name="tileRow">Tile row index.</param>
        /// <param name="tileCol">Tile column index.</param>
        /// <returns>A URL string that contains the encoded GetTile request parameters.</returns>
        public static string BuildKVPGetTile(SourceWMTS source, double scaleDenominator, int tileRow, int tileCol)
        {
            // Same exact-equality lookup as BuildGetTile, but always produces the KVP form
            // regardless of RequestMethod.
            foreach (TileMatrix matrix in source.TileMatrixSet.TileMatrixes)
            {
                if (matrix.ScaleDenominator == scaleDenominator)
                {
                    return BuildKVPGetTile(source, matrix.Identifier, tileRow, tileCol);
                }
            }
            throw new DraneVioException("The scale denominator value was not found in the associated tile matrix set");
        }

        /// <summary>Builds an REST version of GetTile request query using the WMTS source specifications and tile location.</summary>
        /// <remarks>Finds a matching TileMatrixIdentifier using the scale denomintor parameter.</remarks>
        /// <param name="source"></param>
        /// <param name="scaleDenominator">Scale that should match one of the TileMatrix in this source.</param>
        /// <param name="tileRow">Tile row index.</param>
        /// <param name="tileCol">Tile column index.</param>
        /// <returns>A URL string that contains the encoded GetTile request parameters.</returns>
        public static string BuildRESTGetTile(SourceWMTS source, double scaleDenominator, int tileRow, int tileCol)
        {
            // Same exact-equality lookup, but always produces the path form regardless of
            // RequestMethod.
            foreach (TileMatrix matrix in source.TileMatrixSet.TileMatrixes)
            {
                if (matrix.ScaleDenominator == scaleDenominator)
                {
                    return BuildRESTGetTile(source, matrix.Identifier, tileRow, tileCol);
                }
            }
            throw new DraneVioException("The scale denominator value was not found in the associated tile matrix set");
        }
    }
}
