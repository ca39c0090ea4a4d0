using System;

namespace DraneVio.Drawing
{
  [Serializable]
  /// <summary>
  /// Pairs a symbol with a value
  /// </summary>
  public struct SymbolValue
  {
    /// <summary> The symbol</summary>
    public ISymbol Symbol;
    /// <summary> The value bound to the symbol</summary>
    public object Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="symbol">the symbol</param>
    /// <param name="value">the value bound to the symbol</param>
    public SymbolValue(ISymbol symbol, object value)
    {
      // The symbol reference is stored as given, so the pair and its creator share the same symbol
      // instance.
      this.Symbol = symbol;
      Value = value;
    }
  }
}
