/*
 * A plain serializable record of one WMTS tile matrix: its identity, scale, top-left origin, tile
 * size in pixels and grid size in tiles.
 */
using System;
using System.Xml.XPath;

using DraneVio;
using DraneVio.Geometries;

namespace DraneVio.Content.OGC.WMTS
{
    [Serializable()]
	public class TileMatrix
	{
        public string Identifier;

        public string Title;

        public string Abstract;        

        public double ScaleDenominator;
        public DraneVio.Geometries.Point TopLeftCorner;

        public int TileWidth;
        public int TileHeight;

        public long MatrixWidth; //number of columns
        public long MatrixHeight; //number of rows        
	}
}
