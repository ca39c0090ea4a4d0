/*
 * Declares filter kinds plus operand and filter contracts that each render as XML.
 */
namespace DraneVio.Content.OGC.Filters
{
    public enum FilterTypes : int
    {
        None,
        Null,
        Between,
        Like,
        Logical,
        Spatial,
        Binary,
        Id,
        Temporal
    }

    public interface IOperand
    {
        string GetXml();
    }

    public interface IFilter
    {
        /// <summary>
        /// Unlike IOperand.GetXml, this takes the target GML version.
        /// </summary>
        string GetXml(GML.GmlVersions version);
        FilterTypes FilterType { get; }
    }
}
