/*
 * Holds settings for a web raster source that accepts only GET requests, and computes which tiles
 * of a fixed tile grid cover a display canvas for a given map extent and scale. SourceMGOS stores
 * the map definition, locale, query text, a dictionary of XML documents and an image size, and
 * fills in anonymous credentials after deserialization. TileHelper turns DPI and scale into
 * pixel-to-unit ratios, places the image bounds roughly centered in a grid of tiles, and then
 * Calculate turns a requested extent into the first and last visible grid tiles and the pixel
 * offsets needed to draw them. Setting Scale or ImageDPI marks the cached reference values stale;
 * SetReferencePointAndUnit rebuilds them lazily before GetDisplayCanvasBounds or Calculate uses
 * them. The extent stored by the last Calculate controls both the centroid offset and ReScale.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Drawing;
using System.Xml;
using System.Runtime.Serialization;

using DraneVio;

namespace DraneVio.Content.OSGeo.MGOS
{
    /// <summary>
    /// Connection to MapGuide OS
    /// </summary>
    [Serializable()]
    public class SourceMGOS : SourceWeb, ISourceRaster, IDeserializationCallback
    {
        // // // OTHER PARAMETERS // // //

        private String _MapDefinition;
        /// <summary>
        /// Read through Locale, which replaces a null or empty value with "en".
        /// </summary>
        private String _Locale;
        private String _QueryAnnex;
        /// <summary>
        /// XML documents keyed by string. The constructor creates an empty dictionary, but the
        /// property setter can replace it with any instance, including null.
        /// </summary>
        private Dictionary<String, XmlDocument> resourceContentCollection;

        private int _Width;
        private int _Height;
		
		/// <summary>
		/// The base constructor runs first, then the dictionary is created so
		/// ResourceContentCollection is non-null by default.
		/// </summary>
		public SourceMGOS() : base()
		{
			resourceContentCollection = new Dictionary<String, XmlDocument>();
		}
		
        public override string RequestMethod
        {
            get
            {
                return "GET";
            }
            set
            {
                // The getter always returns "GET". The setter stores nothing: it accepts "GET" in
                // any letter case and throws DraneVioException for any other method.
                if (value.ToUpper() != "GET")
                {
                    throw new DraneVioException("MGOS hanlder supports only 'GET' type requests");
                }
            }
        }

        // // // MapGuide PARAMETERS // // //

        public String MapDefinition
        {
            get
            {
                return _MapDefinition;
            }
            set
            {
                _MapDefinition = value;
            }
        }

        public String Locale
        {
            get
            {
                // The default is written back into the field, so later reads return "en" without
                // repeating the check.
                if (_Locale == null || _Locale.Length == 0)
                {
                    _Locale = "en";
                }

                return _Locale;
            }
            set
            {
                _Locale = value;
            }
        }

        public String QueryAnnex
        {
            get
            {
                return _QueryAnnex;
            }
            set
            {
                _QueryAnnex = value;
            }
        }

        public Dictionary<String, XmlDocument> ResourceContentCollection
        {
            get
            {
                return resourceContentCollection;
            }
            set
            {
                resourceContentCollection = value;
            }
        }

        // // // WMS PARAMETERS // // //

        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
            }
        }

        /// <summary>
        /// Reading BgColor throws DraneVioException and writing it is silently ignored, so
        /// assigning a color and then reading it back still throws. Transparent below behaves the
        /// same way.
        /// </summary>
        public Color BgColor
        {
            get
            {
                throw new DraneVioException("This property is not used in this context");
            }
            set
            {
            }
        }

        public bool Transparent
        {
            get
            {
                throw new DraneVioException("This property is not used in this context");
            }
            set
            {
            }
        }

        /// <summary>
        /// Called once the serializer has rebuilt the object graph. If the credentials were flagged
        /// as used but none were restored, it creates a NetworkCredential with user name
        /// "Anonymous" and an empty password.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            if (this.Credentials == null && this.CredentialsUsed) // set Anonymous user
            {
                this.Credentials = new NetworkCredential("Anonymous", "");
            }
        }
		
    }

    /// <summary>
    /// Tile helper class that computes the visible tiles of a tiled map for a display canvas.
    /// </summary>
	[Serializable()]
    internal class TileHelper
    {
        // // // IMAGE PARAMETERS // // //

        private double _ImageMinX;
        private double _ImageMinY;
        private double _ImageMaxX;
        private double _ImageMaxY;
        private double _ImageCenterX;
        private double _ImageCenterY;
        private int _ImageWidth;
        private int _ImageHeight;

		// // // TILE PARAMETERS // // //

        private int _TileWidth;
        private int _TileHeight;
		
		private String _TileImageFormat;
		
		// // // GRID PARAMETERS // // //

        private int _GridColumnSize;
        private int _GridRowSize;

        // // // CONSTANTS FOR ALL PARAMETERS // // //

        private const int _TileWidthDefault = 300;
        private const int _TileHeightDefault = 300;
        private const int _GridColumnSizeDefault = 15;
        private const int _GridRowSizeDefault = 15;
        /// <summary>
        /// Only the five-argument constructor uses this value. The other constructors leave
        /// _ImageDPI at 0 until the ImageDPI property is set.
        /// </summary>
        private const int _ImageDPIDefault = 96;   // Default MapGuide DPI = 96

        // // // SCALE PARAMETERS // // //

        private int _ImageDPI;
		/// <summary>
		/// Filled only by the Scale setter. See that setter for how the first assignment is
		/// handled.
		/// </summary>
		private double _PreviousScale;
        private double _Scale;
		
		// // // OTHER:

        private double _UnitPerTileX;
        private double _UnitPerTileY;
        private double _MetersPerPixel;
        private double _UnitPerPixel;
        /// <summary>
        /// No setter changes this value, and every unit conversion (unit per pixel, scale from
        /// extent) divides or multiplies by it.
        /// </summary>
        private double _MetersPerUnit = 111319.4908; // MapGuide specific, works best with EPSG:4326
        /// <summary>
        /// Stored as an int, so the fractional part of 1 / _UnitPerPixel is dropped. Image sizes
        /// and pixel offsets are computed from this truncated value.
        /// </summary>
        private int _PixelPerUnit;
        private double _DistanceMinXInUnit;
        private double _DistanceMaxYInUnit;
        /// <summary>
        /// Tile indices counted from the image's top-left tile (index 0). They become negative when
        /// the requested extent reaches past the image's left or top edge.
        /// </summary>
        private int _TopMost;
        private int _LeftMost;
        private int _BottomMost;
        private int _RightMost;

        private double _Tile_0_0_CenterX;
        private double _Tile_0_0_CenterY;
        /// <summary>
        /// Grid column and row occupied by the image's top-left tile. Adding them converts an
        /// image-relative tile index into a grid index.
        /// </summary>
        private int _Tile_0_0_GridX;
        private int _Tile_0_0_GridY;

        private double _XOffsetToFirstVisibleTileInUnit;
        private double _YOffsetToFirstVisibleTileInUnit;
        private int _XOffsetToFirstVisibleTileInPixel;
        private int _YOffsetToFirstVisibleTileInPixel;
        private int _TotalVisibleTileColumns;
        private int _TotalVisibleTileRows;
        private int _VisibleTileXStart;
        private int _VisibleTileYStart;
        private int _VisibleTileXEnd;
        private int _VisibleTileYEnd;

        // ********* // // *** CALCULATION PARAMETERS // *** // // ********** //

        private int _DisplayCanvasWidth;
        private int _DisplayCanvasHeight;

        /// <summary>
        /// Results of Calculate. The public setters exist, but the next Calculate overwrites them.
        /// </summary>
        private int _GridOffsetX;
        private int _GridOffsetY;

        private int _DisplayCanvasOffsetX;
        private int _DisplayCanvasOffsetY;

        private int _OffsetFromLeftMostToFirstVisibleColumn;
        private int _OffsetFromTopMostToFirstVisibleRow;
		
        /// <summary>
        /// Extent passed to the last Calculate. All four stay 0 until then, and ReScale does
        /// nothing while any of them is 0.
        /// </summary>
        private double _PreviousMinX;
        private double _PreviousMinY;
        private double _PreviousMaxX;
        private double _PreviousMaxY;

        private double _CentroidOffsetX;
        private double _CentroidOffsetY;

        /// <summary>
        /// Set to true only at the end of Calculate. Scale, ImageDPI and Initialize clear it.
        /// </summary>
        private bool _Ready;
        private String _MapIdentifier;
        /// <summary>
        /// Tells SetReferencePointAndUnit whether its cached tile sizes, image size and grid
        /// position can be reused for the current scale.
        /// </summary>
        private bool _IsReferencePointAndUnitSet;

        // // // IMAGE PARAMETERS PROPERTIES // // //

        public double ImageMinX
        {
            get
            {
                return _ImageMinX;
            }
        }

        public double ImageMinY
        {
            get
            {
                return _ImageMinY;
            }
        }

        public double ImageMaxX
        {
            get
            {
                return _ImageMaxX;
            }
        }

        public double ImageMaxY
        {
            get
            {
                return _ImageMaxY;
            }
        }

        public double ImageCenterX
        {
            get
            {
                return _ImageCenterX;
            }
        }

        public double ImageCenterY
        {
            get
            {
                return _ImageCenterY;
            }
        }

        public int ImageWidth
        {
            get
            {
                return _ImageWidth;
            }
        }

        public int ImageHeight
        {
            get
            {
                return _ImageHeight;
            }
        }
		
        // // // TILE PARAMETERS PROPERTIES // // //

        public int TileWidth
        {
            get
            {
                return _TileWidth;
            }
        }

        public int TileHeight
        {
            get
            {
                return _TileHeight;
            }
        }
		
        public String TileImageFormat
        {
            get
            {
                return _TileImageFormat;
            }
            set
            {
                _TileImageFormat = value;
            }
        }
        
		// // // GRID PARAMETERS PROPERTIES // // //

        public int GridColumnSize
        {
            get
            {
                return _GridColumnSize;
            }
        }

        public int GridRowSize
        {
            get
            {
                return _GridRowSize;
            }
        }

		// // // SCALE AND DPI PARAMETERS PROPERTIES // // //

        public int ImageDPI
        {
            get
            {
                return _ImageDPI;
            }
            set
            {
                _ImageDPI = value;
                // Both flags are cleared because the tile size in units and the image size depend
                // on DPI.
                _IsReferencePointAndUnitSet = false;
                _Ready = false;
                
                // Only the pixel and unit ratios are refreshed here, and only once a positive
                // scale exists. Tile sizes and grid placement wait for the next
                // SetReferencePointAndUnit.
                if (_Scale > 0)
                {
                    SetPixelAndUnitConversionRatio(_Scale);
                }
            }
        }

        public double PreviousScale
        {
            get
            {
                return _PreviousScale;
            }
        }
		
        public double Scale
        {
            get
            {
                return _Scale;
            }
            set
            {
			    // On the first assignment, while _PreviousScale is still 0, it takes the new
			    // value, so PreviousScale equals Scale at that point. After that it keeps the
			    // value being replaced. For example, setting 5000 and then 10000 leaves
			    // PreviousScale at 5000.
			    _PreviousScale = (_PreviousScale == 0) ? value : _Scale;
			
                _Scale = value;    
                _IsReferencePointAndUnitSet = false;
                _Ready = false;
            }
        }

        // // // OTHER PARAMETERS PROPERTIES // // //

        public double UnitPerTileX
        {
            get
            {
                return _UnitPerTileX;
            }
        }

        public double UnitPerTileY
        {
            get
            {
                return _UnitPerTileY;
            }
        }

        public double MetersPerPixel
        {
            get
            {
                return _MetersPerPixel;
            }
        }

        public double MetersPerUnit
        {
            get
            {
                return _MetersPerUnit;
            }
        }

        public double UnitPerPixel
        {
            get
            {
                return _UnitPerPixel;
            }
        }

        public int PixelPerUnit
        {
            get
            {
                return _PixelPerUnit;
            }
        }

        public double DistanceMinXInUnit
        {
            get
            {
                return _DistanceMinXInUnit;
            }
        }

        public double DistanceMaxYInUnit
        {
            get
            {
                return _DistanceMaxYInUnit;
            }
        }

        public int TopMost
        {
            get
            {
                return _TopMost;
            }
        }

        public int LeftMost
        {
            get
            {
                return _LeftMost;
            }
        }

        public int BottomMost
        {
            get
            {
                return _BottomMost;
            }
        }

        public int RightMost
        {
            get
            {
                return _RightMost;
            }
        }

        public double Tile_0_0_CenterX
        {
            get
            {
                return _Tile_0_0_CenterX;
            }
        }

        public double Tile_0_0_CenterY
        {
            get
            {
                return _Tile_0_0_CenterY;
            }
        }

        public int Tile_0_0_GridX
        {
            get
            {
                return _Tile_0_0_GridX;
            }
        }

        public int Tile_0_0_GridY
        {
            get
            {
                return _Tile_0_0_GridY;
            }
        }

        public double XOffsetToFirstVisibleTileInUnit
        {
            get
            {
                return _XOffsetToFirstVisibleTileInUnit;
            }
        }

        public double YOffsetToFirstVisibleTileInUnit
        {
            get
            {
                return _YOffsetToFirstVisibleTileInUnit;
            }
        }

        public int XOffsetToFirstVisibleTileInPixel
        {
            get
            {
                return _XOffsetToFirstVisibleTileInPixel;
            }
        }

        public int YOffsetToFirstVisibleTileInPixel
        {
            get
            {
                return _YOffsetToFirstVisibleTileInPixel;
            }
        }

        public int TotalVisibleTileColumns
        {
            get
            {
                return _TotalVisibleTileColumns;
            }
        }

        public int TotalVisibleTileRows
        {
            get
            {
                return _TotalVisibleTileRows;
            }
        }

        public int VisibleTileXStart
        {
            get
            {
                return _VisibleTileXStart;
            }
        }

        public int VisibleTileYStart
        {
            get
            {
                return _VisibleTileYStart;
            }
        }

        public int VisibleTileXEnd
        {
            get
            {
                return _VisibleTileXEnd;
            }
        }

        public int VisibleTileYEnd
        {
            get
            {
                return _VisibleTileYEnd;
            }
        }

        // ********* // // *** CALCULATION PARAMETERS // *** // // ********** //

        public int DisplayCanvasWidth
        {
            get
            {
                return _DisplayCanvasWidth;
            }
            set
            {
                _DisplayCanvasWidth = value;
            }
        }

        public int DisplayCanvasHeight
        {
            get
            {
                return _DisplayCanvasHeight;
            }
            set
            {
                _DisplayCanvasHeight = value;
            }
        }

        public int GridOffsetX
        {
            get
            {
                return _GridOffsetX;
            }
            set
            {
                _GridOffsetX = value;
            }
        }

        public int GridOffsetY
        {
            get
            {
                return _GridOffsetY;
            }
            set
            {
                _GridOffsetY = value;
            }
        }

        public int DisplayCanvasOffsetX
        {
            get
            {
                return _DisplayCanvasOffsetX;
            }
            set
            {
                _DisplayCanvasOffsetX = value;
            }
        }

        public int DisplayCanvasOffsetY
        {
            get
            {
                return _DisplayCanvasOffsetY;
            }
            set
            {
                _DisplayCanvasOffsetY = value;
            }
        }

        public int OffsetFromLeftMostToFirstVisibleColumn
        {
            get
            {
                return _OffsetFromLeftMostToFirstVisibleColumn;
            }
            set
            {
                _OffsetFromLeftMostToFirstVisibleColumn = value;
            }
        }

        public int OffsetFromTopMostToFirstVisibleRow
        {
            get
            {
                return _OffsetFromTopMostToFirstVisibleRow;
            }
            set
            {
                _OffsetFromTopMostToFirstVisibleRow = value;
            }
        }


        public double CentroidOffsetX
        {
            get
            {
                return _CentroidOffsetX;
            }
            set
            {
                _CentroidOffsetX = value;
            }
        }

        public double CentroidOffsetY
        {
            get
            {
                return _CentroidOffsetY;
            }
            set
            {
                _CentroidOffsetY = value;
            }
        }

        public bool Ready
        {
            get
            {
                return _Ready;
            }
        }

        public String MapIdentifier
        {
            get
            {
                return _MapIdentifier;
            }
            set
            {
                _MapIdentifier = value;
            }
        }
		
		// // // // // // // // // // //

        public TileHelper()
        {
            // Only the tile and grid defaults are set. DPI, scale and image bounds remain 0, so
            // the caller must set them before GetDisplayCanvasBounds or Calculate give usable
            // numbers.
            SetGridParameters(_GridColumnSizeDefault, _GridRowSizeDefault, _TileWidthDefault, _TileHeightDefault);
        }

        /// <summary>
        /// Only the bounds are set. Tile size, grid size, DPI and scale remain 0.
        /// </summary>
        public TileHelper(double imageMinX, double imageMinY, double imageMaxX, double imageMaxY)
        {
            SetImageBounds(imageMinX, imageMinY, imageMaxX, imageMaxY);
        }

        public TileHelper(double scale, double imageMinX, double imageMinY, double imageMaxX, double imageMaxY)
        {
            // Uses 300 x 300 pixel tiles, a 15 x 15 grid and 96 DPI.
            Initialize(scale, imageMinX, imageMinY, imageMaxX, imageMaxY, _TileWidthDefault, _TileHeightDefault, 
                _ImageDPIDefault, _GridColumnSizeDefault, _GridRowSizeDefault);
        }

        private void Initialize(double scale, double imageMinX, double imageMinY, double imageMaxX, double imageMaxY,
             int TileWidth, int TileHeight, int imageDPI, int GridColumnSize, int GridRowSize)
        {
            // The setter is skipped when the value is unchanged, so PreviousScale is not
            // overwritten by a repeated value.
            if (_Scale != scale)
            {
                Scale = scale;
            }

            // Writes the field directly, bypassing the ImageDPI setter's recalculation, because
            // SetReferencePointAndUnit below recomputes the ratios anyway.
            _ImageDPI = imageDPI;
			
            SetGridParameters(GridColumnSize, GridRowSize, TileWidth, TileHeight);
            SetImageBounds(imageMinX, imageMinY, imageMaxX, imageMaxY);
            SetReferencePointAndUnit(scale);

            // The values computed just above are marked stale right away, so the next
            // GetDisplayCanvasBounds or Calculate runs SetReferencePointAndUnit again in full.
            _IsReferencePointAndUnitSet = false;
            _Ready = false;
        }


        /// <summary>
        /// The image bounds is the bounds that is fully covered with image file.
        /// </summary>
        /// <param name="ImageMinX"></param>
        /// <param name="ImageMinY"></param>
        /// <param name="ImageMaxX"></param>
        /// <param name="ImageMaxY"></param>
        public void SetImageBounds(double ImageMinX, double ImageMinY, double ImageMaxX, double ImageMaxY)
        {
            _ImageMinX = ImageMinX;
            _ImageMinY = ImageMinY;
            _ImageMaxX = ImageMaxX;
            _ImageMaxY = ImageMaxY;
            // Midpoints of the bounds. Calculate measures centroid offsets from this point, and
            // GetDisplayCanvasBounds centers the canvas on it.
            _ImageCenterX = (_ImageMaxX + _ImageMinX) / 2;
            _ImageCenterY = (_ImageMaxY + _ImageMinY) / 2;
        }

        /// <summary>
        /// Sets the tile size and the grid size.
        /// </summary>
        /// <param name="GridColumnSize">Number of grid columns.</param>
        /// <param name="GridRowSize">Number of grid rows.</param>
        /// <param name="TileWidth">Image tile width in pixels.</param>
        /// <param name="TileHeight">Image tile height in pixels.</param>
        public void SetGridParameters(int GridColumnSize, int GridRowSize,
            int TileWidth, int TileHeight)
        {
            _TileWidth = TileWidth;
            _TileHeight = TileHeight;
            _GridColumnSize = GridColumnSize;
            _GridRowSize = GridRowSize;
        }

        /// <summary>
        /// Returns an extent in map units centered on the image center, not on the last requested
        /// extent, and sized to the canvas at the current scale. It rebuilds the cached ratios
        /// first if they are stale.
        /// </summary>
        public void GetDisplayCanvasBounds(out double minX, out double minY, out double maxX, out double maxY)
        {
            if (!_IsReferencePointAndUnitSet)
            {
                SetReferencePointAndUnit(_Scale);
            }

            // Half the canvas size in units, with half a pixel of padding. At 0.0023768 units per
            // pixel, an 800 pixel canvas gives 800.5 * 0.0023768 / 2 ≈ 0.9513 units on each side
            // of the center.
            double width = (_DisplayCanvasWidth + 0.5) * _UnitPerPixel / 2d;
            double height = (_DisplayCanvasHeight + 0.5) * _UnitPerPixel / 2d;

            minX = _ImageCenterX - width;
            maxX = _ImageCenterX + width;
            minY = _ImageCenterY - height;
            maxY = _ImageCenterY + height;
        }

        private void SetPixelAndUnitConversionRatio(double scale)
        {
            // At 96 DPI this is 0.0254 / 96 ≈ 0.00026458 meters per pixel.
            _MetersPerPixel = 0.0254 / _ImageDPI; // 1 inch has 0.0254 meters / dpi
            // Divides the pixel size in meters by the meters one unit covers on screen. At scale
            // 1,000,000 this gives 0.00026458 * 1,000,000 / 111319.4908 ≈ 0.0023768 units per
            // pixel.
            _UnitPerPixel = _MetersPerPixel / (_MetersPerUnit / scale);
            // In that example 1 / 0.0023768 ≈ 420.7, which truncates to 420.
            _PixelPerUnit = (int)(1 / _UnitPerPixel);
        }
		
        private void SetReferencePointAndUnit(double scale)
        {
            // Reuses the cached results only while they are flagged valid and were built for this
            // same scale.
            if (_IsReferencePointAndUnitSet && _Scale == scale)
            {
                return;
            }

            if (_Scale != scale)
            {
                // The Scale setter clears _IsReferencePointAndUnitSet. The flag is set again at
                // the end of this method.
                Scale = scale;
            }

            SetPixelAndUnitConversionRatio(scale);
            // Tile extent in units, including half a pixel. For 300 pixel tiles in the running
            // example: 300.5 * 0.0023768 ≈ 0.7142 units.
            _UnitPerTileX = (_TileWidth + 0.5) * _UnitPerPixel;
            _UnitPerTileY = (_TileHeight + 0.5) * _UnitPerPixel;
			
            // Center of the image's top-left tile. X grows right from ImageMinX and Y grows down
            // from ImageMaxY.
            _Tile_0_0_CenterX = _ImageMinX + _UnitPerTileX / 2d;
            _Tile_0_0_CenterY = _ImageMaxY - _UnitPerTileY / 2d;

            // Calculate the image size based on the bounds data
            double totalWidth = Math.Abs(_ImageMaxX - _ImageMinX) * _PixelPerUnit;
            double totalHeight = Math.Abs(_ImageMaxY - _ImageMinY) * _PixelPerUnit;

            // Image size in pixels, rounded up and based on the truncated _PixelPerUnit. For
            // example, 2.4 units * 420 = 1008 pixels.
            _ImageWidth = (int)Math.Ceiling(totalWidth);
            _ImageHeight = (int)Math.Ceiling(totalHeight);

            // Integer ceiling of image size divided by tile size. For example, 1008 / 300 is 3
            // with remainder 108, so 4 tiles are needed.
            int tileRequiredH =  (ImageWidth % TileWidth) > 0 ? (ImageWidth / TileWidth) + 1 : (ImageWidth / TileWidth);
            int tileRequiredV = (ImageHeight % TileHeight) > 0 ? (ImageHeight / TileHeight) + 1 : (ImageHeight / TileHeight);

            // Integer ceiling of half the spare columns, which roughly centers the image in the
            // grid. For example, (15 - 4) = 11 gives 6. A negative difference such as -3 gives -1,
            // because C# division truncates toward zero and -3 % 2 is -1, which is not greater
            // than 0.
            _Tile_0_0_GridX = ((_GridColumnSize - tileRequiredH) % 2) > 0 ? ((_GridColumnSize - tileRequiredH) / 2) + 1 : ((_GridColumnSize - tileRequiredH) / 2);
            _Tile_0_0_GridY = ((_GridRowSize - tileRequiredV) % 2) > 0 ? ((_GridRowSize - tileRequiredV) / 2) + 1 : ((_GridRowSize - tileRequiredV) / 2);

            _IsReferencePointAndUnitSet = true;
        }

        /// <summary>
        /// Chooses the scale that fits the map extent into the display along its limiting
        /// dimension. _MetersPerPixel is filled only by SetPixelAndUnitConversionRatio, so that
        /// must have run first.
        /// </summary>
        public double CalculateScale(double mapW, double mapH, double displayW, double displayH)
        {
            double scale = 0;
            // Compares aspect ratios by cross-multiplying, which avoids dividing by a zero height.
            if (displayH * mapW > displayW * mapH)
            {   // the map is wider than the display
                // For example, a map 2 units wide and 1 unit tall on an 800 x 600 display takes
                // this branch (1200 > 800), giving 2 * 111319.4908 / (800 * 0.00026458) ≈
                // 1,051,837.
                scale = ((mapW * _MetersPerUnit) / (displayW * _MetersPerPixel));
            }
            else
            {   // the map is taller than the display
                scale = ((mapH * _MetersPerUnit) / (displayH * _MetersPerPixel));
            }

            return scale;
        }

        public void ReScale(double minX, double minY, double maxX, double maxY)
        {
            // Does nothing until Calculate has stored a previous extent.
            if (_PreviousMinX != 0 && _PreviousMaxX != 0 && _PreviousMinY != 0 && _PreviousMaxY != 0)
            {
                double newScale = 0;

                double oldWidth = Math.Abs(_PreviousMinX - _PreviousMaxX);
                double newWidth = Math.Abs(minX - maxX);
                double oldHeight = Math.Abs(_PreviousMinY - _PreviousMaxY);
                double newHeight = Math.Abs(minY - maxY);

                // The larger width or height ratio is used so the new extent fits both
                // dimensions. Example: width halves and height stays the same, so the scale stays
                // the same.
                newScale = _Scale * Math.Max(newWidth / oldWidth, newHeight / oldHeight);
                // Goes through the setter, so PreviousScale keeps the old value and the cached
                // reference values and Ready flag are cleared.
                Scale = newScale;
            }
        }
		
        public void Calculate(double minX, double minY, double maxX, double maxY)
        {
            // Uses the current scale, so SetReferencePointAndUnit reuses its cached values if they
            // are still flagged valid.
            Calculate(_Scale, minX, minY, maxX, maxY);
        }
		
        public void Calculate(double currentScale, double minX, double minY, double maxX, double maxY)
        {
            // The centroid offset is recomputed only when the extent differs from the last call.
            // It is the distance from the image center to the requested extent's center.
            if (_PreviousMinX != minX || _PreviousMinY != minY || _PreviousMaxX != maxX || _PreviousMaxY != maxY)
            {
                _CentroidOffsetX = ((minX + maxX) / 2) - _ImageCenterX;
                _CentroidOffsetY = ((minY + maxY) / 2) - _ImageCenterY;
            }

            // This must run before the tile math below, because it fills _UnitPerTileX/Y,
            // _PixelPerUnit and _Tile_0_0_GridX/Y. It returns early while the cached values are
            // still marked valid and the scale is unchanged.
            SetReferencePointAndUnit(currentScale);

            // Horizontal distance between the request's left edge and the image's left edge, and
            // vertical distance between the top edges. Both are always positive, and the
            // comparisons below decide the direction.
            _DistanceMinXInUnit = Math.Abs(_ImageMinX - minX);
            _DistanceMaxYInUnit = Math.Abs(_ImageMaxY - maxY);

            if (minX < _ImageMinX)
            {
                // The request starts left of the image, so tile indices go negative. With
                // 0.7142-unit tiles and a distance of 1.0: LeftMost = -1 - 1 = -2, and 0.7142 -
                // (1.0 % 0.7142) ≈ 0.4285 units of that tile lie left of the request edge.
                _LeftMost = -(int)(_DistanceMinXInUnit / _UnitPerTileX) - 1;
                _XOffsetToFirstVisibleTileInUnit = _UnitPerTileX - (_DistanceMinXInUnit % _UnitPerTileX);
            }
            else
            {
                // Inside the image: whole tiles skipped, plus the remainder. A distance of 1.0
                // gives LeftMost 1 and an offset of about 0.2858 units.
                _LeftMost = (int)(_DistanceMinXInUnit / _UnitPerTileX);
                _XOffsetToFirstVisibleTileInUnit = _DistanceMinXInUnit - (_UnitPerTileX * _LeftMost);
            }

            if (maxY > _ImageMaxY)
            {
                // Same scheme mirrored for Y, because tiles count downward from ImageMaxY. A
                // request 1.0 unit above the top gives TopMost -2 and an offset of 2 * 0.7142 -
                // 1.0 ≈ 0.4285 units.
                _TopMost = -(int)(_DistanceMaxYInUnit / _UnitPerTileY) - 1;
                _YOffsetToFirstVisibleTileInUnit = Math.Abs(_TopMost * _UnitPerTileY) - _DistanceMaxYInUnit;
            }
            else
            {
                _TopMost = (int)(_DistanceMaxYInUnit / _UnitPerTileY);
                _YOffsetToFirstVisibleTileInUnit = _DistanceMaxYInUnit - (_UnitPerTileY * _TopMost);
            }


            // Negative so the first tile is drawn that far left of or above the canvas origin.
            // 0.4285 units * 420 ≈ 179.97, which truncates to -179 pixels.
            _XOffsetToFirstVisibleTileInPixel = -(int)(_XOffsetToFirstVisibleTileInUnit * _PixelPerUnit);
            _YOffsetToFirstVisibleTileInPixel = -(int)(_YOffsetToFirstVisibleTileInUnit * _PixelPerUnit);

            // Enough tiles to cover the canvas plus any partial first tile. An 800 pixel canvas
            // with 300 pixel tiles gives 1100 / 300 = 3, plus 1 = 4 columns (1200 pixels, which is
            // at least 800 + 299).
            _TotalVisibleTileColumns = ((_DisplayCanvasWidth + _TileWidth) / _TileWidth) + 1;
            _TotalVisibleTileRows = ((_DisplayCanvasHeight + _TileHeight) / _TileHeight) + 1;

            _RightMost = _LeftMost + _TotalVisibleTileColumns;
            _BottomMost = _TopMost + _TotalVisibleTileRows;

            // Converts image-relative indices into grid indices. LeftMost -2 with Tile_0_0_GridX 6
            // gives a start column of 4 and an end column of 8.
            _VisibleTileXStart = _LeftMost + _Tile_0_0_GridX;
            _VisibleTileYStart = _TopMost + _Tile_0_0_GridY;

            _VisibleTileXEnd = _VisibleTileXStart + _TotalVisibleTileColumns;
            _VisibleTileYEnd = _VisibleTileYStart + _TotalVisibleTileRows;

            // Pixel position of grid column 0 relative to the canvas origin. In the example this
            // is -179 - 300 * 4 = -1379.
            _GridOffsetX = _XOffsetToFirstVisibleTileInPixel - (TileWidth * _VisibleTileXStart);
            _GridOffsetY = _YOffsetToFirstVisibleTileInPixel - (TileHeight * _VisibleTileYStart);

            // Always the negation of the grid offset, which is where the canvas origin falls in
            // grid pixel space (1379 in the example).
            _DisplayCanvasOffsetX = (_VisibleTileXStart * TileWidth) - _XOffsetToFirstVisibleTileInPixel;
            _DisplayCanvasOffsetY = (_VisibleTileYStart * TileHeight) - _YOffsetToFirstVisibleTileInPixel;

            // Since the start is LeftMost plus Tile_0_0_GridX, these always equal Tile_0_0_GridX
            // and Tile_0_0_GridY.
            _OffsetFromLeftMostToFirstVisibleColumn = _VisibleTileXStart - _LeftMost;
            _OffsetFromTopMostToFirstVisibleRow = _VisibleTileYStart - _TopMost;

            // Stored so the next call can skip the centroid update when the extent is unchanged,
            // and so ReScale can compare against this extent.
            _PreviousMinX = minX;
            _PreviousMinY = minY;
            _PreviousMaxX = maxX;
            _PreviousMaxY = maxY;

            _Ready = true;
        }
    }
}
