using System;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Event arguments for the ZoomChange event.
	/// </summary>
	#region ZoomChangedEventHandler
	public class ZoomChangedEventArgs : EventArgs 
	{
		/// <summary>
		/// The scale value of the notch that was selected, taken from the Scales list.
		/// </summary>
		private double scale;
		/// <summary>
		/// The selected scale.
		/// </summary>
		public double Scale 
		{
			get {return this.scale;}
			set {this.scale = value;}
		}
	}
	#endregion
}
