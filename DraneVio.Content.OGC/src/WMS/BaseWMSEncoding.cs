/*
 * Declares two serializable holders of WMS request settings: a layer name paired with its style,
 * and a dimension name paired with its value, each set through a constructor or properties.
 */
using System;

namespace DraneVio.Content.OGC.WMS {
    #region Structures

    [Serializable()]
    public class WMSLayerType {

        private string name;
        private string style;

        /// <summary>
        /// Leaves Name and Style null until they are assigned.
        /// </summary>
        public WMSLayerType() { }
        public WMSLayerType(string name, string style) { Name = name; Style = style; }

        public string Name { get { return name; } set { name = value; } }
        public string Style { get { return style; } set { style = value; } }
    }

    [Serializable()]
    public class WMSDimensionType {

        private string dimension;
        private string val;

        /// <summary>
        /// Leaves Dimension and Value null until they are assigned.
        /// </summary>
        public WMSDimensionType() { }
        public WMSDimensionType(string dimension, string val) { Dimension = dimension; Value = val; }

        public string Dimension { get { return dimension; } set { dimension = value; } }
        public string Value { get { return val; } set { val = value; } }
    }

    #endregion
}
