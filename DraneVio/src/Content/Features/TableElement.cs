/*
 * Declares an internal class that has no fields or methods.
 */
namespace DraneVio.Content.Features
{
    internal class TableElement
    {
    }
}
