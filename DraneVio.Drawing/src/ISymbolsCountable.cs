namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents class that contains other symbols.
	/// </summary>
	public interface ISymbolsCountable
	{
		/// <summary>
		/// Gets number of symbols.
		/// </summary>
		int Count { get; }
	}
}
