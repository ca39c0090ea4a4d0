using System;
using DraneVio.Data;

namespace Gaia
{
    /// <summary>
    /// Add Layer EventArgs, to be used in the Gaia.FormAddLayer.AddLayer event.
    /// </summary>
    public class AddLayerEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the reference passed in; no copy is made and null is not rejected.
        /// </summary>
        private GeoObject go;
        
		/// <summary>
		/// Constructs a new AddLayerEventArgs instance.
		/// </summary>
		/// <param name="go">The new layer.</param>
        public AddLayerEventArgs(GeoObject go)
        {
            this.go = go;
        }

		/// <summary>
		/// The new layer.
		/// </summary>
        public GeoObject Item { 
			get { return go; }
		}
    }
}
