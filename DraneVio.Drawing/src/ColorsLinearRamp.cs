using System;
using System.Drawing;

namespace DraneVio.Drawing
{
  [Serializable]
  /// <summary>
  /// Provides colors based on linear ramp
  /// </summary>
  public class ColorsLinearRamp : IColorsProvider, ICloneable
  {
    /// <summary>
    /// Gets or sets the starting color
    /// </summary>
    public Color FromColor { get { return fromColor; } set { fromColor = value; } }
    /// <summary>
    /// Gets or sets the ending color
    /// </summary>
    public Color ToColor { get { return toColor; } set { toColor = value; } }
    /// <summary>
    /// Gets or sets the starting value of the linear ramp
    /// </summary>
    public double FromValue { get { return fromValue; } set { fromValue = value; } }
    /// <summary>
    /// Gets or sets the ending value of the linear ramp
    /// </summary>
    public double ToValue { get { return toValue; } set { toValue = value; } }
    /// <summary>
    /// Gets the color based on linear ramp.
    /// </summary>
    public Color GetColor(int index) { return GetColor((double)index); }
    /// <summary>
    /// Gets the color based on linear ramp.
    /// </summary>
    public Color GetColor(double index)
    {
      // Values at or below FromValue give FromColor, and values at or above ToValue give ToColor.
      // If FromValue is not below ToValue, every index returns one of the two end colours.
      if (index <= fromValue) return fromColor;
      if (index >= toValue) return toColor;
      double range = fromValue - toValue; 
      double r,   g,  b, // colors in result
        aR, bR,  // A(anchor) and B(slope) for linear function that returns red component of color
        aG, bG,  // A(anchor) and B(slope) for linear function that returns green component of color
        aB, bB;  // A(anchor) and B(slope) for linear function that returns blue component of color
      if (fromColor.R != toColor.R)
      {
        // Each channel follows value = a + b * channel, solved for the channel. Example: values
        // 0..100, red 0..200 gives b = -100 / -200 = 0.5 and a = 0, so index 50 gives red 100.
        bR = range / (fromColor.R - toColor.R);
        aR = fromValue - bR * fromColor.R;
        r = (index - aR) / bR;
      }
      else // not slope, because magnitudes are equal
        r = fromColor.R;
      // -------------------
      if (fromColor.G != toColor.G)
      {
        bG = range / (fromColor.G - toColor.G);
        aG = fromValue - bG * fromColor.G;
        g = (index - aG) / bG;
      }
      else // not slope, because magnitudes are equal
        g = fromColor.G;
      // -------------------
      if (fromColor.B != toColor.B)
      {
        bB = range / (fromColor.B - toColor.B);
        aB = fromValue - bB * fromColor.B;
        b = (index - aB) / bB;
      }
      else // not slope, because magnitudes are equal
        b = fromColor.B;
      // Casting truncates the interpolated channels, so 99.9 becomes 99. Alpha is always opaque
      // here.
      return Color.FromArgb((int)r, (int)g, (int)b);
    }
    #region ICloneable Members

    /// <summary>
    /// A shallow copy is enough because all fields are value types.
    /// </summary>
    public object Clone() { return this.MemberwiseClone(); }

    #endregion
    #region attributes
    private Color fromColor;
    private Color toColor;
    private double fromValue;
    private double toValue;
    #endregion
  }
}
