using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Represents the serializable wrapper for the class <c>Pen</c>
    /// </summary>
    [Serializable]
    public sealed class SerializablePen : ISerializable, IDisposable, ICloneable, IDeserializationCallback
    {
        /// <summary>
        /// Pen is not serializable itself. Its state is written by hand in GetObjectData.
        /// </summary>
        [NonSerialized]
        Pen pen;

        /// <summary>
        /// Holds the nested brush until OnDeserialization. It is only set for a pen that was saved
        /// with a brush.
        /// </summary>
        [NonSerialized]
        SerializableBrush tempBrush;
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:SerializablePen"/> class.
        /// </summary>
        public SerializablePen()
        {
            this.pen = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SerializablePen"/> class.
        /// </summary>
        /// <param name="pen">The pen.</param>
        public SerializablePen(Pen pen)
        {
            this.pen = pen;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the <c>Pen</c> instance that is wrapped.
        /// </summary>
        public Pen Pen
        {
            get { return this.pen; }
            set { this.pen = value; }
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SerializablePen"/> class.
        /// </summary>
        /// <param name="info">The into.</param>
        /// <param name="context">The context.</param>
        /// <remarks>This constructor is needed for deserialization purposes.</remarks>
        SerializablePen(SerializationInfo info, StreamingContext context)
        {
            if (pen != null)
            {
                try
                {
                    if (!pen.Equals(Pens.Transparent))
                        pen.Dispose();
                }
                catch { }
            }
            pen = null;

            PenType pt = (PenType)info.GetInt16("sp.type");
            switch (pt)
            {
                case PenType.NullPen:
                    return;
                case PenType.BrushPen:
                    // Black is a placeholder. The real brush is applied in OnDeserialization, once
                    // the nested SerializableBrush has been fully restored.
                    pen = new Pen(Color.Black);
                    this.tempBrush = (SerializableBrush)info.GetValue("sp.brush", typeof(SerializableBrush));
                    break;
                case PenType.NormalPen:
                    pen = new Pen((System.Drawing.Color)info.GetValue("sp.color", typeof(System.Drawing.Color)));
                    break;
                default:
                    throw new SerializationException("Unknown pen type");
            }

            // Widths and offsets are stored as double and cast back to float.
            pen.Width = (float)info.GetDouble("sp.width");
            pen.Alignment = (PenAlignment)info.GetInt16("sp.alignment");
            pen.StartCap = (LineCap)info.GetInt16("sp.startcap");
            pen.EndCap = (LineCap)info.GetInt16("sp.endcap");
            pen.DashCap = (DashCap)info.GetInt16("sp.dashcap");
            pen.DashOffset = (float)info.GetDouble("sp.dashoffset");
            pen.DashStyle = (DashStyle)info.GetInt16("sp.dashstyle");
            // The dash pattern is present only when the flag is set. That happens only for the
            // Custom dash style with a pattern.
            bool dp = info.GetBoolean("sp.dashpatternB");
            if (dp)
                pen.DashPattern = (float[])info.GetValue("sp.dashpattern", typeof(System.Array));
            pen.LineJoin = (LineJoin)info.GetInt16("sp.linejoin");
            pen.MiterLimit = (float)info.GetDouble("sp.miterlimit");
            // The compound array is read only when it was stored non-empty.
            dp = info.GetBoolean("sp.compoundarrayB");
            if (dp)
                pen.CompoundArray = (float[])info.GetValue("sp.compoundarray", typeof(float[]));
        }

        /// <summary>Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.</summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
        /// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission.</exception>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (this.pen == null)
            {
                info.AddValue("sp.type", (short)PenType.NullPen);
                return;
            }

            // A pen without a brush is saved by colour. Otherwise its brush is saved through
            // SerializableBrush, and any brush that class rejects makes this throw.
            if (pen.Brush == null)
            {
                info.AddValue("sp.type", (short)PenType.NormalPen);
                info.AddValue("sp.color", pen.Color);
            }
            else
            {
                info.AddValue("sp.type", (short)PenType.BrushPen);
                SerializableBrush tempBrush = new SerializableBrush(pen.Brush);
                info.AddValue("sp.brush", tempBrush);
            }

            info.AddValue("sp.width", (double)pen.Width);
            info.AddValue("sp.alignment", (short)pen.Alignment);
            info.AddValue("sp.startcap", (short)pen.StartCap);
            info.AddValue("sp.endcap", (short)pen.EndCap);
            info.AddValue("sp.dashcap", (short)pen.DashCap);
            info.AddValue("sp.dashoffset", (double)pen.DashOffset);
            info.AddValue("sp.dashstyle", (short)pen.DashStyle);
            // Reading DashPattern is limited to the Custom style, and the flag tells the reader
            // whether the pattern key exists.
            bool dp = pen.DashStyle == DashStyle.Custom && pen.DashPattern != null;
            info.AddValue("sp.dashpatternB", dp);
            if (dp)
                info.AddValue("sp.dashpattern", pen.DashPattern);
            info.AddValue("sp.linejoin", (short)pen.LineJoin);
            info.AddValue("sp.miterlimit", (double)pen.MiterLimit);
            dp = pen.CompoundArray != null && pen.CompoundArray.Length > 0;
            info.AddValue("sp.compoundarrayB", dp);
            if (dp)
                info.AddValue("sp.compoundarray", pen.CompoundArray);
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
            if (pen != null)
            {
                try
                {
                    // Pens.Transparent is a shared system pen, so it is not disposed.
                    if (!pen.Equals(Pens.Transparent))
                        pen.Dispose();
                }
                catch { }
                pen = null;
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
            SerializablePen sp = this.MemberwiseClone() as SerializablePen;
            // A Transparent pen is shared. Other pens are cloned so each copy owns its own pen.
            if (sp.pen != null && !this.pen.Equals(Pens.Transparent))
                sp.pen = this.pen.Clone() as Pen;

            return sp;
        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// Runs after the whole object graph is restored, when the nested brush is complete. Only
        /// then can it replace the placeholder colour.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            if (tempBrush != null)
            {
                pen.Brush = tempBrush.Brush;
            }
        }
        #endregion
    }
}
