/*
 * Enumerates logical, spatial, binary comparison and arithmetic operators for filters.
 */
namespace DraneVio.Content.OGC.Filters
{   
    /// <summary>
    /// Members number from zero in declaration order, so inserting or reordering shifts every later
    /// value.
    /// </summary>
    public enum LogicalOperators: int
    {
        And,
        Or,
        Not
    }

    public enum SpatialOperators : int
    {
        BBox,
        Equal,
        Beyond,
        Intersect,
        Contain,
        Overlap,
        Cross,
        Touch,
        Disjoint,
        Within,
        /// <summary>
        /// DWithin is last, so its value is 10.
        /// </summary>
        DWithin
    }

    public enum BinaryComparisonOperators : int
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsGreaterThan,
        IsLessThanOrEqualTo,
        IsGreaterThanOrEqualTo
    }

    public enum SimpleArithmeticOperators : int
    {
        Add,
        Substract,
        Multiply,
        Divide
    }
}
