#pragma warning disable 0168, 0219
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

using DraneVio;


namespace DraneVio.Content.Yahoo.Maps       
{
	/// <summary>
	/// Converts a lat/long view into tile column, row and in-tile pixel offsets for a square tile
	/// grid; each zoom level halves the world size in pixels.
	/// </summary>
	[Serializable()]
	class TilingHelper
	{
		#region fields
		private const double EARTH_RADIUS = 6378137;					// average value in meters
		private const double EARTH_CIRCUM = 40075016.68557849;			// average value in meters

		private double _CentroidLatitude;              // center of a view in latitude degrees
		private double _CentroidLongitude;               // center of a view in longitude degrees
		private int _CentroidColumn;					// center column number
		private int _CentroidRow;                         // center row number
		private int _CentroidX;                           // center X
		private int _CentroidOffsetX;                     // center X offset within the tile
		private int _CentroidY;                           // center Y
		private int _CentroidOffsetY;                     // center Y offset within the tile
		private Size _ViewSize = new Size(0, 0);          // size of the view canvas
		private Size _TileSize = new Size(TILE_SIZE_DEFAULT, TILE_SIZE_DEFAULT);  // (256,256)        // tile size constraints
		private Size _GridSize = new Size(0, 0);			// grid size calculated from view size
		private string _TileImageFormat;				// tile file extension
		private int _ZoomLevel;
		private int _ZoomLevelMin = 1;
		private int _ZoomLevelMax = 19;
		private bool _Ready;

		private BoundingBox _SourceBBox;
		/// <summary>
		/// Keyed by metres per pixel, so iteration runs from the finest zoom (largest level) to the
		/// coarsest.
		/// </summary>
		private SortedList<double, int> _ZoomRefTable;  // earth circumference in pixels for each zoom

		/// <summary>
		/// Tile offsets relative to the centre tile in ring order: centre, edge neighbours,
		/// corners, then outer rings. Built once and only ever grown.
		/// </summary>
		public List<Point> GridPoints;					// grid points that the tiler can give

		private static double METERS_PER_DEGREE = 111319.4908;
		private static double EARTH_CIRCUMFERENCE_IN_METERS = METERS_PER_DEGREE * 360;
		private static double RADIAN_PER_DEGREE = 0.017453292519943295;
		private static int TILE_SIZE_DEFAULT = 256;
		#endregion

		public TilingHelper()
		{
			_Ready = false;
			InitZoomLevelRefTable();
		}

		#region Properties
		// A point in lat,long space that is the center of the view
		// This should be in WGS84 format
		public double CentroidLatitude
		{
			set { _CentroidLatitude = value; }
			get { return _CentroidLatitude; }
		}

		public double CentroidLongitude
		{
			set { _CentroidLongitude = value; }
			get { return _CentroidLongitude; }
		}

		public int CentroidColumn
		{
			get { return _CentroidColumn; }
		}

		public int CentroidRow
		{
			get { return _CentroidRow; }
		}

		public int CentroidX
		{
			get { return _CentroidX; }
		}

		public int CentroidOffsetX
		{
			get { return _CentroidOffsetX; }
		}

		public int CentroidY
		{
			get { return _CentroidY; }
		}

		public int CentroidOffsetY
		{
			get { return _CentroidOffsetY; }
		}
		// the size of the view, generally representing the view size of the map component
		public Size ViewSize
		{
			set { _ViewSize = value; }
			get { return _ViewSize; }
		}

		public Size GridSize
		{
			get { return _GridSize; }
		}

		public string TileImageFormat
		{
			set { _TileImageFormat = value; }
			get { return _TileImageFormat; }
		}

		public int ZoomLevel
		{
			get { return _ZoomLevel; }
		}

		private int _EarthCircumferenceInPixels
		{
			// World width in pixels, 2^(26 - zoom); at zoom 18 that is 256 pixels, one tile. Zoom
			// above 26 gives a negative shift.
			get { return 1 << (26 - _ZoomLevel); }
		}

		public bool Ready
		{
			get { return _Ready; }
		}
		#endregion

		#region Methods
		// BoundingBox argument style:
		// MinX - Min Longitude
		// MinY - Min Latitude
		// MaxX - Max Longitude
		// MaxY - Max Latitude
		public void CalculateTileMetrics( int zoom, BoundingBox bbox)
		{
			// Stores the zoom and a copy of the box, then takes the centroid from its midpoint
			// before recomputing.
			if (zoom != _ZoomLevel)
				_ZoomLevel = zoom;
			if (_SourceBBox != bbox)
				_SourceBBox = bbox.Clone() as BoundingBox;
			_CentroidLatitude = (bbox.MaxY + bbox.MinY)/2;
			_CentroidLongitude = (bbox.MaxX + bbox.MinX)/2;
			// The parameterless overload reads the stored zoom, centroid and box, so they must be
			// set first.
			CalculateTileMetrics();
		}
		
		
		public void CalculateTileMetrics(BoundingBox bbox)
		{
			if (_SourceBBox != bbox) 
				_SourceBBox = bbox.Clone() as BoundingBox;
			// As in the two-argument overload, the latitude comes from the Y bounds and the
			// longitude from the X bounds.
			_CentroidLatitude = (bbox.MaxY + bbox.MinY)/2;
			_CentroidLongitude = (bbox.MaxX + bbox.MinX)/2;
			CalculateTileMetrics();
		}

		/// <summary>
		/// Synchronized so that concurrent calls cannot interleave updates to the centroid, grid
		/// size and GridPoints.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void CalculateTileMetrics()
		{
			double ydegrees_per_pixel;
			double xdegrees_per_pixel;

			int rowsBefore;
			int rowsAfter;
			int gridDimension;

			double xdiff;
			double ydiff;

			int[] cxy;

			// Ready stays false if the centroid maps to pixel (0,0), leaving the earlier metrics
			// in place.
			_Ready = false;

			cxy = ll_to_xy(_CentroidLatitude,_CentroidLongitude,_ZoomLevel);

			rowsBefore = 0;
			rowsAfter = 0;
			gridDimension = 0;

			xdiff = 0;
			ydiff = 0;

			if (cxy != null)
			{
				_CentroidColumn = cxy[0];
				_CentroidRow = cxy[1];
				_CentroidX = cxy[2];
				_CentroidY = cxy[3];

				// View pixels per degree of the source box; a box with zero width or height
				// divides by zero.
				xdegrees_per_pixel = (double)_ViewSize.Width / (_SourceBBox.MaxX - _SourceBBox.MinX);
				ydegrees_per_pixel = (double)_ViewSize.Height / (_SourceBBox.MaxY - _SourceBBox.MinY);

				// Calculate row/col pair of the tile containing the center point given spherical mercator projection scheme

				BoundingBox tileBBox = TileXYToBoundingBox(_CentroidColumn, _CentroidRow, _ZoomLevel);

				//Calculate the tile's bbox mapped to pixel space in the context of view port
				int minViewportX = (int)(xdegrees_per_pixel * (tileBBox.MinX - _SourceBBox.MinX));
				// Screen Y grows downward, so the height is subtracted to flip the latitude axis.
				int minViewportY = (int)(_ViewSize.Height - (ydegrees_per_pixel) * (tileBBox.MinY - _SourceBBox.MinY));

				int maxViewportX = (int)(xdegrees_per_pixel * (tileBBox.MaxX - _SourceBBox.MinX));
				int maxViewportY = (int)(_ViewSize.Height - (ydegrees_per_pixel) * (tileBBox.MaxY - _SourceBBox.MinY));

				// A tile narrower than one view pixel gives no extent to divide by, and the grid
				// falls back to 1x1.
				if (maxViewportX != minViewportX && minViewportY != maxViewportY)
				{
					xdiff = (maxViewportX - minViewportX); 
					ydiff = minViewportY - maxViewportY;

					//  - Calculate the number of rows to add before in the grid: (canvas size based on row/col of the diagonal tiles)
					rowsBefore = (int)Math.Ceiling(((_ViewSize.Width - (xdiff)) / (double)(xdiff)) / 2) + 1;
					rowsAfter = (int)Math.Ceiling(((_ViewSize.Height - (ydiff)) / (double)(ydiff)) / 2) + 1;

					// The grid is kept square and sized by the larger axis.
					gridDimension = rowsBefore > rowsAfter ? rowsBefore : rowsAfter;
				}

				_CentroidOffsetX = _ViewSize.Width - _CentroidX;			//This is a fixed pixel size for the tile size
				_CentroidOffsetY = _ViewSize.Height - _TileSize.Height + _CentroidY;		//This is a fixed pixel size for the tile size


				if (gridDimension == 0)
					gridDimension = 1;  //1 by 1 - no adjacent tiles

				_GridSize.Width = gridDimension;
				_GridSize.Height = gridDimension;

				InitializeGridPoints();

				_Ready = true;

			}
			
		}

		private int[] ll_to_xy(double lat, double lng, int zoomLevel)
		{

			Point pp = ll_to_pxy(lat, lng, zoomLevel);

			if (pp.X != 0 || pp.Y != 0)
			{
				return pix_to_tile(pp.X, pp.Y);
			}
			return null;

		}
		private Point ll_to_pxy(double lat, double lng, int zoomLevel)
		{

			Point pp = new Point( );
			double L = 0;
			// Shifts longitude to 0..360 so pixel X starts at -180 degrees.
			double g = lng + 180;		// Need to keep the longitude between -180 degrees and +180 degrees (world wraps)
			double wrapped = System.Math.Abs(g) % 360;

			if (g < 0) 
				g = 360 - wrapped;			// negative values wrap around from the other side

			if (g > 360)
				g = wrapped;

			pp.X = (int)(g * ((1 << (26 - zoomLevel))/360.0));
		  
			L = System.Math.Abs(lat);
			// Latitude is clamped to 90; at 90, Tan and 1/Cos overflow and Y becomes huge.
			if (L > 90) 
				L = 90;
			L = L * RADIAN_PER_DEGREE;

			// Mercator Y as a fraction of half the world: ln(tan L + sec L) / pi.
			g = Math.Log(Math.Tan(L) + 1 / Math.Cos(L))/Math.PI;

			int earthCrcInPixels = 1 << (26 - zoomLevel);

			pp.Y = (int)(g * earthCrcInPixels / 2);
			if (lat < 0)
				pp.Y = -pp.Y;

			return pp;

		}
		private int[] pix_to_tile(int xp, int yp)
		{
			int p,q,tx,ty;
			int lypixs = System.Math.Abs(yp);

			// Column and row come from floor division; the last two entries hold the pixel
			// position inside the tile.
			tx = (int) System.Math.Floor((double)xp / (double)_TileSize.Width);
			p = xp % _TileSize.Width;
			ty = (int)System.Math.Floor((double)lypixs / (double)_TileSize.Height);
			q = lypixs % _TileSize.Height;
			
			// For negative Y, the row moves one further down unless the point lies exactly on a
			// boundary, and the in-tile offset is measured from the other edge.
			if (yp < 0)
			{
				ty = -ty;
				int r = lypixs % _TileSize.Height;
				if (r != 0 && r > 0)
				{
					ty--;
					q = _TileSize.Height - q;
				}
			}
			
			int[] gxy = new int[4];
			gxy[0] = tx;
			gxy[1] = ty;

			gxy[2] = p;
			gxy[3] = q;

			return gxy;
		}

		//Calculate zoom level based on meters per pixel resolution
		//Y = 69.1(Lat1-Lat2), 53(Lon1-Lon2)
		public int FindBestZoomLevel(BoundingBox argBBox)
		{
			//Re-Initialize zoom level reference table
			InitZoomLevelRefTable();

			double length, mpp;
			double dLat = argBBox.MaxX;
			double sLat = argBBox.MinX;

			double dLon = argBBox.MaxY;
			double sLon = argBBox.MinY;

			int ret_on_unit;

			// Rough miles per degree (69.1 on the Y span, 53 on the X span); the box diagonal in
			// miles is scaled to metres by 1609.344.
			double y1 = 69.1 * (dLon - sLon);
			double x1 = 53.0 * (dLat - sLat);

			length = Math.Sqrt(y1 * y1 + x1 * x1);

			// Metres per pixel along the view diagonal; a zero-sized view divides by zero.
			mpp = (length * 1609.344) / Math.Sqrt(this._ViewSize.Width * this._ViewSize.Width +
			this._ViewSize.Height * this._ViewSize.Height);

			//Test for the minimum and maximum meters per pixel
			if (mpp > 34761830.4 / (1 << (26 - _ZoomLevelMax)))
				mpp = 34761830.4 / (1 << (26 - _ZoomLevelMax));

			if (mpp < 34761830.4 / (1 << (26 - _ZoomLevelMin)))
				mpp = 34761830.4 / (1 << (26 - _ZoomLevelMin));

			//Find the best zoom level
			ret_on_unit = 0;
			// Returns the first zoom whose metres per pixel is at least the request, searching
			// from fine to coarse; if none is, the coarsest level is returned.
			foreach (KeyValuePair<double, int> myItem in _ZoomRefTable)
			{
				ret_on_unit = myItem.Value;
				if (mpp <= myItem.Key)
					break;
			}
			return ret_on_unit;
		}
		private void InitZoomLevelRefTable()
		{
			//zoom level oredered table

			if (_ZoomRefTable == null)
			{
				_ZoomRefTable = new SortedList<double, int>();
				for (int i = _ZoomLevelMin; i <= _ZoomLevelMax; i++)
				{
					// Key is metres per pixel at zoom i. For example, at zoom 18 the world spans
					// 256 pixels, about 156543 m per pixel.
					_ZoomRefTable.Add(EARTH_CIRCUM / (1 << (26 - i)), i);
				}
			}
		}

		public SortedList<double, int> ZoomTable
		{ 
			get{return _ZoomRefTable;} 
		}
		private void InitializeGridPoints()
		{
			//initialize staicly grid points only once
			if (GridPoints == null)
			{
				// Initially capacity of the list will be 50		
				GridPoints = new List<Point>(50);

				//[0,0]
				GridPoints.Add(new Point(0, 0));

				//[1,0][0,1][-1,0][0,-1]
				int[,] neighbors = new int[,] { { 1, 0 }, { 0, 1 }, { -1, 0 }, { 0, -1 } };
				int i, j;
				for (i = 0; i < neighbors.GetLength(0); i++)
				{
					GridPoints.Add(new Point(neighbors[i, 0], neighbors[i, 1]));
				}

				//[1,1][-1,1][-1,-1][1,-1]
				int[,] corners = new int[,] { { 1, 1 }, { -1, 1 }, { -1, -1 }, { 1, -1 } };
				for (j = 0; j < corners.GetLength(0); j++)
				{
					GridPoints.Add(new Point(corners[j, 0], corners[j, 1]));
				}
			}

			// GridPoints is extended ring by ring until it covers (2n+1)^2 points for grid
			// dimension n; it is never shrunk.
			int gridIndex = _GridSize.Width;

			//Length (one side) of the calculated size
			int gridLength = ((int)Math.Sqrt(GridPoints.Count) - 1) / 2;

			int gridToFill = (int)Math.Pow((gridIndex * 2) + 1, 2);

			if (gridToFill > GridPoints.Count)
			{
				//[r,c]
				for (int r = gridLength + 1; r <= gridIndex; r++)
				{
					// Walks the points of the previous outer ring, from index (2(r-2)+1)^2 to
					// (2(r-1)+1)^2 - 1, and pushes each one outward to build ring r.
					int startIndex = r == 2 ? 1 : (int)Math.Pow((r - 2) * 2 + 1, 2);
					int number = (int)Math.Pow((r - 1) * 2 + 1, 2) - 1;

					for (int index = startIndex; index <= number; ++index)
					{
						int r1 = GridPoints[index].X;
						int c1 = GridPoints[index].Y;
						//row or colum ?
						if (r1 * c1 == 0)
						{
							Point curPoint = new Point(r1, c1);
							if (r1 > 0 && c1 == 0)
								curPoint.X += 1;
							else if (r1 == 0 && c1 > 0)
								curPoint.Y += 1;
							else if (r1 < 0 && c1 == 0)
								curPoint.X -= 1;
							else if (r1 == 0 && c1 < 0)
								curPoint.Y -= 1;

							GridPoints.Add(curPoint);

						}

						else
						{
							//left top corner and pixel solt | non-left top corner
							//[!0,!0] [r+1,c-1]
							bool needTopPixel = false;
							bool needInnerTopCorner = false;
							bool needRightTopCorner = false;
							Point topPixel = new Point(r1, c1);
							Point innerLeftTopCorner = new Point(r1, c1);
							Point rightTopCorner = new Point(r1, c1);
							int absR1 = Math.Abs(r1);
							int absC1 = Math.Abs(c1);

							//visiable grid points must in the grid points collection, otherwise a generatePoint algorithm error occurred.
							//generate those points on top edge
							// only top pixel         : (r,c) , (r+1,c)    , (r-1,c+1)  ,
							// inner Corner and top pixel: (r,c) , (r+1,c+1)  , (r+1,c)    ,
							// innercorner            : (r,c) , (r+1,c+1)  ,  (r,c+1)
							if (r1 > 0 && c1 > 0)
							{
								// A diagonal corner adds three points: outward in X, outward in Y,
								// and the new diagonal corner.
								if (absR1 == absC1)
								{
									topPixel.X += 1;
									innerLeftTopCorner.Y += 1;
									rightTopCorner.X += 1;
									rightTopCorner.Y += 1;
									needRightTopCorner = needInnerTopCorner = needTopPixel = true;
								}
								else if (absR1 > absC1)
								{
									topPixel.X += 1;
									needTopPixel = true;
								}
								else
								{
									topPixel.Y += 1;
									needTopPixel = true;
								}

							}
							//generate those points on left top corner edge
							// only left top pixel    : (r,c) , (r-1,c) , (r ,c+1) ,
							// inner corner and  pixel: (r,c) , (r-1,c+1),(r-1 ,c) ,
							// inner corner           : (r,c) , (r-1,c+1),(r,c+1)
							if (r1 < 0 && c1 > 0)
							{
								if (absR1 == absC1)
								{
									topPixel.X -= 1;
									innerLeftTopCorner.Y += 1;
									rightTopCorner.X -= 1;
									rightTopCorner.Y += 1;
									needRightTopCorner = needInnerTopCorner = needTopPixel = true;
								}
								else if (absR1 > absC1)
								{
									topPixel.X -= 1;
									needTopPixel = true;
								}
								else
								{
									topPixel.Y += 1;
									needTopPixel = true;
								}
							}
							//generate those points on left bottom corner edge
							// only left bottom pixel: (r,c) , (r-1,c) , (r,c-1) ,
							// inner corner           : (r,c) , (r-1,c-1),(r,c-1)
							// inner corner and pixel : (r,c) , (r-1,c-1),(r-1,c)
							if (r1 < 0 && c1 < 0)
							{
								if (absR1 == absC1)
								{
									topPixel.X -= 1;
									innerLeftTopCorner.Y -= 1;
									rightTopCorner.X -= 1;
									rightTopCorner.Y -= 1;
									needRightTopCorner = needInnerTopCorner = needTopPixel = true;
								}
								else if (absR1 > absC1)
								{
									topPixel.X -= 1;
									needTopPixel = true;
								}
								else
								{
									topPixel.Y -= 1;
									needTopPixel = true;
								}
							}
							//generate those points on right bottom corner edge
							// only right bottom pixel: (r,c) , (r+1,c) , (r,c-1) ,
							// inner corner and pixel : (r,c) , (r+1,c-1),(r+1,c) , 
							// inner corner           : (r,c) , (r+1,c-1),(r,c-1)			
							if (r1 > 0 && c1 < 0)
							{
								if (absR1 == absC1)
								{
									topPixel.X += 1;
									innerLeftTopCorner.Y -= 1;
									rightTopCorner.X += 1;
									rightTopCorner.Y -= 1;
									needRightTopCorner = needInnerTopCorner = needTopPixel = true;
								}
								else if (absR1 > absC1)
								{
									topPixel.X += 1;
									needTopPixel = true;
								}
								else
								{
									topPixel.Y -= 1;
									needTopPixel = true;
								}
							}

							// Append order decides ring order, and the next ring reads this ring
							// by index range, so the order must be kept.
							if (needTopPixel)
							{
								GridPoints.Add(topPixel);
							}
							if (needInnerTopCorner)
							{
								GridPoints.Add(innerLeftTopCorner);
							}
							if (needRightTopCorner)
							{
								GridPoints.Add(rightTopCorner);
							}

						}
					}
				}
			}
		}
		public BoundingBox TileXYToBoundingBox(int tilex, int tiley, int zoomLevel)
		{
			double minTileColPixelX = tilex * _TileSize.Width;
			double minTileRowPixelY = tiley * _TileSize.Height;
			// The extra 1.1 pixels widen the box a little past the next tile's edge.
			double maxTileColPixelX = (tilex + 1) * _TileSize.Width + 1.1;
			double maxTileRowPixelY = (tiley + 1) * _TileSize.Height + 1.1;

			double earthCrcInPixels = 1 << (26 - zoomLevel);

			BoundingBox tileBBox = new BoundingBox();
			tileBBox.MinX = (minTileColPixelX * 360 / earthCrcInPixels) - 180;
			// Inverse Mercator: latitude = atan(sinh(2 pi y / world pixels)).
			tileBBox.MinY = Math.Atan(Math.Sinh((Math.PI * 2 * minTileRowPixelY) / earthCrcInPixels)) / RADIAN_PER_DEGREE;
			tileBBox.MaxX = (maxTileColPixelX * 360 / earthCrcInPixels) - 180;
			tileBBox.MaxY = Math.Atan(Math.Sinh((Math.PI * 2 * maxTileRowPixelY) / earthCrcInPixels)) / RADIAN_PER_DEGREE;

			return tileBBox;

		}




		#endregion
	}
}
