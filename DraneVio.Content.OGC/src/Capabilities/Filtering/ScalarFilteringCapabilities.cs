/*
 * Groups the non-spatial filter capabilities: a logical-operators flag plus comparison and
 * arithmetic sub-objects. The sub-objects are created with the instance and exposed without
 * setters, so callers always receive the same objects to fill.
 */
namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class ScalarFilteringCapabilities
    {
        public ScalarFilteringCapabilities() { }

        private bool supportsLogical;
        public bool SupportsLogical
        {
            get { return supportsLogical; }
            set { supportsLogical = value; }
        }

        public ComparisonFiltering ComparisonFiltering { get { return this.comparisonOperators; } }
        private ComparisonFiltering comparisonOperators = new ComparisonFiltering();

        public ArithmeticFiltering ArithmeticOperators { get { return this.arithmeticOperators; } }
        private ArithmeticFiltering arithmeticOperators = new ArithmeticFiltering();
    }
}
