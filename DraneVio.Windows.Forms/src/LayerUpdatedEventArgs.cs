using System;
using DraneVio.Data;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Arguments for the LayerUpdated event
	/// </summary>
	public class LayerUpdatedEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the layer given to the constructor; it is handed out as is, with no copy.
		/// </summary>
		private GeoObject go;

		/// <summary>
		/// Constructor
		/// </summary>
		public LayerUpdatedEventArgs(GeoObject go)
		{
			this.go = go;
		}
    
		/// <summary>
		/// The updated layer
		/// </summary>
		public GeoObject Layer
		{
			get
			{
				return this.go;
			}
		}
	}
}
