using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using DraneVio;

namespace DraneVio.Content.Microsoft.VirtualEarth
{
	/// <summary>
	/// Handler for accessing the <see cref="HandlerVirtualEarth"/> tile server to assemble raster map tiles
	/// </summary>
	[Serializable]
	public sealed class HandlerVirtualEarth : HandlerObject, ISpatiallyUpdatable, IDisposable, IDeserializationCallback
	{
		private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
		[NonSerialized]
		private static short serverNumber = 0;
		[NonSerialized]
		private ManualResetEvent _AllDone;

		/// <summary>
		/// Internal use only: Manage worker threads result queue
		/// </summary>
		[NonSerialized]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Queue<IWorkRequest> _RequestQue;

		private SourceVirtualEarth _Source;
		private DataRasterTiles _Data;

		/// <summary>
		/// Internal use only: Helper class instance for tiled map assembly operations
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal TileHelper TilingParameter;

		private long _NumberOfTilesNeeded;
		[NonSerialized]
		private WorkRequestDelegate _RequestMapImageDelegate;
		[NonSerialized]
		private bool _IsDisposed;

		private long _NumberOfWorkingTiles;

		/// <summary>
		/// Get: Handler internal IData object
		/// </summary>
		public override IData Data
		{
			get { return _Data; }
		}

		/// <summary>
		/// Get: Handler internal ISource object
		/// </summary>
		/// <seealso cref="SourceVirtualEarth"/>
		public override ISource Source
		{
			get { return _Source; }
			set { _Source = (SourceVirtualEarth)value; }
		}

		/// <summary>
		/// Get: Handler internal current operation state
		/// </summary>
		public override ThreadStates State
		{
			get { return state; }
		}

		private enum OperationType
		{
			GetTiledMap
		}

		private delegate void GetTiledMapDelegate();

		/// <summary>
		/// Initialize a new instance of Handler_VE
		/// </summary>
		public HandlerVirtualEarth()
		{
			InitHandlerVirtualEarth();
		}

		/// <summary>
		/// Initialize a new instance of Handler_VE and assign a Source_VE object
		/// </summary>
		/// <param name="source">Handler Source object</param>
		public HandlerVirtualEarth(SourceVirtualEarth source) : this(source, 1000, DynamicCacheExpiryStrategy.LRU, 0.1f)
		{

		}

		/// <summary>
		/// Initialize a new instance of Handler_VE and assem a Source_VE object
		/// and indicate map tile caching performance parameteres.
		/// </summary>
		/// <param name="source">Handler Source object</param>
		/// <param name="maxNumberOfCachedTiles">The allowed number of cached map tiles</param>
		/// <param name="expiryStrategy">Specify tile expiry strategy to use to remove old cached tiles to make room for new ones</param>
		/// <param name="purgePercentage">The percentage of portion of tiles from the oldest to the latest to reomove from the cache</param>
		public HandlerVirtualEarth(SourceVirtualEarth source, int maxNumberOfCachedTiles, DynamicCacheExpiryStrategy expiryStrategy, float purgePercentage)
		{
			_Data = new DataRasterTiles(maxNumberOfCachedTiles, expiryStrategy, purgePercentage);
			_Data.MercatorProjectionCorrection = 32;
			InitHandlerVirtualEarth();

			_Source = source;
		}


		/// <summary>
		/// Runs from both constructors and after deserialization, so _Data is only created when it
		/// doesn't already exist; otherwise the cache would be lost.
		/// </summary>
		private void InitHandlerVirtualEarth()
		{
			if (_Data == null) 
			{ 
				_Data = new DataRasterTiles();
				_Data.MercatorProjectionCorrection = 32; 
			}

			// These settings are process-wide and are only ever raised, so a larger value set
			// elsewhere is kept.
			if (ServicePointManager.MaxServicePointIdleTime < 5000) { ServicePointManager.MaxServicePointIdleTime = 5000; };	//make sure it's minimum 5 seconds
			if (ServicePointManager.DefaultConnectionLimit < 16) { ServicePointManager.DefaultConnectionLimit = 16; };			//up to 16 concurrent requests allowed

			_RequestQue = new Queue<IWorkRequest>();

			if (!GlobalThreadPool.IsStarted)
				GlobalThreadPool.Start();

			_RequestMapImageDelegate = new WorkRequestDelegate(RequestMapImage);
		}

		private void InitTilingParameters()
		{
			TilingParameter = new TileHelper();
			_Data.ScaleLUT = new SortedList<double, int>(TilingParameter.ZoomTable);
		}

		/// <summary>
		/// Cancels any process taking place in the Handler
		/// </summary>
		public override void Abort()
		{
			if (_RequestQue == null)
				return;

			lock (_RequestQue)
			{
				foreach (IWorkRequest r in _RequestQue)
					r.Cancel();
				_RequestQue.Clear();
			}
		}

		/// <summary>
		/// Performs spatial update on the content of the Handler object
		/// </summary>
		public void UpdateData(BoundingBox bbox, int width, int height, System.Object tag)
		{
			if (base.BlockDataUpdate) return;

			// Cloned so later changes to the caller's box don't alter the source's extent.
			_Source.BBox = bbox.Clone() as BoundingBox;
			_Source.Width = width;
			_Source.Height = height;

			if (TilingParameter == null) { InitTilingParameters(); }

			TilingParameter.ViewSize = new Size(_Source.Width, _Source.Height);
			_Source.ZoomLevel = TilingParameter.FindBestZoomLevel(_Source.BBox);
			TilingParameter.ViewSize = new Size(width, height);

			TilingParameter.CalculateTileMetrics(_Source.ZoomLevel, bbox);

			if (TilingParameter.Ready)
			{
				GetTiledMap();
			}
		}

		private int GetGridTileCount()
		{
			Size gridSize = TilingParameter.GridSize;
			return (int)Math.Pow(gridSize.Width + TilingParameter.GridSize.Height + 1, 2);
		}

		/// <summary>
		/// Returns null on any failure; a non-OK response is closed here, and the caller must close
		/// a returned response.
		/// </summary>
		private WebResponse GetWebResponse(string url, int waitTime)
		{
			if (url == null)
				return null;

			HttpWebRequest wr;
			WebResponse response;
			string msg;

			try
			{
				wr = (HttpWebRequest)WebRequest.Create(url);
				if (wr == null)
					return null;

				if (_Source.Credentials != null)
					wr.Credentials = _Source.Credentials;
				if (_Source.Proxy != null)
					wr.Proxy = _Source.Proxy;
				wr.KeepAlive = Network.KeepAliveSet;

				wr.Timeout = waitTime;

				response = wr.GetResponse();
				if ((response as HttpWebResponse).StatusCode == HttpStatusCode.OK)
					return response;
				else
				{
					if (response != null)
						response.Close();
					return null;
				}
			}
			catch (Exception ex)
			{
				if (MessagesLog.LogExceptionsLevel >= 2)
				{
					msg = "request to Virtual Earth Server failed!";
					MessagesLog.Add(new DraneVioException(msg, ex), this, 0L);
				}

				return null;
			}
		}

		/// <summary>
		/// By-pass declarative finallizers to reduce GC complexity with nested parent-child objects.
		/// Use this instance's <see cref="Dispose()"/> method to free resources.
		/// </summary>
		~HandlerVirtualEarth()
		{
			Dispose(false);
		}
		/// <summary>
		/// Dispose of allocated unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Abort runs on every call, including from the finalizer and after disposal; _IsDisposed
		/// is set either way.
		/// </summary>
		private void Dispose(bool disposing)
		{
			Abort();

			if (!_IsDisposed)
			{
				if (disposing)
				{
					_RequestQue = null;
					_Data.Dispose();
				}
			}
			_IsDisposed = true;
		}

		/// <summary>
		/// Re-fetch the VE tiled map when the content needs to be refreshed
		/// </summary>
		public override void Refresh()
		{
			if (TilingParameter == null) { InitTilingParameters(); }

			TilingParameter.ViewSize = new Size(_Source.Width, _Source.Height);

			if (_Source.BBox != null)
			{
				_Source.ZoomLevel = TilingParameter.FindBestZoomLevel(_Source.BBox);
				TilingParameter.CalculateTileMetrics(_Source.ZoomLevel, _Source.BBox);
			}

			if (TilingParameter.Ready)
			{
				GetTiledMap();
			}
		}

		private void GetTiledMap()
		{
			if (_AllDone == null) { _AllDone = new ManualResetEvent(false); }

			state = ThreadStates.WORKING;

			GetTiledMapDelegate callback = new GetTiledMapDelegate(GetTiledMapAsync);

			// The fetch runs on the calling thread and then waits with no timeout until every
			// posted tile has finished.
			if (base.Synchronous)
			{
				callback();
				_AllDone.WaitOne();
				base.Progress = base.ProgressMax;
				state = ThreadStates.READY;

				OnOperationDone(EventArgs.Empty);

				OnContentReady(EventArgs.Empty);
			}
			else
				callback.BeginInvoke(new AsyncCallback(OnGetTiledMapAsyncCompletion), null);
		}

		/// <summary>
		/// Locks on this instance so overlapping map requests post their tiles one batch at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void GetTiledMapAsync()
		{
			int x, y, tileCol, tileRow;
			int zl = TilingParameter.ZoomLevel;

			int gridCount = GetGridTileCount();
			IWorkRequest wr = null;

			int numberOfTilesToFetchForRequest;
			int gridIndex;
			string tileID;

			// Requests still queued for the previous view are cancelled before the new view's
			// tiles are posted.
			lock (_RequestQue)
			{
				foreach (IWorkRequest r in _RequestQue)
					r.Cancel();
				_RequestQue.Clear();

				base.Progress = 0;

				// Tiles already downloading still decrement _NumberOfTilesNeeded when they finish,
				// so they are counted into the new total.
				numberOfTilesToFetchForRequest = (int)Interlocked.Read(ref _NumberOfWorkingTiles);

				for (gridIndex = 0; gridIndex < gridCount; gridIndex++)
				{
					Point gridPoint = TilingParameter.GridPoints[gridIndex];

					x = gridPoint.X;
					y = TilingParameter.GridPoints[gridIndex].Y;
					tileCol = TilingParameter.CentroidColumn + x;
					tileRow = TilingParameter.CentroidRow + y;

					// Rows outside 0..MaxRow-1 and tiles already cached are skipped; columns are
					// not range-checked here.
					if (tileRow < 0 || tileRow >= TilingParameter.MaxRow ||
						IsTileExists(tileCol, tileRow, zl)) { continue; }

					// RequestMapImage parses this exact format, for example "x12_y7_z5" gives
					// column 12, row 7, zoom 5.
					tileID = String.Format("x{0}_y{1}_z{2}", tileCol, tileRow, zl);

					GlobalThreadPool.PostRequest(_RequestMapImageDelegate, tileID, out wr);
					_RequestQue.Enqueue(wr);
				}

				numberOfTilesToFetchForRequest += _RequestQue.Count;

				if (numberOfTilesToFetchForRequest > 0)
				{
					Interlocked.Exchange(ref _NumberOfTilesNeeded, numberOfTilesToFetchForRequest);

					_AllDone.Reset();
					base.ProgressMax = (uint)Interlocked.Read(ref _NumberOfTilesNeeded);
				}
				else
				{
					base.Progress = base.ProgressMax;
					_AllDone.Set();
				}
			}

		}

		private void RequestMapImage(object reqObj, DateTime requestEnqueueTime)
		{
			string tileID = reqObj as string;

			if (tileID != null)
			{
				Interlocked.Increment(ref _NumberOfWorkingTiles);

				try
				{
					string[] coords = tileID.Split('_');
					// Substring(1) drops the leading 'x', 'y' or 'z' letter before parsing.
					int col = int.Parse(coords[0].Substring(1), nfi);
					int row = int.Parse(coords[1].Substring(1), nfi);
					int zoomLevel = int.Parse(coords[2].Substring(1), nfi);

					// The style is captured before the download so a change made during it can be
					// detected afterwards.
					MapStyles mapStyle = _Source.MapStyle;
					BoundingBox tileBBox = TilingParameter.TileXYToBoundingBox(col, row, zoomLevel);

					if (!_Data.IsTileCached(tileBBox, zoomLevel))
					{
						Image tile = null;

						tile = GetMapImage(col, row, zoomLevel, mapStyle);

						if (tile != null)
						{
							// The style changed while downloading, so the tile is discarded rather
							// than cached under the new style.
							if (mapStyle != _Source.MapStyle)
							{
								tile.Dispose();
								return;
							}

							lock (_Data)
								_Data.CacheTile(tile, tileBBox, zoomLevel);

							OnContentReady(EventArgs.Empty);
						}
					}
					else
						OnContentReady(EventArgs.Empty);
				}
				finally
				{
					// Counted under the queue's lock, so a tile that finishes while its batch is
					// still being posted counts against that batch's total, not the one before.
					lock (_RequestQue)
					{
						base.Progress++;
						if (Interlocked.Decrement(ref _NumberOfTilesNeeded) <= 0)
							_AllDone.Set();

						Interlocked.Decrement(ref _NumberOfWorkingTiles);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Image GetMapImage(int col, int row, int zoomLevel, MapStyles mapStyle)
		{
			string mapTypeKey = null;
			string fileExt = null;
			// Without a configured market the current culture name is sent, for example "en-US".
			string shading = "&mkt=" + (string.IsNullOrEmpty(_Source.MarketLocal) ? CultureInfo.CurrentCulture.Name : _Source.MarketLocal);
			string quadtreeKey = TileToQuadKey(col, row, zoomLevel);

			if (mapStyle == MapStyles.Road) { mapTypeKey = "r"; fileExt = ".png"; }
			else if (mapStyle == MapStyles.Hillshade) { mapTypeKey = "r"; fileExt = ".png"; shading += "&shading=hill"; }
			else if (mapStyle == MapStyles.Aerial) { mapTypeKey = "a"; fileExt = ".jpeg"; }
			else if (mapStyle == MapStyles.Hybrid) { mapTypeKey = "h"; fileExt = ".jpeg"; }

			// Cycles the shared index 0,1,2,3,0 on each call so requests are spread over the
			// t0..t3 hosts.
			if (serverNumber >= 3) { serverNumber = 0; }
			else { serverNumber++; }

			// A configured Address replaces the default host and no index is used.
			string serverAddress = _Source.Address == null ? "http://ecn.t" + serverNumber + ".tiles.virtualearth.net/tiles/" : _Source.Address.AbsoluteUri;
			string requestUrl = serverAddress + mapTypeKey + quadtreeKey + fileExt + "?g=1" + shading;
			Image img = null;

			using (WebResponse resp = GetWebResponse(requestUrl, Timeout))
			{
				// Only image content is decoded; any other response yields a null tile.
				if (resp != null && resp.ContentType.Contains("image"))
				{
					using (Stream stream = resp.GetResponseStream())
						img = DataRaster.ReadImage(stream);
				}
			}
			return img;
		}

		/// <summary>
		/// Builds one digit per zoom level from the highest bit down; the x bit adds 1 and the y
		/// bit adds 2. For tx=3, ty=5, zl=3 the digits are 2, 1, 3, giving "213". Zoom 0 gives an
		/// empty key.
		/// </summary>
		private string TileToQuadKey(int tx, int ty, int zl)
		{
			string quadKey = "";
			for (int i = zl; i > 0; i--)
			{
				int mask = 1 << (i - 1);
				int cell = 0;
				if ((tx & mask) != 0)
				{
					cell++;
				}
				if ((ty & mask) != 0)
				{
					cell += 2;
				}
				quadKey += cell;
			}
			return quadKey;
		}

		private void OnGetTiledMapAsyncCompletion(IAsyncResult result)
		{
			if (result != null && result.IsCompleted)
			{
				// Waits at most Timeout for the tiles; on expiry the error is reported and the
				// event is set so later synchronous waits don't block.
				if (_AllDone.WaitOne(Timeout, true))
				{
					state = ThreadStates.READY;

					OnOperationDone(EventArgs.Empty);

					OnContentReady(EventArgs.Empty);
				}
				else
				{
					state = ThreadStates.FAILED;

					OnOperationError(EventArgs.Empty);

					_AllDone.Set();
				}
			}
		}

		private bool IsTileExists(int tilex, int tiley, int zoomLevel)
		{
			bool exists = false;

			BoundingBox bbox = TilingParameter.TileXYToBoundingBox(tilex, tiley, zoomLevel);
			// Tells the cache whether the tile overlaps the current view.
			bool tileValidated = (Source.BBox.Contains(bbox) || Source.BBox.Intersects(bbox));

			lock (_Data)
			{
				if (bbox != null)
					exists = _Data.IsTileCached(bbox, zoomLevel, tileValidated);
			}

			return exists;
		}

		/// <summary>
		/// Called when the class is deserialized
		/// </summary>
		/// <param name="sender">The object where deserialization occurred</param>
		public void OnDeserialization(Object sender)
		{
			// Rebuilds the non-serialized queue and delegate after deserialization.
			InitHandlerVirtualEarth();
		}
	}
}
