namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents interface that supports transparency.
	/// </summary>
	public interface ITransparency
	{
		/// <summary>
		/// Gets or sets alpha channel value.
		/// </summary>
		short Alpha { get; set;}
	}
}
