/*
 * Builds WCS DescribeCoverage and GetCoverage request URLs from a SourceWCS by appending query
 * parameters to the source address. Both builders first attach the query with '?' or '&', then
 * write the request fields. A Version of exactly "1.0.0" selects the older parameter names
 * (COVERAGE, BBOX, TIME, WIDTH/RESX). Any other version gets identifier, BoundingBox, TimeSequence
 * and grid parameters. All numbers are written with the invariant culture, and a missing coverage
 * or a missing box and time throws DraneVioException. BuildGetCoverage can clip the source's own
 * BBox to the coverage's spatial domain.
 */
using System;
using System.Text;

namespace DraneVio.Content.OGC.WCS
{
    /// <summary>
    /// Build request query string for sources
    /// </summary>
    static public class QueryBuilder
    {
        // The bounding box numbers are rounded here for the request into the decimal format with
        // a normal decimal point '.' rather than a ','.
        static System.Globalization.NumberFormatInfo formatInfo = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

        static public string BuildDescribeCoverage(SourceWCS source)
        {
            // The base URL is the absolute form of the source address, so any query it already
            // carries is kept and extended.
            return BuildDescribeCoverage(source, source.Address.AbsoluteUri);
        }

        static public string BuildDescribeCoverage(SourceWCS source, string url)
        {
            StringBuilder request = new StringBuilder(url);
            // No '?' gets one appended; a URL that already has a query gets '&', unless it already
            // ends in '&' or '?'. So "…/wcs" becomes "…/wcs?" and "…/wcs?map=a" becomes
            // "…/wcs?map=a&".
            if (url.IndexOf('?') < 0)
            {
                request.Append("?");
            }
            else
            {
                if (!url.EndsWith("&") && !url.EndsWith("?"))
                    request.Append("&");
            }
            request.AppendFormat("REQUEST=DescribeCoverage&SERVICE=WCS&VERSION={0}&", source.Version);
            // The comparison is an exact string match; "1.1.0", "1.1" or any other text takes the
            // identifiers form.
            if (source.Version == "1.0.0")
                request.Append("COVERAGE=");
            else
                request.Append("identifiers=");

            // Coverage names are joined with commas, so ["a","b"] gives "a,b"; an empty list
            // leaves the parameter with no value.
            string seperator = "";
            foreach (string coverage in source.Coverages)
            {
                request.Append(seperator + coverage);
                seperator = ",";
            }
            // QueryAnnex is appended as is, without escaping, after the other parameters.
            if (source.QueryAnnex != null && source.QueryAnnex != "")
                request.AppendFormat("&{0}", source.QueryAnnex);

            return request.ToString();
        }
        static public string BuildGetCoverage(SourceWCS source)
        {
            string url = source.Address.AbsoluteUri;
            StringBuilder request = new StringBuilder(url);
            if (url.IndexOf('?') < 0)
            {
                request.Append("?");
            }
            else
            {
                if (!url.EndsWith("&") && !url.EndsWith("?"))
                    request.Append("&");
            }

            // Only Coverages[0] goes into a GetCoverage request; any further names are ignored.
            if (source.Coverages == null || source.Coverages.Count <= 0)
            {
                throw new DraneVioException("Source.Coverages must contain a coverage name");
            }


            if (source.Version == "1.0.0")
            {
                request.AppendFormat("REQUEST=GetCoverage&SERVICE=WCS&VERSION={0}&COVERAGE={1}", source.Version, source.Coverages[0]);
                request.AppendFormat("&CRS={0}", source.CRS.ToString());
                // A request needs either a box or a time; with no box, Time must be set or this
                // throws.
                if (source.BBox == null)
                {
                    if (source.Time == null)
                        throw new DraneVioException("No BBox or Time set in source");
                    request.AppendFormat("&TIME={0}", source.Time);
                }
                else
                {
                    request.AppendFormat("&BBOX={0},{1},{2},{3}",
                        source.BBox.MinX.ToString(formatInfo),
                        source.BBox.MinY.ToString(formatInfo),
                        source.BBox.MaxX.ToString(formatInfo),
                        source.BBox.MaxY.ToString(formatInfo)
                        );

                    // Z bounds are added only when both are numbers, turning the four BBOX values
                    // into six.
                    if (!double.IsNaN(source.BBox.MinZ) && !double.IsNaN(source.BBox.MaxZ))
                    {
                        request.AppendFormat(",{0},{1}", source.BBox.MinZ.ToString(formatInfo), source.BBox.MaxZ.ToString(formatInfo));
                    }
                }
                // int.MinValue and NaN mark unset values: an explicit Width and Height take
                // precedence, and only without them are the resolutions sent.
                if (source.Width != int.MinValue && source.Height != int.MinValue)
                {
                    request.AppendFormat("&WIDTH={0}&HEIGHT={1}", source.Width, source.Height);
                    if (source.Depth != int.MinValue)
                        request.AppendFormat("&DEPTH={0}", source.Depth);
                }
                else
                {
                    if (!double.IsNaN(source.ResX))
                        request.AppendFormat("&RESX={0}", source.ResX.ToString(formatInfo));
                    if (!double.IsNaN(source.ResY))
                        request.AppendFormat("&RESY={0}", source.ResY.ToString(formatInfo));
                    if (!double.IsNaN(source.ResZ))
                        request.AppendFormat("&RESZ={0}", source.ResZ.ToString(formatInfo));
                }
            }
            else
            {
                request.AppendFormat("REQUEST=GetCoverage&SERVICE=WCS&VERSION={0}&identifier={1}", source.Version, source.Coverages[0]);

                // This is the size of one pixel. A box 10 units wide over 100 pixels gives 0.1.
                // With no box there is none.
                double offsetX = source.BBox != null ? source.BBox.Width / source.Width : double.NaN;
                // These offsets are taken from the box as given, before the clipping below changes
                // it.
                double offsetY = source.BBox != null ? source.BBox.Height / source.Height : double.NaN;

                if (source.BBox == null)
                {
                    if (source.Time == null)
                        throw new DraneVioException("No BBox or Time set in source");
                    request.AppendFormat("&TimeSequence={0}", source.Time);
                }
                else
                {
                    // bbox is the same object as source.BBox, so the clipping below is written
                    // into the source.
                    BoundingBox bbox = source.BBox;

                    if (source.CoverageDescription != null)
                    {
                        CoverageDescriptionSpatialDomain domain = source.CoverageDescription.SpatialDomain;
                        if (domain.BoundingBoxes != null)
                        {
                            foreach (BoundingBox area in source.CoverageDescription.SpatialDomain.BoundingBoxes)
                            {
                                if (area.CRS == source.CRS)
                                {
                                    // A box wholly outside the domain throws; one that overlaps it
                                    // is trimmed, so MinX -10 against an area starting at 0
                                    // becomes 0.
                                    if (bbox.MaxX < area.MinX || bbox.MaxY < area.MinY || bbox.MinX > area.MaxX || bbox.MinY > area.MaxY)
                                        throw new DraneVioException("Bounding box is outside of the spatial domain specified region for CRS");
                                    if (bbox.MinX < area.MinX) bbox.MinX = area.MinX;
                                    if (bbox.MaxX > area.MaxX) bbox.MaxX = area.MaxX;
                                    if (bbox.MinY < area.MinY) bbox.MinY = area.MinY;
                                    if (bbox.MaxY > area.MaxY)
                                    {
                                        bbox.MaxY = area.MaxY;
                                    }
                                    // Only the first domain box whose CRS equals the source CRS is
                                    // used.
                                    break;
                                }
                            }
                        }
                    }

                    // Adjust the bounding box by half a pixel to describe the center point of the pixel;
                    // the source keeps the clipped box, which the image covers.
                    bbox = bbox.Clone() as BoundingBox;
                    // With MinX 0, MaxX 10 and Width 100, offsetX is 0.1 and the sent X range
                    // becomes 0.05 to 9.95.
                    bbox.MinX = bbox.MinX + offsetX / 2;
                    bbox.MaxX = bbox.MaxX - offsetX / 2;
                    bbox.MinY = bbox.MinY + offsetY / 2;
                    bbox.MaxY = bbox.MaxY - offsetY / 2;

                    // For a CRS with reversed axis order, each corner is written Y first, giving
                    // MinY,MinX,MaxY,MaxX.
                    if (CoordinateReferenceSystem.ShouldReverseCoordinates(source.CRS))
                        request.AppendFormat(formatInfo, "&BoundingBox={1},{0},{3},{2}", bbox.MinX.ToString(formatInfo), bbox.MinY.ToString(formatInfo), bbox.MaxX.ToString(formatInfo), bbox.MaxY.ToString(formatInfo));
                    else
                        request.AppendFormat(formatInfo, "&BoundingBox={0},{1},{2},{3}", bbox.MinX.ToString(formatInfo), bbox.MinY.ToString(formatInfo), bbox.MaxX.ToString(formatInfo), bbox.MaxY.ToString(formatInfo));

                    if (!double.IsNaN(bbox.MinZ) && !double.IsNaN(bbox.MaxZ))
                    {
                        request.AppendFormat(",{0},{1}", bbox.MinZ.ToString(formatInfo), bbox.MaxZ.ToString(formatInfo));
                    }


                    // The CRS is appended as the last item of the BoundingBox value, after any Z
                    // bounds.
                    request.AppendFormat(",{0}", source.CRS.ToString());
                }

                if (!String.IsNullOrEmpty(source.RangeSubset))
                    request.AppendFormat("&RangeSubset={0}", source.RangeSubset);

                // This branch reads CoverageDescription.SpatialDomain.GridCRS without null checks,
                // so those must be set for non-1.0.0 sources.
                if (source.CoverageDescription.SpatialDomain.GridCRS.GridBaseCRS != null)
                    request.AppendFormat("&GridBaseCRS={0}", source.CoverageDescription.SpatialDomain.GridCRS.GridBaseCRS.GetSRS());
                if (!string.IsNullOrEmpty(source.CoverageDescription.SpatialDomain.GridCRS.GridCS))
                    request.AppendFormat("&GridCS={0}", source.CoverageDescription.SpatialDomain.GridCRS.GridCS);
                if (!string.IsNullOrEmpty(source.CoverageDescription.SpatialDomain.GridCRS.GridType))
                    request.AppendFormat("&GridType={0}", source.CoverageDescription.SpatialDomain.GridCRS.GridType);

                // Axis order for the grid follows GridBaseCRS when one is given, otherwise the
                // request CRS.
                bool shouldReverse = source.CoverageDescription.SpatialDomain.GridCRS.GridBaseCRS != null ? CoordinateReferenceSystem.ShouldReverseCoordinates(source.CoverageDescription.SpatialDomain.GridCRS.GridBaseCRS) : CoordinateReferenceSystem.ShouldReverseCoordinates(source.CRS);
                // The grid starts at the center of the upper-left pixel and rows run down, so the Y
                // offset is negative. With no Width and Height, or no box, the server's own grid is
                // asked for.
                bool sized = source.BBox != null && source.Width != int.MinValue && source.Height != int.MinValue;
                if (sized && shouldReverse)
                {
                    // A box of 0..10 by 0..5 at 100 by 50 pixels gives origin 0.05,4.95 and
                    // offsets 0.1,-0.1; reversed, these are sent as 4.95,0.05 and -0.1,0.1.
                    request.AppendFormat(formatInfo, "&GridOrigin={1},{0}", source.BBox.MinX + offsetX / 2, source.BBox.MaxY - offsetY / 2);
                    request.AppendFormat(formatInfo, "&GridOffsets={1},{0}", offsetX, -offsetY);
                }
                else if (sized)
                {
                    request.AppendFormat(formatInfo, "&GridOrigin={0},{1}", source.BBox.MinX + offsetX / 2, source.BBox.MaxY - offsetY / 2);
                    request.AppendFormat(formatInfo, "&GridOffsets={0},{1}", offsetX, -offsetY);
                }
            }
            // FORMAT is always sent, even when it has no value.
            request.AppendFormat("&FORMAT={0}", source.Format);

            // EXCEPTIONS is left out when it equals the value tested here, and is sent for any
            // other format.
            if (source.ExceptionFormat != "application/vnd.ogc.se_xml")
                request.AppendFormat("&EXCEPTIONS={0}", source.ExceptionFormat);
            if (source.QueryAnnex != null && source.QueryAnnex != "")
                request.AppendFormat("&{0}", source.QueryAnnex);

            return request.ToString();
        }
    }
}
