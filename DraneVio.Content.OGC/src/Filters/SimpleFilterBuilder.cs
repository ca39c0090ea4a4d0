using System.Collections.Generic;
using System.Text;

namespace DraneVio.Content.OGC.Filters
{
    /// <summary>
    /// The simple filter builder is class for facilitate the construction of basic
    /// tasks with a FE (Filter Encoding) 1.1.0 filter.
    /// </summary>
    public static class SimpleFilterBuilder
    {
        /// <summary>
        /// Build a filter by a array of FID.
        /// </summary>
        /// <remarks>
        /// This filter build the fes element <![CDATA[<FeatureId fid="XYZ"/>]]> for an array of FID strings.
        /// </remarks>
        /// <param name="fidCollection">An array of FID.</param>
        /// <returns>A <see cref="string"/>with the filter request.</returns>
        public static string BuildFilterByFid(string[] fidCollection)
        {
            // The fid values are inserted without XML escaping. Null entries are skipped, and an
            // empty array gives an empty Filter element.
            StringBuilder builder = new StringBuilder();

            builder.Append("<ogc:Filter>");

            // A null array makes this foreach throw NullReferenceException.
            foreach (string fid in fidCollection)
            {
                if (fid != null)
                {
                    builder.AppendFormat("<ogc:FeatureId fid=\"{0}\"/>", fid);
                }
            }

            builder.Append("</ogc:Filter>");

            return builder.ToString();
        }

        /// <summary>
        /// Build a filter by a <see cref="List(T)"/> of FID.
        /// </summary>
        /// <remarks>
        /// This filter build the fes element <![CDATA[<FeatureId fid="XYZ"/>]]> for an list of FID strings.
        /// </remarks>
        /// <param name="fidList">A <see cref="List(T)"/> of FID.</param>
        /// <returns>A <see cref="string"/>with the filter request.</returns>
        public static string BuildFilterByFid(List<string> fidList)
        {
            // This matches the array overload: null entries are skipped, and a null list throws.
            StringBuilder builder = new StringBuilder();

            builder.Append("<ogc:Filter>");

            foreach (string fid in fidList)
            {
                if (fid != null)
                {
                    builder.AppendFormat("<ogc:FeatureId fid=\"{0}\"/>", fid);
                }
            }

            builder.Append("</ogc:Filter>");

            return builder.ToString();
        }

        /// <summary>
        /// Builds filter by a FID.
        /// </summary>
        /// <remarks>
        /// This filter build the fes element <![CDATA[<FeatureId fid="XYZ"/>]]> for a FID string.
        /// </remarks>
        /// <param name="fid"></param>
        /// <returns>A <see cref="string"/>with the filter request.</returns>
        public static string BuildFilterByFid(string fid)
        {
            // A null fid produces an empty Filter element, because null entries are skipped.
            return BuildFilterByFid(new string[] { fid });
        }
    }
}
