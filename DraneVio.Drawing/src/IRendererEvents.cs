using System;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents renderer that raises events.
	/// </summary>
	public interface IRendererEvents
	{
		/// <summary>
		/// Occurs when renderer needs redraw.
		/// </summary>
		event EventHandler NeedsRedraw;
	}
}
