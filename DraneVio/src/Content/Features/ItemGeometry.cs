using System;
using DraneVio.Geometries;

namespace DraneVio.Content.Features
{
    /// <summary>
    /// Represents an item that holds a geometry object.
    /// </summary>
    [Serializable()]
    public class ItemGeometry : Item
    {
        private IGeometryBase geometry;

        #region Constructors

        /// <summary>
        /// CTOR
        /// </summary>
        public ItemGeometry()
        {
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="item">The item to copy in to the new instance.</param>
        public ItemGeometry(Item item)
        {
            Name = item.Name;
            NamespaceURI = item.NamespaceURI;
            Prefix = item.Prefix;
            Parent = item.Parent;
            Tag = item.Tag;

            if (item.Attributes != null)
                Attributes = item.Attributes.Clone() as ItemList;

            if (item is ItemGeometry)
            {
                // The geometry is shared with the source item, not copied.
                GeometryObject = ((ItemGeometry)item).GeometryObject;
            }
            else
            {
                GeometryObject = null;
            }
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="geometry">The geometry object for the instance.</param>
        public ItemGeometry(IGeometryBase geometry)
        {
            // Name, prefix, namespace and attributes stay null here.
            GeometryObject = geometry;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the geometry object of the item.
        /// </summary>
        public IGeometryBase GeometryObject
        {
            get { return geometry; }
            set { geometry = value; }
        }
        #endregion

        #region Operator overrides

        public static bool operator ==(ItemGeometry item1, Item item2)
        {
            // Items whose GeometryObject is null are equal only when both geometries are null.
            // Geometries whose type is not IComparable only need the same runtime type, while
            // comparable ones must also return 0 from CompareTo.
            return ReferenceEquals(item1, item2) ||
                (
                (object)item1 != null
                && (object)item2 != null
                && item2 is ItemGeometry
                && (Item)item1 == item2
                && (item1.GeometryObject == null || ((ItemGeometry)item2).GeometryObject == null
                ? (object)item1.GeometryObject == (object)((ItemGeometry)item2).GeometryObject
                : item1.GeometryObject.GetType() == ((ItemGeometry)item2).GeometryObject.GetType()
                && (!(item1.GeometryObject is IComparable) || ((IComparable)item1.GeometryObject).CompareTo(((ItemGeometry)item2).GeometryObject) == 0))
                );
        }

        public static bool operator !=(ItemGeometry item1, Item item2)
        {
            return !(item1 == item2);
        }

        public override bool Equals(object obj)
        {
            return obj is ItemGeometry && (ItemGeometry)obj == this;
        }

        public override int GetHashCode()
        {
            // The key uses the geometry's ToString text. Prefix "g" and name "s" give "g:s:"
            // followed by that text.
            string hashKey = Prefix + ":" + Name + ":" + GeometryObject;
            return hashKey.GetHashCode();
        }

        #endregion
    }
}
