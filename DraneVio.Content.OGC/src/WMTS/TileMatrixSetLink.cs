/*
 * Pairs a tile matrix set name with a list of its limits.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraneVio.Content.OGC.WMTS
{
    [Serializable]
    public struct TileMatrixSetLink
    {  
        public string TileMatrixSetName;
        /// <summary>
        /// Copies of this struct share this same list.
        /// </summary>
        public List<TileMatrixLimits> TileMatrixSetLimits;
    }
}
