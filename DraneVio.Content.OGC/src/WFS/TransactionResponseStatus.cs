/*
 * Outcome states for a WFS transaction response; NONE is the zero default.
 */
namespace DraneVio.Content.OGC.WFS
{
    public enum TransactionResponseStatus
    {
        NONE,
        SUCCESS,
        FAILED,
        PARTIAL
    }

}
