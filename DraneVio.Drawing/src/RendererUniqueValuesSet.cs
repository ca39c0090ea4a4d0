/*
 * Chooses a drawing symbol for each feature by converting one property value to a string and
 * looking it up in a dictionary, using the default symbol when no entry matches. Draw walks the
 * features while holding a lock on the collection, finds each feature's geometry, asks
 * GetSymbolFromFeature for a symbol, then draws that symbol and the labels. GetSymbolFromFeature
 * also changes the chosen symbol's rotation, size or pen width and the label texts from extra
 * properties. Because those shared objects keep the values of the last feature processed, drawing
 * has to follow the lookup directly.
 */
using System;
using System.Collections.Generic;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Drawing;
using System.Drawing;

namespace DraneVio.Drawing
{
    [Serializable]
    public class RendererUniqueValuesSet : RendererFeatureObject
    {
        #region Fields
        /// <summary>
        /// Used when the value is missing, has no dictionary entry, or when no dictionary exists.
        /// Draw refuses to run while this is null.
        /// </summary>
        ISymbol defaultSymbol;
        /// <summary>
        /// Keys are compared with the default string comparer, which is ordinal and case-sensitive,
        /// so a key of "A" does not match a value of "a".
        /// </summary>
        Dictionary<string, ISymbol> dictionary;
        string uniqueValueProperty;
        /// <summary>
        /// Reused across calls. Index 0 holds the value property, 1 rotation, 2 size, 3 line width,
        /// and 4 onward the label text properties.
        /// </summary>
        string[] dynamicPropertyNames = new string[4];
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RendererUniqueValuesSet"/> class.
        /// </summary>
        public RendererUniqueValuesSet()
        {
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the default symbol, that will be used for features, 
        /// that not present in the <c>Dictionary</c>.
        /// </summary>
        public override ISymbol DefaultSymbol
        {
            get
            {
                return this.defaultSymbol;
            }
            set
            {
                this.defaultSymbol = value;
            }
        }

        /// <summary>
        /// Gets or sets symbols and their values. The default symbol.
        /// </summary>
        /// <remarks>The property <c>Dictionary</c> should not be null. If it is the case, an empty one is created immediately.</remarks>
        public Dictionary<string, ISymbol> Dictionary
        {
            get
            {
                // Creates the dictionary lazily so this getter never returns null.
                // GetSymbolFromFeature and Dispose read the field directly, so they can still see
                // null.
                if (this.dictionary == null)
                    this.dictionary = new Dictionary<string, ISymbol>();
                return this.dictionary;
            }
            set
            {
                this.dictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique value property name. 
        /// This value is used to obtain matching symbol for observed feature.
        /// </summary>
        /// <value>The unique value property.</value>
        public string UniqueValueProperty
        {
            get
            {
                return this.uniqueValueProperty;
            }
            set
            {
                this.uniqueValueProperty = value;
            }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Disposes the set of symbols.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            IDisposable disp = this.defaultSymbol as IDisposable;
            if (disp != null)
                disp.Dispose();

            // Checks the field rather than the property, so disposing does not create an empty
            // dictionary.
            if (this.dictionary == null)
                return;

            foreach (KeyValuePair<string, ISymbol> kvp in this.dictionary)
            {
                disp = kvp.Value as IDisposable;
                if (disp != null)
                    disp.Dispose();
            }
        }

        /// <summary>
        /// Gets the symbol object, that should be used to draw particular item.
        /// </summary>
        /// <param name="item">The item, for which to search matching symbol.</param>
        /// <returns>The symbol object, that should be used to draw item.</returns>
        public override ISymbol GetSymbolFromFeature(Item item)
        {
            ItemElement ei;
            ItemElement[] eiAdd = null;
            int nLabels = this.LabelsTextProperties == null ? 0 : this.LabelsTextProperties.Count;
            // When any per-feature property is configured, every name is resolved in one batch
            // call instead of a single lookup.
            bool useDynamicProperties = this.PointRotationProperty != null
                    || this.PointSizeProperty != null
                    || this.LineWidthProperty != null
                    || nLabels > 0;
            if (useDynamicProperties)
            {
                // Reallocated only when the label count changes. For example, two label properties
                // need a length of 6.
                if (this.dynamicPropertyNames == null
                    || this.dynamicPropertyNames.Length != 4 + nLabels)
                {
                    this.dynamicPropertyNames = new string[4 + nLabels];
                }
                this.dynamicPropertyNames[0] = this.uniqueValueProperty;
                this.dynamicPropertyNames[1] = this.PointRotationProperty;
                this.dynamicPropertyNames[2] = this.PointSizeProperty;
                this.dynamicPropertyNames[3] = this.LineWidthProperty;
                for (int i = 0; i < nLabels; i++)
                    this.dynamicPropertyNames[i + 4] = this.LabelsTextProperties[i];
                // The eiAdd entries line up index for index with dynamicPropertyNames, so eiAdd[0]
                // is the unique-value element.
                FeatureAnalysis.FindElementsByNames(item, this.dynamicPropertyNames, out eiAdd);
                ei = eiAdd[0];
            }
            else
                ei = FeatureAnalysis.FindElementByName(item, this.uniqueValueProperty);

            ISymbol result;
            if (ei == null || ei.Value == null || this.dictionary == null)
                result = this.defaultSymbol;
            else
            {
                try
                {
                    // The key is the value's ToString text. For numbers this text follows the
                    // current culture, where 1.5 can become "1,5", so keys must be written the
                    // same way. An unmatched key falls back to the default symbol through the
                    // catch below.
                    result = this.dictionary[ei.Value.ToString()];
                }
                catch (KeyNotFoundException)
                {
                    result = this.defaultSymbol;
                }
            }
            if (useDynamicProperties)
            {
                // Changes the shared symbol object itself. For example, a rotation factor of 2
                // with a value of 45 gives 90, and a size factor of 1.5 with a value of 3 gives
                // 4.5, which the cast truncates to 4.
                SymbolPoint pointis = result as SymbolPoint;
                if (pointis != null)
                {
                    if (eiAdd[1] != null)
                        pointis.Rotation = this.PointRotationFactor * FeatureAnalysis.GetValueAsSingle(eiAdd[1]);
                    if (eiAdd[2] != null)
                        pointis.Size = (int)(this.PointSizeFactor * FeatureAnalysis.GetValueAsSingle(eiAdd[2]));
                }
                else
                {
                    // Pen width is applied only to symbols that are not point symbols and that
                    // expose IDrawPen.
                    IDrawPen pni = result as IDrawPen;
                    if (pni != null && eiAdd[3] != null)
                        pni.PenWidth = (int)(this.LineWidthFactor * FeatureAnalysis.GetValueAsSingle(eiAdd[3]));
                }
                if (this.SymbolLabels != null)
                {
                    // Updates only as many labels as both lists cover. For example, three label
                    // properties but two label symbols update two labels.
                    for (int i = 0; i < Math.Min(dynamicPropertyNames.Length - 4, SymbolLabels.Symbols.Count); i++)
                    {
                        if (eiAdd[i + 4] != null && eiAdd[i + 4].Value != null)
                        {
                            SymbolLabels.Symbols[i].Text = eiAdd[i + 4].Value.ToString();
                        }
                        else if (this.LabelsTextProperties[i] != null)
                        {
                            // Clears the text when a label property is named but not found, so the
                            // previous feature's text does not carry over. A null property name
                            // leaves the text unchanged.
                            SymbolLabels.Symbols[i].Text = "";
                        }
                    }
                }
            }
            return result;
        }

        public override void Draw(System.Drawing.Graphics graphics, IData data, CoordinatesTransform ct)
        {
            // Throws before the data is examined, so even empty data fails when no default symbol
            // is set.
            if (this.defaultSymbol == null)
                throw new DraneVioException("Default symbol was not set");

            // Data that is not DataFeatures is skipped without error.
            DataFeatures ds = data as DataFeatures;
            if (ds == null || !ds.HasData())
                return;
            lock (ds.Features)
            {
                foreach (Item item in ds.Features)
                {
                    ItemGeometry ig;
                    // Without GeometryProperties, the item's own geometry is used. Otherwise the
                    // first matching named geometry property is used.
                    if (this.GeometryProperties == null)
                        ig = FeatureAnalysis.GetGeometry(item as ItemMember);
                    else
                        ig = FeatureAnalysis.FindGeometryByNames(item, this.GeometryProperties);

                    // Items without geometry get neither a symbol nor labels.
                    if (ig != null)
                    {
                        try
                        {
                            // Labels are drawn right after this call because it has just set their
                            // text for this item.
                            ISymbol symbol = this.GetSymbolFromFeature(item);
                            symbol.Draw(graphics, ig, ct);

                            // draw labels
                            if (this.SymbolLabels != null)
                                this.SymbolLabels.Draw(graphics, ig.GeometryObject, ct);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one item is logged and the loop continues with the next
                            // item.
                            MessagesLog.Add(ex);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
