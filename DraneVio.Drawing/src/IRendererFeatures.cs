using DraneVio.Content.Features;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents renderer that can draw individual features.
	/// </summary>
	public interface IRendererFeatures
	{
		/// <summary>
		/// Returns symbol for specified feature.
		/// </summary>
		/// <param name="item">Feature item.</param>
		/// <returns>Symbol.</returns>
		ISymbol GetSymbolFromFeature( Item item );

		/// <summary>
		/// Gets or sets default symbol. When Item of Features.UniqueValues class does not exist,
		/// this parameter says whether to draw default symbol or whether it is not to be drawn at all.
		/// </summary>
		ISymbol DefaultSymbol { get; set; }
	}
}
