/*
 * Defines an item that owns an ordered list of child items, and extends copying, equality and
 * disposal to those children. The copy constructor takes the shared fields from any Item, but
 * takes children only from another member. Equality applies the base Item comparison first and
 * then compares the children pair by pair in order. Dispose passes disposal on to each child.
 */
using System;
using System.Collections.Generic;

namespace DraneVio.Content.Features
{
    /// <summary>
    /// Represents a class member, which could be an object or array.
    /// </summary>
    [Serializable()]
    public class ItemMember : Item
    {
        #region Members

        /// <summary>
        /// Starts as an empty list, so a new member reports zero children rather than null.
        /// </summary>
        private ItemList items = new ItemList();
        #endregion

        #region Constructors

        /// <summary>
        /// CTOR
        /// </summary>
        public ItemMember()
        {
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="item">The item to copy in to the new instance.</param>
        public ItemMember(Item item)
        {
            Name = item.Name;
            NamespaceURI = item.NamespaceURI;
            Prefix = item.Prefix;
            Parent = item.Parent;
            Tag = item.Tag;

            if (item.Attributes != null)
                Attributes = item.Attributes.Clone() as ItemList;

            // Only a member source supplies children; for any other item the list is left empty.
            if (item is ItemMember)
            {
                Items = ((ItemMember)item).Items.Clone() as ItemList;
            }
            else
            {
                if (Items != null)
                    Items.Clear();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the items collection of the member.
        /// </summary>
        public ItemList Items
        {
            get { return items; }
            set { items = value; }
        }

        #endregion

        #region Operator overrides

        public static bool operator ==(ItemMember item1, Item item2)
        {
            if (ReferenceEquals(item1, item2)) return true;

            ItemMember item2Mem = (item2 as ItemMember);

            // The base Item comparison checks name, prefix and attributes. The counts must match
            // before the walk, so MoveNext never runs past the end of the second list.
            if ((object)item2Mem == null || (object)item1 == null || (object)item2 == null || (Item)item1 != item2 || item1.Items.Count != item2Mem.Items.Count)
                return false;

            IEnumerator<Item> ei = item2Mem.Items.GetEnumerator();

            // Children are matched by position, so [a,b] and [b,a] are unequal.
            foreach (Item i in item1.Items)
            {
                ei.MoveNext();
                if (!i.Equals(ei.Current))
                    return false;
            }

            return true;
        }

        public static bool operator !=(ItemMember item1, Item item2)
        {
            return !(item1 == item2);
        }

        public override bool Equals(object obj)
        {
            return obj is ItemMember && (ItemMember)obj == this;
        }
        /// <summary>
        /// Hashes only the prefix and name, so members that differ only in their children share a
        /// hash, which stays consistent with equality.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Disposes resources associated with the item.
        /// </summary>
        public override void Dispose()
        {
            foreach (IDisposable disposable in this.items)
                disposable.Dispose();
        }
    }
}
