using System;
using DraneVio.Data;

namespace DraneVio.Windows.Forms
{

    /// <summary>
    /// Passed with AfterLayersAdded. It carries the shared preview map and the list just added to
    /// it. Only this assembly can create it.
    /// </summary>
    public class PreviewLayerToolTipEventArgs : System.EventArgs
    {
        private MultiMap m_MultiMap = null;
        private GeoObjectList m_Layers = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewLayerToolTipEventArgs"/> class.
        /// </summary>
        /// <param name="multimap">The multimap.</param>
        /// <param name="layers">The layers.</param>
        internal PreviewLayerToolTipEventArgs(MultiMap multimap, GeoObjectList layers)
        {
            this.m_MultiMap = multimap;
            this.m_Layers = layers;
        }
        /// <summary>
        /// Gets the MultiMap control on which layers will be displayed.
        /// </summary>
        public MultiMap MultiMap
        {
            get { return m_MultiMap; }
        }
        /// <summary>
        /// Gets the GeoObjectList of layers to display.
        /// </summary>
        public GeoObjectList Layers
        {
            get { return m_Layers; }
        }
    }
}
