using System;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Defines how to layout picture in symbol.
	/// </summary>
	[Serializable]
	public enum PictureLayout
	{
		/// <summary>
		/// Defines how a picture is fitted inside a symbol.
		/// </summary>
		Stretch,Zoom,Center,None
	}
}
