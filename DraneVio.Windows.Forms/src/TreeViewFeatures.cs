using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DraneVio.Content.Features;
using DraneVio.Geometries;
using Point = DraneVio.Geometries.Point;
using System.Collections;
using System.Drawing.Design;
using DraneVio.Content.OGC;
using System.Globalization;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Represents a tree-view containing feature items.
	/// </summary>
	[ToolboxBitmap(typeof(TreeViewFeatures), "Resources.TreeViewFeatures.bmp")]
	public class TreeViewFeatures: TreeView
	{
		private bool showElementValue = true;
		private bool showElementValueType = false;
		private bool showGeometryValues = true;
		private bool showCollectionsItemsInfo = true;
		private bool showAttributesInfo = true;
		private Color elementColor = Color.DarkBlue;
		private Color geometryColor = Color.DarkGreen;
		private Color memberColor = Color.Black;
        private int maxFeatureNodes = 10;

        private int counter = 0;
        private int counterMax = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeViewFeatures"/> class.
		/// </summary>
		public TreeViewFeatures()
		{
		}

		/// <summary>
		/// Gets or sets if tree.
		/// </summary>
		/// <value>If set to <c>true</c>, shows element nodes with their value (e.g. &quot;Height = 100&quot;).</value>
		[Category("(DraneVio)")]
		[Description("If set to true shows elements with their value (e.g. 'Height = 100').")]
		[DefaultValue(true)]
		public virtual bool ShowElementValue
		{
			get { return showElementValue; }
			set { showElementValue = value; }
		}

		/// <summary>
		/// Gets or sets if tree.
		/// </summary>
		/// <value>If set to <c>true</c>, shows element nodes with their value type (e.g. &quot;Height = 100 [Decimal]&quot;).</value>
		[Category("(DraneVio)")]
		[Description("If set to true shows elements with their value type (e.g. 'Height = 100 [Decimal]').")]
		[DefaultValue(false)]
		public virtual bool ShowElementValueType
		{
			get { return showElementValueType; }
			set { showElementValueType = value; }
		}

		/// <summary>
		/// Gets or sets if tree.
		/// </summary>
		/// <value>If set to <c>true</c>, shows geometries info in node text (e.g. &quot;Point [x=0.0, y=0.0]&quot;).</value>
		[Category("(DraneVio)")]
		[Description("If set to true shows geometries info in node text (e.g. 'Point [x=0.0, y=0.0]').")]
		[DefaultValue(true)]
		public virtual bool ShowGeometryValues
		{
			get { return showGeometryValues; }
			set { showGeometryValues = value; }
		}
		
		/// <summary>
		/// Gets or sets if tree.
		/// </summary>
		/// <value>If set to <c>true</c>, shows multi-geometries info in node text (e.g. &quot;MultiPoint [num items=5]&quot;).</value>
		[Category("(DraneVio)")]
		[Description("If set to true shows multi-geometries info in node text (e.g. 'MultiPoint [num items=5]').")]
		[DefaultValue(true)]
		public virtual bool ShowCollectionsItemsInfo
		{
			get { return showCollectionsItemsInfo; }
			set { showCollectionsItemsInfo = value; }
		}

		/// <summary>
		/// Gets or sets if tree.
		/// </summary>
		/// <value>If set to <c>true</c>, shows attributes with values in node text (e.g. &quot;Point ( srsName=EPSG:4326 )&quot;).</value>
		[Category("(DraneVio)")]
		[Description("If set to true shows attributes with values in node text (e.g. 'Point ( srsName=EPSG:4326 )').")]
		[DefaultValue(true)]
		public virtual bool ShowAttributesInfo
		{
			get { return showAttributesInfo; }
			set { showAttributesInfo = value; }
		}

        /// <summary>
        /// Gets or sets the color of the node with element data.
        /// </summary>
        /// <value>The color of the element text.</value>
		[Category("(DraneVio)")]
		[Description("Text color of element based nodes.")]
		public virtual Color ElementColor
		{
			get { return elementColor; }
			set { elementColor = value; }
		}

        /// <summary>
        /// Gets or sets the color of the node with geometry data.
        /// </summary>
        /// <value>The color of the geometry text.</value>
		[Category("(DraneVio)")]
		[Description("Text color of element based nodes.")]
		public virtual Color GeometryColor
		{
			get { return geometryColor; }
			set { geometryColor = value; }
		}

		/// <summary>
		/// Gets or sets the color of the node with a container of item nodes.
		/// </summary>
		/// <value>The color of the member node text.</value>
		[Category("(DraneVio)")]
		[Description("Text color of element based nodes.")]
		public virtual Color MemberColor
		{
			get { return memberColor; }
			set { memberColor = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of feature nodes.
		/// </summary>
		/// <value>Number of features to create.</value>
		[Category("(DraneVio)")]
		[Description("Limits the number of features to display in the tree-view. Set to -1 for unlimited number of features.")]
		[DefaultValue(10)]
		public virtual int MaximumFeatureNodes
		{
			get { return maxFeatureNodes; }
			set { maxFeatureNodes = value; }
		}

        /// <summary>
        /// Set data to be the only data being shown in the tree. Acts as a combination of BeginUpdate(), Nodes.Clear(), Add data, EndUpdate().
        /// </summary>
        /// <param name="items">The root item to add to <see cref="TreeView.Nodes"/>.</param>
		public virtual void SetData(ItemList items)
		{
			try
			{
				BeginUpdate();
				Nodes.Clear();
                // Must run after Nodes.Clear so the limit is measured from an empty tree rather
                // than from the old nodes.
                resetCounter();
				FillNodes(Nodes, items);
			}
			finally
			{
				EndUpdate();
			}
		}

        /// <summary>
        /// Set data to be the only data being shown in the tree. Acts as a combination of BeginUpdate(), Nodes.Clear(), Add data, EndUpdate().
        /// </summary>
        /// <param name="item">The item to display.</param>
		public virtual void SetData(Item item)
		{
			try
			{
				BeginUpdate();
				Nodes.Clear();
                resetCounter();
				// This path never calls incrementCounter, so a single item and everything under it
				// is added without regard to MaximumFeatureNodes.
				Nodes.Add(GetNodeFromItem(item));
			}
			finally
			{
				EndUpdate();
			}
		}

        /// <summary>
        /// Add data to be shown in the tree. Acts as a combination of BeginUpdate(), Add data, EndUpdate().
        /// </summary>
        /// <param name="items">The root item of items to add to the tree.</param>
		public virtual void AddData(ItemList items)
		{
			try
			{
				BeginUpdate();
                // The counter starts from the nodes already in the tree, so the limit applies only
                // to the items added by this call.
                resetCounter();
				FillNodes(Nodes, items);
			}
			finally
			{
				EndUpdate();
			}
		}

        /// <summary>
        /// Add data to be shown in the tree. Acts as a combination of BeginUpdate(), Add data, EndUpdate().
        /// </summary>
        /// <param name="item">The item to display.</param>
		public virtual void AddData(Item item)
		{
			try
			{
				BeginUpdate();
                resetCounter();
				Nodes.Add(GetNodeFromItem(item));
			}
			finally
			{
				EndUpdate();
			}
		}

        /// <summary>
        /// Formatting number info to use.
        /// </summary>
        static NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;
		
        /// <summary>
        /// Resets the counter to the current number of top-level nodes.
        /// </summary>
        private void resetCounter()
        {
            // The limit counts top-level nodes already present, so AddData adds up to
            // MaximumFeatureNodes more on top of them. With 3 existing nodes and a limit of 10,
            // counterMax is 13. A limit of -1 means no limit, so counterMax is set to
            // int.MaxValue.
            counter = Nodes.Count;
            counterMax = MaximumFeatureNodes < 0 ? int.MaxValue : counter + MaximumFeatureNodes;
        }

        /// <summary>
        /// Increments the counter.
        /// </summary>
        /// <returns>True if should stop.</returns>
        private bool incrementCounter()
        {
            // Returns true once counter passes counterMax. With counter 3 and counterMax 13, the
            // eleventh call (counter 14) stops, so exactly ten items are added.
            counter++;
            if (counter > counterMax)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Builds one node for an item and, for member items, its whole subtree. The first matching
		/// type check decides the icon index and colour; an item of none of the listed kinds keeps
		/// the default image index.
		/// </summary>
		private TreeNode GetNodeFromItem(Item item)
		{
			TreeNode node = new TreeNode(item.Name);
			node.Tag = item;

			if (item is ItemElement)
			{
				if (((ItemElement)item).Value != null)
				{
					if (showElementValue)
					{
						// Floating and integer values are formatted with the invariant number
						// format, so the text does not change with the user's culture (2.5 shows
						// as "2.5", never "2,5"). Other values use their own ToString.
						if (((ItemElement)item).Value is double || ((ItemElement)item).Value is float)
						{
							node.Text += " = " + ((IFormattable)((ItemElement)item).Value).ToString(null, formatInfo);
						}
						else if (((ItemElement)item).Value is int || ((ItemElement)item).Value is uint)
						{
							node.Text += " = " + ((IFormattable)((ItemElement)item).Value).ToString(null, formatInfo);
						}
						else
						{
							node.Text += " = " + ((ItemElement)item).Value;
						}
					}

					if (showElementValueType)
					{
						node.Text += " [" + ((ItemElement)item).Value.GetType().Name + "]";
					}
				}

				node.ForeColor = elementColor;
				node.ImageIndex = 1;
			}
            else if (item is ItemMember)
            {
                // Child items are filled recursively. Only the top-level collection is counted
                // against MaximumFeatureNodes, so nested members are never cut short.
                FillNodes(node.Nodes, ((ItemMember)item).Items);
                node.ForeColor = memberColor;
                node.ImageIndex = 0;
            }
			else if (item is ItemGeometry)
			{
				node.ForeColor = geometryColor;

				if (((ItemGeometry)item).GeometryObject is Point)
				{
					if (showGeometryValues)
					{
						Point p = (Point)((ItemGeometry)item).GeometryObject;
						// X is always written. Y and Z are added only when they are not NaN, so a
						// 2D point shows as "[x=1,y=2] " with no z part.
						node.Text += " [x=" + p.X.ToString(formatInfo);
						if (!double.IsNaN(p.Y))
						{
							node.Text += ",y=" + p.Y.ToString(formatInfo);
						}
						if (!double.IsNaN(p.Z))
						{
							node.Text += ",z=" + p.Z.ToString(formatInfo);
						}
						node.Text += "] ";
					}
					node.ImageIndex = 3;
				}
				else if (((ItemGeometry)item).GeometryObject is LinearCurve)
				{
					node.ImageIndex = 6;
				}
				else if (((ItemGeometry)item).GeometryObject is LinearRing)
				{
					node.ImageIndex = 7;
				}
				else if (((ItemGeometry)item).GeometryObject is LineString)
				{
					node.ImageIndex = 5;
				}
				else if (((ItemGeometry)item).GeometryObject is Polygon)
				{
					if (showGeometryValues)
					{
						LinearRingCollection interiorItems = ((Polygon)((ItemGeometry)item).GeometryObject).Interior;
						// Only the interior ring count is shown, and only when there is at least
						// one ring, so a plain polygon adds no text.
						if (interiorItems.Count > 0)
						{
							node.Text += " [" + interiorItems.Count.ToString(formatInfo) + " interior rings]  ";
						}
					}
					node.ImageIndex = 10;
				}
				else if (((ItemGeometry)item).GeometryObject is Arc)
				{
					node.ImageIndex = 13;
				}
				else if (((ItemGeometry)item).GeometryObject is Ellipse)
				{
					node.ImageIndex = 12;
				}
				else if (((ItemGeometry)item).GeometryObject is ICollection)
				{
					if (showCollectionsItemsInfo)
					{
						ICollection c = ((ItemGeometry)item).GeometryObject as ICollection;
						node.Text += " [" + c.Count.ToString(formatInfo) + " geometries]  ";
					}
					if (((ItemGeometry)item).GeometryObject is PointCollection)
					{
						node.ImageIndex = 4;
					}
					else if (((ItemGeometry)item).GeometryObject is LineStringCollection)
					{
						node.ImageIndex = 8;
					}
					else if (((ItemGeometry)item).GeometryObject is LinearRingCollection)
					{
						node.ImageIndex = 9;
					}
					else if (((ItemGeometry)item).GeometryObject is PolygonCollection)
					{
						node.ImageIndex = 11;
					}
				}
				else if (((ItemGeometry)item).GeometryObject is Envelope)
				{
					node.ImageIndex = 2;
				}
			}

			if (showAttributesInfo)
			{
				if (item.Attributes != null && item.Attributes.Count > 0)
				{
					node.Text += " ( ";
					// Every attribute is cast to ItemElement here. Its value is formatted with the
					// same invariant rules as element values.
					foreach (ItemElement attr in item.Attributes)
					{
						if (attr.Value is double || attr.Value is float)
						{
							node.Text += attr.Name + "=" + ((IFormattable)attr.Value).ToString(null, formatInfo) + " ";
						}
						else if (attr.Value is int || attr.Value is uint)
						{
							node.Text += attr.Name + "=" + ((IFormattable)attr.Value).ToString(null, formatInfo) + " ";
						}
						else
						{
							node.Text += attr.Name + "=" + attr.Value + " ";
						}
					}
					node.Text += ")";
				}
			}
			// Keeps the icon the same when the node is selected; without this the tree would show
			// the default selected image.
			node.SelectedImageIndex = node.ImageIndex;

			return node;
		}
        

		/// <summary>
		/// Add nodes to TreeNodeCollection based on the data specified. Takes into account the MaximumFeatureNodes property.
		/// </summary>
		/// <param name="nodes">The TreeNodeCollection to which to add nodes.</param>
        /// <param name="items">The data to use.</param>
        protected virtual void FillNodes(TreeNodeCollection nodes, ItemList items)
        {
            foreach (Item item in items)
            {
                // Only additions to the control's own root collection are counted. Child
                // collections filled during recursion pass through without touching the counter.
                if ((nodes == Nodes) && incrementCounter())
                {
                    return;
                }
                TreeNode node = GetNodeFromItem(item);
                if (node != null)
                {
                    nodes.Add(node);
                }
            }
        }
	}
}
