using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Represents the serializable wrapper for the class that 
    /// can have different implementation. For instance, can 
    /// hold values for <c>SolidBrush</c>, <c>HatchBrush</c>, 
    /// <c>LinearGradientBrush</c>, <c>TextureBrush</c> classes.
    /// </summary>
    [Serializable()]
    public sealed class SerializableBrush : ISerializable, IDisposable, ICloneable
    {
        /// <summary>
        /// The base <c>Brush</c> object.
        /// </summary>
        [NonSerialized]
        System.Drawing.Brush brush;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SerializableBrush"/> class.
        /// </summary>
        public SerializableBrush()
        {
            this.brush = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SerializableBrush"/> class.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public SerializableBrush(Brush brush)
        {
            this.brush = brush;
        }

        /// <summary>
        /// Gets or sets the base (wrappend) instance.
        /// </summary>
        public Brush Brush
        {
            get { return this.brush; }
            set { this.brush = value; }
        }

        #region ISerializable Members

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SerializableBrush"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        /// <remarks>This constructor is needed for deserialization purposes.</remarks>
        SerializableBrush(SerializationInfo info, StreamingContext context)
        {
            if (brush != null)
            {
                try
                {
                    if (!brush.Equals(Brushes.Transparent))
                        brush.Dispose();
                }
                catch { }
            }
            brush = null;

            // The brush type is stored as a short and selects which keys are read next.
            BrushType bt = (BrushType)info.GetInt16("sb.type");
            switch (bt)
            {
                // Custom brushes are restored by the serializer itself, so the brush type must be
                // serializable.
                case BrushType.CustomBrush:
                    brush = (System.Drawing.Brush)info.GetValue("sb.custom", typeof(System.Drawing.Brush));
                    break;
                case BrushType.SolidBrush:
                    brush = new SolidBrush((System.Drawing.Color)info.GetValue("sb.solid.color", typeof(System.Drawing.Color)));
                    break;
                case BrushType.HatchBrush:
                    brush = new HatchBrush((HatchStyle)info.GetInt16("sb.hatch.style"),
                        (System.Drawing.Color)info.GetValue("sb.hatch.fg", typeof(System.Drawing.Color)),
                        (System.Drawing.Color)info.GetValue("sb.hatch.bg", typeof(System.Drawing.Color)));
                    break;
                case BrushType.TextureBrush:
                    brush = new TextureBrush((System.Drawing.Image)info.GetValue("sb.texture.image", typeof(System.Drawing.Image)),
                        (WrapMode)info.GetInt16("sb.texture.wrapmode"));
                    break;
                case BrushType.LinearGradientBrush:
                    // The angle is not stored and is always restored as 0. Only the rectangle, the
                    // two end colours, wrap mode and gamma correction come back.
                    brush = new LinearGradientBrush((RectangleF)info.GetValue("sb.lineargradient.rect", typeof(RectangleF)),
                        (System.Drawing.Color)info.GetValue("sb.lineargradient.color1", typeof(System.Drawing.Color)),
                        (System.Drawing.Color)info.GetValue("sb.lineargradient.color2", typeof(System.Drawing.Color)), 0f);
                    LinearGradientBrush lb = brush as LinearGradientBrush;
                    lb.WrapMode = (WrapMode)info.GetInt16("sb.lineargradient.wrapmode");
                    lb.GammaCorrection = info.GetBoolean("sb.lineargradient.gammacorrection");
                    break;
                // A null brush round-trips as null.
                case BrushType.NullBrush:
                    break;
                default:
                    throw new SerializationException("Brush type is not supported");
            }
        }


        ///<summary>Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.</summary>
        ///<param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        ///<param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
        ///<exception cref="T:System.Security.SecurityException">The caller does not have the required permission.</exception>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Solid, hatch, gradient and texture brushes are saved field by field. Any other brush
            // is saved whole only if it implements ISerializable, and otherwise this throws.
            if (brush == null)
            {
                info.AddValue("sb.type", (short)BrushType.NullBrush);
                return;
            }

            SolidBrush sb = brush as SolidBrush;
            if (sb != null)
            {
                info.AddValue("sb.type", (short)BrushType.SolidBrush);
                info.AddValue("sb.solid.color", sb.Color);
                return;
            }

            HatchBrush hb = brush as HatchBrush;
            if (hb != null)
            {
                info.AddValue("sb.type", (short)BrushType.HatchBrush);
                info.AddValue("sb.hatch.style", (short)hb.HatchStyle);
                info.AddValue("sb.hatch.fg", hb.ForegroundColor);
                info.AddValue("sb.hatch.bg", hb.BackgroundColor);
                return;
            }

            LinearGradientBrush lb = brush as LinearGradientBrush;
            if (lb != null)
            {
                info.AddValue("sb.type", (short)BrushType.LinearGradientBrush);
                info.AddValue("sb.lineargradient.rect", lb.Rectangle);
                // Only the two end colours are kept. Blend and transform settings are not written.
                info.AddValue("sb.lineargradient.color1", lb.LinearColors[0]);
                info.AddValue("sb.lineargradient.color2", lb.LinearColors[1]);
                info.AddValue("sb.lineargradient.wrapmode", (short)lb.WrapMode);
                info.AddValue("sb.lineargradient.gammacorrection", lb.GammaCorrection);
                return;
            }

            TextureBrush tb = brush as TextureBrush;
            if (tb != null)
            {
                info.AddValue("sb.type", (short)BrushType.TextureBrush);
                info.AddValue("sb.texture.image", tb.Image);
                info.AddValue("sb.texture.wrapmode", (short)tb.WrapMode);
                return;
            }

            if (brush is ISerializable)
            {
                info.AddValue("sb.type", (short)BrushType.CustomBrush);
                info.AddValue("sb.custom", brush);
                return;
            }

            throw new SerializationException("Brush type is can not be serialized.");
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <remarks>To learn more, please see "Implementing a Dispose Method" in the .NET Framework 
        /// Class Library documentation.</remarks>
        public void Dispose()
        {
            if (brush != null)
            {
                try
                {
                    // Brushes.Transparent is a shared system brush, so it is left undisposed. The
                    // wrapper is emptied either way.
                    if (!brush.Equals(Brushes.Transparent))
                        brush.Dispose();
                }
                catch { }
                brush = null;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            SerializableBrush sp = this.MemberwiseClone() as SerializableBrush;
            // A Transparent brush is shared instead of copied. Any other brush is cloned so the
            // copies can be disposed independently.
            if (sp.brush != null && !this.brush.Equals(Brushes.Transparent))
                sp.brush = this.brush.Clone() as System.Drawing.Brush;
            return sp;
        }

        #endregion
    }
}
