/*
 * Describes one tiled map layer: its styles, formats, info formats, dimensions as string lists
 * under string keys, and its tile matrix set links and sets keyed by string. All of these are
 * plain settable properties except the styles.
 */
using System;
using System.Collections.Generic;
using DraneVio;
using DraneVio.Content.OGC.WMTS;

namespace DraneVio.Content.OGC.Capabilities
{
    /// <summary>
    /// Tiled map layer with its formats, dimensions, styles and tile matrix sets.
    /// </summary>
    [Serializable]
    public class LayerItemWMTS : LayerItem
    {
        public LayerItemWMTS() { }

        private List<MapStyle> styles;
        public List<MapStyle> GetStyles() { return this.styles; }
        /// <summary>
        /// The style list is created on the first call, so GetStyles returns null until a style is
        /// added.
        /// </summary>
        public void AddStyle(MapStyle style)
        {
            if (this.styles == null)
                this.styles = new List<MapStyle>();
            this.styles.Add(style);
        }

        public List<FileFormat> Formats { get; set; }
        public List<FileFormat> InfoFormat { get; set; }
        public Dictionary<string, List<string>> Dimensions { get; set; }
        public List<TileMatrixSetLink> TileMatrixSetLinkList { get; set; }
        public Dictionary<string, TileMatrixSet> TileMatrixSetList { get; set; }
    }
}
