using System;
using System.Collections.Generic;
using DraneVio.Content;

namespace DraneVio.Drawing
{
  [Serializable]
  ///<summary>
  /// Provides abilities to draw a data object with properties as feature items.
  ///</summary>
  public abstract class RendererFeatureObject : IRenderer, IRendererFeatures, IDisposable
  {
    /// <summary>
    /// Draws the specified data according the given coordinates transformation interface
    /// </summary>
    /// <param name="data">Data to draw</param>
    /// <param name="ct">Coordinates transformation interface</param>
    /// <param name="graphics">graphics to draw on</param>
    public abstract void Draw(System.Drawing.Graphics graphics,IData data,CoordinatesTransform ct);
    /// <summary>
    /// Returns the symbol with regards of item type and properties
    /// </summary>
    /// <param name="item">Feature item to search symbol for</param>
    public abstract ISymbol GetSymbolFromFeature(Content.Features.Item item);
    ///<summary>
    /// Symbol for rendering the features object by default
    ///</summary>
    public abstract ISymbol DefaultSymbol
    { get; set; }
    #region Dynamic properties definition
    /// <summary>
    /// Feature's property name where point rotation is stored
    /// </summary>
    public string PointRotationProperty { get { return pointRotationProperty; } set { pointRotationProperty = value; } }
    /// <summary>
    /// Rotation factor for point feature
    /// </summary>
    public float PointRotationFactor  { get { return pointRotationFactor ; } set { pointRotationFactor = value; } }
    /// <summary>
    /// Property name where point size is stored
    /// </summary>
    public string PointSizeProperty { get { return pointSizeProperty; } set { pointSizeProperty = value; } }
    /// <summary>
    /// Size factor for point feature
    /// </summary>
    public float PointSizeFactor { get { return pointSizeFactor; } set { pointSizeFactor = value; } }
    /// <summary>
    /// Width of line
    /// </summary>
    public string LineWidthProperty { get { return lineWidthProperty; } set { lineWidthProperty = value; } }
    /// <summary>
    /// Line width factor for line feature
    /// </summary>
    public float LineWidthFactor { get { return lineWidthFactor; } set { lineWidthFactor = value; } }
    /// <summary>
    /// Array of the properties to render
    /// </summary>
    public string[] GeometryProperties { get { return geometryProperties; } set { geometryProperties = value; } }
    #endregion

    /// <summary>
    /// This is static, so the setting applies to every renderer in the process. Envelope geometries
    /// are skipped by default.
    /// </summary>
    static bool ignoreEnvelope = true;
    /// <summary>
    /// Whether to skip drawing envelopes
    /// </summary>
    public static bool IgnoreEnvelope { get { return ignoreEnvelope; } set { ignoreEnvelope = value; } }
    /// <summary>
    /// Contains all labels to draw on the map (point symbols)
    /// </summary>
    public virtual SymbolTextStack SymbolLabels { get { return symbolLabels; } set { symbolLabels = value; } }
    /// <summary>
    /// List of the features' properties to draw
    /// </summary>
    public virtual List<String> LabelsTextProperties
    {
      get
      {
        return labelsTextProperties;
      }
      set
      {
        labelsTextProperties = value;
      }
    }
    
    /// <summary>
    /// Draws the specified data according the given destination size and spatial region
    /// </summary>
    /// <param name="data">Data to draw</param>
    /// <param name="width">Destination width in pixels</param>
    /// <param name="height">Destination height in pixels</param>
    /// <param name="bbox">Spatial region</param>
    /// <param name="graphics">graphics to draw on</param>
    public void Draw(System.Drawing.Graphics graphics,IData data,Int32 width, Int32 height, BoundingBox bbox)
    {
      // A new transform is built on every call, capturing the size and bbox at that moment.
      Draw(graphics,data, new CoordinatesTransform(bbox, width, height));
    }
    /// <summary>
    /// Checks if the specified data can be drawn with this renderer
    /// </summary>
    public virtual bool CanRender(IData data)
    {
      // Only DataFeatures instances are accepted. Null returns false instead of throwing.
      return data!=null && data is Content.Features.DataFeatures;
    }
    /// <summary>
    /// Releases all resources used by the object.
    /// </summary>
    public virtual void Dispose() { }

    #region attributes
    /// <summary>
    /// A factor of 1 leaves property values unscaled. The properties default to null, which means
    /// no dynamic value is read.
    /// </summary>
    private float pointRotationFactor = 1;
    private float pointSizeFactor = 1;
    private float lineWidthFactor = 1;
    private string pointRotationProperty = null;
    private string pointSizeProperty = null;
    private string lineWidthProperty = null;
    private string[] geometryProperties = null;
    private SymbolTextStack symbolLabels = null;
    private List<String> labelsTextProperties = null;
    #endregion
  }
}
