namespace DraneVio.Drawing
{
	/// <summary>
	/// Defines pen types.
	/// </summary>
    internal enum PenType
    {
        /// <summary>
        /// Defines the pen types, starting with the case of no pen at all.
        /// </summary>
        NullPen,
        NormalPen,
        BrushPen
    }
}
