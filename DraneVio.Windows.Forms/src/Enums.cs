using System;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Define the zoom control template.
	/// </summary>
	[Serializable]
	public enum ZoomControlTypes
	{
		/// <summary>
		/// 10 surfaces zoom with blue color.
		/// </summary>
		Zoom10_Blue = 0,
		/// <summary>
		/// 10 surfaces zoom with blue(Hanoi) color.
		/// </summary>
		Zoom10_Blue_Hanoi = 1,
		/// <summary>
		/// 10 surfaces zoom with red color.
		/// </summary>
		Zoom10_Red = 2,
		/// <summary>
		/// 10 surfaces zoom with red(Hanoi) color.
		/// </summary>
		Zoom10_Red_Hanoi = 3,
		/// <summary>
		/// 10 surfaces zoom with green color.
		/// </summary>
		Zoom10_Green = 4,
		/// <summary>
		/// 10 surfaces zoom with green(Hanoi) color.
		/// </summary>
		Zoom10_Green_Hanoi = 5,
		/// <summary>
		/// 12 surfaces zoom with blue color.
		/// </summary>
		Zoom12_Blue = 6,
		/// <summary>
		/// 12 surfaces zoom with red color.
		/// </summary>
		Zoom12_Red = 7,
		/// <summary>
		/// 12 surfaces zoom with green color.
		/// </summary>
		Zoom12_Green = 8,
	}
	/// <summary>
	/// Defines the Cursors tool
	/// </summary>
	#region Enum MapTools
	public enum MapTools
	{
		/// <summary>
		/// None
		/// </summary>
		NONE,
		/// <summary>
		/// Zoom In
		/// </summary>
		ZOOMIN,
		/// <summary>
		/// ZoomOut
		/// </summary>
		ZOOMOUT,
		/// <summary>
		/// Pan
		/// </summary>
		PAN,
		/// <summary>
		/// Center
		/// </summary>
		CENTER,
		/// <summary>
		/// Information
		/// </summary>
		INFO,
		/// <summary>
		/// AddNote
		/// </summary>
		ADDNOTE,
		/// <summary>
		/// EditNote
		/// </summary>
		EDITNOTE,
		/// <summary>
		/// DeleteNote
		/// </summary>
		DELETENOTE,
		/// <summary>
		/// DragNote
		/// </summary>
		DRAGNOTE,
		/// <summary>
		/// External
		/// </summary>
		EXTERNAL,
		/// <summary>
		/// Select
		/// </summary>
		SELECT
	}
	#endregion

	/// <summary>
	/// Specifies the action to use when a stacked tooltip is shown.
	/// </summary>
	#region Enum ToolTipCorner
	internal enum ToolTipCorner
	{
		/// <summary>
		/// If ToolTip can't be shown at the top left corner, no tooltip is shown. 
		/// </summary>
		TopLeft,
		/// <summary>
		/// If ToolTip can't be shown at the top right corner, no tooltip is shown. 
		/// </summary>
		TopRight,
		/// <summary>
		/// If ToolTip can't be shown at the bottom left corner, no tooltip is shown. 
		/// </summary>
		BottomLeft,
		/// <summary>
		/// If ToolTip can't be shown at the bottom right corner, no tooltip is shown. 
		/// </summary>
		BottomRight
	}
	#endregion
}
