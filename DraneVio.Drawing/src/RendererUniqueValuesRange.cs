using System;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Drawing;
using System.Drawing;
using System.Globalization;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Picks a symbol per feature by numeric range. Each SymbolValue starts a range that runs up to
    /// the next entry's value.
    /// </summary>
    [Serializable]
    public class RendererUniqueValuesRange : RendererFeatureObject
    {
        /// <summary>
        /// Symbol values are parsed with invariant culture, so "1.5" means one and a half whatever
        /// the thread culture is.
        /// </summary>
        static readonly IFormatProvider numbersFormat = CultureInfo.InvariantCulture.NumberFormat;

        ISymbol defaultSymbol;
        SymbolValue[] symbolValues;
        string uniqueValueProperty;
        /// <summary>
        /// This is a cache of property names and is rebuilt on first use after deserialization.
        /// </summary>
        [NonSerialized]
        string[] dynamicPropertyNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RendererUniqueValuesRange"/> class.
        /// </summary>
        public RendererUniqueValuesRange()
        {
        }

        /// <summary>
        /// Gets or sets the default symbol, that will be used for features, 
        /// that do not have a value in the <c>UniqueValueProperty</c> property.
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
        /// Gets or sets the list with symbols and their values.
        /// </summary>
        /// <remarks>The <c>SymbolValues</c> array and the symbols must be considered 
        /// public properties of the class. The values of the symbols are managed 
        /// by the class so don't change it directly. Array must be sorted in the 
        /// way so that the symbols values are unique.</remarks>
        public SymbolValue[] SymbolValues
        {
            get
            {
                return this.symbolValues;
            }
            set
            {
                this.symbolValues = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique value property name. 
        /// This value is used to obtain matching symbol for observed feature.
        /// </summary>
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

        /// <summary>
        /// Occurs when Item dispose is called. 
        /// Disposes the set of symbols and the default symbol.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            IDisposable disp = this.defaultSymbol as IDisposable;
            if (disp != null)
                disp.Dispose();

            if (this.symbolValues == null)
                return;

            foreach (SymbolValue sv in this.symbolValues)
            {
                disp = sv.Symbol as IDisposable;
                if (disp != null)
                    disp.Dispose();
            }
        }

        /// <summary>
        /// Throws if no default symbol is set. It checks on every call that the values strictly
        /// increase, before any feature is drawn.
        /// </summary>
        public override void Draw(System.Drawing.Graphics graphics, IData data, CoordinatesTransform ct)
        {
            if (this.defaultSymbol == null)
                throw new DraneVioException("Default symbol was not set");

            if (data == null || !data.HasData())
                return;
            if (this.symbolValues != null)
            {
                // Each neighbouring pair must strictly increase. Equal neighbours also throw,
                // because a range would be empty.
                for (int i = 0; i <= this.symbolValues.Length - 2; i++)
                {
                    if (Convert.ToDouble(this.symbolValues[i].Value, numbersFormat)
                        >= Convert.ToDouble(this.symbolValues[i + 1].Value, numbersFormat)
                        )
                        throw new DraneVioException("The SymbolValues array must be sorted and contain unique values");
                }
            }

            DataFeatures ds = data as DataFeatures;
            if (ds == null)
                return;
            // Symbols and labels are shared objects that GetSymbolFromFeature changes per feature,
            // so selecting and drawing happen together inside the lock.
            lock (ds.Features)
            {
                foreach (Item item in ds.Features)
                {
                    ItemGeometry ig;
                    if (this.GeometryProperties == null)
                        ig = FeatureAnalysis.GetGeometry(item as ItemMember);
                    else
                        ig = FeatureAnalysis.FindGeometryByNames(item, this.GeometryProperties);

                    if (ig != null)
                    {
                        try
                        {
                            // The symbol must be drawn right after it is selected, because the
                            // size, rotation and label text just set belong to this feature only.
                            ISymbol symbol = this.GetSymbolFromFeature(item);
                            symbol.Draw(graphics, ig, ct);

                            // draw labels
                            if (this.SymbolLabels != null)
                                this.SymbolLabels.Draw(graphics, ig.GeometryObject, ct);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one feature is logged and drawing moves on to the rest.
                            MessagesLog.Add(ex);
                        }
                    }
                }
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
            // Per-feature size, rotation, width or labels need extra property lookups. Without
            // them only the value property is read.
            bool useDynamicProperties = this.PointRotationProperty != null
                    || this.PointSizeProperty != null
                    || this.LineWidthProperty != null
                    || nLabels > 0;
            if (useDynamicProperties)
            {
                // Layout: index 0 is the value property, 1 rotation, 2 size, 3 line width, and 4
                // onward are the label properties. The array is reallocated only when the label
                // count changes.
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
                FeatureAnalysis.FindElementsByNames(item, this.dynamicPropertyNames, out eiAdd);
                ei = eiAdd[0];
            }
            else
                ei = FeatureAnalysis.FindElementByName(item, this.uniqueValueProperty);

            ISymbol result;
            // A missing element, a null value or no value list all fall back to the default
            // symbol.
            if (ei == null || ei.Value == null || this.symbolValues == null)
                result = this.defaultSymbol;
            else
            {
                // find the index of the symbol using the bisection algorithm.
                int start = (this.symbolValues.Length + 1) / 2;
                int step = start / 2;
                // For one or two entries start/2 is 0. Step is kept at least 1 so the search still
                // moves.
                if (step == 0)
                    step++;

                double featureValue = FeatureAnalysis.GetValueAsDouble(ei);
                while (!double.IsNaN(featureValue) && start >= 0 && start < this.symbolValues.Length)
                {
                    double currVal = Convert.ToDouble(this.symbolValues[start].Value, numbersFormat);
                    // Match when value[start] <= feature < value[start+1], or when start is the
                    // last entry and feature >= its value.
                    if (featureValue >= currVal
                        && (start >= this.symbolValues.Length - 1 || featureValue < Convert.ToDouble(this.symbolValues[start + 1].Value, numbersFormat)))
                        break;
                    if (currVal > featureValue)
                        start -= step;
                    else if (currVal < featureValue)
                        start += step;
                    // The step halves but rounds up, so it stays at 1 rather than reaching 0.
                    step = (step + 1) / 2;
                }
                // A value below the first entry walks past index 0 and is clamped to the first
                // symbol. One above the last entry is clamped to the last symbol.
                if (start < 0)
                    start = 0;
                else if (start >= this.symbolValues.Length)
                    start = this.symbolValues.Length - 1;
                result = double.IsNaN(featureValue) ? this.defaultSymbol : this.symbolValues[start].Symbol;
            }
            if (useDynamicProperties)
            {
                // Changes are written onto the shared symbol instance. They remain until the next
                // feature overwrites them.
                SymbolPoint pointis = result as SymbolPoint;
                if (pointis != null)
                {
                    if (eiAdd[1] != null)
                        pointis.Rotation = this.PointRotationFactor * FeatureAnalysis.GetValueAsSingle(eiAdd[1]);
                    // The cast to int drops the fraction. For example a factor of 1.5 times 3
                    // gives 4.5, which becomes size 4.
                    if (eiAdd[2] != null)
                        pointis.Size = (int)(this.PointSizeFactor * FeatureAnalysis.GetValueAsSingle(eiAdd[2]));
                }
                else
                {
                    IDrawPen pni = result as IDrawPen;
                    if (pni != null && eiAdd[3] != null)
                        pni.PenWidth = (int)(this.LineWidthFactor * FeatureAnalysis.GetValueAsSingle(eiAdd[3]));
                }
                if (this.SymbolLabels != null)
                {
                    // Only as many labels as both the configured properties and the label symbols
                    // allow are filled in.
                    for (int i = 0; i < Math.Min(dynamicPropertyNames.Length - 4, SymbolLabels.Symbols.Count); i++)
                    {
                        if (eiAdd[i + 4] != null)
                        {
                            SymbolLabels.Symbols[i].Text = Convert.ToString(eiAdd[i + 4].Value);
                        }
                        else if (this.LabelsTextProperties[i] != null)
                        {
                            SymbolLabels.Symbols[i].Text = "";
                        }
                    }
                }
            }
            return result;
        }
    }
}
