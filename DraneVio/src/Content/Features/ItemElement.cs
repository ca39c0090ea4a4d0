using System;

namespace DraneVio.Content.Features
{
    /// <summary>
    /// Represents class element, which could be a string, number, or signal.
    /// </summary>
    [Serializable()]
    public class ItemElement : Item
    {
        #region Members

        // value of the item as an object
        private Object valueVal;

        #endregion

        #region Constructors

        /// <summary>
        /// CTOR
        /// </summary>
        public ItemElement()
        {
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="item">The item to copy in to the new instance.</param>
        public ItemElement(Item item)
        {
            Name = item.Name;
            NamespaceURI = item.NamespaceURI;
            Prefix = item.Prefix;
            Parent = item.Parent;
            Tag = item.Tag;

            if (item.Attributes != null)
                Attributes = item.Attributes.Clone() as ItemList;

            if (item is ItemElement)
            {
                // Value is assigned by reference, so both elements hold the same object. Disposing
                // either element disposes that shared value.
                Value = ((ItemElement)item).Value;
            }
            else
            {
                Value = null;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets value of the item as an object.
        /// </summary>
        public Object Value
        {
            get { return valueVal; }
            set { valueVal = value; }
        }
        #endregion

        #region Operator overrides

        public static bool operator ==(ItemElement item1, Item item2)
        {
            // Values are compared with the first operand's Equals, so a boxed int 1 and a long 1
            // are unequal. Equal values must be both null or both non-null.
            return ReferenceEquals(item1, item2) ||
                (
                (object)item1 != null
                && (object)item2 != null
                && item2 is ItemElement
                && (Item)item1 == item2
                && ((item1.Value == null && ((ItemElement)item2).Value == null) || (item1.Value != null && item1.Value.Equals(((ItemElement)item2).Value)))
                );
        }

        public static bool operator !=(ItemElement item1, Item item2)
        {
            return !(item1 == item2);
        }

        public override bool Equals(object obj)
        {
            return obj is ItemElement && (ItemElement)obj == this;
        }

        public override int GetHashCode()
        {
            // A null Value adds nothing to the key. Prefix "a", name "b" and value 5 give "a:b=5".
            // Equal values must produce equal text here.
            string hashKey = Prefix + ":" + Name + "=" + Value;
            return hashKey.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Disposes resources associated with the item.
        /// </summary>
        public override void Dispose()
        {
            IDisposable disposable = this.valueVal as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
