using System;

namespace DraneVio.Content.Features
{
    /// <summary>
    /// Represents logical content item, that could be an element, property, reference, or namespace declaration.
    /// </summary>
    [Serializable()]
    public abstract class Item : ICloneable, IDisposable
    {
        #region Members

        // prefix of the item
        private String prefix;
        // namespace URI of the item
        private String namespaceUri;
        // name of the item
        private String name;
        // attributes of the item
        private ItemList attributes;
        // parent of the item
        private Item parent;
        // tag field of the item
        private Object tag;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the prefix of the element.
        /// </summary>
        public String Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        /// <summary>
        /// Gets or sets the namespace URI of the element.
        /// </summary>
        public String NamespaceURI
        {
            get { return namespaceUri; }
            set { namespaceUri = value; }
        }


        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the attributes of the item.
        /// </summary>
        public ItemList Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        /// <summary>
        /// Gets or sets parent of the item.
        /// </summary>
        public Item Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Gets or sets the tag information of the item.
        /// </summary>
        public Object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        #endregion

        #region Operator overrides

        /// <summary>
        /// Items are equal when their attributes match in order and their Name and Prefix match.
        /// NamespaceURI, Parent and Tag are not compared.
        /// </summary>
        public static bool operator ==(Item item1, Item item2)
        {
            if (ReferenceEquals(item1, item2)) return true;
            // The casts to object keep these null checks from calling this operator again.
            if ((object)item1 == null || (object)item2 == null) return false;

            // A null attribute list and an empty one count as different.
            if (item1.attributes != null || item2.attributes != null)
            {
                if (item1.attributes == null || item2.attributes == null || item1.attributes.Count != item2.attributes.Count)
                    return false;

                for (int i = 0; i < item1.attributes.Count; i++)
                {
                    // Attributes are compared with their own virtual Equals, so the same
                    // attributes in another order make the items unequal.
                    if (!item1.attributes[i].Equals(item2.attributes[i]))
                        return false;
                }
            }

            return item1.Name == item2.Name && item1.Prefix == item2.Prefix;
        }

        public static bool operator !=(Item item1, Item item2)
        {
            return !(item1 == item2);
        }

        public override bool Equals(object obj)
        {
            return obj is Item && (Item)obj == this;
        }

        public override int GetHashCode()
        {
            // Only the parts that equality requires to match are hashed, so equal items get the
            // same hash. Prefix "gml" and name "pos" give the key "gml:pos".
            string name = this.Prefix + ":" + this.Name;
            return name.GetHashCode();
        }
        
        #endregion

        #region ICloneable Members

        public virtual Object Clone()
        {
            // This is a shallow copy, so the clone shares the attribute list, parent and tag with
            // this item.
            return MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// Disposes resources associated with the item.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
