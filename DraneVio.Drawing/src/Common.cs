namespace DraneVio.Drawing
{
  /// <summary>
  /// Common variables
  /// </summary>
  public static class Common
  {
    /// <summary> Synchronization object</summary>
    public static object CommonSync = new object();
  }
}
