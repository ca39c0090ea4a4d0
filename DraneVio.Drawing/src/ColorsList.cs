using System;
using System.Drawing;
using System.Collections.Generic;

namespace DraneVio.Drawing
{
  [Serializable]
  ///<summary>
  /// Provides colors in List way
  /// </summary>
  public class ColorsList : List<Color>,IColorsProvider, ICloneable
  {
    ///<summary>
    /// Constructor
    /// </summary>
    public ColorsList() : base() { }
    ///<summary>
    /// Sets random colors. For this intention uses System.Drawing.Color.FromArgb(alpha,red,green,blue) method.
    /// </summary>
    /// <param name="size">the number of the colors to create</param>
    /// <param name="seed">the seed of the random number generator</param>
    public void SetRandomColors(int size, int seed)
    {
      // Clearing happens before the size check, so a call with size of zero or less throws and
      // leaves the list empty rather than keeping the previous colours.
      this.Clear();
      this.Capacity = size;
      if (size <= 0) throw new DraneVioException("Size must be larger than 0");
      Random rnd = new Random(seed);
      for (int i = 0; i < size; i++)
      {
        // Random.Next(255) returns 0..254, so a component never reaches 255. The same seed always
        // yields the same sequence of colours.
        this.Add(Color.FromArgb(rnd.Next(255), rnd.Next(255), rnd.Next(255)));
      }
    }
    ///<summary> 
    /// Sets random colors and allows to manage red, green and blue components
    /// </summary>
    /// <param name="size"></param>
    /// <param name="seed"></param>
    /// <param name="minRed">minimal red component value</param>
    /// <param name="maxRed">maximal red component value</param>
    /// <param name="minGreen">minimal green component value</param>
    /// <param name="maxGreen">maximal green component value</param>
    /// <param name="minBlue">minimal blue component value</param>
    /// <param name="maxBlue">maximal blue component value</param>
    public void SetRandomColors(int size, int seed, int minRed, int maxRed, int minGreen, int maxGreen, int minBlue, int maxBlue)
    {
      this.Clear();
      this.Capacity = size;
      if (size <= 0) throw new DraneVioException("Size must be larger than 0");
      Random rnd = new Random(seed);
      // Random.Next(min, max) excludes max, so each component falls in [min, max). With min equal
      // to max the component is min. Values outside 0..255 make Color.FromArgb throw.
      for (int i = 0; i < size; i++) this.Add(Color.FromArgb(rnd.Next(minRed, maxRed), rnd.Next(minGreen, maxGreen), rnd.Next(minBlue, maxBlue)));
    }
    ///<summary>
    /// Returns the color from preset list. If an index is less than 0 the element at position 0 is returned and if an index is greater than or equal to the list length the last element is returned
    /// </summary>
    /// <param name="index">the color number</param>
    /// <returns></returns>
    public Color GetColor(int index)
    {
      int len = this.Count;
      if (len <= 0) throw new DraneVioException("ColorsList is empty");
      // Out-of-range indexes are clamped instead of throwing. For a list of 3 colours, index -5
      // gives element 0 and index 7 gives element 2.
      if (index < 0) return this[0];
      if (index >= len) 
        return this[len-1];
      else
      return this[index];
    }
    ///<summary>
    /// Gets the color from preset list. The color index converted to integer value.
    /// </summary>
    /// <param name="index">the color number</param>
    public Color GetColor(double index)
    {
      // The cast truncates toward zero, so 2.9 selects element 2 and -0.5 selects element 0.
      return GetColor((int)index);
    }

    #region ICloneable Members

    public object Clone()
    {
      // The copy holds its own colour storage, separate from the original list.
      ColorsList copy = new ColorsList();
      copy.AddRange(this);
      return copy;
    }

    #endregion
}
}
