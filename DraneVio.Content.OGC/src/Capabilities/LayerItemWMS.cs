/*
 * Defines the WMS layer along with the style, legend and logo records attached to it. Styles and
 * the logo are inherited down the Parent chain, like the base layer's boxes and SRS table, and
 * AddStyle copies the inherited styles on first use. The remaining flags and sizes are plain
 * values that are not inherited. MapStyle groups its legends, and MapStyle and Legend both offer
 * shallow clones.
 */
using System;
using System.Collections.Generic;
using DraneVio;

namespace DraneVio.Content.OGC.Capabilities
{
    [Serializable]
    public class LayerItemWMS : LayerItem
	{
        public LayerItemWMS() { }

        private List<MapStyle> styles;
        public List<MapStyle> GetStyles()
        {
            // Parent is cast to LayerItemWMS, so a WMS layer may only have WMS parents; any other
            // parent makes the cast throw InvalidCastException.
            if (this.styles == null)
            {
                if (this.Parent == null)
                    return null;
                else
                    return ((LayerItemWMS)this.Parent).GetStyles();
            }
            else
                return styles;
        }
        public int AddStyle(MapStyle style)
        {
            if (styles == null)
            {
                // GetStyles runs while styles is still null, so it returns the ancestors' list,
                // whose entries are copied before the new style is added. For example, with a
                // parent that has 2 styles, the first AddStyle here returns index 2, and the
                // copied MapStyle objects are shared with the parent.
                List<MapStyle> parentStyles = this.GetStyles();
                this.styles = new List<MapStyle>();
                if (parentStyles != null)
                    this.styles.AddRange(parentStyles);
            }
            this.styles.Add(style);
            return this.styles.Count - 1;
        }

        private LogoInfo logo;
        public LogoInfo Logo
        {
            get
            {
                // Returns the nearest ancestor's logo object when this layer has none; the same
                // cast rule as in GetStyles applies.
                if (this.logo == null)
                {
                    if (this.Parent == null)
                        return null;
                    else
                        return ((LayerItemWMS)this.Parent).Logo;
                }
                else
                    return this.logo;
            }
            set { this.logo = value; }
        }

        /// <summary>
        /// Unlike styles and the logo, this value and the ones below are not inherited: a child on
        /// which they were never set reports false or 0, whatever its parent holds.
        /// </summary>
        private bool queryable;
        public bool Queryable
        {
          get{ return queryable;}
          set{ queryable = value;}
        }

        private int cascaded;
        public int Cascaded
        {
          get{ return cascaded;}
          set{ cascaded = value;}
        }

        private bool opaque;
        public bool Opaque
        {
          get{ return opaque;}
          set{ opaque = value;}
        }

        private bool noSubsets;
        public bool NoSubsets
        {
          get{ return noSubsets;}
          set{ noSubsets = value;}
        }
        private int fixedWidth;
        public int FixedWidth
        {
          get{ return fixedWidth;}
          set{ fixedWidth = value;}
        }
        private int fixedHeight;
        public int FixedHeight
        {
          get{ return fixedHeight;}
          set{ fixedHeight = value;}
        }

        private float scaleHintMin;
        public float ScaleHintMin
        {
          get{ return scaleHintMin;}
          set{ scaleHintMin = value;}
        }
        private float scaleHintMax;
        public float ScaleHintMax
        {
          get{ return scaleHintMax;}
          set{ scaleHintMax = value;}
        }
    }

   
    /// <summary>
    /// Describes one legend image by its address, format and pixel size; ToString shows the
    /// address.
    /// </summary>
    [Serializable]
    public class Legend : ICloneable
    {
         public Legend() { }        
        private string address;
        /// <summary>
        /// Https address of image
        /// </summary>
        public string Address
        {
            get{ return address;}
            set{ address = value;}
        }

        private string format;
        /// <summary>
        /// Format type of image contained by address
        /// Usually a mime content string
        /// </summary>
        public string Format
        {
            get{ return format;}
            set{ format = value;}
        }

        private int width;
        public int Width
        {
            get{ return width;}
            set{ width = value;}
        }

        private int height;
        public int Height
        {
            get{ return height;}
            set{ height = value;}
        }

        public override string ToString() { return this.Address; }

        public object Clone()
        {
          // MemberwiseClone copies the four fields, so later assignments on the clone do not
          // affect the original.
          return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A logo or attribution image together with its provider; LayerItemWMS.Logo holds it, and
    /// child layers inherit it through that property.
    /// </summary>
    [Serializable]
    public class LogoInfo
	{
        public LogoInfo() { }
        private string address;
        /// <summary>
        /// Https address of image
        /// </summary>
        public string Address
        {
            get{ return address;}
            set{ address = value;}
        }

        private string format;
        /// <summary>
        /// Format type of image contained by address
        /// Usually a mime content string
        /// </summary>
        public string Format
        {
            get{ return format;}
            set{ format = value;}
        }

        private int width;
        public int Width
        {
            get{ return width;}
            set{ width = value;}
        }

        private int height;
        public int Height
        {
            get{ return height;}
            set{ height = value;}
        }

        private string provider;
        public string Provider
        {
            get{ return provider;}
            set{ provider = value;}
        }
        
        private string providerAddress;
        public string ProviderAddress
        {
            get{ return providerAddress;}
            set{ providerAddress = value;}
        }
    }

    /// <summary>
    /// A named style with an optional abstract and a list of legends.
    /// </summary>
    [Serializable]
    public class MapStyle : ICloneable
	{
        public MapStyle() { }

        private string name; // mandatory
        public string Name
		{
			get{ return name;}
			set{ name = value;}
		}

        private string title; //mandatory
        public string Title
		{
			get{ return title;}
			set{ title = value;}
		}

        private string abstractText;
        //optional
        public string Abstract
		{
			get{ return abstractText;}
			set{ abstractText = value;}
		}

        /// <summary>
        /// Starts as an empty list, but the setter accepts any value, null included.
        /// </summary>
        private List<Legend> legends = new List<Legend>();
		public List<Legend> Legends
		{
			get{ return legends;}
            set { this.legends = value; }
		}

        /// <summary>
        /// Uses the same display rule as LayerItem: Title when it is non-empty, otherwise Name.
        /// </summary>
        public override string ToString()
        {
            if (this.Title == null || this.Title.Length == 0)
                return this.Name;
            else
                return this.Title;
        }

        public object Clone()
        {
          // Shallow copy: the clone shares the same Legends list, so a legend added through one
          // shows in the other until a new list is assigned.
          return this.MemberwiseClone();
        }
	}
}
