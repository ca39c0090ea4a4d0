using System;
using System.Net;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Reflection;

using DraneVio;

namespace DraneVio.Content.OSGeo.MGOS
{
    /// <summary>
    /// Class HandlerMGOS implements the methods to send requests to the 
    /// map agent of a MapGuide Open Source server.
    /// </summary>	
    [Serializable()]
    public sealed class HandlerMGOS : HandlerObject , ISpatiallyUpdatable, IDisposable, IDeserializationCallback
    {
        #region Nested Classes

        /// <summary>
        /// Shared request state. It tracks the latest HTTP request so Abort can reach it, and it is
        /// the lock object for request bookkeeping. It is not serialized, so Initialize recreates
        /// it after deserialization.
        /// </summary>
        [NonSerialized()]
        private RequestState _RequestState = null;

        /// <summary>
        /// OperationType has a single member, GetTiledMap, which every asynchronous tile request
        /// carries.
        /// </summary>
        enum OperationType { GetTiledMap };

        // Stores the current state of the request. 
        private class RequestState
        {
            // This is the Request object that makes the request for
            // headers.
            public HttpWebRequest request = null;
            public HttpWebResponse httpResponse = null;
            
            public DataRasterTiles data = null;
            public StringBuilder info = null;
            /// <summary>
            /// Checked in OnRequestMGOSCompletion after an OK response. When set, the image is
            /// discarded and the state becomes Aborted.
            /// </summary>
            public bool signalAbort = false;
           
            public ThreadStates state = ThreadStates.READY;
            public string query = null;

            public OperationType operationType;

            /// <summary>
            /// Grid column and row of the tile this request fetches. They are used to rebuild the
            /// tile's map bounds when the image arrives. retryCount counts timeout retries and is
            /// capped by _RequestTimeoutRetryLimit.
            /// </summary>
            public int row;
            public int column;
            public int retryCount;

            // Constructor.
            public RequestState()
            {
            }
        }

        #endregion


        // <summary>
        // Signals that all of the needed tiles have been received.
        // </summary>
        [NonSerialized]
        private ManualResetEvent _AllDone = null;

        /// <summary>
        /// Invariant culture, so numbers are always read and written with '.' as the decimal
        /// separator, whatever the thread culture. For example, 3688167.62 never becomes
        /// "3688167,62" in a query.
        /// </summary>
        static System.Globalization.NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Sent as the VERSION parameter of every mapagent operation this handler builds.
        /// </summary>
        private string _MGOSVersion = "1.0.0";

        private SourceMGOS _Source;

        /// <summary>
        /// Handler's raster data map.
        /// </summary>
        private DataRasterTiles _Data = new DataRasterTiles();

        private TileHelper TilingParameter;

        /// <summary>
        /// Keys are the positions "0", "1", "2", … of the FiniteDisplayScale nodes in document
        /// order, so lookups go by stringified index. FitScale treats "0" as the smallest scale and
        /// the last key as the largest.
        /// </summary>
        private Dictionary<string, double> _MapFiniteScale;

        private BoundingBox _MapBounds;

        private bool _HasMapDefinition;

        /// <summary>
        /// Count of tiles still outstanding for the current render. It is a long so
        /// Interlocked.Decrement can be used from several worker threads. Whichever decrement
        /// reaches zero sets _AllDone.
        /// </summary>
        private long _NumberOfTilesNeeded;

        /// <summary>
        /// Handler's data.
        /// </summary>
        public override IData Data
        {
            get { return _Data; }
        }

        /// <summary>
        /// Handler's source. Setting it loads the map definition.
        /// </summary>
        public override ISource Source
        {
            get { return _Source; }
            set
            {
                // Setting the source sends a GETRESOURCECONTENT request immediately and replaces
                // TilingParameter. Grid settings from InitTilingParameters must therefore be
                // applied again after the source changes.
                _Source = (SourceMGOS)value;
                GetMapDefinition(_Source.MapDefinition);
            }
        }

        /// <summary>
        /// Current state of the request.
        /// </summary>
        public override ThreadStates State
        {
            get
            {
                return base.State;
            }
        }

        /// <summary>
        /// Extents of the map.
        /// </summary>
        public BoundingBox MapBounds
        {
            get { return _MapBounds; }
            set { _MapBounds = value; }
        }

        /// <summary>
        /// Initializes a new instance of MGOSHandler class.
        /// </summary>
        public HandlerMGOS() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the MGOSHandler class.
        /// </summary>
        /// <param name="source"></param>
        public HandlerMGOS(SourceMGOS source) : base()
        {
            _Source = source;
            Initialize();
        }
    
        /// <summary>
        /// Intializes the fields of the instance
        /// </summary>
        private void Initialize()
        {
            SetAllowUnsafeHeaderParsing();
            // ServicePointManager settings are process-wide. They are only ever raised, never
            // lowered. This lets many tile requests to the same server run in parallel instead of
            // being held to the default limit of two connections per host.
            if ( ServicePointManager.MaxServicePointIdleTime < 5000) 
            { 
                ServicePointManager.MaxServicePointIdleTime = 5000; 
            }

            if (ServicePointManager.DefaultConnectionLimit < 16)
            {
                ServicePointManager.DefaultConnectionLimit = 16;
            }

            // Only the request state is created here. _AllDone is created lazily by GetTiledMap,
            // and _RequestMGOSSyncDelegate only by InitTilingParameters.
            this._RequestState = new RequestState();
        }

        public void InitTilingParameters()
        {
            // If the bounding box field is not initialized, 
            // the query for it will be sent to the server
            InitTileHelper(ImageFormat.Png, 96, 15, 15, 300, 300);
        }


        public void InitTilingParameters(ImageFormat tileImageFormat,  int tileDPI, int gridColumnSize, int gridRowSize, int tileWidth, int tileHeight)
        {
            InitTileHelper(tileImageFormat, tileDPI,  gridColumnSize, gridRowSize, tileWidth, tileHeight);
        }


        private void InitTileHelper( ImageFormat tileImageFormat, int tileDPI, int gridColumnSize, int gridRowSize, int tileWidth, int tileHeight)
        {
            SetAllowUnsafeHeaderParsing();
            if (GetMapDefinition(_Source.MapDefinition))
            {
                if (this._MapFiniteScale != null && this._MapFiniteScale.Count > 0)
                { 
                    // The last key holds the last FiniteDisplayScale in the document, which is
                    // used as the starting scale.
                    int key = (_MapFiniteScale.Count - 1);
                    TilingParameter.Scale = _MapFiniteScale[key.ToString()];
                }
            }
            else
            {
                // Thrown when the definition cannot be fetched and no earlier call succeeded.
                // GetMapDefinition returns the previous _HasMapDefinition when the request fails.
                throw new DraneVioException("The map (" + _Source.MapDefinition + ") is not available in the server");
            }

            // Assigning the initialization parameters
            this.TilingParameter.TileImageFormat = tileImageFormat.ToString();
            this.TilingParameter.ImageDPI = tileDPI;
            this.TilingParameter.SetGridParameters(gridColumnSize, gridRowSize, tileWidth, tileHeight);

            // Set the initializaiton tiling data for TilingParameter 
            if (this._MapFiniteScale != null && this._MapFiniteScale.Count > 0)
            {
                this.TilingParameter.Scale = _MapFiniteScale[(this._MapFiniteScale.Count-1).ToString()];
            }
            else
            {
                // With no finite scales, the view starts at 1:10000.
                this.TilingParameter.Scale = 10000.0;
            }
            this.TilingParameter.DisplayCanvasWidth = _Source.Width;
            this.TilingParameter.DisplayCanvasHeight = _Source.Height;
            this.TilingParameter.MapIdentifier = _Source.MapDefinition;

            // Share some parameters
            _Data.TileWidth = tileWidth;
            _Data.TileHeight = tileHeight;

            // Initialize the global thread pool if it is not started yet
            if (!GlobalThreadPool.IsStarted) 
            { 
                GlobalThreadPool.Start(); 
            }
            
            // The asynchronous branch of GetTiledMapAsync posts this delegate. Tiled maps must
            // therefore not be requested asynchronously before InitTilingParameters has run.
            _RequestMGOSSyncDelegate = new WorkRequestDelegate(RequestMGOSSync);
        }

        /// <summary>
        /// Besides computing the bounds, this stores the new canvas size in the shared
        /// TilingParameter.
        /// </summary>
        public BoundingBox GetDisplayCanvasBounds(int width, int height)
        {
            // Set the initializaiton tiling data for TilingParameter 
            this.TilingParameter.DisplayCanvasWidth = width;
            this.TilingParameter.DisplayCanvasHeight = height;

            // Get the drawing window BBox based on the currently display scale
            double minX, maxX, minY, maxY;
            this.TilingParameter.GetDisplayCanvasBounds(out minX, out minY, out maxX, out maxY);
            BoundingBox canvasBounds = new BoundingBox(minX, minY, maxX, maxY);
            return canvasBounds;
        }


        public override void Abort()
        {
            // IsBusy is true when the thread is actually executing the request
            if (_RequestState.request != null)
            {
                // Set to null to let the callback know to discard results
                _RequestState.query = null;

                // This signals the request to stop processing.
                _RequestState.signalAbort = true;

                // The wait is bounded to one second, so Abort returns even if outstanding tiles
                // never signal. Passing true leaves the synchronization context while waiting.
                if (_RequestState != null && _AllDone != null)
                {
                    _RequestState.request.Abort();

                    _AllDone.WaitOne(1 * 1000, true);
                }

                // Dispose of request object.
                _RequestState.request = null;
                state = ThreadStates.READY;
            }
        }

        [NonSerializedAttribute]
        private WorkRequestDelegate _RequestMGOSSyncDelegate;

        #region Private Members

        /// <summary>
        /// The scale is snapped to the nearest preset scale. It requires a non-empty
        /// _MapFiniteScale, because the lookup of key "0" throws when there are no scales. Requests
        /// at or outside the first and last preset scales come back unchanged.
        /// </summary>
        private double FitScale(double requestScale)
        {
            double minScale = this._MapFiniteScale["0"];
            double maxScale = this._MapFiniteScale[(this._MapFiniteScale.Count - 1).ToString()];
            
            // Deal with special case first
            if (requestScale <= minScale)
            {
                return requestScale;
            }

            if (requestScale >= maxScale)
            {
                return requestScale;
            }

            // Here, we are trying to find a scale that is closest to the one requested. Loop through all the scales 
            // to find the one that is closest.
            
            // Set up local variables for search.
            string  resultKey = null;
            double  resultDiff = double.MaxValue;
            
            // Example with scales {1000, 5000, 20000}: a request for 4000 gives differences 3000,
            // 1000 and 16000, so 5000 is returned.
            foreach (KeyValuePair<string, double> scale in this._MapFiniteScale)
            {
                double diff = Math.Abs(scale.Value - requestScale);
                // The comparison is strict, so on a tie the scale with the lower index wins.
                if (diff < resultDiff )
                {
                    resultDiff = diff;
                    resultKey = scale.Key;
                }
            }

            return this._MapFiniteScale[resultKey];
        }

        #endregion

        public void UpdateData(BoundingBox bbox, int width, int height, object tag)
        {
            // While updates are blocked, the view box, canvas size and scale are all left
            // unchanged.
            if (BlockDataUpdate) 
            {
                return; 
            }
            
            TilingParameter.CalculateScale(Math.Abs(this._Source.BBox.MaxX - this._Source.BBox.MinX), Math.Abs(this._Source.BBox.MaxY - this._Source.BBox.MinY), _Source.Width, _Source.Height );
            TilingParameter.CalculateScale(Math.Abs(bbox.MaxX - bbox.MinX), Math.Abs(bbox.MaxY - bbox.MinY), width, height );

            // If there is any visible difference between the current box and the last one, then make a
            // request for a new Tiled Map
            if (bbox != this._Source.BBox 
                || width != TilingParameter.DisplayCanvasWidth 
                || height != TilingParameter.DisplayCanvasHeight)
            {
                // Only when the scale is different, we need to re-calculate the tiling parameters.
                TilingParameter.DisplayCanvasWidth = width;
                TilingParameter.DisplayCanvasHeight = height;
                double minX, minY, maxX, maxY;
                TilingParameter.GetDisplayCanvasBounds(out minX, out minY, out maxX, out maxY);
                // The new view box is stored first. The scale is then fitted from the requested
                // box and size, and only after that is the grid recalculated from the stored box.
                this._Source.BBox = bbox.Clone() as BoundingBox;

                // Recalculate the Scale
                TilingParameter.Scale = FitScale(TilingParameter.CalculateScale(Math.Abs(bbox.MaxX - bbox.MinX), Math.Abs(bbox.MaxY - bbox.MinY), width, height));
                
                // Recalculate the tiling parameters.
                TilingParameter.Calculate(this._Source.BBox.MinX, this._Source.BBox.MinY, this._Source.BBox.MaxX, this._Source.BBox.MaxY);
                
                // Request the tiled map
                GetTiledMap();
            }
        }


        #region Tiled Map(MGOS Interface)

        #region MGOS Overview

        /*******************************************
        * 2.3 Mapagent OperationsEdit section
        *
        * The Mapagent web interface defines 
        * independent operations (on resources) 
        * which can be expressed via the HTTP GET 
        * query string mechanism. The following 
        * basic workflow applies:
        * 
        * 1. Client gets Office Document (OD).
        * 2. Client modifies OD, usually including 
        *    GetMapImage() invocation or similar 
        *    rendering request. Modified OD is saved 
        *    in temporary location on server.
        * 3. Client receives modified OD (with dynamic 
        *    references pointing to temporary location 
        *    on server). Client repeats request by 
        *    passing new map viewing parameters such as 
        *    modified BBOX, scale, etc.
        * 4. When task is done, client tells Application 
        *    Server to delete temporary artifacts and 
        *    restore OD from persistent definition 
        *    (e.g., on disk as opposed to being in database).
        */
        #endregion

        #region GetResourceContent

        /**************************************
        * 2.3.2.3 
        * The GetResourceContent() Operation
        *	Input(s): ResourceId
        *	Output(s): XML fragment returned to client
        *	Input formalisms: resource path/name as string
        *	Output formalisms: text/xml resource document
        *
        * This operation retrieves the content of the 
        * specified resource. The client must have read 
        * access to the resource.
        * 
        * Sample request:
        * http://webserver/mgos/mapagent/mapagent.fcgi?
        * OPERATION=GETRESOURCECONTENT&
        * VERSION=1.0.0&
        * LOCALE=en&
        * RESOURCEID=Library://
        * Sheboygan/Maps/Sheboygan.MapDefinition
        */

        private string GetStringOfGetResourceContentRequest(string resourceID)
        {
            string annex = String.Empty;
            if ( _Source.QueryAnnex != null)
            {
                annex = "&" + _Source.QueryAnnex;
            }

            // GetLeftPart(UriPartial.Path) drops any query string and fragment of the configured
            // address before "/mapagent.fcgi" is appended. Parameter values, including QueryAnnex,
            // are concatenated without URL encoding, so they must already be in encoded form.
            return _Source.Address.GetLeftPart(UriPartial.Path)
                + "/mapagent.fcgi" +
                "?OPERATION=GETRESOURCECONTENT&" +
                "VERSION=" + _MGOSVersion + "&" +
                "LOCALE=" + _Source.Locale + "&" +
                "RESOURCEID=" + resourceID + 
                annex;
        }

        #endregion

        #region GetMapImage

        /**************************************
        * 2.3.2.9 
        * The GetMapImage() Operation
        *	Input(s): MapDefinition
        *	Output(s): Stream of bytes returned to client, appropriate MIME type is used
        *	Input formalisms: resource path/name as string
        *	Output formalisms: various image formats based on MIME type
        *
        * This operation returns a map image for the given map definition, 
        * map center, scale, and image size. Only output within the map 
        * itself will be generated.
        * 
        * Sample MGOS Get Request:
        * http://webserver/mgos/mapagent/mapagent.fcgi?
        * OPERATION=GETMAPIMAGE&
        * VERSION=1.2.0&LOCALE=en&
        * MAPDEFINITION=Library://Samples/Sample.MapDefinition&
        * FORMAT=PNG&
        * SETDISPLAYDPI=96&
        * SETDISPLAYHEIGHT=480&
        * SETDISPLAYWIDTH=640&
        * SETVIEWCENTERX=3688167.6264760294&
        * SETVIEWCENTERY=314279.02003997805&
        * SETVIEWSCALE=2129314.825844327
        */
        private string GetStringOfGetMapImageRequest(string mapDefinition, string imageFormat, double viewCenterX, double viewCenterY, double viewScale, int imageDPI, int imageWidth, int imageHeight)
        {
            string annex = String.Empty;
            if (this._Source.QueryAnnex != null)
            {
                annex = "&" + this._Source.QueryAnnex;
            }

            // The view center and scale are formatted with the invariant culture, so the server
            // always receives '.' as the decimal separator.
            string getMapStr = _Source.Address.GetLeftPart(UriPartial.Path) +
                "/mapagent.fcgi" +
                "?OPERATION=GETMAPIMAGE&VERSION=" + this._MGOSVersion + 
                "&LOCALE=" + this._Source.Locale + 
                "&MAPDEFINITION=" + mapDefinition + 
                "&FORMAT=" + imageFormat +
                "&SETVIEWCENTERX=" + viewCenterX.ToString(nfi) +
                "&SETVIEWCENTERY=" + viewCenterY.ToString(nfi) +
                "&SETVIEWSCALE=" + viewScale.ToString(nfi) +
                "&SETDISPLAYDPI=" + imageDPI +
                "&SETDISPLAYWIDTH=" + imageWidth +
                "&SETDISPLAYHEIGHT=" + imageHeight +
                annex;

            return getMapStr;
        }

        /// <summary>
        /// Returns null when there is no response or when the content type is not an image, for
        /// example an XML error page. GetTileAtSync treats null as a failed attempt and retries.
        /// </summary>
        private Image GetMapImage(string mapDefinition, string imageFormat, double viewCenterX, double viewCenterY, double viewScale, int imageDPI, int imageWidth, int imageHeight, int waitTime)
        {
            string query = this.GetStringOfGetMapImageRequest(mapDefinition, imageFormat, viewCenterX, viewCenterY, viewScale, imageDPI, imageWidth, imageHeight);

            using (WebResponse webResponse = this.GetWebResponse(query, waitTime))
            {
                if (webResponse != null && webResponse.ContentType.Contains("image"))
                {
                    using ( Stream webStream = webResponse.GetResponseStream())
                    {
                        return DataRaster.ReadImage( webStream );
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The extents are read in the order MinX, MaxX, MinY, MaxY. The finite scales are loaded
        /// only when both MinX and MaxX exist. double.Parse throws on malformed extent or scale
        /// text.
        /// </summary>
        public bool GetMapDefinition(string resourceID)
        {
            XmlDocument mapDefinition = GetResourceContent(resourceID);
            if (mapDefinition != null)
            {
                XmlNode node = mapDefinition.SelectSingleNode("//Extents/MinX");
                if (node != null)
                {
                    if (this._MapBounds == null)
                    {
                        this._MapBounds = new BoundingBox();
                    }
                    this._MapBounds.MinX = double.Parse(node.InnerText, nfi);
                    node = mapDefinition.SelectSingleNode("//Extents/MaxX");
                    if (node != null)
                    {
                        this._MapBounds.MaxX = double.Parse(node.InnerText, nfi);
                        node = mapDefinition.SelectSingleNode("//Extents/MinY");
                        if (node != null)
                        {
                            this._MapBounds.MinY = double.Parse(node.InnerText, nfi);
                            node = mapDefinition.SelectSingleNode("//Extents/MaxY");
                            if (node != null)
                            {
                                this._MapBounds.MaxY = double.Parse(node.InnerText, nfi);
                            }
                        }

                        // Load the finite scale as well
                        XmlNodeList nodes = mapDefinition.SelectNodes("//FiniteDisplayScale");

                        if (nodes.Count > 0)
                        {
                            if (this._MapFiniteScale == null) 
                            { 
                                this._MapFiniteScale = new Dictionary<string, double>(); 
                            }
                            else 
                            { 
                                this._MapFiniteScale.Clear(); 
                            }

                            int index = 0;
                            foreach (XmlNode scaleNode in nodes)
                            {
                                _MapFiniteScale[index.ToString()] = double.Parse(scaleNode.InnerText, nfi);
                                index++;
                            }
                        }
                        else
                        {
                            // A definition without finite scales empties the table. FitScale and
                            // the scale lookups in InitTileHelper then cannot be used.
                            if (this._MapFiniteScale != null) { this._MapFiniteScale.Clear(); }
                        }
                    }
                    else 
                    {
                        this._HasMapDefinition = false;
                    }
                }

                // Every successful read creates a new TileHelper from the map extents, discarding
                // any grid, scale or canvas settings made before.
                if (this._MapBounds != null)
                {
                    // Initialize the Tile Math Helper 
                    this.TilingParameter = new TileHelper(this._MapBounds.MinX, this._MapBounds.MinY, this._MapBounds.MaxX, this._MapBounds.MaxY);
                    this._HasMapDefinition = true;
                }
            }

            return this._HasMapDefinition;
        }

        /// <summary>
        /// This is a fallback that enumerates all MapDefinition resources in the library and looks
        /// up the configured one in the source's collection. Extent nodes that are missing keep
        /// their earlier values.
        /// </summary>
        private void FindMapDefinition()
        {
            if (!this._HasMapDefinition)
            {
                // To avoid query all the resources, we will just download the ResourceID = MapDefinition
                this.EnumerateResources("", "MapDefinition");
                foreach (KeyValuePair<string, XmlDocument>  mapResource in this._Source.ResourceContentCollection)
                {
                    if (mapResource.Key == this._Source.MapDefinition)
                    {
                        XmlDocument mapDefinition = mapResource.Value;
                        XmlNode node = mapDefinition.SelectSingleNode("//Extents/MinX");
                        if (this._MapBounds == null)
                        {
                            this._MapBounds = new BoundingBox();
                        }
                        if (node != null) { this._MapBounds.MinX = double.Parse(node.InnerText, nfi); }
                        node = mapDefinition.SelectSingleNode("//Extents/MaxX");
                        if (node != null) { this._MapBounds.MaxX = double.Parse(node.InnerText, nfi); }
                        node = mapDefinition.SelectSingleNode("//Extents/MinY");
                        if (node != null) { this._MapBounds.MinY = double.Parse(node.InnerText, nfi); }
                        node = mapDefinition.SelectSingleNode("//Extents/MaxY");
                        if (node != null) { this._MapBounds.MaxY = double.Parse(node.InnerText, nfi); }
                    } 
                }
                if (this._MapBounds != null)
                {
                    // Initialize the Tile Math Helper 
                    this.TilingParameter = new TileHelper(this._MapBounds.MinX, this._MapBounds.MinY, this._MapBounds.MaxX, this._MapBounds.MaxY);
                    this._HasMapDefinition = true;
                }
            }
        }
        #endregion

        #region Enumerate Resources

        /*********************************************************
        * 2.3.2.4 
        * 
        * The EnumerateResources() Operation
        *	Input(s): ResourceId
        *	Output(s): XML fragment returned to client
        *	Input formalisms: resource path/name as string
        *	Output formalisms: text/xml resource document
        *
        * This operation enumerates the resources underneath 
        * the given path. The path can actually be any resource, 
        * including a Folder or Site in which case the next level 
        * is enumerated. A depth can be specified to indicate 
        * how many fold levels to enumerate (i.e., subordinate 
        * resources and folders). If a given resource is not 
        * a folder or site then the operation simply 
        * returns that resource.
        * 
        * Sample request:
        * http://webserver/mgos/mapagent/mapagent.fcgi?
        * OPERATION=ENUMERATERESOURCES&
        * VERSION=1.0.0&LOCALE=en&
        * RESOURCEID=Library://&
        * TYPE=SymbolLibrary&
        * DEPTH=0
        */

        private string GetStringOfEnumerateResourceRequest(string resourceID, string resourceType)
        {
            string annex = String.Empty;
            if (_Source.QueryAnnex != null)
            {
                annex = "&" + _Source.QueryAnnex;
            }

            // An empty resource ID enumerates from the library root. DEPTH=-1 asks for every level
            // below it.
            return _Source.Address.GetLeftPart(UriPartial.Path) 
                + "/mapagent.fcgi" +
                "?OPERATION=ENUMERATERESOURCES&" +
                "VERSION=" + _MGOSVersion + "&" +
                "LOCALE=" + _Source.Locale + "&" +
                "RESOURCEID=" + (resourceID.Length == 0 ? "Library://" : resourceID) + "&" +
                "TYPE=" + resourceType +  
                "&DEPTH=-1&FORMAT=text/xml" +
                annex;
        }

        /// <summary>
        /// This issues one GETRESOURCECONTENT request per listed resource, sequentially. Resources
        /// that fail to load are skipped and are not added to the collection. OperationDone is
        /// raised even when the listing itself failed.
        /// </summary>
        public void EnumerateResources(string resourceID, string resourceType)
        {
            string query = this.GetStringOfEnumerateResourceRequest(resourceID, resourceType);

            int waitTime = this.Timeout;

            XmlDocument xmldoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities that a
            // response refers to.
            xmldoc.XmlResolver = null;
            xmldoc.PreserveWhitespace = true;

            XmlNodeList resourceNodes = null;

            // Progress counts the listing request plus one step per resource. ProgressMax is set
            // only to the resource count.
            this.Progress++;
            using (WebResponse webResponse = this.GetWebResponse(query, waitTime))
            {
                if (webResponse != null && webResponse.ContentType.Contains("text/xml"))
                {
                    using (Stream webStream = webResponse.GetResponseStream())
                    {
                        xmldoc.Load(webStream);
                        resourceNodes = xmldoc.SelectNodes("//ResourceId");
                    }
                }
            }

            if (resourceNodes != null && resourceNodes.Count > 0)
            {
                this.ProgressMax = (uint)resourceNodes.Count;
                foreach (XmlNode resourceNode in resourceNodes)
                {
                    XmlDocument content = this.GetResourceContent(resourceNode.InnerText);
                    if (content != null)
                    {
                        this._Source.ResourceContentCollection[resourceNode.InnerText] = content;
                    }
                    this.Progress++;
                }
            }

            OnOperationDone(EventArgs.Empty);
        }

        // ResourceContent type
        public XmlDocument GetResourceContent(string resourceID)
        {
            XmlDocument xmlDocument = null;
            string query = this.GetStringOfGetResourceContentRequest(resourceID);

            // RequestTimeout for this special query
            int waitTime = this.Timeout;

            // Returns null unless the response is HTTP 200 with a text/xml content type.
            using (WebResponse webResponse = this.GetWebResponse(query, waitTime))
            {
                if (webResponse != null && webResponse.ContentType.Contains("text/xml"))
                {
                    using (Stream webStream = webResponse.GetResponseStream())
                    {
                        xmlDocument = new XmlDocument();
                        xmlDocument.XmlResolver = null;
                        xmlDocument.Load(webStream);
                    }
                }
            }
            return xmlDocument;
        }

        /// <summary>
        /// Returns the response only for HTTP 200. Any exception is logged and turned into null, so
        /// callers never see network errors. The caller disposes the returned response.
        /// </summary>
        private WebResponse GetWebResponse(string query, int waitTime)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create( query );
                
                // Set the credentials just in case authentication will be demanded
                if ( this._Source.Credentials != null )
                {
                    webRequest.Credentials = this._Source.Credentials;
                }

                if ( this._Source.Proxy != null )
                {
                    webRequest.Proxy = this._Source.Proxy;
                }

                // Important: set a large enough timeout to finish the rendering task
                webRequest.Timeout = waitTime; 

                // The request is published under the lock so Abort can cancel it from another
                // thread.
                lock (_RequestState)
                {
                    _RequestState.request = webRequest;
                }

                WebResponse webResponse = webRequest.GetResponse();
                if (webResponse != null && ((HttpWebResponse)webResponse).StatusCode == HttpStatusCode.OK)
                {
                    return webResponse;
                }
            }
            catch ( Exception ex )
            {
                string msg = "request to MGOS failed";

                MessagesLog.Add( new DraneVioException (msg,ex), this, 0 );
            }
            return null;
        }

        #endregion

        #endregion


        #region IMGOSHandler Members

        /// <summary>
        /// Only the cached tiles are released here.
        /// </summary>
        public void Dispose()
        {
            if (this._Data != null)
            {
                this._Data.ClearData();
            }
        }

        /// <summary>
        /// The framework's internal setting that lets HttpWebRequest accept HTTP headers not
        /// strictly conforming to the standard is turned on through reflection. It returns false
        /// and changes nothing when any of the internal type, property or field cannot be found.
        /// The setting is process-wide.
        /// </summary>
        private static bool SetAllowUnsafeHeaderParsing()
        {
            //Get the assembly that contains the internal class
            Assembly aNetAssembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
            if (aNetAssembly != null)
            {
                //Use the assembly in order to get the internal type for the internal class
                Type aSettingsType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                if (aSettingsType != null)
                {
                    //Use the internal static property to get an instance of the internal settings class.
                    //If the static instance isn't created allready the property will create it for us.
                    object anInstance = aSettingsType.InvokeMember("Section", BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });

                    if (anInstance != null)
                    {
                        //Locate the private bool field that tells the framework is unsafe header parsing should be allowed or not
                        System.Reflection.FieldInfo aUseUnsafeHeaderParsing = aSettingsType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (aUseUnsafeHeaderParsing != null)
                        {
                            aUseUnsafeHeaderParsing.SetValue(anInstance, true);
                            return true;
                        }
                    }
                }
            }
            return false;
        } 
        #endregion

        private delegate void GetTiledMapDelegate();
        private delegate void GetTileAtSyncDelegate( int col, int row, RequestState render);

        /// <summary>
        /// Requires TilingParameter, which exists only after a map definition has been read. The
        /// grid is recalculated from the source box only when the helper is not yet Ready.
        /// </summary>
        public override void Refresh()
        {
            if (!this.TilingParameter.Ready && this._Source.BBox != null)
            {
                TilingParameter.Scale = FitScale(TilingParameter.CalculateScale(Math.Abs(_Source.BBox.MaxX - _Source.BBox.MinX), Math.Abs(_Source.BBox.MaxY - _Source.BBox.MinY), _Source.Width, _Source.Height));

                // Get the tiling parameters based on the current view BBox
                TilingParameter.Calculate(_Source.BBox.MinX, _Source.BBox.MinY, _Source.BBox.MaxX, _Source.BBox.MaxY);
            }

            // If TilingParameters are ready, then get the Tiled Map
            if (TilingParameter.Ready) { GetTiledMap(); }
        }

        /// <summary>
        /// Any render still in progress is aborted before the state is set to Working. Both happen
        /// under the request-state lock, so two renders cannot start between the check and the
        /// assignment.
        /// </summary>
        private void GetTiledMap()
        {
            lock (_RequestState)
            {
                if (TestState.IsWorking(this.State))
                {
                    Abort();
                }

                // Each render has a state of its own, so tile work of an aborted render still
                // reads its signalAbort and leaves the counter of this render alone.
                _RequestState = new RequestState();
                state = ThreadStates.WORKING;

                // One event is reused for every render. GetTiledMapAsync resets it before counting
                // tiles.
                if (_AllDone == null)
                {
                    _AllDone = new ManualResetEvent(false);
                }
            }

            GetTiledMapDelegate getTiledMapDelegate = new GetTiledMapDelegate(GetTiledMapAsync);

            // In synchronous mode all tiles are fetched inline, so done is raised and the event
            // set right away. In asynchronous mode, OnGetTiledMapAsyncCompletion waits on _AllDone
            // instead.
            if (base.Synchronous == true)
            {
                getTiledMapDelegate.Invoke();
                state = ThreadStates.READY;
                OnOperationDone(EventArgs.Empty);
                _AllDone.Set();
            }
            else
            {
                // Calls OnGetTiledMapAsyncCompletion when done
                getTiledMapDelegate.BeginInvoke(new AsyncCallback(OnGetTiledMapAsyncCompletion), null);
            }
        }

        /// <summary>
        /// Returns all tiles of the given view area 
        /// </summary>
        private void GetTiledMapAsync()
        {
            RequestState render = this._RequestState;
            int cols = TilingParameter.VisibleTileXEnd - TilingParameter.VisibleTileXStart + 1;
            int rows = TilingParameter.VisibleTileYEnd - TilingParameter.VisibleTileYStart + 1;
            int gridColumnSize = TilingParameter.TileWidth;
            int gridRowSize = TilingParameter.TileHeight;
            this._AllDone.Reset();
            // The counter is set to the full tile count before any request is posted, so worker
            // decrements cannot reach zero early. Example: visible columns 2..4 and rows 5..6 give
            // 3 × 2 = 6 tiles.
            this._NumberOfTilesNeeded = cols * rows;
            this.ProgressMax = (uint) (cols * rows);
            this.Progress = 0;

            GetTileAtSyncDelegate syncDelegater = new GetTileAtSyncDelegate(this.GetTileAtSync);

            // Send off the requests for each tile
            BoundingBox cellBounds = new BoundingBox();

            // Rows grow downward, so the tile Y center moves down as the row number increases.
            // Example: Tile_0_0 at grid (1, 0) with center (1000, 5000) and 200 units per tile
            // gives column 3, row 2 a center of (1400, 4600) and bounds 1300–1500, 4500–4700.
            for (int col = TilingParameter.VisibleTileXStart; col <= TilingParameter.VisibleTileXEnd; col++)
            {
                for (int row = TilingParameter.VisibleTileYStart; row <= TilingParameter.VisibleTileYEnd; row++)
                {
                    // calculate the tile center coordinates
                    int deltaX = col - this.TilingParameter.Tile_0_0_GridX;
                    int deltaY = row - this.TilingParameter.Tile_0_0_GridY;
                    double tileX = this.TilingParameter.Tile_0_0_CenterX + deltaX * this.TilingParameter.UnitPerTileX;
                    double tileY = this.TilingParameter.Tile_0_0_CenterY - deltaY * this.TilingParameter.UnitPerTileY;
                    
                    cellBounds.MinX = tileX - this.TilingParameter.UnitPerTileX / 2.0;
                    cellBounds.MaxX = tileX + this.TilingParameter.UnitPerTileX / 2.0;
                    cellBounds.MinY = tileY - this.TilingParameter.UnitPerTileY / 2.0;
                    cellBounds.MaxY = tileY + this.TilingParameter.UnitPerTileY / 2.0;
                    
                    // Cache keys use the scale in 1/16 steps, which keeps map scales up to 1:134,000,000
                    // within an int. For example, scale 2500.5 becomes the key 40008.
                    if (!_Data.IsTileCached(cellBounds, (int) (TilingParameter.Scale*16)))
                    {
                        // Send request to server for missing tile
                        if (this.Synchronous == true)
                        {
                            GetTileAtSync(col, row, render);
                        }
                        else
                        {
                            IWorkRequest workRequest = null;

                            // Post a work request to the global thread pool
                            string workName = string.Format("c{0}_r{1}", col, row);
                            // The work name encodes the tile as "c{col}_r{row}", for example
                            // "c3_r7". RequestMGOSSync parses it back; the render goes with it.
                            GlobalThreadPool.PostRequest( _RequestMGOSSyncDelegate, Tuple.Create(workName, render), out workRequest);
                        }
                    }
                    else
                    {
                        // Tiles are needed for this render. If there is one that already exist, 
                        // adjust the number of Tiles this rendering needs
                        if (Interlocked.Decrement(ref this._NumberOfTilesNeeded) == 0)
                        {
                            // A cached tile counts as delivered. When every visible tile is
                            // cached, the event is set here and no request is sent.
                            this._AllDone.Set();
                        }
                    }

                }
            }
        }

        // Called when the tile requests have been sent off; waits until all of the
        // needed tiles have been retrieved.
        private void OnGetTiledMapAsyncCompletion(IAsyncResult result)
        {
            if (result != null && result.IsCompleted)
            {
                // Waits up to this.Timeout milliseconds for all tiles. Content is reported ready
                // only when every tile was accounted for in time.
                if (this._AllDone.WaitOne(this.Timeout, true))
                {
                    this.Progress = this.ProgressMax;
                    state = ThreadStates.READY;
                    this.OnOperationDone(System.EventArgs.Empty);
                    this.OnContentReady(System.EventArgs.Empty);
                }
                else
                {
                    state = ThreadStates.FAILED;
                    OnOperationError(EventArgs.Empty);
                    // The event is set after a timeout so that Abort, or anything else waiting on
                    // it, is not blocked by the failed render.
                    this._AllDone.Set();
                }
            }
        }

        /// <summary>
        /// Fetches one tile and caches it. The outstanding-tile counter is decremented exactly once
        /// per call, whether the tile was cached, fetched or failed on every attempt, unless a
        /// newer render has replaced the one the tile was asked for. Once that render is aborted,
        /// no further attempt is made.
        /// </summary>
        private void GetTileAtSync( int gridColumn, int gridRow, RequestState render)
        {
            double deltaX = gridColumn - TilingParameter.Tile_0_0_GridX;
            double deltaY = gridRow - TilingParameter.Tile_0_0_GridY;
            double tileX = TilingParameter.Tile_0_0_CenterX + deltaX * TilingParameter.UnitPerTileX;
            double tileY = TilingParameter.Tile_0_0_CenterY - deltaY * TilingParameter.UnitPerTileY;

            // The half extent is (TileWidth + 1.5) / 2 pixels, which is 0.75 pixel more than half
            // a tile. Example: 300-pixel tiles at 2 units per pixel give a half-width of 301.5
            // units.
            double tileWidth = (TilingParameter.TileWidth + 1.5) * TilingParameter.UnitPerPixel / 2.0;
            double tileHeight = (TilingParameter.TileHeight + 1.5) * TilingParameter.UnitPerPixel / 2.0;

            BoundingBox cellBounds = new BoundingBox();
            cellBounds.MinX = tileX - tileWidth;
            cellBounds.MaxX = tileX + tileWidth;
            cellBounds.MinY = tileY - tileHeight;
            cellBounds.MaxY = tileY + tileHeight;

            // If the tile has not been cached yet, then request from the server
            if (!_Data.IsTileCached(cellBounds, (int)(TilingParameter.Scale * 16.0)))
            {
                // If the Image returned is null, try the request again until retry limit is reached
                for (int retryTimes = 0; retryTimes < this._RequestTimeoutRetryLimit && !render.signalAbort; retryTimes++)
                {
                    Image image = this.GetMapImage(this._Source.MapDefinition, this.TilingParameter.TileImageFormat.ToUpper(), tileX, tileY, this.TilingParameter.Scale, this.TilingParameter.ImageDPI, this.TilingParameter.TileWidth, this.TilingParameter.TileHeight, this.Timeout);

                    // A null image means no response, a non-OK status or non-image content. The
                    // loop tries at most _RequestTimeoutRetryLimit times, which is 3.
                    if (image != null)
                    {
                        // Cache the new tile image          
                        this._Data.CacheTile(image, cellBounds, (int)(TilingParameter.Scale * 16.0));
                        this.Progress++;
                        this.OnContentReady(EventArgs.Empty);
                        break;
                    }
                }
            }

            if (render == this._RequestState && Interlocked.Decrement(ref this._NumberOfTilesNeeded) == 0)
            {
                this._AllDone.Set();
            }
        }

        /// <summary>
        /// Expects reqObj to pair the work name "c{col}_r{row}" with the state of its render.
        /// "c3_r7" splits into "c3" and "r7", and dropping the first character gives column 3 and
        /// row 7. Anything else is ignored.
        /// </summary>
        private void RequestMGOSSync(object reqObj, DateTime requestEnqueueTime)
        {

            Tuple<string, RequestState> work = reqObj as Tuple<string, RequestState>;
            if (work != null)
            {
                string query = work.Item1;
                // Parsing the Column and Row number

                string[] parameters = query.Split('_');
                int col = int.Parse(parameters[0].Substring(1), nfi);
                int row = int.Parse(parameters[1].Substring(1), nfi);
                this.GetTileAtSync(col, row, work.Item2);
            }
        }
        private void RequestMGOSAsync(string query, OperationType operation, int col, int row, int retryCount)
        {
            // make the request
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(query);

            // Set the credentials just in case authentication will be demanded
            if (this._Source.Credentials != null) { webRequest.Credentials = this._Source.Credentials; }

            if (this._Source.Proxy != null) { webRequest.Proxy= this._Source.Proxy; }

            webRequest.KeepAlive = DraneVio.Network.KeepAliveSet;
            
            // Important
            webRequest.Timeout = this.Timeout;

            // The shared state tracks the latest request for Abort. Completion and timeout
            // callbacks use the per-request state created below.
            lock (this._RequestState)
            {
                this._RequestState.request = webRequest;
                this._RequestState.query = query;
            }
           
            // Create the state object.
            RequestState state = new RequestState();
            state.request = webRequest;
            state.operationType = operation;
            state.query = query;
            state.column = col;
            state.row = row;
            // A negative retry count is stored as 0.
            state.retryCount = 0;
            if ( retryCount > 0 ) 
            { 
                state.retryCount = retryCount;
            }
            
            // Get the response handle
            IAsyncResult asyncHandle = webRequest.BeginGetResponse(new AsyncCallback(this.OnRequestMGOSCompletion), state);
            
            /*
             * Register to catch time-outs in the IAsyncResult
             * 
             * Register a time-out callback so our request can message us if it has not already finished when the 
             * client wants it to, so we have to stop trying at that time no matter what. If we don’t this will 
             * halt all requests from this session, as only a certain number of requests can be allowed at one time, at least for servers that are by default set to 2 requests.
             */
            System.Threading.ThreadPool.RegisterWaitForSingleObject(asyncHandle.AsyncWaitHandle,
                                                                    new WaitOrTimerCallback(this.OnRequestMGOSTimeout),
                                                                    state,
                                                                    this.Timeout,
                                                                    true);
        }
        /// <summary>
        /// Synchronized locks on this instance, so completion callbacks run one at a time and do
        /// not cache tiles concurrently.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnRequestMGOSCompletion(IAsyncResult result)
        {
            Stream webStream = null;
            RequestState state = null;
            try
            {
                state = result.AsyncState as RequestState;
                try
                {
                    state.httpResponse = state.request.EndGetResponse(result) as HttpWebResponse;
                }
                catch (WebException wex)
                {
                    if (wex.Response != null) wex.Response.Close();
                    throw;
                }
                catch
                {
                    /*
                     * error will be an WebException, thrown by EndGetResponse() if the http protocol 
                     * failed, such as a 404 error. If the protocol failed, 
                     * ASP.NET may have reported a more informative error.
                    */
                    if ( state.httpResponse == null )
                    {
                        // When EndGetResponse throws, the exception is rethrown to the outer
                        // handler, which logs it together with the source address. The finally
                        // block still decrements the tile counter.
                        throw;
                    }
                    return;
                }
                state.state = ThreadStates.PROCESSING;
                
                if (state.httpResponse != null && state.httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    if (state.signalAbort)
                    {
                        state.state = ThreadStates.READY;
                        return;
                    }

                    state.state = ThreadStates.PROCESSING;
                    webStream = state.httpResponse.GetResponseStream();
                    
                    if (state.httpResponse.ContentType.Contains("image"))
                    {
                        Image image = DataRaster.ReadImage(webStream);
                        if (image != null)
                        {
                            // Update the progress - each time a tile is returned, the progress bar is updated
                            this.Progress++;
                            
                            // Cache the tile - In downloading thread, may cause conflict with display thread _Data.Image.            
                            int deltaX = state.column - this.TilingParameter.Tile_0_0_GridX;
                            // These are the same bounds as in GetTiledMapAsync, so a later
                            // IsTileCached check with those bounds and the same scale key matches
                            // this tile.
                            int deltaY = state.row - this.TilingParameter.Tile_0_0_GridY;
                            double tileX = this.TilingParameter.Tile_0_0_CenterX + deltaX * this.TilingParameter.UnitPerTileX;
                            double tileY = this.TilingParameter.Tile_0_0_CenterY - deltaY * this.TilingParameter.UnitPerTileY;
                            BoundingBox tileBound = new BoundingBox();
                            tileBound.MinX = tileX - this.TilingParameter.UnitPerTileX / 2.0;
                            tileBound.MaxX = tileX + this.TilingParameter.UnitPerTileX / 2.0;
                            tileBound.MinY = tileY - this.TilingParameter.UnitPerTileY / 2.0;
                            tileBound.MaxY = tileY + this.TilingParameter.UnitPerTileY / 2.0;
                            this._Data.CacheTile(image, tileBound, (int)(this.TilingParameter.Scale * 16.0));

                            this.OnContentReady(EventArgs.Empty);
                        }
                    }
                }
                else if ( state.httpResponse != null )
                {
                    state.info.Append(state.httpResponse.Headers.ToString());
                }
                else
                {
                    state.info.Append("web response has not been received!");
                }
            }
            catch ( Exception ex )
            {
                StringBuilder msgBuilder = new StringBuilder();

                if (this._Source != null)
                {
                    msgBuilder.Append("\n[Source URL = " + this._Source.Address + "]");
                }
                DraneVio.MessagesLog.Add(new DraneVioException(msgBuilder.ToString(), ex), this, 0);
                if (webStream != null)
                {
                    DraneVio.MessagesLog.Add(webStream, this, 0);
                }
            }
            finally
            {
                if (state != null && state.httpResponse != null)
                {
                    try
                    {
                        if (webStream != null)
                        {
                            webStream.Close();
                        }
                        state.httpResponse.Close();
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // The counter is decremented for every completion, including errors and
                    // aborted responses, so the render wait can finish.
                    if (Interlocked.Decrement(ref this._NumberOfTilesNeeded) == 0)
                    {
                        this._AllDone.Set();
                    }
                }
                catch
                {
                }
            }

           
        }

        /// <summary>
        /// Used by both the synchronous retry loop and the timeout retries of asynchronous
        /// requests.
        /// </summary>
        private int _RequestTimeoutRetryLimit = 3;

        // Abort the request if the timer fires.
        private void OnRequestMGOSTimeout(object state, bool timedOut)
        {
            // timedOut is true only when the wait expired before the response arrived. The wait
            // was registered to run once, so each request can trigger at most one retry.
            if (timedOut)
            {
                // Handle the time out.
                RequestState reqState = state as RequestState;
                if (reqState != null)
                {
                    // Abort the request when the time-out has elapsed.
                    reqState.request.Abort();

                    // With a limit of 3, a tile is requested at most four times: the first attempt
                    // plus three retries.
                    if (reqState.retryCount < this._RequestTimeoutRetryLimit)
                    {
                        reqState.retryCount++;
                        this.RequestMGOSAsync(reqState.query, OperationType.GetTiledMap, reqState.column, reqState.row, reqState.retryCount);
                    }
                }
            }
        }

        public void GetDisplayCanvasBounds(out double minX, out double minY, out double maxX, out double maxY)
        {
            this.TilingParameter.GetDisplayCanvasBounds(out minX, out minY, out maxX, out maxY);
        }

        #region IDeserializationCallback Members

        /// <summary>
        /// Non-serialized fields are null after deserialization. Initialize restores the request
        /// state. _AllDone is recreated by the next GetTiledMap, and the work delegate by the next
        /// InitTilingParameters.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            this.Initialize();
        }

        #endregion
    }

}
