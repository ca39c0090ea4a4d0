/*
 * Declares the callback signature for handlers of events that carry AddLayerEventArgs.
 */
namespace Gaia
{
    public delegate void AddLayerEventHandler(object sender, AddLayerEventArgs e);
}
