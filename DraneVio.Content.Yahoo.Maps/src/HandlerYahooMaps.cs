using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Collections.Generic;

using DraneVio;

namespace DraneVio.Content.Yahoo.Maps
{
	/// <summary>
	/// <para>Prefetch images from Yahoo! Maps as Georeferenced map images</para>
	/// </summary>
	[Serializable]
	public sealed class HandlerYahooMaps:
		HandlerObject,
		IDisposable,
		ISpatiallyUpdatable,
		IDeserializationCallback
	{
	#region Enums

		private enum OperationType
		{
			GetTiledMap
		}

	#endregion

	#region Variables

		[NonSerialized] private ManualResetEvent _AllDone;
		[NonSerialized] [EditorBrowsable(EditorBrowsableState.Never)] internal Queue<IWorkRequest> _RequestQue;
		
		/// <summary>
		/// The Source describing the data should be retrieved from
		/// </summary>
		private SourceYahooMaps _Source;

		private DataRasterTiles _Data;

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal TilingHelper TilingParameter;

		private long _NumberOfTilesNeeded;
		private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
		[NonSerialized]
		private WorkRequestDelegate _RequestMapImageDelegate;

		/// <summary>
		/// Flag for owner calling Dispose before Finalize 
		/// </summary>
		[NonSerialized]
		private bool _IsDisposed;
		private long _NumberOfWorkingTiles;
		
		#endregion

	#region Nested Types

		class RequestState
		{
			public DataRasterTiles data;
			public System.Text.StringBuilder info;
			public bool signalAbort;
			public ThreadStates state;
			public string query;
		}

		private delegate void GetTiledMapDelegate();

	#endregion

		public override IData Data { get { return _Data; } }
		public override ISource Source { get { return _Source; } set { _Source = (SourceYahooMaps) value; } }
		public override ThreadStates State { get { return state; } } 

		#region Constructor

		public HandlerYahooMaps()
		{
			InitHandlerYahooMaps();
		}

		/// <summary>
		/// Yahoo! Maps prefetch handler constructor
		/// </summary>
		/// <param name="source">Source object describing the data that should be downloaded</param>
		public HandlerYahooMaps(SourceYahooMaps source):
			this(source, 1000, DynamicCacheExpiryStrategy.LRU, 0.1f)
		{}

		/// <summary>
		/// Yahoo! Maps prefetch handler constructor
		/// </summary>
		/// <param name="source">Source object describing the data that should be downloaded</param>
		/// <param name="maxNumberOfCachedTiles">Number of tiles that will be cached before discarded</param>
		/// <param name="expiryStrategy">Cache expiration strategy</param>
		/// <param name="purgePercentage">Percentage of tiles will be purged once expired</param>
		public HandlerYahooMaps(SourceYahooMaps source, int maxNumberOfCachedTiles, DynamicCacheExpiryStrategy expiryStrategy, float purgePercentage)
		{
			_Data = new DataRasterTiles(maxNumberOfCachedTiles, expiryStrategy, purgePercentage);
			_Data.MercatorProjectionCorrection = 32;
			InitHandlerYahooMaps();
			this._Source = source;
		}

		private void InitHandlerYahooMaps()
		{
			if (_Data == null)
			{
				_Data = new DataRasterTiles();
				_Data.MercatorProjectionCorrection = 32;
			}
			// Raises process-wide HTTP limits and never lowers them, so up to 16 tile downloads
			// can run at once per host and idle connections are kept for at least 5 seconds.
			if (System.Net.ServicePointManager.MaxServicePointIdleTime < 5000) { System.Net.ServicePointManager.MaxServicePointIdleTime = 5 * 1000; }
			if (System.Net.ServicePointManager.DefaultConnectionLimit < 16) { System.Net.ServicePointManager.DefaultConnectionLimit = 16; }
			_RequestQue = new Queue<IWorkRequest>();
			if (! GlobalThreadPool.IsStarted) { GlobalThreadPool.Start(); }
			_RequestMapImageDelegate = new WorkRequestDelegate(RequestMapImage);
		}

		private void InitTilingParameters()
		{
			TilingParameter = new TilingHelper();
			TilingParameter.TileImageFormat = (_Source.ImageType == "gif" ? System.Drawing.Imaging.ImageFormat.Gif : System.Drawing.Imaging.ImageFormat.Png).ToString();
			_Data.ScaleLUT = TilingParameter.ZoomTable;
		}
	
		#endregion

		#region Methods

		/// <summary>
		/// Only queued requests are cancelled; downloads already running finish and update
		/// progress.
		/// </summary>
		public override void Abort()
		{
			if (_RequestQue == null) { return; }
			lock (_RequestQue)
			{
				// Cancel work requests 
				foreach(IWorkRequest request in _RequestQue) { request.Cancel(); }
				_RequestQue.Clear();
			}
		}

		public void UpdateData(BoundingBox bbox, int width, int height, object tag)
		{
			if (BlockDataUpdate) { return; }
			// Cloned so later changes to the caller's box do not move the source.
			_Source.BBox = bbox.Clone() as BoundingBox;
			_Source.Width = width;
			_Source.Height = height;
			if (TilingParameter == null) { InitTilingParameters(); }
			TilingParameter.ViewSize = new Size(_Source.Width, _Source.Height);
			_Source.ZoomLevel = TilingParameter.FindBestZoomLevel(bbox);
			TilingParameter.ViewSize = new Size(width, height);
			TilingParameter.CalculateTileMetrics(_Source.ZoomLevel, bbox);
			// start to download if necessary
			if (TilingParameter.Ready) { GetTiledMap(); }
		}

		private int GetGridTileCount()
		{
			Size dim = TilingParameter.GridSize;
			// Upper bound for walking GridPoints; a 3 by 2 grid gives (3 + 2 + 1)^2 = 36.
			return (int) Math.Pow((dim.Width + TilingParameter.GridSize.Height + 1), 2);
		}

		//	Get image request string for Yahoo! Maps using specified parameters.
		//	p	x - the x tile
		//	p	y - the y tile
		//	p	zoomLevel - the zoom level of the region
		//	p	mapStyle - map style, selects the tile type and version of the request
		private string GetStringOfPngMaps(int x, int y, int zoomLevel, MapStyles mapStyle)
		{
			string version = "3.0.1";
			string sat = "1.4";
			string hyb = "1.1";
			string type, ver, p;
			Uri request;
			switch (mapStyle)
			{
				case MapStyles.Aerial:
					type = "tile";
					ver = sat;
					request = new Uri("http://us.maps3.yimg.com/aerial.maps.yimg.com");
					p = "&t=a";
					break;
				case MapStyles.Transparent:
					type = "png";
					ver = hyb;
					request = new Uri("http://us.maps3.yimg.com/aerial.maps.yimg.com");
					p = "&t=h";
					break;
				case MapStyles.Road:
					type = "png";
					ver = version;
					request = new Uri("http://us.i1.yimg.com/png.maps.yimg.com");
					// Spaces are removed by the Trim below, so road requests carry no style
					// parameter.
					p = "  ";
					break;
				default:  throw new DraneVioException("Unknown map style");
			}
			// A source address replaces the default host; only its scheme, host and path are kept.
			if (_Source.Address == null) { request = new Uri(request.GetLeftPart(UriPartial.Path)); }
			else { request = new Uri(_Source.Address.AbsoluteUri); }
			// For aerial tile 5, 3 at zoom 10 the query is "tile?v=1.4&x=5&y=3&z=10&t=a".
			string image = request.GetLeftPart(UriPartial.Path)+"/"+type+"?v="+ver+
				"&x="+x.ToString()+
				"&y="+y.ToString()+
				"&z="+zoomLevel.ToString()+
				p;
			return image.Trim();
		}

		//	Get Web Response for specified web request
		//	p	query - request Uri
		//	p	waitTime - time-out period to get result for specified query
		private WebResponse GetWebResponse(string query, int waitTime)
		{		
			if (query == null) { return null; }
			HttpWebRequest webRequest;
			WebResponse webResponse;
			try
			{
				webRequest = (HttpWebRequest) HttpWebRequest.Create(query);
				if (webRequest == null) { return null; }
				if (_Source.Credentials != null) { webRequest.Credentials = _Source.Credentials; }
				if (_Source.Proxy != null) { webRequest.Proxy = _Source.Proxy; }
				webRequest.KeepAlive = Network.KeepAliveSet;
				webRequest.Timeout = waitTime;
				webResponse = webRequest.GetResponse();
				// Only a 200 response is returned; any other status is closed and treated as no
				// image.
				if ((webResponse as HttpWebResponse).StatusCode == HttpStatusCode.OK) { return webResponse; }
				webResponse.Close();
				return null;
			}
			catch (System.Exception exc)
			{
				// Failures are logged and reported as null, which callers treat as a missing tile.
				string msg = "request to Yahoo! Maps failed";
				MessagesLog.Add(new DraneVioException(msg, exc), this, 0);
				return null;
			}
		}

		#region IDisposable Members

		~HandlerYahooMaps()
		{
			Dispose(false);
		}

		/// <summary>
		/// Cleans up all resources associated with this object
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Abort runs on every call, including from the finalizer; the flag only keeps the data
		/// from being disposed twice.
		/// </summary>
		private void Dispose(bool disposing)
		{
			Abort();
			if (!this._IsDisposed)
			{
				if (disposing)
				{
					// dispose externally owned resources
					_RequestQue = null;
					_Data.Dispose();
				}
			}
			_IsDisposed = true;
		}

		#endregion

		public override void Refresh()
		{
			if (TilingParameter == null) { InitTilingParameters(); }
			TilingParameter.ViewSize = new Size(_Source.Width, _Source.Height);
			if (_Source.BBox != null)
			{
				_Source.ZoomLevel = TilingParameter.FindBestZoomLevel(_Source.BBox);
				TilingParameter.CalculateTileMetrics(_Source.ZoomLevel, _Source.BBox);
			}
			// start to download if necessary
			if (TilingParameter.Ready) { GetTiledMap(); }
		}

		private void GetTiledMap()
		{
			// Created here rather than in InitHandlerYahooMaps because it is not serialized, so a
			// deserialized instance also gets one on first use.
			if (_AllDone == null) { _AllDone = new ManualResetEvent(false); }
			state = ThreadStates.WORKING;
			GetTiledMapDelegate requestDelegate = GetTiledMapAsync;
			if (Synchronous)
			{
				// Synchronous
				requestDelegate();
				// The delegate only queues the downloads, so this waits with no timeout until the
				// last tile finishes.
				_AllDone.WaitOne();
				Progress = ProgressMax;
				state = ThreadStates.READY;
				OnOperationDone(EventArgs.Empty);
				OnContentReady(EventArgs.Empty);
			}
			else
			{
				// Asynchronous
				requestDelegate.BeginInvoke(OnGetTiledMapAsyncCompletion, null);
			}
		}

		/// <summary>
		/// Lets only one batch be built at a time on this instance.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		private void GetTiledMapAsync()
		{
			int tileCentroidCol, tileCentroidRow;
			int tileX, tileY, zoomLevel;
			string request;
			int pendingTiles;
			int tempTiles;
			zoomLevel = TilingParameter.ZoomLevel;
			tempTiles = this.GetGridTileCount();
			IWorkRequest r = null;
			lock (_RequestQue)
			{
				// Cancel work requests 
				foreach(IWorkRequest request1 in _RequestQue) { request1.Cancel(); }
				_RequestQue.Clear();

				Progress = 0;
				pendingTiles = (int) Interlocked.Read(ref _NumberOfWorkingTiles);
				for (int tileNumber = 0; tileNumber < tempTiles; tileNumber++)
				{
					Point localCRC = TilingParameter.GridPoints[tileNumber];
					tileX = localCRC.X;
					tileY = TilingParameter.GridPoints[tileNumber].Y;
					tileCentroidCol = TilingParameter.CentroidColumn + tileX;
					tileCentroidRow = TilingParameter.CentroidRow + tileY;
					// Only rows within (GridSize.Height + 3) / 2 of the centroid are requested,
					// using integer division; for a grid height of 5 that is rows -4 to 4.
					if (tileY <= (TilingParameter.GridSize.Height + 3) / 2)
					{
						if (tileY >= -(TilingParameter.GridSize.Height + 3) / 2)
						{
							if (!IsTileExists(tileCentroidCol, tileCentroidRow, zoomLevel))
							{
								request = String.Format("x{0}_y{1}_z{2}", tileCentroidCol, tileCentroidRow, zoomLevel);
								GlobalThreadPool.PostRequest(_RequestMapImageDelegate, request, out r);
								_RequestQue.Enqueue(r);
							}
						}
					}
				}
				// Tiles still downloading from an earlier batch are counted as pending too,
				// because their finally block also decrements _NumberOfTilesNeeded and would
				// otherwise release this batch early.
				pendingTiles = pendingTiles + _RequestQue.Count;
				if (pendingTiles > 0)
				{
					Interlocked.Exchange(ref _NumberOfTilesNeeded, pendingTiles);
					_AllDone.Reset();
					ProgressMax = (uint) Interlocked.Read(ref _NumberOfTilesNeeded);
				}
				else // _RequestQue.Count == 0
				{
					Progress = ProgressMax;
					_AllDone.Set();
				}
			}
		}

		private void RequestMapImage(object reqObj, DateTime requestEnqueueTime)
		{
			string request = reqObj as string;
			if (request != null)
			{
				// Counted as working before anything else, so a batch started meanwhile sees this
				// tile as pending.
				Interlocked.Increment(ref _NumberOfWorkingTiles);
				try
				{
					// The key has the form built in GetTiledMapAsync, "x{col}_y{row}_z{zoom}";
					// Substring(1) drops the letter, so "x12_y-3_z7" gives 12, -3 and 7.
					string[] items = request.Split('_');
					int x = Int32.Parse(items[0].Substring(1), nfi);
					int y = Int32.Parse(items[1].Substring(1), nfi);
					int z = Int32.Parse(items[2].Substring(1), nfi);
					MapStyles mapStyle = _Source.MapStyle;
					BoundingBox tileBBox = TilingParameter.TileXYToBoundingBox(x, y, z);
					// Checked again because another request may have cached the same tile after
					// this one was queued.
					if (!_Data.IsTileCached(tileBBox, z))
					{
						Image returnImg = null;
						returnImg = GetMapImage(x, y, z, mapStyle);
						if (returnImg != null)
						{
							// skip this request if map image is not the type it suppose to be
							if (mapStyle != _Source.MapStyle) { returnImg.Dispose(); return; }
							lock (_Data)
							{
								_Data.CacheTile(returnImg, tileBBox, z);
							}
							OnContentReady(EventArgs.Empty);
						}
					}
					else
					{
						OnContentReady(EventArgs.Empty);
					}
				}
				finally
				{
					// Runs on success, failure and parse errors alike, so a failed download still
					// counts toward progress and the batch can complete; under the queue's lock, so
					// a tile that finishes while its batch is still being posted counts against it.
					lock (_RequestQue)
					{
						Progress += 1;
						if (Interlocked.Decrement(ref _NumberOfTilesNeeded) <= 0) { _AllDone.Set(); }
						Interlocked.Decrement(ref _NumberOfWorkingTiles);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Image GetMapImage(int tilex, int tiley, int zoomLevel, MapStyles mapStyle)
		{
			//	If the generate method returns null, then most like it 
			//	was not able to download the map.

			string request =
				GetStringOfPngMaps(tilex, tiley, zoomLevel, mapStyle);

			Image returnImg = null;
			using (WebResponse webResponse = GetWebResponse(request, Timeout))
			{
				// Non-image content types yield null rather than being decoded.
				if (webResponse != null && webResponse.ContentType.Contains("image"))
				{
					using (Stream response = webResponse.GetResponseStream()) { returnImg = DataRaster.ReadImage(response); }
				}
			}
			return returnImg;
		}

		private void OnGetTiledMapAsyncCompletion(IAsyncResult result)
		{
			if (result != null && result.IsCompleted)
			{
				// Waits up to Timeout for every tile of the batch. On timeout the event is set
				// anyway and stays signaled until the next batch resets it.
				if (_AllDone.WaitOne(Timeout, true))
				{
					state = ThreadStates.READY;
					OnOperationDone(EventArgs.Empty);
					OnContentReady(EventArgs.Empty);
				}
				else
				{
					state = ThreadStates.READY;
					OnOperationError(EventArgs.Empty);
					_AllDone.Set();
				}
			}
		}

		private bool IsTileExists(int tilex, int tiley, int zoomLevel)
		{
			bool exists = false;
			BoundingBox bbox = TilingParameter.TileXYToBoundingBox(tilex, tiley, zoomLevel);
			// Tells the cache whether the tile lies inside or overlaps the current view.
			bool contain = Source.BBox.Contains(bbox) || Source.BBox.Intersects(bbox);
			lock (_Data)
			{
				if (bbox != null) { exists = _Data.IsTileCached(bbox, zoomLevel, contain); }
			}
			return exists;
		}

	#endregion

		#region ISerializable Members

		/// <summary>
		/// Rebuilds the non-serialized queue and delegate; the cached data is serialized and kept.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			InitHandlerYahooMaps();
		}

		#endregion
	}
}
