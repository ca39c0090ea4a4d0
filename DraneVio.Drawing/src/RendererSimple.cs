/*
 * Draws a DataFeatures object feature by feature. The constructor sets up default point, line,
 * area and note symbols. Draw first fills dynamicPropertyNames with the names of the per-feature
 * values to read. Then, while holding a lock on the feature collection, it draws every item's
 * geometry, and after that every item's labels in a second pass. GetSymbolFromFeature picks a
 * symbol from the geometry's dimension and stores it in the shared defaultSymbol field. An
 * exception thrown by an item is logged to MessagesLog, and one thrown by a symbol's Draw is
 * swallowed, so one bad item does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DraneVio.Content.Features;
using DraneVio.Content;
using Geometries = DraneVio.Geometries;

namespace DraneVio.Drawing
{
  [Serializable]
  ///<summary>
  /// Provides abilities to draw a data object with properties as feature items.
  ///</summary>
  public class RendererSimple : RendererFeatureObject
  {
    /// <summary>
    /// Constructor of the RendererSimple
    ///</summary>
    public RendererSimple()
    {
      // Default appearance: points have a black outline and white fill, size 10 and no rotation;
      // lines use a black pen; areas have a black outline and white fill; notes use a plain
      // SymbolNote.
      symbolPoints = new SymbolPointSimple();
      symbolPoints.DrawPen = new System.Drawing.Pen(Color.Black);
      symbolPoints.DrawBrush = new System.Drawing.SolidBrush(Color.White);
      symbolPoints.Rotation = 0;
      symbolPoints.Size = 10;
      symbolLines = new SymbolLineSimple();
      symbolLines.DrawPen = new System.Drawing.Pen(Color.Black);
      symbolPolygons = new SymbolAreaSimple();
      symbolPolygons.DrawPen = new System.Drawing.Pen(Color.Black);
      symbolPolygons.DrawBrush = new System.Drawing.SolidBrush(Color.White);
      symbolNotes = new SymbolNote();
    }
    ///<summary>
    /// Releases all resources used by the object.
    /// </summary>
    public override void Dispose()
    {
      // Each symbol is disposed only if it is set. Reading SymbolLabels creates an empty stack
      // when none exists, so that call always has a stack to dispose.
      base.Dispose();
      if (SymbolPoints != null) SymbolPoints.Dispose();
      if (SymbolLines != null) SymbolLines.Dispose();
      if (SymbolPolygons != null) SymbolPolygons.Dispose();
      if (SymbolLabels != null) SymbolLabels.Dispose();
      if (SymbolNotes != null) SymbolNotes.Dispose();
    }

    #region IRenderer Members
    
    /// <summary>
    /// Returns or sets symbol for rendering the features object by default
    /// </summary>
    public override ISymbol DefaultSymbol
    {
      get
      {
        return defaultSymbol;  //default simple symbol
      }
      set
      {
        defaultSymbol = value;
        // The runtime type is tested in the order point, line, area, note, and the value replaces
        // the matching per-kind slot. A symbol of any other type is kept only in defaultSymbol.
        // The getter may later return a different symbol, because GetSymbolFromFeature overwrites
        // the field directly.
        if (defaultSymbol is SymbolPoint)
          symbolPoints = (SymbolPoint) defaultSymbol;
        else if (defaultSymbol is SymbolLine)
          symbolLines = (SymbolLine) defaultSymbol;
        else if (defaultSymbol is SymbolArea)
          symbolPolygons = (SymbolArea) defaultSymbol;
        else if (defaultSymbol is SymbolNote)
          symbolNotes = (SymbolNote) defaultSymbol;
      }
    }
    #endregion
    /// <summary>
    /// Contains symbols to draw point items.
    /// </summary>
    public virtual SymbolPoint SymbolPoints { get { return symbolPoints; } set { symbolPoints = value; } }
    /// <summary>
    /// Contains symbols to draw line items.
    /// </summary>
    public virtual SymbolLine SymbolLines { get { return symbolLines; } set { symbolLines = value; } }
    /// <summary>
    /// Contains symbols to draw polygon items.
    /// </summary>
    public virtual SymbolArea SymbolPolygons { get { return symbolPolygons; } set { symbolPolygons = value; } }
    /// <summary>
    /// Contains symbols to draw note items.
    /// </summary>
    public virtual SymbolNote SymbolNotes { get { return symbolNotes; } set { symbolNotes = value; } }
    /// <summary>
    /// Contains all labels to draw on the map (point symbols)
    /// </summary>
    public override SymbolTextStack SymbolLabels { get { return symbolLabels == null ? symbolLabels = new SymbolTextStack() : symbolLabels; } set { symbolLabels = value; } }
    /// <summary>
    /// List of the features' properties to draw
    /// </summary>
    public override List<String> LabelsTextProperties { get { return labelsTextProperties == null ? labelsTextProperties = new List<String>() : labelsTextProperties; } set { labelsTextProperties = value; } }
    
    /// <summary>
    /// Draws the specified data according the given coordinates transformation interface
    /// </summary>
    /// <param name="data">Data to draw</param>
    /// <param name="ct">Coordinates transformation interface</param>
    ///<param name="graphics">graphics to draw on</param>
    public override void Draw(System.Drawing.Graphics graphics, IData data, CoordinatesTransform ct)
    {
      // CanRender accepts only a non-null DataFeatures instance, so any other data throws here
      // before anything is drawn.
      if (!CanRender(data)) throw new DraneVioException("Only DataFeatures type data can be drawn with this renderer");
      DataFeatures features = data as DataFeatures;
      // A null or empty feature collection draws nothing and returns without an error.
      if (features.Features == null || !features.HasData()) return;
      // Reads the field rather than the property, so no empty list is created just to count it.
      int numOfLabels = labelsTextProperties == null ? 0 : labelsTextProperties.Count;
      int i;
      // Dynamic properties
      if (PointRotationProperty != null || PointSizeProperty != null || LineWidthProperty != null || numOfLabels > 0)
      {
        // Layout: slot 0 is the rotation name, slot 1 the size name, slot 2 the line-width name,
        // and slots 3 onward the label names; unset names stay null. With two label properties the
        // length is 5. The array is reused when its length already matches.
        if (dynamicPropertyNames == null || dynamicPropertyNames.Length!=3+numOfLabels) dynamicPropertyNames = new string[3 + numOfLabels];
        dynamicPropertyNames[0] = this.PointRotationProperty;
        dynamicPropertyNames[1] = this.PointSizeProperty;
        dynamicPropertyNames[2] = this.LineWidthProperty;
        for (i = 0; i < numOfLabels;i++ )  dynamicPropertyNames[i + 3] = labelsTextProperties[i];
      }
      else
        dynamicPropertyNames = null;
      // draw objects
      lock (features.Features)
      {
        // Holding the lock keeps both passes on the same collection. Labels are drawn in the
        // second pass so they sit above every geometry.
        foreach (Item item in features.Features)
        {
          try { DrawFeatures(item, graphics, ct); }
          catch (Exception ex) { MessagesLog.Add(ex); }
        }
        // draw labels on top of all objects
        foreach (Item item in features.Features)
        {
          try { DrawLabels(item, graphics, ct); }
          catch (Exception ex) { MessagesLog.Add(ex); }
        }
      }
    }
    /// <summary>
    /// Returns the symbol with regards of item type and properties
    /// </summary>
    /// <param name="item">Feature item to search symbol for</param>
    public override ISymbol GetSymbolFromFeature(Item item)
    {
      // Element items have no symbol. Note items always use the renderer's note symbol, whatever
      // the item itself carries.
      if (item == null || item is ItemElement) return null;
      else if (item is ItemNote)
        return this.SymbolNotes;
      ItemGeometry geometryObject;
      if (item is ItemMember)
      { // if item is some structured member it must contain one geometry - lets find it
        if (GeometryProperties != null && GeometryProperties.Length > 0) 
          geometryObject = FeatureAnalysis.FindGeometryByNames(item,GeometryProperties);
        else 
          geometryObject = FeatureAnalysis.GetGeometry(item as ItemMember); // taking the FIRST geometry
      }
      else if (item is ItemGeometry)
        geometryObject = item as ItemGeometry;
      else // unknown ItemGeometry type
        return null; 
      // Without a geometry value there is nothing to choose by, so no symbol is returned.
      if (geometryObject == null || geometryObject.GeometryObject == null) return null;
      // Dimension 0 maps to the point symbol and 1 to the line symbol; any other value, for
      // example 2, maps to the area symbol. The choice is written to defaultSymbol without going
      // through the setter, so the per-kind slots stay unchanged.
      switch (geometryObject.GeometryObject.Dimension)
      {
        case 0: // point
          defaultSymbol = SymbolPoints;
          break;
        case 1:// line
          defaultSymbol = SymbolLines;
          break;
        default: // area
          defaultSymbol = SymbolPolygons;
          break;
      }
      return defaultSymbol;
    }
    /// <summary>
    /// Three cases: a bare geometry item, a note item, and any other item, whose geometries and
    /// dynamic values are looked up by name.
    /// </summary>
    private void DrawFeatures(Item item, System.Drawing.Graphics g, CoordinatesTransform ct)
    {
      if (g == null) return;
      if (item is ItemGeometry)
      {
        ItemGeometry item2 = (ItemGeometry)item;
        // IgnoreEnvelope is static and starts as true, so by default envelope geometries are
        // skipped by every renderer.
        if (IgnoreEnvelope && item2.GeometryObject is DraneVio.Geometries.Envelope) return;
        ISymbol symbol = GetSymbolFromFeature(item2);
        if (symbol != null)
        {
          try { symbol.Draw(g, item2.GeometryObject, ct); }
          catch { }
        }
      }
      else if (item is ItemNote)
      {
        try
        {
          // A note's own symbol is used when it is a SymbolNote; otherwise the renderer's note
          // symbol draws it.
          SymbolNote symbol = ((ItemNote)item).Symbol as SymbolNote;
          if (symbol == null)
          {
            defaultSymbol = symbolNotes;
            symbolNotes.Draw(g, item, ct);
          }
          else
            symbol.Draw(g, item, ct);
        }
        catch { }
      }
      else
      {
        ItemElement[] dynamicProps;
        // find elements of current item
        FeatureAnalysis.FindElementsByNames(item, dynamicPropertyNames,out dynamicProps);
        // find all geometry properties of the item
        IList<ItemGeometry> geometries;
        // A non-null GeometryProperties restricts drawing to the named geometries; otherwise all
        // geometries of the member are drawn.
        if (GeometryProperties != null)
        {
          ItemGeometry[] tempGeometries;
          FeatureAnalysis.FindGeometriesByNames(item, GeometryProperties, out tempGeometries);
          geometries = tempGeometries;
        }
        else
          geometries = FeatureAnalysis.GetAllGeometries(item as ItemMember);
        if (geometries != null)
        {
          ISymbol symbol;
          SymbolPoint pointSymbol;
          IDrawPen linePenSymbol;
          foreach (ItemGeometry geometry in geometries)
          {
            if (geometry == null) continue;
            if (IgnoreEnvelope && geometry.GeometryObject is DraneVio.Geometries.Envelope) continue;
            symbol = GetSymbolFromFeature(geometry);
            // The dynamic values change the shared symbol instance itself. A value set for one
            // item stays in place for later items whose element for that slot is null.
            if (dynamicProps != null)
            { // draw with specified symbols
              pointSymbol = symbol as SymbolPoint;
              if (pointSymbol != null)
              {
                // Example: a rotation factor of 1 and a value of 45 give a rotation of 45. A size
                // factor of 2 and a value of 3.6 give (int)7.2, which is 7.
                if (dynamicProps[0] != null) pointSymbol.Rotation = PointRotationFactor * FeatureAnalysis.GetValueAsSingle(dynamicProps[0]);
                if (dynamicProps[1] != null) pointSymbol.Size = (int)(PointSizeFactor * FeatureAnalysis.GetValueAsSingle(dynamicProps[1]));
              }
              else
              {
                // Only non-point symbols that implement IDrawPen take the width. The product is
                // cut to an int, so a width factor of 1 and a value of 0.8 give a width of 0.
                linePenSymbol = symbol as IDrawPen;
                if (linePenSymbol != null && dynamicProps[2] != null) linePenSymbol.PenWidth = (int)(LineWidthFactor * FeatureAnalysis.GetValueAsSingle(dynamicProps[2]));
              }
            }
            if (symbol != null)
            {
              try { symbol.Draw(g, geometry.GeometryObject, ct); }
              catch { }
            }
          }
        }
      }
    }
    /// <summary>
    /// Checks the symbolLabels field, not the property, so labels are drawn only once a stack has
    /// been assigned or created through the getter. Note items get no labels.
    /// </summary>
    private void DrawLabels(Item item, System.Drawing.Graphics g, CoordinatesTransform ct)
    {
      if (g == null || symbolLabels == null) return;
      if (item is ItemGeometry)
      {
        ItemGeometry item2 = (ItemGeometry)item;
        if (IgnoreEnvelope && item2.GeometryObject is DraneVio.Geometries.Envelope) return;
        ISymbol symbol = GetSymbolFromFeature(item2);
        if (symbol != null)
        {
          // For a bare geometry item the stack is drawn with whatever texts it already holds, and
          // only where the geometry has a symbol.
          try { symbolLabels.Draw(g, item2.GeometryObject, ct); }
          catch { }
        }
      }
      else if (!(item is ItemNote))
      {
        ItemElement[] dynamicProps;
        // find elements of current item
        FeatureAnalysis.FindElementsByNames(item, dynamicPropertyNames, out dynamicProps);
        // find all geometry properties of the item
        IList<ItemGeometry> geometries;
        if (GeometryProperties != null)
        {
          ItemGeometry[] tempGeometries;
          FeatureAnalysis.FindGeometriesByNames(item, GeometryProperties, out tempGeometries);
          geometries = tempGeometries;
        }
        else
          geometries = FeatureAnalysis.GetAllGeometries(item as ItemMember);
        if (geometries != null)
        {
          ISymbol symbol;
          foreach (ItemGeometry geometry in geometries)
          {
            if (geometry == null) continue;
            if (IgnoreEnvelope && geometry.GeometryObject is DraneVio.Geometries.Envelope) continue;
            symbol = GetSymbolFromFeature(geometry);
            if (dynamicProps != null) 
            { // copy labels text
              // Updates min(number of label names, number of symbols in the stack) texts. With 2
              // names and 3 stack symbols, the first two texts change. A missing or null value
              // gives an empty text when that label name is set.
              for (int i = 0; i < System.Math.Min(dynamicPropertyNames.Length - 3, symbolLabels.Symbols.Count); i++)
                if (dynamicProps[i + 3] != null && dynamicProps[i+3].Value!=null)
                  symbolLabels.Symbols[i].Text = dynamicProps[i + 3].Value.ToString();
                else if (this.LabelsTextProperties[i]!=null)
                  symbolLabels.Symbols[i].Text = "";
            }
            if (symbol != null)
            {
              try { symbolLabels.Draw(g, geometry.GeometryObject, ct); }
              catch { }
            }
          }
        }
      }
    }
    #region attributes
    private ISymbol defaultSymbol = null;
    private SymbolPoint symbolPoints = null;
    private SymbolLine symbolLines = null;
    private SymbolArea symbolPolygons = null;
    private SymbolNote symbolNotes = null;
    private SymbolTextStack symbolLabels = null;
    private List<String> labelsTextProperties = null;
    /// <summary>
    /// Not serialized, because Draw rebuilds it on every call.
    /// </summary>
    [NonSerialized]
    string[] dynamicPropertyNames;
    #endregion
  }
}
