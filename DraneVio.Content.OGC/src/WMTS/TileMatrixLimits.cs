/*
 * Row and column bounds that restrict which tiles of one named tile matrix are used.
 */
using System;

namespace DraneVio.Content.OGC.WMTS
{
    [Serializable()]
    public struct TileMatrixLimits
    {
        public string TileMatrixName;

        public long MinTileRow;
        public long MaxTileRow;

        public long MinTileCol;
        public long MaxTileCol;

        /// <summary>
        /// Without explicit bounds, the limits span the full Int32 range, so every row and column
        /// falls inside.
        /// </summary>
        public TileMatrixLimits(string tileMatrixName) : 
            this(tileMatrixName, Int32.MinValue, Int32.MaxValue, Int32.MinValue, Int32.MaxValue) { }

        public TileMatrixLimits(string tileMatrixName, int minTileRow, int maxTileRow, int minTileCol, int maxTileCol)
        {
            TileMatrixName = tileMatrixName;
            MinTileRow = minTileRow;
            MaxTileRow= maxTileRow;
            MinTileCol = minTileCol;
            MaxTileCol = maxTileCol;
        }
    }
}
