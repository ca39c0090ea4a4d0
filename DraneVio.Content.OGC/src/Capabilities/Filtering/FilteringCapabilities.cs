/*
 * Root of the filter capability tree, with one object each for temporal, spatial, scalar and id
 * filtering. All four are created with the instance, so the getters never return null and a parser
 * can fill them in place without allocating anything.
 */
namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class FilteringCapabilities
    {
        public FilteringCapabilities() { }

        public TemporalFilteringCapabilities TemporalFiltering { get { return this.tamporalFiltering; } }
        public SpatialFilteringCapabilities SpatialFiltering { get { return this.spatialFiltering; } }
        public ScalarFilteringCapabilities ScalarFiltering { get { return this.scalarFiltering; } }
        public IdFilteringCapabilities IdFiltering { get { return this.idFiltering; } }
        
        private TemporalFilteringCapabilities tamporalFiltering = new TemporalFilteringCapabilities();
        private SpatialFilteringCapabilities spatialFiltering = new SpatialFilteringCapabilities();
        private ScalarFilteringCapabilities scalarFiltering = new ScalarFilteringCapabilities();
        private IdFilteringCapabilities idFiltering = new IdFilteringCapabilities();
    }
}
