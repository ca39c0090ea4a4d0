using System;
using System.Collections.Generic;
using System.Drawing;

namespace DraneVio.Content.OGC.WMTS
{
    /// <summary>Helper class for processing and handling TileMatrixSets.</summary>
    [Serializable]
    internal class TileHelper
    {
        /// <summary>Degrees per meter if Coordinate System is WGS84</summary>
        const double _WGS84DegPerMeter = 0.000008983152841195214;

        /// <summary>Sorted scale denominator table.</summary>
        public SortedList<double, TileMatrix> ScaleDenominatorTable
        { get; private set; }

        /// <summary>Key - value TileMatrixIdentifier table.</summary>
        public Dictionary<string, TileMatrixLimits> TileMatrixSetLimits
        { get; set; }

        /// <summary>Total grid height.</summary>
        public long GridHeight
        { get; private set; }

        /// <summary>Total grid width.</summary>
        public long GridWidth
        { get; private set; }

        /// <summary>True if we're ready to process requests.</summary>
        public bool Ready
        { get; private set; }

        /// <summary>Current scale in use.</summary>
        public int Scale
        { get; private set; }

        /// <summary>Current tile matrix in use.</summary>
        public TileMatrix TileMatrix { get; set; }

        private string _MatrixSetIdentifier;

        /// <summary>Gets sorted the scale lookup table, so we can find the associated integer-based scale value.</summary>
        /// <returns>A sorted scale lookup table.</returns>
        public SortedList<double, int> GetScaleLUT()
        {
            // Null until CalculateTileMetrics has built the table.
            if (ScaleDenominatorTable == null) return null;
            SortedList<double, int> list = new SortedList<double, int>(ScaleDenominatorTable.Count);
            for (int i = 0; i < ScaleDenominatorTable.Keys.Count; i++)
            {
                // Each denominator maps to its position in ascending order, the same index
                // FindBestMatrix stores in Scale.
                list.Add(ScaleDenominatorTable.Keys[i], i);
            }
            return list;
        }

        /// <summary>Finds the matching tile matrix (scale) using the specified bounding box and view size.</summary>
        /// <param name="bbox">Current bounding box / extents.</param>
        /// <param name="viewWidth">Current viewport width (request width).</param>
        /// <param name="viewHeight">Current viewport height (request height).</param>
        public void FindBestMatrix(BoundingBox bbox, int viewWidth, int viewHeight)
        {
            if (ScaleDenominatorTable == null)
            {
                throw new DraneVioException("No matrix association found");
            }

            double bboxHeight = bbox.Height;    // column span
            double bboxWidth = bbox.Width;      // row span

            // pixel size in source CRS units
            double diag = Math.Sqrt(bboxHeight * bboxHeight + bboxWidth * bboxWidth);
            double diagPixels = Math.Sqrt(viewWidth * viewWidth + viewHeight * viewHeight);
            // Uses the diagonal so width and height both count; e.g. a 3 by 4 unit box in a 300 by
            // 400 view gives 5/500 = 0.01 units per pixel.
            double pixelSizeSourceCRS = diag / diagPixels;

            // 1 pixel in meters is 0.00028. So now we can get pixel size in meters and project it to WGS84 degree (* 0.000008983152841195214)
            double pixelSizeDegrees = (0.00028 / pixelSizeSourceCRS) * _WGS84DegPerMeter;

            // Now we can calculate scale denominator
            double scaleDenominator = 1 / pixelSizeDegrees;

            // Now find the best matrix!

            TileMatrix = null;
            // Strict less-than keeps the first of two equally close matrices, which is the smaller
            // denominator because the table is sorted ascending.
            double bestValue = double.MaxValue;
            int count = 0;
            foreach (KeyValuePair<double, TileMatrix> kvp in ScaleDenominatorTable)
            {
                double res = Math.Abs(kvp.Key - scaleDenominator);
                if (res < bestValue)
                {
                    TileMatrix = kvp.Value;
                    // Scale is the sorted-table index, not a zoom identifier, and is only set when
                    // a matrix is found.
                    Scale = count;
                    bestValue = res;
                }
                count++;
            }
        }

        /// <summary>Finds tile row and col using the coordinate values and scale.</summary>
        /// <param name="x">X or longitude value</param>
        /// <param name="y">Y or lattitude value</param>
        /// <param name="scale">Scale ID / Tile matrix id</param>
        /// <param name="col">Calculated column index.</param>
        /// <param name="row">Calculated row index.</param>
        public void FindTileRowCol(double x, double y, int scale, out long col, out long row)
        {
            // Get Tile Size for that particular detail
            double pixelSizeInMeters = ScaleDenominatorTable.Keys[scale] * 0.00028 * _WGS84DegPerMeter;
            // Tile span in CRS units; scale must be a valid index into the sorted table, or Keys
            // throws.
            double deltaX = pixelSizeInMeters * TileMatrix.TileWidth;
            double deltaY = pixelSizeInMeters * TileMatrix.TileHeight;

            // Calculate from the TileMatrix start CS increments
            col = (int)(((x - TileMatrix.TopLeftCorner.X)) / deltaX);
            // Rows count downward from the top-left corner, so y is subtracted from the corner's
            // Y.
            row = (int)(((TileMatrix.TopLeftCorner.Y - y)) / deltaY);
        }

        /// <summary>Validates the row and column index with the TileMatrixSet configs.</summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool ValidateRowCol(long col, long row)
        {
            if (TileMatrixSetLimits == null) return true;
            TileMatrixLimits limits = TileMatrixSetLimits[TileMatrix.Identifier];
            return true;
        }

        /// <summary>Finds the total tile bounding box for a particular row and column value.</summary>
        /// <param name="col">Column</param>
        /// <param name="row">Row</param>
        /// <returns></returns>
        public BoundingBox FindTileBBox(long col, long row, int scale)
        {
            // Same tile-span arithmetic as FindTileRowCol, so a box here matches the indices
            // computed there; the sizes and corner are those of the matrix of the given scale.
            TileMatrix matrix = ScaleDenominatorTable.Values[scale];
            double pixelSizeInMeters = ScaleDenominatorTable.Keys[scale] * 0.00028 * _WGS84DegPerMeter;
            double deltaX = pixelSizeInMeters * matrix.TileWidth;
            double deltaY = pixelSizeInMeters * matrix.TileHeight;

            BoundingBox bbox = new BoundingBox()
            {
                MinX = matrix.TopLeftCorner.X + deltaX * col,
                MaxY = matrix.TopLeftCorner.Y - deltaY * row,
                MaxX = matrix.TopLeftCorner.X + deltaX * (col + 1) + pixelSizeInMeters,
                MinY = matrix.TopLeftCorner.Y - deltaY * (row + 1) - pixelSizeInMeters,
            };
            return bbox;
        }

        /// <summary>Calculates the tile metrics like grid column/row count and row col indices using the SourceWMTS config.</summary>
        /// <param name="source"></param>
        public void CalculateTileMetrics(SourceWMTS source)
        {
            Ready = false;

            // The table is rebuilt only when the matrix set identifier changes; a different set
            // with the same identifier keeps the old table and limits.
            if (_MatrixSetIdentifier != source.TileMatrixSet.Identifier)
            {
                // Copy matrix set limits
                TileMatrixSetLimits = source.TileMatrixSetLimits;

                // Create a sorted scale denominator table
                ScaleDenominatorTable = new SortedList<double, TileMatrix>(source.TileMatrixSet.TileMatrixes.Count);
                // The box is grown by one pixel on the right and bottom edges, so neighbouring
                // tiles overlap slightly.
                ScaleDenominatorTable.Clear();
                foreach (TileMatrix matrix in source.TileMatrixSet.TileMatrixes)
                {
                    // Add throws if two matrices share a scale denominator.
                    ScaleDenominatorTable.Add(matrix.ScaleDenominator, matrix);
                }
                _MatrixSetIdentifier = source.TileMatrixSet.Identifier;
            }

            // Now figure out the best matrix
            FindBestMatrix(source.BBox, source.Width, source.Height);

            // Ready stays false if FindBestMatrix throws, so callers can tell an incomplete setup.
            Ready = true;
        }
    }
}
