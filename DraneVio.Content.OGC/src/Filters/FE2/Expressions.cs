/*
 * Declares the temporal operator set and an expression contract whose one member returns its XML
 * text.
 */
namespace DraneVio.Content.OGC.Filters.FE2
{
    /// <summary>
    /// Members number from zero in declaration order.
    /// </summary>
    public enum TemporalOperators : int
    {
        After,
        Before,
        Begins,
        BegunBy,
        TContains,
        During,
        TEquals,
        TOverlaps,
        Meets,
        OverlappedBy,
        MetBy,
        Ends,
        EndedBy
    }

    public interface IExpression
    {
        string GetXml();
    }
}
