/*
 * A value-type record of a WMTS tile matrix set and its matrices. Copies share the same
 * TileMatrixes list, and ToString shows the Title.
 */
using System;
using System.Xml.XPath;
using System.Collections.Generic;

using DraneVio;
using DraneVio.Geometries;

namespace DraneVio.Content.OGC.WMTS
{
    [Serializable()]
	public struct TileMatrixSet
	{
        public string Identifier;

        public string Title;

        public string Abstract;

        public string Keywords;

        public BoundingBox BBox;

        public CoordinateReferenceSystem CRS;

        public string WellKnownScaleSet;
 
        /// <summary>
        /// Null in a default-constructed set.
        /// </summary>
        public List<TileMatrix> TileMatrixes;

        public override string ToString()
        {
            return Title;
        }
	}
}
