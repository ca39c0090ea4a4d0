/*
 * Keeps map tiles in an expiring cache keyed by their scale and bounding box, and draws the ones
 * that overlap a requested region. CacheTile stores an image under a hex key built from five raw
 * doubles and, for each new tile, grows per-scale bookkeeping of bounds and pixel density. Lookups
 * and drawing either rebuild the same key or match its scale prefix, then decode the box back out
 * of the key. DrawMapForRegion asks GetBestUsedScaleLevel for one scale, trying the scale table
 * first and then the tile set whose density best matches the view. It then either scales each tile
 * into place or, when Mercator correction is on, redraws it in horizontal strips remapped to
 * latitude. Cache access is serialized on its SyncRoot, with the tile-set list locked inside it
 * where both are needed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DraneVio.Content
{
    /// <summary>
    /// A DataRasterTiles object is a set of tiles that together form a map.
    /// All the tiles are of the same size, represent http://wiki.openstreetmap.org/wiki/Slippy_Map,
    /// and are stored in a cache which might expire the tiles that have not been used recently.
    /// This facilitates the usage of thousands tiles (that otherwise would cause memory problems)
    /// </summary>
    [Serializable]
    public class DataRasterTiles : DataRaster
    {
        /// <summary>
        /// Spherical Mercator constants in metres: the half circumference is pi times EARTH_RADIUS
        /// and MERCATOR_a is half of EARTH_RADIUS, so MERCATOR_a * ln((1+sin φ)/(1-sin φ)) gives
        /// the northing used in the strip drawing.
        /// </summary>
        private const double EARTH_RADIUS = 6378137;
        private const double EARTH_CIRCUM = 40075016.68557849;
        private const double EARTH_HALF_CIRC = 20037508.342789244;
        private const double MERCATOR_a = 3189068.5;

        /// <summary>
        /// Defaults to a cache of effectively unlimited size, with no expiry strategy and a 0.1
        /// purge fraction.
        /// </summary>
        public DataRasterTiles()
            : this(int.MaxValue, DynamicCacheExpiryStrategy.NONE, 0.1f)
        {
        }

        /// <summary>
        /// The size limit, expiry strategy and purge fraction go straight to DynamicCache, which
        /// decides when tiles leave it.
        /// </summary>
        public DataRasterTiles(int maxNumberOfCachedTiles, DynamicCacheExpiryStrategy expiryStrategy, float purgePercentage)
        {
            // Valid range is 0 inclusive to 1 exclusive; an invalid value throws before either
            // collection is created.
            if (purgePercentage < 0 || purgePercentage >= 1)
                throw new DraneVioException("Purge percentage must be between 0 and 1.0");

            _TileCatalog = new DynamicCache<Image>(maxNumberOfCachedTiles, expiryStrategy, purgePercentage);
            _TileSetList = new SortedList<int, TileSetInfo>();
        }

        private SortedList<double, int> _ScaleLUT;
        /// <summary>
        /// Sorted ascending by key. GetBestScaleFromTable compares each key with a computed
        /// metres-per-pixel resolution and takes its value as a scale, and the Mercator drawing
        /// reads the key back as metres per pixel. When null, scale choice falls back to tile-set
        /// density and Mercator correction is off.
        /// </summary>
        public SortedList<double, int> ScaleLUT
        {
            get { return _ScaleLUT; }
            set { _ScaleLUT = value; }
        }

        private int _TileWidth;
        public int TileWidth
        {
            get { return _TileWidth; }
            set { _TileWidth = value; }
        }

        private int _TileHeight;
        public int TileHeight
        {
            get { return _TileHeight; }
            set { _TileHeight = value; }
        }
        
        // the set of cached tiles that make up this map
        private DynamicCache<Image> _TileCatalog;
        
        /// <summary>
        /// Per-scale summary kept in _TileSetList, updated only when a tile with a new key is
        /// cached.
        /// </summary>
        [Serializable]
        private class TileSetInfo
        {
            /// <summary>
            /// Combined extent of every tile cached at this scale, built with BoundingBox's +
            /// operator.
            /// </summary>
            public BoundingBox bounds;
            public int totalTiles;
            /// <summary>
            /// Horizontal pixels per map unit, taken from the first tile cached at this scale and
            /// compared with the view's density in GetBestUsedScaleLevel.
            /// </summary>
            public double tileXS;
        }
        
        /// <summary>
        /// Keyed by scale in ascending order, which GetBestScaleFromTable relies on when searching
        /// for the first scale at or above a target. Entries are not removed when single tiles
        /// leave the cache, only cleared all at once.
        /// </summary>
        private SortedList<int, TileSetInfo> _TileSetList;

        public override bool HasData()
        {
            lock (_TileCatalog.SyncRoot)
            {
                return _TileCatalog.Count > 0;
            }
        }

        /// <summary>
        /// A null image or box is ignored. A tile whose key is already present keeps its stored
        /// image and is only refreshed, so caching it again never replaces the image or counts it
        /// twice in totalTiles.
        /// </summary>
        public void CacheTile(Image tileImage, BoundingBox bbox, int scale)
        {
            if (tileImage == null || bbox == null)
                return;

            lock (_TileCatalog.SyncRoot)
            {
                bool tileExists = true;

                // The key is the exact bit pattern of scale and the four coordinates, so boxes
                // that differ in the last bit of any coordinate are separate tiles.
                string tileCode = GetTileCode(bbox, scale);

                // add the tile image into the catalog 
                if (!_TileCatalog.ContainsKey(tileCode))
                {
                    _TileCatalog.Add(tileCode, tileImage);
                    tileExists = false;
                }
                else
                    _TileCatalog.RefreshItem(tileCode);


                if (!tileExists)
                {
                    // Lock order is catalog SyncRoot first, then _TileSetList; code that takes
                    // both must follow it.
                    lock (_TileSetList)
                    {
                        if (_TileSetList.ContainsKey(scale))
                        {
                            _TileSetList[scale].bounds += bbox;
                            _TileSetList[scale].totalTiles++;
                        }
                        else
                        {
                            TileSetInfo t = new TileSetInfo();
                            // Cloned so later += updates change only this set's bounds and not the
                            // caller's box.
                            t.bounds = bbox.Clone() as BoundingBox;
                            // Example: a 256-pixel tile spanning 0.5 map units gives 512 pixels
                            // per unit.
                            t.tileXS = (double)tileImage.Width / bbox.Width;
                            t.totalTiles++;
                            _TileSetList.Add(scale, t);
                        }
                    }
                }
            }
        }

        public bool IsTileCached(BoundingBox bbox, int scale)
        {
            return IsTileCached(bbox, scale, false);
        }

        /// <summary>
        /// With refresh true, a hit also refreshes the tile in the cache, as drawing does; the
        /// two-argument overload leaves it untouched.
        /// </summary>
        public bool IsTileCached(BoundingBox bbox, int scale, bool refresh)
        {
            if (_TileCatalog == null)
                return false;

            lock (_TileCatalog.SyncRoot)
            {
                bool found = false;

                string tileCode = GetTileCode(bbox, scale);
                if (_TileCatalog != null && _TileCatalog.ContainsKey(tileCode))
                {
                    // set the latest time the tile was used
                    if (refresh)
                        _TileCatalog.RefreshItem(tileCode);

                    found = true;
                }

                return found;
            }
        }

        /// <summary>
        /// Searches for the tile identified by bbox and scale
        /// </summary>
        /// <param name="bbox">tile's bounding box</param>
        /// <param name="scale">a value usually based on a scale LUT</param>
        /// <returns>one "slice" of the map</returns>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public Image GetTile(BoundingBox bbox, int scale)
        {
            // Holds both the method lock on this instance from the Synchronized attribute and the
            // cache's SyncRoot; returns null unless a tile has exactly this key.
            lock (_TileCatalog.SyncRoot)
            {
                Image tileImage = null;

                if (_TileCatalog != null)
                {
                    string tileCode = GetTileCode(bbox, scale);
                    if (_TileCatalog.ContainsKey(tileCode))
                        tileImage = _TileCatalog[tileCode];
                }

                return tileImage;
            }
        }

        /// <summary>
        /// Scans every cached key of the given scale and returns the first tile whose decoded box
        /// contains the point, together with that box; both results are null when none does. Cost
        /// grows with the number of cached keys, and where tiles overlap, key order decides which
        /// one is returned.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public Image GetTile(double longitude, double latitude, int scale, out BoundingBox bbox)
        {
            lock (_TileCatalog.SyncRoot)
            {
                // The scale code is the first 16 hex characters of every tile key at that scale,
                // so StartsWith selects one scale.
                string scaleCode = GetTileScaleCode(scale);
                List<string> keys = _TileCatalog.Keys;
                foreach (string key in keys)
                {
                    if (!key.StartsWith(scaleCode))
                        continue;

                    BoundingBox bcurr = GetBBox(key);
                    if (bcurr.Contains(longitude, latitude))
                    {
                        bbox = bcurr;
                        return _TileCatalog.GetCachedItem(key, false);
                    }
                }

                bbox = null;
                return null;
            }
        }

        /// <summary>
        /// Copies the cached images into a new list while holding the lock, so callers can iterate
        /// the result without holding SyncRoot.
        /// </summary>
        public List<Image> GetTiles()
        {
            List<Image> tiles = new List<Image>();

            lock (_TileCatalog.SyncRoot)
            {
                foreach (Image tile in _TileCatalog.Values)
                {
                    tiles.Add(tile);
                }
            }

            return tiles;
        }

        /// <summary>
        /// Builds the key from five doubles: scale, then MinX, MinY, MaxX, MaxY. Each of the 40 raw
        /// bytes becomes two uppercase hex digits, giving an 80-character string whose first 16
        /// characters equal GetTileScaleCode(scale); byte order follows the machine's memory
        /// layout.
        /// </summary>
        private string GetTileCode(BoundingBox bbox, int scale)
        {
            double[] data = new double[5];
            data[0] = scale;

            data[1] = bbox.MinX;
            data[2] = bbox.MinY;
            data[3] = bbox.MaxX;
            data[4] = bbox.MaxY;

            sbyte[] sb = new sbyte[Buffer.ByteLength(data)];

            Buffer.BlockCopy(data, 0, sb, 0, Buffer.ByteLength(sb));

            StringBuilder tileKey = new StringBuilder(Buffer.ByteLength(sb) * 2);
            int i;
            for (i = 0; i < sb.Length; i++)
            {
                // X2 on an sbyte prints its two's-complement byte, so -1 becomes FF and every byte
                // yields exactly two characters.
                tileKey.Append(sb[i].ToString("X2"));
            }

            return tileKey.ToString();
        }

        /// <summary>
        /// Encodes only the scale, the same way GetTileCode encodes its first value, producing the
        /// prefix shared by all keys of that scale.
        /// </summary>
        private string GetTileScaleCode(int scale)
        {
            double[] data = new double[1];
            data[0] = scale;

            sbyte[] sb = new sbyte[Buffer.ByteLength(data)];

            Buffer.BlockCopy(data, 0, sb, 0, Buffer.ByteLength(sb));

            StringBuilder tileKey = new StringBuilder(Buffer.ByteLength(sb) * 2);
            int i;
            for (i = 0; i < sb.Length; i++)
            {
                tileKey.Append(sb[i].ToString("X2"));
            }

            return tileKey.ToString();
        }

        /// <summary>
        /// Reverses GetTileCode by reading hex pairs into the byte buffer and copying them back
        /// into five doubles; the scale in the first double is ignored. A non-hex pair, an odd
        /// length or more than 80 characters throws inside the try and yields null, while a shorter
        /// code leaves the remaining coordinates at zero.
        /// </summary>
        private BoundingBox GetBBox(string tileCode)
        {
            BoundingBox bbox = null;

            double[] data = new double[5];
            sbyte[] sb = new sbyte[Buffer.ByteLength(data)];

            bool isOk = true;

            int i = 0, j = 0;
            while (i < tileCode.Length)
            {
                try
                {
                    // Parsing as an unsigned byte and casting to sbyte restores bytes above 7F;
                    // for example FF becomes -1.
                    sb[j] = (sbyte)Convert.ToByte(tileCode.Substring(i, 2), 16);
                }
                catch
                {
                    isOk = false;
                    break;
                }

                i += 2;
                j++;
            }

            if (isOk)
            {
                Buffer.BlockCopy(sb, 0, data, 0, Buffer.ByteLength(sb));

                bbox = new BoundingBox();
                bbox.MinX = data[1];
                bbox.MinY = data[2];
                bbox.MaxX = data[3];
                bbox.MaxY = data[4];
            }

            return bbox;
        }

        /// <summary>
        /// Picks one scale and draws only tiles of that scale; other cached scales do not fill
        /// gaps. Nothing is drawn when no scale can be chosen.
        /// </summary>
        public override void DrawMapForRegion(Graphics g, BoundingBox bbox, int width, int height)
        {
            // Strip drawing needs a positive strip height and the scale table, since it reads
            // metres per pixel from the table.
            if (MercatorProjectionCorrection > 0 && _ScaleLUT != null)
            {
                DrawMapForRegionMercatorProjectionCorrection(g, bbox, width, height);
                return;
            }

            // set the best scale to display tiles
            int bestScale = GetBestUsedScaleLevel(bbox, width, height);
            if (bestScale == short.MinValue)
                return;

            string scaleCode = GetTileScaleCode(bestScale);

            // Pixels per map unit on each axis, used to place and size every tile below.
            double Xs = width / (bbox.MaxX - bbox.MinX);
            double Ys = height / (bbox.MaxY - bbox.MinY);

            ImageAttributes imgAttr = null;
            // Below full opacity, Matrix33 scales each pixel's alpha channel; for example Alpha
            // 128 gives about 0.5.
            if (this.Alpha < 255)
            {
                ColorMatrix colorMatrix = new ColorMatrix();
                colorMatrix.Matrix33 = Alpha / 255F;

                imgAttr = new ImageAttributes();
                imgAttr.SetColorMatrix(colorMatrix);
            }
             
            lock (_TileCatalog.SyncRoot)
            {
                List<string> keys = _TileCatalog.Keys;
                Image tileImage = null;
                foreach (string key in keys)
                {
                    if (!key.StartsWith(scaleCode))
                        continue;

                    tileImage = _TileCatalog.GetCachedItem(key, false);
                    BoundingBox bbCorrected = GetBBox(key);

                    if (tileImage != null)
                    {
                        // A tile is drawn if it overlaps the region or either box contains the
                        // other.
                        if (bbCorrected.Intersects(bbox) || bbox.Contains(bbCorrected) || bbCorrected.Contains(bbox))
                        {
                            // Screen y runs downward, so y is measured from the region's top edge
                            // (MaxY). Example with Xs 2: a tile starting 10.3 units right of the
                            // region's left edge gives 20.6 - 0.5, truncated to 20, and a width of
                            // 100.2 units gives 200.4 + 0.5, truncated to 200.
                            int tilepos_x = (int)(Xs * (bbCorrected.MinX - bbox.MinX) - 0.5);
                            int tilepos_y = (int)(Ys * (bbox.MaxY - bbCorrected.MaxY) - 0.5);
                            int tilepos_w = (int)(Xs * (bbCorrected.MaxX - bbCorrected.MinX) + 0.5);
                            int tilepos_h = (int)(Ys * (bbCorrected.MaxY - bbCorrected.MinY) + 0.5);

                            if (imgAttr != null)
                            {
                                g.DrawImage(tileImage, new Rectangle(tilepos_x, tilepos_y, tilepos_w, tilepos_h),
                                    0, 0, tileImage.Width, tileImage.Height,
                                    GraphicsUnit.Pixel, imgAttr);

                            }
                            else
                                g.DrawImage(tileImage, tilepos_x, tilepos_y, tilepos_w, tilepos_h);

                            // set the latest time the tile was used
                            _TileCatalog.RefreshItem(key);
                        }
                    }
                }
            }

            if (imgAttr != null)
                imgAttr.Dispose();
        }


        /// <summary>
        /// Strip height in source pixels for Mercator correction; 0 turns it off, and values
        /// outside 0 to 128 throw.
        /// </summary>
        private int _MercatorProjectionCorrection = 0;
        public int MercatorProjectionCorrection
        {
            get { return _MercatorProjectionCorrection; }
            set
            {
                if(value > 128 || value < 0)
                    throw new ArgumentOutOfRangeException("Value in not between 0 and 128");
                _MercatorProjectionCorrection = value;
            }
        }

        /// <summary>
        /// Places tiles horizontally as DrawMapForRegion does, but cuts each tile into strips of
        /// MercatorProjectionCorrection rows. Each strip is stretched to where its latitudes fall
        /// on a screen that is linear in latitude.
        /// </summary>
        private void DrawMapForRegionMercatorProjectionCorrection(Graphics g, BoundingBox bbox, int width, int height)
        {
            // set the best scale to display tiles
            int bestScale = GetBestUsedScaleLevel(bbox, width, height);
            if (bestScale == short.MinValue || ScaleLUT == null)
                return;

            string scaleCode = GetTileScaleCode(bestScale);

            double Xs = width / (bbox.MaxX - bbox.MinX);
            double Ys = height / (bbox.MaxY - bbox.MinY);

            ImageAttributes imgAttr = null;
            if (this.Alpha < 255)
            {
                ColorMatrix colorMatrix = new ColorMatrix();
                colorMatrix.Matrix33 = Alpha / 255F;

                imgAttr = new ImageAttributes();
                imgAttr.SetColorMatrix(colorMatrix);
            }

            // Metres per pixel for the chosen scale: the table key whose value is bestScale.
            double bestScaleMeters = ScaleLUT.Keys[ScaleLUT.IndexOfValue(bestScale)];
            
            double latitude, y;
            int base_tile_y;

            lock (_TileCatalog.SyncRoot)
            {
                List<string> keys = _TileCatalog.Keys;
                Image tileImage = null;
                foreach (string key in keys)
                {
                    if (!key.StartsWith(scaleCode))
                        continue;

                    tileImage = _TileCatalog.GetCachedItem(key, false);
                    BoundingBox bbCorrected = GetBBox(key);

                    if (tileImage != null)
                    {
                        if (bbCorrected.Intersects(bbox) || bbox.Contains(bbCorrected) || bbCorrected.Contains(bbox))
                        {
                            int tilepos_x = (int)(Xs * (bbCorrected.MinX - bbox.MinX) - 0.5);
                            
                            latitude = Math.Sin(DegToRad(bbCorrected.MaxY));
                            // Mercator northing of the tile's top edge in metres; at the equator
                            // sin φ is 0 and this is 0.
                            y = MERCATOR_a * Math.Log((1 + latitude) / (1 - latitude));
                            // Global pixel row of the tile's top, counted down from the world's
                            // northern edge at pi times EARTH_RADIUS. Example: a top at the
                            // equator with 1000 metres per pixel gives 20037.5, rounded to 20038.
                            base_tile_y = (int)Math.Round((EARTH_HALF_CIRC - y) / bestScaleMeters);

                            int tilepos_w = (int)(Xs * (bbCorrected.MaxX - bbCorrected.MinX) + 0.5);

                            // Each pass maps source rows i to i plus the strip height.
                            for (int i = 0; i < tileImage.Height; i += this.MercatorProjectionCorrection)
                            {
                                // Inverts the projection for the strip's top row: northing is the
                                // half circumference minus row times resolution, y =
                                // exp(2·northing/R), and (y-1)/(y+1) equals sin of the latitude,
                                // which asin and RadToDeg turn back into degrees.
                                y = Math.Exp((EARTH_HALF_CIRC - (base_tile_y + i) * bestScaleMeters) * 2 / EARTH_RADIUS);
                                int tilepos_y = (int)(Ys * (bbox.MaxY - RadToDeg(Math.Asin((y - 1) / (y + 1)))) - 0.5);

                                // Same for the row where the next strip starts; the top was moved
                                // up by 0.5 and this end is moved down by 0.5 before truncation.
                                y = Math.Exp((EARTH_HALF_CIRC - (base_tile_y + i + this.MercatorProjectionCorrection) * bestScaleMeters) * 2 / EARTH_RADIUS);
                                int nexttilepos_y = (int)(Ys * (bbox.MaxY - RadToDeg(Math.Asin((y - 1) / (y + 1)))) + 0.5);

                                // Strips whose height rounds to zero or less are skipped.
                                if (nexttilepos_y > tilepos_y)
                                {
                                    g.DrawImage(tileImage, new Rectangle(tilepos_x, tilepos_y, tilepos_w, nexttilepos_y - tilepos_y),
                                        0, i, tileImage.Width, this.MercatorProjectionCorrection,
                                        GraphicsUnit.Pixel, imgAttr);
                                }
                            }

                            // set the latest time the tile was used
                            _TileCatalog.RefreshItem(key);
                        }
                    }
                }
            }

            if (imgAttr != null)
                imgAttr.Dispose();
        }

        private double RadToDeg(double r)
        {
            return r / Math.PI * 180;
        }

        private double DegToRad(double d)
        {
            return d * Math.PI / 180;
        }

        /// <summary>
        /// Chooses a scale: a positive result from the table wins; otherwise the overlapping tile
        /// set whose pixel density is closest to the view's is chosen, and short.MinValue means no
        /// set overlaps.
        /// </summary>
        public int GetBestUsedScaleLevel(BoundingBox bbox, int width, int height)
        {
            // looking for a pre-defined scale in the LUT
            int scale = (ScaleLUT != null ? GetBestScaleFromTable(bbox, width, height) : 0);
            if (scale > 0)
                return scale;

            lock (_TileSetList)
            {
                // Pixels per map unit the view needs horizontally.
                double rp_view = (double)width / bbox.Width;
                double rp_set, rp_delta;

                SortedList<double, int> proport = new SortedList<double, int>();

                foreach (KeyValuePair<int, TileSetInfo> kv in _TileSetList)
                {
                    TileSetInfo t = kv.Value;
                    if (t.bounds.Intersects(bbox) || t.bounds.Contains(bbox) || bbox.Contains(t.bounds))
                    {
                        rp_set = t.tileXS;

                        rp_delta = Math.Abs(rp_set - rp_view);
                        // The sorted list is keyed by the difference, so its first value is the
                        // closest set. Two sets with exactly equal differences throw on Add; the
                        // exception is swallowed and the earlier, lower scale stays. Example: a
                        // view of 40000 px/unit against sets of 20480 and 40960 gives differences
                        // 19520 and 960, so the second set's scale is returned.
                        try
                        {
                            proport.Add(rp_delta, kv.Key);
                        }
                        catch { }
                    }
                }

                // in case the is not a tile set covering the required proportion and position
                // the next tileset (even in a diff scale) will be selected
                if (proport.Count > 0)
                    return proport.Values[0];

                // there is no zoom level configured other wise that could be selected
                return short.MinValue;
            }
        }

        // calculates the best level based on a pre-defined table
        private int GetBestScaleFromTable(BoundingBox bbox, int width, int height)
        {
            // Estimates metres per screen pixel along the diagonal, maps it to a scale through
            // ScaleLUT, then snaps that to a scale that has cached tiles.
            double d;
            int scale = 0, scaleLUT = 0;

            double maxX = bbox.MaxX, minX = bbox.MinX;
            double maxY = bbox.MaxY, minY = bbox.MinY;

            // The box sides are converted to miles with 69.1 per degree of Y and 53.0 per degree
            // of X, then combined as a diagonal.
            double nautMiles = 69.1 * (maxY - minY);
            double statuteMiles = 53.0 * (maxX - minX);
            d = Math.Sqrt(nautMiles * nautMiles + statuteMiles * statuteMiles);

            // 1609.344 metres per mile divided by the diagonal in pixels. Example: a 10-mile
            // diagonal on an 800 x 600 view gives 16093.44 / 1000, about 16.1 metres per pixel.
            double res = d * 1609.344 / Math.Sqrt(width * width + height * height);

            // Takes the value of the first key at least res, or the last entry's value if res
            // exceeds all keys. Example: keys 10, 20, 40 mapped to 18, 17, 16 with res 16.1 give
            // 17. An empty table leaves scale at 0.
            foreach (KeyValuePair<double, int> kv in _ScaleLUT)
            {
                scale = kv.Value;
                if (res <= kv.Key)
                    break;
            }

            lock (_TileSetList)
            {
                // Takes the first cached scale at or above the target, or the largest cached scale
                // if none is. With no tile sets the result stays 0 and the caller falls back to
                // density matching. Example: target 17 with sets 16 and 18 gives 18.
                foreach (KeyValuePair<int, TileSetInfo> kv in _TileSetList)
                {
                    scaleLUT = kv.Key;
                    if (scale <= kv.Key)
                        break;
                }

                // scale could not be found, use the smallest one from LUT
                if (scaleLUT == 0 && _TileSetList.Keys.Count > 0)
                {
                    // Only reached when the matched set key is 0; both branches pick the smallest
                    // cached scale.
                    if (scale > _TileSetList.Keys[_TileSetList.Keys.Count - 1])
                        scaleLUT = _TileSetList.Keys[0];
                    if (scale < _TileSetList.Keys[0])
                        scaleLUT = _TileSetList.Keys[0];
                }

                return scaleLUT;
            }
        }

        /// <summary>
        /// Removes every key listed by _TileCatalog.Keys one at a time; both callers hold SyncRoot
        /// while it runs.
        /// </summary>
        private void ClearAllTiles()
        {
            List<string> keys = _TileCatalog.Keys;
            for (int i = 0; i < keys.Count; ++i)
            {
                _TileCatalog.Remove(keys[i]);
            }
        }

        /// <summary>
        /// The finalizer path only marks the object disposed and touches no managed fields.
        /// </summary>
        ~DataRasterTiles()
        {
            Dispose(false);
        }

        /// <summary>
        /// Not serialized, so a deserialized instance starts as not disposed.
        /// </summary>
        [NonSerialized]
        bool _IsDisposed = false;
        /// <summary>
        /// Releases the tiles and suppresses finalization, since the finalizer would have nothing
        /// left to do.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // A second call does nothing once the flag is set. After disposal both fields are
            // null, so the instance cannot be used again.
            if (!_IsDisposed)
                if (disposing)
                {
                    // Release all references we hold to any other objects
                    lock (_TileCatalog.SyncRoot)
                    {
                        ClearAllTiles();
                        _TileCatalog.Dispose();
                        _TileCatalog.Clear();
                        _TileSetList.Clear();

                        // remove safe-pointers
                        _TileCatalog = null;
                        _TileSetList = null;
                    }
                }

            _IsDisposed = true;
        }

        /// <summary>
        /// Empties the tiles and per-scale bookkeeping, and disposes the cache, but unlike Dispose
        /// keeps both fields assigned.
        /// </summary>
        public override void ClearData()
        {
            lock (_TileCatalog.SyncRoot)
            {
                if (_TileCatalog != null)
                {
                    ClearAllTiles();
                    _TileCatalog.Dispose();
                    _TileCatalog.Clear();
                    _TileSetList.Clear();
                }
            }
        }
    }
}
