using System;
using System.Collections.Generic;
using System.Globalization;
using DraneVio.Geometries;

namespace DraneVio.Content
{


	namespace Features
	{ // namespace Features

		#region FeatureAnalysis

		public static class FeatureAnalysis
		{ // class FeatureAnalysis

			private static readonly IFormatProvider numbersFormat = CultureInfo.InvariantCulture.NumberFormat;

			/// <summary>
			/// Selects the first non-envelope geometry in the item, or an envelope geometry if no other is found.
			/// </summary>
			/// <param name="member">The member to be analysed.</param>
			/// <returns></returns>
			public static ItemGeometry GetGeometry(ItemMember member)
			{ // GetGeometry

				if (member == null)
				{
					return null;
				}

				// Keeps the last envelope seen, so the result falls back to the deepest or latest
				// envelope only when no other geometry exists anywhere in the subtree.
				ItemGeometry envGeom = null;

				// Children are scanned in order and depth first; the first non-envelope met, at
				// any depth, ends the search at once.
				foreach (Item item in member.Items)
				{ // foreach item

					if (item is ItemGeometry)
					{
						if (((ItemGeometry)item).GeometryObject is Envelope)
						{ // store the envelope
							envGeom = item as ItemGeometry;
						}
						else
						{ // return the first non-envelope geom found
							return item as ItemGeometry;
						}
					}
					else if (item is ItemMember)
					{
						ItemGeometry itemGeom = GetGeometry(item as ItemMember);

						if (itemGeom != null)
						{
							// A nested call returns an envelope only when its whole subtree had
							// nothing else, so the search must go on among the remaining siblings.
							if (!(itemGeom.GeometryObject is Envelope)) // exit the method, thus return first non-envelope geom
							{
								return itemGeom;
							}
							else
							{
								envGeom = itemGeom;
							}
						}
					}

				} // foreach item

				return envGeom; // in the (worst) case only envelope was found

			} // GetGeometry

			/// <summary>
			/// Selects all the geometries in the item.
			/// </summary>
			/// <param name="member">The member to be analysed.</param>
			/// <returns></returns>
			public static List<ItemGeometry> GetAllGeometries(ItemMember member)
			{ // GetAllGeometries

				if (member == null)
				{
					return null;
				}

				// The list is created only on the first match, so a member with no geometries at
				// any depth yields null rather than an empty list; callers must test for null.
				List<ItemGeometry> geoms = null;

				foreach (Item item in member.Items)
				{ // foreach item

					var geometry = item as ItemGeometry;

					if (geometry != null)
					{
						if (geoms == null)
						{
							geoms = new List<ItemGeometry>();
						}

						geoms.Add(geometry);
					}
					else if (item is ItemMember)
					{
						// Elements and other item kinds are skipped; only members are descended
						// into.
						List<ItemGeometry> list = GetAllGeometries(item as ItemMember);

						if (list != null)
						{
							if (geoms == null)
							{
								geoms = new List<ItemGeometry>();
							}

							geoms.AddRange(list);
						}
					}

				} // foreach item

				return geoms;

			} // GetAllGeometries

			/// <summary>
			/// Selects all the elements in the item.
			/// </summary>
			/// <param name="member">The member to be analysed.</param>
			/// <returns></returns>
			public static List<ItemElement> GetAllElements(ItemMember member)
			{ // GetAllElements

				if (member == null)
				{
					return null;
				}

				// Like the geometry search, this returns null, not an empty list, when nothing is
				// found.
				List<ItemElement> elems = null;

				foreach (Item item in member.Items)
				{ // foreach item

					var element = item as ItemElement;

					if (element != null)
					{
						if (elems == null)
						{
							elems = new List<ItemElement>();
						}

						elems.Add(element);
					}
					else if (item is ItemMember)
					{
						List<ItemElement> list = GetAllElements(item as ItemMember);

						if (list != null)
						{
							if (elems == null)
							{
								elems = new List<ItemElement>();
							}

							elems.AddRange(list);
						}
					}

				} // foreach item

				return elems;

			} // GetAllElements

			/// <summary>
			/// Selects all the members in the item.
			/// </summary>
			/// <param name="member">The member to be analysed.</param>
			/// <returns></returns>
			public static List<ItemMember> GetAllMembers(ItemMember member)
			{ // GetAllMembers

				if (member == null)
				{
					return null;
				}

				List<ItemMember> members = null;

				foreach (Item item in member.Items)
				{ // foreach item

					if (item is ItemMember)
					{
						if (members == null)
						{
							members = new List<ItemMember>();
						}

						// The member is added before its descendants, so the list is in pre-order:
						// each parent precedes its children. The root itself is never included.
						members.Add(item as ItemMember);

						List<ItemMember> list = GetAllMembers(item as ItemMember);

						if (list != null)
						{
							if (members == null)
							{
								members = new List<ItemMember>();
							}

							members.AddRange(list);
						}
					}

				} // foreach item

				return members;

			} // GetAllMembers

			/// <summary>
			/// Returns the first element with the given name in depth-first order, checking the
			/// item itself first. A member with that name is not matched; only its children are
			/// searched.
			/// </summary>
			public static ItemElement FindElementByName(Item item, String name)
			{ // FindElementByName

				if (item == null)
				{
					return null;
				}

				var element = item as ItemElement;

				if (element != null && element.Name == name)
				{
					return element;
				}
				else if (item is ItemMember)
				{
					foreach (Item child in (item as ItemMember).Items)
					{
						ItemElement found = FindElementByName(child, name);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindElementByName

			/// <summary>
			/// Finds all the elements with the same name.
			/// </summary>
			/// <param name="item"></param>
			/// <param name="name"></param>
			/// <returns></returns>
			public static List<ItemElement> FindElementsByName(ItemMember item, String name)
			{ // FindElementsByName

				// Gathers every element first and then filters, so the whole tree is walked even
				// when a match sits near the top.
				List<ItemElement> items = GetAllElements(item);

				if (items == null)
				{
					return null;
				}

				List<ItemElement> foundItems = null;

				foreach (ItemElement i in items)
				{
					if (i.Name == name)
					{
						if (foundItems == null)
						{
							foundItems = new List<ItemElement>();
						}

						foundItems.Add(i);
					}
				}

				return foundItems;

			} // FindElementsByName

			/// <summary>
			/// Finds all the members with the same name.
			/// </summary>
			/// <param name="item"></param>
			/// <param name="name"></param>
			/// <returns></returns>
			public static List<ItemMember> FindMembersByName(ItemMember item, String name)
			{ // FindMembersByName

				// The starting member is never a candidate, since the gathered list holds only its
				// descendants.
				List<ItemMember> items = GetAllMembers(item);

				if (items == null)
				{
					return null;
				}

				List<ItemMember> foundItems = null;

				foreach (ItemMember i in items)
				{
					if (i.Name == name)
					{
						if (foundItems == null)
						{
							foundItems = new List<ItemMember>();
						}

						foundItems.Add(i);
					}
				}

				return foundItems;

			} // FindMembersByName

			public static ItemGeometry FindGeometryByName(Item item, String name)
			{ // FindGeometryByName

				if (item == null)
				{
					return null;
				}

				var geometry = item as ItemGeometry;

				if (geometry != null && geometry.Name == name)
				{
					return geometry;
				}
				else if (item is ItemMember)
				{
					foreach (Item child in (item as ItemMember).Items)
					{
						ItemGeometry found = FindGeometryByName(child, name);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindGeometryByName

			/// <summary>
			/// Unlike the element and geometry searches, any item kind matches here, including a
			/// member, which is returned without searching its children.
			/// </summary>
			public static Item FindItemByName(Item item, String name)
			{ // FindItemByName

				if (item == null)
				{
					return null;
				}

				if (item.Name == name)
				{
					return item;
				}
				else if (item is ItemMember)
				{
					foreach (Item child in (item as ItemMember).Items)
					{
						Item found = FindItemByName(child, name);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindItemByName

			/// <summary>
			/// Fills one slot per name, in the same order as names, and returns how many slots were
			/// filled. Unmatched slots stay null. An empty or null names array gives a null array
			/// and zero.
			/// </summary>
			public static int FindElementsByNames(Item item, String[] names, out ItemElement[] items)
			{ // FindElementsByName

				if (item == null || names == null || names.Length <= 0)
				{
					items = null;
					return 0;
				}

				items = new ItemElement[names.Length];

				return FindElementsByNames2(item, names, ref items);

			} // FindElementsByName

			private static int FindElementsByNames2(Item item, String[] names, ref ItemElement[] items)
			{ // FindElementsByName
				int ret = 0;

				var element = item as ItemElement;

				if (element != null)
				{
					// search in the element list
					for (int i = 0; i < names.Length; i++)
					{
						// Only the first match in depth-first order fills a slot, because filled
						// slots are skipped. If one element's name appears twice in names, it
						// fills both slots and counts twice.
						if (items[i] == null && element.Name == names[i])
						{
							items[i] = element;
							ret++;
						}
					}
					return ret;
				}

				var member = item as ItemMember;

				if (member != null)
				{
					foreach (Item iItem in member.Items)
					{
						ret += FindElementsByNames2(iItem, names, ref items);

						// Stops early once every slot is filled. This relies on each slot counting
						// once, so ret can never exceed the array length.
						if (ret == items.Length)
						{
							return ret;
						}
					}
				}

				return ret;

			} // FindElementsByName

			public static int FindGeometriesByNames(Item item, String[] names, out ItemGeometry[] items)
			{ // FindGeometriesByName

				if (item == null || names == null || names.Length <= 0)
				{
					items = null;
					return 0;
				}

				items = new ItemGeometry[names.Length];

				return FindGeometriesByNames2(item, names, ref items);

			} // FindGeometriesByName

			private static int FindGeometriesByNames2(Item item, String[] names, ref ItemGeometry[] items)
			{ // FindGeometriesByName
				int ret = 0;

				var geometry = item as ItemGeometry;

				if (geometry != null)
				{
					// search in the geometry list
					for (int i = 0; i < names.Length; i++)
					{
						if (items[i] == null && geometry.Name == names[i])
						{
							items[i] = geometry;
							ret++;
						}
					}
					return ret;
				}

				var member = item as ItemMember;

				if (member != null)
				{
					foreach (Item iItem in member.Items)
					{
						ret += FindGeometriesByNames2(iItem, names, ref items);

						if (ret == items.Length)
						{
							return ret;
						}
					}
				}

				return ret;

			} // FindGeometriesByName

			public static int FindItemsByNames(Item item, String[] names, out Item[] items)
			{ // FindItemsByName

				if (item == null || names == null || names.Length <= 0)
				{
					items = null;
					return 0;
				}

				items = new Item[names.Length];

				return FindItemsByNames2(item, names, ref items);

			} // FindItemsByName

			private static int FindItemsByNames2(Item item, String[] names, ref Item[] items)
			{ // FindItemsByName
				// The item itself is tested before its children, so a member whose name matches
				// fills the slot and its subtree can still fill other slots.
				int ret = 0;

				// search in the item list
				for (int i = 0; i < names.Length; i++)
				{
					if (items[i] == null && item.Name == names[i])
					{
						items[i] = item;
						ret++;
					}
				}

				var member = item as ItemMember;

				if (member != null)
				{
					foreach (Item iItem in member.Items)
					{
						ret += FindItemsByNames2(iItem, names, ref items);

						if (ret == items.Length)
						{
							return ret;
						}
					}
				}

				return ret;

			} // FindItemsByName

			/// <summary>
			/// Returns the first item, in depth-first order, that matches any of the names; the
			/// order of names does not set priority. There is no null check, so a null item or null
			/// names throws.
			/// </summary>
			public static Item FindItemByNames(Item item, String[] names)
			{ // FindItemByName
				// search in the item list
				for (int i = 0; i < names.Length; i++)
				{
					if (item.Name == names[i])
					{
						return item;
					}
				}

				var member = item as ItemMember;

				if (member != null)
				{
					foreach (Item iItem in member.Items)
					{
						Item found = FindItemByNames(iItem, names);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindItemByName

			/// <summary>
			/// Does not test for null: a null names array throws once an element is reached, while
			/// a null item simply returns null.
			/// </summary>
			public static ItemElement FindElementByNames(Item item, String[] names)
			{ // FindItemByName

				var element = item as ItemElement;

				if (element != null)
				{
					// search in the element list
					for (int i = 0; i < names.Length; i++)
					{
						if (element.Name == names[i])
						{
							return element;
						}
					}
					// An element has no children, so a non-matching element ends this branch.
					return null;
				}

				var member = item as ItemMember;

				if (member != null)
				{
					foreach (Item iItem in member.Items)
					{
						ItemElement found = FindElementByNames(iItem, names);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindItemByName

			public static ItemGeometry FindGeometryByNames(Item item, String[] names)
			{ // FindItemByName

				var geometry = item as ItemGeometry;

				if (geometry != null)
				{
					// search in the geometry list
					for (int i = 0; i < names.Length; i++)
					{
						if (geometry.Name == names[i])
						{
							return geometry;
						}
					}
					return null;
				}

				var member = item as ItemMember;

				if (member != null)
				{
					foreach (Item iItem in member.Items)
					{
						ItemGeometry found = FindGeometryByNames(iItem, names);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindItemByName

			/// <summary>
			/// Finds an attribute reference in an item, recursively.
			/// </summary>
			/// <param name="item">The item to be searched.</param>
			/// <param name="attribute">The attribute name.</param>
			/// <returns></returns>
			public static Item FindAttribute(Item item, String attribute)
			{ // FindAttribute

				// An item whose Attributes is null is not searched further, even if it is a member
				// with children, so attributes below it are not found.
				if (item == null || item.Attributes == null)
				{
					return null;
				}

				// search on the attribute list of the current item
				foreach (Item attrib in item.Attributes)
				{
					if (attrib.Name == attribute)
					{
						return attrib;
					}
				}

				var member = item as ItemMember;

				if (member != null)
				{
					// search on the child items, in a recursive way
					foreach (Item iItem in member.Items)
					{
						Item found = FindAttribute(iItem, attribute);

						if (found != null)
						{
							return found;
						}
					}
				}

				return null;

			} // FindAttribute

			/// <summary>
			/// Attempts to get a double value from the element value, using the invariant culture format options.
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public static double GetValueAsDouble(ItemElement item)
			{ // GetValueAsDouble

				// A value that is not IConvertible, including null, gives 0. A string is
				// convertible and is parsed with the invariant culture, so "1.5" reads as 1.5; an
				// unparsable string throws rather than giving 0.
				if (item.Value is IConvertible)
				{
					return Convert.ToDouble(item.Value, numbersFormat);
				}

				return 0;

			} // GetValueAsDouble

			/// <summary>
			/// Attempts to get a single value from the element value, using the invariant culture format options.
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public static float GetValueAsSingle(ItemElement item)
			{ // GetValueAsSingle

				if (item.Value is IConvertible)
				{
					return Convert.ToSingle(item.Value, numbersFormat);
				}

				return 0;

			} // GetValueAsSingle

			/// <summary>
			/// Attempts to get a 16-bit integer value from the element value, using the invariant culture format options.
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public static int GetValueAsInt16(ItemElement item)
			{ // GetValueAsInt16

				// Convert.ToInt16 throws an OverflowException outside -32768..32767 even though an
				// int is returned, so values fitting Int32 but not Int16 fail here.
				if (item.Value is IConvertible)
				{
					return Convert.ToInt16(item.Value, numbersFormat);
				}

				return 0;

			} // GetValueAsInt16

			/// <summary>
			/// Attempts to get a 32-bit integer value from the element value, using the invariant culture format options.
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public static int GetValueAsInt32(ItemElement item)
			{ // GetValueAsInt32

				if (item.Value is IConvertible)
				{
					return Convert.ToInt32(item.Value, numbersFormat);
				}

				return 0;

			} // GetValueAsInt32

			/// <summary>
			/// Attempts to get a 64-bit integer value from the element value, using the invariant culture format options.
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public static long GetValueAsInt64(ItemElement item)
			{ // GetValueAsInt64

				if (item.Value is IConvertible)
				{
					return Convert.ToInt64(item.Value, numbersFormat);
				}

				return 0;

			} // GetValueAsInt64

			/// <summary>
			/// Creates a bounding box from the geometries of a list of items
			/// </summary>
			/// <param name="features"></param>
			/// <returns></returns>
			public static BoundingBox GetBoundingBox(ItemList features)
			{ // GetBoundingBox

				// Any exception inside, such as a failure while combining extents, gives null, the
				// same result as a list with no geometry.
				try
				{
					if (features == null)
					{
						return null;
					}

					// until we find the first valid geometry:
					BoundingBox bb = null;

					for (int featureIndex = 0; featureIndex < features.Count; featureIndex++)
					{ // foreach feature

						// Features that are not members become null here, and GetAllGeometries
						// returns null for them, so they are skipped.
						List<ItemGeometry> geoms = GetAllGeometries(features[featureIndex] as ItemMember);

						if (geoms != null)
						{
							foreach (ItemGeometry feature in geoms)
							{ // foreach geom on the feature

								IGeometryBase geomBase = feature.GeometryObject;

								if (geomBase != null)
								{
									bb += geomBase.Extent;
								}
							}
						}

					} // foreach feature

					return bb;
				}
				catch
				{
					return null;
				}

			} // GetBoundingBox

		} // class FeatureAnalysis

		#endregion FeatureAnalysis

		#region ItemList

		[Serializable]
		public class ItemList : List<Item>, ICloneable, IDisposable
		{
			public ItemList() { }

			public ItemList(int capacity) : base(capacity) { }

			/// <summary>
			/// Finds the index of the specified object in the list, but using the must strict object reference. Regular 'IndexOf' can return wrong objects when some are Equals().
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public int FindItemByReference(Item item)
			{ // FindItemByReference

				for (int i = 0; i < Count; i++)
				{
					if (ReferenceEquals(item, this[i]))
					{
						return i;
					}
				}

				return -1;

			} // FindItemByReference

			public virtual object Clone()
			{ // Clone
				// Shallow copy: both lists share the same items, so disposing one list disposes
				// items still held by the other.
				var c = new ItemList();
				c.AddRange(this);
				return c;
			} // Clone

			public void Dispose()
			{ // Dispose
				// Every element must implement IDisposable, otherwise the foreach cast throws
				// InvalidCastException; a null element also throws.
				foreach (IDisposable i in this)
				{
					i.Dispose();
				}
			} // Dispose

		}

		#endregion ItemList

		#region ItemQueue

		[Serializable]
		public class ItemQueue : Queue<Item>, ICloneable, IDisposable
		{
			public ItemQueue() { }

			public virtual object Clone()
			{ // Clone
				var c = new ItemQueue();
				// Enumeration runs from head to tail, so the copy keeps the dequeue order and
				// shares the same items.
				foreach (Item item in this)
				{
					c.Enqueue(item);
				}
				return c;
			} // Clone

			public void Dispose()
			{ // Dispose
				foreach (IDisposable i in this)
				{
					i.Dispose();
				}
			} // Dispose

		}

		#endregion ItemQueue

	} // namespace Features

} // namespace DraneVio.Content
