/*
 * Holds the description of one layer in plain settable properties with no checks, so any of them,
 * the bounding box included, may be null or default until the code that fills it sets a value.
 */
using System;

namespace DraneVio.Content
{
    /// <summary>
    /// Description of a layer offered by a service: identifier, names and extent.
    /// </summary>
    [Serializable]
    public class LayerInfo
    {
        private int id;
        private string name;
        private string title;
        /// <summary>
        /// Named abstractText because abstract is a C# keyword; the Abstract property exposes it.
        /// </summary>
        private string abstractText;
        private string keywords;
        private BoundingBox bbox;

        /// <summary>
        /// Stays 0 until set.
        /// </summary>
        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string Abstract
        {
            get { return this.abstractText; }
            set { this.abstractText = value; }
        }

        public string Keywords
        {
            get { return this.keywords; }
            set { this.keywords = value; }
        }

        public BoundingBox BBox
        {
            get { return this.bbox; }
            set { this.bbox = value; }
        }
    }
}
