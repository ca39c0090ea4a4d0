using DraneVio.Content;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// The method that will handle the LayerUpdated event.
	/// </summary>
	public delegate void LayerUpdatedEventHandler (object sender, LayerUpdatedEventArgs e);
	/// <summary>
	/// The method that will handle the ZoomChanged event.
	/// </summary>
	public delegate void ZoomChangedEventHandler (object sender, ZoomChangedEventArgs e);
}
