/*
 * Pairs the supported spatial operators with the accepted geometry operands; both objects are
 * created once with the instance and returned by get-only properties.
 */
namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class SpatialFilteringCapabilities
    {
        public SpatialFilteringCapabilities() { }

        public SpatialFiltering SpatialOperators { get { return this.spatialOperators; } }
        private SpatialFiltering spatialOperators = new SpatialFiltering();

        public GeometryFiltering GeometryOperands { get { return this.geometryOperands; } }
        private GeometryFiltering geometryOperands = new GeometryFiltering();
    }
}
